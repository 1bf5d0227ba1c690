/*
 * Manages the macro files kept as XML in the folder held in selectBox.Tag, and keeps the profile's
 * Main.xml and the button labels in step with them. Creating, renaming or deleting a macro changes
 * the file first and then rewrites the matching KEY elements in Main.xml. After that,
 * setRegeditKey reads Main.xml back from disk and copies groups, key assignments and lighting
 * values into the registry, so Main.xml must be saved before it runs. reLoad rebuilds the combo
 * box from the folder listing, with a fixed "+ new" entry at index 0. Worker threads sleep briefly
 * and then go through the dispatcher to focus controls, hook the rename text box or hide the save
 * indicator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Windows.Threading;
using System.IO;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;
using System.Runtime.InteropServices.ComTypes;
using TsDotNetLib;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    /// <summary>
    /// HotKeyUI.xaml 的互動邏輯
    /// </summary>
    public partial class HotKeyUI : Window
    {
        /// <summary>
        /// Asks for confirmation in a modal dialog while a mask dims the window behind it. Only a
        /// confirmed dialog whose macro file exists leads to deleting the file, clearing its key
        /// assignments and rebuilding the list. Any exception on the way ends in the empty catch,
        /// so the window stays as it was at that point.
        /// </summary>
        private void delete_macro_Button_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                ComboBoxItem now_item = (ComboBoxItem)selectBox.SelectedItem;
                if (now_item == null) return;

                Attention_window dlg = new Attention_window(now_item.Content.ToString(), 1);
                dlg.Owner = this;
                // ShowDialog blocks until the dialog closes, so the mask is visible only for the
                // dialog's lifetime.
                bg_mask_Rectangle.Visibility = System.Windows.Visibility.Visible;
                dlg.ShowDialog();
                bg_mask_Rectangle.Visibility = System.Windows.Visibility.Hidden;


                // Any result other than a confirmation returns here, so the control-disabling
                // block below is reached only after a confirmed delete.
                if (dlg.DialogResult.Value)
                {
                    // The path is Tag joined directly to the item text and ".xml", so Tag must end
                    // with a path separator; for example, Tag "pool\" and item "Macro2" give
                    // "pool\Macro2.xml".
                    if (File.Exists(selectBox.Tag.ToString() + now_item.Content.ToString() + ".xml"))
                    {
                        File.Delete(selectBox.Tag.ToString() + now_item.Content.ToString() + ".xml");
                        // The order matters. The file goes first, then EraseMacro clears every KEY
                        // bound to this name and mirrors the registry, then reLoad(true) rebuilds
                        // the list from the folder, so the deleted name is gone and the prompt
                        // text returns.
                        EraseMacro(now_item.Content.ToString());
                        reLoad(true);
                    }
                }
                else
                {
                    return;
                }



                // When the list has no entries, every macro-editing control is disabled so none of
                // them acts on a missing selection.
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
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Opens the naming dialog with the macro folder, mode 2 and the current combo text. Only a
        /// confirmed dialog passes the new name on to RenameMacro.
        /// </summary>
        private void rename_macro_Button_Click(object sender, RoutedEventArgs e)
        {
            bg_mask_Rectangle.Visibility = System.Windows.Visibility.Visible;
            Popup_New_Hotkey_Profile dlg = new Popup_New_Hotkey_Profile(selectBox.Tag.ToString(), 2, selectBox.Text);
            dlg.Owner = this;
            dlg.ShowDialog();
            bg_mask_Rectangle.Visibility = System.Windows.Visibility.Hidden;

            if (dlg.DialogResult.Value)
            {
                RenameMacro(dlg.GetNewPorfileName());
            }

        }

        /// <summary>
        /// Works on the item at SelectedIndex, so an index of -1 throws and the catch abandons the
        /// whole rename. The file name comparison ignores case, so renaming "macro1" to "Macro1"
        /// leaves the file alone. The labels and Main.xml are matched case-sensitively, so they
        /// still change.
        /// </summary>
        public void RenameMacro(string macroName)
        {
            try
            {
                ComboBoxItem now_item = (ComboBoxItem)selectBox.Items[selectBox.SelectedIndex];
                if (string.Compare(now_item.Content.ToString(), macroName, true) != 0)
                    Directory.Move(selectBox.Tag.ToString() + now_item.Content.ToString() + ".xml", selectBox.Tag.ToString() + macroName + ".xml");
                // Labels and Main.xml are updated before the item text changes, because
                // rename_button_func finds its targets by the old name.
                rename_button_func(now_item.Content.ToString(), macroName);
                now_item.Content = macroName;
                selectBox.SelectedIndex = selectBox.SelectedIndex;
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Replaces the old name on each of the fifteen function labels (rows r, o and p, 1 to 5)
        /// whose text equals it exactly. It then retargets the macro KEY elements in Main.xml and
        /// mirrors the result to the registry.
        /// </summary>
        public void rename_button_func(string old_name, string new_name)
        {
            try
            {
                if (r1Func.Text == old_name)
                    r1Func.Text = new_name;
                if (r2Func.Text == old_name)
                    r2Func.Text = new_name;
                if (r3Func.Text == old_name)
                    r3Func.Text = new_name;
                if (r4Func.Text == old_name)
                    r4Func.Text = new_name;
                if (r5Func.Text == old_name)
                    r5Func.Text = new_name;
                if (o1Func.Text == old_name)
                    o1Func.Text = new_name;
                if (o2Func.Text == old_name)
                    o2Func.Text = new_name;
                if (o3Func.Text == old_name)
                    o3Func.Text = new_name;
                if (o4Func.Text == old_name)
                    o4Func.Text = new_name;
                if (o5Func.Text == old_name)
                    o5Func.Text = new_name;
                if (p1Func.Text == old_name)
                    p1Func.Text = new_name;
                if (p2Func.Text == old_name)
                    p2Func.Text = new_name;
                if (p3Func.Text == old_name)
                    p3Func.Text = new_name;
                if (p4Func.Text == old_name)
                    p4Func.Text = new_name;
                if (p5Func.Text == old_name)
                    p5Func.Text = new_name;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                XmlNodeList macro_type_change = xmlDoc.SelectNodes("//KEY");


                foreach (XmlNode keyNode in macro_type_change)
                {

                    XmlElement macro_type_change_keyElement = (XmlElement)keyNode;
                    // A KEY counts only when its type equals the string from
                    // Startup.langRd["KUI_TAB_MACRO"] and its userDefineName equals the old name.
                    // A KEY stored with any other type string is left alone.
                    if (macro_type_change_keyElement.GetAttribute("type") == Startup.langRd["KUI_TAB_MACRO"].ToString()
                    && macro_type_change_keyElement.GetAttribute("userDefineName") == old_name)
                    {
                        macro_type_change_keyElement.SetAttribute("userDefineName", new_name);
                        macro_type_change_keyElement.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                        // The path is the pool folder plus the bare macro name with no ".xml"; for
                        // example, a new name "Macro3" gives currentProfilePath +
                        // "\macroKeyPool\Macro3". This is the same form that
                        // new_macro_direct_select_check writes.
                        macro_type_change_keyElement.SetAttribute("path", Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + new_name);
                    }

                }



                // Saving must come before setRegeditKey, because setRegeditKey reloads Main.xml
                // from disk.
                xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                setRegeditKey();
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Unlike the rename, this matches every KEY whose userDefineName equals the name, whatever
        /// its type, and compares case-sensitively. Each matching key has userDefineName, type and
        /// path emptied, which leaves that button unassigned.
        /// </summary>
        public void EraseMacro(string macroName)
        {

            try
            {
                dataflow sendData = (dataflow)Application.Current.Properties["sendData"];
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                XmlNodeList macro_type_change = xmlDoc.SelectNodes("//KEY");
                foreach (XmlNode keyNode in macro_type_change)
                {

                    XmlElement macro_type_change_keyElement = (XmlElement)keyNode;
                    if (macro_type_change_keyElement.GetAttribute("userDefineName").Equals(macroName))
                    {

                        macro_type_change_keyElement.SetAttribute("userDefineName", "");
                        macro_type_change_keyElement.SetAttribute("type", "");
                        macro_type_change_keyElement.SetAttribute("path", "");
                    }
                }

                xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                // loadMain2Page runs after the save so the page reads the cleared assignments. The
                // registry is updated last.
                loadMain2Page();
                setRegeditKey();
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Rebuilds the macro list from the folder. With retext true, the box also shows the
        /// Select_macro prompt text.
        /// </summary>
        public void reLoad(bool retext)
        {
            try
            {
                selectBox.Items.Clear();
                if (retext)
                {
                    selectBox.Text = Select_macro;

                }
                // The "+ new" entry always sits at index 0, so real macros start at index 1.
                // Callers find a macro by comparing item text, not by its position.
                ComboBoxItem newcom1 = new ComboBoxItem();
                newcom1.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"].ToString();
                newcom1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                selectBox.Items.Add(newcom1);
                DirectoryInfo folder = new DirectoryInfo(selectBox.Tag.ToString());
                // Every file in the folder becomes an item named by its file name without the
                // extension; for example, "Macro1.xml" becomes "Macro1". Items follow the order
                // GetFiles returns.
                FileInfo[] files = folder.GetFiles();
                foreach (FileInfo file in files)
                {
                    ComboBoxItem newcom = new ComboBoxItem();
                    newcom.Focusable = true;
                    newcom.Content = System.IO.Path.GetFileNameWithoutExtension(file.FullName);
                    selectBox.Items.Add(newcom);
                }

                // Index -1 leaves nothing selected, so callers that want a selection must set one
                // afterwards.
                if(!selectBox.Items.IsEmpty)
                    selectBox.SelectedIndex =-1;
            }
            catch (Exception errrr) { }
        }


        /// <summary>
        /// Creates the next free numbered macro, selects it, assigns it to a pending key if tempLoc
        /// holds one, and enables the editing controls with a fixed delay of 0.
        /// </summary>
        private void newMacroFunc()
        {
            try
            {
                String fnameTemp = String.Empty;
                String folderToSaveTheFilePath = (String)selectBox.Tag;

                if (folderToSaveTheFilePath == null) return;

                // Tries suffixes 1 to 255 and takes the first that has no file. For example, with
                // Macro_content_name "Macro" and files Macro1 and Macro2 present, it writes
                // Macro3.xml.
                for (int i = 1; i < 256; i++)
                {
                    fnameTemp = this.Macro_content_name + i + ".xml";
                    // Path.Combine is used only for the existence check, while Save concatenates
                    // Tag and the name. Both name the same file only when Tag ends with a
                    // separator.
                    folderToSaveTheFilePath = System.IO.Path.Combine((String)selectBox.Tag, fnameTemp);
                    if (!File.Exists(folderToSaveTheFilePath))
                    {
                        XmlDocument xmlDoc1 = new XmlDocument();
                        xmlDoc1.CreateXmlDeclaration("1.0", "UTF-8", "yes");
                        XmlElement excelRootNode1 = xmlDoc1.CreateElement("ROOT");

                        excelRootNode1.SetAttribute("name", "");
                        xmlDoc1.AppendChild(excelRootNode1);
                        XmlElement datakeyNode1 = xmlDoc1.CreateElement("DATA");
                        datakeyNode1.SetAttribute("type", "macro");
                        excelRootNode1.AppendChild(datakeyNode1);
                        XmlElement keyNode1 = xmlDoc1.CreateElement("KEY");
                        excelRootNode1.AppendChild(keyNode1);
                        // The new file has an empty ROOT name, a DATA element typed "macro" and an
                        // empty KEY element, ready for recorded keys.
                        xmlDoc1.Save(selectBox.Tag + fnameTemp);
                        break;

                    }
                }

                // reLoad(false) keeps the current text. The search then compares each item text
                // plus ".xml" with fnameTemp. If all 255 names already exist, no file is written,
                // fnameTemp still names suffix 255, and that existing macro is selected.
                reLoad(false);
                for (int i = 0; i < selectBox.Items.Count; i++)
                {
                    ComboBoxItem nowitem = (ComboBoxItem)selectBox.Items[i];
                    if ((nowitem.Content + ".xml") == fnameTemp)
                    {
                        selectBox.SelectedIndex = i;
                        comboBoxSelectIndex = i;
                        // A worker thread sets focus 100 ms later through ComboBoxDelayFocus.
                        new System.Threading.Thread(ComboBoxDelayFocus).Start();
                        break;
                    }
                }
                // Must run after comboBoxSelectIndex is set, because it reads the item at that
                // index.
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
                // Clearing the flag before fixDelayR is checked keeps fixDelayR_Checked from
                // moving focus into delayTime.
                this.fixDelay_need_SelectAll = false;
                delayTime.Text = "0";
                fixDelayR.IsChecked = true;
                remove_textbox_focus();

            }
            catch (Exception errrr) { }
        }



        /// <summary>
        /// Writes the empty macro skeleton under the given name. Save overwrites any existing file
        /// with that name. Unlike the numbered version, it does not assign a pending key or delay
        /// the focus.
        /// </summary>
        private void newMacroFunc(String filename)
        {
            try
            {
                XmlDocument xmlDoc1 = new XmlDocument();
                xmlDoc1.CreateXmlDeclaration("1.0", "UTF-8", "yes");
                XmlElement excelRootNode1 = xmlDoc1.CreateElement("ROOT");

                excelRootNode1.SetAttribute("name", "");
                xmlDoc1.AppendChild(excelRootNode1);
                XmlElement datakeyNode1 = xmlDoc1.CreateElement("DATA");
                datakeyNode1.SetAttribute("type", "macro");
                excelRootNode1.AppendChild(datakeyNode1);
                XmlElement keyNode1 = xmlDoc1.CreateElement("KEY");
                excelRootNode1.AppendChild(keyNode1);
                xmlDoc1.Save(selectBox.Tag + filename + ".xml");
                reLoad(false);

                // If no item matches, the selection stays at -1 from reLoad and
                // comboBoxSelectIndex keeps its old value.
                for (int i = 0; i < selectBox.Items.Count; i++)
                {
                    ComboBoxItem nowitem = (ComboBoxItem)selectBox.Items[i];
                    if (filename == nowitem.Content.ToString())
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
                this.fixDelay_need_SelectAll = false;
                delayTime.Text = "0";
                fixDelayR.IsChecked = true;
                remove_textbox_focus();
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// tempLoc holds a key name such as "r2" that was picked before the macro existed. When it
        /// is set, the selected macro is bound to that label and to the KEY with that exact name,
        /// the registry is mirrored, and tempLoc is cleared so this happens only once.
        /// </summary>
        private void new_macro_direct_select_check()
        {
            if (tempLoc != String.Empty)
            {
                ComboBoxItem newmacro_direct_select = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                setLabel(tempLoc,
                newmacro_direct_select.Content.ToString(),
                Startup.langRd["KUI_TAB_MACRO"].ToString(),
                Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + newmacro_direct_select.Content);
                // Main.xml is edited here, after setLabel has changed the label on screen.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                XmlNodeList newmacro_direct_select_checkMacroKey = xmlDoc.SelectNodes("//KEY");
                foreach (XmlNode keyNode in newmacro_direct_select_checkMacroKey)
                {
                    XmlElement keyNode2 = (XmlElement)keyNode;
                    if (keyNode2.GetAttribute("name").Equals(tempLoc))
                    {
                        keyNode2.SetAttribute("userDefineName", newmacro_direct_select.Content.ToString());
                        keyNode2.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                        keyNode2.SetAttribute("path", Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + newmacro_direct_select.Content);
                    }
                }
                xmlDoc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                setRegeditKey();
                tempLoc = String.Empty;
            }
        }

        private void newmacro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                newMacroFunc();
            }
            catch (Exception errrr) { }
        }



        /// <summary>
        /// Makes the combo box editable, which gives it a text box from its template. The handlers
        /// are hooked on a worker thread after a delay, and the current index is kept in
        /// comboBoxSelectIndex before focus moves.
        /// </summary>
        private void reMacroName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                selectBox.IsEditable = true;
                new System.Threading.Thread(DelaySetEventHandlerToTextBoxInComboBox).Start();
                this.comboBoxSelectIndex = selectBox.SelectedIndex;
                Keyboard.Focus(selectBox);//focus

            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// The method runs on its own thread, so CheckAccess is normally false and the Invoke
        /// branch runs. Both branches hook the same invalid-character checks for typed and composed
        /// input and for text changes.
        /// </summary>
        private void DelaySetEventHandlerToTextBoxInComboBox()
        {

            try
            {
                Thread.Sleep(100);
                if (this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    // FindName returns null when the template has no part with this name, and then
                    // nothing is hooked.
                    var textBoxInComboBox = (TextBox)selectBox.Template.FindName("PART_EditableTextBox", selectBox);
                    if (textBoxInComboBox != null)
                    {
                        TextCompositionManager.RemovePreviewTextInputStartHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);
                        TextCompositionManager.RemovePreviewTextInputUpdateHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);
                        textBoxInComboBox.TextChanged -= new TextChangedEventHandler(this.TextChanged_CheckInvalidCharacters);
                        TextCompositionManager.AddPreviewTextInputStartHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);
                        TextCompositionManager.AddPreviewTextInputUpdateHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);

                        textBoxInComboBox.TextChanged += new TextChangedEventHandler(this.TextChanged_CheckInvalidCharacters);
                    }

                }
                else  // invokes the delegate on the UI thread, and sends the return value back to the current thread
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        var textBoxInComboBox = (TextBox)selectBox.Template.FindName("PART_EditableTextBox", selectBox);
                        if (textBoxInComboBox != null)
                        {
                            TextCompositionManager.RemovePreviewTextInputStartHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);
                            TextCompositionManager.RemovePreviewTextInputUpdateHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);
                            textBoxInComboBox.TextChanged -= new TextChangedEventHandler(this.TextChanged_CheckInvalidCharacters);
                            TextCompositionManager.AddPreviewTextInputStartHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);
                            TextCompositionManager.AddPreviewTextInputUpdateHandler(textBoxInComboBox, PreviewTextInput_CheckInvalidCharacters);

                            textBoxInComboBox.TextChanged += new TextChangedEventHandler(this.TextChanged_CheckInvalidCharacters);
                        }
                    }));
                }

            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Focuses selectBox 100 ms after being started. Because it runs on a worker thread, the
        /// focus call goes to the UI thread through Invoke.
        /// </summary>
        private void ComboBoxDelayFocus()
        {
            try
            {

                Thread.Sleep(100);
                if (this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    selectBox.Focus();//focus

                }
                else  // invokes the delegate on the UI thread, and sends the return value back to the current thread
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        selectBox.Focus();//focus
                    }));
                }
            }
            catch (Exception errrr) { }
        }


        /// <summary>
        /// The three delay buttons form one exclusive group by hand. Each Checked handler unchecks
        /// the other two and stores its code in radioState: 1 for recorded delay, 2 for fixed
        /// delay, 3 for no delay.
        /// </summary>
        private void recordDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving the fixed option sets the flag, so the next time fixed is chosen,
                // delayTime gets focus with its text selected.
                this.fixDelay_need_SelectAll = true;
                fixDelayR.IsChecked = false;
                delayTime.IsEnabled = false;
                noDelayR.IsChecked = false;
                Application.Current.Properties["radioState"] = 1;
                UpdateImage(recordDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception errrr) { }
        }

        private void fixDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                recordDelayR.IsChecked = false;
                delayTime.IsEnabled = true;

                // Focus and select-all happen only once per return to the fixed option, and the
                // flag is cleared afterwards.
                if (this.fixDelay_need_SelectAll)
                {
                    delayTime.Focus();
                    delayTime.SelectAll();
                    this.fixDelay_need_SelectAll = false;
                }
                noDelayR.IsChecked = false;
                Application.Current.Properties["radioState"] = 2;
                UpdateImage(fixDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception errrr) { }
        }

        private void noDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.fixDelay_need_SelectAll = true;
                recordDelayR.IsChecked = false;
                fixDelayR.IsChecked = false;
                delayTime.IsEnabled = false;

                Application.Current.Properties["radioState"] = 3;
                UpdateImage(noDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Re-checks this button when both others are exactly false, so the group never ends up
        /// with nothing chosen. When another button took over, only the image is switched off. For
        /// example, choosing no delay while fixed is on makes noDelayR_Checked uncheck fixDelayR,
        /// and this check then sees noDelayR true and just swaps the image.
        /// </summary>
        private void recordDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // "!x.IsChecked == true" holds only when IsChecked is false. A null IsChecked
                // gives null, which does not equal true.
                if (!fixDelayR.IsChecked == true && !noDelayR.IsChecked == true)
                {
                    recordDelayR.IsChecked = true;
                }
                else
                {
                    UpdateImage(recordDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception errrr) { }
        }

        private void fixDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!recordDelayR.IsChecked == true && !noDelayR.IsChecked == true)
                {
                    fixDelayR.IsChecked = true;
                }
                else
                {
                    UpdateImage(fixDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception errrr) { }
        }

        private void noDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!recordDelayR.IsChecked == true && !fixDelayR.IsChecked == true)
                {
                    noDelayR.IsChecked = true;
                }
                else
                {
                    UpdateImage(noDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Return moves focus out of the box and is swallowed. Only digits from the top row or the
        /// keypad, Backspace, Left and Right pass, and only with no modifier held. Every other key,
        /// including Tab, Delete, minus and Shift+digit, is blocked, so only unsigned digit strings
        /// can be typed.
        /// </summary>
        private void delayTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    remove_textbox_focus();
                    e.Handled = true;
                }
                else if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                        (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                        e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right)
                {
                    // ctrl + v will Change to empty when number is 1.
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
            catch (Exception errrr) { }
        }
        ///////////////////////////////////////// macro key

        public void SubWriteThread()
        {
            // Can be called from a worker thread. BeginInvoke queues the write and returns at
            // once, and the write runs later on the UI thread, which owns listBoxView and
            // selectBox.
            try
            {
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationWriter(writeMacroKey), "content");
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Each call bumps the counter and remembers its own number, then reports after 1.2 s. For
        /// example, saves started at 0 s and 0.5 s get numbers 1 and 2. At 1.2 s, "1" does not
        /// match 2, so the indicator stays; at 1.7 s, "2" matches, so it is hidden and the counter
        /// returns to 0.
        /// </summary>
        public void SubSaveThread()
        {
            try
            {
                current_index_number++;
                int number = this.current_index_number;
                // Sleep blocks the calling thread, so calling this on the UI thread would freeze
                // the window for 1.2 s.
                System.Threading.Thread.Sleep(1200);
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationWriter(show_save), number.ToString());
            }
            catch (Exception errrr) { }
        }

        /// <summary>
        /// Rebuilds the selected macro's file from listBoxView and replaces its whole contents.
        /// Each list entry becomes one KEYVALUE element, with its state taken from dataState.Tag
        /// and its text from getVirsualKey. With no selected item, cbi is null, the catch ends the
        /// write, and nothing is saved.
        /// </summary>
        private void writeMacroKey(string content)
        {
            try
            {
                XmlDocument xmlDoc1 = new XmlDocument();
                xmlDoc1.CreateXmlDeclaration("1.0", "UTF-8", "yes");
                XmlElement excelRootNode1 = xmlDoc1.CreateElement("ROOT");

                excelRootNode1.SetAttribute("name", "");
                xmlDoc1.AppendChild(excelRootNode1);
                XmlElement datakeyNode1 = xmlDoc1.CreateElement("DATA");
                datakeyNode1.SetAttribute("name", "");
                datakeyNode1.SetAttribute("type", "macro");
                excelRootNode1.AppendChild(datakeyNode1);
                XmlElement keyNode1 = xmlDoc1.CreateElement("KEY");
                excelRootNode1.AppendChild(keyNode1);

                for (int i = 0; i < listBoxView.Items.Count; i++)
                {
                    XmlElement valueNode = xmlDoc1.CreateElement("KEYVALUE");
                    dataItem FFdataItem = (dataItem)listBoxView.Items[i];
                    valueNode.SetAttribute("state", FFdataItem.dataState.Tag.ToString());
                    valueNode.InnerText = FFdataItem.getVirsualKey();

                    keyNode1.AppendChild(valueNode);

                }
                ComboBoxItem cbi = (ComboBoxItem)selectBox.SelectedItem;
                xmlDoc1.Save(selectBox.Tag + cbi.Content.ToString() + ".xml");
            }
            catch (Exception errrr) { }
        }

        private void show_save(string content)
        {
            // Only the newest pending save matches the counter, so an older delayed callback
            // cannot hide the indicator while a later save is still waiting.
            if (content == (this.current_index_number.ToString()))
            {
                recording_save_Rectangle.Visibility = System.Windows.Visibility.Collapsed;
                this.current_index_number = 0;
            }
        }

        /// <summary>
        /// Copies Main.xml into the registry. It writes the group names first, then each key
        /// assignment, then the light values and colors, and finally the profile name before
        /// refreshing the backlight. Any throw skips all of the remaining steps.
        /// </summary>
        public void setRegeditKey()
        {
            try
            {
                pre_check_LightColor_note(Application.Current.Properties["currentProfileName"].ToString());
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                // ROOT/red feeds group1, ROOT/purple feeds group2 and ROOT/orange feeds group3. If
                // one of these elements is missing, the cast gives null, GetAttribute throws, and
                // nothing after it is written.
                XmlNode RConfig = xmlDoc.SelectSingleNode("ROOT/red");
                XmlElement RConfigElement = (XmlElement)RConfig;
                string R_profile_name = RConfigElement.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "groupName", R_profile_name);

                XmlNode PConfig = xmlDoc.SelectSingleNode("ROOT/purple");
                XmlElement PConfigElement = (XmlElement)PConfig;
                string P_profile_name = PConfigElement.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "groupName", P_profile_name);

                XmlNode OConfig = xmlDoc.SelectSingleNode("ROOT/orange");
                XmlElement OConfigElement = (XmlElement)OConfig;
                string O_profile_name = OConfigElement.GetAttribute("name");
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "groupName", O_profile_name);





                XmlNodeList MainKeyList = xmlDoc.SelectNodes("//KEY");


                foreach (XmlNode keyNode in MainKeyList)
                {

                    XmlElement keyElement = (XmlElement)keyNode;
                    // Every KEY name needs at least two characters. The first letter picks the
                    // group (r for group1, p for group2, o for group3) and the second becomes the
                    // value suffix. For example, "p4" writes name4, type4 and "4" (the path) under
                    // group2. Names starting with any other letter are skipped.
                    string keyNode_first_word = keyElement.GetAttribute("name").Substring(0, 1);
                    string keyNode_first_word_has_space_numeber = keyElement.GetAttribute("name").Substring(1, 1);
                    if (keyNode_first_word.Equals("r"))
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "name" + keyNode_first_word_has_space_numeber, keyElement.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", "type" + keyNode_first_word_has_space_numeber, keyElement.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group1", keyNode_first_word_has_space_numeber, keyElement.GetAttribute("path"));

                    }
                    else if (keyNode_first_word.Equals("p"))
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "name" + keyNode_first_word_has_space_numeber, keyElement.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", "type" + keyNode_first_word_has_space_numeber, keyElement.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group2", keyNode_first_word_has_space_numeber, keyElement.GetAttribute("path"));

                    }
                    else if (keyNode_first_word.Equals("o"))
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "name" + keyNode_first_word_has_space_numeber, keyElement.GetAttribute("userDefineName"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", "type" + keyNode_first_word_has_space_numeber, keyElement.GetAttribute("type"));
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\group3", keyNode_first_word_has_space_numeber, keyElement.GetAttribute("path"));

                    }
                }


                MainKeyList = xmlDoc.SelectNodes("//light");
                foreach (XmlNode keyNode in MainKeyList)
                {
                    XmlElement lightMode = (XmlElement)keyNode;
                    for (int i = 1; i <= 4; i++)
                    {
                        // Each light element must carry light1 to light4 as unsigned integers. A
                        // missing or non-numeric value makes Convert.ToUInt32 throw, which skips
                        // the color and profile-name steps.
                        Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light" + i.ToString(), Convert.ToUInt32(lightMode.GetAttribute("light" + i.ToString())));

                    }
                }
                MainKeyList = xmlDoc.SelectNodes("//LightColor");
                foreach (XmlNode keyNode in MainKeyList)
                {
                    XmlElement lightMode = (XmlElement)keyNode;
                    for (int i = 1; i <= 4; i++)
                    {
                        // The color attributes are copied unchanged as strings, for indexes 1 to
                        // 4.
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color" + i.ToString(), lightMode.GetAttribute("current_color" + i.ToString()));

                    }
                }

                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "currentProfileName", (string)Application.Current.Properties["currentProfileName"]);

                // The backlight refresh runs only after every registry value above has been
                // written.
                RefreshCustomKeyBKLight();

            }
            catch (Exception errrr) { }
        }


    }

}
