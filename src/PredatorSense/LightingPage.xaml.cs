/*
 * Drives a WPF page that edits lighting for three zones, indexed 0 to 2, whose controls are found
 * by name through the suffixes in TabitemName. The active profile is named in the registry and is
 * a folder under CommonFunction.lighting_profile_path. Most handlers reload that profile through
 * LightingProfileXML, update the zone's controls, save the change through its static setters, and
 * then pack the state into 64-bit words for WMIFunction. Until the first Loaded pass ends,
 * initial_lighting_flag keeps those hardware calls from being made. The is_drag and
 * is_EffectsSelected flags keep speed-slider events from resending values the code set itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TsDotNetLib;

namespace PredatorSense
{
	public partial class LightingPage : System.Windows.Controls.UserControl
	{
        /// <summary>
        /// A registry value under this key, named after the assembly, decides whether the
        /// constructor creates a log file at all.
        /// </summary>
        private const string LOG_REGISTRY_PATH = @"SOFTWARE\OEM\PredatorSense\Log"; 
        private const string FEATURE_REGISTRY_PATH = @"SOFTWARE\OEM\Metadata\PredatorSense Features";
        /// <summary>
        /// Stays null when the log switch value is absent; every Log.LogWrite call below passes it
        /// as it is.
        /// </summary>
        private Log _log;
        /// <summary>
        /// Per-zone multi-colour flags: Color_RadioButton_Checked sets one when that zone's rainbow
        /// button is picked, and clears it on any plain colour. LightingEffect_ChangeStatus reads
        /// the flag to choose the type argument of 1 or 0.
        /// </summary>
        public static bool various_color_FrontFace = false;
        public static bool various_color_LeftSideFace = false;
        public static bool various_color_Motherboard = false;
        /// <summary>
        /// Entry j of each table matches button "lighting_basic_RadioButton" + (j + 1) + suffix.
        /// CheckDuplicate compares colour strings exactly, case included, so "#ff0000" would not
        /// match "#FF0000". The ninth entry pairs with the rainbow button and is never a hex
        /// colour.
        /// </summary>
        private string[] basic_color_table_FrontFace = { "#00FFF0", "#FF0000", "#FFA000", "#FFFF00", "#00FF00", "#001EFF", "#FF00FF", "#8800FF", "RAINBOW" };
        private string[] basic_color_table_LeftSideFace = { "#00FFF0", "#FF0000", "#FFA000", "#FFFF00", "#00FF00", "#001EFF", "#FF00FF", "#8800FF", "RAINBOW" };
        private string[] basic_color_table_Motherboard = { "#00FFF0", "#FF0000", "#FFA000", "#FFFF00", "#00FF00", "#001EFF", "#FF00FF", "#8800FF", "RAINBOW" };
        /// <summary>
        /// Nine recently used "#RRGGBB" strings, newest first, kept in step with registry values
        /// recent_color1 to recent_color9. Slot i drives "lighting_recent_RadioButton" + (i + 1) on
        /// every zone. An empty or null slot leaves its button disabled.
        /// </summary>
        private string[] g_recent_color = { "", "", "", "", "", "", "", "", "" };
        /// <summary>
        /// The array position is the zone index used by every method; for example, index 1 builds
        /// names such as "Lighting_LeftSideFace_Checkbox".
        /// </summary>
        private string[] TabitemName = { "_FrontFace", "_LeftSideFace", "_Motherboard" };
        /// <summary>
        /// The profile folder name, appended directly to CommonFunction.lighting_profile_path
        /// whenever a profile is opened or saved.
        /// </summary>
        public string current_lighting_profile = "";
        /// <summary>
        /// True only from construction until the end of the first UserControl_Loaded. While it is
        /// set, ChangeStatus, ChangeColor and Rainbow update the visuals but return before calling
        /// the Set_WMI helpers.
        /// </summary>
        public bool initial_lighting_flag = true;
        /// <summary>
        /// Set while a speed slider thumb is dragged, so the ValueChanged handler ignores
        /// intermediate values and only DragCompleted saves and sends the final one.
        /// </summary>
        public bool is_drag;
        public bool is_nochangevalue;
        /// <summary>
        /// Static reference used for the dialog mask, dialog owner and home-page profile combo box.
        /// It must be assigned before this page loads or any handler that touches it runs.
        /// </summary>
        public static MainWindow_PO3 MainWindow;
        /// <summary>
        /// One-shot flag set just before code moves a speed slider itself. Either
        /// Lighting_ScrollBar_ValueChanged or the equal-value check in LightingEffect_ChangeStatus
        /// clears it, so exactly one programmatic value change is not treated as a user edit. A
        /// single flag is shared by all three zones.
        /// </summary>
        public bool is_EffectsSelected;

        public LightingPage()
		{
			this.InitializeComponent();
            if (Startup._TTFont == true)
            {
                // Uses the font embedded in the application package under ./Font when Startup
                // reports that it is available.
                this.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#Predator");
            }
            // Replaces this control's resource dictionary with the shared one; later lookups such
            // as "ComboBoxItemStyle" and the rainbow storyboards rely on it.
            this.Resources = Startup.styled;
            // Takes the text before the first comma of the assembly's full name, which is its
            // simple name. It serves both as the registry value to look for and as part of the log
            // file name.
            string App_Name = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
            if (Registry.ValueExistsLM(LOG_REGISTRY_PATH, App_Name))
            {
                // The log file sits under the PROGRAMDATA folder and is named from the current
                // user name and the assembly name, so each user gets a separate log.
                _log = new Log(System.Environment.GetEnvironmentVariable("PROGRAMDATA") + @"\OEM\PredatorSense\Log\" + System.Environment.UserName + "_" + App_Name + ".log", App_Name);
            }
            // Falls back to "Default" when no profile has been stored yet; load_lighting_profile
            // rereads the same value later, so the two must agree.
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "LightingProfile") == true)
            {
                this.current_lighting_profile = Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "LightingProfile");
            }
            else
            {
                this.current_lighting_profile = "Default";
            }
            // Profile loading waits for Loaded because it looks controls up with FindName, which
            // needs the named elements of the XAML tree.
            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
        }

        /// <summary>
        /// Runs the first-time setup in a fixed order: add the optional effect item, load the
        /// profile and fill the profile list, then apply tab visibility from the INI data. Clearing
        /// initial_lighting_flag last means nothing set up here is sent to the hardware.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Add the CPU temperature effect when the feature is enabled
            if (Registry.ValueExistsLM(FEATURE_REGISTRY_PATH, "CPU_Temp_Enable") == true && Registry.CheckLM(FEATURE_REGISTRY_PATH, "CPU_Temp_Enable", 0) == 1)
            {
                // Tag 7 is the effect code this item stands for. LightingEffect_ChangeStatus
                // selects combo items by matching Tag to the profile's effect code and treats 7
                // specially for the front zone.
                ComboBoxItem item = new ComboBoxItem
                {
                    Content = Startup.langRd["MUI_CPU_temp"].ToString(),
                    Width = 245.0,
                    Style = (Style)this.Resources["ComboBoxItemStyle"],
                    Tag = 7,
                    Background = new SolidColorBrush(CommonFunction.ColorFromString("#DADADA")),
                    BorderThickness = new Thickness(0.0, 0.0, 0.0, 2.0),
                    BorderBrush = new SolidColorBrush(CommonFunction.ColorFromString("#999999")),
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left
                };
                // The item is added only to the front-zone combo box, so only that zone can show
                // the extra choice.
                FrontFace_LightingEffect_ComboBox.Items.Add(item);
            }

            // Load lighting profile
            load_lighting_profile(initial_profile_combobox: true);

            // Read lighting support capabilities from INI
            try
            {
                // Each key in the LightingSupport section names a tab: key K controls the TabItem
                // called K + "_LightingItem".
                System.Collections.Specialized.NameValueCollection collection = new System.Collections.Specialized.NameValueCollection();
                ParseiniClass.ReadSectionValues("LightingSupport", collection);
                bool activated = true;
                // The tab to select is set from i, the key's position in the collection, so the
                // section's key order has to match the tab order. A key without a matching TabItem
                // is skipped.
                for (int i = 0; i < collection.Count; i++)
                {
                    string key = collection.AllKeys[i].ToString();
                    TabItem tabItem = (TabItem)FindName(key + "_LightingItem");
                    // A value that is not a number makes Convert.ToInt32 throw; the catch below
                    // then logs once, and the remaining keys are not processed.
                    int value = Convert.ToInt32(collection[i]);
                    if (tabItem != null)
                    {
                        if (value == 1)
                        {
                            tabItem.Visibility = System.Windows.Visibility.Visible;
                            // Only the first key with value 1 picks the selected tab; values other
                            // than 0 or 1 leave that tab's visibility as it is.
                            if (activated)
                            {
                                lighting_TabControl.SelectedIndex = i;
                                activated = false;
                            }
                        }
                        else if (value == 0)
                        {
                            tabItem.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch
            {
                Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "Load lighting ini to fail");
            }
            // From here on, lighting changes are sent to the hardware as well as shown.
            initial_lighting_flag = false;
        }

        /// <summary>
        /// Keeps the home-page combo box on the same index. Index 0 is always the "+ New Profile"
        /// entry that initial_lighting_profile_combobox puts first.
        /// </summary>
        private void lighting_profile_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox comboBox = sender as ComboBox;
                MainWindow.home_lighting_profile_ComboBox.SelectedIndex = comboBox.SelectedIndex;
                if (comboBox.SelectedIndex == 0)
                {
                    // New profile selected
                    string profileName = string.Empty;
                    // Returns false only when the name typed in the dialog matches an existing
                    // folder; profileName then holds that name, and the page switches to it and
                    // rebuilds both lists.
                    bool result = select_new_profile_lighting(ref profileName);
                    if (!result)
                    {
                        current_lighting_profile = profileName;
                        lighting_profile_ComboBox_SelectionChanged_Action(profileName, initial_profile_combobox: true);
                    }
                }
                else
                {
                    // ComboBoxItem derives from ListBoxItem, so this cast reads the profile name
                    // that initial_lighting_profile_combobox placed in Content. The list is not
                    // rebuilt here, because the entry is already in it.
                    ListBoxItem selectedItem = (ListBoxItem)comboBox.SelectedItem;
                    current_lighting_profile = selectedItem.Content.ToString();
                    lighting_profile_ComboBox_SelectionChanged_Action(selectedItem.Content.ToString(), initial_profile_combobox: false);
                }
            }
            catch (Exception)
            {
                Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "lighting profile select fail");
            }
        }

        /// <summary>
        /// Shows the main window's mask while the modal profile manager is open, then reloads and
        /// rebuilds the profile list so it matches the folders on disk once the dialog closes.
        /// </summary>
        private void profile_manager_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow.main_mask_Rectangle.Visibility = System.Windows.Visibility.Visible;
                Button b = sender as Button;
                string btName = b.Name;
                new ProfileManager(CommonFunction.Profile_Type.pLighting)
                {
                    Owner = MainWindow.mainWindow
                }.ShowDialog();
                MainWindow.main_mask_Rectangle.Visibility = System.Windows.Visibility.Hidden;
                load_lighting_profile(initial_profile_combobox: true);
            }
            catch
            {
                Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "profile manager fail");
            }
        }

        /// <summary>
        /// Re-syncs the colour selection of the newly shown tab: it reloads recent colours, clears
        /// every zone's checks, then rechecks the one button that matches the profile. The three
        /// branches are the same except for the index.
        /// </summary>
        private void lighting_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            load_lighting_recent_color();
            clearAllcolorRadioBtnCheck();
            // The profile is reopened from disk so that values saved by earlier handlers are
            // picked up.
            LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + this.current_lighting_profile);
            if (lighting_TabControl.SelectedIndex == 0)
            {
                string radioName = "Lighting" + TabitemName[lighting_TabControl.SelectedIndex] + "_Checkbox";
                object obj = FindName(radioName);
                CheckBox checkBox = obj as CheckBox;
                // Setting IsChecked here raises Lighting_Checkbox_Checked or Unchecked when the
                // value changes, and those handlers save the state and update the zone as well.
                checkBox.IsChecked = new bool?(LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].status.Equals(1));
                string colorTag = LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].color.ToString();
                if (checkBox.IsChecked.Value)
                {
                    try
                    {
                        int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].type;
                        // Type 1 marks a zone stored as rainbow; any other type is matched against
                        // the colour tables by its stored colour string.
                        if (typeValue == 1)
                        {
                            object obj1 = FindName("lighting_basic_RadioButton9" + TabitemName[lighting_TabControl.SelectedIndex]);
                            RadioButton rainbow = obj1 as RadioButton;
                            rainbow.IsChecked = new bool?(true);
                        }
                        else
                            CheckDuplicate(colorTag, TabitemName[lighting_TabControl.SelectedIndex]);
                    }
                    catch
                    {
                        return;
                    }
                    return;
                }
            }
            else if (lighting_TabControl.SelectedIndex == 1)
            {
                string radioName = "Lighting" + TabitemName[lighting_TabControl.SelectedIndex] + "_Checkbox";
                object obj = FindName(radioName);
                CheckBox checkBox = obj as CheckBox;
                checkBox.IsChecked = new bool?(LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].status.Equals(1));
                string colorTag = LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].color.ToString();
                if (checkBox.IsChecked.Value)
                {
                    try
                    {
                        int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].type;
                        if (typeValue == 1)
                        {
                            object obj1 = FindName("lighting_basic_RadioButton9" + TabitemName[lighting_TabControl.SelectedIndex]);
                            RadioButton rainbow = obj1 as RadioButton;
                            rainbow.IsChecked = new bool?(true);
                        }
                        else
                            CheckDuplicate(colorTag, TabitemName[lighting_TabControl.SelectedIndex]);
                    }
                    catch
                    {
                        return;
                    }
                    return;
                }
            }
            else if (lighting_TabControl.SelectedIndex == 2)
            {
                string radioName = "Lighting" + TabitemName[lighting_TabControl.SelectedIndex] + "_Checkbox";
                object obj = FindName(radioName);
                CheckBox checkBox = obj as CheckBox;
                checkBox.IsChecked = new bool?(LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].status.Equals(1));
                string colorTag = LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].color.ToString();
                if (checkBox.IsChecked.Value)
                {
                    try
                    {
                        int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lighting_TabControl.SelectedIndex].type;
                        if (typeValue == 1)
                        {
                            object obj1 = FindName("lighting_basic_RadioButton9" + TabitemName[lighting_TabControl.SelectedIndex]);
                            RadioButton rainbow = obj1 as RadioButton;
                            rainbow.IsChecked = new bool?(true);
                        }
                        else
                            CheckDuplicate(colorTag, TabitemName[lighting_TabControl.SelectedIndex]);
                    }
                    catch
                    {
                        return;
                    }
                    return;
                }
            }
        }

        // Load the selected lighting profile
        private void load_lighting_profile(bool initial_profile_combobox)
        {
            // Recent colours are loaded first, because CheckDuplicate below searches
            // g_recent_color to find the button for the stored colour.
            this.load_lighting_recent_color();
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "LightingProfile") == true)
            {
                this.current_lighting_profile = Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "LightingProfile");
            }
            // A missing profile folder leaves the controls as they are, but the profile combo
            // boxes are still rebuilt when asked for.
            if (Directory.Exists(CommonFunction.lighting_profile_path + current_lighting_profile))
            {
                try
                {
                    LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                    // Every zone's colour buttons are unchecked before any are checked again, so
                    // stale checks from the previous profile cannot remain.
                    clearAllcolorRadioBtnCheck();

                    for (int i = 0; i < TabitemName.Length; i++)
                    {
                        string radioName = "Lighting" + TabitemName[i] + "_Checkbox";
                        object obj = FindName(radioName);
                        CheckBox checkBox = obj as CheckBox;
                        // Zone i of the page reads entry i of lightingeffects_content, so the
                        // profile must hold at least three entries; fewer would throw and go to
                        // the outer catch.
                        checkBox.IsChecked = new bool?(LightingProfile.lightingeffects_group_content.lightingeffects_content[i].status.Equals(1));
                        string colorTag = LightingProfile.lightingeffects_group_content.lightingeffects_content[i].color.ToString();
                        int effectsValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[i].effects;
                        int speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[i].speed;
                        int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[i].type;
                        string textName = "Checkbox_text" + TabitemName[i];
                        object obj2 = FindName(textName);
                        Label CheckBoxText = obj2 as Label;
                        if (checkBox.IsChecked.Value)
                        {
                            CheckBoxText.Content = Startup.langRd["MUI_On"].ToString();
                        }
                        else
                        {
                            CheckBoxText.Content = Startup.langRd["MUI_Off"].ToString();
                        }
                        if (checkBox.IsChecked.Value)
                        {
                            try
                            {
                                // Checking a swatch raises Color_RadioButton_Checked for it. A
                                // stored colour found in neither table is painted directly with
                                // LightingEffect_ChangeColor instead.
                                if (typeValue == 1)
                                {
                                    object obj3 = FindName("lighting_basic_RadioButton9" + TabitemName[i]);
                                    RadioButton rainbow = obj3 as RadioButton;
                                    rainbow.IsChecked = new bool?(true);
                                }
                                else if (CheckDuplicate(colorTag, TabitemName[i]) == null)
                                    LightingEffect_ChangeColor(i, CommonFunction.ColorFromString(colorTag));
                            }
                            catch (Exception)
                            {

                            }
                            // Raised before ChangeStatus moves the speed slider, so the resulting
                            // ValueChanged is taken as programmatic and not saved back.
                            is_EffectsSelected = true;
                            LightingEffect_ChangeStatus(i, isOn: true, effectsValue, speedValue);
                        }
                        else
                        {
                            // An off zone keeps its effect selection, but its colour area is
                            // dimmed to 0.4 opacity and covered by an enabled mask, which stops
                            // clicks on the swatches.
                            LightingEffect_ChangeStatus(i, isOn: false, effectsValue, speedValue);
                            object obj4 = FindName("LightingColor_Grid" + TabitemName[i]);
                            Grid lightingColor_Grid = obj4 as Grid;
                            object obj5 = FindName("LightingColor_mask" + TabitemName[i]);
                            Rectangle lightingColorMask = obj5 as Rectangle;
                            lightingColor_Grid.Opacity = 0.4;
                            lightingColorMask.IsEnabled = true;
                            lightingColorMask.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "load_lighting_profile fail");
                }
            }
            // Callers pass true when the set of profiles may have changed, such as at startup,
            // after the profile manager, or after a new profile. Rebuilding sets SelectedIndex,
            // which raises the selection handler again.
            if (initial_profile_combobox)
            {
                initial_lighting_profile_combobox();
            }
        }

        /// <summary>
        /// Unchecks every basic and recent colour button on all three zones. Unchecking does not
        /// raise the Checked handlers, so nothing is saved or sent.
        /// </summary>
        private void clearAllcolorRadioBtnCheck()
        {
            for (int i = 0; i < TabitemName.Length; i++)
            {
                string[] basicTable = null;
                if (i == 0)
                    basicTable = basic_color_table_FrontFace;
                else if (i == 1)
                    basicTable = basic_color_table_LeftSideFace;
                else if (i == 2)
                    basicTable = basic_color_table_Motherboard;
                // Nine basic buttons, numbered from 1, are expected for each zone, one per table
                // entry, and nine recent buttons, one per g_recent_color slot. A missing button
                // makes the cast result null and the IsChecked assignment throw.
                for (int j = 0; j < basicTable.Length; j++)
                {
                    object obj = FindName("lighting_basic_RadioButton" + (j + 1).ToString() + TabitemName[i]);
                    RadioButton clearBasicBtn = obj as RadioButton;
                    clearBasicBtn.IsChecked = new bool?(false);
                }
                for (int j = 0; j < g_recent_color.Length; j++)
                {
                    object obj = FindName("lighting_recent_RadioButton" + (j + 1).ToString() + TabitemName[i]);
                    RadioButton clearRecentBtn = obj as RadioButton;
                    clearRecentBtn.IsChecked = new bool?(false);
                }
            }
        }

        /// <summary>
        /// Same as the parameterless overload, but for one zone only; index must be 0, 1 or 2,
        /// otherwise basicTable stays null and the loop throws.
        /// </summary>
        private void clearAllcolorRadioBtnCheck(int index)
        {
            string[] basicTable = null;
            if (index == 0)
                basicTable = basic_color_table_FrontFace;
            else if (index == 1)
                basicTable = basic_color_table_LeftSideFace;
            else if (index == 2)
                basicTable = basic_color_table_Motherboard;
            for (int j = 0; j < basicTable.Length; j++)
            {
                object obj = FindName("lighting_basic_RadioButton" + (j + 1).ToString() + TabitemName[index]);
                RadioButton clearBasicBtn = obj as RadioButton;
                clearBasicBtn.IsChecked = new bool?(false);
            }
            for (int j = 0; j < g_recent_color.Length; j++)
            {
                object obj = FindName("lighting_recent_RadioButton" + (j + 1).ToString() + TabitemName[index]);
                RadioButton clearRecentBtn = obj as RadioButton;
                clearRecentBtn.IsChecked = new bool?(false);
            }
        }

        // Initial the lighting profiles into combobox
        private void initial_lighting_profile_combobox()
        {
            // Both lists are rebuilt in parallel with separate items, because a WPF element can
            // only be placed in one items control.
            this.lighting_profile_ComboBox.Items.Clear();
            MainWindow.home_lighting_profile_ComboBox.Items.Clear();
            // Index 0 is reserved for the new-profile entry, which
            // lighting_profile_ComboBox_SelectionChanged relies on.
            ComboBoxItem newcombobox_item = this.create_lighting_profile_comboboxitem("+ " + Startup.langRd["MUI_New_Profile"].ToString(), new Thickness(0.0, 0.0, 0.0, 2.0), "#191919", "#CCCCCC", System.Windows.HorizontalAlignment.Center);
            ComboBoxItem newcombobox_home = this.create_lighting_profile_comboboxitem("+ " + Startup.langRd["MUI_New_Profile"].ToString(), new Thickness(0.0, 0.0, 0.0, 2.0), "#191919", "#CCCCCC", System.Windows.HorizontalAlignment.Center);
            this.lighting_profile_ComboBox.Items.Add(newcombobox_item);
            MainWindow.home_lighting_profile_ComboBox.Items.Add(newcombobox_home);
            // The default profile always comes second, even when its folder is absent, and the
            // folder loop below skips it so it is not listed twice.
            ComboBoxItem profile_item = this.create_lighting_profile_comboboxitem(CommonFunction.default_content_name, new Thickness(0.0, 0.0, 0.0, 1.0), "#999999", "#DADADA", System.Windows.HorizontalAlignment.Left);
            ComboBoxItem profile_home = this.create_lighting_profile_comboboxitem(CommonFunction.default_content_name, new Thickness(0.0, 0.0, 0.0, 1.0), "#999999", "#DADADA", System.Windows.HorizontalAlignment.Left);
            this.lighting_profile_ComboBox.Items.Add(profile_item);
            MainWindow.home_lighting_profile_ComboBox.Items.Add(profile_home);
            // Setting SelectedIndex raises lighting_profile_ComboBox_SelectionChanged, which saves
            // the name and reloads the profile without rebuilding the list.
            if (profile_item.Content.Equals(this.current_lighting_profile))
            {
                this.lighting_profile_ComboBox.SelectedIndex = this.lighting_profile_ComboBox.Items.IndexOf(profile_item);
                MainWindow.home_lighting_profile_ComboBox.SelectedIndex = MainWindow.home_lighting_profile_ComboBox.Items.IndexOf(profile_home);
            }
            // Every subfolder of the profile path becomes one entry, in the order
            // Directory.GetDirectories returns them.
            List<string> profile_list = new List<string>(Directory.GetDirectories(CommonFunction.lighting_profile_path));
            for (int i = 0; i < profile_list.Count; i++)
            {
                // Removes the profile path prefix so only the folder name remains; for example,
                // with a path of "X\" and folder "X\Night", the entry is "Night".
                string profile_name = profile_list[i].Remove(0, CommonFunction.lighting_profile_path.Length);
                if (profile_name != CommonFunction.default_content_name)
                {
                    profile_item = this.create_lighting_profile_comboboxitem(profile_name, new Thickness(0.0, 0.0, 0.0, 1.0), "#999999", "#DADADA", System.Windows.HorizontalAlignment.Left);
                    profile_home = this.create_lighting_profile_comboboxitem(profile_name, new Thickness(0.0, 0.0, 0.0, 1.0), "#999999", "#DADADA", System.Windows.HorizontalAlignment.Left);
                    this.lighting_profile_ComboBox.Items.Add(profile_item);
                    MainWindow.home_lighting_profile_ComboBox.Items.Add(profile_home);
                    if (profile_item.Content.Equals(this.current_lighting_profile))
                    {
                        this.lighting_profile_ComboBox.SelectedIndex = this.lighting_profile_ComboBox.Items.IndexOf(profile_item);
                        MainWindow.home_lighting_profile_ComboBox.SelectedIndex = MainWindow.home_lighting_profile_ComboBox.Items.IndexOf(profile_home);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one styled profile-list item; the "+ New Profile" row uses a thicker border and
        /// centred text, while profile rows use thinner borders and left-aligned text.
        /// </summary>
        private ComboBoxItem create_lighting_profile_comboboxitem(string content_name, Thickness thickness, string border_color_hex, string bg_color_hex, System.Windows.HorizontalAlignment horizon)
        {
            return new ComboBoxItem
            {
                Content = content_name,
                Style = (Style)this.Resources["ComboBoxItemStyle"],
                BorderThickness = thickness,
                BorderBrush = new SolidColorBrush(CommonFunction.ColorFromString(border_color_hex)),
                Background = new SolidColorBrush(CommonFunction.ColorFromString(bg_color_hex)),
                HorizontalContentAlignment = horizon
            };
        }

        /// <summary>
        /// Handles a colour swatch being checked by the user or by code. The button's Tag gives the
        /// zone index, and its Background supplies the colour. Button 9 is the rainbow choice, and
        /// every other swatch applies its own colour.
        /// </summary>
        private void Color_RadioButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            // The Background must be a SolidColorBrush; disabled recent buttons carry a
            // transparent solid brush, so the cast still succeeds.
            System.Windows.Media.Color radiobutton_bg_color = ((SolidColorBrush)radioButton.Background).Color;
            int lightingindex = Convert.ToInt32(radioButton.Tag.ToString());
            if (radioButton.Name.Contains("lighting_basic_RadioButton9"))/////////////////RAINBOW
            {
                if (radioButton.Name.Contains("lighting_"))
                {
                    LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                    string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();
                    int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].effects;
                    int speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].speed;

                    // Marks the zone as multi-colour so later ChangeStatus calls send type 1 for
                    // it.
                    if (lightingindex == 0)
                    {
                        various_color_FrontFace = true;
                    }
                    else if (lightingindex == 1)
                    {
                        various_color_LeftSideFace = true;
                    }
                    else if (lightingindex == 2)
                    {
                        various_color_Motherboard = true;
                    }

                    // The storyboard only animates the on-screen element; the hardware gets its
                    // own behaviour command inside LightingEffect_Rainbow once startup has
                    // finished.
                    LightingEffect_Rainbow(lightingindex, isOn: true, typeValue, speedValue);
                    // The profile records rainbow as type 1, which is what load_lighting_profile
                    // and the tab handler check for.
                    LightingProfileXML.SetLightingProfile_Lighting_Rainbow(this.current_lighting_profile, lightingindex, 1);
                    return;
                }
            }
            else if (radioButton.Name.Contains("lighting_"))
            {
                LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();
                int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].effects;
                int speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].speed;

                // A plain colour clears the zone's multi-colour flag, so the status command that
                // follows carries type 0.
                if (lightingindex == 0)
                {
                    various_color_FrontFace = false;
                }
                else if (lightingindex == 1)
                {
                    various_color_LeftSideFace = false;
                }
                else if (lightingindex == 2)
                {
                    various_color_Motherboard = false;
                }

                // Status is sent before colour, keeping the zone switched on with its stored
                // effect and speed, and then painted with the chosen colour.
                LightingEffect_ChangeStatus(lightingindex, isOn: true, typeValue, speedValue);
                LightingEffect_ChangeColor(lightingindex, radiobutton_bg_color);
                // The trailing 0 stores the zone as a single-colour type, so the next load checks
                // the matching swatch and does not start the rainbow.
                LightingProfileXML.SetLightingProfile_Lighting_color(this.current_lighting_profile, lightingindex, radiobutton_bg_color, 0);
            }
        }

        /// <summary>
        /// Switching a zone on reopens the profile, sends and saves the status, then rechecks the
        /// stored swatch. The colour area is unmasked even if the try block failed and logged.
        /// </summary>
        private void Lighting_Checkbox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // The CheckBox Tag carries the zone index 0 to 2, matching TabitemName.
            int lightingindex = Convert.ToInt32(checkBox.Tag);
            object obj = FindName("LightingColor_Grid" + TabitemName[lightingindex]);
            Grid Lighting_color_Grid = obj as Grid;
            obj = FindName("LightingColor_mask" + TabitemName[lightingindex]);
            Rectangle Lighting_color_mask = obj as Rectangle;

            // Only checkboxes whose names contain "Lighting_" are handled; the lookups above run
            // before this test either way.
            if (checkBox.Name.Contains("Lighting_"))
            {
                try
                {
                    string textName = "Checkbox_text" + TabitemName[lightingindex];
                    object obj1 = FindName(textName);
                    Label CheckBoxText = obj1 as Label;
                    if (checkBox.IsChecked.Value)
                    {
                        CheckBoxText.Content = Startup.langRd["MUI_On"].ToString();
                    }
                    else
                    {
                        CheckBoxText.Content = Startup.langRd["MUI_Off"].ToString();
                    }

                    LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                    string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();
                    int effectsValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].effects;
                    int speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].speed;
                    int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].type;

                    // The status is sent with the effect and speed already in the profile, so
                    // switching the zone back on restores the previous settings.
                    LightingEffect_ChangeStatus(lightingindex, isOn: true, effectsValue, speedValue);
                    LightingProfileXML.SetLightingProfile_Lighting_status(this.current_lighting_profile, lightingindex, true, effectsValue);

                    // Rechecking the stored swatch raises Color_RadioButton_Checked, which sends
                    // and saves that colour again.
                    if (typeValue == 1)
                    {
                        obj1 = FindName("lighting_basic_RadioButton9" + TabitemName[lightingindex]);
                        RadioButton rainbow = obj1 as RadioButton;
                        rainbow.IsChecked = new bool?(true);
                    }
                    else
                        CheckDuplicate(TsystemRaw, TabitemName[lightingindex]);
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "Lighting Check fail");
                }

                // Full opacity plus a hidden, disabled mask make the zone's colour swatches
                // clickable again.
                Lighting_color_Grid.Opacity = 1.0;
                Lighting_color_mask.IsEnabled = false;
                Lighting_color_mask.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Switching a zone off clears its swatch checks first, then sends and saves the off state,
        /// then dims and masks its colour area.
        /// </summary>
        private void Lighting_Checkbox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            int lightingindex = Convert.ToInt32(checkBox.Tag);
            object obj = FindName("LightingColor_Grid" + TabitemName[lightingindex]);
            Grid Lighting_color_Grid = obj as Grid;
            obj = FindName("LightingColor_mask" + TabitemName[lightingindex]);
            Rectangle Lighting_color_mask = obj as Rectangle;
            clearAllcolorRadioBtnCheck(lightingindex);
            if (checkBox.Name.Contains("Lighting_"))
            {
                try
                {
                    string textName = "Checkbox_text" + TabitemName[lightingindex];
                    object obj1 = FindName(textName);
                    Label CheckBoxText = obj1 as Label;
                    if (checkBox.IsChecked.Value)
                    {
                        CheckBoxText.Content = Startup.langRd["MUI_On"].ToString();
                    }
                    else
                    {
                        CheckBoxText.Content = Startup.langRd["MUI_Off"].ToString();
                    }

                    LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                    string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();
                    int effectsValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].effects;
                    int speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].speed;

                    // The effect and speed are passed along so the profile keeps them for when the
                    // zone is switched back on.
                    LightingEffect_ChangeStatus(lightingindex, isOn: false, effectsValue, speedValue);
                    LightingProfileXML.SetLightingProfile_Lighting_status(this.current_lighting_profile, lightingindex, false, effectsValue);
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "Lighting Unchecked fail");
                }
                Lighting_color_Grid.Opacity = 0.4;
                Lighting_color_mask.IsEnabled = true;
                Lighting_color_mask.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens the custom colour picker for the zone in the button's Tag, seeded with the zone's
        /// current colour. A valid result is matched to an existing swatch or added to the recent
        /// list, then sent and saved.
        /// </summary>
        private void More_color_pick_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The mask stays visible over the main window while the modal picker is open and is
            // hidden again straight after ShowDialog returns.
            MainWindow.main_mask_Rectangle.Visibility = System.Windows.Visibility.Visible;
            System.Windows.Media.Color rainbowColor = new System.Windows.Media.Color();
            bool hasraindbowColor = false;

            Button b = sender as Button;
            int index = Convert.ToInt32(b.Tag.ToString());
            string currenttabitem = "";
            string[] currentbasicTable = null;
            if (index == 0)
            {
                currenttabitem = "_FrontFace";
                currentbasicTable = this.basic_color_table_FrontFace;
            }
            else if (index == 1)
            {
                currenttabitem = "_LeftSideFace";
                currentbasicTable = this.basic_color_table_LeftSideFace;
            }
            else if (index == 2)
            {
                currenttabitem = "_Motherboard";
                currentbasicTable = this.basic_color_table_Motherboard;
            }

            // Takes the colour of the first checked basic swatch as the seed. If a recent swatch
            // is also checked, the loop below runs later and overrides the seed.
            for (int j = 0; j < currentbasicTable.Length; j++)
            {
                object obj = FindName("lighting_basic_RadioButton" + (j + 1).ToString() + currenttabitem);
                RadioButton check_color_btn = obj as RadioButton;
                if (check_color_btn.IsChecked.Value)
                {
                    rainbowColor = ((SolidColorBrush)check_color_btn.GetType().GetProperty("Background").GetValue(check_color_btn)).Color;
                    hasraindbowColor = true;
                    break;
                }
            }
            for (int j = 0; j < g_recent_color.Length; j++)
            {
                object obj = FindName("lighting_recent_RadioButton" + (j + 1).ToString() + currenttabitem);
                RadioButton check_color_btn = obj as RadioButton;
                if (check_color_btn.IsChecked.Value)
                {
                    rainbowColor = ((SolidColorBrush)check_color_btn.GetType().GetProperty("Background").GetValue(check_color_btn)).Color;
                    hasraindbowColor = true;
                    break;
                }
            }

            // The rainbow swatch has no single colour, so when it is checked the picker starts
            // from basic swatch 1 of that zone.
            object obj1 = FindName("lighting_basic_RadioButton9" + currenttabitem);
            RadioButton basic_rainbow_btn = obj1 as RadioButton;
            if (basic_rainbow_btn.IsChecked.Value)
            {
                object obj2 = FindName("lighting_basic_RadioButton1" + currenttabitem);
                RadioButton basic_color_btn = obj2 as RadioButton;
                rainbowColor = ((SolidColorBrush)basic_color_btn.GetType().GetProperty("Background").GetValue(basic_color_btn)).Color;
                hasraindbowColor = true;
            }

            // With nothing checked, the seed falls back to basic swatch 1.
            System.Windows.Media.Color temp = new System.Windows.Media.Color();
            object obj3 = FindName("lighting_basic_RadioButton1" + currenttabitem);
            RadioButton temp_color_btn = obj3 as RadioButton;
            temp = ((SolidColorBrush)temp_color_btn.GetType().GetProperty("Background").GetValue(temp_color_btn)).Color;
            byte r = hasraindbowColor ? rainbowColor.R : temp.R;
            byte g = hasraindbowColor ? rainbowColor.G : temp.G;
            byte bb = hasraindbowColor ? rainbowColor.B : temp.B;

            More_color_picker more_picker = new More_color_picker(r, g, bb);
            more_picker.Owner = MainWindow;

            more_picker.ShowDialog();

            MainWindow.main_mask_Rectangle.Visibility = System.Windows.Visibility.Hidden;

            try
            {
                if (more_picker.DialogResult.Value)
                {
                    // Each text box must hold a whole number from 0 to 255. Convert.ToByte throws
                    // on larger values and Convert.ToUInt64 throws on text that is not a number,
                    // both of which end in the catch, which logs the error and changes nothing.
                    ulong r1 = Convert.ToUInt64(more_picker.color_r_TextBox.Text);
                    ulong g2 = Convert.ToUInt64(more_picker.color_g_TextBox.Text);
                    ulong b3 = Convert.ToUInt64(more_picker.color_b_TextBox.Text);
                    System.Windows.Media.Color new_color = System.Windows.Media.Color.FromRgb(Convert.ToByte(r1), Convert.ToByte(g2), Convert.ToByte(b3));
                    RadioButton radioButton = null;
                    // Formats the colour as upper-case "#RRGGBB", the same form the basic tables
                    // use, so CheckDuplicate can match it. For example, 255, 128, 0 gives
                    // "#FF8000".
                    string check_color = string.Format("#{0:X2}{1:X2}{2:X2}", new_color.R, new_color.G, new_color.B);
                    // When a matching swatch exists, CheckDuplicate checks it, and its Checked
                    // handler applies the colour as well.
                    radioButton = CheckDuplicate(check_color, currenttabitem);
                    if (radioButton == null)
                    {
                        // A new colour goes to the front of the recent list and the registry, all
                        // zones' recent buttons are repainted, and recent slot 1 of this zone is
                        // checked.
                        Recent_Color_Sort(check_color);
                        Set_lighting_Recent_Color_RadioButton(this.g_recent_color);
                        object obj4 = FindName("lighting_recent_RadioButton1" + currenttabitem);
                        RadioButton radio = obj4 as RadioButton;
                        radio.IsChecked = new bool?(true);
                        radioButton = radio;
                    }

                    LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                    string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[index].color.ToString();
                    int effectsValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[index].effects;
                    int speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[index].speed;

                    if (index == 0)
                    {
                        various_color_FrontFace = false;
                    }
                    else if (index == 1)
                    {
                        various_color_LeftSideFace = false;
                    }
                    else if (index == 2)
                    {
                        various_color_Motherboard = false;
                    }

                    // The same status-then-colour order as in Color_RadioButton_Checked, with the
                    // exact picker colour, saved as a single-colour entry.
                    LightingEffect_ChangeStatus(index, isOn: true, effectsValue, speedValue);
                    LightingEffect_ChangeColor(index, new_color);
                    LightingProfileXML.SetLightingProfile_Lighting_color(this.current_lighting_profile, index, new_color, 0);
                }
            }
            catch
            {
                Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "More color set color fail");
            }
        }

        /// <summary>
        /// Refills g_recent_color from registry values recent_color1 to recent_color9 and repaints
        /// the recent buttons of all three zones.
        /// </summary>
        private void load_lighting_recent_color()
        {
            for (int i = 0; i < g_recent_color.Length; i++)
            {
                g_recent_color[i] = Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\ColorRecord", "recent_color" + (i + 1).ToString());
            }
            Set_lighting_Recent_Color_RadioButton(g_recent_color);
        }

        // Recent color sort
        private void Recent_Color_Sort(string new_recent_color)
        {
            // This is the same array object, not a copy; the shifts below still work because each
            // loop runs from the back, so every slot is read before it is overwritten.
            string[] g_array_before_sort = g_recent_color;
            bool is_find = false;

            // Find duplicate color
            // - Found: move forward the colors from duplicate target to 1 position
            // - Not Found: move backward all colors, the oldest color will be killed
            for (int i = 0; i < g_recent_color.Length; i++)
            {
                // An existing colour moves to the front and the entries above it each move down
                // one slot. For example, [A, B, C, D, …] with new colour C becomes [C, A, B, D,
                // …], so no duplicate is stored.
                if (new_recent_color == g_recent_color[i])
                {
                    for (int j = i; j > 0; j--)
                    {
                        g_recent_color[j] = g_array_before_sort[j - 1];
                    }
                    g_recent_color[0] = new_recent_color;
                    is_find = true;
                    break;
                }
            }

            // A new colour pushes every entry down one slot and drops the last. For example, [A,
            // B, …, I] with X becomes [X, A, …, H].
            if (is_find == false)
            {
                for (int i = g_recent_color.Length - 1; i > 0; i--)
                {
                    g_recent_color[i] = g_array_before_sort[i - 1];
                }
                g_recent_color[0] = new_recent_color;
            }

            // Save array data to registry
            for (int i = 0; i < g_recent_color.Length; i++)
            {
                // All nine slots are written back, so the registry matches the array after each
                // call.
                Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\ColorRecord", "recent_color" + (i + 1).ToString(), g_recent_color[i]);
            }
        }

        /// <summary>
        /// Repaints each zone's nine recent buttons from the table. Every non-empty entry must be
        /// "#" followed by six hex digits, otherwise Substring or Byte.Parse throws. For example,
        /// "#00FFF0" gives R 0, G 255 and B 240.
        /// </summary>
        private void Set_lighting_Recent_Color_RadioButton(string[] recent_color_table)
        {
            for (int k = 0; k < TabitemName.Length; k++)
            {
                for (int i = 0; i < recent_color_table.Length; i++)
                {
                    object obj = FindName("lighting_recent_RadioButton" + (i + 1).ToString() + TabitemName[k]);
                    RadioButton radioButton = obj as RadioButton;
                    // An empty slot is disabled and made transparent, so it cannot be picked and
                    // shows no colour.
                    if ("" == recent_color_table[i] || recent_color_table[i] == null)
                    {
                        radioButton.IsEnabled = false;
                        radioButton.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    }
                    else
                    {
                        radioButton.IsEnabled = true;
                        byte R = Byte.Parse(recent_color_table[i].Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                        byte G = Byte.Parse(recent_color_table[i].Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                        byte B = Byte.Parse(recent_color_table[i].Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                        radioButton.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(R, G, B));
                    }
                }
            }
        }

        /// <summary>
        /// Handles a new effect in a zone's combo box. The combo Tag is the zone index and the item
        /// Tag is the effect code. The speed is taken from the profile's saved speed for that
        /// effect, then the effect is sent and saved.
        /// </summary>
        private void LightingEffect_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            ComboBoxItem comboBox_item = (ComboBoxItem)comboBox.SelectedItem;
            // A null item occurs when LightingEffect_ChangeStatus finds no item with the requested
            // code and clears the selection; there is nothing to apply then.
            if (comboBox_item == null)
                return;
            int lightingindex = Convert.ToInt32(comboBox.Tag.ToString());
            int effects_type = Convert.ToInt32(comboBox_item.Tag.ToString());
            try
            {
                LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();

                int typeValue = 0;
                // 5 is used when the profile has no saved speed for this effect; if several detail
                // entries match, the last one wins.
                int speedValue = 5;
                typeValue = effects_type;
                for (int i = 0; i < LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].lightingeffects_content_detail.Count; i++)
                {
                    if (Convert.ToInt32(LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].lightingeffects_content_detail[i].effects).Equals(typeValue))
                    {
                        speedValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].lightingeffects_content_detail[i].speed;
                    }
                }

                // Set before ChangeStatus moves the slider to the restored speed, so that move is
                // not saved back as a user change.
                is_EffectsSelected = true;
                CheckBox zone_checkBox = FindName("Lighting" + TabitemName[lightingindex] + "_Checkbox") as CheckBox;
                // The zone's checkbox decides whether the effect is sent as on or off, so picking
                // an effect does not turn a switched-off zone on.
                LightingEffect_ChangeStatus(lightingindex, isOn: zone_checkBox.IsChecked.Value, typeValue, speedValue);
                LightingProfileXML.SetLightingProfile_Lighting_effects(this.current_lighting_profile, lightingindex, typeValue);
                LightingProfileXML.SetLightingProfile_Lighting_speed(this.current_lighting_profile, lightingindex, typeValue, speedValue);
            }
            catch
            {
                Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "LightingEffect select fail");
            }
            // SelectionChanged bubbles, so marking it handled keeps it from reaching handlers on
            // parent selectors such as the tab control.
            e.Handled = true;
        }

        private void Lighting_ScrollBar_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Suppresses the per-step ValueChanged updates until the drag ends.
            this.is_drag = true;
        }

        /// <summary>
        /// Sends and saves the final slider value once per drag and then clears is_drag. The slider
        /// runs opposite to the stored speed: a slider value of 8 is stored as speed 11 − 8 = 3.
        /// </summary>
        private void Lighting_ScrollBar_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            Slider slider = sender as Slider;
            int lightingindex = Convert.ToInt32(slider.Tag);
            int speed_scrollvaule = (int)slider.Value;
            try
            {
                LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();
                int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].effects;

                int speedValue = 11 - speed_scrollvaule;
                // The zone is sent as on whatever its checkbox says, using the effect stored in
                // the profile.
                LightingEffect_ChangeStatus(lightingindex, isOn: true, typeValue, speedValue);

                LightingProfileXML.SetLightingProfile_Lighting_speed(this.current_lighting_profile, lightingindex, typeValue, speedValue);
            }
            catch
            {
                Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "Lighting ScrollBar Drag fail");
            }
            this.is_drag = false;
        }

        /// <summary>
        /// Applies clicks or key changes on a speed slider. While a drag is running, it does
        /// nothing. The first change after code moves the slider only clears is_EffectsSelected.
        /// Otherwise it converts the value as 11 − value, then sends and saves it.
        /// </summary>
        private void Lighting_ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.is_drag)
            {
                return;
            }
            else
            {
                if (this.is_EffectsSelected)
                {
                    this.is_EffectsSelected = false;
                    return;
                }
                else
                {
                    Slider slider = sender as Slider;
                    int lightingindex = Convert.ToInt32(slider.Tag);
                    int speed_scrollvaule = (int)slider.Value;
                    try
                    {
                        LightingProfileXML LightingProfile = new LightingProfileXML(CommonFunction.lighting_profile_path + current_lighting_profile);
                        string TsystemRaw = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].color.ToString();
                        int typeValue = LightingProfile.lightingeffects_group_content.lightingeffects_content[lightingindex].effects;
                        // ChangeStatus sets the slider back to 11 − speedValue, which is the value
                        // it already has, so no further ValueChanged is raised.
                        int speedValue = 11 - speed_scrollvaule;
                        LightingEffect_ChangeStatus(lightingindex, isOn: true, typeValue, speedValue);
                        LightingProfileXML.SetLightingProfile_Lighting_speed(this.current_lighting_profile, lightingindex, typeValue, speedValue);
                    }
                    catch
                    {
                        Log.LogWrite(_log, LogType.FILE, MethodBase.GetCurrentMethod().Name, "Lighting ScrollBar ValueChange fail");
                    }
                }
            }
        }

        /// <summary>
        /// Puts one zone's effect on screen: it shows or hides the zone visual, selects the combo
        /// item tagged with effects_type, and sets the speed slider to 11 − speed. It then sends
        /// the behaviour command unless startup is still running. The front zone also masks its
        /// colour choices for effect 7.
        /// </summary>
        private void LightingEffect_ChangeStatus(int lightingindex, bool isOn, int effects_type, int effects_speed)
        {
            if (lightingindex == 0)
            {
                Front_light_bar.Visibility = ((isOn) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
                // FirstOrDefault returns null when no item has that tag, which clears the combo
                // selection; LightingEffect_ComboBox_SelectionChanged then returns early on the
                // null item.
                IEnumerable<ComboBoxItem> query = (from ComboBoxItem e in this.FrontFace_LightingEffect_ComboBox.Items where e.Tag.ToString() == effects_type.ToString() select e);
                ComboBoxItem query_item = query.FirstOrDefault();
                this.FrontFace_LightingEffect_ComboBox.SelectedItem = query_item;
                // Effect 7 on an enabled front zone covers the colour swatches with the "_Color"
                // mask and dims the three colour panels to 0.4. Any other case uncovers them.
                if (effects_type == 7)
                {
                    if (this.Lighting_FrontFace_Checkbox.IsChecked.Value)
                    {
                        object obj = FindName("LightingColor_mask" + TabitemName[lightingindex] + "_Color");
                        Rectangle LightingColorMask = obj as Rectangle;
                        LightingColorMask.IsEnabled = true;
                        LightingColorMask.Visibility = System.Windows.Visibility.Visible;

                        object obj1 = FindName("FrontFace_BasicColor_StackPanel");
                        object obj2 = FindName("FrontFace_RecentColor_StackPanel");
                        object obj3 = FindName("FrontFace_MoreColor_StackPanel");
                        StackPanel a = obj1 as StackPanel;
                        StackPanel b = obj2 as StackPanel;
                        StackPanel c = obj3 as StackPanel;
                        a.Opacity = 0.4;
                        b.Opacity = 0.4;
                        c.Opacity = 0.4;
                    }
                    else
                    {
                        object obj = FindName("LightingColor_mask" + TabitemName[lightingindex] + "_Color");
                        Rectangle LightingColorMask = obj as Rectangle;
                        LightingColorMask.IsEnabled = false;
                        LightingColorMask.Visibility = System.Windows.Visibility.Hidden;

                        object obj1 = FindName("FrontFace_BasicColor_StackPanel");
                        object obj2 = FindName("FrontFace_RecentColor_StackPanel");
                        object obj3 = FindName("FrontFace_MoreColor_StackPanel");
                        StackPanel a = obj1 as StackPanel;
                        StackPanel b = obj2 as StackPanel;
                        StackPanel c = obj3 as StackPanel;
                        a.Opacity = 1.0;
                        b.Opacity = 1.0;
                        c.Opacity = 1.0;
                    }
                }
                else
                {
                    object obj = FindName("LightingColor_mask" + TabitemName[lightingindex] + "_Color");
                    Rectangle LightingColorMask = obj as Rectangle;
                    LightingColorMask.IsEnabled = false;
                    LightingColorMask.Visibility = System.Windows.Visibility.Hidden;

                    object obj1 = FindName("FrontFace_BasicColor_StackPanel");
                    object obj2 = FindName("FrontFace_RecentColor_StackPanel");
                    object obj3 = FindName("FrontFace_MoreColor_StackPanel");
                    StackPanel a = obj1 as StackPanel;
                    StackPanel b = obj2 as StackPanel;
                    StackPanel c = obj3 as StackPanel;
                    a.Opacity = 1.0;
                    b.Opacity = 1.0;
                    c.Opacity = 1.0;
                }

                // The slider's visibility is only changed when an effect choice is being applied.
                // For the front zone, codes 4 and 6 show the slider and every other code hides it.
                // The other zones show it for 6, 7 and 8.
                if (is_EffectsSelected)
                {
                    if (effects_type == 4 || effects_type == 6)
                    {
                        // When the slider already holds the target value, setting it raises no
                        // ValueChanged, so the one-shot flag is cleared here and does not swallow
                        // the user's next slider change.
                        if (Speed_ScrollBar_FrontFace.Value == 11 - effects_speed)
                        {
                            is_EffectsSelected = false;
                        }

                        this.Speed_ScrollBar_FrontFace.Value = (float)(11 - effects_speed);
                        this.Speed_ScrollBar_FrontFace.IsEnabled = true;
                        this.Speed_ScrollBar_FrontFace.Visibility = System.Windows.Visibility.Visible;
                        this.Speed_Text_FrontFace.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        if (Speed_ScrollBar_FrontFace.Value == 11 - effects_speed)
                        {
                            is_EffectsSelected = false;
                        }

                        this.Speed_ScrollBar_FrontFace.Value = (float)(11 - effects_speed);
                        this.Speed_ScrollBar_FrontFace.IsEnabled = false;
                        this.Speed_ScrollBar_FrontFace.Visibility = System.Windows.Visibility.Hidden;
                        this.Speed_Text_FrontFace.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    // Without the flag, only the value is updated. If it changes,
                    // Lighting_ScrollBar_ValueChanged runs its own update for this zone.
                    this.Speed_ScrollBar_FrontFace.Value = (float)(11 - effects_speed);
                }
            }
            else if (lightingindex == 1)
            {
                Left_light_bar.Visibility = ((isOn) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
                IEnumerable<ComboBoxItem> query = (from ComboBoxItem e in this.LeftSideFace_LightingEffect_ComboBox.Items where e.Tag.ToString() == effects_type.ToString() select e);
                ComboBoxItem query_item = query.FirstOrDefault();
                this.LeftSideFace_LightingEffect_ComboBox.SelectedItem = query_item;
                if (is_EffectsSelected)
                {
                    // The left and motherboard zones have no effect 7 colour masking; only their
                    // slider follows the effect code.
                    if (effects_type == 6 || effects_type == 7 || effects_type == 8)
                    {
                        if (Speed_ScrollBar_LeftSideFace.Value == 11 - effects_speed)
                        {
                            is_EffectsSelected = false;
                        }

                        this.Speed_ScrollBar_LeftSideFace.Value = (float)(11 - effects_speed);
                        this.Speed_ScrollBar_LeftSideFace.IsEnabled = true;
                        this.Speed_ScrollBar_LeftSideFace.Visibility = System.Windows.Visibility.Visible;
                        this.Speed_Text_LeftSideFace.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        if (Speed_ScrollBar_LeftSideFace.Value == 11 - effects_speed)
                        {
                            is_EffectsSelected = false;
                        }

                        this.Speed_ScrollBar_LeftSideFace.Value = (float)(11 - effects_speed);
                        this.Speed_ScrollBar_LeftSideFace.IsEnabled = false;
                        this.Speed_ScrollBar_LeftSideFace.Visibility = System.Windows.Visibility.Hidden;
                        this.Speed_Text_LeftSideFace.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    this.Speed_ScrollBar_LeftSideFace.Value = (float)(11 - effects_speed);
                }
            }
            else if (lightingindex == 2)
            {
                Motherboard_point.Visibility = ((isOn) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
                IEnumerable<ComboBoxItem> query = (from ComboBoxItem e in this.Motherboard_LightingEffect_ComboBox.Items where e.Tag.ToString() == effects_type.ToString() select e);
                ComboBoxItem query_item = query.FirstOrDefault();
                this.Motherboard_LightingEffect_ComboBox.SelectedItem = query_item;
                if (is_EffectsSelected)
                {
                    if (effects_type == 6 || effects_type == 7 || effects_type == 8)
                    {
                        if (Speed_ScrollBar_Motherboard.Value == 11 - effects_speed)
                        {
                            is_EffectsSelected = false;
                        }

                        this.Speed_ScrollBar_Motherboard.Value = (float)(11 - effects_speed);
                        this.Speed_ScrollBar_Motherboard.IsEnabled = true;
                        this.Speed_ScrollBar_Motherboard.Visibility = System.Windows.Visibility.Visible;
                        this.Speed_Text_Motherboard.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        if (Speed_ScrollBar_Motherboard.Value == 11 - effects_speed)
                        {
                            is_EffectsSelected = false;
                        }

                        this.Speed_ScrollBar_Motherboard.Value = (float)(11 - effects_speed);
                        this.Speed_ScrollBar_Motherboard.IsEnabled = false;
                        this.Speed_ScrollBar_Motherboard.Visibility = System.Windows.Visibility.Hidden;
                        this.Speed_Text_Motherboard.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    this.Speed_ScrollBar_Motherboard.Value = (float)(11 - effects_speed);
                }
            }
            // When Lighting Profile is changed, don't make command
            if (this.initial_lighting_flag)
                return;
            // Skipped while initial_lighting_flag is set, so visuals can be filled from the
            // profile without sending anything.
            if (lightingindex == 0)
            {
                //if category is multi-color, select "Rainbow" lighting's type would be 1 , else 0
                if (various_color_FrontFace)
                    Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 1);
                else
                    Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 0);
            }
            else if (lightingindex == 1)
            {
                //if category is multi-color, select "Rainbow" lighting's type would be 1 , else 0
                if (various_color_LeftSideFace)
                    Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 1);
                else
                    Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 0);
            }
            else if (lightingindex == 2)
            {
                //if category is multi-color, select "Rainbow" lighting's type would be 1 , else 0
                if (various_color_Motherboard)
                    Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 1);
                else
                    Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 0);
            }
            // Pauses the UI thread 30 ms after each command, in addition to the 30 ms inside
            // Set_WMI_LightingEffects_Behavior.
            Thread.Sleep(30);
        }

        /// <summary>
        /// Paints the zone's on-screen element with the colour, then sends it at luminance 100
        /// unless startup is still running.
        /// </summary>
        private void LightingEffect_ChangeColor(int lightingindex, System.Windows.Media.Color effects_color)
        {
            // The effect code always comes from the front-zone combo box, whatever lightingindex
            // is. Only the zone 0 branch uses it, clearing that zone's swatch checks when the code
            // is 7.
            ComboBoxItem comboBox_item = (ComboBoxItem)this.FrontFace_LightingEffect_ComboBox.SelectedItem;
            int effects_type = Convert.ToInt32(comboBox_item.Tag.ToString());
            if (lightingindex == 0)
            {
                if (effects_type == 7)
                {
                    clearAllcolorRadioBtnCheck(lightingindex);
                }
                this.Front_light_bar.Fill = new SolidColorBrush(effects_color);
            }
            else if (lightingindex == 1)
            {
                this.Left_light_bar.Fill = new SolidColorBrush(effects_color);
            }
            else if (lightingindex == 2)
            {
                this.Motherboard_point.Fill = new SolidColorBrush(effects_color);
            }

            // When Lighting Profile is changed, don't make command
            if (this.initial_lighting_flag)
                return;
            this.Set_WMI_LightingEffects_Color(lightingindex, effects_color, 100);
        }

        /// <summary>
        /// Starts the zone's rainbow storyboard from the shared resources as a controllable
        /// animation, then sends a behaviour command with type 1 once startup is over.
        /// </summary>
        private void LightingEffect_Rainbow(int lightingindex, bool isOn, int effects_type, int effects_speed)
        {
            if (lightingindex == 0)
            {
                ((System.Windows.Media.Animation.Storyboard)this.Resources["FrontFace_Rainbow"]).Begin(this.Front_light_bar, true);
            }
            else if (lightingindex == 1)
            {
                ((System.Windows.Media.Animation.Storyboard)this.Resources["LeftSildeFace_Rainbow"]).Begin(this.Left_light_bar, true);
            }
            else if (lightingindex == 2)
            {
                ((System.Windows.Media.Animation.Storyboard)this.Resources["Motherboard_Rainbow"]).Begin(this.Motherboard_point, true);
            }

            // When Lighting Profile is changed, don't make command
            if (this.initial_lighting_flag)
                return;
            Set_WMI_LightingEffects_Behavior(lightingindex, isOn, effects_type, effects_speed, 0, 1);
        }

        /// <summary>
        /// Finds the swatch whose colour string equals Check_Color on the zone with suffix
        /// Check_BTN_Name, searching basic swatches first and then recent ones, and checks it.
        /// Checking raises Color_RadioButton_Checked, which sends and saves that colour. Returns
        /// the button, or null when neither table matches.
        /// </summary>
        private RadioButton CheckDuplicate(string Check_Color, string Check_BTN_Name)
        {
            string[] basicTable = null;
            // Check_BTN_Name must be one of the TabitemName suffixes; any other value leaves
            // basicTable null and the loop throws.
            if (Check_BTN_Name == TabitemName[0])
                basicTable = basic_color_table_FrontFace;
            else if (Check_BTN_Name == TabitemName[1])
                basicTable = basic_color_table_LeftSideFace;
            else if (Check_BTN_Name == TabitemName[2])
                basicTable = basic_color_table_Motherboard;
            for (int j = 0; j < basicTable.Length; j++)
            {
                if (basicTable[j] == Check_Color)
                {
                    object obj = FindName("lighting_basic_RadioButton" + (j + 1).ToString() + Check_BTN_Name);
                    RadioButton setCheck_basic_color = obj as RadioButton;
                    setCheck_basic_color.IsChecked = new bool?(true);
                    return setCheck_basic_color;
                }
            }
            // Recent slots are searched only after the basic table, so a colour present in both
            // selects the basic swatch.
            for (int j = 0; j < g_recent_color.Length; j++)
            {
                if (g_recent_color[j] == Check_Color)
                {
                    object obj = FindName("lighting_recent_RadioButton" + (j + 1).ToString() + Check_BTN_Name);
                    RadioButton setCheck_recent_color = obj as RadioButton;
                    setCheck_recent_color.IsChecked = new bool?(true);
                    return setCheck_recent_color;
                }
            }
            return null;
        }

        // Add new profile (lighting page)
        private bool select_new_profile_lighting(ref string ref_name)
        {
            // Shows the new-profile dialog under the mask. Returns false only when the entered
            // name already exists as a folder; in that case the list is pointed at it and ref_name
            // holds the name. Every other outcome, including a cancel or an exception, returns
            // true.
            try
            {
                string input_profile_name = string.Empty;
                MainWindow.main_mask_Rectangle.Visibility = System.Windows.Visibility.Visible;
                PopupNewProfile newprofile_popup = new PopupNewProfile(CommonFunction.Profile_Type.pLighting, "");
                newprofile_popup.Owner = MainWindow;
                newprofile_popup.ShowDialog();
                MainWindow.main_mask_Rectangle.Visibility = System.Windows.Visibility.Hidden;
                if (newprofile_popup.DialogResult.Value)
                {
                    input_profile_name = newprofile_popup.GetNewPorfileName();
                    string path = string.Empty;
                    // The entered name is joined to the profile path to test whether that profile
                    // folder already exists.
                    path = System.IO.Path.Combine(CommonFunction.lighting_profile_path, input_profile_name);
                    if (System.IO.Directory.Exists(path) == true)
                    {
                        for (int i = 0; i < lighting_profile_ComboBox.Items.Count; i++)
                        {
                            // ComboBoxItem.ToString() gives the type name, a colon and a space,
                            // then the content. The text after ": " is therefore the profile name,
                            // compared here without regard to case.
                            if (lighting_profile_ComboBox.Items[i].ToString().Substring(lighting_profile_ComboBox.Items[i].ToString().LastIndexOf(":") + 2).ToLower() == input_profile_name.ToLower())
                            {
                                lighting_profile_ComboBox.SelectedIndex = i;
                                break;
                            }
                        }
                        ref_name = input_profile_name;
                        return false;
                    }
                    else
                    {
                        // Creates the new profile from default lighting settings before it is made
                        // the active profile.
                        LightingProfileXML.ResetDefaultLightProfile(input_profile_name);
                    }
                    // Makes the new profile active, then reloads the page and rebuilds both combo
                    // boxes so the new entry appears and is selected.
                    this.lighting_profile_ComboBox_SelectionChanged_Action(input_profile_name, initial_profile_combobox: true);
                }
                else
                {
                    // On cancel, the list is rebuilt, which moves the selection from "+ New
                    // Profile" back to the current profile.
                    this.initial_lighting_profile_combobox();
                }
                newprofile_popup.Close();
                return true;
            }
            catch (Exception)
            {
            }
            return true;
        }

        // Action after user change the profile
        private void lighting_profile_ComboBox_SelectionChanged_Action(string content_name, bool initial_profile_combobox)
        {
            // Stores the chosen name as the active profile in the registry first, because
            // load_lighting_profile reads the name back from there.
            try
            {
                Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "LightingProfile", content_name);
                this.load_lighting_profile(initial_profile_combobox);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Packs one zone's behaviour into a 64-bit word. Bits 6, 7 or 8 select zone 0, 1 or 2, bit
        /// 16 is on/off, bits 24 to 31 hold effects, 32 to 39 the presence flags, 40 to 47 speed,
        /// 48 to 55 duration and 56 and up the type. Speed, duration and type each fit in one byte.
        /// </summary>
        public void Set_WMI_LightingEffects_Behavior(int index, bool state, int effects, int speed, int duration = 0, int type = 0)
        {
            // For the front zone with effect 4, the speed is moved into the duration field; the
            // check below then clears speed, because 4 is not 6, 7 or 8.
            if (effects == 4 && index == 0)
            {
                duration = speed;
            }

            UInt64 value = 0;

            // Speed is kept only for effects 6, 7 and 8 and is otherwise sent as 0, which also
            // clears its presence bit.
            if (effects != 6 && effects != 7 && effects != 8)
                speed = 0;

            int speedExist;
            if (speed == 0)
                speedExist = 0;
            else
                speedExist = 1;

            int durationExist;
            if (duration == 0)
                durationExist = 0;
            else
                durationExist = 1;

            // Bit 0 marks a nonzero speed, bit 1 a nonzero duration, and bit 2 is always set. For
            // example, front zone, effect 4, speed 3 gives duration 3, speed 0 and flags 0 | 2 | 4
            // = 6.
            UInt64 durationExistFlags = Convert.ToUInt64(((UInt32)speedExist) | durationExist << 1 | 0b100);

            if (state == true)
            {
                if (index == 0)
                {
                    // Example: zone 1, on, effect 6, speed 3, duration 0, type 0 gives flags 5 and
                    // the value 0x0000030506010080, byte by byte 0x80 (zone), 0x01 (on), 0x06,
                    // 0x05, 0x03.
                    value = ((UInt64)0b1000000 | Convert.ToUInt64(state == true ? 1 << 16 : 0) | ((UInt64)effects << 24) | (durationExistFlags << 32) | ((UInt64)speed << 40) | ((UInt64)duration << 48) | ((UInt64)type << 56));
                }
                else if (index == 1)
                {
                    value = ((UInt64)0b10000000 | Convert.ToUInt64(state == true ? 1 << 16 : 0) | ((UInt64)effects << 24) | (durationExistFlags << 32) | ((UInt64)speed << 40) | ((UInt64)duration << 48) | ((UInt64)type << 56));
                }
                else if (index == 2)
                {
                    value = ((UInt64)0b100000000 | Convert.ToUInt64(state == true ? 1 << 16 : 0) | ((UInt64)effects << 24) | (durationExistFlags << 32) | ((UInt64)speed << 40) | ((UInt64)duration << 48) | ((UInt64)type << 56));
                }
            }
            else
            {
                // An off command carries only the zone bit, with the on/off bit and all effect
                // fields left at zero.
                if (index == 0)
                {
                    value = ((UInt64)0b1000000 | Convert.ToUInt64(state == true ? 1 << 16 : 0));
                }
                else if (index == 1)
                {
                    value = ((UInt64)0b10000000 | Convert.ToUInt64(state == true ? 1 << 16 : 0));
                }
                else if (index == 2)
                {
                    value = ((UInt64)0b100000000 | Convert.ToUInt64(state == true ? 1 << 16 : 0));
                }
            }

            WMIFunction.SetAlririoGamingLEDBehavior(value).GetAwaiter();
            Thread.Sleep(30);
        }

        /// <summary>
        /// Packs a zone colour into a 64-bit word, using the same zone bits 6 to 8, with red in
        /// bits 16 to 23, green in 24 to 31, blue in 32 to 39 and luminance from bit 40. Then it
        /// pauses 30 ms.
        /// </summary>
        public void Set_WMI_LightingEffects_Color(int index, System.Windows.Media.Color color, int Luminance = 100)
        {
            UInt64 value = 0;
            UInt64 red = color.R;
            UInt64 green = color.G;
            UInt64 blue = color.B;

            if (index == 0)
            {
                // Example: zone 0, colour #FF8000, luminance 100 gives 0x0000640080FF0040.
                value = ((UInt64)0b1000000 | (red << 16) | (green << 24) | (blue << 32) | ((UInt64)Luminance << 40));
            }
            else if (index == 1)
            {
                value = ((UInt64)0b10000000 | (red << 16) | (green << 24) | (blue << 32) | ((UInt64)Luminance << 40));
            }
            else if (index == 2)
            {
                value = ((UInt64)0b100000000 | (red << 16) | (green << 24) | (blue << 32) | ((UInt64)Luminance << 40));
            }

            WMIFunction.SetAlririoGamingRGBSetting(value).GetAwaiter();
            Thread.Sleep(30);
        }
    }
}
