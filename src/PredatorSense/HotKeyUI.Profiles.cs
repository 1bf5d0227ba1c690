/*
 * Loads and edits keyboard profiles. Selecting a profile rebuilds its macro list, reads its
 * Main.xml for key labels, zone on/off states and RGB zone colours, and publishes the profile name
 * and path in Application.Current.Properties, which later loads and the rename path read back.
 * Renaming hides the profile's list item behind a templated text-box item; a worker thread focuses
 * that box and wires validation handlers, and losing focus moves the profile folder, rewrites
 * macro paths in Main.xml and reloads names. Popup callbacks and buttons refresh labels and start
 * background save and write threads, and window key presses are recorded as "down" and "delay"
 * macro entries up to KEY_LIMIT. Nearly every handler swallows its exceptions, so a failing step
 * silently skips the rest of that handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Automation.Peers;
using System.IO;
using System.Xml;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using static PredatorSense.CommonFunction;
namespace PredatorSense
{
    public partial class HotKeyUI : Window
    {
        /// <summary>
        /// Handles a profile item whose Content is the display name and whose Tag is the profile
        /// folder path. It reloads macros, sets the macro and delete controls, publishes the
        /// profile properties, then applies zone colours, zone lights, labels and registry keys
        /// from that folder's Main.xml.
        /// </summary>
        private void selectedProfileItemFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ListBoxItem g_sender = (ListBoxItem)sender;

                // Runs first so that the macro ComboBox checked below already holds this profile's
                // MacroKeyPool entries.
                loadMarco((string)g_sender.Tag);

                // The profile whose name equals Default_content_name can never be deleted. The
                // comparison uses Content, the shown name, not the folder path.
                if(g_sender.Content.Equals(Default_content_name))
                {
                    deleteProfile.IsEnabled = false;
                }
                else
                {
                    deleteProfile.IsEnabled = true;
                }
                
                // With a macro chosen, every recording and editing control is enabled.
                // fixDelayR_Checked is called again so that the fixed-delay state it sets is
                // applied once more after the controls are re-enabled.
                if (selectBox.SelectedIndex >= 0)
                {
                    selectBox.IsEnabled = true;
                    recording_start_Button.IsEnabled = true;
                    recording_stop_Button.IsEnabled = true;
                    insertKey.IsEnabled = true;
                    insertDelay.IsEnabled = true;
                    if (fixDelayR.IsChecked == true) { this.fixDelayR_Checked(null, null); }
                    listBoxView.IsEnabled = true;
                    rename_macro_Button.IsEnabled = true;
                    delete_macro_Button.IsEnabled = true;
                }
                else
                {
                    // The ComboBox stays usable whenever it has any entry, including the leading
                    // new-macro entry, so a macro can still be picked or created while the editing
                    // controls stay off.
                    if (selectBox.Items.IsEmpty)
                    {
                        selectBox.IsEnabled = false;
                    }
                    else
                    {
                        selectBox.IsEnabled = true;
                    }
                    recording_start_Button.IsEnabled = false;
                    recording_stop_Button.IsEnabled = false;
                    insertKey.IsEnabled = false;
                    insertDelay.IsEnabled = false;
                    delayTime.IsEnabled = false;
                    listBoxView.IsEnabled = false;
                    rename_macro_Button.IsEnabled = false;
                    delete_macro_Button.IsEnabled = false;
                }

                // loadMain2Page and the rename handlers read these two properties, so they must be
                // set before loadMain2Page runs further down.
                Application.Current.Properties["currentProfileName"] = g_sender.Content;
                Application.Current.Properties["currentProfilePath"] = g_sender.Tag;

                // Remembers the item whose profile is now loaded.
                currentProfileInstance = g_sender;
                
                pre_check_LightColor_note(g_sender.Content.ToString());

                // A null XmlResolver stops Load from resolving external resources such as DTDs
                // that Main.xml might refer to.
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load((string)(g_sender.Tag) + "\\Main.xml");

                XmlNode xNode;
                XmlElement xr;

                // Each colour node's name attribute is copied into an application property. If a
                // node is missing, the cast yields null and GetAttribute throws, and the catch
                // then skips every later step for this profile.
                xNode = xDoc.SelectSingleNode("ROOT/red");
                xr = (XmlElement)xNode;
                Application.Current.Properties["redName"] = xr.GetAttribute("name");

                xNode = xDoc.SelectSingleNode("ROOT/purple");
                xr = (XmlElement)xNode;
                Application.Current.Properties["purpleName"] = xr.GetAttribute("name");

                xNode = xDoc.SelectSingleNode("ROOT/orange");
                xr = (XmlElement)xNode;
                Application.Current.Properties["orangeName"] = xr.GetAttribute("name");

                xNode = xDoc.SelectSingleNode("ROOT/LightColor");
                xr = (XmlElement)xNode;

                // Zone colours are applied only when the keyboard supports RGB, and this is done
                // before the on/off states below are set.
                select_profile_load_kb_color(xr);

                xNode = xDoc.SelectSingleNode("ROOT/light");
                xr = (XmlElement)xNode;

                // When the machine registry value KBBackLight_State reads 1, the zone checkboxes
                // are enabled and set from the attributes light1 to light4. Otherwise every zone
                // is forced off and the raw light bits are sent directly.
                if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State", 0) == 1)
                {
                    KBBK_CheckBox_Enable_Setting(true);
                    // Assigning the value a box already holds raises no Checked or Unchecked
                    // event. So when the box already matches the profile, its handler is called
                    // directly to reapply the zone. If not, the assignment in the else branch
                    // fires the handler. A null (indeterminate) box always takes the else branch.
                    if (onOffA.IsChecked == (xr.GetAttribute("light1").Equals("1")) && onOffA.IsChecked != null)
                    {
                        if (onOffA.IsChecked == true)
                        {
                            onOffA_Checked(onOffA, null);
                        }
                        else
                        {
                            onOffA_Unchecked(onOffA, null);
                        }
                    }
                    else
                    {
                        onOffA.IsChecked = (xr.GetAttribute("light1").Equals("1"));
                    }

                    // Zone B is synced the same way from light2.
                    if (onOffB.IsChecked == (xr.GetAttribute("light2").Equals("1")) && onOffB.IsChecked != null)
                    {
                        if (onOffB.IsChecked == true)
                        {
                            onOffB_Checked(onOffB, null);
                        }
                        else
                        {
                            onOffB_Unchecked(onOffB, null);
                        }
                    }
                    else
                    {
                        onOffB.IsChecked = (xr.GetAttribute("light2").Equals("1"));
                    }

                    // Zone C is synced the same way from light3.
                    if (onOffC.IsChecked == (xr.GetAttribute("light3").Equals("1")) && onOffC.IsChecked != null)
                    {
                        if (onOffC.IsChecked == true)
                        {
                            onOffC_Checked(onOffC, null);
                        }
                        else
                        {
                            onOffC_Unchecked(onOffC, null);
                        }
                    }
                    else
                    {
                        onOffC.IsChecked = (xr.GetAttribute("light3").Equals("1"));
                    }

                    // Zone D is synced the same way from light4.
                    if (onOffD.IsChecked == xr.GetAttribute("light4").Equals("1") && onOffD.IsChecked != null)
                    {
                        if (onOffD.IsChecked == true)
                        {
                            onOffD_Checked(onOffD, null);
                        }
                        else
                        {
                            onOffD_Unchecked(onOffD, null);
                        }
                    }
                    else
                    {
                        onOffD.IsChecked = (xr.GetAttribute("light4").Equals("1"));
                    }
                }
                else
                {
                    // Each zone must end up unchecked with its Unchecked handler run. A checked
                    // box does this by being set to false, which fires the event. An already
                    // unchecked box gets the handler called directly.
                    if (onOffA.IsChecked == true) { onOffA.IsChecked = false; } else { onOffA_Unchecked(onOffD, null); }
                    if (onOffB.IsChecked == true) { onOffB.IsChecked = false; } else { onOffB_Unchecked(onOffD, null); }
                    if (onOffC.IsChecked == true) { onOffC.IsChecked = false; } else { onOffC_Unchecked(onOffD, null); }
                    if (onOffD.IsChecked == true) { onOffD.IsChecked = false; } else { onOffD_Unchecked(onOffD, null); }

                    KBBK_CheckBox_Enable_Setting(false);

                    // Builds a 4-bit mask in which bit i-1 is set when attribute light i equals
                    // "1". For example, light1="1" and light3="1" give binary 0101, which is 5.
                    ulong bitValue = 0;
                    for (int i = 1; i <= 4; ++i)
                    {
                        string attrValue = "light" + i.ToString();

                        bitValue = bitValue | ((xr.GetAttribute(attrValue).Equals("1")) ? ((ulong)1) << (i - 1) : ((ulong)0));
                    }

                    // The mask is moved to bits 40 to 43 and the low value 8 is ORed in. A mask of
                    // 5 becomes 0x50000000008, which is passed to setKBBL.
                    bitValue = (bitValue) << 40;
                    bitValue = bitValue | ((ulong)8);

                    this.setKBBL(bitValue);
                }

                // These refresh steps run after the current profile path is published, because
                // loadMain2Page reads Main.xml through that property.
                this.UpdateMainGroup(this.groupIndex);

                this.loadMain2Page();
                this.setRegeditKey();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Runs only when rgb_keyboard_support is set. For each zone 1 to 4 it reads
        /// current_colorN, sends one packed value per zone to set_rgb_kblight, and copies the
        /// colour onto the zone's button background and its KB_Color_Line field. It has no try
        /// block of its own, so a bad colour stops the loop and the caller's remaining profile
        /// loading.
        /// </summary>
        private void select_profile_load_kb_color(XmlElement xml_element)
        {
            if (rgb_keyboard_support)
            {
                for (int z = 1; z <= 4; ++z)
                {
                    string attr_name = "current_color" + z.ToString();

                    // FromHtml parses "#RRGGBB" strings and colour names, and throws on text it
                    // cannot parse.
                    System.Drawing.Color color_item = System.Drawing.ColorTranslator.FromHtml(xml_element.GetAttribute(attr_name));
                    
                    ulong red = (ulong)color_item.R;
                    ulong green = (ulong)color_item.G;
                    ulong blue = (ulong)color_item.B;

                    ulong temp_send_kb_value = 0;
                    // The packed layout is a one-hot zone bit in bits 0 to 3, red in bits 8 to 15,
                    // green in bits 16 to 23 and blue in bits 24 to 31. For example, zone 2 with
                    // #FF8000 gives 0x2 | 0xFF00 | 0x800000 | 0 = 0x80FF02.
                    temp_send_kb_value = (ulong)1 << (z - 1);

                    temp_send_kb_value |= (red << 8) | (green << 16) | (blue << 24);
                    this.set_rgb_kblight(temp_send_kb_value);
                    
                    // The channels came from bytes, so Convert.ToByte cannot overflow here.
                    System.Windows.Media.Color temp_kblight_color = System.Windows.Media.Color.FromRgb(Convert.ToByte(red), Convert.ToByte(green), Convert.ToByte(blue));
                    if (z == 1)
                    {
                        onOffA_Color_Button.Background = new SolidColorBrush(temp_kblight_color);
                        KB_Color_Line_A = temp_kblight_color;
                    }
                    else if (z == 2)
                    {
                        onOffB_Color_Button.Background = new SolidColorBrush(temp_kblight_color);
                        KB_Color_Line_B = temp_kblight_color;
                    }
                    else if (z == 3)
                    {
                        onOffC_Color_Button.Background = new SolidColorBrush(temp_kblight_color);
                        KB_Color_Line_C = temp_kblight_color;
                    }
                    else if (z == 4)
                    {
                        onOffD_Color_Button.Background = new SolidColorBrush(temp_kblight_color);
                        KB_Color_Line_D = temp_kblight_color;
                    }
                }
            }
        }

        /// <summary>
        /// Starts an in-place rename. The real profile item is hidden and an editable item built
        /// from the ListBoxItemTemplateTextbox template is inserted at the same index.
        /// profileItem_LostFocus later commits or cancels the edit.
        /// </summary>
        private void reNameProfile(object sender, RoutedEventArgs e)
        {
            try
            {
                // While a new profile is being created, the new-profile button stays disabled
                // until ListBoxItemDelayFocus enables it again and clears the flag.
                if (new_profile_click)
                {
                    newProfile.IsEnabled = false;
                }

                ListBoxItem lbItem = (ListBoxItem)sender;

                /////////////////////lbItem.content = "Default" cannot rename
                if (lbItem.Content.Equals(Default_content_name))
                {
                    // The default profile keeps its name.
                    return;
                }

                // Cleared for as long as the edit lasts. profileItem_LostFocus sets it back to
                // true.
                this.profileList_select_nolock = false;

                g_listboxitem_temp = lbItem;

                int get_its_index = profileList.Items.IndexOf(lbItem);
                profileList.SelectedIndex = (get_its_index);

                // The original item is hidden rather than removed, so it keeps its index and can
                // be shown again, or given the new name, when the edit ends.
                lbItem.Visibility = Visibility.Collapsed;

                ListBoxItem temp_listboxitem = new ListBoxItem();

                temp_listboxitem.ContentTemplate = (DataTemplate)this.Resources["ListBoxItemTemplateTextbox"];
                temp_listboxitem.Content = lbItem.Content.ToString();
                temp_listboxitem.Foreground = System.Windows.Media.Brushes.White;
                // profileItem_LostFocus casts the edit TextBox's Tag to a ListBoxItem, so the
                // template has to pass this Tag, the hidden original item, through to its TextBox.
                temp_listboxitem.Tag = lbItem;

                // This is the item that profileItem_LostFocus removes to end the edit.
                this.tempRemoveItem = temp_listboxitem;
                profileList.Items.Insert(get_its_index, temp_listboxitem);

                // A separate thread waits before focusing so the inserted item has time to build
                // its template. That thread does its UI work through the Dispatcher.
                Thread listboxitem_delay_focus_thread = new Thread(ListBoxItemDelayFocus);
                listboxitem_delay_focus_thread.Start(temp_listboxitem);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread. After a 100 ms sleep it uses the Dispatcher to find the item's
        /// ContentPresenter, look up the template's editName TextBox, attach the focus, Enter-key
        /// and invalid-character handlers, and focus the box.
        /// </summary>
        private void ListBoxItemDelayFocus(object data)
        {
            try
            {
                Thread.Sleep(100);
                ListBoxItem listbox = (ListBoxItem)data;
                // Because this runs on the thread started by reNameProfile, CheckAccess is false
                // and the Dispatcher branch, which attaches the handlers, is the one taken. The
                // direct branch only focuses the item.
                if (this.Dispatcher.CheckAccess())
                {
                    listbox.Focus();
                }
                else
                {
                    this.Dispatcher.Invoke(
                        (Action)(() => {
                            listbox.Focus();
                            // Named template parts are looked up with FindName against the first
                            // ContentPresenter found depth-first inside the item.
                            ContentPresenter itemContainer = this.FindVisualChildForListbox<ContentPresenter>(listbox);
                            TextBox textbox = (TextBox)listbox.ContentTemplate.FindName("editName", itemContainer);
                            textbox.LostFocus += new RoutedEventHandler(profileItem_LostFocus);
                            textbox.GotFocus += new RoutedEventHandler(profileItem_GotFocus);
                            textbox.KeyDown += new KeyEventHandler(testBox_KeyDown);
                            // Both the start and the update of a text composition are filtered, so
                            // IME input is checked as well as plain typing. TextChanged catches
                            // pasted text.
                            TextCompositionManager.AddPreviewTextInputStartHandler(textbox, PreviewTextInput_CheckInvalidCharacters);
                            TextCompositionManager.AddPreviewTextInputUpdateHandler(textbox, PreviewTextInput_CheckInvalidCharacters);
                            textbox.TextChanged += new TextChangedEventHandler(TextChanged_CheckInvalidCharacters);
                            textbox.Focus();
                        })
                    );
                }
                // Runs whichever branch ran above. It enables the new-profile button again if
                // reNameProfile disabled it.
                this.Dispatcher.Invoke(
                    (Action)(() => {
                        if (this.new_profile_click)
                        {
                            this.newProfile.IsEnabled = true;
                            this.new_profile_click = false;
                        }
                    })
                );
            }
            catch(Exception ex)
            { }
        }

        /// <summary>
        /// Blocks input only when the whole typed text, or the whole composition text, is a single
        /// character that cannot appear in a file name, such as "?". Multi-character input that
        /// contains such a character gets through here and is stripped by
        /// TextChanged_CheckInvalidCharacters.
        /// </summary>
        private void PreviewTextInput_CheckInvalidCharacters(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (e.TextComposition.CompositionText.Length > 0 || e.Text.Length > 0)
                {
                    foreach (char a in System.IO.Path.GetInvalidFileNameChars())
                    {
                        if (a.ToString() == e.Text || a.ToString() == e.TextComposition.CompositionText)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    e.Handled = false;
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Removes every character that cannot appear in a file name, so "a:b" becomes "ab". Text
        /// is written back only when something changed. Writing it raises TextChanged again, but
        /// that second pass finds nothing left to strip and stops.
        /// </summary>
        private void TextChanged_CheckInvalidCharacters(object sender, TextChangedEventArgs e)
        {
            TextBox mytextbox = sender as TextBox;
            string originaltext = mytextbox.Text;
            if (mytextbox.Text.Length > 0)
            {
                foreach (char a in System.IO.Path.GetInvalidFileNameChars())
                {
                    originaltext = originaltext.Replace(a.ToString(), "");
                }
            }

            if (originaltext != mytextbox.Text)
            {
                mytextbox.Text = originaltext;
            }
        }

        /// <summary>
        /// Commits or cancels the rename. An empty name cancels. A name whose folder already exists
        /// is rejected, unless it is the unchanged current name. Any other name moves the profile
        /// folder, updates Main.xml and reselects the item.
        /// </summary>
        private void profileItem_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                profileList_select_nolock = true;

                TextBox textbox = (TextBox)sender;
                ListBoxItem lbitem = (ListBoxItem)textbox.Tag;

                // Trims the characters in all_whitespaces from both ends before the name is
                // checked.
                textbox.Text = textbox.Text.Trim(all_whitespaces);

                if (textbox.Text.Trim() == "")
                {
                    // An empty name removes the edit item and shows the original item again
                    // unchanged.
                    profileList.Items.Remove(tempRemoveItem);
                    lbitem.Visibility = Visibility.Visible;
                    return;
                }
                else if (Directory.Exists(mainDir + textbox.Text))
                {
                    // A different name whose folder already exists shows attention dialog 2 and
                    // then restarts editing on the same item. An unchanged name simply restores
                    // the original item.
                    if (lbitem.Content.ToString() != textbox.Text.ToString())
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention fail_attention = new Failed_Attention(2);
                        fail_attention.Owner = this;
                        fail_attention.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        profileList.Items.Remove(tempRemoveItem);
                        lbitem.Visibility = Visibility.Visible;
                        this.reNameProfile(lbitem, null);
                    }
                    else
                    {
                        profileList.Items.Remove(tempRemoveItem);
                        lbitem.Visibility = Visibility.Visible;
                    }
                    return;
                }

                // The old name is kept so it can be replaced inside macro paths stored in
                // Main.xml.
                string content_string = lbitem.Content.ToString();
                object old_tag = lbitem.Tag;
                object old_select_tag = selectBox.Tag;

                lbitem.Content = textbox.Text;
                // mainDir is joined by plain concatenation, so it must end with a path separator
                // for this to form a child folder path.
                lbitem.Tag = mainDir + textbox.Text;

                selectBox.Tag = lbitem.Tag + "\\MacroKeyPool\\";

                profileList.Items.Remove(tempRemoveItem);
                lbitem.Visibility = Visibility.Visible;

                // reWriteProfileName moves the folder found at currentProfilePath, which still
                // holds the old path, and then sets the property to the new path. Main.xml below
                // is therefore loaded from the moved folder. If the move fails, the property keeps
                // the old path, so the item is restored and the rename stops.
                this.reWriteProfileName(lbitem, mainDir + lbitem.Content);
                if (!Directory.Exists((string)lbitem.Tag))
                {
                    lbitem.Content = content_string;
                    lbitem.Tag = old_tag;
                    selectBox.Tag = old_select_tag;
                    return;
                }
                
                XmlDocument oDoc = new XmlDocument();
                oDoc.XmlResolver = null;

                oDoc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                XmlNode note = oDoc.SelectSingleNode("ROOT");
                XmlElement el = (XmlElement)note;
                // If the root has no name attribute, GetAttributeNode returns null, the assignment
                // throws, and the catch skips saving.
                XmlAttribute xmlAttribute = el.GetAttributeNode("name");

                xmlAttribute.Value = (string)lbitem.Content;

                XmlNodeList nodeList = oDoc.SelectNodes("//KEY");
                XmlElement element;
                XmlAttribute atrinute_data;
                string attr;

                foreach (XmlNode node in nodeList)
                {
                    element = (XmlElement)node;

                    // Only KEY entries whose type equals the localised macro tab text get their
                    // path updated. Only the old name as the folder holding MacroKeyPool is
                    // replaced, so "...\Old\MacroKeyPool\m1" becomes "...\New\MacroKeyPool\m1".
                    if (element.GetAttribute("type").Equals(Startup.langRd["KUI_TAB_MACRO"].ToString()))
                    {
                        atrinute_data = element.GetAttributeNode("path");
                        attr = atrinute_data.Value;

                        attr = attr.Replace("\\" + content_string + "\\MacroKeyPool\\", "\\" + textbox.Text + "\\MacroKeyPool\\");

                        element.SetAttribute("path", attr);
                    }
                }



                oDoc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

                this.reloadProfileName();

                // Switching IsSelected off and then on makes the already selected item raise a
                // fresh selection change under its new name and path.
                lbitem.IsSelected = false;
                lbitem.IsSelected = true;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Selecting all the text on focus means typing replaces the whole name.
        /// </summary>
        private void profileItem_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textbox = (TextBox)sender;
                textbox.SelectAll();
                Keyboard.Focus(textbox);
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Reads every KEY element from Main.xml at currentProfilePath and labels its key. A key
        /// with an empty type gets the Click_edit_info placeholder with empty type and data. Any
        /// other key shows its userDefineName, type and data. Any failure stops labelling the keys
        /// that remain.
        /// </summary>
        public void loadMain2Page()
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                XmlNodeList nodeTemp = xDoc.SelectNodes("//KEY");
                XmlElement eleTemp;

                foreach (XmlNode tNode in nodeTemp)
                {
                    eleTemp = (XmlElement)tNode;

                    if (eleTemp.GetAttribute("type") == "")
                    {
                        this.setLabel(eleTemp.GetAttribute("name"), Click_edit_info, "", "");
                    }
                    else
                    {
                        this.setLabel(eleTemp.GetAttribute("name"), eleTemp.GetAttribute("userDefineName"), eleTemp.GetAttribute("type"), eleTemp.GetAttribute("data"));
                    }
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Rebuilds the macro ComboBox. Index 0 is always the "+ new macro" entry, followed by one
        /// entry per file in the profile's MacroKeyPool folder, named without its extension.
        /// selectBox.Tag keeps that folder path with a trailing backslash for the assignment dialog
        /// and the rename handler. If the folder is missing, GetFiles throws and only the new-macro
        /// entry remains.
        /// </summary>
        private void loadMarco(string path)
        {
            try
            {
                selectBox.Items.Clear();
                selectBox.Text = this.Select_macro;
                
                ComboBoxItem lsItem = new ComboBoxItem();
                lsItem.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"].ToString();
                lsItem.HorizontalContentAlignment = HorizontalAlignment.Center;
                selectBox.Items.Add(lsItem);

                string posistion = path + "\\MacroKeyPool\\";
                selectBox.Tag = posistion;
                DirectoryInfo theFolder = new DirectoryInfo(posistion);

                FileInfo[] thefileInfo = theFolder.GetFiles();
                foreach (FileInfo NextFile in thefileInfo)
                {
                    ComboBoxItem ls_Item = new ComboBoxItem();
                    ls_Item.Focusable = true;
                    ls_Item.Content = System.IO.Path.GetFileNameWithoutExtension(NextFile.FullName);
                    selectBox.Items.Add(ls_Item);
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Lazily yields every descendant of type T in depth-first order, each node before its own
        /// children. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first descendant of type childItem found depth-first, checking each child
        /// before that child's subtree. It returns null when nothing matches or the walk throws.
        /// </summary>
        private childItem FindVisualChildForListbox<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            try
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); ++i)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is childItem)
                    {
                        return (childItem)child;
                    }
                    else
                    {
                        childItem childOfChild = FindVisualChildForListbox<childItem>(child);
                        if (childOfChild != null)
                        {
                            return childOfChild;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private void testBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                TextBox temp_textbox = new TextBox();
                temp_textbox.SelectAll();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Enter commits the rename by moving focus to profileList, which fires the edit box's
        /// LostFocus handler. The list is made focusable only for that call so Focus can succeed.
        /// </summary>
        private void testBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    profileList.Focusable = true;
                    profileList.Focus();
                    profileList.Focusable = false;
                }
            }
            catch (Exception ex)
            { }
        }
        
        /// <summary>
        /// Must run while currentProfilePath still holds the old folder. After the move, the
        /// property takes reItem.Tag, which the caller has already set to the new path.
        /// </summary>
        private void reWriteProfileName(ListBoxItem reItem, string newName)
        {
            try
            {
                Directory.Move((string)Application.Current.Properties["currentProfilePath"], newName);
                Application.Current.Properties["currentProfilePath"] = reItem.Tag;
            }
            catch (Exception ex)
            { }
        }

        //===============================PopupWindow=====================================
        protected void assignmentDatasend_method(object sender, EventArgs e)
        {
            try
            {
                // The assignment dialog leaves its result in the "sendData" property. Its location
                // string is labelled, written into Main.xml, and then every label and registry key
                // is refreshed from that file.
                dataflow df = (dataflow)Application.Current.Properties["sendData"];
                string ridString = (string)df.getloc();
                this.setLabel(ridString);
                this.overWriteObject2Main(ridString);
                this.loadMain2Page();
                this.setRegeditKey();
            }
            catch (Exception ex)
            { }
        }

        protected void ParentWPF_method(object sender, EventArgs e)
        {
            try
            {
                // The sender is the macro entry that raised the event. When it is not a delete,
                // insertTimeFunc is called with its oldValue before the entry is removed. A delete
                // also shows the save overlay and starts SubSaveThread. SubWriteThread is started
                // in both cases.
                dataItem di = (dataItem)sender;

                if (!di.deleteFunc)
                {
                    this.insertTimeFunc(di.oldValue);
                }
                listBoxView.Items.Remove(di.getTag());

                if (di.deleteFunc)
                {
                    recording_save_Rectangle.Visibility = System.Windows.Visibility.Visible;
                    Thread subThread = new Thread(new ThreadStart(this.SubSaveThread));
                    subThread.Start();
                }

                Thread delayThread = new Thread(new ThreadStart(this.SubWriteThread));
                delayThread.Start();
            }
            catch (Exception ex)
            { }
        }

        protected void ParentWPF_Time_method(object sender, EventArgs e)
        {
            try
            {
                // Same flow as ParentWPF_method, except that it never shows the save overlay or
                // starts the save thread.
                dataItem di = (dataItem)sender;

                if (!di.deleteFunc)
                {
                    this.insertTimeFunc(di.oldValue);
                }
                listBoxView.Items.Remove(di.getTag());

                Thread delayThread = new Thread(new ThreadStart(this.SubWriteThread));
                delayThread.Start();
            }
            catch (Exception ex)
            { }
        }

        protected void callback_rewriteXML(object sender, EventArgs e)
        {
            try
            {
                // Turns recording back on and re-enables both recording buttons. Then the save
                // overlay is shown and the save and write threads are started, each running
                // independently of the other.
                this.record_onoff(true);

                recording_start_Button.IsEnabled = true;
                recording_stop_Button.IsEnabled = true;

                recording_save_Rectangle.Visibility = System.Windows.Visibility.Visible;
                Thread subThread = new Thread(new ThreadStart(this.SubSaveThread));
                subThread.Start();

                Thread delayThread = new Thread(new ThreadStart(this.SubWriteThread));
                delayThread.Start();
            }
            catch (Exception ex)
            { }
        }

        //===============================================================================

        //================================Buttons========================================
        private void popAssignmentWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                string r_o_or_p = null;

                // The Name of whichever of r, o and p is visible prefixes the button Tag to form
                // tempLoc. When several are visible, the last check wins. For example, with p
                // visible and Tag "3", tempLoc is p's Name followed by "3".
                if (r.IsVisible)
                {
                    r_o_or_p = r.Name;
                }
                if (o.IsVisible)
                {
                    r_o_or_p = o.Name;
                }
                if (p.IsVisible)
                {
                    r_o_or_p = p.Name;
                }

                tempLoc = r_o_or_p + btn.Tag;

                // The dialog receives the location, the prefix, the button tag and the macro pool
                // folder from selectBox.Tag. Its ExecuteMethod event leads to
                // assignmentDatasend_method.
                g_window = new Viper_AssignmentWindow(tempLoc, r_o_or_p, btn.Tag.ToString(), selectBox.Tag.ToString());

                g_window.Owner = this;
                g_window.ExecuteMethod += new EventHandler(assignmentDatasend_method);

                // The mask stays visible while the modal dialog is open and is hidden afterwards,
                // whether the dialog was confirmed or cancelled.
                this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                
                if ((bool)g_window.ShowDialog())
                {
                    // For a new macro, a reminder is shown only when the registry value exists and
                    // reads 0. The window then switches to tab 1 and selects the entry matching
                    // the new name. The search starts at index 1 to skip the new-macro entry.
                    if (g_window.IsNewMacro())
                    {
                        if ((TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MacroPage_Remind"))
                            && (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MacroPage_Remind", 0) == 0))
                        {
                            Go_to_macro_page_pop go_to_macro_page = new Go_to_macro_page_pop(btn.Tag.ToString());
                            go_to_macro_page.Owner = this;
                            go_to_macro_page.ShowDialog();
                        }
                        
                        this.funcSwitch.SelectedIndex = 1;

                        for (int i = 1; i < selectBox.Items.Count; ++i)
                        {
                            ComboBoxItem cbItem = (ComboBoxItem)selectBox.Items[i];

                            if (cbItem.Content.ToString() == g_window.GetNewName())
                            {
                                selectBox.SelectedIndex = i;
                            }
                        }
                    }
                    else
                    {
                        // For any other assignment, the macro selection is cleared and the prompt
                        // text is shown again.
                        selectBox.SelectedIndex = -1;
                        selectBox.Text = this.Select_macro;
                    }
                }
                else
                {
                    // A cancelled dialog clears the pending location.
                    tempLoc = System.String.Empty;
                }

                this.bg_mask_Rectangle.Visibility = Visibility.Hidden;

            }
            catch (Exception ex)
            { }
        }

        private void cancelWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shuts down the whole application, not only this window.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            { }
        }

        private void configurationWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                gamingConfiguration w2 = new gamingConfiguration();
                w2.Owner = this;
                this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                w2.ShowDialog();
                this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            { }
        }

        private void withdrawWindows(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            { }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Moving focus to returnMainB also ends any open rename edit through its LostFocus
                // handler. DragMove is used only while the left button is held down.
                returnMainB.Focus();
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            { }
        }

        private void returnMainB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Goes back to tab 0 and the main view, and makes the main view's profileName
                // selection match profileList before the names are reloaded.
                this.funcSwitch.SelectedIndex = 0;
                Button btnTemp = (Button)sender;
                btnTemp.Focus();
                this.mainUI.Visibility = System.Windows.Visibility.Visible;
                this.keyUI.Visibility = System.Windows.Visibility.Collapsed;

                profileName.SelectedItem = profileList.SelectedItem;

                this.reloadProfileName();
            }
            catch (Exception ex)
            { }
        }
        

        /// <summary>
        /// Records key presses as macro entries. The first press adds only a "down" entry. Every
        /// later press adds a "delay" entry, chosen by radioState, followed by its "down" entry.
        /// lastTime is used to time the gap between presses.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                {
                    return;
                }
                
                // Auto-repeat is ignored, so holding a key records a single press.
                if (e.IsRepeat)
                {
                    return;
                }

                // When KEY_LIMIT is reached, the click handler of whichever recording button is
                // visible is run, attention dialog 4 is shown, and the key is dropped.
                if (this.keycount >= KEY_LIMIT)
                {
                    if (this.recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (this.recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }

                    Attention_window attention_window = new Attention_window("", 4);
                    attention_window.Owner = this;
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    attention_window.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }

                // The first press has no earlier press to measure from, so it records no delay and
                // only starts the timer.
                if (first)
                {
                    first = false;
                    dataItem di = new dataItem();
                    // An Alt combination arrives as Key.System with the real key in SystemKey, so
                    // SystemKey is used whenever it is set. The code is stored as a hexadecimal
                    // virtual-key value, so Key.A (65) becomes "0x41".
                    if (e.SystemKey != Key.None)
                    {
                        di.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        di.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    di.setDeleteBTag(di);
                    di.ExecuteMethod += new EventHandler(ParentWPF_method);
                    this.listBoxView.Items.Add(di);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(di);

                    lastTime = Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    dataItem di = new dataItem();
                    // radioState 1 records the measured gap in milliseconds from
                    // Environment.TickCount, so presses at 1500 and 1820 give "320". radioState 2
                    // uses the fixed value parsed from delayTime as a UInt32, and text that does
                    // not parse gives 0. Any other state adds no delay entry.
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        di.setState("delay", (Environment.TickCount - lastTime).ToString(),
                            (Environment.TickCount - lastTime).ToString());
                        di.setDeleteBTag(di);
                        di.ExecuteMethod += new EventHandler(ParentWPF_method);
                        this.listBoxView.Items.Add(di);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(di);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        string temp = (uint.TryParse((string)delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                        di.setState("delay", temp, temp);
                        di.setDeleteBTag(di);
                        di.ExecuteMethod += new EventHandler(ParentWPF_method);
                        this.listBoxView.Items.Add(di);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(di);
                    }

                    dataItem di2 = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        di2.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        di2.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    di2.setDeleteBTag(di2);
                    di2.ExecuteMethod += new EventHandler(ParentWPF_method);
                    this.listBoxView.Items.Add(di2);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(di2);

                    // The timer restarts at every recorded press, so each delay measures only the
                    // gap since the previous key.
                    lastTime = Environment.TickCount;

                    // After the first press, only Alt presses are marked handled, so the window
                    // does not process them any further.
                    if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            { }
        }
    }
}
