/*
 * Viper_nonOC_MainWindow's constructor, its state fields and the members that its other parts
 * call: the zone colour choice, the profile list behind the profile combo, the macro paths of a
 * copied or imported profile, the keyboard backlight and gaming-settings requests, the WMI group
 * event and the window messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using TsDotNetLib;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    public partial class Viper_nonOC_MainWindow : System.Windows.Window
    {
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        // mainDir ends with a separator, as the profile code joins names to it directly.
        private string mainDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\PredatorSense\\ProfilePool\\";
        private string Default_content_name = "Default";
        private string Profile_content_name, Group_contennt_name, Macro_content_name, Select_macro, Click_edit_info;
        private string tempLoc = String.Empty;
        private string ite_oc_service_name = "ite_OC_service";
        private string session_id = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();
        // The same characters that Popup_New_Hotkey_Profile trims from a name.
        private char[] all_whitespaces = new[] { ' ', '\u1680', '\u180E', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006', '\u2007', '\u2008', '\u2009', '\u200A', '\u202F', '\u205F', '\u3000', '\u2028', '\u2029', '\t', '\n', '\u000B', '\u000C', '\r', '\u0085', '\u00A0', '\u200B', '\uFEFF' };

        private int groupIndex = 1, keycount, insertCount, lastTime, comboBoxSelectIndex, current_index_number;
        private int g_current_setting_color_index = 1;
        // -1 until the first reading arrives.
        private int _Temp_CPU = -1, _Temp_SYS = -1, _Temp_GPU = -1;
        private bool first = true, first_storyboard = true, profileList_select_nolock = true;
        private bool new_profile_click, select_macro_rename, fixDelay_need_SelectAll, rgb_keyboard_support, sys_fan2_support, _degreeC;

        private ListBoxItem currentProfileInstance, g_listboxitem_temp, tempRemoveItem;
        private ListBox sourcelbl;
        private TextBox comboBoxText;
        private Viper_AssignmentWindow g_window;
        private Color KB_Color_Line_A, KB_Color_Line_B, KB_Color_Line_C, KB_Color_Line_D;
        private string[] g_recent_color, basic_color_table;
        private CancellationTokenSource tokenSource;
        private Task<int> pollingTask;
        private ManagementEventWatcher watcher;
        // The zone glows, one for each activeDevice bit of the backlight pattern.
        private UIElement[] KB_Color_Line_RGB;
        private RGB_Setting rgb_setting_obj;

        /// <summary>The WASD keys show zone A's colour.</summary>
        private Color KB_Color_Line_A_Temp
        {
            get { return KB_Color_Line_A; }
        }

        /// <summary>
        /// The RGB effect that setKBBL sends: a fixed effect (time and style 0) in the zones'
        /// current colours.
        /// </summary>
        private class RGB_Setting
        {
            private Viper_nonOC_MainWindow window;
            public int time;
            public int style;

            public RGB_Setting(Viper_nonOC_MainWindow window)
            {
                this.window = window;
            }

            public Color color_1_rgb { get { return window.KB_Color_Line_A; } }
            public Color color_2_rgb { get { return window.KB_Color_Line_B; } }
            public Color color_3_rgb { get { return window.KB_Color_Line_C; } }
            public Color color_4_rgb { get { return window.KB_Color_Line_D; } }
        }

        public Viper_nonOC_MainWindow()
        {
            g_recent_color = new string[10] { "", "", "", "", "", "", "", "", "", "" };
            basic_color_table = new string[10] { "#FF0000", "#FFA000", "#FFFF00", "#64FF00", "#00FFFF", "#00B4FF", "#304FFE", "#FF3CFF", "#AA00FF", "#FFFFFF" };

            // The screen's DPI picks the image folder: 96, 120, 144 or 192.
            string _dpi = "96";
            double current_DPI = GetDpiX;
            if (current_DPI >= 192)
                _dpi = "192";
            else if (current_DPI >= 144)
                _dpi = "144";
            else if (current_DPI >= 120)
                _dpi = "120";

            this.InitializeComponent();
            // Startup holds the style dictionary for this DPI, with every resource the code looks up.
            this.Resources = Startup.styled;

            Click_edit_info = Startup.langRd["MUI_Click_Edit_Info"].ToString();
            Group_contennt_name = Startup.langRd["MUI_Group"].ToString();
            Profile_content_name = Startup.langRd["MUI_Profile"].ToString();
            Macro_content_name = Startup.langRd["KUI_TAB_MACRO"].ToString();
            macro_name_TextBlock.Text = Startup.langRd["KUI_TAB_MACRO"].ToString() + " :";
            Select_macro = "--" + Startup.langRd["MUI_Select_Macro"].ToString() + "--";
            selectBox.Text = Select_macro;
            _imagepath = AppDomain.CurrentDomain.BaseDirectory + "Images\\" + _dpi + "\\";
            if (Startup._TTFont)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            try
            {
                // The default profile is made once, with its MacroKeyPool folder and a new Main.xml.
                if (!Directory.Exists(mainDir + Default_content_name))
                {
                    Directory.CreateDirectory(mainDir + Default_content_name + "\\MacroKeyPool");
                    newMainXML(mainDir + Default_content_name, Default_content_name);
                }

                // Setting_OSD and light1 mark that the defaults have been written before.
                if (!Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_OSD"))
                {
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_OSD", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_StickyKey", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_FullFan", 0);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_MultiMedia", 0);
                }
                if (!Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light1"))
                {
                    string[] zone_colors = { "#FF0000", "#0000FF", "#00FF00", "#FFFFFF" };
                    for (int i = 1; i <= 4; i++)
                    {
                        Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light" + i, 1);
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color" + i, zone_colors[i - 1]);
                    }
                    for (int i = 1; i <= 10; i++)
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "recent_color" + i, "");
                }

                // Checking the box runs OSD_on, which shows its image; an unchecked box gets the off image here.
                OSD.IsChecked = Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_OSD") == 1;
                if (OSD.IsChecked == false)
                    UpdateImage(OSD, "btn_checkbox.png");

                KB_Color_Line_RGB = new UIElement[] { lightA, lightB, lightC, lightD };
                rgb_setting_obj = new RGB_Setting(this);
                reloadProfileName();
                this.SourceInitialized += MainWindows_SourceInitialized;
                this.Closing += Viper_nonOC_MainWindow_Closing;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the colour choice for the zone whose colour button was clicked: buttons A to D set
        /// g_current_setting_color_index to 1 to 4, the zone that the swatches and the picker change.
        /// </summary>
        private void Color_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                g_current_setting_color_index = Array.IndexOf(new object[] { onOffA_Color_Button, onOffB_Color_Button, onOffC_Color_Button, onOffD_Color_Button }, sender) + 1;
                color_Popup.IsOpen = true;
                Set_Recent_Color_RadioButton(g_recent_color);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives the chosen zone a basic or recent swatch's colour, the way More_color_pick_Click
        /// gives it a picked one. The swatch is unchecked again, so choosing it once more applies it
        /// again.
        /// </summary>
        private void Color_RadioButtob_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton swatch = (RadioButton)sender;
                swatch.IsChecked = false;
                Color color = ((SolidColorBrush)swatch.Background).Color;
                setKeyboardColor(((UInt64)1 << (g_current_setting_color_index - 1)) | ((UInt64)color.R << 8) | ((UInt64)color.G << 16) | ((UInt64)color.B << 24));

                Button[] color_buttons = { onOffA_Color_Button, onOffB_Color_Button, onOffC_Color_Button, onOffD_Color_Button };
                color_buttons[g_current_setting_color_index - 1].Background = new SolidColorBrush(color);
                if (g_current_setting_color_index == 1) KB_Color_Line_A = color;
                else if (g_current_setting_color_index == 2) KB_Color_Line_B = color;
                else if (g_current_setting_color_index == 3) KB_Color_Line_C = color;
                else if (g_current_setting_color_index == 4) KB_Color_Line_D = color;

                // Only a colour outside the basic table joins the recent ones.
                string color_string = ColorToRGB(color);
                if (Array.IndexOf(basic_color_table, color_string) < 0)
                    Recent_Color_Sort(color_string);
                Set_Color_reg_xml(g_current_setting_color_index, color_string);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The colour as "#RRGGBB", the form the registry and Main.xml keep.</summary>
        private string ColorToRGB(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        /// <summary>The zone switches can be used only while the backlight follows the profile.</summary>
        private void KBBK_CheckBox_Enable_Setting(bool enable)
        {
            onOffA.IsEnabled = enable;
            onOffB.IsEnabled = enable;
            onOffC.IsEnabled = enable;
            onOffD.IsEnabled = enable;
        }

        /// <summary>
        /// Fills profileList with the profile folders and selects the one named, which loads it
        /// through selectedProfileItemFocus.
        /// </summary>
        private void profileName_SelectionChanged_Action(string profile)
        {
            try
            {
                profileList.Items.Clear();
                foreach (String dir in Directory.GetDirectories(mainDir))
                {
                    ListBoxItem item = new ListBoxItem();
                    item.Content = dir.Substring(dir.LastIndexOf("\\") + 1);
                    item.Tag = dir;
                    item.Selected += selectedProfileItemFocus;
                    if (item.Content.ToString() != Default_content_name)
                    {
                        item.MouseDoubleClick += reNameProfile;
                    }
                    item.Style = (System.Windows.Style)this.Resources["MetroListBoxItemStyle"];
                    item.ContentTemplate = (DataTemplate)this.Resources["MetroListBoxItemTemplate"];
                    profileList.Items.Add(item);
                    if (item.Content.Equals(profile))
                    {
                        profileList.SelectedItem = item;
                        profileList.ScrollIntoView(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Points the macro keys in a copied or imported profile's Main.xml at that profile's own
        /// MacroKeyPool, in the form the other writers use, then copies the profile to the registry.
        /// </summary>
        private void rewrite_assign_macro_path(string profile)
        {
            try
            {
                string profilePath = mainDir + profile;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(profilePath + "\\Main.xml");
                foreach (XmlElement key in doc.SelectNodes("//KEY"))
                {
                    if (key.GetAttribute("type") == Startup.langRd["KUI_TAB_MACRO"].ToString())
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

        /// <summary>
        /// True when the model's keyboard takes per-zone RGB colours from its own controller, as the
        /// RGB_Keyboard_Support value (read in funcWindow_Loaded) reports.
        /// </summary>
        private bool Get_CurrentModelID_companyID()
        {
            return rgb_keyboard_support;
        }

        /// <summary>
        /// Stands in for the RGB lighting write of an effect: the zone pattern in config goes to the
        /// service as command 11, shifted to bit 40 plus 8, as getGroupColor sends it. Runs on a
        /// pool thread.
        /// </summary>
        private void setBacklight(WriteRGBInfo w)
        {
            try
            {
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                cline_stream.Connect();
                IPCMethods.SendCommandByNamedPipe(cline_stream, 11, new object[] { w.config << 40 | 0x08 });
                cline_stream.WaitForPipeDrain();
                cline_stream.Read(new byte[9], 0, 9);
                cline_stream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends the zone colours as the gaming-settings Light_key command: zone A in bytes 2-4, B in
        /// 6-8, C in 12-14 and D in 16, 11 and 15. Without RGB support a zone sends RED when it has
        /// the red default, else 0 (zone D: BLUE). As in Viper_MainWindow, the whole buffer goes.
        /// </summary>
        private async void RefreshCustomKeyBKLight()
        {
            try
            {
                byte[] _data = new byte[17];
                _data[0] = (byte)TsDotNetLib.Constants.gSense_Event.Light_key;
                _data[1] = (byte)TsDotNetLib.Constants.LK_SubCmd.Custom_BK_Light;
                _data[10] = (byte)TsDotNetLib.Constants.gSense_Brightness_value.Disable;
                int[][] zone_bytes = { new[] { 2, 3, 4 }, new[] { 6, 7, 8 }, new[] { 12, 13, 14 }, new[] { 16, 11, 15 } };
                Color[] zone_colors = { KB_Color_Line_A, KB_Color_Line_B, KB_Color_Line_C, KB_Color_Line_D };
                for (int i = 0; i < 4; i++)
                {
                    if (rgb_keyboard_support)
                    {
                        _data[zone_bytes[i][0]] = zone_colors[i].R;
                        _data[zone_bytes[i][1]] = zone_colors[i].G;
                        _data[zone_bytes[i][2]] = zone_colors[i].B;
                    }
                    else if (zone_colors[i] == ColorFromString("#B40000"))
                        _data[zone_bytes[i][0]] = (byte)TsDotNetLib.Constants.gSense_Color_select.RED;
                    else if (i == 3)
                        _data[zone_bytes[i][0]] = (byte)TsDotNetLib.Constants.gSense_Color_select.BLUE;
                }
                await Task.Run(() =>
                {
                    Win32API.PSSetWMI(_data);
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets a gaming setting. A lighting-preset reply names the active key group in byte 1, which
        /// the key page then shows.
        /// </summary>
        private async void SetWMI(ulong intput)
        {
            try
            {
                byte[] data = await Task.Run(() => Win32API.PSSetWMI(intput));
                if (data != null && data[0] == (byte)TsDotNetLib.Constants.gSense_Event.Light_preset && data[1] != 0)
                {
                    groupIndex = data[1];
                    UpdateMainGroup(groupIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Watches root\WMI for APGeEvent, which the laptop raises when its group key is pressed.
        /// Where the class is missing, watcher stays null.
        /// </summary>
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

        /// <summary>
        /// An event with bytes 7, 1 and a new group number switches the key page to that group.
        /// </summary>
        private void WaitForWMIEvent(object sender, EventArrivedEventArgs e)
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

        /// <summary>
        /// Asks the polling loop to stop; Viper_nonOC_MainWindow_Closing then waits for it and frees
        /// the token source.
        /// </summary>
        private void PollingStop()
        {
            if (tokenSource != null)
                tokenSource.Cancel();
        }

        /// <summary>
        /// A change of KBBackLight_State applies the current profile again, which enables or switches
        /// off the zones by it. A macro named in the assignment window is created here.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == (int)TsDotNetLib.Constants.UIMessages.KBBL_STATE_CHANGE)
            {
                selectedProfileItemFocus(currentProfileInstance, null);
            }
            else if (msg == (int)TsDotNetLib.Constants.UIMessages.ADD_NEW_MACRO)
            {
                newMacroFunc(g_window.GetNewName());
                this.selectBox.SelectedIndex = -1;
                this.selectBox.Text = Select_macro;
            }
            return IntPtr.Zero;
        }
    }
}

// The project namespace that Viper_nonOC_MainWindow.xaml.cs names in a using line; nothing is in it.
namespace PredatorSense.ControllerMethods
{
}
