/*
 * Manages macro-key profiles in the editor window and edits the recorded key list. Profile data
 * and the current selection live in Application.Current.Properties ("currentProfileName",
 * "currentProfilePath", "currentGroup"), in fields such as mainDir and sourcelbl, and in the
 * folders under mainDir, so handlers must keep these in step before calling each other. A
 * drag-reorder goes MouseMove to start, DragOver to mark the target with drawLine, and Drop to
 * move the item, then starts the save and write threads. Copy, delete, import and export change
 * the profile folders (zips go through ZipDir and ExtractZip), and the profile lists are rebuilt
 * from those folders. Group renames are saved to Main.xml and pushed to the registry. Nearly every
 * handler catches all exceptions and returns, so a failing step ends the handler without a
 * message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Management;
using System.Security.Principal;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Input.StylusPlugIns;
using System.Resources;
using System.ServiceProcess;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using TsDotNetLib;
using ICSharpCode.SharpZipLib.Zip;
using System.ComponentModel.Design;
using System.Xml.Linq;
using System.Windows.Documents;
using Forms = System.Windows.Forms;
using static PredatorSense.CommonFunction;
namespace PredatorSense
{
    /// <summary>
    /// Interaction logic for HotKeyUI.xaml
    /// </summary>
    public partial class HotKeyUI : Window
    {
        #region setting RegeditKey
        /// <summary>
        /// Reads the profile XML at path and writes its values to registry keys: the group names,
        /// one name/type/path triple per KEY element, four light values and four current_color
        /// values, and last the current profile name. Any exception, such as a missing element or
        /// attribute, stops the writes at that point, while values already written stay;
        /// RefreshCustomKeyBKLight runs only if every step before it succeeded.
        /// </summary>
        public void setRegeditKey(String path)
        {
            try
            {
                // Runs before the file is loaded. If the "currentProfileName" property is unset,
                // ToString throws and nothing at all is written.
                pre_check_LightColor_note(System.Windows.Application.Current.Properties["currentProfileName"].ToString());
                XmlDocument XmlDocument = new XmlDocument();
                // With the resolver cleared, Load does not fetch external DTDs or entities that
                // the file refers to.
                XmlDocument.XmlResolver = null;
                XmlDocument.Load(path);
                // If ROOT/red is missing, xn is null, GetAttribute throws, and the method stops
                // before any key or light value is written.
                XmlNode xn = XmlDocument.SelectSingleNode("ROOT/red");
                XmlElement xe = (XmlElement)xn;
                String name = xe.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "groupName", name);

                xn = XmlDocument.SelectSingleNode("ROOT/purple");
                xe = (XmlElement)xn;
                name = xe.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "groupName", name);

                xn = XmlDocument.SelectSingleNode("ROOT/orange");
                xe = (XmlElement)xn;
                name = xe.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "groupName", name);

                // "//KEY" matches KEY elements at any depth. The first character of each name
                // attribute picks the group and the second picks the slot. For example, "p3" gives
                // group "p" and item "3", so name3, type3 and value "3" are written under group2.
                XmlNodeList nodeList = XmlDocument.SelectNodes("//KEY");
                foreach (XmlNode blogsDoc_node in nodeList)
                {
                    XmlElement blogsDoc_element = (XmlElement)blogsDoc_node;   //把XmlNode转成XmlElement才可以通过GetAttribute来获取属性值
                    // A name shorter than two characters makes Substring(1, 1) throw, which
                    // abandons this KEY and everything after it. Only the second character is
                    // used, so "r12" writes slot "1".
                    String group = blogsDoc_element.GetAttribute("name").Substring(0, 1);
                    String item = blogsDoc_element.GetAttribute("name").Substring(1, 1);
                    // Group letters other than r, p and o are skipped without an error.
                    if (group.Equals("r"))
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "name" + item, blogsDoc_element.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "type" + item, blogsDoc_element.GetAttribute("type"));
                        // The value name is the bare slot character, and the value is the KEY's
                        // path attribute.
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", item, blogsDoc_element.GetAttribute("path"));
                    }
                    else if (group.Equals("p"))
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "name" + item, blogsDoc_element.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "type" + item, blogsDoc_element.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", item, blogsDoc_element.GetAttribute("path"));
                    }
                    else if (group.Equals("o"))
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "name" + item, blogsDoc_element.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "type" + item, blogsDoc_element.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", item, blogsDoc_element.GetAttribute("path"));
                    }
                }

                //light_setting
                nodeList = XmlDocument.SelectNodes("//light");
                // Each light element writes light1 to light4. If there are several light elements,
                // the values from the last one remain.
                for (int i = 0; i < nodeList.Count; i++)
                {                //取得<light>的值
                    XmlNode blogsDoc_node = nodeList[i];
                    XmlElement blogsDoc_element = (XmlElement)blogsDoc_node;
                    for (int j = 1; j <= 4; j++)
                    {
                        String tmp = blogsDoc_element.GetAttribute("light" + j.ToString());
                        // The value is stored as a number. A missing attribute gives an empty
                        // string, which Convert.ToUInt32 rejects with a FormatException, so the
                        // colour and profile-name writes below never happen.
                        Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light" + j.ToString(), Convert.ToUInt32(blogsDoc_element.GetAttribute("light" + j.ToString())));
                    }
                }

                //light_color_setting   
                nodeList = XmlDocument.SelectNodes("//LightColor");
                // Colours are stored as strings. A missing current_colorN attribute writes an
                // empty value instead of failing.
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode blogsDoc_node = nodeList[i];
                    XmlElement blogsDoc_element = (XmlElement)blogsDoc_node;
                    for (int j = 1; j <= 4; j++)
                    {
                        String tmp = blogsDoc_element.GetAttribute("current_color" + j.ToString());
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color" + j.ToString(), blogsDoc_element.GetAttribute("current_color" + j.ToString()));
                    }
                }

                // Because this runs after all other writes, the stored profile name changes only
                // when the whole profile was written.
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName", (String)Application.Current.Properties["currentProfileName"]);
                RefreshCustomKeyBKLight();
            }
            catch (Exception e)
            {
            }

        }
        #endregion

        #region listBoxView_MouseMove
        /// <summary>
        /// Starts a drag only when the left button is held, no Thumb has mouse capture (so dragging
        /// a thumb is not taken as an item drag), the sender is listBoxView with a selection, and
        /// the selected item's keyin is not visible.
        /// </summary>
        private void listBoxView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                Thumb topLeftHandle = Mouse.Captured as Thumb;

                if (topLeftHandle != null)
                {
                    return;
                }
                // sourcelbl is stored before the checks so that listBoxView_Drop knows which list
                // the dragged item came from.
                sourcelbl = (ListBox)sender;
                int index = sourcelbl.SelectedIndex;
                if (index > -1 && sourcelbl == listBoxView)
                {
                    dataItem di = new dataItem();
                    di = (dataItem)sourcelbl.SelectedItem;
                    // While keyin is visible on the selected item, no drag is started.
                    if (di.keyin.IsVisible)
                    {
                        return;
                    }
                    else
                    {
                        // The item itself is the drag payload, and Drop reads it back with
                        // GetData(typeof(dataItem)). DoDragDrop does not return until the drop
                        // ends or is cancelled.
                        DragDrop.DoDragDrop(sourcelbl, sourcelbl.Items[index], DragDropEffects.All);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region listBoxView_Drop
        /// <summary>
        /// Finds the target row by hit-testing each generated container at the mouse position. It
        /// then moves the selected item to just after that row, clears the drop line, and starts
        /// the save and write threads. If no row is under the cursor, nothing changes and nothing
        /// is saved.
        /// </summary>
        private void listBoxView_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                ListBox lb = (ListBox)sender;
                int index = -1;
                for (int i = 0; i < lb.Items.Count; ++i)
                {
                    // ContainerFromIndex returns null for rows that have no generated container
                    // (for example, virtualized rows off screen), so those rows can never be the
                    // target.
                    ListBoxItem lbi = lb.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    if (lbi != null && IsMouseOverTarget(lbi, e.GetPosition(lbi)))
                    {
                        index = i;
                        break;
                    }
                }
                if (index == -1)
                {
                    return;
                }

                for (int j = sourcelbl.SelectedItems.Count - 1; j == 0; j--)
                {
                    dataItem toLb = e.Data.GetData(typeof(dataItem)) as dataItem;
                    int SelectedIndex = sourcelbl.SelectedIndex;

                    // Moving up, for example from 5 onto 2: the item is removed at 5 and inserted
                    // at 3, just below the target, and the line on row 2 is cleared.
                    if (SelectedIndex > index)
                    {
                        sourcelbl.Items.RemoveAt(SelectedIndex);
                        lb.Items.Insert(index + 1, toLb);
                        lb.SelectedIndex = index + 1;
                        dataItem reset = (dataItem)listBoxView.Items[index];
                        reset.unshowLine();
                    }
                    else if (SelectedIndex < index)
                    {
                        sourcelbl.Items.RemoveAt(SelectedIndex);
                        lb.Items.Insert(index, toLb);
                        lb.SelectedIndex = index;
                        dataItem reset = (dataItem)listBoxView.Items[index - 1];
                        reset.unshowLine();
                    }
                    else
                    {
                        dataItem reset = (dataItem)listBoxView.Items[index];
                        reset.unshowLine();
                    }
                }
                // The 50 ms sleep on the UI thread only gives SubSaveThread a head start over
                // SubWriteThread. Nothing here waits for either thread to finish or hides the save
                // rectangle.
                recording_save_Rectangle.Visibility = Visibility.Visible;
                Thread th = new Thread(new ThreadStart(SubSaveThread));
                th.Start();
                Thread.Sleep(50);
                Thread th2 = new Thread(new ThreadStart(SubWriteThread));
                th2.Start();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region listBoxView_DragOver
        /// <summary>
        /// Uses the same hit-test as Drop to find the row under the cursor and moves the drop line
        /// there. When the pointer is between rows, the last line shown stays in place.
        /// </summary>
        private void listBoxView_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                ListBox lb = (ListBox)sender;
                int index = -1;
                for (int i = 0; i < lb.Items.Count; ++i)
                {
                    ListBoxItem lbi = lb.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    if (lbi != null && IsMouseOverTarget(lbi, e.GetPosition(lbi)))
                    {
                        index = i;
                        break;
                    }
                }
                if (index != -1)
                {
                    drawLine(index);
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region listBoxView_SelectionChanged
        /// <summary>
        /// Marks only the newly selected item as selected and clears every other item. When
        /// SelectedIndex is -1, all items are cleared.
        /// </summary>
        private void listBoxView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ListBox lb = (ListBox)sender;
                int index = lb.SelectedIndex;
                for (int i = 0; i < lb.Items.Count; ++i)
                {
                    dataItem di = (dataItem)lb.Items[i];
                    di.setSelected(i == index ? true : false);
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region drawLine
        /// <summary>
        /// Clears every visible drop line first, so at most one line shows. An out-of-range index
        /// throws after the clearing, which leaves no line at all.
        /// </summary>
        private void drawLine(int index)
        {
            try
            {
                for (int i = 0; i < listBoxView.Items.Count; i++)
                {
                    dataItem di = (dataItem)listBoxView.Items[i];
                    if (Visibility.Visible == di.dropLine.Visibility)
                    {
                        di.unshowLine();
                    }
                }
                dataItem dropdi = (dataItem)listBoxView.Items[index];
                dropdi.showLine();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region isDrop-associated functions
        /// <summary>
        /// The point must be relative to target, as callers get it from e.GetPosition(lbi). For a
        /// row whose content spans 0,0 to 200,30, the point (10,15) is inside and (10,40) is not. A
        /// target without visual content has empty bounds and always gives false.
        /// </summary>
        private static Boolean IsMouseOverTarget(Visual target, Point point)
        {
            try
            {
                Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
                return bounds.Contains(point);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region deleteProfile_Click
        /// <summary>
        /// Asks for confirmation with Attention_window mode 0 while the background mask is shown.
        /// On confirm, it deletes the current profile folder recursively and selects the
        /// neighbouring entry. A null DialogResult makes the bool cast throw, so nothing is
        /// deleted.
        /// </summary>
        private void deleteProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Attention_window delete_attWin = new Attention_window(((String)currentProfileInstance.Content), 0);
                delete_attWin.Owner = this;
                this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                delete_attWin.ShowDialog();
                this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                if ((bool)delete_attWin.DialogResult)
                {
                    int item_index = profileList.Items.IndexOf(currentProfileInstance);
                    String path = (String)Application.Current.Properties["currentProfilePath"];
                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
                    // The list entry is removed only when the folder exists, but the selection
                    // still moves either way.
                    if (dir.Exists)
                    {
                        dir.Delete(true);
                        profileList.Items.Remove(currentProfileInstance);
                    }
                    // Selection falls back one row: deleting row 3 selects row 2, and deleting row
                    // 0 selects the new first row.
                    if (item_index == 0)
                    {
                        profileList.SelectedIndex = 0;
                    }
                    else
                    {
                        profileList.SelectedIndex = item_index - 1;
                    }
                }
                else
                {
                    return;
                }
                
            }
            catch (Exception)
            { }
        }
        #endregion

        #region reloadProfileName
        /// <summary>
        /// Rebuilds the profileName combo: first a localized "+ new profile" entry, then one entry
        /// per folder under mainDir, with the folder name as Content and the full path as Tag. The
        /// entry that matches the stored current profile name is selected.
        /// </summary>
        private void reloadProfileName()
        {
            try
            {
                profileName.Items.Clear();
                String selectedProfileName = Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName");
                // When no profile name is stored yet, Default_content_name is written and used, so
                // later readers find a value.
                if (selectedProfileName == null)
                {
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName", Default_content_name);
                    selectedProfileName = Default_content_name;
                }
                List<String> dirs = new List<string>(Directory.GetDirectories(mainDir));

                ComboBoxItem lbi = new ComboBoxItem();
                lbi.Content = "+ " + Startup.langRd["MUI_NEW_PROFILE"].ToString();
                lbi.HorizontalContentAlignment = HorizontalAlignment.Center;
                profileName.Items.Add(lbi);

                foreach (String dir in dirs)
                {
                    lbi = new ComboBoxItem();
                    // Keeps only the part after the last backslash, so "...\\Gaming" becomes
                    // "Gaming".
                    lbi.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                    lbi.Tag = dir;
                    profileName.Items.Add(lbi);
                    // The comparison is ordinal and case-sensitive against the folder name. If no
                    // folder matches, nothing is selected. (The combo takes as SelectedItem only an
                    // item it already holds.)
                    if (selectedProfileName.Equals(lbi.Content))
                    {
                        profileName.SelectedItem = lbi;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region profileOption profileOption_Click
        private void profileOption_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focus is moved into the popup so that showOption_LostFocus can hide it when the
                // user clicks elsewhere.
                showOption.Visibility = Visibility.Visible;
                showOption.Focus();
            }
            catch (Exception)
            {

            }
        }
        private void showOption_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                showOption.Visibility = Visibility.Collapsed;

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region copy_MouseDown
        /// <summary>
        /// Copies the current profile folder to the first free name from "Name (1)" to "Name
        /// (255)". The copy is added to profileList, sorted, selected, and passed to
        /// rewrite_assign_macro_path. For example, if "Gaming (1)" exists, the copy becomes "Gaming
        /// (2)". If all 255 names are taken, nothing happens.
        /// </summary>
        private void copy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                String new_copyDir = String.Empty;
                String new_copyDirPath = String.Empty;
                for (int i = 1; i < 256; i++)
                {
                    new_copyDir = (String)System.Windows.Application.Current.Properties["currentProfileName"] + " (" + i + ")";
                    new_copyDirPath = System.IO.Path.Combine(mainDir, new_copyDir);
                    if (!System.IO.Directory.Exists(new_copyDirPath))
                    {
                        // The copy is recursive. If copying fails partway, the partly copied folder
                        // is removed and no list entry is created.
                        try
                        {
                            DirectoryCopy((String)System.Windows.Application.Current.Properties["currentProfilePath"], new_copyDirPath, true);
                        }
                        catch (Exception)
                        {
                            if (System.IO.Directory.Exists(new_copyDirPath))
                            {
                                System.IO.Directory.Delete(new_copyDirPath, true);
                            }
                            throw;
                        }
                        ListBoxItem lbi = new ListBoxItem();
                        lbi.Content = new_copyDir;
                        lbi.Tag = new_copyDirPath;
                        lbi.Selected += selectedProfileItemFocus;
                        // Only non-default profiles get double-click renaming.
                        if (!lbi.Content.ToString().Equals(Default_content_name))
                        {
                            lbi.MouseDoubleClick += reNameProfile;
                        }

                        lbi.Style = (Style)Resources["MetroListBoxItemStyle"];
                        lbi.ContentTemplate = (DataTemplate)Resources["MetroListBoxItemTemplate"];
                        profileList.Items.Add(lbi);
                        // Sorting by Content keeps the list alphabetical after the append, which
                        // is why the new item is located with ScrollIntoView and not by its index.
                        profileList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
                        profileList.ScrollIntoView(lbi);
                        profileList.SelectedItem = lbi;
                        profileList.ScrollIntoView(lbi);
                        rewrite_assign_macro_path(lbi.Content.ToString());
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region DirectoryCopy
        /// <summary>
        /// Copies files and, when copySubDirs is set, whole subtrees. A failure in any folder is
        /// passed on to the caller, so the whole copy stops.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            try
            {
                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                // For a missing source, GetDirectories already throws DirectoryNotFoundException,
                // so the call ends in the catch with nothing copied.
                DirectoryInfo[] dirs = dir.GetDirectories();

                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
                }

                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = System.IO.Path.Combine(destDirName, file.Name);
                    // Overwrite is off, so an existing file at the destination throws and stops
                    // this folder's copy.
                    file.CopyTo(temppath, false);
                }

                // If copying subdirectories, copy them and their contents to new location.
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region import_MouseDown
        /// <summary>
        /// Imports a zip as a new profile folder named after the file. A name clash is handed to
        /// importWarn, which returns the final name, a success flag, and -1 to cancel. Otherwise
        /// the zip is extracted with the fixed password and a MacroKeyPool folder is ensured. On
        /// success, profileList and the profileName combo are rebuilt from disk.
        /// </summary>
        private void import_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = "zip file (*.zip)|*.zip";
                dlg.FilterIndex = 2;
                dlg.RestoreDirectory = true;
                dlg.Title = Startup.langRd["IMPORT_TITLE"].ToString();
                bool isZipOk = true;
                if (true == dlg.ShowDialog())
                {
                    string newName = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName);
                    // Only the ends of the name are trimmed, so "  Race .zip" becomes "Race".
                    newName = newName.Trim(all_whitespaces);
                    List<String> dirs = new List<string>(Directory.GetDirectories(mainDir));
                    int warnFlag = 0;
                    // mainDir + newName is built by concatenation, so mainDir must end with a
                    // separator for this to point to a child folder.
                    if (System.IO.Directory.Exists(mainDir + newName))
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        importWarn import_attWin = new importWarn(newName, dlg.FileName);
                        import_attWin.ShowDialog();
                        this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        newName = import_attWin.get_newName();
                        isZipOk = import_attWin.get_result();
                        warnFlag = import_attWin.get_flag();
                    }
                    else
                    {
                        // A wrong password or a bad archive makes ExtractZip return false, which
                        // leads to the Failed_Attention(0) dialog below.
                        if (ExtractZip(dlg.FileName, mainDir + newName, "ZIP_PASSWORD_PLACEHOLDER"))
                        {
                            if (!System.IO.Directory.Exists(mainDir + newName + "\\MacroKeyPool"))
                            {
                                System.IO.Directory.CreateDirectory(mainDir + newName + "\\MacroKeyPool");
                            }
                        }
                        else
                        {
                            isZipOk = false;
                            if (System.IO.Directory.Exists(mainDir + newName))
                            {
                                System.IO.Directory.Delete(mainDir + newName, true);
                            }
                        }
                    }

                    if (!isZipOk)
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention failed_Attention = new Failed_Attention(0);
                        failed_Attention.Owner = this;
                        failed_Attention.ShowDialog();
                        this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        return;
                    }

                    // A flag of -1 from importWarn cancels the import before any list is rebuilt.
                    if (warnFlag == -1)
                    {
                        return;
                    }

                    profileList.Items.Clear();
                    List<String> dirs2 = new List<string>(Directory.GetDirectories(mainDir));
                    int tmpIndex = -1;

                    foreach (String dir in dirs2)
                    {
                        ListBoxItem lbi = new ListBoxItem();
                        lbi.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                        lbi.Tag = dir;
                        lbi.Selected += selectedProfileItemFocus;
                        if (!lbi.Content.ToString().Equals(Default_content_name))
                        {
                            lbi.MouseDoubleClick += reNameProfile;
                        }

                        lbi.Style = (Style)Resources["MetroListBoxItemStyle"];
                        lbi.ContentTemplate = (DataTemplate)Resources["MetroListBoxItemTemplate"];
                        profileList.Items.Add(lbi);

                        // The imported profile is selected when it appears in the rebuilt list.
                        if (lbi.Content.Equals(newName))
                        {
                            profileList.SelectedIndex = profileList.Items.IndexOf(lbi);
                            profileList.ScrollIntoView(lbi);
                        }

                        if (lbi.Content.Equals(Application.Current.Properties["currentProfileName"]))
                        {
                            tmpIndex = profileList.Items.IndexOf(lbi);
                        }
                    }
                    // If the import name was not found, the previously current profile is
                    // selected. If that is also missing, SelectedIndex stays -1, Items[-1] throws,
                    // and the combo is not rebuilt.
                    if (profileList.SelectedIndex == -1)
                    {
                        profileList.SelectedIndex = tmpIndex;
                    }

                    ListBoxItem show_lbi = (ListBoxItem)profileList.Items[profileList.SelectedIndex];
                    // rewrite_assign_macro_path is called with the name of whichever profile ended
                    // up selected.
                    rewrite_assign_macro_path(show_lbi.Content.ToString());
                    //重新抓取profile的名字
                    profileName.Items.Clear();
                    List<String> profiledirs = new List<string>(Directory.GetDirectories(mainDir));

                    // This rebuild adds no "+ new profile" entry and selects nothing, unlike
                    // reloadProfileName.
                    foreach (String dir in profiledirs)
                    {
                        ComboBoxItem p_tmp_lbi = new ComboBoxItem();
                        p_tmp_lbi.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                        p_tmp_lbi.Tag = dir;
                        profileName.Items.Add(p_tmp_lbi);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region Export_MouseDown
        /// <summary>
        /// Exports the current profile folder as one password-protected zip. Before zipping, it
        /// checks that the target drive has room and sends an existing target file to exportWarn.
        /// </summary>
        private void Export_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Filter = "zip file (*.zip)|*.zip";
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;
                dlg.Title = Startup.langRd["EXPORT_TITLE"].ToString();
                dlg.FileName = (String)Application.Current.Properties["currentProfileName"];
                // No overwrite prompt is shown because an existing target is handled by exportWarn
                // below.
                dlg.OverwritePrompt = false;
                bool? result = dlg.ShowDialog();
                String f_name = String.Empty;
                String d_name = String.Empty;
                d_name = System.IO.Path.GetDirectoryName(dlg.FileName);
                f_name = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName);
                // The chosen file name is trimmed and given a .zip ending, so "C:\\out\\ My Pro
                // .txt" becomes "C:\\out\\My Pro.zip".
                f_name = f_name.Trim(all_whitespaces) + ".zip";
                dlg.FileName = System.IO.Path.Combine(d_name, f_name);
                if (result == true)
                {
                    if (System.IO.Directory.Exists((String)Application.Current.Properties["currentProfilePath"]))
                    {
                        // GetDirectorySize is divided by 1024² to get megabytes, as the note says;
                        // for example, 5,242,880 becomes 5.0. That value is compared with
                        // Get_Free_Size for the target drive root, and an equal or larger size
                        // blocks the export with Failed_Attention(1).
                        double src_size = GetDirectorySize((String)Application.Current.Properties["currentProfilePath"]);
                        src_size /= (1024.0 * 1024.0);//MB
                        string root = System.IO.Path.GetPathRoot(dlg.FileName);
                        double free_size = Get_Free_Size(root);
                        if (src_size >= free_size)
                        {
                            this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                            Failed_Attention failed_Attention = new Failed_Attention(1);
                            failed_Attention.Owner = this;
                            failed_Attention.ShowDialog();
                            this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                            return;
                        }
                        List<String> warnList = new List<string>();
                        // The warning list only ever holds the current profile name. exportWarn
                        // receives it together with the target folder.
                        if (System.IO.File.Exists(dlg.FileName))
                        {
                            warnList.Add((String)Application.Current.Properties["currentProfileName"]);
                        }
                        if (warnList.Count != 0)
                        {
                            this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                            exportWarn export_attWin = new exportWarn(warnList, System.IO.Path.GetDirectoryName(dlg.FileName));
                            export_attWin.ShowDialog();
                            this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            if (!ZipDir((String)Application.Current.Properties["currentProfilePath"], dlg.FileName, "ZIP_PASSWORD_PLACEHOLDER", true))
                            {
                                this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                                Failed_Attention failed_Attention = new Failed_Attention(1);
                                failed_Attention.Owner = this;
                                failed_Attention.ShowDialog();
                                this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region exAll_MouseDown
        /// <summary>
        /// Exports every profile folder as "&lt;name&gt;.zip" into a folder the user picks. An
        /// empty SelectedPath means the dialog was cancelled. Profiles whose zip already exists are
        /// collected and shown together in one exportWarn at the end; the others are zipped right
        /// away without a backup.
        /// </summary>
        private void exAll_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
                dlg.ShowDialog();
                if (dlg.SelectedPath.Equals(""))
                {
                    return;
                }
                List<String> warnList = new List<string>();
                List<String> dirs = new List<string>(Directory.GetDirectories(mainDir));
                foreach (String dir in dirs)
                {
                    String name = dir.Substring(dir.LastIndexOf("\\") + 1);
                    // If a listed folder has gone missing since it was listed, the whole export
                    // stops here and no warning dialog is shown.
                    if (!System.IO.Directory.Exists(mainDir + name))
                    {
                        return;
                    }
                    // The free-space check is per profile, not cumulative. A profile that does not
                    // fit stops the loop, and the profiles already zipped stay.
                    double src_size = GetDirectorySize(mainDir + name);
                    src_size /= (1024.0 * 1024.0);//MB
                    string root = System.IO.Path.GetPathRoot(dlg.SelectedPath);
                    double free_size = Get_Free_Size(root);
                    if (src_size >= free_size)
                    {
                        this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention failed_Attention = new Failed_Attention(1);
                        failed_Attention.Owner = this;
                        failed_Attention.ShowDialog();
                        this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        return;
                    }
                    if (System.IO.File.Exists(dlg.SelectedPath + "\\" + name + ".zip"))
                    {
                        warnList.Add(name);
                    }
                    else
                    {
                        ZipDir(mainDir + name, dlg.SelectedPath + "\\" + name + ".zip", "ZIP_PASSWORD_PLACEHOLDER", false);
                    }
                }
                if (warnList.Count != 0)
                {
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    exportWarn export_attWin = new exportWarn(warnList, dlg.SelectedPath);
                    export_attWin.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region zipdir
        /// <summary>
        /// Zips SourceDir recursively into TargetFile. It returns false if the source is missing or
        /// any step throws, and true after CreateZip finishes. When BackupOldFile is set, an
        /// existing target is first copied to "&lt;target&gt;-&lt;yyyyMMddHHmmss&gt;.back" and then
        /// deleted.
        /// </summary>
        private static Boolean ZipDir(string SourceDir, string TargetFile, string Password, Boolean BackupOldFile)
        {
            try
            {
                FastZip fastzip = new FastZip();
                ZipEntryFactory TE = new ZipEntryFactory();
                // Unicode entry names keep non-ASCII profile and file names intact inside the
                // archive.
                TE.IsUnicodeText = true;
                fastzip.EntryFactory = TE;
                if (!System.IO.Directory.Exists(SourceDir))
                {
                    return false;
                }

                if (BackupOldFile && System.IO.File.Exists(TargetFile))
                {
                    System.IO.File.Copy(TargetFile, TargetFile + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".back");
                    System.IO.File.Delete(TargetFile);
                }

                // A password is set only when one is given, so callers that pass none get an
                // unencrypted zip.
                if (!string.IsNullOrEmpty(Password))
                {
                    fastzip.Password = Password;
                }
                fastzip.CreateZip(TargetFile, SourceDir, true, "");
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region ExtractZip
        /// <summary>
        /// Extracts SourceFile into TargetDir and returns false if the file is missing or
        /// extraction throws, for example on a wrong password or a damaged archive. It uses the
        /// same Unicode name setting as ZipDir so that names written by ZipDir come back unchanged.
        /// </summary>
        private static Boolean ExtractZip(string SourceFile, string TargetDir, string Password)
        {
            try
            {
                FastZip fastzip = new FastZip();
                ZipEntryFactory TE = new ZipEntryFactory();
                TE.IsUnicodeText = true;
                fastzip.EntryFactory = TE;
                if (!System.IO.File.Exists(SourceFile))
                {
                    return false;
                }
                if (Password != "")
                {
                    fastzip.Password = Password;
                }

                fastzip.ExtractZip(SourceFile, TargetDir, "");

                return true;
            }
            catch
            {
                return false;
            }

        }
        #endregion

        #region showGroupName_GotMouseCapture
        /// <summary>
        /// Selecting all text on mouse capture means typing replaces the whole group name.
        /// </summary>
        private void showGroupName_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                tb.SelectAll();
                tb.Focus();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region showGroupName_LostFocus
        /// <summary>
        /// Saves the edited group name into Main.xml of the current profile and into the matching
        /// redName, purpleName or orangeName property, then writes to the registry. "currentGroup"
        /// values 1, 2 and 3 map to the red, purple and orange elements. Any other value saves the
        /// file unchanged. If the property is not a boxed int, the unbox throws and nothing is
        /// saved.
        /// </summary>
        private void showGroupName_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load((String)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                if ((int)Application.Current.Properties["currentGroup"] == 1)
                {
                    XmlNode xn = xmldoc.SelectSingleNode("ROOT/red");
                    XmlElement xe = (XmlElement)xn;
                    XmlAttribute name = xe.GetAttributeNode("name");
                    name.Value = tb.Text;
                    Application.Current.Properties["redName"] = tb.Text;
                }
                if ((int)Application.Current.Properties["currentGroup"] == 2)
                {
                    XmlNode xn = xmldoc.SelectSingleNode("ROOT/purple");
                    XmlElement xe = (XmlElement)xn;
                    XmlAttribute name = xe.GetAttributeNode("name");
                    name.Value = tb.Text;
                    Application.Current.Properties["purpleName"] = tb.Text;
                }
                if ((int)Application.Current.Properties["currentGroup"] == 3)
                {
                    XmlNode xn = xmldoc.SelectSingleNode("ROOT/orange");
                    XmlElement xe = (XmlElement)xn;
                    XmlAttribute name = xe.GetAttributeNode("name");
                    name.Value = tb.Text;
                    Application.Current.Properties["orangeName"] = tb.Text;
                }
                xmldoc.Save((String)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                setRegeditKey(); //write to regedit
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region showGroupName_KeyDown
        /// <summary>
        /// Enter moves focus to returnMainB, which triggers showGroupName_LostFocus and so saves
        /// the name.
        /// </summary>
        private void showGroupName_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    returnMainB.Focus();
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region edit_Click
        /// <summary>
        /// Opens the key editor for the profile chosen in the combo. It sets the current profile
        /// and group properties, selects the same profile in profileList, resets the delay controls
        /// to a fixed delay of 0 with the controls disabled, swaps mainUI for keyUI, and writes to
        /// the registry.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            if (profileName.SelectedIndex == -1)
            {
                return;
            }
            try
            {
                // ComboBoxItem.ToString gives "System.Windows.Controls.ComboBoxItem: Gaming", so
                // skipping past the last ":" and the space leaves "Gaming".
                string profile = profileName.SelectedItem.ToString().Substring(profileName.SelectedItem.ToString().LastIndexOf(":") + 2);
                if (profileName.SelectedItem != null)
                {
                    funcSwitch.SelectedIndex = 0;
                    // The profile name is set before the registry write at the end, because
                    // setRegeditKey reads this property.
                    Application.Current.Properties["currentProfileName"] = profile;
                    Application.Current.Properties["currentGroup"] = groupIndex;
                    for (int i = 0; i < profileList.Items.Count; i++)
                    {
                        ListBoxItem item = (ListBoxItem)profileList.Items[i];
                        if (item.Content.Equals(profile))
                        {
                            profileList.SelectedItem = item;
                            profileList.ScrollIntoView(profileList.Items[i]);
                            break;
                        }
                    }
                    UpdateMainGroup(groupIndex);
                    fixDelay_need_SelectAll = false;
                    this.delayTime.Text = "0";
                    this.fixDelayR.IsChecked = true;
                    remove_textbox_focus();
                    //re-initialized
                    this.fixDelayR.IsEnabled = false;
                    this.delayTime.IsEnabled = false;
                    keyUI.Visibility = Visibility.Visible;
                    mainUI.Visibility = Visibility.Collapsed;
                    setRegeditKey(); //write to regedit
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Hides mainUI only when the storyboard has faded it below 0.1 opacity. An animation that
        /// ends with mainUI visible leaves it shown.
        /// </summary>
        private void Story_Completed(object sender, EventArgs e)
        {
            try
            {
                if (mainUI.Opacity < 0.1)
                {
                    mainUI.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region insertKey_Click
        /// <summary>
        /// Starts recording keystrokes, either appended at the end or inserted after the selected
        /// row. The handlers are added on every start, so the stop step must remove them, or each
        /// key is handled more than once.
        /// </summary>
        private void insertKey_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // For example, 12 list entries give keycount 12/4+1 = 4. When that reaches
                // KEY_LIMIT, Attention_window mode 4 is shown and recording does not start.
                keycount = listBoxView.Items.Count / 4 + 1;
                if (keycount >= KEY_LIMIT)
                {
                    Attention_window delete_attWin = new Attention_window("", 4);
                    delete_attWin.Owner = this;
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    delete_attWin.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                recording_stop_Button.Visibility = Visibility.Visible;
                recording_start_Button.Visibility = Visibility.Collapsed;
                record_onoff(false);
                recording_animate.Visibility = Visibility.Visible;
                recording_animate.Start();
                if (listBoxView.SelectedIndex == -1)
                {
                    funcWindow.KeyDown += Window_KeyDown;
                    funcWindow.KeyUp += Window_KeyUp;
                }
                else
                {   //插入模式
                    // Inserted keys start right after the selection: with row 3 selected,
                    // insertCount is 4.
                    insertCount = listBoxView.SelectedIndex + 1;
                    funcWindow.KeyDown += Window_insertKeyDown;
                    funcWindow.KeyUp += Window_insertKeyUp;
                }
                // Moving focus to logo keeps typed keys from going into a text box, so
                // funcWindow's key handlers receive them.
                logo.Focus();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region insertDelay_Click
        /// <summary>
        /// Inserts a delay entry by passing "0" to insertTimeFunc.
        /// </summary>
        private void insertDelay_Click(object sender, RoutedEventArgs e)
        {
            try {
                insertTimeFunc("0");
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
