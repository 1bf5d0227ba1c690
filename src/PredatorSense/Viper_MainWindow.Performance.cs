/*
 * Drives the performance-level panel of the main window: three buttons choose a CPU/GPU level,
 * which is sent over a named pipe to a background service and stored as Current_OC_State under
 * HKLM. The stored level drives the highlighted button label, the background and heart images, and
 * the frequency captions. A two-second lock after each click and the power checks (mains power,
 * battery percentage) decide which buttons are enabled. The same pipe is read for GPU fan speed,
 * frequency and temperature. A collapsible notice slides in and out, and its shown or hidden state
 * is also kept in the registry.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Registry = TsDotNetLib.Registry;
using System.Windows.Media.Animation;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{ 
    /// <summary>
    /// Interaction logic for Viper_MainWindow.xaml
    /// </summary>
    public partial class Viper_MainWindow : Window
    {
        /// <summary>
        /// Makes sure the profile's Main.xml (under mainDir\curProfile) has a ROOT/LightColor
        /// element, adding one with four default colours when absent. The file is saved only when
        /// the element is added, so an existing element and its colours are left untouched. The
        /// file must exist and contain a ROOT element, or Load or AppendChild throws to the caller.
        /// </summary>
        private void pre_check_LightColor_note(string curProfile)
        {
            string pFlag = System.IO.Path.Combine(mainDir, curProfile);
            var xd = new XmlDocument();
            xd.Load(pFlag + "\\Main.xml");
            if (xd.SelectSingleNode("ROOT/LightColor") == null)
            {
                XmlNode rootNode = xd.SelectSingleNode("ROOT");
                var nextnode = xd.CreateElement("LightColor");
                nextnode.SetAttribute("current_color1", "#FF0000");
                nextnode.SetAttribute("current_color2", "#0000FF");
                nextnode.SetAttribute("current_color3", "#00FF00");
                nextnode.SetAttribute("current_color4", "#FFFFFF");
                rootNode.AppendChild(nextnode);
                xd.Save(pFlag + "\\Main.xml"); // save file.
            }
        }
        #region control panel

        #region color Button
        /// <summary>
        /// Any colour radio button click only closes the colour popup; the choice itself is handled
        /// elsewhere.
        /// </summary>
        private void Color_RadioButtob_Click(object sender, RoutedEventArgs e)
        {
            color_Popup.IsOpen = false;
        }

        /// <summary>
        /// Sets the colour of the radio button to the zone of the open popup, as HotKeyUI's twin
        /// does: to the keyboard, the zone's button, the recent colours (when it is not a basic
        /// one), and the profile's Main.xml, which setRegeditKey copies into the registry.
        /// </summary>
        private void Color_RadioButtob_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                Color theColor = ((SolidColorBrush)((RadioButton)sender).Background).Color;
                // Unchecked again, so that the same colour can be chosen for the next zone.
                ((RadioButton)sender).IsChecked = false;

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
                    // Newest first: the colour moves to the front, and a new one pushes the last out.
                    int at = Array.IndexOf(g_recent_color, set_current_color_hex_value);
                    Array.Copy(g_recent_color, 0, g_recent_color, 1, (at < 0 ? g_recent_color.Length : at + 1) - 1);
                    g_recent_color[0] = set_current_color_hex_value;
                    for (int i = 0; i < g_recent_color.Length; i++)
                    {
                        Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + (i + 1).ToString(), g_recent_color[i]);
                    }
                }

                pre_check_LightColor_note(Application.Current.Properties["currentProfileName"].ToString());
                XmlDocument doc = new XmlDocument();
                doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                ((XmlElement)doc.SelectSingleNode("ROOT/LightColor")).SetAttribute("current_color" + g_current_setting_color_index.ToString(), set_current_color_hex_value);
                doc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                setRegeditKey();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region set OC_UI
        /// <summary>
        /// Sets the left and right backgrounds, the heart image and the CPU/GPU frequency captions
        /// for a level: 2 gives the faster set, 3 the turbo set, and any other value the normal
        /// set.
        /// </summary>
        private void Load_Main_BG_Image(int OC_index = 0)
        {
            bool op_state = false;
           
            // Zero (the default) means "use the stored level": Current_OC_State is read, or 1 is
            // used when the value does not exist, so a first run shows the normal images.
            if (OC_index == 0)
            {
                OC_index = 1;
                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
                {
                    OC_index = (int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State");
                }
            }

            if (OC_index == 2)
            {
                UpdateImage(this.main_bg_left, "img_armor_left_faster.png");
                UpdateImage(this.main_bg_right, "img_armor_right_faster.png");
                UpdateImage(this.heart, "img_heart_faster.png");
                op_state = true;
            }
            else if (OC_index == 3)
            {
                UpdateImage(this.main_bg_left, "img_armor_left_turbo.png");
                UpdateImage(this.main_bg_right, "img_armor_right_turbo.png");
                UpdateImage(this.heart, "img_heart_turbo.png");

                op_state = true;
            }
            else 
            {
                UpdateImage(this.main_bg_left, "img_armor_left_normal.png");
                UpdateImage(this.main_bg_right, "img_armor_right_normal.png");
                UpdateImage(this.heart, "img_heart_normal.png");
            }


            // For faster or turbo, a caption switches to its overclock text only when that unit is
            // flagged as supported. Otherwise the caption keeps whatever text it already had.
            // Normal always resets both captions.
            if (op_state)
            {
                if (g_cpu_oc_support)
                {
                    this.cpu_frequency_name_Label.Content = Startup.langRd["MUI_CPU_OVERCLOCK"].ToString();
                }

                if (g_gpu_oc_support)
                {
                    this.gpu_frequency_name_Label.Content = Startup.langRd["MUI_GPU_OVERCLOCK"].ToString();
                }
            }
            else
            {
                this.cpu_frequency_name_Label.Content = Startup.langRd["MUI_FERQUENCY"].ToString();
                this.gpu_frequency_name_Label.Content = Startup.langRd["MUI_GPU_FREQUENCY"].ToString();
            }
        }
        #endregion

        #region oc_button_click
        /// <summary>
        /// Each level button follows the same order: refuse when not on mains power or when the
        /// level is already stored, send the level to the service, store it, then lock all three
        /// buttons for two seconds. Any exception is caught, so a failed step leaves the remaining
        /// steps undone without an error shown.
        /// </summary>
        private void Turbo_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == this.CheckonACmode() || this.RepeatPressing(OC_LEVEL.OC_Turbo))
                    return;

                set_oc_level(OC_LEVEL.OC_Turbo);

                // The new level is written only when Current_OC_State already exists, so without
                // it the stored level stays absent and RepeatPressing never reports a repeat.
                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
                {
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State", 3);
                }

                // The lock call also highlights this level at once, but images and captions change
                // only when the lock's timer ends.
                this.lock_OC_button(OC_LEVEL.OC_Turbo, true);
            }
            catch(Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Same sequence as the turbo button, storing 2.
        /// </summary>
        private void Faster_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == this.CheckonACmode() || this.RepeatPressing(OC_LEVEL.OC_Faster))
                    return;

                set_oc_level(OC_LEVEL.OC_Faster);

                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
                {
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State", 2);
                }

                this.lock_OC_button(OC_LEVEL.OC_Faster, true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same sequence as the turbo button, storing 1.
        /// </summary>
        private void Normal_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == this.CheckonACmode() || this.RepeatPressing(OC_LEVEL.OC_Normal))
                    return;

                set_oc_level(OC_LEVEL.OC_Normal);

                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
                {
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State", 1);
                }

                this.lock_OC_button(OC_LEVEL.OC_Normal, true);
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region OC_Button_Control
        /// <summary>
        /// With flag true, highlights oc_level, disables all three buttons and starts a thread that
        /// re-enables them after 2000 ms. With flag false it only clears g_oc_button_lock, which
        /// cancels any pending re-enable.
        /// </summary>
        private void lock_OC_button(OC_LEVEL oc_level, bool flag)
        {
            try
            {
                if (flag)
                {
                    g_oc_button_lock = true;
                    reset_OC_button_style(oc_level, false);

                    Normal_Button.IsEnabled = false;
                    Faster_Button.IsEnabled = false;
                    Turbo_Button.IsEnabled = false;

                    // The timer runs on its own thread so the UI stays responsive. The re-enable
                    // is marshalled back through Dispatcher.Invoke because WPF controls may only
                    // be touched on the UI thread.
                    Thread gg = new Thread(new ThreadStart(delegate {
                        Thread.Sleep(2000);

                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                        {
                            // The flag is rechecked because do_power_source_change may have
                            // cleared it and set its own enabled states during the two seconds. In
                            // that case the timer leaves those states alone.
                            if (this.g_oc_button_lock)
                            {
                                g_oc_button_lock = false;
                                Normal_Button.IsEnabled = true;
                                Faster_Button.IsEnabled = true;
                                Turbo_Button.IsEnabled = true;
                                reset_OC_button_style(oc_level, true);
                            }
                        }));
                    }));

                    gg.Start();
                }
                else
                {
                    g_oc_button_lock = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Colours the selected level's label with the highlight colour and the other two with the
        /// plain grey. For a level other than the three named ones, the label colours are left as
        /// they were.
        /// </summary>
        private void reset_OC_button_style(OC_LEVEL oc_level, bool flag)
        {
            if (oc_level == OC_LEVEL.OC_Turbo)
            {
                Turbo_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#F30000"));
                Faster_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#999999"));
                Normal_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#999999"));
            }
            else if (oc_level == OC_LEVEL.OC_Faster)
            {
                Turbo_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#999999"));
                Faster_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#F30000"));
                Normal_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#999999"));
            }
            else if (oc_level == OC_LEVEL.OC_Normal)
            {
                Turbo_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#999999"));
                Faster_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#999999"));
                Normal_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#F30000"));
            }

            // With flag true, disabled Faster or Turbo buttons get a darker grey label, overriding
            // the highlight, and the images and captions are reloaded for the level.
            if (flag)
            {
                if (!Faster_Button.IsEnabled)
                {
                    Faster_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#5E5E5E"));
                }

                if (!Turbo_Button.IsEnabled)
                {
                    Turbo_Button_Label.Foreground = new SolidColorBrush(ColorFromString("#5E5E5E"));
                }

                // The enum is passed as an int. A value of 0 would make Load_Main_BG_Image read
                // the stored level instead.
                Load_Main_BG_Image((int)oc_level);
            }
        }

        /// <summary>
        /// Applies a power-source change. With 0, only Normal stays usable and the window shows
        /// normal styling. Any other value re-enables all three buttons and restores styling from
        /// the stored level. Neither branch writes the registry, so the stored level survives a
        /// period when only Normal is allowed.
        /// </summary>
        private void do_power_source_change(int change_flag)
        {
            // lock_OC_button(..., false) runs first so that a pending two-second timer cannot
            // re-enable Faster and Turbo afterwards.
            if (change_flag == 0)
            {
                lock_OC_button(OC_LEVEL.OC_Normal, false);
                Normal_Button.IsEnabled = true;
                Faster_Button.IsEnabled = false;
                Turbo_Button.IsEnabled = false;

                reset_OC_button_style(OC_LEVEL.OC_Normal, true);
                return;
            }

            g_oc_button_lock = false;
            int oc_index = 1;
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
            {
                oc_index = (int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State");
            }

            lock_OC_button(OC_LEVEL.OC_Normal, false);
            Normal_Button.IsEnabled = true;
            Faster_Button.IsEnabled = true;
            Turbo_Button.IsEnabled = true;

            // The stored number maps 1, 2 and 3 to Normal, Faster and Turbo. Any other number,
            // including a corrupt value, falls back to Normal.
            if (oc_index == 1)
            {
                reset_OC_button_style(OC_LEVEL.OC_Normal, true);
            }
            else if (oc_index == 2)
            {
                reset_OC_button_style(OC_LEVEL.OC_Faster, true);
            }
            else if (oc_index == 3)
            {
                reset_OC_button_style(OC_LEVEL.OC_Turbo, true);
            }
            else
            {
            
                reset_OC_button_style(OC_LEVEL.OC_Normal, true);
            }

        }

        /// <summary>
        /// Startup setup: caches the CPU/GPU overclock support flags (a stored 1 means supported; a
        /// missing value leaves the field as it was), then enables and styles the buttons from the
        /// current power status.
        /// </summary>
        private void initial_OC_style()
        {
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "GPU_OC_Support"))
            {
                g_gpu_oc_support = ((int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "GPU_OC_Support") == 1 ? true : false);
            }

            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "CPU_OC_Support"))
            {
                g_cpu_oc_support = ((int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "CPU_OC_Support") == 1 ? true : false);
            }

            SYSTEM_POWER_STATUS _sps;
            _sps = new SYSTEM_POWER_STATUS();
            GetSystemPowerStatus(ref _sps);

            // Battery at or below g_power_percentage_limit wins over the AC state: Faster and
            // Turbo are disabled and normal styling is shown, even on mains power. For example,
            // with a limit of 20, a reading of 20 takes this branch and 21 does not.
            if (_sps.BatteryLifePercent <= g_power_percentage_limit)
            {
                g_lowpoer = true;
                Faster_Button.IsEnabled = false;
                Turbo_Button.IsEnabled = false;
                reset_OC_button_style(OC_LEVEL.OC_Normal, true);
                return;
            }

            g_lowpoer = false;
            // ACLineStatus is 1 for online and 0 for offline in the Win32 structure. Any other
            // value (such as 255, unknown) matches neither branch, so no styling is applied here.
            if (_sps.ACLineStatus == 1)
            {
                int oc_index = 1;
                if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
                {
                    oc_index = (int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State");
                }

                // The stored number is cast straight to OC_LEVEL. An unexpected number changes no
                // label colours and shows the normal images through Load_Main_BG_Image's fallback.
                reset_OC_button_style((OC_LEVEL)oc_index, true);
            }
            else if (_sps.ACLineStatus == 0)
            {
                Faster_Button.IsEnabled = false;
                Turbo_Button.IsEnabled = false;
                reset_OC_button_style(OC_LEVEL.OC_Normal, true);
            }
        }  


        /// <summary>
        /// Asks the service for one GPU reading over the named pipe and shows it. Label updates are
        /// queued with Dispatcher.BeginInvoke so the method may run off the UI thread. Exceptions,
        /// including a failed connection, are caught and leave the labels unchanged.
        /// </summary>
        private void GetGPUInfo(GPU_Info_Type flag)
        {
            NamedPipeClientStream pc = null;
            try
            {
                pc = new NamedPipeClientStream(@".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                // Connect() without a timeout waits until the service's pipe is available,
                // blocking the calling thread.
                pc.Connect();

                if (flag == GPU_Info_Type.FanSpeed)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.GET_GPU_FAN_INFO);
                    pc.WaitForPipeDrain();
                    // The fan reply is 13 bytes, and the UInt64 at offset 5 (bytes 5 to 12) holds
                    // the reading.
                    byte[] data = new byte[13];
                    pc.Read(data, 0, data.Length);
                    this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(() =>
                    {
                        // The low byte must be 0 for the reading to be shown, and bits 8 to 23
                        // hold the rpm. For example, 0x0009C400 has a zero low byte and yields
                        // 0x09C4, shown as 2500.
                        UInt64 rpm = BitConverter.ToUInt64(data, 5);
                        if ((rpm & 0xff) == 0 )
                            GPU_rpm.Content = ((rpm >> 8) & 0xffff).ToString();
                    }));

                }
                else
                {
                    // Frequency and temperature share one command, with the GPU_Info_Type value as
                    // its argument. The reply is 9 bytes, and the Int32 at offset 5 holds the
                    // value.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.GET_GPU_INFO, (uint) flag);
                    pc.WaitForPipeDrain();
                    byte[] data = new byte[9];
                    pc.Read(data, 0, data.Length);

                    this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(() =>
                    {
                        if (flag == GPU_Info_Type.Frequency)
                        {
                            // A negative value is never displayed, so the label keeps its previous
                            // reading.
                            if (BitConverter.ToInt32(data, 5) >= 0)
                                gpu_frequency_label.Content = BitConverter.ToInt32(data, 5).ToString();
                        }

                        else if (flag == GPU_Info_Type.Temperature)
                        {
                            if (BitConverter.ToInt32(data, 5) >= 0)
                            {
                                // The temperature is kept in _Temp_GPU as a plain integer, and the
                                // label gets the text formatted by TempratureString.
                                _Temp_GPU = BitConverter.ToInt32(data, 5);
                                GPU_temp.Content = TempratureString(BitConverter.ToInt32(data, 5));
                            }
                        }
                    }));
                }
                pc.Close();
            }
            catch (Exception ex)
            {
                if (pc != null)
                    pc.Close();
            }
        }

        #endregion

        #region AC_Power_Check
        /// <summary>
        /// Returns true only when Windows reports ACLineStatus 1. Offline and unknown statuses both
        /// return false, so the level buttons refuse to act then.
        /// </summary>
        private bool CheckonACmode()
        {
            bool _flag = false;
            SYSTEM_POWER_STATUS _sps;
            _sps = new SYSTEM_POWER_STATUS();
            GetSystemPowerStatus(ref _sps);

            if (_sps.ACLineStatus == 1)
            {
                _flag = true;
            }
            else if (_sps.ACLineStatus == 0)
            {
                _flag = false;
            }
            return _flag;
        }
        #endregion

        #region Repeat_Pressing

        /// <summary>
        /// True when the stored Current_OC_State equals the level's integer value, so clicking the
        /// active level does nothing. A missing value always gives false.
        /// </summary>
        private bool RepeatPressing(OC_LEVEL level)
        {
            bool flag = false;
            int oc_index = 1;
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State"))
            {
                oc_index = (int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "Current_OC_State");
                if (oc_index == Convert.ToInt32(level))
                {
                    flag = true;
                }
            }

            return flag;
        }
        #endregion

        #region controler
        /// <summary>
        /// Sends the level to the CPU and/or GPU, each only when its support flag in the registry
        /// currently reads 1. The flags are read fresh here rather than from g_cpu_oc_support and
        /// g_gpu_oc_support.
        /// </summary>
        private void set_oc_level(OC_LEVEL level)
        {
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "CPU_OC_Support"))
            {
                if ((int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "CPU_OC_Support") == 1)
                {
                    set_cpu_oc_state(level);
                }
            }

            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "GPU_OC_Support"))
            {
                if ((int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "GPU_OC_Support") == 1)
                {
                    set_gpu_oc_state(level);
                }
            }

        }

        /// <summary>
        /// async void means the caller continues at once and is not told of failures. An exception
        /// during the connection or send is caught here and the pipe is closed.
        /// </summary>
        private async void set_gpu_oc_state(OC_LEVEL level)
        {
            NamedPipeClientStream pc = new NamedPipeClientStream(@".", "predatorsense_service_namedpipe", PipeDirection.InOut);
            try
            {
                // Only the blocking Connect runs on the thread pool. The send and Close resume on the
                // UI thread after the await.
                await Task.Run(() => pc.Connect());

                if (level == OC_LEVEL.OC_Normal)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.SET_GPU_OC, (uint)TsDotNetLib.Shared.GPU_Freq.Normal);
                    pc.Close();
                }
                else if (level == OC_LEVEL.OC_Faster)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.SET_GPU_OC, (uint)TsDotNetLib.Shared.GPU_Freq.Faster);
                    pc.Close();
                }
                else if (level == OC_LEVEL.OC_Turbo)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.SET_GPU_OC, (uint)TsDotNetLib.Shared.GPU_Freq.Turbo);
                    pc.Close();
                }
                else
                {
                    pc.Close();
                }
            }
            catch (Exception)
            {
                pc.Close();
            }
        }

        /// <summary>
        /// Same pattern as set_gpu_oc_state, using the SET_CPU_OC command and the CPU_Freq values.
        /// A level other than the three named ones sends nothing and only closes the pipe.
        /// </summary>
        private async void set_cpu_oc_state(OC_LEVEL level)
        {
            NamedPipeClientStream pc = new NamedPipeClientStream(@".", "predatorsense_service_namedpipe", PipeDirection.InOut);
            try
            {
                await Task.Run(() => pc.Connect());

                if (level == OC_LEVEL.OC_Normal)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.SET_CPU_OC, (uint)TsDotNetLib.Shared.CPU_Freq.Normal);
                    pc.Close();
                }
                else if (level == OC_LEVEL.OC_Faster)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.SET_CPU_OC, (uint)TsDotNetLib.Shared.CPU_Freq.Faster);
                    pc.Close();
                }
                else if (level == OC_LEVEL.OC_Turbo)
                {
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pc, (uint)TsDotNetLib.Shared.Command.SET_CPU_OC, (uint)TsDotNetLib.Shared.CPU_Freq.Turbo);
                    pc.Close();
                }
                else
                {
                    pc.Close();
                }
            }
            catch (Exception)
            {
                pc.Close();
            }

        }
        #endregion
        #endregion

        #region oc_notice
        /// <summary>
        /// Toggles the notice: it slides down from one text-height above its place while fading in,
        /// or does the reverse. The new state is saved as Setting_Notice 1 or 0, and the arrow
        /// glyph is swapped once the 0.3 s animation ends.
        /// </summary>
        private void OC_notice_Button_Click(object sender, RoutedEventArgs e)
        {
            // lock_l ignores clicks while an animation is running, so the state flag and the
            // animation cannot get out of step.
            if (lock_l)
                return;
            lock_l = true;

            DoubleAnimation anim = new DoubleAnimation();
            DoubleAnimation anim1 = new DoubleAnimation();

            if (!g_oc_notice_state)
            {
                // ActualHeight is read at click time, so the slide distance follows the text's
                // current rendered height.
                anim.From = -OC_notice_TextBlock.ActualHeight;
                anim.To = 0;
                anim.Duration = TimeSpan.FromSeconds(0.3);

                anim1.From = 0;
                anim1.To = 1;
                anim1.Duration = TimeSpan.FromSeconds(0.3);
            }
            else
            {
                anim.From = 0;
                anim.To = -OC_notice_TextBlock.ActualHeight;
                anim.Duration = TimeSpan.FromSeconds(0.3);

                anim1.From = 1;
                anim1.To = 0;
                anim1.Duration = TimeSpan.FromSeconds(0.3);
            }

            OC_notice_TextBlock.BeginAnimation(Canvas.TopProperty, anim);
            OC_notice_TextBlock.BeginAnimation(Canvas.OpacityProperty, anim1);
            g_oc_notice_state = !g_oc_notice_state;

            uint notice = (uint)((g_oc_notice_state) ? 1 : 0);
            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_Notice", notice);

            // This thread waits for the animation's length, swaps the arrow on the UI thread
            // through Invoke, and only then clears lock_l to accept the next click.
            Thread aa = new Thread(() =>
            {
                Thread.Sleep(TimeSpan.FromSeconds(0.3));

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    // Shown gets the upward arrow (0,4 to 3,0 to 6,4), and hidden gets the
                    // downward one.
                    if (g_oc_notice_state)
                    {
                        OC_notice_Path.Data = Geometry.Parse("F1 M 0,4L 3,0L 6,4");
                    }
                    else
                    {
                        OC_notice_Path.Data = Geometry.Parse("F1 M 0,0.00012207L 6,0.00012207L 3,4.00012");
                    }
                }));

                lock_l = false;
            });
            aa.Start();
        }

        /// <summary>
        /// Restores the notice at startup from Setting_Notice, where 1 means shown and any other
        /// number hidden. Only opacity and the arrow are set, not the Canvas.Top position.
        /// </summary>
        public void OC_notice_state_initial()
        {
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_Notice"))
            {
                int osd = 0;
                osd = (int)Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_Notice");

                g_oc_notice_state = (osd == 1 ? true : false);

                if (g_oc_notice_state)
                {
                    OC_notice_TextBlock.Opacity = 1;
                    OC_notice_Path.Data = Geometry.Parse("F1 M 0,4L 3,0L 6,4");
                }
                else
                {
                    OC_notice_TextBlock.Opacity = 0;
                    OC_notice_Path.Data = Geometry.Parse("F1 M 0,0.00012207L 6,0.00012207L 3,4.00012");
                }
            }
            else
            {
                // When the value is missing, it is created as 1, so the notice starts shown on a
                // first run.
                Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_Notice", 1);
                g_oc_notice_state = true;
                OC_notice_TextBlock.Opacity = 1;
                OC_notice_Path.Data = Geometry.Parse("F1 M 0,4L 3,0L 6,4");
            }
        }
        #endregion
    }
}
