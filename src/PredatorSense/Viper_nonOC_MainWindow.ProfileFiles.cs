/*
 * Manages the macro-key screen of the main window, centred on one active profile folder under
 * mainDir. The active profile travels through Application.Current.Properties as currentProfileName
 * and currentProfilePath. setRegeditKey copies that profile's XML into the PredatorSense registry
 * keys. The recorded-key list is reordered by drag and drop, with the source list shared through
 * the sourcelbl field. Profiles are copied, deleted, imported and exported as folders or zips with
 * a fixed password. Almost every handler swallows its exceptions, so a failure midway leaves
 * earlier UI or disk changes in place without any message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using System.ComponentModel;
using System.Windows.Threading;
using System.Security.Cryptography;
using TsDotNetLib;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.Compression;
using System.Timers;
using System.Diagnostics.Eventing.Reader;
using static PredatorSense.CommonFunction;

namespace PredatorSense {
    /// <summary>
    /// [無OC版]
    /// </summary>
    public partial class Viper_nonOC_MainWindow : Window {

        /// <summary>
        /// Reads the profile XML at path and copies it into the registry: group names, then per-key
        /// entries, then four light values and four colours. currentProfileName is written only
        /// after every earlier write has succeeded, so a parse error stops the update before the
        /// registry names the new profile.
        /// </summary>
        public void setRegeditKey(string path) {
            try {
                pre_check_LightColor_note( Application.Current.Properties["currentProfileName"].ToString());
                var load = new XmlDocument();
                load.Load(path);

                // The red, purple and orange nodes map to group1, group2 and group3, the same
                // numbering that currentGroup uses in showGroupName_LostFocus. If one of these
                // nodes is missing, the cast leaves null and GetAttribute throws, which ends the
                // whole update.
                var redPList = load.SelectSingleNode("ROOT/red");
                var redElem = (XmlElement)redPList;
                var redName = redElem.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "groupName", redName);

                var purplePList = load.SelectSingleNode("ROOT/purple");
                var purpleElem = (XmlElement)purplePList;
                var purpleName = purpleElem.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "groupName", purpleName);

                var orangePList = load.SelectSingleNode("ROOT/orange");
                var orangeElem = (XmlElement)orangePList;
                var orangeName = orangeElem.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "groupName", orangeName);


                // Each KEY name holds a group letter followed by a one-character key id. For
                // example, "p3" writes name3, type3 and a value named "3" under group2. A name
                // shorter than two characters makes Substring throw and aborts every write still
                // pending.
                XmlNodeList KeyList = load.SelectNodes("//KEY");
                foreach (XmlNode node in KeyList) {
                    XmlElement ele = (XmlElement)node;
                    // Only the first character selects the group, and letters other than r, p and
                    // o are skipped silently.
                    String group = ele.GetAttribute("name").Substring(0, 1);
                    String key = ele.GetAttribute("name").Substring(1, 1);
                    if (group.Equals("r")) {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "name" + key, ele.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "type" + key, ele.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", key, ele.GetAttribute("path"));
                    } else if (group.Equals("p")) {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "name" + key, ele.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "type" + key, ele.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", key, ele.GetAttribute("path"));
                    } else if (group.Equals("o")) {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "name" + key, ele.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "type" + key, ele.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", key, ele.GetAttribute("path"));
                    }
                }
                XmlNodeList LightList = load.SelectNodes("//light");
                foreach (XmlNode node in LightList) {

                    XmlElement ele = (XmlElement)node;
                    for(int key=1;key<=4; key++) {
                        String data = ele.GetAttribute("light"+key.ToString());
                        // Each lightN attribute must parse as an unsigned integer. An empty or
                        // non-numeric value throws here, so the colours and the profile name are
                        // then never written.
                        Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light" + key.ToString(), Convert.ToUInt32(ele.GetAttribute("light" + key.ToString())));
                    }

                }


                XmlNodeList ColorList = load.SelectNodes("//LightColor");
                foreach (XmlNode node in ColorList) {
                    XmlElement ele = (XmlElement)node;

                    for (int key = 1; key <= 4; key++) {
                        String data = ele.GetAttribute("current_color" + key.ToString());
                        // The colour strings are copied unchanged, with no parsing, unlike the
                        // light values above.
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color" + key.ToString(), ele.GetAttribute("current_color" + key.ToString()));
                    }

                }



                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName", (string)Application.Current.Properties["currentProfileName"]);
                // This runs only on full success, so a failed load never refreshes the key
                // backlight.
                RefreshCustomKeyBKLight();



            } catch (Exception) {

            }
        }

        /// <summary>
        /// Starts a drag only when the left button is held and no Thumb has mouse capture, so
        /// dragging a scrollbar or splitter does not move rows. It also requires a selection in
        /// listBoxView itself.
        /// </summary>
        private void listBoxView_MouseMove(object sender, MouseEventArgs e) {
            try {
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;

                var thumb = System.Windows.Input.Mouse.Captured as System.Windows.Controls.Primitives.Thumb;
                if (thumb != null)
                    return;
                // sourcelbl is stored in a field because listBoxView_Drop reads it to find the
                // dragged row's current index.
                sourcelbl = (ListBox)sender;
                int selectedIndex = sourcelbl.SelectedIndex;

                if ((selectedIndex > -1) && (sourcelbl == listBoxView)) {
                    dataItem tempItem = new dataItem();
                    tempItem = (dataItem)sourcelbl.SelectedItem;
                    // A row whose keyin element is showing cannot be dragged.
                    if (tempItem.keyin.IsVisible)
                        return;
                    DragDrop.DoDragDrop(sourcelbl, sourcelbl.Items[selectedIndex], System.Windows.DragDropEffects.All);
                }
            } catch (Exception) {

            }
        }

        /// <summary>
        /// Hit-tests every generated row container against the drop point to find the target row.
        /// It then moves the selected row next to that target and saves the list on two background
        /// threads.
        /// </summary>
        private void listBoxView_Drop(object sender, System.Windows.DragEventArgs e) {

            try {
                ListBox lbx = (ListBox)sender;
                int targetIndex = -1;
                for (int i = 0; i < lbx.Items.Count; ++i) {
                    //get ListBoxItem using ItemContainerGenerator
                    ListBoxItem item = (lbx.ItemContainerGenerator.ContainerFromIndex(i)) as ListBoxItem;
                    // e.GetPosition(item) gives the point in that row's own coordinates, which is
                    // the space IsMouseOverTarget tests. Rows without a generated container come
                    // back as null and are skipped.
                    if (item != null && (IsMouseOverTarget(item, e.GetPosition(item)))) {
                        targetIndex = i;
                        break;
                    }
                }

                // if we could not find a place to drop, just return
                if (targetIndex == -1)
                    return;

                for (int j = (sourcelbl.SelectedItems.Count - 1); j == 0; j--) {
                    dataItem tempItem = (e.Data.GetData(typeof(dataItem)) as dataItem);
                    int selectedIndex = sourcelbl.SelectedIndex;
                    // The dragged row comes from above the target, so removing it does not shift
                    // the target. Inserting at targetIndex + 1 places it just after the target.
                    // For example, moving row 5 onto row 2 removes index 5 and inserts at 3.
                    if (selectedIndex > targetIndex) {
                        sourcelbl.Items.RemoveAt(selectedIndex);
                        lbx.Items.Insert((targetIndex + 1), tempItem);
                        lbx.SelectedIndex = (targetIndex + 1);

                        dataItem dropbefore_item = (dataItem)listBoxView.Items[targetIndex];

                        dropbefore_item.unshowLine();
                    } else if (selectedIndex < targetIndex) {
                        sourcelbl.Items.RemoveAt(selectedIndex);
                        lbx.Items.Insert(targetIndex, tempItem);
                        lbx.SelectedIndex = targetIndex;

                        dataItem dropbefore_item = (dataItem)listBoxView.Items[targetIndex - 1];
                        dropbefore_item.unshowLine();

                    } else {
                        dataItem onItem = (dataItem)listBoxView.Items[targetIndex];
                        onItem.unshowLine();
                    }
                }


                // Shows the saving overlay before the threads start. Neither thread is joined
                // here, so the handler returns while saving continues.
                recording_save_Rectangle.Visibility = Visibility.Visible;

                ThreadStart subSaveref = new ThreadStart(SubSaveThread);
                Thread subSaveThread = new Thread(subSaveref);
                subSaveThread.Start();

                // The 50 ms pause only staggers the two thread starts. It does not wait for
                // SubSaveThread to finish before SubWriteThread begins.
                System.Threading.Thread.Sleep(50);

                ThreadStart subWriteref = new ThreadStart(SubWriteThread);
                Thread subWriteThread = new Thread(subWriteref);
                subWriteThread.Start();


            } catch (Exception) {

            }
        }

        /// <summary>
        /// Uses the same hit test as the drop handler, so the line drawn during a drag marks the
        /// row that a drop at this point would target.
        /// </summary>
        private void listBoxView_DragOver(object sender, System.Windows.DragEventArgs e) {
            try {
                ListBox lbx = (ListBox)sender;
                int targetIndex = -1;
                for (int i = 0; i < lbx.Items.Count; ++i) {
                    //get ListBoxItem using ItemContainerGenerator
                    ListBoxItem item = (lbx.ItemContainerGenerator.ContainerFromIndex(i)) as ListBoxItem;
                    if (item != null && (IsMouseOverTarget(item, e.GetPosition(item)))) {
                        targetIndex = i;
                        break;
                    }
                }

                if (targetIndex != -1) {
                    drawLine(targetIndex);
                }

            } catch (Exception) {
            }




        }

        /// <summary>
        /// Marks exactly one row as selected and clears every other row. With SelectedIndex at -1,
        /// every row is cleared.
        /// </summary>
        private void listBoxView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                ListBox lbx = (ListBox)sender;
                int targetIndex = lbx.SelectedIndex;
                for (int j = 0; j < lbx.Items.Count; j++) {
                    dataItem select_item = (dataItem)lbx.Items[j];

                    select_item.setSelected(j == targetIndex ? true : false );
                }


            } catch (Exception) {
            }
        }

        /// <summary>
        /// Keeps at most one drop line visible: it hides every shown line before showing the line
        /// on row index. An index outside the list throws, which is caught, so all lines stay
        /// hidden.
        /// </summary>
        private void drawLine(int index) {
            try {
                //清除 已存在的線
                for (int j = 0; j < listBoxView.Items.Count; j++) {
                    dataItem removeLineItem = (dataItem)listBoxView.Items[j];
                    if (removeLineItem.dropLine.Visibility == Visibility.Visible)
                        removeLineItem.unshowLine();
                }
                dataItem onItem = (dataItem)listBoxView.Items[index];
                onItem.showLine();

            } catch (Exception) {

            }
        }

        /// <summary>
        /// GetDescendantBounds is measured in target's own coordinate space, so point must be
        /// relative to target. Any failure counts as "not over".
        /// </summary>
        private static bool IsMouseOverTarget(Visual target, Point point) {
            try {
                System.Windows.Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
                return bounds.Contains(point);
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Asks for confirmation over a dimmed mask, then deletes the current profile folder
        /// recursively and moves the selection up one row. If the dialog closes with no result,
        /// unboxing DialogResult throws and nothing is deleted.
        /// </summary>
        private void deleteProfile_Click(object sender, RoutedEventArgs e){
            try {
                Attention_window show = new Attention_window((String)currentProfileInstance.Content, 0);
                show.Owner = this;
                bg_mask_Rectangle.Visibility = Visibility.Visible;
                show.ShowDialog();
                bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                if ((bool)show.DialogResult) {
                    // The index is read before removal so the neighbour can be selected
                    // afterwards. Deleting row 3 selects row 2, and deleting row 0 selects the new
                    // row 0.
                    int profileListIndex = profileList.Items.IndexOf(currentProfileInstance);

                    string currentProfileDir = (String)Application.Current.Properties["currentProfilePath"];
                    DirectoryInfo dir = new DirectoryInfo(currentProfileDir);

                    // When the folder is already gone, the list item is kept, but the selection
                    // still moves.
                    if (dir.Exists) {
                        dir.Delete(true);
                        profileList.Items.Remove(currentProfileInstance);
                    }

                    if (profileListIndex == 0) {
                        profileList.SelectedIndex = 0;
                    } else {
                        profileList.SelectedIndex = (profileListIndex - 1);
                    }
                } else
                    return;
            } catch (Exception) {

            }
        }
        /// <summary>
        /// Rebuilds the profile combo box: a centred "+ new profile" entry first, then one entry
        /// per subfolder of mainDir. Each entry has the folder name as Content and the full path as
        /// Tag.
        /// </summary>
        private void reloadProfileName() {
            try {
                profileName.Items.Clear();
                String currnetProfileName = Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName");
                // With no stored profile name, the default profile name is written to the registry
                // and used. This means the comparison below always has a value.
                if (currnetProfileName == null) {
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName", Default_content_name);
                    currnetProfileName = Default_content_name;
                }
                var ProfileDir = new List<String>(Directory.GetDirectories(mainDir));
                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = "+ " + Startup.langRd["MUI_NEW_PROFILE"].ToString();
                newItem.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;


                profileName.Items.Add(newItem);
                foreach (var dir in ProfileDir) {
                    ComboBoxItem item = new ComboBoxItem();
                    // The name is the text after the last backslash. For example,
                    // "...\\Profiles\\Game" yields "Game".
                    item.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                    if (currnetProfileName.Equals(item.Content))
                        profileName.SelectedItem = item;
                    item.Tag = dir;


                    profileName.Items.Add(item);
                }
            } catch (Exception) {

            }
        }
        /// <summary>
        /// Shows the option panel and gives it focus, so showOption_LostFocus hides it again when
        /// the user clicks elsewhere.
        /// </summary>
        private void profileOption_Click(object sender, RoutedEventArgs e) { //個人化文字
            try {
                showOption.Visibility = Visibility.Visible;
                showOption.Focus();
            } catch (Exception) {

            }
        }
        private void showOption_LostFocus(object sender, RoutedEventArgs e) {
            try {
                showOption.Visibility = Visibility.Hidden;
            } catch (Exception) {

            }
        }
        /// <summary>
        /// Copies the current profile folder to the first free name "&lt;name&gt; (i)" for i from 1
        /// to 255. For example, if "Game (1)" exists, the copy becomes "Game (2)". If all 255 names
        /// are taken, nothing happens.
        /// </summary>
        private void copy_MouseDown(object sender, MouseButtonEventArgs e) {
            try {
                String profileDirName = String.Empty;
                String copyDirName = String.Empty;
                for (int i = 1; i < 256; i++) {
                    profileDirName = (String)Application.Current.Properties["currentProfileName"] + " (" + i + ")";
                    copyDirName = System.IO.Path.Combine(this.mainDir, profileDirName);
                    if (!Directory.Exists(copyDirName)) {
                        // If copying fails partway, the partly copied folder is removed and no
                        // list entry is created.
                        try {
                            DirectoryCopy((String)Application.Current.Properties["currentProfilePath"], copyDirName, true);
                        } catch (Exception) {
                            if (Directory.Exists(copyDirName)) {
                                Directory.Delete(copyDirName, true);
                            }
                            throw;
                        }

                        ListBoxItem newItem = new ListBoxItem();
                        newItem.Content = profileDirName;
                        newItem.Tag = copyDirName;
                        newItem.Selected += new RoutedEventHandler(selectedProfileItemFocus);
                        // Only non-default profiles get the double-click rename handler, which
                        // keeps the default profile's name fixed.
                        if (newItem.Content.ToString() != Default_content_name) {    
                            newItem.MouseDoubleClick += new MouseButtonEventHandler(reNameProfile); //改名   
                        }
                        newItem.Style = (Style)this.Resources["MetroListBoxItemStyle"];
                        newItem.ContentTemplate = (DataTemplate)this.Resources["MetroListBoxItemTemplate"];
                        profileList.Items.Add(newItem);
                        // The sort reorders the list by name, so the new item is scrolled into
                        // view again after it is selected.
                        profileList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
                        profileList.ScrollIntoView(newItem);
                        profileList.SelectedItem = newItem;
                        profileList.ScrollIntoView(newItem); //加上新的 item 後, 然後再次定位在新 item 上.

                        rewrite_assign_macro_path(newItem.Content.ToString());
                        break;
                    }
                }
            } catch (Exception) {

            }
        }
        /// <summary>
        /// Copies every file in sourceDirName to destDirName and, when copySubDirs is set, recurses
        /// into each subfolder. Existing target files are not overwritten: CopyTo throws, and any
        /// failure is passed on to the caller, so the whole copy stops.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs) {
            // source: http://msdn.microsoft.com/zh-tw/library/bb762914.aspx
            try {
                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                DirectoryInfo[] dirs = dir.GetDirectories();
                // GetDirectories above already throws for a missing source, so this explicit
                // throw ends the same way.
                if (!dir.Exists) {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: " + sourceDirName);
                }

                if (!Directory.Exists(destDirName)) {
                    Directory.CreateDirectory(destDirName);
                }


                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files) {
                    string temppath = System.IO.Path.Combine(destDirName, file.Name);
                    file.CopyTo(temppath, false);
                }


                if (copySubDirs) {
                    foreach (DirectoryInfo subdir in dirs) {
                        string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                    }
                }
            } catch (Exception) {
                throw;
            }
        }
        /// <summary>
        /// Imports a zip as a new profile folder named after the zip file, trimmed of
        /// all_whitespaces. It then rebuilds the profile list and combo box from the folders on
        /// disk.
        /// </summary>
        private void import_MouseDown(object sender, MouseButtonEventArgs e) {
            try {
                Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
                fileDialog.Filter = "zip file (*.zip)|*.zip";
                fileDialog.FilterIndex = 2;
                fileDialog.RestoreDirectory = true;
                fileDialog.Title = Startup.langRd["IMPORT_TITLE"].ToString();


                if ((bool)(fileDialog.ShowDialog() == true)) {

                    bool result = true;
                    string newProfileName = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
                    newProfileName = newProfileName.Trim(this.all_whitespaces);
                    var ProfileDir = new List<String>(Directory.GetDirectories(mainDir));

                    int flag = 0;

                    // When a folder with that name exists, importWarn takes over: it supplies the
                    // final name, the success flag and a flag, and a flag of -1 ends the import
                    // without refreshing the lists.
                    if (Directory.Exists(mainDir + newProfileName)) {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        importWarn warn = new importWarn(newProfileName, fileDialog.FileName);
                        warn.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                        newProfileName = warn.get_newName();
                        result = warn.get_result();
                        flag = warn.get_flag();
                    } else {
                        // Extraction uses the same fixed password as export. The MacroKeyPool
                        // subfolder is created when the archive did not contain one, so every
                        // imported profile has it.
                        if (ExtractZip(fileDialog.FileName, mainDir + newProfileName, "ZIP_PASSWORD_PLACEHOLDER")) {
                            if (!Directory.Exists(mainDir + newProfileName + "\\" + "MacroKeyPool")) {
                                Directory.CreateDirectory(mainDir + newProfileName + "\\" + "MacroKeyPool");
                            }
                        } else {
                            result = false;
                            if (Directory.Exists(mainDir + newProfileName)) {
                                Directory.Delete(mainDir + newProfileName, true);
                            }
                        }
                    }

                    // A failed extraction, including one refused by the path check in ExtractZip,
                    // shows Failed_Attention(0) and leaves the lists untouched.
                    if (!result) {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention fail_window = new Failed_Attention(0);
                        fail_window.Owner = this;
                        fail_window.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Collapsed;

                        return;
                    }


                    if (flag == -1) {
                        return;
                    }

                    profileList.Items.Clear();
                    var profileDirs = new List<String>(Directory.GetDirectories(mainDir));
                    int newProfileIndex = -1;
                    foreach (String dir in profileDirs) {

                        ListBoxItem item = new ListBoxItem();
                        item.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                        item.Tag = dir;
                        item.Selected += new RoutedEventHandler(selectedProfileItemFocus);
                        if (item.Content.ToString() != Default_content_name) {
                            item.MouseDoubleClick += new MouseButtonEventHandler(reNameProfile); //改名
                        }
                        item.Style = (Style)this.Resources["MetroListBoxItemStyle"];
                        item.ContentTemplate = (DataTemplate)this.Resources["MetroListBoxItemTemplate"];
                        profileList.Items.Add(item);
                        // The imported profile is selected first. If its name is not found,
                        // selection falls back to the profile already current. If neither matches,
                        // Items[-1] throws below and the catch skips the macro-path rewrite.
                        if (item.Content.Equals(newProfileName)) {
                            profileList.SelectedIndex = profileList.Items.IndexOf(item);
                            profileList.ScrollIntoView(item);

                        }
                        if (item.Content.Equals(Application.Current.Properties["currentProfileName"]))
                            newProfileIndex = profileList.Items.IndexOf(item);
                    }

                    if (profileList.SelectedIndex == -1) {
                        profileList.SelectedIndex = newProfileIndex;
                    }

                    ListBoxItem newProfileItem = (ListBoxItem)profileList.Items[profileList.SelectedIndex];
                    rewrite_assign_macro_path(newProfileItem.Content.ToString()); //import 新 profile, 重新 assign macro path 給下一次


                    // The combo box is rebuilt with one entry per folder, each entry tagged with
                    // its path.
                    profileName.Items.Clear();
                    var ProfileDirs = new List<String>(Directory.GetDirectories(mainDir));
                    foreach (var dir in ProfileDirs) {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                        item.Tag = dir;

                        profileName.Items.Add(item);
                    }
                }
            } catch (Exception) {

            }
        }
        /// <summary>
        /// Exports the current profile folder to one zip after checking free space and the existing
        /// file. OverwritePrompt is off because an existing file is reported through exportWarn
        /// instead of being replaced.
        /// </summary>
        private void Export_MouseDown(object sender, MouseButtonEventArgs e) {
            try {
                Microsoft.Win32.SaveFileDialog fileDialog = new Microsoft.Win32.SaveFileDialog();
                fileDialog.Filter = "zip file (*.zip)|*.zip";
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;
                fileDialog.Title = Startup.langRd["EXPORT_TITLE"].ToString();
                fileDialog.FileName = (String)Application.Current.Properties["currentProfileName"];

                fileDialog.OverwritePrompt = false;
                var result = fileDialog.ShowDialog();
                string filename = String.Empty;
                string folderName = String.Empty;
                // The chosen name is normalised before the dialog result is checked: it is trimmed
                // of all_whitespaces and given a ".zip" extension. For example, "Game" in
                // "D:\\out" becomes "D:\\out\\Game.zip".
                folderName = System.IO.Path.GetDirectoryName(fileDialog.FileName);
                filename = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
                filename = filename.Trim(this.all_whitespaces) + ".zip";
                fileDialog.FileName = System.IO.Path.Combine(folderName, filename);

                if ((bool)result) {

                    //大小檢查////////////////////                
                    if (!Directory.Exists((String)Application.Current.Properties["currentProfilePath"])) {
                        return;
                    }
                    // The folder size is converted from bytes to megabytes and compared with
                    // Get_Free_Size for the target drive's root. An equal or larger size aborts
                    // the export with Failed_Attention(1).
                    double dirLen = GetDirectorySize((String)Application.Current.Properties["currentProfilePath"]) / 1048576.0;  // Byte→MB
                    string rootDrive = System.IO.Path.GetPathRoot(fileDialog.FileName);
                    double setPathDriveSize = Get_Free_Size(rootDrive);


                    if (dirLen >= setPathDriveSize) {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention fail_window = new Failed_Attention(1);
                        fail_window.Owner = this;
                        fail_window.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                        return;
                    }
                    ////////////////////////


                    List<String> exportFailedList = new List<String>();
                    // An existing target file is listed for exportWarn, and in that case no zip is
                    // written.
                    if (File.Exists(fileDialog.FileName)) {
                        exportFailedList.Add((String)Application.Current.Properties["currentProfileName"]);
                    }

                    if (exportFailedList.Count != 0) {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        exportWarn warn = new exportWarn(exportFailedList, System.IO.Path.GetDirectoryName(fileDialog.FileName));
                        warn.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                    } else {

                        if (!ZipDir((String)Application.Current.Properties["currentProfilePath"], fileDialog.FileName, "ZIP_PASSWORD_PLACEHOLDER", true)) {
                            bg_mask_Rectangle.Visibility = Visibility.Visible;
                            Failed_Attention fail_window = new Failed_Attention(1);
                            fail_window.Owner = this;
                            fail_window.ShowDialog();
                            bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            } catch (Exception) {

            }
        }

        /// <summary>
        /// Exports every profile folder to "&lt;folder&gt;\\&lt;profile&gt;.zip". Names that
        /// already exist are collected and reported together at the end.
        /// </summary>
        private void exAll_MouseDown(object sender, MouseButtonEventArgs e) {
            try {
                System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
                folderDlg.ShowDialog();

                // Cancelling the folder dialog leaves SelectedPath empty, which ends the export.
                if (folderDlg.SelectedPath.Equals(""))
                    return;
                List<String> exportFailedList = new List<String>();
                var ProfileDir = new List<String>(Directory.GetDirectories(mainDir));
                foreach (var dir in ProfileDir) {
                    String profileName;
                    profileName = dir.Substring(dir.LastIndexOf("\\") + 1);
                    if (!Directory.Exists(mainDir + profileName)) {
                        return;
                    }

                    //大小檢查////////////////////
                    double dirLen = GetDirectorySize(mainDir + profileName) / 1048576.0;
                    string rootDrive = System.IO.Path.GetPathRoot(folderDlg.SelectedPath);
                    double setPathDriveSize = Get_Free_Size(rootDrive);
                    // Each profile is checked alone against the drive's current free space. The
                    // first profile that does not fit stops the loop, and zips already written are
                    // kept.
                    if (dirLen >= setPathDriveSize) {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention fail_window = new Failed_Attention(1);
                        fail_window.Owner = this;
                        fail_window.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                        return;
                    }
                    ////////////////////////

                    if (File.Exists(folderDlg.SelectedPath + "\\" + profileName + ".zip")) {
                        exportFailedList.Add(profileName);
                    } else {
                        // No backup is requested here, since existing zips are skipped above.
                        ZipDir(mainDir + profileName, folderDlg.SelectedPath + "\\" + profileName + ".zip", "ZIP_PASSWORD_PLACEHOLDER", false);
                    }

                }
                if (exportFailedList.Count != 0) {
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    exportWarn warn = new exportWarn(exportFailedList, folderDlg.SelectedPath);
                    warn.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                }

            } catch (Exception) {

            }
        }
        /// <summary>
        /// Zips SourceDir recursively into TargetFile with Unicode entry names and an optional
        /// password. It returns false when the source is missing or any step throws.
        /// </summary>
        private static bool ZipDir(string SourceDir, string TargetFile, string Password, bool BackupOldFile) {
            try {
                FastZip Fz = new FastZip();
                ZipEntryFactory zipEntryFactory = new ZipEntryFactory();
                zipEntryFactory.IsUnicodeText = true;
                Fz.EntryFactory = zipEntryFactory;

                if (!Directory.Exists(SourceDir)) {
                    return false;
                }
                // An existing target is first kept as a copy named TargetFile + "-" + a
                // yyyyMMddHHmmss timestamp + ".back", then deleted so CreateZip writes a new file.
                if (BackupOldFile && File.Exists(TargetFile)) {
                    File.Copy(TargetFile, TargetFile + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".back");
                    File.Delete(TargetFile);
                }
                if (!string.IsNullOrEmpty(Password)) {
                    Fz.Password = Password;
                }
                Fz.CreateZip(TargetFile, SourceDir, true, ""); //save as    

                return true;
            } catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Extracts SourceFile into TargetDir, but first checks every entry name. Any entry that
        /// would resolve outside TargetDir makes the method return false before anything is
        /// written.
        /// </summary>
        private static bool ExtractZip(string SourceFile, string TargetDir, string Password) {
            try {
                FastZip Fz = new FastZip();
                ZipEntryFactory zipEntryFactory = new ZipEntryFactory();
                zipEntryFactory.IsUnicodeText = true;
                Fz.EntryFactory = zipEntryFactory;

                if (!File.Exists(SourceFile)) {
                    return false;
                }

                // baseDir is the full target path with exactly one trailing separator. Without it,
                // "C:\\P\\A" would also prefix-match an entry resolving into "C:\\P\\AB".
                string baseDir = System.IO.Path.GetFullPath(TargetDir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(SourceFile)) {
                    foreach (ZipEntry entry in zf) {
                        string entryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, entry.Name));
                        // For example, with target "C:\\P\\A", an entry named "..\\x.txt" resolves
                        // to "C:\\P\\x.txt", which does not start with "C:\\P\\A\\", so the import
                        // is refused.
                        if (!entryPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) {
                            return false;
                        }
                    }
                }

                //if TargetDir is not created, it will be auto-created
                if (Password != "") {
                    Fz.Password = Password;
                }
                Fz.ExtractZip(SourceFile, TargetDir, "");

                return true;
            } catch {
                return false;
            }
        }
        /// <summary>
        /// Selects the whole group name when the box is clicked, so typing replaces it.
        /// </summary>
        private void showGroupName_GotMouseCapture(object sender, MouseEventArgs e) {
            try {
                TextBox tb_inst = (TextBox)sender;
                tb_inst.SelectAll();
                tb_inst.Focus();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Saves the edited group name into the current profile's Main.xml and mirrors it into the
        /// matching redName, purpleName or orangeName property. It then pushes the profile to the
        /// registry.
        /// </summary>
        private void showGroupName_LostFocus(object sender, RoutedEventArgs e) {
            try {
                TextBox tb_inst = (TextBox)sender;
                var doc = new XmlDocument();
                doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");


                // currentGroup 1, 2 and 3 select red, purple and orange. A missing currentGroup
                // property makes the unboxing throw, so nothing is saved.
                if ((int)Application.Current.Properties["currentGroup"] == 1) {
                    var node = doc.SelectSingleNode("ROOT/red");
                    var element = (XmlElement)node;
                    var attribute = element.GetAttributeNode("name");
                    attribute.Value = tb_inst.Text;
                    Application.Current.Properties["redName"] = tb_inst.Text;
                }
                if ((int)Application.Current.Properties["currentGroup"] == 2) {
                    var node = doc.SelectSingleNode("ROOT/purple");
                    var element = (XmlElement)node;
                    var attribute = element.GetAttributeNode("name");
                    attribute.Value = tb_inst.Text;
                    Application.Current.Properties["purpleName"] = tb_inst.Text;
                }
                if ((int)Application.Current.Properties["currentGroup"] == 3) {
                    var node = doc.SelectSingleNode("ROOT/orange");
                    var element = (XmlElement)node;
                    var attribute = element.GetAttributeNode("name"); ;
                    attribute.Value = tb_inst.Text;
                    Application.Current.Properties["orangeName"] = tb_inst.Text;
                }
                doc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                setRegeditKey();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Enter moves focus to returnMainB, which fires showGroupName_LostFocus and so commits the
        /// name.
        /// </summary>
        private void showGroupName_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Return)
                    returnMainB.Focus();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Opens the key editor for the profile chosen in the combo box. It syncs profileList to
        /// it, resets the delay to a fixed, disabled 0 and swaps mainUI for keyUI.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e) {
            if (profileName.SelectedIndex == -1) //avoid selected 新增 立即 F5, will cause C# NULL exception
                return;

            try {
                //selectedprofileItemFocus找不到正確的item so create this function to complete
                String selectedProfileName = profileName.SelectedItem.ToString().Substring(profileName.SelectedItem.ToString().LastIndexOf(":") + 2);
                if (profileName.SelectedItem != null) {


                    funcSwitch.SelectedIndex = 0;

                    Application.Current.Properties["currentProfileName"] = selectedProfileName;
                    Application.Current.Properties["currentGroup"] = groupIndex;

                    for (int i = 0; i < profileList.Items.Count; i++) {
                        ListBoxItem item = (ListBoxItem)profileList.Items[i];
                        if (item.Content.Equals(selectedProfileName)) {
                            profileList.SelectedItem = item;
                            profileList.ScrollIntoView(profileList.Items[i]);
                            break;
                        }

                    }
                    UpdateMainGroup(groupIndex);
                    this.fixDelay_need_SelectAll = false;
                    delayTime.Text = "0";
                    fixDelayR.IsChecked = true;
                    remove_textbox_focus();
                    fixDelayR.IsEnabled = false;
                    delayTime.IsEnabled = false;

                    keyUI.Visibility = Visibility.Visible; //最下面的滾輪
                    mainUI.Visibility = Visibility.Hidden;
                    // The registry is written only after currentProfileName is updated, so it
                    // receives the newly chosen profile.
                    setRegeditKey();
                }
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Hides mainUI once its fade has brought opacity below 0.1, so a finished fade-out no
        /// longer takes input.
        /// </summary>
        private void Story_Completed(object sender, EventArgs e) {
            try {
                if (mainUI.Opacity < 0.1) {
                    mainUI.Visibility = Visibility.Hidden;
                }
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Starts recording keys after checking the count limit. With no row selected, it attaches
        /// the plain key handlers. With a row selected, it sets insertCount to the position after
        /// that row and attaches the insert handlers.
        /// </summary>
        private void insertKey_Click(object sender, RoutedEventArgs e) //insertKeyAndDelay Insert按鍵進去, duration time = 0
        {
            try {
                // The count is rows divided by 4, plus one, using integer division. For example, 8
                // rows give 3 and 9 rows also give 3. Reaching KEY_LIMIT shows Attention_window
                // type 4 and records nothing.
                keycount = listBoxView.Items.Count / 4 + 1;
                if (keycount >= KEY_LIMIT) {
                    Attention_window attention = new Attention_window("", 4);
                    attention.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    attention.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Collapsed;
                    return;
                }

                recording_stop_Button.Visibility = Visibility.Visible;
                recording_start_Button.Visibility = Visibility.Hidden;
                record_onoff(false);


                recording_animate.Visibility = Visibility.Visible;
                recording_animate.Start();

                if (listBoxView.SelectedIndex == -1) {
                    funcWindow.KeyDown += new System.Windows.Input.KeyEventHandler(Window_KeyDown);
                    funcWindow.KeyUp += new System.Windows.Input.KeyEventHandler(Window_KeyUp);
                } else {
                    insertCount = listBoxView.SelectedIndex + 1;
                    funcWindow.KeyDown += new System.Windows.Input.KeyEventHandler(Window_insertKeyDown);
                    funcWindow.KeyUp += new System.Windows.Input.KeyEventHandler(Window_insertKeyUp);
                }

                logo.Focus();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Passes "0" as the time text to insertTimeFunc.
        /// </summary>
        private void insertDelay_Click(object sender, RoutedEventArgs e) {
            try {
                insertTimeFunc("0");
            } catch (Exception) {
            }
        }



    }

}
