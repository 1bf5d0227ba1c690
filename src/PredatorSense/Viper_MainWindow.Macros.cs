/*
 * Drives the key-profile and macro part of the main window: UpdateMainGroup rotates three profile
 * images and labels around groupIndex, and the rest records, lists, creates, renames and deletes
 * macros, each stored as one XML file in the folder held in selectBox.Tag. Choosing an entry in
 * selectBox raises ComboBox_SelectionChanged, which either opens the create dialog for the first
 * entry or loads the file's KEYVALUE nodes into listBoxView through a thread that dispatches back
 * to the UI thread. Recording attaches key handlers to funcWindow between the start and stop
 * clicks, and record_onoff locks the rest of the window meanwhile. Renames and deletes move or
 * remove the macro file, rewrite the matching KEY elements in Main.xml under currentProfilePath,
 * and then call setRegeditKey. Two fields carry state between handlers: comboBoxSelectIndex names
 * the item being renamed, and tempLoc names a key location waiting to be bound to the next named
 * or created macro.
 */
using System;
using System.IO;
using System.Media;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using PredatorSense.Properties;
using TsDotNetLib;
using Ico = System.Drawing.Icon;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    public partial class Viper_MainWindow : Window
    {
        #region Functions

        // update main icons
        private void UpdateMainGroup(int color)
        {
            // The images and text follow groupIndex, which must already be set before the call;
            // the color argument is used only at the end, where it is stored in currentGroup.
            try
            {
                // Computes the neighbours of groupIndex on a ring of 1..3: img_up shows the next
                // index and img_down the previous one, wrapping at both ends. For example,
                // groupIndex 3 puts mp1 above, mp2 below and mp3 in the centre, and groupIndex 1
                // puts mp2 above and mp3 below.
                int new_icon_green = (groupIndex + 1) > 3 ? 1 : (groupIndex + 1);
                int new_icon_red = (groupIndex - 1) < 1 ? 3 : (groupIndex - 1);
                // 三個主圖
                UpdateImage(img_up, "mp" + new_icon_green + ".png");
                UpdateImage(img_down, "mp" + new_icon_red + ".png");
                UpdateImage(img_center, "mp" + groupIndex + ".png");
                // 底下作用中
                UpdateImage(Mimg, "min_mp" + groupIndex + ".png");
                // 中間文字
                if (groupIndex == 1)
                {
                    // Exactly one of r, p and o stays visible. Indexes 1 and 2 have their own
                    // branches, and every other value, including 0 or 4, falls through to the
                    // third branch.
                    r.Visibility = Visibility.Visible;
                    p.Visibility = Visibility.Collapsed;
                    o.Visibility = Visibility.Collapsed;
                    showGroupName.Text = (string)Application.Current.Properties["redName"];
                }
                else if (groupIndex == 2)
                {
                    p.Visibility = Visibility.Visible;
                    o.Visibility = Visibility.Collapsed;
                    r.Visibility = Visibility.Collapsed;
                    showGroupName.Text = (string)Application.Current.Properties["purpleName"];
                }
                else
                {
                    o.Visibility = Visibility.Visible;
                    r.Visibility = Visibility.Collapsed;
                    p.Visibility = Visibility.Collapsed;
                    showGroupName.Text = (string)Application.Current.Properties["orangeName"];
                }
                // currentGroup receives the color argument rather than groupIndex, so callers must
                // pass the value they want readers of that property to see.
                Application.Current.Properties["currentGroup"] = color;
            }
            catch (Exception) { }
        }

        //////////macro///////////////
        private void recording_start_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // yescontinue stays true unless the clear-history dialog is shown and returns
                // something other than true. The dialog appears only when the list already holds
                // entries, the Setting_HistoryRemind value exists, and CheckLM yields 0 for it.
                bool yescontinue = true;
                //判斷是否啟用新內容警告
                if (listBoxView.Items.Count > 0 && Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_HistoryRemind"))
                {
                    if (Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_HistoryRemind", 0) == 0)
                    {
                        // bg_mask_Rectangle covers the window for as long as the modal ShowDialog
                        // call blocks, and it is hidden again as soon as the dialog returns.
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Clear_history history_leave = new Clear_history();
                        history_leave.Owner = this;
                        history_leave.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        yescontinue = (bool)(history_leave.DialogResult);
                    }
                }
                if (yescontinue)
                {
                    // An empty delay box is set to "0", so the box never holds an empty string
                    // once recording begins.
                    if (delayTime.Text == "")
                    {
                        delayTime.Text = "0";
                    }
                    keycount = 0;
                    // With no macro selected there is no file to record into. The method returns
                    // after resetting keycount, before the list or any button is changed.
                    if (selectBox.SelectedItem == null)
                    {
                        return;

                    }
                    // Recording replaces the shown sequence: the list is emptied, the start button
                    // is swapped for stop, and Window_KeyDown and Window_KeyUp are attached to
                    // funcWindow. Because the start button is collapsed while recording, a second
                    // click cannot attach the handlers twice.
                    listBoxView.Items.Clear();
                    recording_start_Button.Visibility = Visibility.Collapsed;
                    recording_stop_Button.Visibility = Visibility.Visible;
                    funcWindow.KeyDown += new KeyEventHandler(Window_KeyDown);
                    funcWindow.KeyUp += new KeyEventHandler(Window_KeyUp);
                    recording_animate.Visibility = Visibility.Visible;
                    recording_animate.Start();
                    // record_onoff(false) disables the surrounding controls so that profiles,
                    // pages and macros cannot change mid-recording. Focus then moves to logo, away
                    // from the text boxes and the list.
                    record_onoff(false);
                    logo.Focus();
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            { }
        }

        private void recording_stop_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stopping undoes the start. It detaches the insert handlers if an insert was
                // pending (insertCount non-zero), then detaches the recording handlers, resets
                // lastTime to 0 and first to true for the next session, and re-enables the window.
                keycount = 0;
                if (selectBox.SelectedItem == null)
                {
                    return;
                }
                if (insertCount != 0)
                {
                    insertCount = 0;
                    // Removing with a new delegate instance works because delegates compare equal
                    // by target and method. Removing a handler that was never added does nothing.
                    funcWindow.KeyDown -= new KeyEventHandler(Window_insertKeyDown);
                    funcWindow.KeyUp -= new KeyEventHandler(Window_insertKeyUp);
                }

                recording_start_Button.Visibility = Visibility.Visible;
                recording_stop_Button.Visibility = Visibility.Collapsed;
                funcWindow.KeyDown -= new KeyEventHandler(Window_KeyDown);
                funcWindow.KeyUp -= new KeyEventHandler(Window_KeyUp);
                lastTime = 0;
                first = true;
                record_onoff(true);
                recording_animate.Visibility = Visibility.Collapsed;
                recording_animate.Stop();
                listBoxView.Focus();

                // recording_save_Rectangle is shown before the two worker threads start.
                // SubSaveThread and SubWriteThread run alongside each other and the UI thread, so
                // any work they do on controls has to go through the dispatcher.
                recording_save_Rectangle.Visibility = Visibility.Visible;
                Thread thread = new Thread(new ThreadStart(SubSaveThread));
                thread.Start();
                Thread thread2 = new Thread(new ThreadStart(SubWriteThread));
                thread2.Start();
            }
            catch (Exception) { }
        }

        private void record_onoff(bool check)
        {
            // check true unlocks the macro-editing UI and false locks it. Most controls simply
            // take check, but deleteProfile and delayTime follow extra rules.
            try
            {
                selectBox.IsEnabled = check;

                // ---檢查是否為預設 Profile---
                ListBoxItem selectet_ListBoxItem = (ListBoxItem)profileList.Items[profileList.SelectedIndex];
                if (check == true)
                {
                    // When unlocking, this method never enables deleteProfile for the profile
                    // whose text equals Default_content_name. When locking, it disables
                    // deleteProfile for every profile.
                    if (selectet_ListBoxItem.Content.ToString() == Default_content_name)
                    {
                        deleteProfile.IsEnabled = false;
                    }
                    else
                    {
                        deleteProfile.IsEnabled = check;
                    }
                }
                else
                {
                    deleteProfile.IsEnabled = check;
                }

                if (check == true)
                {
                    // delayTime is re-enabled only by running fixDelayR_Checked, and only while
                    // fixDelayR is checked. Under the other delay options, and whenever locking,
                    // it stays disabled.
                    if (fixDelayR.IsChecked.Value == true)
                    {
                        fixDelayR_Checked(null, null);
                    }
                    else
                    {
                        delayTime.IsEnabled = false;
                    }
                }
                else
                {
                    delayTime.IsEnabled = false;
                }
                listBoxView.IsEnabled = check;
                profileList.IsEnabled = check;
                newProfile.IsEnabled = check;
                profileOption.IsEnabled = check;
                insertKey.IsEnabled = check;
                insertDelay.IsEnabled = check;
                returnMainB.IsEnabled = check;
                recordDelayR.IsEnabled = check;
                fixDelayR.IsEnabled = check;
                noDelayR.IsEnabled = check;
                assignPage.IsEnabled = check;
                lightPage.IsEnabled = check;
                Animate_Close_Button.IsEnabled = check;
                Animate_Minimize_Button.IsEnabled = check;
                Animate_Setting_Button.IsEnabled = check;
                rename_macro_Button.IsEnabled = check;
                delete_macro_Button.IsEnabled = check;
            }
            catch (Exception) { }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedIndex -1 means nothing is chosen, for example after reLoad or a
                // cancelled creation. The delay resets to 0 with fixDelayR checked, and every
                // macro-editing control is disabled.
                if (selectBox.SelectedIndex == -1)
                {
                    delayTime.Text = "0";
                    fixDelayR.IsChecked = true;
                    recording_start_Button.IsEnabled = false;
                    recording_stop_Button.IsEnabled = false;
                    insertKey.IsEnabled = false;
                    insertDelay.IsEnabled = false;
                    delayTime.IsEnabled = false;
                    listBoxView.IsEnabled = false;
                    recordDelayR.IsEnabled = false;
                    fixDelayR.IsEnabled = false;
                    noDelayR.IsEnabled = false;
                    rename_macro_Button.IsEnabled = false;
                    delete_macro_Button.IsEnabled = false;

                    // select_macro_rename is set only when the create dialog below is cancelled.
                    // In that case Combobox_Delay_ReText runs on its own thread (Start with no
                    // argument passes null), and the handler returns before the list is cleared.
                    if (select_macro_rename)
                    {
                        Thread ComboBox_Delay_SubReText_Thread = new Thread(new ParameterizedThreadStart(Combobox_Delay_ReText));
                        ComboBox_Delay_SubReText_Thread.Start();
                        select_macro_rename = false;
                        return;
                    }
                }
                // In the -1 case without the flag, execution reaches this point, clears the list,
                // and returns at the null-item check that follows.
                listBoxView.Items.Clear();
                if (selectBox.SelectedItem == null)
                {
                    return;
                }
                if (selectBox.SelectedIndex >= 0)
                {
                    recording_start_Button.IsEnabled = true;
                    recording_stop_Button.IsEnabled = true;
                    insertKey.IsEnabled = true;
                    insertDelay.IsEnabled = true;
                    if (fixDelayR.IsChecked.Value == true)
                    {
                        fixDelayR_Checked(null, null);
                    }
                    listBoxView.IsEnabled = true;
                    recordDelayR.IsEnabled = true;
                    fixDelayR.IsEnabled = true;
                    noDelayR.IsEnabled = true;
                    rename_macro_Button.IsEnabled = true;
                    delete_macro_Button.IsEnabled = true;
                }

                // Index 0 is always the "+" create entry that reLoad inserts first. Selecting it
                // opens Popup_New_Hotkey_Profile in mode 1 with the macro folder, instead of
                // loading a file.
                if (selectBox.SelectedIndex == 0)
                {
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    Popup_New_Hotkey_Profile newMacro = new Popup_New_Hotkey_Profile(selectBox.Tag.ToString(), 1, "");
                    newMacro.Owner = this;
                    newMacro.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    // On a true result, newMacroFunc writes the named file and selects it, which
                    // re-enters this handler with an index of 1 or more. On cancel, the flag is
                    // set and the index is reset to -1, which re-enters this handler through the
                    // reset branch above.
                    if ((bool)(newMacro.DialogResult))
                    {
                        newMacroFunc(newMacro.GetNewPorfileName());
                    }
                    else
                    {
                        select_macro_rename = true;
                        selectBox.SelectedIndex = -1;
                    }
                }
                else
                {
                    // Any other index loads the macro through subReadThread. That thread only
                    // queues readMacroKey on the dispatcher, so the list is filled on the UI
                    // thread after this handler has returned.
                    Thread thread = new Thread(new ThreadStart(subReadThread));
                    thread.Start();
                }
            }
            catch (Exception) { }
        }

        private void subReadThread()
        {
            try
            {
                // BeginInvoke returns at once. The "content" string becomes readMacroKey's yy
                // parameter, which that method never reads.
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationReader(readMacroKey), new Object[] { "content" });
            }
            catch (Exception) { }
        }

        private void readMacroKey(String yy)
        {
            try
            {
                // Rebuilds the list from Tag plus the item text plus .xml. The caller has already
                // cleared the list, and each KEYVALUE element anywhere in the file becomes one
                // dataItem, in document order.
                ComboBoxItem selectContent = (ComboBoxItem)selectBox.SelectedItem;
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver keeps the loader from fetching any external DTDs or entities
                // that the file refers to.
                doc.XmlResolver = null;
                doc.Load(@selectBox.Tag + ((string)(selectContent.Content)) + ".xml");
                XmlNodeList xnList = doc.SelectNodes("//KEYVALUE");
                foreach (XmlNode xn in xnList)
                {
                    dataItem tmp_dataItem = new dataItem();
                    // If an element has no state attribute, GetNamedItem returns null and reading
                    // Value throws. The catch then stops loading, and the items added so far stay
                    // in the list.
                    String state = xn.Attributes.GetNamedItem("state").Value;
                    String value = xn.InnerText;
                    switch (state)
                    {
                        // Key values are hexadecimal virtual-key codes. For example, "41" parses
                        // to 65, which KeyFromVirtualKey maps to Key.A, so the item shows "A" and
                        // keeps "41" as its raw value. A value that is not hex throws and ends the
                        // load.
                        case "down":
                            // Each item is made focusable, wired to listboxViewItems_GotFocus and
                            // listboxViewItems_LostFocus through mouse capture, given itself as
                            // its delete-button tag, and hooked to ParentWPF_method. The three
                            // cases differ only in state and display text.
                            dataItem t = new dataItem();
                            t.Focusable = true;
                            t.GotMouseCapture += listboxViewItems_GotFocus;
                            t.LostMouseCapture += listboxViewItems_LostFocus;
                            t.setState("down", KeyInterop.KeyFromVirtualKey(Convert.ToInt32(value, 16)).ToString(), value);
                            t.setDeleteBTag(t);
                            t.ExecuteMethod += ParentWPF_method;
                            listBoxView.Items.Add(t);
                            break;
                        case "up":
                            dataItem tt = new dataItem();
                            tt.Focusable = true;
                            tt.GotMouseCapture += listboxViewItems_GotFocus;
                            tt.LostMouseCapture += listboxViewItems_LostFocus;
                            tt.setState("up", KeyInterop.KeyFromVirtualKey(Convert.ToInt32(value, 16)).ToString(), value);
                            tt.setDeleteBTag(tt);
                            tt.ExecuteMethod += ParentWPF_method;
                            listBoxView.Items.Add(tt);
                            break;
                        case "delay":
                            dataItem ttt = new dataItem();
                            ttt.Focusable = true;
                            ttt.GotMouseCapture += listboxViewItems_GotFocus;
                            ttt.LostMouseCapture += listboxViewItems_LostFocus;
                            // Delay values are not converted: the same text is used for display
                            // and for the raw value.
                            ttt.setState("delay", value, value);
                            ttt.setDeleteBTag(ttt);
                            ttt.ExecuteMethod += ParentWPF_method;
                            listBoxView.Items.Add(ttt);
                            break;
                        // Any other state value is skipped, and no item is created for it.
                        default:
                            break;
                    }
                }
            }
            catch (Exception) { }
        }

        private void selectBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                // Keyboard.FocusedElement must be the text part of the editable selectBox. If
                // another element has focus, the cast throws and the key press is ignored.
                comboBoxText = (System.Windows.Controls.TextBox)Keyboard.FocusedElement;
                comboBoxText.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(edited_LostKeyboardFocus);
                comboBoxText.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(edited_LostKeyboardFocus);
                // Return commits the edit to the item at comboBoxSelectIndex, which
                // reMacroName_Click stores, not to SelectedIndex, since typing into an editable
                // ComboBox can change the selection.
                if (e.Key == Key.Return)
                {
                    selectBox.IsEditable = false;
                    ComboBoxItem s = (ComboBoxItem)(selectBox.Items[comboBoxSelectIndex]);
                    // The file is moved only when the names differ ignoring case, so a change of
                    // letter case alone updates the shown name and keeps the file name. If the
                    // target file already exists, Directory.Move throws and the item keeps its old
                    // name.
                    if (string.Compare(s.Content.ToString(), comboBoxText.Text, true) != 0)
                    {
                        Directory.Move((string)selectBox.Tag + (String)(s.Content) + ".xml", (string)selectBox.Tag + comboBoxText.Text + ".xml");
                    }
                    rename_button_func(s.Content.ToString(), comboBoxText.Text);
                    s.Content = comboBoxText.Text;
                    selectBox.SelectedIndex = comboBoxSelectIndex;
                }
            }
            catch (Exception) { }
        }

        private void selectBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // The sender parameter hides the selectBox field here. The first TextBox that
                // FindVisualChildren yields from the control's visual tree, if there is one, gets
                // keyboard focus and selectBoxText_LostFocus as its LostKeyboardFocus handler.
                ComboBox selectBox = (ComboBox)sender;
                TextBox textBox = null;

                foreach (TextBox item in this.FindVisualChildren<TextBox>(selectBox))
                {
                    textBox = item;
                    break;
                }

                if (textBox != null)
                {
                    Keyboard.Focus(textBox);
                    textBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(selectBoxText_LostFocus);
                    textBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(selectBoxText_LostFocus); ;
                }
            }
            catch (Exception) { }

        }

        private void selectBoxText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Commits the rename the same way as selectBox_KeyDown. Then, when tempLoc names a
                // key location, it binds that location to the renamed macro in both the label and
                // Main.xml.
                selectBox.IsEditable = false;
                TextBox tb = (TextBox)sender;
                ComboBoxItem s = (ComboBoxItem)(selectBox.Items[comboBoxSelectIndex]);
                if (string.Compare(s.Content.ToString(), tb.Text, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + (String)(s.Content) + ".xml", (string)selectBox.Tag + tb.Text + ".xml");
                }
                rename_button_func(s.Content.ToString(), tb.Text);
                s.Content = tb.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;

                if (tempLoc != String.Empty)
                {
                    // setLabel receives the location, the macro name, the localized macro type,
                    // and a path made of currentProfilePath, macroKeyPool and the name, with no
                    // .xml extension. The same three values are written to every KEY element whose
                    // name attribute equals tempLoc.
                    setLabel(tempLoc, s.Content.ToString(), Startup.langRd["KUI_TAB_MACRO"].ToString(),
                        Application.Current.Properties["currentProfilePath"] + @"\macroKeyPool\" + s.Content);
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                    XmlNodeList xnList = xmlDoc.SelectNodes("//KEY");
                    foreach (XmlNode xn in xnList)
                    {
                        XmlElement testElement = (XmlElement)xn;
                        if (testElement.GetAttribute("name").Equals(tempLoc))
                        {
                            testElement.SetAttribute("userDefineName", s.Content.ToString());
                            testElement.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                            testElement.SetAttribute("path", Application.Current.Properties["currentProfilePath"] + @"\macroKeyPool\" + s.Content);
                        }
                    }
                    // Main.xml is saved before setRegeditKey is called. tempLoc is cleared last,
                    // so a later rename does not bind the same location again.
                    xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                    setRegeditKey();
                    tempLoc = String.Empty;
                }


            }
            catch (Exception) { }
        }

        //轉移焦點儲存新名稱
        private void edited_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same commit as selectBoxText_LostFocus but without the key binding;
                // IsEditable is switched off only after the item text and selection are updated.
                TextBox tb = (TextBox)sender;
                ComboBoxItem s = (ComboBoxItem)(selectBox.Items[comboBoxSelectIndex]);
                if (string.Compare(s.Content.ToString(), tb.Text, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + (String)(s.Content) + ".xml", (string)selectBox.Tag + tb.Text + ".xml");
                }
                rename_button_func(s.Content.ToString(), tb.Text);
                s.Content = tb.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                selectBox.IsEditable = false;
            }
            catch (Exception) { }
        }

        //跟上面一樣，但是沒有圍繞上層ComboBox，是純TextBox
        private void edited_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The body matches edited_LostFocus. Any exception from the move, such as an
                // existing target file, skips the rest, so the item text stays unchanged.
                TextBox tb = (TextBox)sender;
                ComboBoxItem s = (ComboBoxItem)(selectBox.Items[comboBoxSelectIndex]);
                if (string.Compare(s.Content.ToString(), tb.Text, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + (String)(s.Content) + ".xml", (string)selectBox.Tag + tb.Text + ".xml");
                }
                rename_button_func(s.Content.ToString(), tb.Text);
                s.Content = tb.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                selectBox.IsEditable = false;
            }
            catch (Exception) { }
        }

        private void delete_macro_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deletes the selected macro after confirmation in Attention_window (mode 1, given
                // the macro name). Nothing happens when there is no selection or when the dialog
                // does not return true.
                ComboBoxItem selectContent = (ComboBoxItem)selectBox.SelectedItem;
                if (selectContent == null)
                {
                    return;
                }
                Attention_window macro_delete_window = new Attention_window((string)selectContent.Content, 1);
                macro_delete_window.Owner = this;
                bg_mask_Rectangle.Visibility = Visibility.Visible;
                macro_delete_window.ShowDialog();
                bg_mask_Rectangle.Visibility = Visibility.Hidden;
                if ((bool)(macro_delete_window.DialogResult))
                {
                    // The file must still exist. If it does, it is deleted, EraseMacro clears
                    // every key assignment that names it, and reLoad(true) rebuilds the selector
                    // with the placeholder text and no selection. If the file is already gone, no
                    // assignment is cleared and the selector is not rebuilt.
                    if (File.Exists(@selectBox.Tag + ((string)selectContent.Content) + ".xml"))
                    {
                        File.Delete(@selectBox.Tag + ((string)selectContent.Content) + ".xml");
                        EraseMacro((string)selectContent.Content);
                        reLoad(true);
                    }
                }
                else
                {
                    return;
                }
                if (selectBox.Items.IsEmpty)
                {
                    selectBox.IsEnabled = false;
                    recording_start_Button.IsEnabled = false;
                    recording_stop_Button.IsEnabled = false;
                    recordDelayR.IsEnabled = false;
                    fixDelayR.IsEnabled = false;
                    noDelayR.IsEnabled = false;
                    insertKey.IsEnabled = false;
                    insertDelay.IsEnabled = false;
                    rename_macro_Button.IsEnabled = false;
                    delete_macro_Button.IsEnabled = false;
                    delayTime.IsEnabled = false;
                    listBoxView.IsEnabled = false;
                }
            }
            catch (Exception) { }
        }

        private void rename_macro_Button_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, this one has no try block, so an exception from the
            // dialog reaches the caller. The dialog opens in mode 2 with the folder and the
            // current text, and RenameMacro runs only on a true result.
            bg_mask_Rectangle.Visibility = Visibility.Visible;
            Popup_New_Hotkey_Profile newMacro = new Popup_New_Hotkey_Profile(selectBox.Tag.ToString(), 2, selectBox.Text);
            newMacro.Owner = this;
            newMacro.ShowDialog();
            bg_mask_Rectangle.Visibility = Visibility.Hidden;
            if ((bool)(newMacro.DialogResult))
            {
                RenameMacro(newMacro.GetNewPorfileName());
            }
        }

        public void RenameMacro(string macroName)
        {
            try
            {
                // Reads SelectedIndex, so a macro must be selected; with -1 the indexer throws and
                // nothing is renamed. The file move comes first, so if it throws, the labels and
                // Main.xml keep the old name.
                ComboBoxItem s = (ComboBoxItem)(selectBox.Items[selectBox.SelectedIndex]);
                if (string.Compare(s.Content.ToString(), macroName, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + (String)(s.Content) + ".xml", (string)selectBox.Tag + macroName + ".xml");
                }
                // rename_button_func needs the old name, so it must run before s.Content is
                // overwritten on the next line.
                rename_button_func(s.Content.ToString(), macroName);
                s.Content = macroName;
                selectBox.SelectedIndex = selectBox.SelectedIndex;
            }
            catch (Exception) { }
        }

        public void rename_button_func(string old_name, string new_name)
        {
            try
            {
                // The fifteen labels r1Func to r5Func, o1Func to o5Func and p1Func to p5Func are
                // matched with exact, case-sensitive equality. This differs from the
                // case-insensitive check used for the file move.
                if (r1Func.Text == old_name)
                {
                    r1Func.Text = new_name;
                }
                if (r2Func.Text == old_name)
                {
                    r2Func.Text = new_name;
                }
                if (r3Func.Text == old_name)
                {
                    r3Func.Text = new_name;
                }
                if (r4Func.Text == old_name)
                {
                    r4Func.Text = new_name;
                }
                if (r5Func.Text == old_name)
                {
                    r5Func.Text = new_name;
                }
                if (o1Func.Text == old_name)
                {
                    o1Func.Text = new_name;
                }
                if (o2Func.Text == old_name)
                {
                    o2Func.Text = new_name;
                }
                if (o3Func.Text == old_name)
                {
                    o3Func.Text = new_name;
                }
                if (o4Func.Text == old_name)
                {
                    o4Func.Text = new_name;
                }
                if (o5Func.Text == old_name)
                {
                    o5Func.Text = new_name;
                }
                if (p1Func.Text == old_name)
                {
                    p1Func.Text = new_name;
                }
                if (p2Func.Text == old_name)
                {
                    p2Func.Text = new_name;
                }
                if (p3Func.Text == old_name)
                {
                    p3Func.Text = new_name;
                }
                if (p4Func.Text == old_name)
                {
                    p4Func.Text = new_name;
                }
                if (p5Func.Text == old_name)
                {
                    p5Func.Text = new_name;
                }
                // Only KEY elements whose type equals the macro label in the current language and
                // whose userDefineName equals old_name are updated. An entry written under another
                // language's label therefore keeps the old name. For matches, type is rewritten to
                // the same value and path is set to macroKeyPool plus the new name.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                XmlNodeList xnList = xmlDoc.SelectNodes("//KEY");
                foreach (XmlNode xn in xnList)
                {
                    XmlElement testElement = (XmlElement)xn;
                    if (testElement.GetAttribute("type") == Startup.langRd["KUI_TAB_MACRO"].ToString() &&
                        testElement.GetAttribute("userDefineName") == old_name)
                    {
                        testElement.SetAttribute("userDefineName", new_name);
                        testElement.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                        testElement.SetAttribute("path", Application.Current.Properties["currentProfilePath"] + @"\macroKeyPool\" + new_name);
                    }
                }
                xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                setRegeditKey();
            }
            catch (Exception) { }
        }

        public void EraseMacro(string macroName)
        {
            try
            {
                dataflow df = (dataflow)(Application.Current.Properties["sendData"]);
                // 手動XML
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Every KEY element whose userDefineName equals macroName exactly has its
                // userDefineName, type and path blanked, whatever its type. A non-macro assignment
                // that happens to carry the same name is cleared too.
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                XmlNodeList xnList = xmlDoc.SelectNodes("//KEY");
                foreach (XmlNode xn in xnList)
                {
                    XmlElement testElement = (XmlElement)xn;
                    if (testElement.GetAttribute("userDefineName").Equals(macroName))
                    {
                        testElement.SetAttribute("userDefineName", "");
                        testElement.SetAttribute("type", "");
                        testElement.SetAttribute("path", "");
                    }
                }
                // Saving comes first, so the cleared assignments are on disk before loadMain2Page
                // and setRegeditKey are called.
                xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                loadMain2Page();
                setRegeditKey();
            }
            catch (Exception) { }
        }

        public void reLoad(Boolean retext)
        {
            try
            {
                // Rebuilds selectBox from disk. Clearing the items also drops the selection;
                // retext true puts the Select_macro text back into the box.
                selectBox.Items.Clear();
                if (retext == true)
                {
                    selectBox.Text = Select_macro;
                }
                // The "+" create entry is always added first, before the folder is read. This
                // keeps index 0 reserved for creation in ComboBox_SelectionChanged and makes macro
                // indexes start at 1.
                ComboBoxItem newMacro = new ComboBoxItem();
                newMacro.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"].ToString();
                newMacro.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                selectBox.Items.Add(newMacro);
                // Every file in the Tag folder is listed by its name without extension, whatever
                // that extension is, in the order GetFiles returns. A missing folder throws,
                // leaving only the create entry.
                DirectoryInfo TheFolder = new DirectoryInfo(selectBox.Tag.ToString());
                FileInfo[] xmlFiles = TheFolder.GetFiles();
                foreach (FileInfo NextFile in xmlFiles)  //遍历文件
                {
                    ComboBoxItem macro = new ComboBoxItem();
                    macro.Focusable = true;
                    macro.Content = Path.GetFileNameWithoutExtension(NextFile.FullName);
                    selectBox.Items.Add(macro);
                }
                // Items always holds at least the create entry at this point, so the selection is
                // set to -1 and the user must pick an entry.
                if (!selectBox.Items.IsEmpty)
                {
                    selectBox.SelectedIndex = -1;
                }
            }
            catch (Exception) { }
        }

        private void newMacroFunc()
        {
            try
            {
                String newFileName = string.Empty;
                String newFilePath = string.Empty;
                // Creates the first free default name, Macro_content_name followed by a counter
                // from 1 to 255, and selects it. A null Tag returns before any file is touched.
                string dir = (string)selectBox.Tag;
                if (dir == null)
                {
                    return;
                }
                for (int newFileCounter = 1; newFileCounter < 256; newFileCounter++)
                {
                    newFileName = Macro_content_name + newFileCounter + ".xml";
                    // Tag must end with a directory separator: existence is checked with
                    // Path.Combine, but the save uses plain concatenation, as every other path in
                    // this class does.
                    newFilePath = Path.Combine(dir, newFileName);
                    if (!File.Exists(newFilePath))
                    {
                        // A new file holds a ROOT element with an empty name attribute, a DATA
                        // element of type macro, and an empty KEY element. It has no KEYVALUE
                        // nodes, so readMacroKey shows an empty list for it.
                        XmlDocument newXmlConfig = new XmlDocument();                                      //创建xml
                        newXmlConfig.CreateXmlDeclaration("1.0", "UTF-8", "yes");
                        XmlElement newXmlConfigRoot = newXmlConfig.CreateElement("ROOT"); //生成根元素
                        newXmlConfigRoot.SetAttribute("name", "");
                        newXmlConfig.AppendChild(newXmlConfigRoot);
                        XmlElement newXmlConfigRoot1st = newXmlConfig.CreateElement("DATA");
                        newXmlConfigRoot1st.SetAttribute("type", "macro");
                        newXmlConfigRoot.AppendChild(newXmlConfigRoot1st);
                        XmlElement newXmlConfigRoot2st = newXmlConfig.CreateElement("KEY");
                        newXmlConfigRoot.AppendChild(newXmlConfigRoot2st);
                        newXmlConfig.Save(selectBox.Tag + newFileName);
                        break;
                    }
                }
                // After reLoad, the new macro is found by matching item text plus .xml against
                // newFileName. The match is selected and its index is stored in
                // comboBoxSelectIndex before ComboBoxDelayFocus starts.
                reLoad(false);
                for (int i = 0; i < selectBox.Items.Count; i++)
                {
                    ComboBoxItem s = (ComboBoxItem)selectBox.Items[i];
                    if (s.Content + ".xml" == newFileName)
                    {
                        selectBox.SelectedIndex = i;
                        comboBoxSelectIndex = i;
                        Thread ComboBoxDelay_Thread = new Thread(new ThreadStart(ComboBoxDelayFocus));
                        ComboBoxDelay_Thread.Start();
                        break;
                    }
                }

                // Binds any pending tempLoc to the new macro, using the index stored just above,
                // before the controls are unlocked.
                new_macro_direct_select_check();

                selectBox.IsEditable = false;
                selectBox.IsEnabled = true;
                recording_start_Button.IsEnabled = true;
                recording_stop_Button.IsEnabled = true;
                recordDelayR.IsEnabled = true;
                fixDelayR.IsEnabled = true;
                noDelayR.IsEnabled = true;
                insertKey.IsEnabled = true;
                insertDelay.IsEnabled = true;
                rename_macro_Button.IsEnabled = true;
                delete_macro_Button.IsEnabled = true;
                listBoxView.IsEnabled = true;
                // Creation always ends in fixed-delay mode with a delay of 0 and
                // fixDelay_need_SelectAll cleared, whatever mode was active before.
                fixDelay_need_SelectAll = false;
                delayTime.Text = "0";
                fixDelayR.IsChecked = true;
                remove_textbox_focus();
            }
            catch (Exception) { }
        }

        private void newMacroFunc(string filename)
        {
            try
            {
                // Creates the macro under the name returned by the dialog, with the same structure
                // as newMacroFunc(). There is no existence check, so Save overwrites a file with
                // that name, and there is no key-location binding or delayed focus.
                XmlDocument newXmlConfig = new XmlDocument();                                      //创建xml
                newXmlConfig.CreateXmlDeclaration("1.0", "UTF-8", "yes");
                XmlElement newXmlConfigRoot = newXmlConfig.CreateElement("ROOT"); //生成根元素
                newXmlConfigRoot.SetAttribute("name", "");
                newXmlConfig.AppendChild(newXmlConfigRoot);
                XmlElement newXmlConfigRoot1st = newXmlConfig.CreateElement("DATA");
                newXmlConfigRoot1st.SetAttribute("type", "macro");
                newXmlConfigRoot.AppendChild(newXmlConfigRoot1st);
                XmlElement newXmlConfigRoot2st = newXmlConfig.CreateElement("KEY");
                newXmlConfigRoot.AppendChild(newXmlConfigRoot2st);
                newXmlConfig.Save(selectBox.Tag + filename + ".xml");

                // Selecting the item whose text matches exactly fires ComboBox_SelectionChanged
                // again with an index of 1 or more, which loads the new, empty file into the list.
                reLoad(false);
                for (int i = 0; i < selectBox.Items.Count; i++)
                {
                    ComboBoxItem s = (ComboBoxItem)selectBox.Items[i];
                    if (filename == s.Content.ToString())
                    {
                        selectBox.SelectedIndex = i;
                        comboBoxSelectIndex = i;
                        break;
                    }
                }
                selectBox.IsEditable = false;
                selectBox.IsEnabled = true;
                recording_start_Button.IsEnabled = true;
                recording_stop_Button.IsEnabled = true;
                recordDelayR.IsEnabled = true;
                fixDelayR.IsEnabled = true;
                noDelayR.IsEnabled = true;
                insertKey.IsEnabled = true;
                insertDelay.IsEnabled = true;
                rename_macro_Button.IsEnabled = true;
                delete_macro_Button.IsEnabled = true;
                listBoxView.IsEnabled = true;
                fixDelay_need_SelectAll = false;
                delayTime.Text = "0";
                fixDelayR.IsChecked = true;
                remove_textbox_focus();
            }
            catch (Exception) { }
        }

        private void new_macro_direct_select_check()
        {
            // Runs only when tempLoc is non-empty and reads comboBoxSelectIndex, so the caller
            // must store the new item's index first. It writes the label and the Main.xml KEY
            // entries named tempLoc, calls setRegeditKey, and clears tempLoc. With no try block
            // here, exceptions go to the caller's catch.
            if (tempLoc != String.Empty)
            {
                ComboBoxItem s = (ComboBoxItem)(selectBox.Items[comboBoxSelectIndex]);
                setLabel(tempLoc, s.Content.ToString(), Startup.langRd["KUI_TAB_MACRO"].ToString(),
                            Application.Current.Properties["currentProfilePath"] + @"\macroKeyPool\" + s.Content);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                XmlNodeList xnList = xmlDoc.SelectNodes("//KEY");
                foreach (XmlNode xn in xnList)
                {
                    XmlElement testElement = (XmlElement)xn;
                    if (testElement.GetAttribute("name").Equals(tempLoc))
                    {
                        testElement.SetAttribute("userDefineName", s.Content.ToString());
                        testElement.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                        testElement.SetAttribute("path", Application.Current.Properties["currentProfilePath"] + @"\macroKeyPool\" + s.Content);
                    }
                }
                xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                setRegeditKey();
                tempLoc = String.Empty;
            }
        }

        private void newmacro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Creates a default-named macro directly, without asking for a name.
                newMacroFunc();
            }
            catch (Exception) { }
        }

        private void reMacroName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts an in-place rename: the selector becomes editable,
                // DelaySetEventHandlerToTextBoxInComboBox runs on its own thread, and the current
                // index is saved in comboBoxSelectIndex. The commit handlers read that saved index
                // rather than SelectedIndex.
                selectBox.IsEditable = true;
                Thread thread = new Thread(new ThreadStart(DelaySetEventHandlerToTextBoxInComboBox));
                thread.Start();
                comboBoxSelectIndex = selectBox.SelectedIndex;
                Keyboard.Focus(selectBox);
            }
            catch (Exception) { }
        }

        #endregion
    }
}
