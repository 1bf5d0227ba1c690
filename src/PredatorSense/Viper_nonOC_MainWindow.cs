/*
 * Runs the main window's profile and macro pages. Focusing a profile item loads its macro list
 * from the MacroKeyPool folder and publishes the profile name and path in
 * Application.Current.Properties. It then reads Main.xml for zone names, colours and backlight
 * states, sends those to the keyboard and relabels the key buttons from the KEY entries. Renaming
 * swaps in a temporary text-box item, focuses it from a worker thread, and on lost focus moves the
 * folder and rewrites Main.xml. Key presses on the macro page become down and delay entries in
 * listBoxView. Most handlers swallow every exception, so a failure ends that handler partway.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Threading;
using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using System.Windows.Media;

using System.IO;
using System.Xml;
using System.Runtime.Serialization.Json;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class Viper_nonOC_MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Runs when a profile list item gets focus; the item's Content is the profile name and its
        /// Tag is the profile folder path. The whole body sits in one catch-all, so every step
        /// after a failing one is skipped.
        /// </summary>
        private void selectedProfileItemFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ListBoxItem l = (ListBoxItem)sender;
                // Fills the macro combo box from this profile's MacroKeyPool folder before the
                // enable states below read its selection.
                loadMarco((String)l.Tag);
                //marco select focus

                if (l.Content.Equals(Default_content_name))
                {
                    // The default profile, matched by its display name, cannot be deleted.
                    deleteProfile.IsEnabled = false;
                }
                else
                {
                    deleteProfile.IsEnabled = true;
                }

                // Macro editing controls are enabled only while a macro is selected in selectBox.
                if (selectBox.SelectedIndex >= 0)
                {
                    selectBox.IsEnabled = true;

                    recording_start_Button.IsEnabled = true;
                    recording_stop_Button.IsEnabled = true;
                    insertKey.IsEnabled = true;
                    insertDelay.IsEnabled = true;

                    // Calling the fixed-delay handler again reapplies whatever state it gives the
                    // delay controls, since this branch does not set delayTime itself.
                    if ((Boolean)fixDelayR.IsChecked)
                    {
                        fixDelayR_Checked(null, null);
                    }
                    listBoxView.IsEnabled = true;
                    rename_macro_Button.IsEnabled = true;
                    delete_macro_Button.IsEnabled = true;
                }
                else if (selectBox.SelectedIndex < 0)
                {

                    // The combo stays usable whenever it has items, so a macro can still be
                    // picked; loadMarco adds the new-macro entry first, so it is empty only if
                    // that load failed early.
                    selectBox.IsEnabled = selectBox.Items.IsEmpty ? false : true;

                    recording_start_Button.IsEnabled = false;
                    recording_stop_Button.IsEnabled = false;
                    insertKey.IsEnabled = false;
                    insertDelay.IsEnabled = false;
                    delayTime.IsEnabled = false;
                    listBoxView.IsEnabled = false;
                    rename_macro_Button.IsEnabled = false;
                    delete_macro_Button.IsEnabled = false;
                }
                //macro select focus

                /*====Global talk parameter  start==== */
                Application.Current.Properties["currentProfileName"] = l.Content;
                // loadMain2Page, reWriteProfileName and profileItem_LostFocus read
                // currentProfilePath from here, so it must be set before they run.
                Application.Current.Properties["currentProfilePath"] = l.Tag;
				currentProfileInstance = l;

                pre_check_LightColor_note(l.Content.ToString()); // --2016/08/09

                // Main.xml holds the zone names on ROOT/red, purple and orange, the colours on
                // ROOT/LightColor and the zone flags light1 to light4 on ROOT/light; a missing
                // element casts to null and the first GetAttribute on it ends the handler.
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load((String)(l.Tag) + @"\Main.xml");

                XmlNode x_red = xDoc.SelectSingleNode(@"ROOT/red");
                XmlElement xe_red = (XmlElement)x_red;
                Application.Current.Properties["redName"] = xe_red.GetAttribute("name");

                XmlNode x_purple = xDoc.SelectSingleNode(@"ROOT/purple");
                XmlElement xe_purple = (XmlElement)x_purple;
                Application.Current.Properties["purpleName"] = xe_purple.GetAttribute("name");

                XmlNode x_orange = xDoc.SelectSingleNode(@"ROOT/orange");
                XmlElement xe_orange = (XmlElement)x_orange;
                Application.Current.Properties["orangeName"] = xe_orange.GetAttribute("name");

                XmlNode x_light_color = xDoc.SelectSingleNode(@"ROOT/LightColor");
                XmlElement xe_light_color = (XmlElement)x_light_color;
                select_profile_load_kb_color(xe_light_color); // --2016/08/12

                XmlNode x_light = xDoc.SelectSingleNode(@"ROOT/light");
                XmlElement xe_light = (XmlElement)x_light;
                // When the registry value KBBackLight_State under the local machine key checks as
                // 1, the zone boxes are enabled and follow the profile; otherwise they are
                // switched off and the profile's zone mask is sent straight to the keyboard.
                if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State", 0) == 1)
                {
                    KBBK_CheckBox_Enable_Setting(true);
                        
                    // Setting IsChecked to the value it already has raises no Checked or Unchecked
                    // event, so when the box matches the stored flag its handler is called
                    // directly to resend the zone state; when it differs, assigning IsChecked
                    // raises the event instead. Example: light1 is "1" and the box is already
                    // checked, so onOffA_Checked runs directly.
                    if(onOffA.IsChecked == ((xe_light.GetAttribute("light1").Equals("1"))?true:false)
                        && onOffA.IsChecked != null) {
                        if ((Boolean)onOffA.IsChecked)
                        {
                            onOffA_Checked(onOffA, null);
                        }
                        else
                        {
                            onOffA_Unchecked(onOffA, null);
                        }
                    }
                    else { onOffA.IsChecked = xe_light.GetAttribute("light1").Equals("1"); }

                    // Same rule for zone B using light2.
                    if(onOffB.IsChecked == ((xe_light.GetAttribute("light2").Equals("1"))?true:false)
                        && onOffB.IsChecked != null) {
                        if ((Boolean)onOffB.IsChecked)
                        {
                            onOffB_Checked(onOffB, null);
                        }
                        else
                        {
                            onOffB_Unchecked(onOffB, null);
                        }
                    }
                    else { onOffB.IsChecked = xe_light.GetAttribute("light2").Equals("1"); }

                    // Same rule for zone C using light3.
                    if(onOffC.IsChecked == ((xe_light.GetAttribute("light3").Equals("1"))?true:false)
                        && onOffC.IsChecked != null) {
                        if ((Boolean)onOffC.IsChecked)
                        {
                            onOffC_Checked(onOffC, null);
                        }
                        else
                        {
                            onOffC_Unchecked(onOffC, null);
                        }
                    }
                    else { onOffC.IsChecked = xe_light.GetAttribute("light3").Equals("1"); }

                    // Same rule for zone D using light4.
                    if (onOffD.IsChecked == ((xe_light.GetAttribute("light4").Equals("1")) ? true : false)
                        && onOffD.IsChecked != null)
                    {
                        if ((Boolean)onOffD.IsChecked)
                        {
                            onOffD_Checked(onOffD, null);
                        }
                        else
                        {
                            onOffD_Unchecked(onOffD, null);
                        }
                    }
                    else { onOffD.IsChecked = xe_light.GetAttribute("light4").Equals("1"); }
                }
                else
                {
                        // A checked box is unchecked, which raises its Unchecked event; an
                        // unchecked box has its Unchecked handler called directly, so each zone
                        // goes through its off handling either way.
                        if ((Boolean)onOffA.IsChecked)
                        {
                            onOffA.IsChecked = false;
                        }
                        else
                        {
                            onOffA_Unchecked(onOffD, null);
                        }
                        if ((Boolean)onOffB.IsChecked)
                        {
                            onOffB.IsChecked = false;
                        }
                        else
                        {
                            onOffB_Unchecked(onOffD, null);
                        }
                        if ((Boolean)onOffC.IsChecked)
                        {
                            onOffC.IsChecked = false;
                        }
                        else
                        {
                            onOffC_Unchecked(onOffD, null);
                        }
                        if ((Boolean)onOffD.IsChecked)
                        {
                            onOffD.IsChecked = false;
                        }
                        else
                        {
                            onOffD_Unchecked(onOffD, null);
                        }
                    // The boxes are disabled only after they have been switched off, so they stay
                    // off while the backlight setting is off.
                    KBBK_CheckBox_Enable_Setting(false);

                    // The mask is built from the stored flags, not from the boxes just cleared:
                    // light1 to light4 set bits 0 to 3, the mask moves up 40 bits and 8 is ORed
                    // in. Example: light1 and light3 are "1", so config is 5, then 5 << 40, then
                    // (5 << 40) | 8.
                    UInt64 config = 0;
                    for (int i = 1; i <= 4; i++)
                    {
                        String config_name = "light" + i.ToString();
                        config |= (xe_light.GetAttribute(config_name).Equals("1") ? ((UInt64)1 << (i - 1)) : 0);
                    }
                    config = config << 40;
                    config |= 8;
                    setKBBL(config);
                }
                /*====Global talk parameter  end==== */

                UpdateMainGroup(groupIndex);
                // Relabels the key buttons from Main.xml's KEY entries, which depends on
                // currentProfilePath having been set above.
                loadMain2Page();
                setRegeditKey();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Only when the RGB keyboard is supported, reads current_color1 to current_color4 as HTML
        /// colour strings and sends one packed value per zone. It then shows that colour on the
        /// zone's button and keeps it in KB_Color_Line_A to D.
        /// </summary>
        private void select_profile_load_kb_color(XmlElement xml_element)
        {
            if (rgb_keyboard_support)
            {
                for (int i = 1; i <= 4; i++)
                {
                    String color_string = "current_color" + i.ToString();
                    // ColorTranslator.FromHtml throws on a string it cannot parse; the exception
                    // reaches the caller's catch-all and stops the rest of the profile load.
                    System.Drawing.Color setting_color = ColorTranslator.FromHtml(xml_element.GetAttribute(color_string));

                    UInt64 red = Convert.ToUInt64(setting_color.R);
                    UInt64 green = Convert.ToUInt64(setting_color.G);
                    UInt64 blue = Convert.ToUInt64(setting_color.B);

                    // The zone bit goes in the low byte and red, green and blue in the next three
                    // bytes. Example: zone 2 with #FF8000 gives 0x2 | 0xFF00 | 0x800000 =
                    // 0x80FF02.
                    UInt64 config = 0;
                    config = (UInt64)((UInt64)1 << (i - 1));
                    config |= red << 8;
                    config |= green << 16;
                    config |= blue << 24;
                    setKeyboardColor(config);

                    // The components came from bytes, so Convert.ToByte cannot overflow here.
                    System.Windows.Media.Color color_for_set = System.Windows.Media.Color.FromRgb(Convert.ToByte(red), Convert.ToByte(green), Convert.ToByte(blue));
                    if (i == 1)
                    {
                        onOffA_Color_Button.Background = new SolidColorBrush(color_for_set);
                        KB_Color_Line_A = color_for_set;
                    }
                    else if (i == 2)
                    {
                        onOffB_Color_Button.Background = new SolidColorBrush(color_for_set);
                        KB_Color_Line_B = color_for_set;
                    }
                    else if (i == 3)
                    {
                        onOffC_Color_Button.Background = new SolidColorBrush(color_for_set);
                        KB_Color_Line_C = color_for_set;
                    }
                    else if (i == 4)
                    {
                        onOffD_Color_Button.Background = new SolidColorBrush(color_for_set);
                        KB_Color_Line_D = color_for_set;
                    }
                }
            }
        }

        /// <summary>
        /// Starts an in-place rename: the clicked item is hidden, and a text-box template item
        /// holding the original item in its Tag is inserted at the same index.
        /// profileItem_LostFocus later commits or undoes the rename.
        /// </summary>
        private void reNameProfile(object sender, RoutedEventArgs e)
        {
            try
            {
                // While a new profile is being created, the new-profile button stays disabled
                // until ListBoxItemDelayFocus re-enables it and clears new_profile_click.
                if (new_profile_click) {
                    newProfile.IsEnabled = false;
                }

                ListBoxItem l = (ListBoxItem)sender;


                // The default profile cannot be renamed.
                if (l.Content.Equals(Default_content_name)) { return; }
                // Stays false until profileItem_LostFocus sets it back to true.
                profileList_select_nolock = false;

                g_listboxitem_temp = l;

                int index = profileList.Items.IndexOf(l);
                profileList.SelectedIndex = index;
                l.Visibility = Visibility.Collapsed;
                ListBoxItem reProfile = new ListBoxItem();
                reProfile.ContentTemplate = (DataTemplate)this.Resources["ListBoxItemTemplateTextbox"];
                reProfile.Content = l.Content.ToString();
                reProfile.Foreground = System.Windows.Media.Brushes.White;
                reProfile.Tag = l;

                // tempRemoveItem is the only record of the temporary item, and
                // profileItem_LostFocus removes it on every outcome.
                tempRemoveItem = reProfile;

                profileList.Items.Insert(index, reProfile);

                // Focus is moved from a separate thread after a short wait, so the inserted item
                // has had time to get its template before its text box is looked up.
                System.Threading.Thread g_listboxitem_delay_focus = new System.Threading.Thread(ListBoxItemDelayFocus);
                g_listboxitem_delay_focus.Start(reProfile);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Runs on the worker thread that reNameProfile starts, with the temporary item as data.
        /// After 100 ms it marshals to the UI thread, finds the editName text box in the item's
        /// template, attaches the commit, focus and file-name character handlers, and focuses the
        /// box.
        /// </summary>
        private void ListBoxItemDelayFocus(object data)
        {
            try
            {
                System.Threading.Thread.Sleep(100);
                ListBoxItem listbox = (ListBoxItem)data;
                // On the worker thread CheckAccess is false, so the else branch is the one taken
                // from reNameProfile; the first branch only focuses the item and attaches nothing.
                if (this.Dispatcher.CheckAccess())
                {
                    listbox.Focus();
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        listbox.Focus();
                        ContentPresenter contentPresenter = FindVisualChildForListbox<ContentPresenter>(listbox);
                        // editName is looked up inside the item's ContentPresenter, which
                        // FindVisualChildForListbox finds depth-first.
                        TextBox tb = (TextBox)listbox.ContentTemplate.FindName("editName", contentPresenter);
                        tb.LostFocus += profileItem_LostFocus;
                        tb.GotFocus += profileItem_GotFocus;
                        tb.KeyDown += testBox_KeyDown;
                        // Composition start and update events are checked as well, so characters
                        // typed through an input method are filtered like direct text.
                        TextCompositionManager.AddPreviewTextInputStartHandler(tb, PreviewTextInput_CheckInvalidCharacters);
                        TextCompositionManager.AddPreviewTextInputUpdateHandler(tb, PreviewTextInput_CheckInvalidCharacters);
                        tb.TextChanged += TextChanged_CheckInvalidCharacters;
                        tb.Focus();
                    }));
                }
                // Re-enables the new-profile button that reNameProfile disabled, whichever branch
                // ran.
                this.Dispatcher.Invoke(new Action(() => { if (new_profile_click) { newProfile.IsEnabled = true; new_profile_click = false; } } ));
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Cancels an input whose text or composition text is exactly one character listed by
        /// Path.GetInvalidFileNameChars, because the name becomes a folder name. Input of more than
        /// one character is not matched here and is cleaned by TextChanged_CheckInvalidCharacters.
        /// </summary>
        private void PreviewTextInput_CheckInvalidCharacters(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (e.TextComposition.CompositionText.Length > 0 || e.Text.Length > 0)
                {
                    foreach (char invalidChar in System.IO.Path.GetInvalidFileNameChars())
                    {
                        if (invalidChar.ToString() == e.Text || invalidChar.ToString() == e.TextComposition.CompositionText)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    e.Handled = false;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Strips every invalid file-name character from the whole text after any change, which
        /// also catches pasted text. Example: "a/b" becomes "ab".
        /// </summary>
        private void TextChanged_CheckInvalidCharacters(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            var text = tb.Text;
            if (tb.Text.Length > 0)
            {
                foreach (char invalidChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    text = text.Replace(invalidChar.ToString(), "");
                }
            }
            // Assigning Text raises TextChanged again; the second pass finds nothing to strip, so
            // the comparison ends the repeat.
            if (text != tb.Text)
            {
                tb.Text = text;
            }
        }

        /// <summary>
        /// Commits or cancels a rename when the temporary text box loses focus; tb.Tag holds the
        /// original profile item. A blank name restores the original item. A name whose folder
        /// already exists under mainDir either restores the item (same name) or shows an error and
        /// reopens the rename. Any other name moves the folder and updates Main.xml.
        /// </summary>
        private void profileItem_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                profileList_select_nolock = true;
                TextBox tb = (TextBox)sender;
				ListBoxItem parentListbox = (ListBoxItem)tb.Tag;
                // A name that is empty after trimming cancels the rename.
                tb.Text = tb.Text.Trim(all_whitespaces);
				if (tb.Text.Trim() == "")
                {
                    profileList.Items.Remove(tempRemoveItem);
					parentListbox.Visibility = Visibility.Visible;
				}
                else if (Directory.Exists(mainDir + tb.Text))
                {
                    // A different name that already has a folder is refused with the attention
                    // dialog; an unchanged name just closes the editor.
                    if (parentListbox.Content.ToString() != tb.Text.ToString())
                    {
                        bg_mask_Rectangle.Visibility = Visibility.Visible;
                        Failed_Attention failed_Attention = new Failed_Attention(2);
                        failed_Attention.Owner = this;
                        failed_Attention.ShowDialog();
                        bg_mask_Rectangle.Visibility = Visibility.Hidden;
                        profileList.Items.Remove(tempRemoveItem);
                        parentListbox.Visibility = Visibility.Visible;
                        // reNameProfile hides the item again and inserts a new text box, so the
                        // user stays in rename until a free or blank name is entered.
                        reNameProfile(parentListbox, null);
                    }
                    else
                    {
                        profileList.Items.Remove(tempRemoveItem);
                        parentListbox.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // The old name is kept so that macro paths inside Main.xml can be rewritten
                    // below.
                    String exProfileName = parentListbox.Content.ToString();
                    Object exProfilePath = parentListbox.Tag;

                    // Content, Tag and selectBox.Tag take the new name before the folder is moved,
                    // and reWriteProfileName then sets currentProfilePath to this new Tag.
                    parentListbox.Content = tb.Text;
                    parentListbox.Tag = mainDir + tb.Text;
                    selectBox.Tag = parentListbox.Tag + @"\MacroKeyPool\";


                    profileList.Items.Remove(tempRemoveItem);
                    parentListbox.Visibility = Visibility.Visible;


                    // Must run before Main.xml is loaded, because it sets currentProfilePath to
                    // the moved folder.
                    reWriteProfileName(parentListbox, mainDir + parentListbox.Content);
                    if (!Directory.Exists((String)parentListbox.Tag))
                    {
                        // The folder could not be moved, so the item keeps its old name and path.
                        parentListbox.Content = exProfileName;
                        parentListbox.Tag = exProfilePath;
                        selectBox.Tag = exProfilePath + @"\MacroKeyPool\";
                        return;
                    }
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");

                    XmlNode xList = xDoc.SelectSingleNode(@"ROOT");
                    XmlElement xe = (XmlElement)xList;
                    XmlAttribute attr = xe.GetAttributeNode("name");
                    attr.Value = (String)(parentListbox.Content);

                    XmlNodeList xNodeList = xDoc.SelectNodes("//KEY");
                    foreach (XmlNode xNode in xNodeList)
                    {
                        xe = (XmlElement)xNode;
                        // Only KEY entries whose type equals the localised macro tab label have
                        // their path rewritten, with the old profile folder segment before
                        // MacroKeyPool replaced. Example: renaming Game to Work turns ...\Game\MacroKeyPool\m1
                        // into ...\Work\MacroKeyPool\m1.
                        if (xe.GetAttribute("type").Equals(Startup.langRd["KUI_TAB_MACRO"].ToString()))
                        {
                            XmlAttribute path_attr = xe.GetAttributeNode("path");
                            String path_value = path_attr.Value;
                            path_value = path_value.Replace(@"\" + exProfileName + @"\MacroKeyPool\", @"\" + tb.Text + @"\MacroKeyPool\");
                            xe.SetAttribute("path", path_value);
                        }
                    }

                    xDoc.Save(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");
                    // Refreshes the window's profile names after the file is saved.
                    reloadProfileName();
					// Turning IsSelected off and on raises selection again for the renamed item.
					parentListbox.IsSelected = false;
					parentListbox.IsSelected = true;
				}
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Selects the whole name and gives the box keyboard focus whenever it gains focus, so
        /// typing replaces the old name.
        /// </summary>
        private void profileItem_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                tb.SelectAll();
                Keyboard.Focus(tb);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reads every KEY element of the current profile's Main.xml and passes name,
        /// userDefineName, type and data to setLabel to relabel the key buttons.
        /// </summary>
        public void loadMain2Page()
        {
            try
            {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(Application.Current.Properties["currentProfilePath"] + @"\Main.xml");

            XmlNodeList xList = xDoc.SelectNodes("//KEY");

            foreach (XmlNode xNode in xList)
            {
                XmlElement xe = (XmlElement)xNode;

                // GetAttribute returns an empty string for a missing attribute, so a key with an
                // empty type and one with no type attribute both get the Click_edit_info text with
                // empty type and data.
                if (xe.GetAttribute("type") == "")
                {
                    setLabel(xe.GetAttribute("name"), Click_edit_info, "", "");
                }
                else
                {
                    setLabel(xe.GetAttribute("name"), xe.GetAttribute("userDefineName"), xe.GetAttribute("type"), xe.GetAttribute("data"));
                }

            }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Rebuilds selectBox for a profile folder path: first an item for creating a new macro,
        /// then one item per file in MacroKeyPool, named without its extension. Macro items
        /// therefore start at index 1, which popAssignmentWindow relies on when it searches from 1.
        /// </summary>
        private void loadMarco(String path)
        {
            try
            {
            selectBox.Items.Clear();
			selectBox.Text = Select_macro;
            ComboBoxItem cbbi = new ComboBoxItem();
            cbbi.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"].ToString();
            cbbi.HorizontalContentAlignment = HorizontalAlignment.Center;
            selectBox.Items.Add(cbbi);

            // selectBox.Tag keeps the pool folder with a trailing backslash; the assignment window
            // is given this value, and the rename code updates it.
            String path1 = path + @"\MacroKeyPool\";
            //根目錄position
            selectBox.Tag = path1;

            DirectoryInfo TheFolder = new DirectoryInfo(path1);
            // GetFiles throws when the folder does not exist, which leaves only the new-macro
            // item; files come in whatever order the file system returns them.
            System.IO.FileInfo[] fileInfo = TheFolder.GetFiles();

            foreach (System.IO.FileInfo NextFile in fileInfo)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Focusable = true;
                item.Content = System.IO.Path.GetFileNameWithoutExtension(NextFile.FullName);
                selectBox.Items.Add(item);
            }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Searches the visual tree depth-first for the first descendant of type childItem, testing
        /// each child before its subtree; returns null when none is found or the walk throws.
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
            catch (Exception)
            { return null; }
        }

        private void testBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
            TextBox currentTextBox = new TextBox();
            currentTextBox.SelectAll();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Enter briefly makes profileList focusable and focuses it, which takes focus from the
        /// rename box and so commits the name through profileItem_LostFocus.
        /// </summary>
        private void testBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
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
            catch (Exception)
            { }
        }

        /// <summary>
        /// Moves the current profile folder to newName, then stores reItem.Tag as
        /// currentProfilePath; the caller sets that Tag to the same new path first. If Move throws,
        /// currentProfilePath is left unchanged.
        /// </summary>
        private void reWriteProfileName(ListBoxItem reItem, String newName)
        {
            try
            {
            Directory.Move(((String)Application.Current.Properties["currentProfilePath"]), newName);	Application.Current.Properties["currentProfilePath"] = reItem.Tag;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Called through the assignment window's ExecuteMethod event. The chosen location comes
        /// from the dataflow in Application.Current.Properties["sendData"]; its label is set and it
        /// is passed to overWriteObject2Main, then every label is reloaded from Main.xml and
        /// setRegeditKey runs.
        /// </summary>
        protected void assignmentDatasend_method(object sender, EventArgs e)
        {
            try
            {
                dataflow df = (dataflow)Application.Current.Properties["sendData"];

                String sendLoc = (String)df.getloc();

                setLabel(sendLoc);

                overWriteObject2Main(sendLoc);

                loadMain2Page();
                /*====創新 start====*/
                setRegeditKey();
                /*====創新 end====*/
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Raised by a recorded entry's ExecuteMethod. When deleteFunc is false, insertTimeFunc
        /// first gets the entry's old value. The entry is then removed from listBoxView by its tag.
        /// A deletion also shows the saving overlay and starts SubSaveThread, and every path starts
        /// SubWriteThread.
        /// </summary>
        protected void ParentWPF_method(object sender, EventArgs e)
        {
            try
            {
                dataItem m_sender = (dataItem)sender;
                //this is delayItem
                if (!m_sender.deleteFunc)
                {

                    insertTimeFunc(m_sender.oldValue);

                }
                listBoxView.Items.Remove(m_sender.getTag());

                if (m_sender.deleteFunc)
                {
                    //甚麼都可刪
                    recording_save_Rectangle.Visibility = Visibility.Visible;

                    // SubSaveThread and SubWriteThread each run on their own thread and are never
                    // joined, so this code does not fix their order.
                    Thread t = new Thread(new ThreadStart(SubSaveThread));
                    t.Start();

                }

                Thread t1 = new Thread(new ThreadStart(SubWriteThread));
                t1.Start();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same as ParentWPF_method except that it never shows the saving overlay or starts
        /// SubSaveThread, only SubWriteThread.
        /// </summary>
        protected void ParentWPF_Time_method(object sender, EventArgs e)
        {
            try
            {

                dataItem m_sender = (dataItem)sender;
                //this is delayItem
                if (!m_sender.deleteFunc)
                {

                    insertTimeFunc(m_sender.oldValue);

                }
                listBoxView.Items.Remove(m_sender.getTag());

                Thread t1 = new Thread(new ThreadStart(SubWriteThread));
                t1.Start();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Turns recording back on, re-enables both recording buttons, shows the saving overlay and
        /// starts the save and write threads.
        /// </summary>
        protected void callback_rewriteXML(object sender, EventArgs e)
        {
            try
            {
            record_onoff(true);
            recording_start_Button.IsEnabled = true;
            recording_stop_Button.IsEnabled = true;
            recording_save_Rectangle.Visibility = Visibility.Visible;

            Thread t = new Thread(new ThreadStart(SubSaveThread));
            t.Start();

            Thread t1 = new Thread(new ThreadStart(SubWriteThread));
            t1.Start();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Opens the key assignment dialog for the clicked key button. The location prefix is the
        /// Name of whichever of r, o or p is visible, with later checks winning, followed by the
        /// button's Tag. Example: with only p visible and a Tag of "5", tempLoc is p's Name
        /// followed by "5"; with none visible it is just "5".
        /// </summary>
        private void popAssignmentWindow(object sender, RoutedEventArgs e)
        {
            try
            {
            Button ck = (Button)sender;

            String path = null;

            if (r.IsVisible)
            {
                path = r.Name;
            }
            if (o.IsVisible)
            {
                path = o.Name;
            }
            if (p.IsVisible)
            {
                path = p.Name;
            }

            tempLoc = path + ck.Tag;

            g_window = new Viper_AssignmentWindow(tempLoc, path, ck.Tag.ToString() , selectBox.Tag.ToString());
            g_window.Owner = this;

            // Assignments made in the dialog come back through ExecuteMethod into
            // assignmentDatasend_method.
            g_window.ExecuteMethod += assignmentDatasend_method;

            bg_mask_Rectangle.Visibility = Visibility.Visible;
            if (g_window.ShowDialog() == true)
            {
                // After a new macro is created, a reminder is shown only when
                // Setting_MacroPage_Remind exists and checks as 0. The macro page is then opened,
                // and the new macro is selected by name from index 1, skipping the new-macro item;
                // the last match wins.
                if (g_window.IsNewMacro())
                {
                    if((TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MacroPage_Remind")
                        && TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MacroPage_Remind", 0) == 0)) {
                        Go_to_macro_page_pop go_to_Macro_Page_Pop = new Go_to_macro_page_pop(ck.Tag.ToString());
                        go_to_Macro_Page_Pop.Owner = this;
                        go_to_Macro_Page_Pop.ShowDialog();
                    }

                    funcSwitch.SelectedIndex = 1;

                    for (int i = 1;i<selectBox.Items.Count;i++) {
                        ComboBoxItem cbi = (ComboBoxItem)selectBox.Items[i];
                        if(cbi.Content.ToString() == g_window.GetNewName()) {
                            selectBox.SelectedIndex = i;
                        }
                    }
                }
                else
                {
					// Otherwise any macro selection is cleared and the placeholder text is
					// restored.
					selectBox.SelectedIndex = -1;
					selectBox.Text = Select_macro;
                }
            }
            else {
                // A cancelled dialog clears tempLoc so no stale location remains.
                tempLoc = String.Empty;
            }


            bg_mask_Rectangle.Visibility = Visibility.Hidden;
            }
            catch (Exception)
            { }
        }

        private void cancelWindow(object sender, RoutedEventArgs e)
        {
            //Window Close
            try
            {
                // The close button shuts down the whole application, not just this window.
                Application.Current.Shutdown();
            }
            catch (Exception)
            { }
        }

        private void configurationWindow(object sender, RoutedEventArgs e)
        {
            try
            {

            gamingConfiguration_Viper GcWindow = new gamingConfiguration_Viper();
            GcWindow.Owner = this;
            // bg_mask_Rectangle is shown around each modal dialog opened from this window and
            // hidden once the dialog closes.
            bg_mask_Rectangle.Visibility = Visibility.Visible;
            GcWindow.ShowDialog();
            bg_mask_Rectangle.Visibility = Visibility.Hidden;
            }
            catch (Exception)
            { }
        }

        private void withdrawWindows(object sender, RoutedEventArgs e)
        {
            try
            {
            WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception)
            { }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
            // Moving focus to returnMainB first takes it away from any open rename box, so a click
            // elsewhere in the window commits the rename; a left press then drags the window.
            returnMainB.Focus();
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                //Window Move
                this.DragMove();
            }
            }
            catch (Exception)
            { }
        }

        private void returnMainB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            // Returns from the key page to the main page, selects on profileName the item selected
            // in profileList, and refreshes the names.
            funcSwitch.SelectedIndex = 0;

            Button click2 = (Button)sender;

            click2.Focus();
            mainUI.Visibility = Visibility.Visible;
            keyUI.Visibility = Visibility.Hidden;

            profileName.SelectedItem = profileList.SelectedItem;

            reloadProfileName();
            }
            catch (Exception)
            { }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
            // Records key presses into listBoxView. Excluded keys and auto-repeats are ignored. At
            // KEY_LIMIT the visible recording button's click handler runs and a warning is shown
            // instead of recording. The first press adds only a down entry; each later press adds
            // a delay entry and then a down entry.
            if(exclude_keyinput(e.Key))//keyUI_view keyboard blacklist
            {
                return;
            }

            if (e.IsRepeat)
            {
                return;
            }

            if (keycount >= KEY_LIMIT) { //0612
                if (recording_start_Button.Visibility == Visibility.Visible) {
                    recording_start_Button_Click(null, null);
                }
                else if (recording_stop_Button.Visibility == Visibility.Visible) {
                    recording_stop_Button_Click(null, null);
                }
                Attention_window over = new Attention_window("", 4); //0612
                over.Owner = this;
                bg_mask_Rectangle.Visibility = Visibility.Visible;
                over.ShowDialog();
                bg_mask_Rectangle.Visibility = Visibility.Hidden;

                return;
            }

            // The first press has no earlier key to measure a delay from, so it only starts the
            // clock.
            if (first)
            {
                first = false;
                dataItem downItem = new dataItem();
                // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so
                // SystemKey is used when it is set. The virtual-key code is written in lowercase
                // hex with a 0x prefix; example: the A key is 65, recorded as "0x41".
                if (e.SystemKey != Key.None)
                {
                    downItem.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                }
                else
                {
                    downItem.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                }
                downItem.setDeleteBTag(downItem);
                downItem.ExecuteMethod += ParentWPF_method;
                listBoxView.Items.Add(downItem);
                listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                listBoxView.ScrollIntoView(downItem);

                // Environment.TickCount counts milliseconds, so measured delays are milliseconds
                // since this press.
                lastTime = Environment.TickCount;
                e.Handled = true;

                return;
            }

            dataItem _delayItem = new dataItem();

            if ((int)Application.Current.Properties["radioState"] == 1)
            {
                // radioState 1 records the measured gap since the previous press. Example:
                // lastTime 10000 and TickCount 10250 give a delay entry of 250.
                _delayItem.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                _delayItem.setDeleteBTag(_delayItem);
                _delayItem.ExecuteMethod += ParentWPF_method;
                listBoxView.Items.Add(_delayItem);
                listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                listBoxView.ScrollIntoView(_delayItem);
            }
            else if ((int)Application.Current.Properties["radioState"] == 2)
            {
                // radioState 2 uses the fixed value in delayTime; text that is not a non-negative
                // whole number gives 0. Example: "0100" is stored as "100". Any other radioState
                // adds no delay entry.
                String _delayTimeValue = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                _delayItem.setState("delay", _delayTimeValue, _delayTimeValue);
                _delayItem.setDeleteBTag(_delayItem);
                _delayItem.ExecuteMethod += ParentWPF_method;
                listBoxView.Items.Add(_delayItem);
                listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                listBoxView.ScrollIntoView(_delayItem);
            }

            /*===Down/Up=== */
            dataItem downItem2 = new dataItem();
            if (e.SystemKey != Key.None)
            {
                downItem2.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
            }
            else
            {
                downItem2.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
            }
            downItem2.setDeleteBTag(downItem2);
            downItem2.ExecuteMethod += ParentWPF_method;
            listBoxView.Items.Add(downItem2);
            listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
            listBoxView.ScrollIntoView(downItem2);

            // Reset after every recorded press so the next measured delay starts from here.
            lastTime = Environment.TickCount;

            // Only Alt presses after the first are marked handled here; all other keys continue
            // routing.
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt) { e.Handled = true; }
            }
            catch (Exception)
            { }
        }
    }
}
