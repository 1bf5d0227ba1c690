/*
 * Lets the user rename a profile and records keyboard macros as rows in listBoxView. A profile
 * rename is committed when its edit box loses focus: the profile folder is moved, and Main.xml is
 * rewritten with the new name and new macro paths. Recording handlers turn each key press and
 * release into "down"/"up" dataItem rows, with "delay" rows between them, either appended to the
 * list or inserted at insertCount. They share the fields first, lastTime and keycount. Every
 * change to the list starts SubWriteThread, and deleting a row also starts SubSaveThread. Dialogs
 * open modally while bg_mask_Rectangle is visible.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using win = System.Windows.Forms;
using System.Xml;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using TsDotNetLib;
using System.Collections;
using System.Windows.Input;
using System.Management;
using System.Windows.Markup;
using System.Windows.Interop;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    /// <summary>  
    /// Viper_MainWindow
    /// </summary>
    public partial class Viper_MainWindow : Window, IComponentConnector
    {

        /// <summary>
        /// Commits an inline profile rename in one of three ways: the name is empty, the name
        /// matches an existing folder, or the name is new. Every path removes tempRemoveItem and
        /// makes item visible again. Any exception is swallowed, so a failure partway keeps
        /// whatever steps already ran.
        /// </summary>
        private void profileItem_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before any other work and never cleared inside this method.
                profileList_select_nolock = true;
                TextBox obj = (TextBox)sender;
                ListBoxItem item = (ListBoxItem)obj.Tag;
                // Trims the characters in all_whitespaces first, and the check below trims default
                // whitespace as well. A name made only of those characters therefore counts as
                // empty.
                obj.Text = obj.Text.Trim(all_whitespaces);

                if (obj.Text.Trim() != "")
                {
                    
                    // The profile's own folder also exists under mainDir. So this branch covers
                    // both an unchanged name and a clash with another profile, and the Content
                    // comparison below tells the two apart.
                    if (Directory.Exists((mainDir + obj.Text)))
                    {  //新路徑ＥＸＩＳＴ
                        // The typed name differs from the current one but its folder already
                        // exists, so the user sees the dialog and reNameProfile is called again
                        // for the same item.
                        if (item.Content.ToString() != obj.Text.ToString())
                        {    //改名過
                            bg_mask_Rectangle.Visibility = Visibility.Visible;
                            Failed_Attention fa = new Failed_Attention(2);
                            fa.Owner = this;
                            fa.ShowDialog();
                            bg_mask_Rectangle.Visibility = Visibility.Hidden;
                            profileList.Items.Remove(tempRemoveItem);
                            item.Visibility = Visibility.Visible;
                            reNameProfile(item, null);
                        }
                        else
                        {  //沒改過
                            // Name unchanged: only the edit row is removed, and nothing on disk
                            // changes.
                            profileList.Items.Remove(tempRemoveItem);
                            item.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {  //新路徑 N外EXIST
                        // The old name must be read before Content is overwritten, because the
                        // path rewrite below replaces oldName.
                        string oldName = item.Content.ToString();
                        object oldTag = item.Tag;
                        object oldSelectTag = selectBox.Tag;
                        item.Content = obj.Text;
                        // item.Tag holds the profile's full folder path, and selectBox.Tag is
                        // rebuilt in the same "\MacroKeyPool\" form that loadMarco uses.
                        item.Tag = (mainDir + obj.Text);
                        selectBox.Tag = item.Tag + @"\MacroKeyPool\";
                        profileList.Items.Remove(tempRemoveItem);
                        item.Visibility = Visibility.Visible;


                        // This must run before Main.xml is loaded, because it moves the folder and
                        // then points "currentProfilePath" at item.Tag, which equals mainDir +
                        // Content here. If the move fails, the property keeps the old path, so the
                        // item is restored and the rename stops.
                        reWriteProfileName(item, (mainDir + item.Content));
                        if (!Directory.Exists((string)item.Tag))
                        {
                            item.Content = oldName;
                            item.Tag = oldTag;
                            selectBox.Tag = oldSelectTag;
                            return;
                        }

                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load((string)Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                        XmlNode xmlnode_root = xmldoc.SelectSingleNode("ROOT");
                        XmlElement xe_root = (XmlElement)xmlnode_root;
                        // If ROOT has no "name" attribute this is null, the next line throws, and
                        // the folder stays moved with Main.xml unsaved.
                        XmlAttribute xa_root = xe_root.GetAttributeNode("name");
                        xa_root.Value = (string)item.Content;



                        XmlNodeList nodeList = xmldoc.SelectNodes("//KEY");
                        foreach (XmlNode xn in nodeList)
                        {
                            XmlElement value = (XmlElement)xn;
                            // The type attribute is compared with the localized macro tab text.
                            // Only KEY entries whose type matches the current language string get
                            // their path rewritten.
                            if (value.GetAttribute("type").Equals(Startup.langRd["KUI_TAB_MACRO"].ToString()))
                            {
                                XmlAttribute xa = value.GetAttributeNode("path");
                                string tempPath = xa.Value;
                                // Only the profile folder part in front of "\MacroKeyPool\" is
                                // replaced. For example, with oldName "Game" and new name "New",
                                // the path "C:\P\Game\MacroKeyPool\Game2" becomes
                                // "C:\P\New\MacroKeyPool\Game2".
                                tempPath = tempPath.Replace(@"\" + oldName + @"\MacroKeyPool\", @"\" + obj.Text + @"\MacroKeyPool\");
                                value.SetAttribute("path", tempPath);
                            }
                        }
                        xmldoc.Save((string)Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                        reloadProfileName();
                        // Clearing and then setting IsSelected on the same item raises the
                        // Unselected and Selected events again, so selection handlers run with the
                        // item's new Tag.
                        item.IsSelected = false;
                        item.IsSelected = true;
                    }
                }
                else
                {           //輸入內文為空白
                    // Empty input abandons the rename, and the item keeps its old Content.
                    profileList.Items.Remove(tempRemoveItem);
                    item.Visibility = Visibility.Visible;
                    return;
                }
            }
            catch (Exception err)
            {
            }
        }

        /// <summary>
        /// Selecting all the text and forcing keyboard focus means the first keystroke replaces the
        /// whole profile name.
        /// </summary>
        private void profileItem_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox obj = (TextBox)sender;
                obj.SelectAll();
                Keyboard.Focus(obj);
            }
            catch (Exception err)
            {
            }
        }

        #region - UI BElow-

        /// <summary>
        /// Refreshes every key label from Main.xml. A KEY with an empty type gets the
        /// Click_edit_info text and empty type and data. Any other KEY shows its userDefineName,
        /// type and data. If the file is missing or unreadable, the exception is swallowed and the
        /// labels already set stay as they are.
        /// </summary>
        public void loadMain2Page() //全部空->KEY按鈕回復
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                XmlNodeList nodeList = xmldoc.SelectNodes("//KEY");
                foreach (XmlNode xn in nodeList)
                {
                    XmlElement value = (XmlElement)xn;
                    if (value.GetAttribute("type") == "")
                    {
                        setLabel(value.GetAttribute("name"), Click_edit_info, "", "");
                    }
                    else
                        setLabel(value.GetAttribute("name"), value.GetAttribute("userDefineName"), value.GetAttribute("type"), value.GetAttribute("data"));
                }
            }
            catch (Exception E)
            {
            }
        }

        /// <summary>
        /// Rebuilds selectBox so that index 0 is always the "+ new macro" entry and each file in
        /// path\MacroKeyPool\ follows as an entry named without its extension. Other code relies on
        /// macros starting at index 1.
        /// </summary>
        private void loadMarco(string path)
        {
            try
            {
                selectBox.Items.Clear();
                selectBox.Text = Select_macro;

                ComboBoxItem item = new ComboBoxItem();
                item.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"].ToString();
                item.HorizontalContentAlignment = HorizontalAlignment.Center;
                selectBox.Items.Add(item);


                string marcopath = path + @"\MacroKeyPool\";
                // Tag is set before the folder is read, so if the folder is missing and GetFiles
                // throws, the box still has its Tag and the new-macro entry.
                selectBox.Tag = marcopath;
                DirectoryInfo folder = new DirectoryInfo(marcopath);
                foreach (FileInfo file in folder.GetFiles())
                {
                    ComboBoxItem temp = new ComboBoxItem();
                    temp.Focusable = true;
                    temp.Content = System.IO.Path.GetFileNameWithoutExtension(file.FullName);
                    selectBox.Items.Add(temp);
                }
            }
            catch (Exception e)
            {
            }
        }
        #endregion

        /// <summary>
        /// Returns the first childItem found depth-first. It does not descend into a node that
        /// already matches. It returns null when there is no match or when the walk throws.
        /// </summary>
        private childItem FindVisualChildForListbox<childItem>(DependencyObject obj)
          where childItem : DependencyObject
        {
            try
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is childItem)
                        return (childItem)child;
                    else
                    {
                        childItem childOfChild = FindVisualChildForListbox<childItem>(child);
                        if (childOfChild != null)
                            return childOfChild;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        private void testBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                TextBox testBox = (TextBox)sender;
                testBox.SelectAll();
            }
            catch (Exception err)
            {
            }
        }
        /// <summary>
        /// Enter moves focus to profileList, which takes keyboard focus away from the text box and
        /// raises its LostFocus.
        /// </summary>
        private void testBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // profileList is made focusable only long enough to receive focus, then set
                    // back to non-focusable.
                    profileList.Focusable = true;
                    profileList.Focus();
                    profileList.Focusable = false;
                }
            }
            catch (Exception err)
            {
            }
        }
        /// <summary>
        /// Moves the current profile folder to newName, then stores reItem.Tag rather than newName
        /// as the current path. The two must be equal, as the caller ensures. If Directory.Move
        /// throws, for example because the target exists, the stored path is left unchanged.
        /// </summary>
        private void reWriteProfileName(ListBoxItem reItem, string newName)
        {
            try
            {
                Directory.Move((String)Application.Current.Properties["currentProfilePath"], newName);
                Application.Current.Properties["currentProfilePath"] = reItem.Tag;
            }
            catch (Exception ex)
            {
            }
        }



        #region  方ㄐ窗口改變
        /// <summary>
        /// Raised by Viper_AssignmentWindow through ExecuteMethod, subscribed in
        /// popAssignmentWindow. It reads the location from the dataflow object in
        /// Properties["sendData"]. loadMain2Page re-reads Main.xml only after
        /// overWriteObject2Main(loc) has run, and setRegeditKey runs last.
        /// </summary>
        protected void assignmentDatasend_method(object sender, EventArgs e)
        {
            try
            {
                dataflow sendDataObject = (dataflow)Application.Current.Properties["sendData"];
                string loc = (string)sendDataObject.getloc();

                setLabel(loc);
                overWriteObject2Main(loc);
                loadMain2Page();
                setRegeditKey();
            }
            catch (Exception E)
            {
            }
        }
        #endregion

        #region - key/ delete event-

        /// <summary>
        /// Raised by a dataItem row, which is the sender. When the row's deleteFunc is false,
        /// insertTimeFunc(oldValue) runs before the row is removed. The row is removed through
        /// getTag, which setDeleteBTag points at the row itself.
        /// </summary>
        protected void ParentWPF_method(object sender, EventArgs e)
        {
            try
            {
                dataItem list = (dataItem)sender;
                if (!list.deleteFunc)
                    insertTimeFunc(list.oldValue);
                listBoxView.Items.Remove(list.getTag());

                // A delete also shows the save overlay and starts SubSaveThread. SubWriteThread
                // starts in every case. Neither thread is awaited, so the two run concurrently
                // with no ordering between them.
                if (list.deleteFunc)
                {
                    recording_save_Rectangle.Visibility = Visibility.Visible;
                    Thread thread = new Thread(new ThreadStart(SubSaveThread));
                    thread.Start();
                }

                Thread swThread = new Thread(new ThreadStart(SubWriteThread));
                swThread.Start();


            }
            catch (Exception err)
            {
            }
        }

        /// <summary>
        /// Same as ParentWPF_method, but it never starts SubSaveThread, even when deleteFunc is
        /// set.
        /// </summary>
        protected void ParentWPF_Time_method(object sender, EventArgs e)
        {
            try
            {
                dataItem list = (dataItem)sender;
                if (!list.deleteFunc)
                    insertTimeFunc(list.oldValue);
                listBoxView.Items.Remove(list.getTag());

                Thread swThread = new Thread(new ThreadStart(SubWriteThread));
                swThread.Start();
            }
            catch (Exception err)
            {
            }
        }
        #endregion

        /// <summary>
        /// Turns recording on through record_onoff(true) and enables both recording buttons. It
        /// then shows the save overlay and starts SubSaveThread and SubWriteThread concurrently,
        /// without waiting on either.
        /// </summary>
        protected void callback_rewriteXML(object sender, EventArgs e)
        {
            try
            {
                record_onoff(true);
                recording_start_Button.IsEnabled = true;
                recording_stop_Button.IsEnabled = true;
                recording_save_Rectangle.Visibility = Visibility.Visible;

                Thread thread = new Thread(new ThreadStart(SubSaveThread));
                thread.Start();

                Thread swThread = new Thread(new ThreadStart(SubWriteThread));
                swThread.Start();
            }
            catch (Exception err)
            {
            }
        }

        

        /// <summary>
        /// Opens the assignment dialog for the clicked key, then updates macro selection according
        /// to the result.
        /// </summary>
        private void popAssignmentWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                Button bt = (Button)sender;

                string from = null;
                // Checked in order r, o, p, so if several are visible the last visible one wins.
                // If none is visible, from stays null and tempLoc is only the button's Tag text.
                if (r.IsVisible)
                    from = r.Name;
                if (o.IsVisible)
                    from = o.Name;
                if (p.IsVisible)
                    from = p.Name;
                tempLoc = from + bt.Tag;


                // A null bt.Tag or selectBox.Tag throws here, before the overlay is shown.
                // selectBox.Tag is set by loadMarco or the rename path.
                g_window = new Viper_AssignmentWindow(tempLoc, from, bt.Tag.ToString(), selectBox.Tag.ToString());
                g_window.Owner = this;
                g_window.ExecuteMethod += assignmentDatasend_method;
                bg_mask_Rectangle.Visibility = Visibility.Visible;
                // A dialog closed without setting DialogResult returns false, which takes the
                // cancel path and clears tempLoc.
                if (g_window.ShowDialog().Value)
                {
                    if (g_window.IsNewMacro())
                    {

                        // The reminder appears only when the HKLM setting value exists and CheckLM
                        // reports 0.
                        if ((TsDotNetLib.Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_MacroPage_Remind")) &&
                            (TsDotNetLib.Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_MacroPage_Remind", 0) == 0))
                        {

                            Go_to_macro_page_pop gmwpop = new Go_to_macro_page_pop(bt.Tag.ToString());
                            gmwpop.Owner = this;
                            gmwpop.ShowDialog();
                        }


                        funcSwitch.SelectedIndex = 1;
                        // The search starts at index 1 to skip the "+ new macro" entry. If several
                        // names match, the last one is selected, and if none match the selection
                        // is left unchanged.
                        for (int index = 1; index < selectBox.Items.Count; index++)
                        {
                            ComboBoxItem item = (ComboBoxItem)selectBox.Items[index];
                            if (item.Content.ToString() == g_window.GetNewName())
                                selectBox.SelectedIndex = index;
                        }
                    }
                    else
                    {
                        // Accepted without a new macro: the macro selection is cleared and the
                        // prompt text is shown.
                        selectBox.SelectedIndex = -1;
                        selectBox.Text = Select_macro;
                    }
                }
                else
                    tempLoc = string.Empty;

                // This is reached only if nothing above throws. An exception after the overlay was
                // shown leaves bg_mask_Rectangle visible.
                bg_mask_Rectangle.Visibility = Visibility.Hidden;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Ends the whole application, not just this window.
        /// </summary>
        private void cancelWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                Application.Current.Shutdown();
            }
            catch (Exception E)
            {
            }
        }
        /// <summary>
        /// Opens the configuration dialog modally with the overlay showing, and hides the overlay
        /// when the dialog closes.
        /// </summary>
        private void configurationWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                gamingConfiguration_Viper gw = new gamingConfiguration_Viper();
                gw.Owner = this;

                bg_mask_Rectangle.Visibility = Visibility.Visible;
                gw.ShowDialog();
                bg_mask_Rectangle.Visibility = Visibility.Hidden;
            }
            catch (Exception E)
            {
            }
        }
        private void withdrawWindows(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception E)
            {
            }
        }






        #region - key panel UI below-

        /// <summary>
        /// Moving focus to returnMainB first takes focus away from any text box, such as a profile
        /// name being edited.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.returnMainB.Focus();
                // Window.DragMove throws if the left button is not down, so the call is guarded.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch (Exception E)
            {
            }
        }
        /// <summary>
        /// Returns from the key panel to the main view. It resets funcSwitch to 0, swaps mainUI and
        /// keyUI, copies the profileList selection into profileName, then reloads the profile
        /// names.
        /// </summary>
        private void returnMainB_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                funcSwitch.SelectedIndex = 0;

                Button bt = (Button)sender;
                bt.Focus();
                mainUI.Visibility = Visibility.Visible;
                keyUI.Visibility = Visibility.Collapsed;

                profileName.SelectedItem = profileList.SelectedItem;

                reloadProfileName();
            }
            catch (Exception E)
            {
            }
        }
        #endregion

        #region - key/ delete event-


        /// <summary>
        /// Appends a key-down recording step. Excluded keys and auto-repeats are ignored. keycount
        /// is only compared here, because it is incremented on key up, so a press plus its release
        /// counts once.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                    return;
                if (e.IsRepeat == true)
                    return;
                if (keycount >= KEY_LIMIT)
                {
                    // At the limit, the visible recording button's click handler is invoked with
                    // null arguments, and then the attention dialog is shown instead of recording
                    // the key.
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }


                    Attention_window w = new Attention_window("", 4);
                    w.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    w.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;

                    return;
                }
                // The first event of a recording has no earlier event to time against, so it adds
                // only the key row and no delay row.
                if (first)
                {
                    first = false;
                    dataItem list = new dataItem();

                    if (e.SystemKey != Key.None)
                    {
                        // WPF reports keys pressed with Alt or F10 as Key.System and puts the real
                        // key in SystemKey. The code is the lowercase, unpadded hex virtual key:
                        // Key.Enter gives 13, which becomes "0xd".
                        list.setState("down", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        list.setState("down", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    list.setDeleteBTag(list);
                    list.ExecuteMethod += ParentWPF_method;
                    listBoxView.Items.Add(list);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(list);
                    // Delays are measured from this timestamp, so it is reset after every recorded
                    // key.
                    lastTime = Environment.TickCount;
                    // The first key-down is always marked handled. Later key-downs are marked
                    // handled only for Alt.
                    e.Handled = true;

                }
                else
                {
                    dataItem list = new dataItem();
                    // In radioState 1 the real gap is recorded. In radioState 2 a fixed gap from
                    // delayTime is recorded. Any other state adds no delay row.
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        // Environment.TickCount is in milliseconds. For example, lastTime 1000 and
                        // a current tick of 1350 give a delay of "350". Unchecked int subtraction
                        // keeps the difference correct across a single wrap.
                        list.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;
                        listBoxView.Items.Add(list);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(list);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        // Parsing as UInt32 normalizes the text, so "0050" becomes "50". Text that
                        // is not numeric or is negative gives a delay of "0".
                        string tempS = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                        list.setState("delay", tempS, tempS);
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;
                        listBoxView.Items.Add(list);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(list);
                    }


                    // The key row always follows its delay row, so the list alternates key, delay,
                    // key.
                    dataItem item = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        item.setState("down", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        item.setState("down", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    item.setDeleteBTag(item);
                    item.ExecuteMethod += ParentWPF_method;
                    listBoxView.Items.Add(item);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(item);
                    lastTime = Environment.TickCount;

                    if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                        e.Handled = true;
                }
            }
            catch (Exception E)
            {
            }
        }



        /// <summary>
        /// Appends a key-up recording step. keycount is checked before it is incremented, so with
        /// KEY_LIMIT N exactly N releases are accepted, and the next event of either kind stops
        /// recording.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                    return;

                if (e.IsRepeat == true)
                    return;
                if (keycount >= KEY_LIMIT)
                {
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }

                    Attention_window w = new Attention_window("", 4);
                    w.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    w.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                else
                    keycount++;

                // A release that starts the recording adds only the up row, with no delay row.
                if (first)
                {
                    first = false;
                    dataItem list = new dataItem();

                    dataItem item = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        item.setState("up", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        item.setState("up", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    item.setDeleteBTag(item);
                    item.ExecuteMethod += ParentWPF_method;
                    listBoxView.Items.Add(item);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(item);
                    lastTime = Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    dataItem list = new dataItem();
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        list.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;
                        listBoxView.Items.Add(list);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(list);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        string tempS = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                        list.setState("delay", tempS, tempS);
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;
                        listBoxView.Items.Add(list);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(list);
                    }

                    // Resetting lastTime here, between the delay row and the up row, does not
                    // change the recorded delay, which was already computed.
                    lastTime = Environment.TickCount;

                    dataItem item = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        item.setState("up", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        item.setState("up", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    item.setDeleteBTag(item);
                    item.ExecuteMethod += ParentWPF_method;
                    listBoxView.Items.Add(item);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(item);
                    lastTime = Environment.TickCount;
                    // Unlike key-down, every key-up is marked handled, not just Alt.
                    e.Handled = true;
                }
            }
            catch (Exception E)
            {
            }
        }
        /// <summary>
        /// Same as Window_KeyDown, but rows are inserted at insertCount instead of appended, and
        /// insertCount advances once per row. For example, with insertCount 3 a delay row goes to 3
        /// and the down row to 4, leaving insertCount at 5.
        /// </summary>
        private void Window_insertKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                    return;

                if (e.IsRepeat == true)
                    return;
                if (keycount >= KEY_LIMIT)
                {
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }

                    Attention_window w = new Attention_window("", 4);
                    w.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    w.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                if (first)
                {
                    first = false;
                    dataItem list = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        list.setState("down", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        list.setState("down", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    list.setDeleteBTag(list);
                    list.ExecuteMethod += ParentWPF_method;



                    listBoxView.Items.Insert(insertCount, list);
                    insertCount++;


                    // Selects the index just past the inserted row, which is where the next row
                    // will go.
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(list);
                    lastTime = Environment.TickCount;
                    e.Handled = true;

                }
                else
                {
                    dataItem list = new dataItem();
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        list.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;


                        listBoxView.Items.Insert(insertCount, list);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;

                        listBoxView.ScrollIntoView(list);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        // In radioState 2 this handler applies the same UInt32 conversion as the
                        // append handlers.
                        string tempS = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                        list.setState("delay", tempS, tempS);
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;
                        listBoxView.Items.Insert(insertCount, list);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(list);
                    }

                    dataItem item = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        item.setState("down", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        item.setState("down", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    item.setDeleteBTag(item);
                    item.ExecuteMethod += ParentWPF_method;

                    listBoxView.Items.Insert(insertCount, item);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(item);
                    lastTime = Environment.TickCount;
                    // Every inserted key-down is marked handled, unlike the append handler, which
                    // does so only for Alt after the first key.
                    e.Handled = true;
                }
            }
            catch (Exception E)
            {
            }
        }
        /// <summary>
        /// Same as Window_KeyUp, but rows are inserted at insertCount. keycount is incremented here
        /// under the same KEY_LIMIT rule.
        /// </summary>
        private void Window_insertKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                    return;

                if (e.IsRepeat == true)
                    return;
                if (keycount >= KEY_LIMIT)
                {
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }

                    Attention_window w = new Attention_window("", 4);
                    w.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    w.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                else
                    keycount++;

                if (first)
                {
                    first = false;
                    dataItem item = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        item.setState("up", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        item.setState("up", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    item.setDeleteBTag(item);
                    item.ExecuteMethod += ParentWPF_method;

                    listBoxView.Items.Insert(insertCount, item);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(item);
                    lastTime = Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    dataItem list = new dataItem();
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        list.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;

                        listBoxView.Items.Insert(insertCount, list);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;

                        listBoxView.ScrollIntoView(list);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        string tempS = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                        list.setState("delay", tempS, tempS);
                        list.setDeleteBTag(list);
                        list.ExecuteMethod += ParentWPF_method;
                        listBoxView.Items.Insert(insertCount, list);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(list);
                    }
                    // The timestamp is reset before the up row is added, and again after it.
                    lastTime = Environment.TickCount;

                    dataItem item = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        item.setState("up", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                    }
                    else
                    {
                        item.setState("up", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                    }
                    item.setDeleteBTag(item);
                    item.ExecuteMethod += ParentWPF_method;


                    listBoxView.Items.Insert(insertCount, item);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(item);

                    lastTime = Environment.TickCount;
                    e.Handled = true;
                }
            }
            catch (Exception E)
            {
            }
        }


        /// <summary>
        /// Captures one key and adds both its down and its up row from this single KeyDown event.
        /// It skips exclude_keyinput, KEY_LIMIT and keycount, and adds no delay row.
        /// </summary>
        private void Window_singleKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The handler unsubscribes before anything else, so only one event is processed.
                // An auto-repeat arriving first ends the capture without adding rows.
                funcWindow.KeyDown -= Window_singleKeyDown;

                if (e.IsRepeat == true)
                    return;

                dataItem downList = new dataItem();
                if (e.SystemKey != Key.None)
                {
                    downList.setState("down", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                }
                else
                {
                    downList.setState("down", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                }
                downList.setDeleteBTag(downList);
                downList.ExecuteMethod += ParentWPF_method;


                dataItem upList = new dataItem();
                if (e.SystemKey != Key.None)
                {
                    upList.setState("up", e.SystemKey.ToString(), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16)));
                }
                else
                {
                    upList.setState("up", key_mapping(e.Key), "0x" + (Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16)));
                }
                upList.setDeleteBTag(upList);
                upList.ExecuteMethod += ParentWPF_method;

                // With nothing selected, the pair is appended and the up row ends up selected.
                if (listBoxView.SelectedIndex == -1)
                {
                    listBoxView.Items.Add(downList);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(downList);

                    listBoxView.Items.Add(upList);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(upList);
                }
                else
                {
                    // Inserting after the selected index leaves SelectedIndex unchanged, so the
                    // pair lands directly below the selection. For example, with index 2 selected,
                    // the down row goes to 3 and the up row to 4.
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 1, downList);
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 2, upList);
                }

                // The list changed, so the write thread starts without being awaited, as in the
                // other edit paths.
                Thread swThread = new Thread(new ThreadStart(SubWriteThread));
                swThread.Start();
            }
            catch (Exception E)
            {
            }
        }
        #endregion

    }
}
