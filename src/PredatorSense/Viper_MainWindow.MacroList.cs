/*
 * Runs the macro and profile parts of the settings window. Three delay-mode buttons act as one
 * exclusive group and store their choice in Application.Current.Properties["radioState"], and a
 * key filter keeps the delay box to digits. The macro list can be reordered by dragging; after
 * each drop, two worker threads queue work back onto the dispatcher, one to rewrite the macro XML
 * file and one to hide the saving overlay once no newer save has started. Profile handlers delete,
 * copy or list the folders under mainDir, and setRegeditKey copies a profile's Main.xml into
 * registry values. Every handler swallows exceptions, so a failure stops it at that step with no
 * message.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel.Design;
using System.Xml;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class Viper_MainWindow : Window
    {
        /// <summary>
        /// Waits 100 ms, then looks up PART_EditableTextBox, the named editable text part of a WPF
        /// ComboBox template, and attaches the invalid-character handlers to it. When called off
        /// the UI thread, the lookup and wiring go through Dispatcher.Invoke, because WPF elements
        /// may only be touched on their owning thread. If the part is not found, nothing is
        /// attached. Each call removes the handlers before adding them, so they are attached once.
        /// </summary>
        private void DelaySetEventHandlerToTextBoxInComboBox()
        {
            TextBox textBox = null;
            try
            {
                System.Threading.Thread.Sleep(100);
                if (this.Dispatcher.CheckAccess())
                {
                    textBox = (TextBox)selectBox.Template.FindName("PART_EditableTextBox", selectBox);
                    if (textBox != null)
                    {
                        TextCompositionManager.RemovePreviewTextInputStartHandler(textBox, PreviewTextInput_CheckInvalidCharacters);
                        TextCompositionManager.RemovePreviewTextInputUpdateHandler(textBox, PreviewTextInput_CheckInvalidCharacters);
                        textBox.TextChanged -= TextChanged_CheckInvalidCharacters;
                        TextCompositionManager.AddPreviewTextInputStartHandler(textBox, PreviewTextInput_CheckInvalidCharacters);
                        TextCompositionManager.AddPreviewTextInputUpdateHandler(textBox, PreviewTextInput_CheckInvalidCharacters);
                        textBox.TextChanged += TextChanged_CheckInvalidCharacters;
                    }
                }
                else
                {
                    // Invoke blocks the calling thread until the delegate has run on the UI
                    // thread.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        TextBox textBox2 = (TextBox)selectBox.Template.FindName("PART_EditableTextBox", selectBox);
                        if (textBox2 != null)
                        {
                            TextCompositionManager.RemovePreviewTextInputStartHandler(textBox2, PreviewTextInput_CheckInvalidCharacters);
                            TextCompositionManager.RemovePreviewTextInputUpdateHandler(textBox2, PreviewTextInput_CheckInvalidCharacters);
                            textBox2.TextChanged -= TextChanged_CheckInvalidCharacters;
                            TextCompositionManager.AddPreviewTextInputStartHandler(textBox2, PreviewTextInput_CheckInvalidCharacters);
                            TextCompositionManager.AddPreviewTextInputUpdateHandler(textBox2, PreviewTextInput_CheckInvalidCharacters);
                            textBox2.TextChanged += TextChanged_CheckInvalidCharacters;
                        }
                    }));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same pattern as DelaySetEventHandlerToTextBoxInComboBox: it sleeps 100 ms,
        /// then focuses selectBox on the UI thread, marshalling through the dispatcher when called
        /// from another thread.
        /// </summary>
        private void ComboBoxDelayFocus()
        {
            try
            {
                System.Threading.Thread.Sleep(100);
                if (this.Dispatcher.CheckAccess())
                {
                    selectBox.Focus();
                }
                else
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        selectBox.Focus();
                    }));
                }
            }
            catch (Exception)
            {
            }
        }

        //radioBtn
        private void recordDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Arming this flag makes the next switch to fixed delay focus the delay box and
                // select its text.
                fixDelay_need_SelectAll = true;
                // Unchecking the other buttons fires their Unchecked handlers. Because this button
                // is already checked, those handlers take their else branch and only swap in the
                // off image.
                fixDelayR.IsChecked = false;
                delayTime.IsEnabled = false;
                noDelayR.IsChecked = false;
                // The three handlers store 1 for recorded delay, 2 for fixed delay and 3 for no
                // delay.
                Application.Current.Properties["radioState"] = 1;
                UpdateImage(recordDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception)
            {

            }
        }
        private void fixDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the fixed mode enables delayTime. The other two modes disable it, so the
                // typed value is kept but cannot be edited.
                recordDelayR.IsChecked = false;
                delayTime.IsEnabled = true;
                // The text is selected only on the first fixed-delay check after one of the other
                // modes. Re-checking fixed delay without leaving it does not select the text
                // again.
                if (fixDelay_need_SelectAll)
                {
                    delayTime.Focus();
                    delayTime.SelectAll();
                    fixDelay_need_SelectAll = false;
                }
                noDelayR.IsChecked = false;
                Application.Current.Properties["radioState"] = 2;
                UpdateImage(fixDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception)
            {

            }
        }
        private void noDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                fixDelay_need_SelectAll = true;
                recordDelayR.IsChecked = false;
                fixDelayR.IsChecked = false;
                delayTime.IsEnabled = false;
                Application.Current.Properties["radioState"] = 3;
                UpdateImage(noDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps the three buttons from all being off. If neither other button is checked, this one
        /// is re-checked, which fires recordDelayR_Checked again. Otherwise only the off image is
        /// shown. With a nullable bool, !IsChecked == true holds only when IsChecked is false, so a
        /// null state also falls to the else branch.
        /// </summary>
        private void recordDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!fixDelayR.IsChecked == true)
                {
                    if (!noDelayR.IsChecked == true)
                    {
                        // This case happens when the user clicks the button that is already
                        // selected: it unchecks and is immediately checked again.
                        recordDelayR.IsChecked = true;
                    }
                    else
                    {
                        UpdateImage(recordDelayR, "btn_radiobtn.png");
                    }
                }
                else
                {
                    UpdateImage(recordDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Mirrors recordDelayR_Unchecked for the fixed-delay button. It re-checks fixDelayR when
        /// it would otherwise leave no mode selected.
        /// </summary>
        private void fixDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!recordDelayR.IsChecked == true)
                {
                    if (!noDelayR.IsChecked == true)
                    {
                        fixDelayR.IsChecked = true;
                    }
                    else
                    {
                        UpdateImage(fixDelayR, "btn_radiobtn.png");
                    }
                }
                else
                {
                    UpdateImage(fixDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Mirrors the other Unchecked handlers for the no-delay button.
        /// </summary>
        private void noDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!recordDelayR.IsChecked == true)
                {
                    if (!fixDelayR.IsChecked == true)
                    {
                        noDelayR.IsChecked = true;
                    }
                    else
                    {
                        UpdateImage(noDelayR, "btn_radiobtn.png");
                    }
                }
                else
                {
                    UpdateImage(noDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Filters keys for the delay box. Enter removes focus through remove_textbox_focus and is
        /// consumed. Digits from either row, Backspace, Left and Right pass only when no modifier
        /// is held. Every other key is swallowed. For example, Shift+D5 is blocked, as are Delete,
        /// Tab and the minus key.
        /// </summary>
        private void delayTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    remove_textbox_focus();
                    e.Handled = true;
                }
                else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right)
                {
                    // Blocking modifiers stops shifted digit keys from typing symbols, and stops
                    // Ctrl combinations such as Ctrl+V from pasting non-digits.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread started by listBoxView_Drop. It queues writeMacroKey with
        /// BeginInvoke so the list is read on the UI thread. The "content" argument is passed
        /// through, but writeMacroKey does not read it.
        /// </summary>
        public void SubWriteThread()
        {
            try
            {
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationWriter(writeMacroKey), "content");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each save bumps current_index_number, captures its own number and, 1200 ms later, asks
        /// show_save to hide the overlay. For example, two drops half a second apart capture 1 and
        /// 2. The first callback sees the counter at 2 and leaves the overlay up, and the second
        /// callback hides it.
        /// </summary>
        public void SubSaveThread()
        {
            try
            {
                current_index_number++;
                int tmp = current_index_number;
                // This sleep blocks only the worker thread, not the UI.
                System.Threading.Thread.Sleep(1200);
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationWriter(show_save), tmp.ToString());
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Serialises the list as ROOT, then DATA with type "macro", then KEY. KEY holds one
        /// KEYVALUE per list item, in display order, so the order of the file follows the current
        /// drag order. Each item's dataState.Tag must be a string or the cast throws and no file is
        /// written.
        /// </summary>
        private void writeMacroKey(string content)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                XmlElement root = xmlDoc.CreateElement("ROOT");
                root.SetAttribute("name", "");
                xmlDoc.AppendChild(root);

                XmlElement data = xmlDoc.CreateElement("DATA");
                data.SetAttribute("name", "");
                data.SetAttribute("type", "macro");
                root.AppendChild(data);

                XmlElement key = xmlDoc.CreateElement("KEY");
                root.AppendChild(key);

                for (int i = 0; i < listBoxView.Items.Count; i++)
                {
                    XmlElement KEYVALUE = xmlDoc.CreateElement("KEYVALUE");
                    dataItem edit = (dataItem)listBoxView.Items[i];
                    KEYVALUE.SetAttribute("state", (string)edit.dataState.Tag);
                    // The element text comes from the item's getVirsualKey result.
                    KEYVALUE.InnerText = edit.getVirsualKey();
                    key.AppendChild(KEYVALUE);
                }

                // If nothing is selected in selectBox, selectItem is null, the next line throws,
                // and nothing is saved.
                ComboBoxItem selectItem = (ComboBoxItem)(selectBox.SelectedItem);
                // The path is selectBox.Tag joined directly to the selected item's text and ".xml"
                // with no separator added, so Tag must already end with one. Save replaces any
                // existing file of that name.
                xmlDoc.Save((string)selectBox.Tag + (string)selectItem.Content + ".xml");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Compares the number captured by SubSaveThread with the live counter, so only the newest
        /// pending save hides the overlay.
        /// </summary>
        private void show_save(string content)
        {
            if (content == current_index_number.ToString())
            {
                recording_save_Rectangle.Visibility = Visibility.Collapsed;
                // Resetting to 0 makes the next drop start counting from 1 again.
                current_index_number = 0;
            }
        }

        /// <summary>
        /// Loads Main.xml from the current profile folder and writes its contents into registry
        /// values through TsDotNetLib.Registry. Any exception aborts the remaining writes, and the
        /// values already written stay in place.
        /// </summary>
        public void setRegeditKey()
        {
            try
            {
                // pre_check_LightColor_note runs before Main.xml is read. If currentProfileName is
                // null, the ToString call throws and nothing at all is written.
                pre_check_LightColor_note((string)(Application.Current.Properties["currentProfileName"]).ToString());

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load((string)(Application.Current.Properties["currentProfilePath"]) + "\\Main.xml");

                // The red, purple and orange elements map to group1, group2 and group3. If one is
                // missing, the cast yields null, GetAttribute throws, and every later write is
                // skipped.
                XmlNode RootName = xmlDoc.SelectSingleNode("ROOT/red");
                XmlElement eRootName = (XmlElement)RootName;
                string group1_name = eRootName.GetAttribute("name");
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "groupName", group1_name);

                RootName = xmlDoc.SelectSingleNode("ROOT/purple");
                eRootName = (XmlElement)RootName;
                string group2_name = eRootName.GetAttribute("name");
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "groupName", group2_name);

                RootName = xmlDoc.SelectSingleNode("ROOT/orange");
                eRootName = (XmlElement)RootName;
                string group3_name = eRootName.GetAttribute("name");
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "groupName", group3_name);


                // //KEY matches KEY elements at any depth. The first character of each name picks
                // the group: r gives group1, p gives group2 and o gives group3. The second
                // character is the slot number. For example, "p3" writes name3, type3 and "3"
                // under group2.
                XmlNodeList _nodes = xmlDoc.SelectNodes("//KEY");

                foreach (XmlNode node in _nodes)
                {
                    XmlElement element = (XmlElement)node;
                    // A name shorter than two characters makes Substring throw and ends the
                    // method. Only the second character is used, so "r12" writes slot 1.
                    string background = element.GetAttribute("name").Substring(0, 1);
                    string number = element.GetAttribute("name").Substring(1, 1);

                    // Names starting with any other letter are skipped without error.
                    if (background.Equals("r"))

                    {
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "name" + number, element.GetAttribute("userDefineName"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "type" + number, element.GetAttribute("type"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", number, element.GetAttribute("path"));
                    }
                    else if (background.Equals("p"))
                    {
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "name" + number, element.GetAttribute("userDefineName"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "type" + number, element.GetAttribute("type"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", number, element.GetAttribute("path"));
                    }
                    else if (background.Equals("o"))
                    {
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "name" + number, element.GetAttribute("userDefineName"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "type" + number, element.GetAttribute("type"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", number, element.GetAttribute("path"));
                    }
                }


                // Each light element must supply light1 to light4. Convert.ToUInt32 throws on a
                // missing (empty), non-numeric or negative attribute, which stops the remaining
                // writes. If several light elements exist, the last one's values are the ones
                // left.
                _nodes = xmlDoc.SelectNodes("//light");

                foreach (XmlNode node in _nodes)
                {
                    XmlElement element = (XmlElement)node;
                    for (int i = 1; i <= 4; i++)
                    {
                        string temp = element.GetAttribute("light" + i.ToString());
                        TsDotNetLib.Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light" + i.ToString(), Convert.ToUInt32(element.GetAttribute("light" + i.ToString())));
                    }
                }


                // Colour values are copied as strings with no parsing. As with light, the last
                // LightColor element wins.
                _nodes = xmlDoc.SelectNodes("//LightColor");

                foreach (XmlNode node in _nodes)
                {
                    XmlElement element = (XmlElement)node;
                    for (int i = 1; i <= 4; i++)
                    {
                        string temp = element.GetAttribute("current_color" + i.ToString());
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color" + i.ToString(), element.GetAttribute("current_color" + i.ToString()));
                    }
                }



                // The profile name is recorded only after every earlier write succeeds, so a
                // failure leaves the previous name in place.
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense", "currentProfileName", (string)Application.Current.Properties["currentProfileName"]);
                // The refresh runs only when all the registry writes above have completed.
                RefreshCustomKeyBKLight();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Performs the same steps as the parameterless overload but reads the given file. The
        /// group names, keys and lights therefore come from path, while the profile name written at
        /// the end still comes from currentProfileName.
        /// </summary>
        public void setRegeditKey(string path)
        {
            try
            {
                pre_check_LightColor_note((string)(Application.Current.Properties["currentProfileName"]).ToString());

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(path);

                XmlNode RootName = xmlDoc.SelectSingleNode("ROOT/red");
                XmlElement eRootName = (XmlElement)RootName;
                string group1_name = eRootName.GetAttribute("name");
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "groupName", group1_name);

                RootName = xmlDoc.SelectSingleNode("ROOT/purple");
                eRootName = (XmlElement)RootName;
                string group2_name = eRootName.GetAttribute("name");
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "groupName", group2_name);

                RootName = xmlDoc.SelectSingleNode("ROOT/orange");
                eRootName = (XmlElement)RootName;
                string group3_name = eRootName.GetAttribute("name");
                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "groupName", group3_name);


                XmlNodeList _nodes = xmlDoc.SelectNodes("//KEY");

                foreach (XmlNode node in _nodes)
                {
                    XmlElement element = (XmlElement)node;
                    string background = element.GetAttribute("name").Substring(0, 1);
                    string number = element.GetAttribute("name").Substring(1, 1);

                    if (background.Equals("r"))

                    {
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "name" + number, element.GetAttribute("userDefineName"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "type" + number, element.GetAttribute("type"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", number, element.GetAttribute("path"));
                    }
                    else if (background.Equals("p"))
                    {
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "name" + number, element.GetAttribute("userDefineName"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "type" + number, element.GetAttribute("type"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", number, element.GetAttribute("path"));
                    }
                    else if (background.Equals("o"))
                    {
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "name" + number, element.GetAttribute("userDefineName"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "type" + number, element.GetAttribute("type"));
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", number, element.GetAttribute("path"));
                    }
                }


                _nodes = xmlDoc.SelectNodes("//light");

                foreach (XmlNode node in _nodes)
                {
                    XmlElement element = (XmlElement)node;
                    for (int i = 1; i <= 4; i++)
                    {
                        string temp = element.GetAttribute("light" + i.ToString());
                        TsDotNetLib.Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light" + i.ToString(), Convert.ToUInt32(element.GetAttribute("light" + i.ToString())));
                    }
                }


                _nodes = xmlDoc.SelectNodes("//LightColor");

                foreach (XmlNode node in _nodes)
                {
                    XmlElement element = (XmlElement)node;
                    for (int i = 1; i <= 4; i++)
                    {
                        string temp = element.GetAttribute("current_color" + i.ToString());
                        TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color" + i.ToString(), element.GetAttribute("current_color" + i.ToString()));
                    }
                }

                TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense", "currentProfileName", (string)Application.Current.Properties["currentProfileName"]);
                RefreshCustomKeyBKLight();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Starts a drag only while the left button is held. It does not start one while a Thumb
        /// such as a scrollbar has mouse capture, when nothing in listBoxView is selected, or while
        /// the selected item's keyin element is visible. The source list is kept in sourcelbl for
        /// the drop handler.
        /// </summary>
        private void listBoxView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }
                var thumb = Mouse.Captured as System.Windows.Controls.Primitives.Thumb;
                if (thumb != null)
                {
                    return;
                }
                sourcelbl = (ListBox)sender;
                int index = sourcelbl.SelectedIndex;
                if (index > -1 && sourcelbl == listBoxView)
                {
                    dataItem source = new dataItem();
                    source = (dataItem)sourcelbl.SelectedItem;
                    if (source.keyin.IsVisible)
                    {
                        return;
                    }
                    // DoDragDrop does not return until the drag ends, so listBoxView_DragOver and
                    // listBoxView_Drop run during this call.
                    DragDrop.DoDragDrop(sourcelbl, sourcelbl.Items[index], DragDropEffects.All);

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The target is the first realised row whose drawn bounds contain the pointer. A drop
        /// between rows or past the last row is ignored, and no save is started.
        /// </summary>
        private void listBoxView_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ListBox lb = (ListBox)sender;
                int index = -1;
                for (int i = 0; i < lb.Items.Count; i++)
                {
                    ListBoxItem item = lb.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;

                    if (item != null && IsMouseOverTarget(item, e.GetPosition(item)))
                    {
                        index = i;
                        break;
                    }
                }
                if (index == -1)
                    return;

                for (int i = sourcelbl.SelectedItems.Count - 1; i == 0; i--)
                {
                    dataItem source = e.Data.GetData(typeof(dataItem)) as dataItem;
                    int selectIndex = sourcelbl.SelectedIndex;
                    // Moving up removes the item first, then inserts it after the target. For
                    // example, in A,B,C,D, dragging D (3) onto B (1) gives A,B,D,C.
                    if (selectIndex > index)
                    {
                        sourcelbl.Items.RemoveAt(selectIndex);
                        // The target row is still at index here because the removal happened below
                        // it, so its drop marker is cleared there.
                        lb.Items.Insert(index + 1, source);
                        lb.SelectedIndex = index + 1;
                        dataItem edit = (dataItem)listBoxView.Items[index];
                        edit.unshowLine();
                    }
                    else if(selectIndex < index)
                    {
                        // Moving down removes the item, which shifts the target up by one.
                        // Dragging A (0) onto C (2) gives B,C,A,D, and C's marker is now at index
                        // 1, which is why index - 1 is cleared.
                        sourcelbl.Items.RemoveAt(selectIndex);
                        lb.Items.Insert(index , source);
                        lb.SelectedIndex = index;
                        dataItem edit = (dataItem)listBoxView.Items[index - 1];
                        edit.unshowLine();
                    }
                    else
                    {
                        // When an item is dropped on itself, only the marker is cleared.
                        dataItem edit = (dataItem)listBoxView.Items[index];
                        edit.unshowLine();
                    }
                }

                // The overlay and file write also happen when nothing moved.
                recording_save_Rectangle.Visibility = Visibility.Visible;
                System.Threading.Thread newThread = new System.Threading.Thread(new System.Threading.ThreadStart(SubSaveThread));
                newThread.Start();
                // The 50 ms pause makes the save thread start before the write thread. Both
                // threads queue their work on the dispatcher, which is still busy running this
                // handler, so the write runs after the drop has finished.
                System.Threading.Thread.Sleep(50);
                System.Threading.Thread newThread2 = new System.Threading.Thread(new System.Threading.ThreadStart(SubWriteThread));
                newThread2.Start();


            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Uses the same hit test as the drop handler to move the insertion marker. When the
        /// pointer is over no row, the previous marker stays.
        /// </summary>
        private void listBoxView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                ListBox lb = (ListBox)sender;
                int index = -1;
                for (int i = 0; i < lb.Items.Count; i++)
                {
                    ListBoxItem item = lb.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    if (item != null && IsMouseOverTarget(item, e.GetPosition(item)))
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

        /// <summary>
        /// Tells every item whether it is the selected one. When SelectedIndex is -1, all items get
        /// false.
        /// </summary>
        private void listBoxView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ListBox lb = (ListBox)sender;
                int clickindex = lb.SelectedIndex;

                for (int i = 0; i < lb.Items.Count; i++)
                {
                    dataItem edit = (dataItem)lb.Items[i];
                    edit.setSelected(i == clickindex ? true : false);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Hides every visible marker before showing the new one, so at most one row shows a line.
        /// An out-of-range index throws inside the try and nothing is shown.
        /// </summary>
        private void drawLine(int index)
        {
            try
            {
                for (int i = 0; i < listBoxView.Items.Count; i++)
                {
                    dataItem edit = (dataItem)listBoxView.Items[i];
                    if (edit.dropLine.Visibility == Visibility.Visible)
                    {
                        edit.unshowLine();
                    }
                }
                dataItem edit2 = (dataItem)listBoxView.Items[index];
                edit2.showLine();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The point must be in target's own coordinates, as the callers pass e.GetPosition(item).
        /// GetDescendantBounds is the union of the drawn bounds of the target's content. Any
        /// exception counts as a miss.
        /// </summary>
        private static bool IsMouseOverTarget(Visual target, Point point)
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

        private void deleteProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is modal, and the mask rectangle covers the window until ShowDialog
                // returns.
                Attention_window window = new Attention_window((string)currentProfileInstance.Content, 0);
                window.Owner = this;
                bg_mask_Rectangle.Visibility = Visibility.Visible;
                window.ShowDialog();
                bg_mask_Rectangle.Visibility = Visibility.Hidden;
                // If the dialog closes without a result, Value throws, the exception is caught,
                // and the profile is kept as if the user had cancelled.
                if (window.DialogResult.Value)
                {
                    // The position is captured before removal. Afterwards the previous row is
                    // selected, or row 0 if the first row was deleted. For example, deleting the
                    // row at 3 selects the row at 2.
                    int nextSelectItemIndex = profileList.Items.IndexOf(currentProfileInstance);
                    string sFullPath = (string)Application.Current.Properties["currentProfilePath"];
                    DirectoryInfo di = new DirectoryInfo(sFullPath);
                    if (di.Exists)
                    {
                        // Deletes the whole profile folder recursively. The list entry is removed
                        // only if the folder existed, but the selection moves either way.
                        di.Delete(true);
                        profileList.Items.Remove(currentProfileInstance);
                    }
                    if (nextSelectItemIndex == 0)
                    {
                        profileList.SelectedIndex = 0;
                    }
                    else
                    {
                        profileList.SelectedIndex = (nextSelectItemIndex - 1);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Rebuilds the profileName combo. The first entry is "+" plus the localised new-profile
        /// text, followed by one entry per subfolder of mainDir. Each entry shows the folder name
        /// after the last backslash and keeps the full path in Tag.
        /// </summary>
        private void reloadProfileName()
        {
            try
            {
                profileName.Items.Clear();
                String currentProfileName = TsDotNetLib.Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense", "currentProfileName");
                // A missing registry value is first written as Default_content_name so later reads
                // find it.
                if (currentProfileName == null)
                {
                    TsDotNetLib.Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense", "currentProfileName", Default_content_name);
                    currentProfileName = Default_content_name;
                }
                List<String> folderStrs = new List<String>(Directory.GetDirectories(mainDir));
                ComboBoxItem NewFolder = new ComboBoxItem();
                NewFolder.Content = "+ " + Startup.langRd["MUI_NEW_PROFILE"].ToString();
                NewFolder.HorizontalContentAlignment = HorizontalAlignment.Center;
                profileName.Items.Add(NewFolder);
                foreach (String folderStr in folderStrs)
                {
                    ComboBoxItem profile = new ComboBoxItem();
                    profile.Content = folderStr.Substring(folderStr.LastIndexOf("\\") + 1);
                    profile.Tag = folderStr;
                    profileName.Items.Add(profile);

                    // The match is an exact, case-sensitive string comparison. If no folder
                    // matches, nothing is selected.
                    if (currentProfileName.Equals(profile.Content))
                    {
                        profileName.SelectedItem = profile;
                    }
                }

            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Focusing the panel is what lets showOption_LostFocus hide it again as soon as focus
        /// moves anywhere else.
        /// </summary>
        private void profileOption_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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

        /// <summary>
        /// Tries "&lt;name&gt; (1)" up to "&lt;name&gt; (255)" under mainDir and copies the current
        /// profile folder to the first name that does not exist. For example, if "Game" and "Game
        /// (1)" exist, the copy becomes "Game (2)". If all 255 names are taken, nothing happens.
        /// </summary>
        private void copy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                string newName = string.Empty;
                string newPath = string.Empty;
                for (int i = 1; i < 256; i++)
                {
                    newName = (string)(Application.Current.Properties["currentProfileName"]) + " (" + i + ")";
                    newPath = System.IO.Path.Combine(mainDir, newName);
                    if (!Directory.Exists(newPath))
                    {
                        // If copying fails partway, the partly copied folder is removed and no
                        // list entry is created.
                        try
                        {
                            DirectoryCopy((string)(Application.Current.Properties["currentProfilePath"]),
                                           newPath, true);
                        }
                        catch (Exception)
                        {
                            if (Directory.Exists(newPath))
                            {
                                Directory.Delete(newPath, true);
                            }
                            throw;
                        }

                        ListBoxItem copyItem = new ListBoxItem();
                        copyItem.Content = newName;
                        copyItem.Tag = newPath;
                        copyItem.Selected += new RoutedEventHandler(selectedProfileItemFocus);
                        // Only entries whose name differs from Default_content_name get the
                        // double-click rename handler.
                        if (!(copyItem.Content.ToString() == Default_content_name))
                        {
                            copyItem.MouseDoubleClick += new MouseButtonEventHandler(reNameProfile);
                        }
                        copyItem.Style = (Style)Resources["MetroListBoxItemStyle"];
                        copyItem.ContentTemplate = (DataTemplate)Resources["MetroListBoxItemTemplate"];
                        profileList.Items.Add(copyItem);
                        // The list is sorted by Content, so the new entry may not appear last. It
                        // is scrolled into view and selected after sorting.
                        profileList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
                        profileList.ScrollIntoView(copyItem);
                        profileList.SelectedItem = copyItem;
                        profileList.ScrollIntoView(copyItem);
                        // Runs after selection with the new profile's name, once the folder copy
                        // has finished.
                        rewrite_assign_macro_path(copyItem.Content.ToString());
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies files first, then recurses into subfolders when copySubDirs is true. Any
        /// failure is passed on to the caller, so the whole copy stops at the first error.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            try
            {
                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                // Listing a missing source throws here, before the Exists check. The copy then
                // ends with no destination created.
                DirectoryInfo[] dirs = dir.GetDirectories();

                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: "
                        + sourceDirName);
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
                    // Existing files are not overwritten. One clash throws and stops the rest of
                    // this folder level, including its subfolders.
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
    }
}
