/*
 * The part of the main window that its other files rely on and do not hold: the window's state
 * with its starting values, the start-up work that follows InitializeComponent (style dictionary,
 * UI strings, image folder, the profile folder with its default profile, registry defaults, the
 * window-message hook and the log), and the handlers and helpers that the view and the code call.
 */
using System;
using System.IO;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using TsDotNetLib;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    public partial class HotKeyUI : Window
    {
        const int LOGPIXELSX = 88; // Number of pixels per logical inch along the screen width.
        const int LOGPIXELSY = 90; // Number of pixels per logical inch along the screen height.
        private const string LOG_REGISTRY_PATH = "SOFTWARE\\OEM\\PredatorSense\\Log";

        /// <summary>
        /// The profile folders live here, one folder per profile; names are joined on without a
        /// separator, so it ends with one.
        /// </summary>
        private string mainDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\PredatorSense\\ProfilePool\\";
        private string Default_content_name = "Default";
        private string Profile_content_name = string.Empty;
        private string Group_contennt_name = string.Empty;
        private string Macro_content_name = string.Empty;
        private string Click_edit_info = string.Empty;
        private string Select_macro = string.Empty;

        /// <summary>Characters trimmed from both ends of a typed profile name.</summary>
        private char[] all_whitespaces = new[] {
            ' ', '\u1680', '\u180E', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006',
            '\u2007', '\u2008', '\u2009', '\u200A', '\u202F', '\u205F', '\u3000', '\u2028', '\u2029', '\t',
            '\n', '\u000B', '\u000C', '\r', '\u0085', '\u00A0', '\u200B', '\uFEFF'
        };

        private bool new_profile_click = false;
        private bool profileList_select_nolock = true;
        private bool select_macro_rename = false;
        private bool fixDelay_need_SelectAll = false;
        private bool sys_fan2_support = false;
        private bool rgb_keyboard_support = false;
        private bool _degreeC = true;
        private bool g_cancel_processing = false;
        /// <summary>True until the first key of a recording, which has no delay in front of it.</summary>
        private bool first = true;
        private bool first_storyboard = true;

        private ListBoxItem g_listboxitem_temp;
        private ListBoxItem tempRemoveItem;
        private ListBoxItem currentProfileInstance;

        /// <summary>The key group shown, 1 to 3 (r, p, o).</summary>
        private int groupIndex = 1;
        private int keycount = 0;
        private int lastTime = 0;
        private int insertCount = 0;
        private int comboBoxSelectIndex = 0;
        private int current_index_number = 0;
        /// <summary>The backlight zone, 1 to 4, whose colour the colour popup sets.</summary>
        private int g_current_setting_color_index = 1;
        private int _Temp_CPU = -1;
        private int _Temp_SYS = -1;

        /// <summary>The key ("r2", "o5"...) waiting for a macro that is being created for it.</summary>
        private string tempLoc = string.Empty;
        private Viper_AssignmentWindow g_window;
        private TextBox comboBoxText;
        private ListBox sourcelbl;

        private CancellationTokenSource tokenSource;
        private Task<int> pollingTask;

        private string session_id = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();
        /// <summary>The overclock service: its pipe and its Windows service name.</summary>
        private string sPipeName = "ite_oc_service_pipe";
        private string ite_oc_service_name = "ite_OC_service";

        private string[] g_recent_color = new string[10] { "", "", "", "", "", "", "", "", "", "" };
        private string[] basic_color_table = new string[10] { "#FF0000", "#FFA000", "#FFFF00", "#64FF00", "#00FFFF", "#00B4FF", "#304FFE", "#FF3CFF", "#AA00FF", "#FFFFFF" };
        private Color KB_Color_Line_A;
        private Color KB_Color_Line_B;
        private Color KB_Color_Line_C;
        private Color KB_Color_Line_D;
        private ulong g_kbbl_data_intput = 0;

        private ManagementEventWatcher watcher;
        private Log _log;

        /// <summary>
        /// The constructor's work after InitializeComponent: the style dictionary and the images
        /// of the screen's DPI, the UI strings, the default profile, the registry defaults, the
        /// profile lists and the hook that lets WndProc receive the window messages.
        /// </summary>
        private void InitializeWindow()
        {
            // Below 120 DPI stays "96"; 120-143 gives "120", 144-191 "144" and from 192 "192".
            string _dpi = "96";
            double current_DPI = GetDpiX;
            if (current_DPI != 96)
            {
                if (current_DPI >= 120 && current_DPI < 144)
                    _dpi = "120";
                else if (current_DPI >= 144 && current_DPI < 192)
                    _dpi = "144";
                else if (current_DPI >= 192)
                    _dpi = "192";
            }
            ResourceDictionary resdict = null;
            try
            {
                resdict = Application.LoadComponent(new System.Uri("/PredatorSense;component/Style/" + _dpi + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            { }
            if (resdict != null)
                this.Resources = resdict;
            AdjustWindowSizeAndPos();

            Click_edit_info = Startup.langRd["MUI_Click_Edit_Info"].ToString();
            Group_contennt_name = Startup.langRd["MUI_Group"].ToString();
            Profile_content_name = Startup.langRd["MUI_Profile"].ToString();
            Macro_content_name = Startup.langRd["KUI_TAB_MACRO"].ToString();
            macro_name_TextBlock.Text = Startup.langRd["KUI_TAB_MACRO"].ToString() + " :";
            Select_macro = "--" + Startup.langRd["MUI_Select_Macro"].ToString() + "--";
            selectBox.Text = Select_macro;
            _imagepath = System.AppDomain.CurrentDomain.BaseDirectory + @"\Images\" + _dpi + @"\";
            if (Startup._TTFont)
            {
                this.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            if (!Directory.Exists(mainDir))
            {
                Directory.CreateDirectory(mainDir);
            }
            try
            {
                // The default profile is made once, when its folder is missing.
                if (!Directory.Exists(mainDir + Default_content_name))
                {
                    Directory.CreateDirectory(mainDir + Default_content_name);
                    Directory.CreateDirectory(mainDir + Default_content_name + "\\MacroKeyPool");
                    newMainXML(mainDir + Default_content_name, Default_content_name);
                }
            }
            catch (Exception) { }

            try
            {
                // Setting_OSD alone decides whether the setting defaults are written, light1 the
                // lighting ones (zones on, their colours, empty recent colours).
                if (!Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD"))
                {
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 1);
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey", 1);
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan", 0);
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 0);
                }
                if (!Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light1"))
                {
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light1", 1);
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light2", 1);
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light3", 1);
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "light4", 1);
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color1", "#FF0000");
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color2", "#0000FF");
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color3", "#00FF00");
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color4", "#FFFFFF");
                    for (int i = 1; i <= 10; i++)
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + i.ToString(), "");
                }

                OSD.IsChecked = (Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD") == 1) ? true : false;
                if ((bool)!OSD.IsChecked)
                    UpdateImage(OSD, "btn_checkbox.png");
                else
                    UpdateImage(OSD, "btn_checkbox_on.png");

                set_internal_speaker_volume(0);
                this.SourceInitialized += MainWindows_SourceInitialized;

                // The log is kept only when the registry names this program under the Log key.
                string sSourceAppName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
                if (Registry.ValueExistsLM(LOG_REGISTRY_PATH, sSourceAppName))
                {
                    String sLogFile = Environment.GetEnvironmentVariable("PROGRAMDATA") + @"\OEM\PredatorSense\Log\" + Environment.UserName + @"_" + sSourceAppName + ".log";
                    _log = new Log(sLogFile, sSourceAppName);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Shrinks the window to the work area, keeping its width to height ratio, and centres it.
        /// </summary>
        private void AdjustWindowSizeAndPos()
        {
            double workingWidth = System.Windows.SystemParameters.WorkArea.Width;
            double workingHeigth = System.Windows.SystemParameters.WorkArea.Height;
            double widthHeightRatio = this.Width / this.Height;

            if (this.Height > workingHeigth)
            {
                this.Height = workingHeigth;
                this.Width = this.Height * widthHeightRatio;
            }
            this.Left = (workingWidth / 2) - (this.Width / 2);
            this.Top = (workingHeigth / 2) - (this.Height / 2);
        }

        /// <summary>Minimising is allowed; any other state, such as maximised, goes back to Normal.</summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal;
        }

        #region key groups
        private void up_Click(object sender, RoutedEventArgs e)
        {
            Set_Key_Group(groupIndex + 1 > 3 ? 1 : (groupIndex + 1));
        }

        private void down_Click(object sender, RoutedEventArgs e)
        {
            Set_Key_Group(groupIndex - 1 < 1 ? 3 : (groupIndex - 1));
        }

        /// <summary>
        /// Shows the group and makes it the keyboard's active group through the gaming settings
        /// (Light_preset, group in byte 1), the group that set_internal_speaker_volume reads back.
        /// </summary>
        private void Set_Key_Group(int group)
        {
            groupIndex = group;
            UpdateMainGroup(groupIndex);
            SetWMI((ulong)TsDotNetLib.Constants.gSense_Event.Light_preset | ((ulong)group << 8));
        }

        /// <summary>A group name takes the same characters as a profile or macro name.</summary>
        private void showGroupName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            PreviewTextInput_CheckInvalidCharacters(sender, e);
        }

        /// <summary>
        /// Runs on the watcher's thread for each APGeEvent: bytes 7, 1, group report a new active
        /// key group, which is shown on the window's thread.
        /// </summary>
        public void WaitForWMIEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                byte[] _data = (byte[])e.NewEvent.Properties["EventDetail"].Value;
                if ((_data[0] == 7) && (_data[1] == 1) && (_data[2] != 0) && (_data[2] != groupIndex))
                {
                    groupIndex = _data[2];
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        UpdateMainGroup(groupIndex);
                    }));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Listens to every APGeEvent in root\WMI; funcWindow_Closing stops the watcher.</summary>
        private void WMIRegisterEvent()
        {
            try
            {
                ManagementScope scope = new ManagementScope(@"\root\WMI");
                scope.Connect();

                WqlEventQuery query = new WqlEventQuery();
                query.EventClassName = "APGeEvent";
                query.Condition = "";

                watcher = new ManagementEventWatcher(scope, query);
                watcher.EventArrived += new EventArrivedEventHandler(WaitForWMIEvent);
                watcher.Start();
            }
            catch (Exception)
            {
                watcher = null;
            }
        }
        #endregion

        #region profiles
        /// <summary>
        /// While a profile is being renamed the list stays on that profile.
        /// </summary>
        private void profileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!profileList_select_nolock && profileList.SelectedItem != g_listboxitem_temp)
                {
                    profileList.SelectedItem = g_listboxitem_temp;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes the named profile the current one: profileList is filled from the profile folders
        /// and the profile's entry is selected, which loads it (selectedProfileItemFocus).
        /// </summary>
        private void profileName_SelectionChanged_Action(string profile)
        {
            try
            {
                profileList.Items.Clear();
                ListBoxItem selected = null;
                foreach (String dir in Directory.GetDirectories(mainDir))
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
                    if (lbi.Content.Equals(profile))
                    {
                        selected = lbi;
                    }
                }
                if (selected != null)
                {
                    profileList.SelectedItem = selected;
                    profileList.ScrollIntoView(selected);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A copied or imported Main.xml still points its macro keys at the macros of the profile
        /// it came from: each macro key is pointed at the macro of that name in this profile's own
        /// pool, and the registry gets the new paths.
        /// </summary>
        private void rewrite_assign_macro_path(string profile)
        {
            try
            {
                string profilePath = System.IO.Path.Combine(mainDir, profile);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(profilePath + "\\Main.xml");
                foreach (XmlNode node in doc.SelectNodes("//KEY"))
                {
                    XmlElement key = (XmlElement)node;
                    if (key.GetAttribute("type").Equals(Startup.langRd["KUI_TAB_MACRO"].ToString()))
                    {
                        key.SetAttribute("path", profilePath + "\\macroKeyPool\\" + key.GetAttribute("userDefineName"));
                    }
                }
                doc.Save(profilePath + "\\Main.xml");
                setRegeditKey();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region macro page
        /// <summary>
        /// Opening the list drops a name half-typed into the box: the box shows the chosen macro
        /// (or the prompt) again, so no rename is taken from it when it loses focus.
        /// </summary>
        private void selectBox_DropDownOpened(object sender, EventArgs e)
        {
            try
            {
                ComboBoxItem item = selectBox.SelectedItem as ComboBoxItem;
                selectBox.Text = (item != null) ? item.Content.ToString() : Select_macro;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The fixed delay is read as a whole number of milliseconds: an empty box becomes "0" and
        /// "050" becomes "50".
        /// </summary>
        private void delayTime_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                delayTime.Text = (delayTime.Text == "") ? "0" : Convert.ToUInt32(delayTime.Text).ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>A drag that leaves the list leaves no drop line behind.</summary>
        private void listBoxView_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                foreach (dataItem di in listBoxView.Items)
                {
                    di.unshowLine();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region keyboard backlight
        /// <summary>The zone switches can be used only while the keyboard backlight is on.</summary>
        private void KBBK_CheckBox_Enable_Setting(bool enable)
        {
            onOffA.IsEnabled = enable;
            onOffB.IsEnabled = enable;
            onOffC.IsEnabled = enable;
            onOffD.IsEnabled = enable;
        }

        /// <summary>
        /// The keyboard backlight was switched (1 on, else off): the state is kept where the zone
        /// handlers read it, and the zones show the current profile's switches, or all off.
        /// </summary>
        private void RefreshKBBackLight(int state)
        {
            try
            {
                Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State", (uint)state);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                XmlElement light = (XmlElement)doc.SelectSingleNode("ROOT/light");
                KBBK_CheckBox_Enable_Setting(state == 1);
                onOffA.IsChecked = (state == 1) && light.GetAttribute("light1").Equals("1");
                onOffB.IsChecked = (state == 1) && light.GetAttribute("light2").Equals("1");
                onOffC.IsChecked = (state == 1) && light.GetAttribute("light3").Equals("1");
                onOffD.IsChecked = (state == 1) && light.GetAttribute("light4").Equals("1");
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Sends the zone colours to the keyboard through the gaming settings (Light_key,
        /// Custom_BK_Light): zone A in bytes 2-4, B in 6-8, C in 12-14, D in 16, 11 and 15. Without
        /// RGB support a zone is RED when it has the red of funcWindow_Loaded, else 0 (zone D BLUE).
        /// </summary>
        private void RefreshCustomKeyBKLight()
        {
            try
            {
                byte[] _data = new byte[17];
                _data[0] = (byte)TsDotNetLib.Constants.gSense_Event.Light_key;
                _data[1] = (byte)TsDotNetLib.Constants.LK_SubCmd.Custom_BK_Light;
                _data[10] = (byte)TsDotNetLib.Constants.gSense_Brightness_value.Disable;
                if (rgb_keyboard_support)
                {
                    _data[2] = KB_Color_Line_A.R; _data[3] = KB_Color_Line_A.G; _data[4] = KB_Color_Line_A.B;
                    _data[6] = KB_Color_Line_B.R; _data[7] = KB_Color_Line_B.G; _data[8] = KB_Color_Line_B.B;
                    _data[12] = KB_Color_Line_C.R; _data[13] = KB_Color_Line_C.G; _data[14] = KB_Color_Line_C.B;
                    _data[16] = KB_Color_Line_D.R; _data[11] = KB_Color_Line_D.G; _data[15] = KB_Color_Line_D.B;
                }
                else
                {
                    Color red = ColorFromString("#B40000");
                    _data[2] = (KB_Color_Line_A == red) ? (byte)TsDotNetLib.Constants.gSense_Color_select.RED : (byte)0;
                    _data[6] = (KB_Color_Line_B == red) ? (byte)TsDotNetLib.Constants.gSense_Color_select.RED : (byte)0;
                    _data[12] = (KB_Color_Line_C == red) ? (byte)TsDotNetLib.Constants.gSense_Color_select.RED : (byte)0;
                    _data[16] = (KB_Color_Line_D == red) ? (byte)TsDotNetLib.Constants.gSense_Color_select.RED : (byte)TsDotNetLib.Constants.gSense_Color_select.BLUE;
                }
                Task.Run(() => Win32API.PSSetWMI(_data));
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// A colour button opens the colour popup for its zone, with the recent colours painted and
        /// no colour checked, so that any colour picked raises Color_RadioButtob_Checked.
        /// </summary>
        private void Color_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender == onOffA_Color_Button)
                    g_current_setting_color_index = 1;
                else if (sender == onOffB_Color_Button)
                    g_current_setting_color_index = 2;
                else if (sender == onOffC_Color_Button)
                    g_current_setting_color_index = 3;
                else if (sender == onOffD_Color_Button)
                    g_current_setting_color_index = 4;

                for (int i = 1; i <= 10; i++)
                {
                    ((RadioButton)FindName("basic_RadioButton" + i.ToString())).IsChecked = false;
                    ((RadioButton)FindName("recent_RadioButton" + i.ToString())).IsChecked = false;
                }
                Set_Recent_Color_RadioButton(g_recent_color);
                color_Popup.PlacementTarget = (UIElement)sender;
                color_Popup.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the colour of the radio button to the zone of the open popup, as More_color_pick_Click
        /// sets the picker's: to the keyboard, the zone's button, the recent colours (when it is not
        /// a basic one), the registry and Main.xml.
        /// </summary>
        private void Color_RadioButtob_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                Color theColor = ((SolidColorBrush)((RadioButton)sender).Background).Color;

                ulong rgb_setting = (ulong)1 << (g_current_setting_color_index - 1);
                rgb_setting = rgb_setting | ((ulong)theColor.R << 8) | ((ulong)theColor.G << 16) | ((ulong)theColor.B << 24);
                set_rgb_kblight(rgb_setting);

                if (1 == g_current_setting_color_index)
                {
                    onOffA_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_A = theColor;
                }
                else if (2 == g_current_setting_color_index)
                {
                    onOffB_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_B = theColor;
                }
                else if (3 == g_current_setting_color_index)
                {
                    onOffC_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_C = theColor;
                }
                else if (4 == g_current_setting_color_index)
                {
                    onOffD_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_D = theColor;
                }

                string set_current_color_hex_value = string.Format("#{0:X2}{1:X2}{2:X2}", theColor.R, theColor.G, theColor.B);
                if (Array.IndexOf(basic_color_table, set_current_color_hex_value) < 0)
                {
                    Recent_Color_Sort(set_current_color_hex_value);
                }
                Set_Color_reg_xml(g_current_setting_color_index, set_current_color_hex_value);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
