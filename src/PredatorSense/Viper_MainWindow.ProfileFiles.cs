/*
 * Manages keyboard profiles, each stored as a folder under mainDir that holds Main.xml and a
 * MacroKeyPool subfolder. Import extracts a password-protected zip into a folder named after the
 * archive, then rebuilds both the profileList list box and the profileName combo box from the
 * folders on disk. Export zips either the current profile folder or every folder, after checking
 * the target drive's free space and skipping archives that already exist. The handlers share state
 * through Application.Current.Properties (currentProfileName, currentProfilePath, currentGroup),
 * and each edit loads Main.xml, changes one attribute, saves it, and then mirrors the change to
 * the registry. Macro editing hooks key events on funcWindow and uses short background threads to
 * set focus or text after the list changes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;
using System.Threading;

using Microsoft.Win32;
using System.ServiceProcess;
using System.Collections.Generic;
using PredatorSense.Properties;
using TsDotNetLib;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    public partial class Viper_MainWindow : Window
    {
        #region Callback_controller

        /// <summary>
        /// Imports a zip chosen by the user as a new profile folder and then refreshes every
        /// profile list so the new folder can be selected.
        /// </summary>
        private void import_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

                dialog.Filter = "zip file (*.zip)|*.zip";
                dialog.FilterIndex = 2;
                dialog.RestoreDirectory = true;

                dialog.Title = Startup.langRd["IMPORT_TITLE"].ToString();
                bool? result = dialog.ShowDialog();
                // GetValueOrDefault turns a null dialog result into false, so only a confirmed
                // choice goes on.
                if ((bool)result.GetValueOrDefault() && result != null)
                {
                    bool is_continue_import = true;
                    // The profile name is the archive name without its extension, trimmed of
                    // all_whitespaces; for example " Game .zip" gives "Game".
                    string name = System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);
                    name = name.Trim(all_whitespaces);

                    List<string> dirs = new List<string>(Directory.GetDirectories(mainDir));
                    int newflag = 0;

                    // If a folder with this name already exists, importWarn takes over: it returns
                    // the name to use, whether the import succeeded, and a flag. A flag of -1 ends
                    // the handler without refreshing the lists.
                    if (Directory.Exists(mainDir + name))
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        importWarn attention = new importWarn(name, dialog.FileName);
                        attention.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;

                        name = attention.get_newName();
                        is_continue_import = attention.get_result();
                        newflag = attention.get_flag();
                    }
                    else
                    {
                        // The name is appended directly to mainDir, so mainDir is expected to end
                        // with a backslash. The archive is always opened with the same fixed
                        // password that the export methods use.
                        if (ExtractZip(dialog.FileName, mainDir + name, "ZIP_PASSWORD_PLACEHOLDER"))
                        {
                            // The folder is created when the archive did not contain it, so later
                            // macro code can rely on it existing.
                            if (!Directory.Exists(mainDir + name + "\\MacroKeyPool"))
                            {
                                Directory.CreateDirectory(mainDir + name + "\\MacroKeyPool");
                            }
                        }
                        else
                        {
                            // ExtractZip returns false for a missing file or any extraction error,
                            // such as a wrong password. That case shows failure dialog type 0
                            // below. The partly extracted folder is removed.
                            is_continue_import = false;
                            if (Directory.Exists(mainDir + name))
                            {
                                Directory.Delete(mainDir + name, true);
                            }
                        }
                    }

                    if (!is_continue_import)
                    {
                        Failed_Attention attention = new Failed_Attention(0);
                        attention.Owner = this;
                        // bg_mask_Rectangle dims the window only while the modal dialog is open.
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        attention.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        return;
                    }

                    if (newflag == -1)
                    {
                        return;
                    }

                    // The list is rebuilt from disk rather than patched, so it matches the folders
                    // exactly. Each item shows the folder name and keeps the full path in Tag.
                    profileList.Items.Clear();
                    List<string> d = new List<string>(Directory.GetDirectories(mainDir));
                    int selected_profile_index = -1;
                    foreach (string s in d)
                    {
                        ListBoxItem z = new ListBoxItem();
                        z.Content = s.Substring(s.LastIndexOf("\\") + 1);

                        z.Tag = s;
                        z.Selected += new RoutedEventHandler(selectedProfileItemFocus);
                        // The default profile gets no double-click rename handler, so only other
                        // profiles can be renamed from the list.
                        if (z.Content.ToString() != Default_content_name)
                        {
                            z.MouseDoubleClick += new MouseButtonEventHandler(reNameProfile);
                        }
                        z.Style = (Style)this.Resources["MetroListBoxItemStyle"];
                        z.ContentTemplate = (DataTemplate)this.Resources["MetroListBoxItemTemplate"];
                        profileList.Items.Add(z);

                        // The imported profile becomes the selection. The current profile's index
                        // is also recorded as a fallback for when the imported name is not in the
                        // listing.
                        if (z.Content.Equals(name))
                        {
                            profileList.SelectedIndex = profileList.Items.IndexOf(z);
                            profileList.ScrollIntoView(z);
                        }

                        if (z.Content.Equals(Application.Current.Properties["currentProfileName"]))
                        {
                            selected_profile_index = profileList.Items.IndexOf(z);
                        }
                    }

                    if (profileList.SelectedIndex == -1)
                        profileList.SelectedIndex = selected_profile_index;

                    ListBoxItem pItem = (ListBoxItem)profileList.Items[profileList.SelectedIndex];
                    rewrite_assign_macro_path(pItem.Content.ToString());

                    // The combo box is refilled from the same folder listing, using the same name
                    // and Tag layout as the list box.
                    profileName.Items.Clear();
                    List<string> dLight = new List<string>(Directory.GetDirectories(mainDir));
                    foreach (string s in dLight)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = s.Substring(s.LastIndexOf("\\") + 1);
                        item.Tag = s;

                        profileName.Items.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the current profile folder to a zip file chosen by the user.
        /// </summary>
        private void Export_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();

                dialog.Filter = "zip file (*.zip)|*.zip";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;

                dialog.Title = Startup.langRd["EXPORT_TITLE"].ToString();
                // The file name offered by default is the current profile's name.
                dialog.FileName = (string)Application.Current.Properties["currentProfileName"];

                // The overwrite prompt is turned off because an existing target is handled by
                // exportWarn below instead.
                dialog.OverwritePrompt = false;

                bool? result = dialog.ShowDialog();

                string fileName = string.Empty;
                string dirPath = string.Empty;

                // The chosen name is normalised: trimmed, and always given a ".zip" extension. For
                // example, "Game .zip" becomes "Game.zip" in the same folder. The result is only
                // used when the dialog was confirmed.
                dirPath = System.IO.Path.GetDirectoryName(dialog.FileName);

                fileName = System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);

                fileName = fileName.Trim(all_whitespaces) + ".zip";
                dialog.FileName = System.IO.Path.Combine(dirPath, fileName);

                if ((bool)result.GetValueOrDefault() && result != null)
                {
                    if (!Directory.Exists((string)Application.Current.Properties["currentProfilePath"]))
                    {
                        return;
                    }

                    // The folder size in bytes is divided by 1024 twice. For example, 3,145,728
                    // bytes gives 3.0. The result is compared with Get_Free_Size for the target
                    // drive root, and an equal or larger value stops the export with failure
                    // dialog type 1.
                    double backupSize = GetDirectorySize((string)Application.Current.Properties["currentProfilePath"]) / (1024d * 1024d);

                    string rootPathName = System.IO.Path.GetPathRoot(dialog.FileName);
                    double freeSpace = Get_Free_Size(rootPathName);

                    if (backupSize >= freeSpace)
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention attention = new Failed_Attention(1) { Owner = this };
                        attention.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        return;
                    }

                    List<string> duplicatedName = new List<string>();

                    // When the target file exists, its name is passed to exportWarn with the
                    // target folder, and nothing is written here.
                    if (System.IO.File.Exists(dialog.FileName))
                    {
                        duplicatedName.Add((string)Application.Current.Properties["currentProfileName"]);
                    }

                    if (duplicatedName.Count != 0)
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        exportWarn a = new exportWarn(duplicatedName, System.IO.Path.GetDirectoryName(dialog.FileName));
                        a.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Zips the whole current profile folder, including subfolders, with the
                        // fixed password.
                        if (!ZipDir((string)Application.Current.Properties["currentProfilePath"], dialog.FileName, "ZIP_PASSWORD_PLACEHOLDER", true))
                        {
                            bg_mask_Rectangle.Visibility = Visibility.Visible;
                            Failed_Attention attention = new Failed_Attention(1) { Owner = this };
                            attention.ShowDialog();
                            bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exports every profile folder under mainDir as "&lt;name&gt;.zip" into a folder chosen by
        /// the user.
        /// </summary>
        private void exAll_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                // The dialog result is not read. An empty SelectedPath is treated as cancel.
                dialog.ShowDialog();
                if (dialog.SelectedPath.Equals(""))
                {
                    return;
                }

                List<string> duplicatedName = new List<string>();
                List<string> d = new List<string>(Directory.GetDirectories(mainDir));

                // Each profile is size-checked on its own. A profile that does not fit ends the
                // whole loop with the failure dialog, and archives already written in earlier
                // passes stay on disk.
                foreach (string s in d)
                {
                    string name = s.Substring(s.LastIndexOf("\\") + 1);

                    // A folder that vanished between the listing and this check ends the export.
                    if (!Directory.Exists(mainDir + name))
                    {
                        return;
                    }

                    double backupSize = GetDirectorySize(mainDir + name) / (1024d * 1024d);

                    string rootPathName = System.IO.Path.GetPathRoot(dialog.SelectedPath);
                    double freeSpace = Get_Free_Size(rootPathName);

                    if (backupSize >= freeSpace)
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention attention = new Failed_Attention(1) { Owner = this };
                        attention.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        return;
                    }

                    // Names whose archive already exists are collected and reported together in
                    // one exportWarn after the loop. All other profiles are zipped without a
                    // backup.
                    if (File.Exists(dialog.SelectedPath + "\\" + name + ".zip"))
                    {
                        duplicatedName.Add(name);
                    }
                    else
                    {
                        ZipDir(mainDir + name, dialog.SelectedPath + "\\" + name + ".zip", "ZIP_PASSWORD_PLACEHOLDER", false);
                    }
                }

                if (duplicatedName.Count != 0)
                {
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    exportWarn warn = new exportWarn(duplicatedName, dialog.SelectedPath);
                    warn.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zips SourceDir recursively into TargetFile and returns true. It returns false when
        /// SourceDir is missing or when any step throws.
        /// </summary>
        private static bool ZipDir(String SourceDir, String TargetFile, String Password, bool BackupOldFile)
        {
            try
            {
                ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();

                // Support unicode filenames (e.g. Chinese)
                ICSharpCode.SharpZipLib.Zip.ZipEntryFactory entryFactory = new ICSharpCode.SharpZipLib.Zip.ZipEntryFactory();
                // IsUnicodeText marks entry names as UTF-8, so non-ASCII file names survive the
                // round trip through ExtractZip.
                entryFactory.IsUnicodeText = true;
                fz.EntryFactory = entryFactory;

                if (!Directory.Exists(SourceDir))
                {
                    return false;
                }

                // With BackupOldFile set, an existing target is copied to a file named with "-",
                // the current time as fourteen digits (year through seconds) and ".back", then
                // deleted, so CreateZip starts from a fresh file.
                if (BackupOldFile && File.Exists(TargetFile))
                {
                    File.Copy(TargetFile, TargetFile + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".back");
                    File.Delete(TargetFile);
                }

                // A null or empty password leaves the archive unencrypted.
                if (!String.IsNullOrEmpty(Password))
                {
                    fz.Password = Password;
                }

                // Recurse is true and the file filter is empty, so every file in every subfolder
                // is included.
                fz.CreateZip(TargetFile, SourceDir, true, "");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Extracts every entry of SourceFile into TargetDir and returns true. It returns false
        /// when the file is missing or extraction throws, for example on a wrong password or a
        /// corrupt archive.
        /// </summary>
        private static bool ExtractZip(String SourceFile, String TargetDir, String Password)
        {
            try
            {
                ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();

                // Support unicode filenames (e.g. Chinese)
                ICSharpCode.SharpZipLib.Zip.ZipEntryFactory entryFactory = new ICSharpCode.SharpZipLib.Zip.ZipEntryFactory();
                entryFactory.IsUnicodeText = true;
                fz.EntryFactory = entryFactory;

                if (!File.Exists(SourceFile))
                {
                    return false;
                }

                // An empty password is not set, so plain archives can be read. A null password is
                // passed through to FastZip.
                if (Password != "")
                {
                    fz.Password = Password;
                }

                fz.ExtractZip(SourceFile, TargetDir, "");

                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Selects the whole group name when the box is clicked, so typing replaces the old name.
        /// </summary>
        private void showGroupName_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                TextBox item = (TextBox)sender;

                item.SelectAll();

                item.Focus();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the edited group name into Main.xml for the current group and caches it in the
        /// application properties. currentGroup 1, 2 and 3 map to the red, purple and orange nodes;
        /// any other value saves the file unchanged.
        /// </summary>
        private void showGroupName_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox item = (TextBox)sender;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                // currentGroup must hold a boxed int. Any other value makes the cast throw, and
                // the catch then skips both the save and setRegeditKey.
                if ((int)Application.Current.Properties["currentGroup"] == 1)
                {

                    XmlNode node = xmlDoc.SelectSingleNode("ROOT/red");
                    XmlElement e1 = (XmlElement)node;
                    // GetAttributeNode returns null when the node has no "name" attribute. Setting
                    // Value then throws, so nothing is saved.
                    XmlAttribute ItemS_result = e1.GetAttributeNode("name");
                    ItemS_result.Value = item.Text;
                    Application.Current.Properties["redName"] = item.Text;

                }

                if ((int)Application.Current.Properties["currentGroup"] == 2)
                {
                    XmlNode node = xmlDoc.SelectSingleNode("ROOT/purple");
                    XmlElement e1 = (XmlElement)node;
                    XmlAttribute ItemS_result = e1.GetAttributeNode("name");
                    ItemS_result.Value = item.Text;
                    Application.Current.Properties["purpleName"] = item.Text;
                }

                if ((int)Application.Current.Properties["currentGroup"] == 3)
                {
                    XmlNode node = xmlDoc.SelectSingleNode("ROOT/orange");
                    XmlElement e1 = (XmlElement)node;
                    XmlAttribute ItemS_result = e1.GetAttributeNode("name");
                    ItemS_result.Value = item.Text;
                    Application.Current.Properties["orangeName"] = item.Text;
                }

                xmlDoc.Save((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                // The registry is updated only after Main.xml was saved successfully.
                setRegeditKey();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pressing Return moves focus to returnMainB. This makes the text box lose focus, which
        /// triggers showGroupName_LostFocus and its save.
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

        #region SubSystem_window
        /* Hide and Show function interface */
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            // With no combo selection there is no profile to edit, so the handler returns before
            // any UI change.
            if (profileName.SelectedIndex == -1)
            {
                return;
            }
            try
            {
                // ContentControl.ToString yields "<type name>: <content>", and the +2 skips the
                // colon and the space. For example, "System.Windows.Controls.ComboBoxItem: Game"
                // gives "Game".
                string name = profileName.SelectedItem.ToString().Substring(profileName.SelectedItem.ToString().LastIndexOf(":") + 2);

                if (profileName.SelectedItem != null)
                {
                    funcSwitch.SelectedIndex = 0;

                    Application.Current.Properties["currentProfileName"] = name;
                    // Storing groupIndex here decides which group node showGroupName_LostFocus
                    // writes to later.
                    Application.Current.Properties["currentGroup"] = groupIndex;

                    // The list box selection is moved to the same profile, so both lists agree.
                    for (int i = 0; i < profileList.Items.Count; i++)
                    {
                        ListBoxItem item = (ListBoxItem)profileList.Items[i];
                        if (item.Content.Equals(name))
                        {
                            profileList.SelectedItem = item;
                            profileList.ScrollIntoView(profileList.Items[i]);
                            break;
                        }
                    }

                    UpdateMainGroup(groupIndex);
                    // The delay controls are reset to a fixed delay of "0" and disabled when the
                    // editor opens.
                    fixDelay_need_SelectAll = false;

                    delayTime.Text = "0";
                    fixDelayR.IsChecked = true;
                    remove_textbox_focus();

                    fixDelayR.IsEnabled = false;
                    delayTime.IsEnabled = false;

                    // The editor page replaces the main page, and the new state is written to the
                    // registry.
                    keyUI.Visibility = Visibility.Visible;
                    mainUI.Visibility = Visibility.Collapsed;

                    setRegeditKey();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collapses mainUI when an animation ends, but only when its opacity has dropped below
        /// 0.1. The end of a fade-in therefore leaves the page visible.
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

        /// <summary>
        /// Starts key recording, unless the macro already holds KEY_LIMIT keys.
        /// </summary>
        private void insertKey_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The key count is the number of list items divided by four, plus one. For
                // example, 20 items give 6. When the count reaches KEY_LIMIT, Attention_window
                // type 4 is shown instead.
                keycount = listBoxView.Items.Count / 4 + 1;
                if (keycount >= KEY_LIMIT)
                {
                    Attention_window attention = new Attention_window("", 4);
                    attention.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    attention.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }

                if (delayTime.Text == "") { delayTime.Text = "0"; }
                recording_stop_Button.Visibility = Visibility.Visible;
                recording_start_Button.Visibility = Visibility.Collapsed;

                record_onoff(false);

                recording_animate.Visibility = Visibility.Visible;
                recording_animate.Start();

                // With no selection, recorded keys are appended by Window_KeyDown and
                // Window_KeyUp. With a selection, the insert handlers are used, and insertCount
                // places keys after the selected item; selecting index 2 gives 3.
                if (listBoxView.SelectedIndex == -1)
                {
                    funcWindow.KeyDown += Window_KeyDown;
                    funcWindow.KeyUp += Window_KeyUp;
                }
                else
                {
                    insertCount = listBoxView.SelectedIndex + 1;
                    funcWindow.KeyDown += Window_insertKeyDown;
                    funcWindow.KeyUp += Window_insertKeyUp;
                }

                // Focus is moved to logo so that key presses reach the funcWindow handlers and are
                // not typed into a focused text box.
                logo.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Inserts a new delay entry that starts at "0".
        /// </summary>
        private void insertDelay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                insertTimeFunc("0");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds a delay item with oldTime as its text, after the selected item or at the end, and
        /// selects it.
        /// </summary>
        public void insertTimeFunc(string oldTime)
        {
            try
            {
                // Recording is stopped and both record buttons are disabled while the delay is
                // being edited. The list stays enabled.
                record_onoff(false);
                recording_start_Button.IsEnabled = false;
                recording_stop_Button.IsEnabled = false;
                listBoxView.IsEnabled = true;

                dataItem a = new dataItem(0);
                a.keyin.Text = oldTime;
                a.setDeleteBTag(a);
                // oldValue keeps the starting value, presumably so that dataItem can tell whether
                // the user changed it.
                a.oldValue = oldTime;

                a.ExecuteMethod += new EventHandler(ParentWPF_method);

                a.ExecuteMethod_callBackreWrite += new EventHandler(callback_rewriteXML);

                if (listBoxView.SelectedIndex == -1)
                {
                    listBoxView.Items.Add(a);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                }
                else
                {
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 1, a);
                    listBoxView.SelectedIndex = listBoxView.SelectedIndex + 1;
                }
                listBoxView.ScrollIntoView(a);
                a.Focus();

                // The new item's text box is focused from a helper thread after a short wait, not
                // directly in this method.
                Thread ListViewItemGotFocus = new Thread(ListViewItemDelayFocus);
                ListViewItemGotFocus.Start(listBoxView.SelectedItem);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Waits 100 ms on the calling thread and then focuses the item's keyin box on the UI
        /// thread.
        /// </summary>
        private void ListViewItemDelayFocus(object data)
        {
            try
            {
                dataItem selectData = (dataItem)data;
                Thread.Sleep(100);

                // When this runs on the thread started by insertTimeFunc, CheckAccess is false, so
                // the focus call is marshalled through Dispatcher.Invoke.
                if (Dispatcher.CheckAccess())
                {
                    selectData.keyin.Focus();
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        selectData.keyin.Focus();
                    }));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Waits 100 ms and then resets selectBox.Text to Select_macro on the UI thread. It is
        /// meant for a background thread, because the Sleep would otherwise block the UI.
        /// </summary>
        private void Combobox_Delay_ReText(object data)
        {
            try
            {
                Thread.Sleep(100);
                Dispatcher.Invoke(new Action(() =>
                {
                    selectBox.Text = Select_macro;
                }));
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region KB_GUI
        /*The hotkey of the  LED*/
        private void SaveXmlKBBL(CheckBox Item, string light)
        {
            // Persists a zone's state only when the local-machine value KBBackLight_State reads 1.
            // Otherwise the XML and the registry are left untouched.
            try
            {
                if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State", 0u) == 1)
                {
                    // Without a current profile path or a ROOT/light node there is nowhere to
                    // save, so the method returns.
                    if (Application.Current.Properties["currentProfilePath"] == null)
                    {
                        return;
                    }

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                    XmlNode node = xmlDoc.SelectSingleNode("ROOT/light");
                    if (node == null)
                    {
                        return;
                    }

                    XmlElement e = (XmlElement)node;

                    XmlAttribute ItemS_result = e.GetAttributeNode(light);
                    // The attribute named by light, such as "light2", is set to "1" when the box
                    // is checked and "0" when it is not. The same value is then written to the
                    // light_setting subkey.
                    ItemS_result.Value = Item.IsChecked.Value ? "1" : "0";
                    xmlDoc.Save((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                    uint state_val = Item.IsChecked.Value ? 1u : 0u;
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", light, state_val);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone A (light1): shows its light overlay, enables its colour button, switches the image,
        /// persists the state and then sends it through setKBBL.
        /// </summary>
        private void onOffA_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightA.Visibility = Visibility.Visible;
                onOffA_Color_Button.IsEnabled = true;

                UpdateImage(onOffA, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light1");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone A turned off: hides the overlay and disables the colour button before persisting
        /// "0" for light1.
        /// </summary>
        private void onOffA_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightA.Visibility = Visibility.Collapsed;
                onOffA_Color_Button.IsEnabled = false;

                UpdateImage(onOffA, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light1");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone B, stored as light2, follows the same sequence as zone A.
        /// </summary>
        private void onOffB_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightB.Visibility = Visibility.Visible;
                onOffB_Color_Button.IsEnabled = true;

                UpdateImage(onOffB, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light2");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone B turned off: persists "0" for light2 and resends the backlight state.
        /// </summary>
        private void onOffB_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightB.Visibility = Visibility.Collapsed;
                onOffB_Color_Button.IsEnabled = false;

                UpdateImage(onOffB, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light2");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone C, stored as light3.
        /// </summary>
        private void onOffC_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightC.Visibility = Visibility.Visible;
                onOffC_Color_Button.IsEnabled = true;
                UpdateImage(onOffC, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light3");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone C turned off: persists "0" for light3.
        /// </summary>
        private void onOffC_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightC.Visibility = Visibility.Collapsed;
                onOffC_Color_Button.IsEnabled = false;

                UpdateImage(onOffC, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light3");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone D, stored as light4.
        /// </summary>
        private void onOffD_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightD.Visibility = Visibility.Visible;
                onOffD_Color_Button.IsEnabled = true;
                UpdateImage(onOffD, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light4");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zone D turned off: persists "0" for light4.
        /// </summary>
        private void onOffD_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                lightD.Visibility = Visibility.Collapsed;
                onOffD_Color_Button.IsEnabled = false;

                UpdateImage(onOffD, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light4");
                setKBBL();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Just_Utils

        /// <summary>
        /// Waits for Write_KB_BL_async and passes its id to Write_KB_BL_Callback. As an async void
        /// method, it returns to the caller before the write finishes.
        /// </summary>
        private async void setKBBL()
        {
            int id = await Write_KB_BL_async();
            Write_KB_BL_Callback(id);
            System.Console.WriteLine("kbbl pass");
        }

        /// <summary>
        /// Same sequence as the overload above, but forwards intput to Write_KB_BL_async.
        /// </summary>
        private async void setKBBL(ulong intput)
        {
            int id = await Write_KB_BL_async(intput);
            Write_KB_BL_Callback(id);
            System.Console.WriteLine("kbbl pass");
        }
        #endregion

        private void profileName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox ItemS = (ComboBox)sender;

                // Index 0 is the "add new profile" entry. Select_New_Profile returns false only
                // when the entered name already exists; the handler then switches to that profile
                // and opens the editor.
                if (ItemS.SelectedIndex == 0) // add new profile
                {
                    string new_name = string.Empty;
                    if (!Select_New_Profile(ref new_name))
                    {
                        Application.Current.Properties["currentProfileName"] = new_name;
                        profileName_SelectionChanged_Action(new_name);
                        edit_Click(null, null);
                    }
                }
                else
                {

                    // ComboBoxItem derives from ListBoxItem, so the cast works on the combo's
                    // items.
                    ListBoxItem profile_item = (ListBoxItem)ItemS.SelectedItem;
                    
                    string name = profileName.SelectedItem.ToString().Substring(profileName.SelectedItem.ToString().LastIndexOf(":") + 2);
                    Application.Current.Properties["currentProfileName"] = name;

                    profileName_SelectionChanged_Action(profile_item.Content.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks for a new profile name. On OK it either selects an existing folder with that name
        /// (returning false with ref_name set) or opens the editor and creates the profile
        /// (returning true). Cancel reloads the names and also returns true.
        /// </summary>
        private bool Select_New_Profile(ref string ref_name)
        {

            try
            {
                string profileName_String = string.Empty;

                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    Popup_New_Hotkey_Profile dirtyProfileName = new Popup_New_Hotkey_Profile(mainDir, 0, "");
                    dirtyProfileName.Owner = this;
                    dirtyProfileName.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;

                    if (dirtyProfileName.DialogResult.Value)
                    {
                        profileName_String = dirtyProfileName.GetNewPorfileName();

                        string newFilePath = string.Empty;
                        newFilePath = System.IO.Path.Combine(mainDir, profileName_String);

                        // Existing folder: the combo item is matched by name without regard to
                        // case, so "game" selects "Game". Setting SelectedIndex raises
                        // SelectionChanged again for that item.
                        if (System.IO.Directory.Exists(newFilePath))
                        {

                            for (int i = 0; i < profileName.Items.Count; i++)
                            {
                                string cb_item_cont = profileName.Items[i].ToString();
                                cb_item_cont = cb_item_cont.Substring(cb_item_cont.LastIndexOf(":") + 2);

                                if (cb_item_cont.ToLower() == profileName_String.ToLower())
                                {
                                    profileName.SelectedIndex = i;
                                    break;
                                }
                            }
                        
                            ref_name = profileName_String;
                            return false;
                        }
                        else
                        {
                            // go to edit page.
                            edit_Click(null, null);
                            // edit_Click runs before CreateNewProfile, with the second argument
                            // set to true.
                            CreateNewProfile(profileName_String, true);
                        }

                }
                else
                {
                        // On cancel the combo is reloaded, so the "add new profile" entry is no
                        // longer the selection.
                        reloadProfileName();
                }

                dirtyProfileName.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

}
