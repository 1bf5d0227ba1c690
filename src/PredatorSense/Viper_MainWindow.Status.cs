/*
 * Drives the main status window: when it loads it reads saved settings from the registry,
 * registers for hardware events, sets up images and the temperature unit, and starts a background
 * loop that refreshes the readings every five seconds. Each reading method asks a local service
 * over a named pipe, decodes fixed byte offsets in the reply, and hands the label updates back to
 * the UI thread with the Dispatcher. Events come in two ways. Lighting-group changes arrive from a
 * WMI event watcher, and power and keyboard backlight changes arrive as window messages caught by
 * a hook on the window handle. The cached temperatures _Temp_CPU, _Temp_SYS and _Temp_GPU,
 * together with the _degreeC flag, let a switch of unit redraw the readings at once. Closing
 * cancels the polling token and stops the watcher.
 */
using System;
using System.IO.Pipes;
using System.Management;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Diagnostics;
using TsDotNetLib;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using System.ServiceProcess;
using System.Threading;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Reflection;
using static PredatorSense.CommonFunction;
using static PredatorSense.Win32API;
using static TsDotNetLib.RunCmd;

namespace PredatorSense
{
    public partial class Viper_MainWindow : Window
    {
        /// <summary>
        /// Runs once when the window has loaded, and the order of steps matters. The cached power
        /// limit, first status query and WMI watcher come before the UI is shown, and the polling
        /// loop starts only after the images and unit are set. The whole handler is one try block,
        /// so any exception skips every later step without notice.
        /// </summary>
        private void funcWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cached limit is later compared with byte 12 of each WMI reply, so that only
                // changed values are written back under the same value name.
                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "PowerLimit"))
                {
                    g_power_percentage_limit = TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "PowerLimit", 0);
                }

                Get_Gaming_Sys_info(0);

                // If registration fails, watcher stays null, and funcWindow_Closing checks for
                // that before stopping it.
                WMIRegisterEvent();

                // Making mainUI visible raises mainUI_IsVisibleChanged, which is what starts the
                // left and right entrance storyboards.
                mainUI.Visibility = System.Windows.Visibility.Visible;

                // A missing DegreeC value is created as 1, so Celsius is the default. An existing
                // value is read through ReadReg, where any value other than 1, including an
                // unreadable one (which gives 0), selects Fahrenheit.
                if (!TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC"))
                {
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 1);
                    _degreeC = true;
                }
                else if (1 == ReadReg("SOFTWARE\\OEM\\PredatorSense", "DegreeC"))
                {
                    _degreeC = true;
                }
                else
                {
                    _degreeC = false;
                }


                if (_degreeC)
                {
                    UpdateImage(this.btn_DegreeC, "btn_cf_c_on.png");
                    UpdateImage(this.btn_DegreeF, "btn_cf_f_off.png");
                }
                else
                {
                    UpdateImage(this.btn_DegreeC, "btn_cf_c_off.png");
                    UpdateImage(this.btn_DegreeF, "btn_cf_f_on.png");
                }
                // These unit labels are rewritten again by TempratureString every time a reading
                // is formatted.
                CPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                GPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                SYSTEM_temp_unit.Content = _degreeC ? "˚C" : "˚F";

                UpdateImage(this.main_bg, "bg.png");
                UpdateImage(this.title, "title.png");
                UpdateImage(this.logo, "logo.png");
                UpdateImage(this.Klogo, "logo.png");
                UpdateImage(this.main_bg_center, "img_center_logoboard.png");
                initial_OC_style();


                OC_notice_state_initial();
                // The laptop picture is chosen by the model name stored in the registry with
                // ".png" added. When UpdateImage reports failure, or the value is missing, a fixed
                // default picture is used instead.
                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st"))
                {
                    string _nb_name = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st");
                    if (!UpdateImage(this.nb_Image, _nb_name + ".png"))
                        UpdateImage(this.nb_Image, "Predator G9-791.png");
                }
                else
                    UpdateImage(this.nb_Image, "Predator G9-791.png");


                UpdateImage(this.ic_profile, "ic_profile.png");
                UpdateImage(this.ic_temp, "ic_temp.png");
                UpdateImage(this.ic_fan, "ic_fan.png");
                UpdateImage(this.ic_div, "ic_div.png");

                UpdateImage(this.recordDelayR, "btn_radiobtn.png");
                UpdateImage(this.fixDelayR, "btn_radiobtn.png");
                UpdateImage(this.noDelayR, "btn_radiobtn.png");
                UpdateImage(this.bg_inner, "inner.png");
                UpdateImage(this.Klogo, "logo.png.png");
                UpdateImage(this.keyAssignBackgroud, "keyAssignBackgroud.png");
                UpdateImage(this.macroBackgroud, "keyAssignBackgroud.png");
                UpdateImage(this.backB, "back.png");
                UpdateImage(this.lightBackgroud, "keyAssignBackgroud.png");
                UpdateImage(this.onOffA, "btn_switch_bg_off.png");
                UpdateImage(this.onOffB, "btn_switch_bg_off.png");
                UpdateImage(this.onOffC, "btn_switch_bg_off.png");
                UpdateImage(this.onOffD, "btn_switch_bg_off.png");

                // A fresh token source is made on every load, and PollingStop cancels it. The
                // polling task checks the token only at the top of each cycle.
                tokenSource = new CancellationTokenSource();
                pollingMainWindowsStatus(tokenSource.Token);

                // The first-launch path runs only when First_Launch exists and is 0. A missing
                // value skips it entirely.
                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch") && (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch", 0) == 0))
                {
                    SetWMI(0x100000004ul);
                    configurationWindow(null, null);
                }

                GroupNameTitle.Text = GroupNameTitle.Text + " :";

                // Registry names are 1-based while the array is 0-based. An array of length 3
                // reads recent_color1, recent_color2 and recent_color3 into indexes 0 to 2.
                for (int i = 0; i < g_recent_color.Length; i++)
                {
                    g_recent_color[i] = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + (i + 1));
                }

                // If the value is absent, rgb_keyboard_support keeps its field default. Only a
                // stored 1 turns it on.
                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "RGB_Keyboard_Support"))
                {
                    rgb_keyboard_support = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "RGB_Keyboard_Support", 0) == 1) ? true : false;
                }

                // Without RGB support the per-zone colour buttons are hidden, and each on/off
                // switch is shifted 20 units left to close the gap they leave.
                if (!rgb_keyboard_support)
                {
                    onOffA_Color_Button.Visibility = Visibility.Hidden;
                    onOffB_Color_Button.Visibility = Visibility.Hidden;
                    onOffC_Color_Button.Visibility = Visibility.Hidden;
                    onOffD_Color_Button.Visibility = Visibility.Hidden;
                    onOffA.Margin = new Thickness(-20, 0, 0, 0);
                    onOffB.Margin = new Thickness(-20, 0, 0, 0);
                    onOffC.Margin = new Thickness(-20, 0, 0, 0);
                    onOffD.Margin = new Thickness(-20, 0, 0, 0);

                    // The zones get fixed colours. RefreshCustomKeyBKLight compares these exact
                    // colours when it builds the non-RGB command, so changing one here changes
                    // what is sent to the hardware.
                    KB_Color_Line_A = ColorFromString("#B40000");
                    KB_Color_Line_B = ColorFromString("#B40000");
                    KB_Color_Line_C = ColorFromString("#B40000");
                    KB_Color_Line_D = ColorFromString("#0053E3");
                    WASD_zone1.Fill = new SolidColorBrush(ColorFromString("#B40000"));
                    WASD_zone3.Fill = new SolidColorBrush(ColorFromString("#B40000"));
                    WASD_KB.Fill = new SolidColorBrush(ColorFromString("#700808"));
                    TLDR_KB.Fill = new SolidColorBrush(ColorFromString("#700808"));
                }
                else
                {

                    // With RGB support, the zone colours start from the colour buttons'
                    // backgrounds. If a background is not a SolidColorBrush, the cast throws and
                    // the rest of the load is abandoned.
                    KB_Color_Line_A = ((SolidColorBrush)onOffA_Color_Button.Background).Color;
                    KB_Color_Line_B = ((SolidColorBrush)onOffB_Color_Button.Background).Color;
                    KB_Color_Line_C = ((SolidColorBrush)onOffC_Color_Button.Background).Color;
                    KB_Color_Line_D = ((SolidColorBrush)onOffD_Color_Button.Background).Color;
                }

                // The current profile is applied once the keyboard's colour support and zone
                // colours are known.
                reloadProfileName();
            }
            catch (Exception ex)
            {
            }
        }

        private void funcWindow_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks the launcher to start only those helper components that are not already running.
        /// Each one found adds a "-no..." switch so that the launcher skips it.
        /// </summary>
        private void EnsureProcessesAlive()
        {
            try
            {
                string parameter = "-noui";
                // ll counts the helpers still missing. It starts at 3 and drops by one for each
                // helper found, either by process name or by window class and title.
                int ll = 3;
                if (Process.GetProcessesByName("PSSvc").Length != 0)
                {
                    parameter += " -nopssvc";
                    ll--;
                }
                if (FindWindow("PSADMINAGENT", "PSAdminAgent") != IntPtr.Zero)
                {
                    parameter += " -nopsadminagent";
                    ll--;
                }
                if (FindWindow("PSAGENT", "PSAgent") != IntPtr.Zero)
                {
                    parameter += " -nopsagent";
                    ll--;
                }

                // Example: if only PSSvc is running, parameter is "-noui -nopssvc" and ll is 2, so
                // the launcher is started. If all three are found, ll is 0 and nothing is started.
                if (ll > 0)
                {
                    // The launcher is looked up next to this assembly, and is started with show
                    // command 0, which is SW_HIDE, so no window appears.
                    ShellExecute(IntPtr.Zero, null, System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\PSLauncher.exe",
                         parameter, null, 0);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fires on every move, so the application-wide properties "x" and "y" always hold the
        /// latest top-left corner of the window.
        /// </summary>
        private void funcWindow_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                App.Current.Properties["x"] = this.Left;
                App.Current.Properties["y"] = this.Top;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Hover image for the back button. The next handler restores the normal image when the
        /// pointer leaves.
        /// </summary>
        private void returnMainB_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                UpdateImage(this.backB, "back_h.png");
            }
            catch (Exception ex)
            {
            }
        }

        private void returnMainB_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                UpdateImage(this.backB, "back.png");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The sender is cast with "as". A sender that is not a dataItem gives null, and the
        /// resulting exception is swallowed, so nothing changes.
        /// </summary>
        private void listboxViewItems_GotFocus(object sender, MouseEventArgs e)
        {
            try
            {
                dataItem item = (sender as dataItem);
                item.setBackground(255, 64, 64, 64);
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Same call as the focus handler, with 37 in place of 64, which returns the item to its
        /// resting background.
        /// </summary>
        private void listboxViewItems_LostFocus(object sender, MouseEventArgs e)
        {
            try
            {
                dataItem item = (sender as dataItem);
                item.setBackground(255, 37, 37, 37);
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// The checkbox image and the stored Setting_OSD value move together: 1 when on here, 0 in
        /// OSD_off.
        /// </summary>
        private void OSD_on(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateImage(this.OSD, "btn_checkbox_on.png");
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 1);
            }
            catch (Exception ex)
            {
            }
        }

        private void OSD_off(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateImage(this.OSD, "btn_checkbox.png");
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 0);
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Fires both when mainUI is shown and when it is hidden, and the storyboards run in either
        /// case. On the first call only, they are delayed by 200 ms on a separate thread, so the UI
        /// thread never sleeps.
        /// </summary>
        private void mainUI_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (first_storyboard)
                {
                    System.Threading.ThreadStart mainUIIsVisibleChanged = new System.Threading.ThreadStart(() =>
                    {
                        // The flag is cleared on the worker thread before the delay, so any later
                        // call takes the immediate branch.
                        first_storyboard = false;
                        System.Threading.Thread.Sleep(200);
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate ()
                        {
                            this.BeginStoryboard((Storyboard)this.Resources["LeftStoryBoard"]);
                            this.BeginStoryboard((Storyboard)this.Resources["RightStoryBoard"]);
                        }));
                    });
                    new System.Threading.Thread(mainUIIsVisibleChanged).Start();
                }
                else
                {
                    this.BeginStoryboard((Storyboard)this.Resources["LeftStoryBoard"]);
                    this.BeginStoryboard((Storyboard)this.Resources["RightStoryBoard"]);
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Switches to Celsius, stores 1 in DegreeC for the next launch, swaps the button images
        /// and redraws every cached reading in the new unit.
        /// </summary>
        private void btn_DegreeC_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                _degreeC = true;

                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 1);
                UpdateImage(this.btn_DegreeC, "btn_cf_c_on.png");
                UpdateImage(this.btn_DegreeF, "btn_cf_f_off.png");
                CPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                GPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                SYSTEM_temp_unit.Content = _degreeC ? "˚C" : "˚F";

                // -1 is treated as "no reading yet", so a label that never got a value keeps its
                // placeholder instead of showing a converted -1.
                if (_Temp_CPU != -1)
                {
                    // The pack URI points at the font folder inside the application's resources.
                    // The font is applied only when Startup._TTFont is set.
                    if (Startup._TTFont)
                        CPU_temp.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    CPU_temp.Content = TempratureString(_Temp_CPU);
                }
                if (_Temp_SYS != -1)
                {
                    if (Startup._TTFont)
                        SYSTEM_temp.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    SYSTEM_temp.Content = TempratureString(_Temp_SYS);
                }
                if (_Temp_GPU != -1)
                {
                    if (Startup._TTFont)
                        GPU_temp.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    GPU_temp.Content = TempratureString(_Temp_GPU);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The hover image is shown only while Celsius is not selected. The early return keeps the
        /// "on" image on the active button.
        /// </summary>
        private void btn_DegreeC_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (_degreeC)
                    return;

                UpdateImage(this.btn_DegreeC, "btn_cf_c_off_hover.png");
            }
            catch (Exception ex)
            {
            }
        }

        private void btn_DegreeC_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (_degreeC)
                    return;

                UpdateImage(this.btn_DegreeC, "btn_cf_c_off.png");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Mirror of the Celsius handler: it stores 0 in DegreeC and redraws the cached Celsius
        /// values converted to Fahrenheit.
        /// </summary>
        private void btn_DegreeF_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                _degreeC = false;

                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 0);
                UpdateImage(this.btn_DegreeC, "btn_cf_c_off.png");
                UpdateImage(this.btn_DegreeF, "btn_cf_f_on.png");
                CPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                GPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                SYSTEM_temp_unit.Content = _degreeC ? "˚C" : "˚F";

                if (_Temp_CPU != -1)
                {
                    if (Startup._TTFont)
                        CPU_temp.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    CPU_temp.Content = TempratureString(_Temp_CPU);
                }
                if (_Temp_SYS != -1)
                {
                    if (Startup._TTFont)
                        SYSTEM_temp.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    SYSTEM_temp.Content = TempratureString(_Temp_SYS);
                }
                if (_Temp_GPU != -1)
                {
                    if(Startup._TTFont)
                        GPU_temp.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    GPU_temp.Content = TempratureString(_Temp_GPU);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The hover image applies only while Fahrenheit is not selected. If _degreeC is false,
        /// Fahrenheit is already active and the handler returns early.
        /// </summary>
        private void btn_DegreeF_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (!_degreeC)
                    return;
                UpdateImage(this.btn_DegreeF, "btn_cf_f_off_hover.png");
            }
            catch (Exception ex)
            {
            }
        }

        private void btn_DegreeF_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (!_degreeC)
                    return;

                UpdateImage(this.btn_DegreeF, "btn_cf_f_off.png");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Formats a Celsius integer in the current unit and, as a side effect, sets all three unit
        /// labels to match. Fahrenheit is F = C × 9/5 + 32, truncated by the int cast: 37 °C gives
        /// 98.6, which is shown as 98. Any exception gives an empty string.
        /// </summary>
        private string TempratureString(int degreeC)
        {
            string _temp_str;
            try
            {
                _temp_str = String.Empty;
                if (_degreeC)
                {
                    _temp_str = degreeC.ToString();
                    CPU_temp_unit.Content = "˚C";
                    GPU_temp_unit.Content = "˚C";
                    SYSTEM_temp_unit.Content = "˚C";
                }
                else
                {
                    float fTempDegree = (degreeC * 9.0f / 5.0f) + 32.0f;
                    _temp_str = ((int)(fTempDegree)).ToString();
                    CPU_temp_unit.Content = "˚F";
                    GPU_temp_unit.Content = "˚F";
                    SYSTEM_temp_unit.Content = "˚F";
                }
            }
            catch (Exception ex)
            {
                _temp_str = String.Empty;
            }
            return _temp_str;
        }

        /// <summary>
        /// Reads a value as an int from HKLM through the 32-bit registry view. It returns 0 both
        /// when the subkey is missing (the null dereference is caught) and when the value is
        /// missing.
        /// </summary>
        public int ReadReg(string path, string key)
        {
            try
            {
                int ret = 0;
                RegistryKey rkRegBase = null;
                rkRegBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                rkRegBase = rkRegBase.OpenSubKey(path);
                // Convert.ToInt32(null) returns 0, so a missing value gives 0 without an
                // exception.
                ret = Convert.ToInt32(rkRegBase.GetValue(key));
                return ret;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Asks the service for temperatures and fan speeds, then applies them on the UI thread. It
        /// is called from the polling task every five seconds.
        /// </summary>
        private void GetTemperatureAndFanSpeed()
        {
            NamedPipeClientStream pipeClient = null;
            try
            {
                {
                    // Connect() without a timeout waits until the server end of the pipe is
                    // available.
                    pipeClient = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                    pipeClient.Connect();
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pipeClient, (int)TsDotNetLib.Constants.APSGCmd_Req.GetTemperatureAndFanSpeed);
                    pipeClient.WaitForPipeDrain();
                    // The reply is 61 bytes. From offset 5, each reading is an 8-byte field in
                    // machine byte order, spaced 12 bytes apart: 5, 17, 29, 41, 53.
                    byte[] _data = new byte[61];
                    pipeClient.Read(_data, 0, _data.Length);

                    ulong cpu_temperature = BitConverter.ToUInt64(_data, 5);
                    ulong cpu_fan_speed = BitConverter.ToUInt64(_data, 17);
                    ulong sys_temperature = BitConverter.ToUInt64(_data, 29);
                    ulong sys_fan1_speed = BitConverter.ToUInt64(_data, 41);
                    ulong sys_hsm4_temperature = BitConverter.ToUInt64(_data, 53);

                    // BeginInvoke queues the update and returns, so the pipe is closed without
                    // waiting for the UI. The decoded values are captured in the closure.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                    delegate ()
                    {
                        // The low byte of each field acts as a status, and only when it is 0 are
                        // bits 8–23 used as the value. For example, 0x4100 gives (0x4100 >> 8) &
                        // 0xffff = 65, shown as 65 °C or 149 °F. A field with a nonzero low byte
                        // leaves its label unchanged.
                        if ((cpu_temperature & 0xff) == 0)
                        {
                            // The raw Celsius value is cached so that the unit buttons can redraw
                            // it without a new pipe request.
                            _Temp_CPU = (int)((cpu_temperature >> 8) & 0xffff);
                            CPU_temp.Content = TempratureString((int)((cpu_temperature >> 8) & 0xffff));
                        }
                        if ((cpu_fan_speed & 0xff) == 0)
                        {
                            CPU_rpm.Content = ((cpu_fan_speed >> 8) & 0xffff).ToString();
                        }
                        if ((sys_temperature & 0xff) == 0)
                        {
                            _Temp_SYS = (int)((sys_temperature >> 8) & 0xffff);
                            SYSTEM_temp.Content = TempratureString((int)((sys_temperature >> 8) & 0xffff));
                        }
                        if ((sys_fan1_speed & 0xff) == 0)
                        {
                            SYSTEM_rpm.Content = ((sys_fan1_speed >> 8) & 0xffff).ToString();
                        }
                    }));

                    pipeClient.Close();
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (pipeClient != null)
                    pipeClient.Close();
            }
        }

        /// <summary>
        /// Reads the CPU clock through the same named pipe, but only while the service named by
        /// ite_oc_service_name is running.
        /// </summary>
        private void GetCPUFrequency()
        {
            ServiceController service = null;
            NamedPipeClientStream pipeClient = null;
            try
            {
                service = new ServiceController(ite_oc_service_name);

                // Checking the service first avoids the wait in Connect() when nothing is serving
                // the pipe.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    pipeClient = new NamedPipeClientStream(
                            ".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                    pipeClient.Connect();
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pipeClient, (int)TsDotNetLib.Constants.APSGCmd_Req.GetCPUFrequency, 0x2u);
                    pipeClient.WaitForPipeDrain();
                    // The reply is 9 bytes, and the frequency is a 32-bit integer at offset 5.
                    byte[] _data = new byte[9];
                    pipeClient.Read(_data, 0, _data.Length);

                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                    delegate ()
                    {
                        // A zero reading is ignored, so the label keeps the last nonzero value it
                        // showed.
                        if ((uint)BitConverter.ToInt32(_data, 5) != 0)
                        {
                            cpu_frequency_label.Content = BitConverter.ToInt32(_data, 5).ToString();
                        }
                    }));

                    pipeClient.Close();
                }
                if (service != null)
                    service.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (pipeClient != null)
                    pipeClient.Close();
                if (service != null)
                    service.Close();
            }
        }

        /// <summary>
        /// Starts one background task that calls every reader in a fixed order and then sleeps five
        /// seconds. Each reader does its own pipe or WMI work and marshals its own UI updates.
        /// </summary>
        private void pollingMainWindowsStatus(CancellationToken token)
        {
            try
            {
                pollingTask = new Task<int>(() =>
                {
                    while (true)
                    {
                        if (!token.IsCancellationRequested)
                        {
                            GetCPUFrequency();
                            GetGPUInfo(GPU_Info_Type.Frequency);
                            GetGPUInfo(GPU_Info_Type.Temperature);
                            Get_Gaming_Sys_info(0);
                            GetTemperatureAndFanSpeed();
                            GetGPUInfo(GPU_Info_Type.FanSpeed);
                        }
                        else
                        {
                            return 0;
                        }
                        // The token is checked only after this sleep, so after cancellation the
                        // task can run for up to five seconds more before it returns 0.
                        Thread.Sleep(5000);
                    }
                });
                pollingTask.Start();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stops polling and the WMI watcher. watcher is null when WMIRegisterEvent failed, which
        /// is why it is checked.
        /// </summary>
        private void funcWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                PollingStop();
                if (null != watcher)
                    watcher.Stop();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The window handle first exists at SourceInitialized, so this is the earliest point where
        /// WndProc can be hooked to receive the custom UI messages.
        /// </summary>
        private void MainWindows_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                WindowInteropHelper wih = new WindowInteropHelper(this);
                HwndSource hs = PresentationSource.FromVisual(this) as HwndSource;
                hs.AddHook(new HwndSourceHook(WndProc));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles the custom messages: keyboard backlight state, new macro, power source, and
        /// power-percentage change. It always returns zero and never sets handled, so WPF keeps its
        /// normal processing of every message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            if (msg == (int)TsDotNetLib.Constants.UIMessages.KBBL_STATE_CHANGE)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name, "Message: UICMD_KBBL_STATE_CHANGE");
                RefreshKBBackLight(wParam.ToInt32());
            }
            else if (msg == (int)TsDotNetLib.Constants.UIMessages.ADD_NEW_MACRO)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name, "Message: UICMD_ADD_NEW_MACRO");
                // The new macro is created from the name held by g_window. The combo box is then
                // cleared and shows the Select_macro placeholder text.
                newMacroFunc(g_window.GetNewName());
                this.selectBox.SelectedIndex = -1;
                this.selectBox.Text = Select_macro;
            }
            else if (msg == (int)TsDotNetLib.Constants.UIMessages.PWS_CHANGE)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name, "Message: UICMD_PWS_CHANGE, wParam: " + wParam.ToInt32() + " lParam: " + lParam.ToInt32());
                // While g_lowpoer is set, the power-source value from wParam is ignored and 0 is
                // always passed.
                if (g_lowpoer)
                    do_power_source_change(0);
                else
                    do_power_source_change(wParam.ToInt32());
            }
            else if (msg == (int)TsDotNetLib.Constants.UIMessages.PWS_PERCENTAGE_CHANGE)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name, "Message: UICMD_PWS_PERCENTAGE_CHANGE, wParam: " + wParam.ToInt32() + " lParam: " + lParam.ToInt32());
                // wParam 1 means low power. do_power_source_change is called only when the state
                // actually flips, with 0 for low and 1 otherwise, and the flag it sets is what the
                // power-source branch above reads.
                bool isLowPower = (wParam.ToInt32() == 1) ? true : false;
                if (isLowPower != g_lowpoer)
                {
                    g_lowpoer = isLowPower;
                    do_power_source_change((wParam.ToInt32() == 1) ? 0 : 1);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Cancels the polling token, waits 100 ms on the calling thread and drops the task
        /// reference. It does not wait for the task itself to finish.
        /// </summary>
        private async void PollingStop()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
                Thread.Sleep(100);
            }
            if (pollingTask != null)
            {
                {
                    pollingTask = null;
                }
            }
            await Task.Delay(0);
        }

        /// <summary>
        /// Runs on the WMI watcher's thread for each APGeEvent. The event's EventDetail bytes
        /// decide whether the lighting group shown in the main view changes.
        /// </summary>
        public void WaitForWMIEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                byte[] _data = (byte[])e.NewEvent.Properties["EventDetail"].Value;

                // Only events whose first two bytes are 7 and 1 apply. A group value of 0, or one
                // equal to the current groupIndex, is ignored, so repeated events cause no redraw.
                if ((_data[0] == 7) && (_data[1] == 1) && (_data[2] != 0) && (_data[2] != groupIndex))
                {
                    // groupIndex is updated on the watcher thread before the synchronous Invoke
                    // runs UpdateMainGroup on the UI thread.
                    groupIndex = _data[2];
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        UpdateMainGroup(groupIndex);
                    }));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Subscribes to every APGeEvent in the root\WMI namespace (the query has an empty
        /// condition) and sends each one to WaitForWMIEvent.
        /// </summary>
        private void WMIRegisterEvent()
        {
            try
            {
                ManagementObject classInstance = new ManagementObject();
                ManagementScope scope = null;

                scope = new ManagementScope(@"\root\WMI");
                scope.Connect();

                WqlEventQuery query = new WqlEventQuery();
                query.EventClassName = "APGeEvent";
                query.Condition = "";

                watcher = new ManagementEventWatcher(scope, query);
                watcher.EventArrived += new EventArrivedEventHandler(WaitForWMIEvent);
                watcher.Start();
            }
            catch (Exception ex)
            {
                watcher = null;
            }
        }

        /// <summary>
        /// Sends a query through Win32API.PSGetWMI on a worker thread and processes the reply the
        /// same way SetWMI does. Exceptions thrown in the worker surface at the await and are
        /// caught here.
        /// </summary>
        private async void GetWMI_Group(ulong intput)
        {
            try
            {
                await Task.Run(() =>
                {
                    byte[] data = Win32API.PSGetWMI(intput);
                    if (data != null)
                    {
                        // A lighting-preset reply with a nonzero group in byte 1 updates both the
                        // main view, which is drawn on the UI thread, and, if open, the assignment
                        // window.
                        if (data[0] == (byte)TsDotNetLib.Constants.gSense_Event.Light_preset && data[1] != 0)
                        {
                            groupIndex = data[1];
                            this.Dispatcher.Invoke((Action)(() => UpdateMainGroup(groupIndex)));
                            if (g_window != null)
                                g_window.UpdateAssignmentWindow(data[1]);
                        }

                        // Byte 12 carries the power limit, which is stored under PowerLimit only
                        // when it differs from the cached value.
                        if (data[12] != g_power_percentage_limit)
                        {
                            g_power_percentage_limit = data[12];
                            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "PowerLimit", data[12]);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same reply handling as GetWMI_Group, but the value goes through PSSetWMI.
        /// </summary>
        private async void SetWMI(ulong intput)
        {
            try
            {
                await Task.Run(() =>
                {
                    byte[] data = Win32API.PSSetWMI(intput);
                    if (data != null)
                    {
                        if (data[0] == (byte)TsDotNetLib.Constants.gSense_Event.Light_preset && data[1] != 0)
                        {
                            groupIndex = data[1];
                            this.Dispatcher.Invoke((Action)(() => UpdateMainGroup(groupIndex)));
                            if (g_window != null)
                                g_window.UpdateAssignmentWindow(data[1]);
                        }

                        if (data[12] != g_power_percentage_limit)
                        {
                            g_power_percentage_limit = data[12];
                            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "PowerLimit", data[12]);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shrinks the window to fit the work area while keeping its aspect ratio, then centres it.
        /// Example: a work area of 1920×1040 and a window of 1280×1100 give ratio 1.1636, height
        /// 1040, width ≈1210.2, Left ≈354.9 and Top 0.
        /// </summary>
        private void AdjustWindowSizeAndPos()
        {
            double workingWidth = 0.0, workingHeigth = 0.0, widthHeightRatio = 0.0;

            workingWidth = System.Windows.SystemParameters.WorkArea.Width;
            workingHeigth = System.Windows.SystemParameters.WorkArea.Height;
            widthHeightRatio = this.Width / this.Height;

            if (this.Height > workingHeigth)
            {
                this.Height = workingHeigth;
                this.Width = this.Height * widthHeightRatio;
            }
            this.Left = (workingWidth / 2) - (this.Width / 2);
            this.Top = (workingHeigth / 2) - (this.Height / 2);
        }

        /// <summary>
        /// Builds the keyboard zone colour command from KB_Color_Line_A to D and sends it from a
        /// worker thread. Errors are logged rather than swallowed.
        /// </summary>
        private async void RefreshCustomKeyBKLight()
        {
            try
            {
                if (rgb_keyboard_support)
                {
                    // Layout: byte 0 is the event, byte 1 is the subcommand, byte 10 is the
                    // brightness flag, zone A uses bytes 2–4, zone B uses 6–8 and zone C uses
                    // 12–14.
                    byte[] _data = new byte[17];
                    _data.Populate<byte>(0x00);

                    _data[0] = (byte)TsDotNetLib.Constants.gSense_Event.Light_key;
                    _data[1] = (byte)TsDotNetLib.Constants.LK_SubCmd.Custom_BK_Light;
                    _data[10] = (byte)TsDotNetLib.Constants.gSense_Brightness_value.Disable;

                    byte[] _color = new byte[3];

                    _color = ConvertByteArray3(ConvertColor(KB_Color_Line_A));
                    _data[2] = _color[0];
                    _data[3] = _color[1];
                    _data[4] = _color[2];

                    _color = ConvertByteArray3(ConvertColor(KB_Color_Line_B));
                    _data[6] = _color[0];
                    _data[7] = _color[1];
                    _data[8] = _color[2];

                    _color = ConvertByteArray3(ConvertColor(KB_Color_Line_C));
                    _data[12] = _color[0];
                    _data[13] = _color[1];
                    _data[14] = _color[2];

                    // Zone D's three colour bytes are not adjacent. They go to 16, 11 and 15, in
                    // that order.
                    _color = ConvertByteArray3(ConvertColor(KB_Color_Line_D));
                    _data[16] = _color[0];
                    _data[11] = _color[1];
                    _data[15] = _color[2];

                    // The whole 17-byte array goes to the service.
                    await Task.Run(() =>
                    {
                        Win32API.PSSetWMI(_data);
                    });
                }
                else
                {
                    SolidColorBrush blueColor = new SolidColorBrush(ColorFromString("#0053E3"));
                    byte[] _data = new byte[17];
                    _data.Populate<byte>(0x00);

                    _data[0] = (byte)TsDotNetLib.Constants.gSense_Event.Light_key;
                    _data[1] = (byte)TsDotNetLib.Constants.LK_SubCmd.Custom_BK_Light;
                    _data[10] = (byte)TsDotNetLib.Constants.gSense_Brightness_value.Disable;

                    byte[] _color = new byte[3];

                    // Without RGB support, only an exact match with the red colour set at load
                    // sends the RED selector. Any other colour sends 0 for zones A to C.
                    if (KB_Color_Line_A == ColorFromString("#B40000"))
                    {
                        _data[2] = (byte)TsDotNetLib.Constants.gSense_Color_select.RED;
                        _data[3] = 0;
                        _data[4] = 0;
                    }
                    else
                    {
                        _data[2] = 0;
                        _data[3] = 0;
                        _data[4] = 0;
                    }

                    if (KB_Color_Line_B == ColorFromString("#B40000"))
                    {
                        _data[6] = (byte)TsDotNetLib.Constants.gSense_Color_select.RED;
                        _data[7] = 0;
                        _data[8] = 0;
                    }
                    else
                    {
                        _data[6] = 0;
                        _data[7] = 0;
                        _data[8] = 0;
                    }

                    if (KB_Color_Line_C == ColorFromString("#B40000"))
                    {
                        _data[12] = (byte)TsDotNetLib.Constants.gSense_Color_select.RED;
                        _data[13] = 0;
                        _data[14] = 0;
                    }
                    else
                    {
                        _data[12] = 0;
                        _data[13] = 0;
                        _data[14] = 0;
                    }

                    if (KB_Color_Line_D == ColorFromString("#B40000"))
                    {
                        _data[16] = (byte)TsDotNetLib.Constants.gSense_Color_select.RED;
                        _data[11] = 0;
                        _data[15] = 0;
                    }
                    else
                    {
                        // For zone D, any colour other than the red one sends BLUE, which matches
                        // the blue default given to zone D at load.
                        _data[16] = (byte)TsDotNetLib.Constants.gSense_Color_select.BLUE;
                        _data[11] = 0;
                        _data[15] = 0;
                    }

                    await Task.Run(() =>
                    {
                       Win32API.PSSetWMI(_data);
                    });
                }
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Any state other than Minimized is forced back to Normal, so maximizing the window is
        /// undone.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal;
        }

        /// <summary>
        /// Blocks its calling thread for ten seconds, then starts the upgrade tool with "-ns" from
        /// the common application-data folder.
        /// </summary>
        private void DelayLaunchUpdateCheck()
        {
            System.Threading.Thread.Sleep(10000);

            //Update checking after first launch
            try
            {
                string updatetoolPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OEM\\UpgradeTool\\PredatorSenseV10N\\UpgradeTool.exe");
                Process p = Process.Start(updatetoolPath, "-ns");
                // Process.Close frees only this handle. The started tool keeps running.
                p.Close();
            }
            catch (Exception e)
            {
            }
        }
    }
}
