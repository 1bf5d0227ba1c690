/*
 * Settings dialog that keeps three hardware options in sync with registry values under the
 * PredatorSense setting key: full-speed fans, sticky keys, and a combined audio and display
 * profile. Each check box or radio handler first writes the registry, then sends commands over
 * named pipes. Fan commands go to the shared service pipe. Sticky-key, audio-profile and
 * on-screen-notice commands go to an agent pipe whose name ends in the session id. On construction
 * the controls are set from the registry, which fires those same handlers, while notices stay
 * suppressed until each notice type has been seen once. Afterwards, a window message makes the
 * dialog reread the registry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Windows.Shell;
using System.Windows.Interop;
using System.IO.Pipes;
using System.IO;
using System.Reflection;
using TsDotNetLib;
using System.Threading.Tasks;
using System.Diagnostics;

namespace PredatorSense
{
    /// <summary>
    /// gamingConfiguration_Viper.xaml 的互動邏輯
    /// </summary>
    public partial class gamingConfiguration_Viper : Window
    {
        /// <summary>
        /// GetDeviceCaps indices for logical pixels per inch; only the horizontal value decides the
        /// style and image set.
        /// </summary>
        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;
        /// <summary>
        /// Folder of scaled images ending in a backslash, set once in the constructor; every
        /// UpdateImage call appends a file name to it.
        /// </summary>
        string _imagepath;
        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("User32.dll")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);
        /// <summary>
        /// Reads the screen device context on each access and returns the whole-number DPI widened
        /// to double.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                int dpi = GetDeviceCaps(hdc, LOGPIXELSX);
                Win32API.ReleaseDC(IntPtr.Zero, hdc);
                return dpi;
            }
        }
        internal static double GetDpiY
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                int dpi = GetDeviceCaps(hdc, LOGPIXELSY);
                Win32API.ReleaseDC(IntPtr.Zero, hdc);
                return dpi;
            }
        }

        /// <summary>
        /// Order matters here: the DPI bucket picks both the image folder and the style dictionary,
        /// and the notice gating must be armed before setStatus replays the saved settings.
        /// </summary>
        public gamingConfiguration_Viper()
        {   
            ResourceDictionary style = null;
            String instyle = "96";

            // Values between buckets round down, and anything below 120 stays "96". For example,
            // 110 gives "96", 150 gives "144" and 240 gives "192".
            double dpiX = GetDpiX;
            if(dpiX != 96)
            {
                if(dpiX >=120 && dpiX < 144)
                {
                    instyle = "120";
                }
                else if(dpiX >=144 && dpiX < 192)
                {
                    instyle = "144";
                }
                else if(dpiX >= 192)
                {
                    instyle = "192";
                }
            }
            // For a DPI of 144 this yields the application base directory followed by
            // \Images\144\.
            _imagepath = AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + instyle + "\\";

            #region "Set dpi setting"
            // If the style resource for the bucket cannot be loaded, style stays null and the
            // window keeps the resources from its XAML.
            try
            {
                style = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + instyle + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary; 
            }
            catch
            {
            }
            #endregion

            InitializeComponent();

            //將一般視窗的style加入
            if (style != null)
            {
                this.Resources = style;
            }

            if (Startup._TTFont == true)
            {
                Uri fontUri = new Uri("pack://application:,,,/");
                this.FontFamily = new FontFamily(fontUri, "./Font/#" + "TT Squares");
            }

            // Runs only when First_Launch exists and equals 0. It flips the value to 1 so later
            // launches skip this, and it remembers the first launch in g_first_launch_setting.
            if (Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch") &&
                Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch") == 0)
            {
                Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch", 1);
                g_first_launch_setting = true;
            }
            

            // Clearing every marker and turning do_show_osd off makes the handlers fired by
            // setStatus record their notice types instead of sending them.
            InitStatus();
            for (int m_i = 0; m_i < need_show_osd.Length; m_i++)
            {
                need_show_osd[m_i] = false;
            }
            do_show_osd = false;

            // Replays the stored settings through the control handlers, which also resends them to
            // the service and agent.
            setStatus();
        }

        private void setStatus()
        {
            cbx_fullFan.IsChecked=Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan") == 1;

            // Setting IsChecked to true fires Checked. Leaving it false raises no event because
            // the default is already false, so the unchecked handler is called directly so its
            // registry write, command and notice still happen.
            if (!(bool)cbx_fullFan.IsChecked)
            {
                fullFan_Unchecked(null, null);
            }

            cbx_disSticky.IsChecked = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey") == 1;
            
            if (!(bool)cbx_disSticky.IsChecked)
            {
                disSticky_Unchecked(null, null);
            }

            int gfStatus = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia");
           
            // Any value other than 0, 1 or 2 selects the game profile. Checking a radio fires
            // rb_Audio_Checked, which applies the profile.
            switch (gfStatus)
            {
                case 0 :
                    rb_AudioDefault.IsChecked = true;
                    break;
                case 1:
                    rb_AudioAlbum.IsChecked = true;
                    break;
                case 2:
                    rb_AudioMovie.IsChecked = true;
                    break;
                default://3:
                    rb_AudioGame.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Set only on first launch; cleared only after EnableDiscreteGraphics posts its notice.
        /// </summary>
        private bool g_first_launch_setting = false;


        #region "Control Change Image"

        [DllImport("User32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        /// <summary>
        /// GetWMI here runs its pipe round trip on a background task; its output is not
        /// applied to any control.
        /// </summary>
        private void InitStatus()
        {
            UpdateImage(bg, "pop_bg.png");
            ulong bios_status = 0;
            Task.Run(() => this.GetWMI(0, ref bios_status));
            UpdateImage(cbx_forceGPU, "btn_checkbox.png" );
            UpdateImage(cbx_fullFan, "btn_checkbox.png");
            UpdateImage(cbx_disSticky, "btn_checkbox.png");

        }

        /// <summary>
        /// All four overloads keep the current look when the file is missing and swallow load
        /// errors. They differ only in whether Background or Source receives the bitmap.
        /// </summary>
        private void UpdateImage(TextBlock sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                {
                    return;
                }
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name, UriKind.Absolute));
                sender.Background = brush;
            }
            catch (Exception) { }
        }

        private void UpdateImage(Button sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                {
                    return;
                }
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name, UriKind.Absolute));
                sender.Background = brush;
            }
            catch (Exception) { }
        }

        private void UpdateImage(CheckBox sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                {
                    return;
                }
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name, UriKind.Absolute));
                sender.Background = brush;
            }
            catch (Exception) { }
        }

        private void UpdateImage(Image sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                {
                    return;
                }
                Uri toUpdate = new Uri(_imagepath + name, UriKind.Absolute);
                sender.Source = new System.Windows.Media.Imaging.BitmapImage(toUpdate);
            }
            catch (Exception) { }
        }
        #endregion
        #region "Control Event Function"

        /// <summary>
        /// A registry value of 1 means sticky keys are disabled, so the agent is sent false, and
        /// the opposite when unchecked.
        /// </summary>
        private void disSticky_Checked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey", 1);
            SetStickyKey(false);
            UpdateImage(cbx_disSticky, "btn_checkbox_on.png");
        }

        private void disSticky_Unchecked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey", 0);
            SetStickyKey(true);
            UpdateImage(cbx_disSticky, "btn_checkbox.png");
        }

        /// <summary>
        /// Connect, the send and the drain wait all run on the thread pool. The notice carries 1
        /// when sticky keys are turned on.
        /// </summary>
        async private void SetStickyKey(bool status)
        {
            try
            {
                String uri;

                uri = "predatorsense_admin_agent_" + session_id;
                NamedPipeClientStream client = new NamedPipeClientStream(".", uri, PipeDirection.InOut);

                Task<int> handle = new Task<int>(() =>
                {
                    client.Connect();
                    IPCMethods.SendCommandByNamedPipe(client, 3, Convert.ToUInt32(status));
                    client.WaitForPipeDrain();
                    return 0;
                });
                handle.Start();
                await handle;
                client.Close();
                // Posted only after the pipe work completes, so during startup this marker arrives
                // after the fan and media markers. If any step above throws, no notice is posted.
                Post_Agent_Show_OSD((int)PostOSDType.OSD_StickyKey, status ? 1 : 0);
            }
            catch (Exception) { }
        }

        private void fullFan_Checked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan", 1);
            // Evaluates to 0x10001 (65537): the same low 16 bits as the unchecked value 1, plus
            // bit 16 set.
            ulong bios_input = 1 * 0x10000 + 1;// / 65537
            SetWMI(bios_input);
            UpdateImage(cbx_fullFan, "btn_checkbox_on.png");
            Post_Agent_Show_OSD((int)PostOSDType.OSD_FAN, 1);   
        }

        private void fullFan_Unchecked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan", 0);
            ulong bios_input = 1;
            SetWMI(bios_input);
            UpdateImage(cbx_fullFan, "btn_checkbox.png");
            Post_Agent_Show_OSD((int)PostOSDType.OSD_FAN, 0);
        }

        /// <summary>
        /// Sends command 9 with the 64-bit input to the service pipe. The task result is the Int32
        /// at offset 5 of a 9-byte reply, but this method does not use it. Callers are not told of
        /// failure because every exception is caught.
        /// </summary>
        async private void SetWMI(ulong intput)
        {
            try
            {
                String uri = "predatorsense_service_namedpipe";
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", uri, PipeDirection.InOut);
                try
                {
                    cline_stream.Connect(3000);

                    Task<int> handle = new Task<int>(() =>
                    {
                        IPCMethods.SendCommandByNamedPipe(cline_stream, 9, intput);
                        cline_stream.WaitForPipeDrain();
                        byte[] ret_byte = new byte[9];
                        cline_stream.Read(ret_byte, 0, ret_byte.Length);
                        return BitConverter.ToInt32(ret_byte, 5);
                    });

                    handle.Start();
                    await handle;
                }
                finally
                {
                    cline_stream.Close();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Synchronous version of the service round trip: command 10, then a 13-byte reply. Returns
        /// false on any exception.
        /// </summary>
        private bool GetWMI(uint gmInput, ref ulong gmOutput)
        {
            try
            {
                bool ret = false;   
                String uri = "predatorsense_service_namedpipe";
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", uri, PipeDirection.InOut);
                cline_stream.Connect(3000);
                IPCMethods.SendCommandByNamedPipe(cline_stream, 10, gmInput);
                cline_stream.WaitForPipeDrain();
                byte[] ret_byte = new byte[13];
                cline_stream.Read(ret_byte, 0, ret_byte.Length);
                gmOutput = BitConverter.ToUInt64(ret_byte, 5);
                cline_stream.Close();
                // A low byte of 0 means success. For example, an output of 0x0100000000 succeeds,
                // but 0x01 does not.
                if ((gmOutput & 0xFF) == 0)
                {
                    ret = true;
                }
                return ret;
            }
            catch(Exception){ return false;}
        }

        private void rb_Visual_Checked(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// All four radios share this handler, which runs for the one that becomes checked. It
        /// stores 0 to 3 in the same order setStatus reads back, then applies the matching Dolby
        /// profile and display mode.
        /// </summary>
        private void rb_Audio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (rb_AudioDefault.IsChecked == true)
                {
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 0);
                    DolbyProfileControl(DolbyProfile.DpDynamic);
                    MediaDisplayControl(MediaDisplayModeType.StardardMode);
                }
                else if (rb_AudioAlbum.IsChecked == true)
                {
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 1);
                    DolbyProfileControl(DolbyProfile.DpMusic);
                    MediaDisplayControl(MediaDisplayModeType.AlbumMode);

                }
                else if (rb_AudioMovie.IsChecked == true)
                {
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 2);
                    DolbyProfileControl(DolbyProfile.DpMovie);
                    MediaDisplayControl(MediaDisplayModeType.MovieMode);
                }
                else if (rb_AudioGame.IsChecked == true)
                {
                    Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 3);
                    DolbyProfileControl(DolbyProfile.DpGame);
                    MediaDisplayControl(MediaDisplayModeType.GameMode);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Numbered 4 to 7. change_do_show_osd_state subtracts OSD_FAN to index need_show_osd, so
        /// fan, sticky key and media map to 0, 1 and 2.
        /// </summary>
        public enum PostOSDType
        {
            OSD_GPU = 4,
            OSD_FAN = OSD_GPU + 1,
            OSD_StickyKey = OSD_FAN + 1,
            OSD_Media = OSD_StickyKey + 1,
        };
        /// <summary>
        /// Same 0 to 3 order as Setting_MultiMedia. The numeric value is also posted as the media
        /// notice state.
        /// </summary>
        public enum MediaDisplayModeType
        {
            StardardMode = 0,
            AlbumMode,
            MovieMode,
            GameMode,
        }
        /// <summary>
        /// Runs the helper next to the assembly and waits for it to exit, so the calling UI thread
        /// is blocked meanwhile. The media notice is posted whatever the exit code.
        /// </summary>
        private void MediaDisplayControl( MediaDisplayModeType mode) 
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PSMediaDisplayControl.exe");
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;

                // A value outside the four modes leaves Arguments empty.
                if (mode == MediaDisplayModeType.StardardMode)
                {
                    startInfo.Arguments = "-standard";
                }
                else if (mode == MediaDisplayModeType.MovieMode)
                {
                    startInfo.Arguments = "-movie";
                }
                else if (mode == MediaDisplayModeType.AlbumMode)
                {
                    startInfo.Arguments = "-album";
                }
                else if (mode == MediaDisplayModeType.GameMode)
                {
                    startInfo.Arguments = "-game";
                }

                using (Process proc = new Process())
                {
                    proc.StartInfo = startInfo;
                    proc.Start();
                    proc.WaitForExit();
                    int procExitCode = proc.ExitCode;
                }
                Post_Agent_Show_OSD((int)PostOSDType.OSD_Media, (int)mode);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sent to the agent as its numeric value. The default radio uses DpDynamic (5), and album,
        /// movie and game use 1, 0 and 2.
        /// </summary>
        public enum DolbyProfile
        {
            DpMovie = 0,
            DpMusic,
            DpGame,
            DpVoice,
            DpPersonalize,
            DpDynamic
        }
        /// <summary>
        /// Same agent-pipe pattern as SetStickyKey, with command 4. Unlike SetStickyKey, it posts
        /// no notice itself because MediaDisplayControl does.
        /// </summary>
        async private void DolbyProfileControl(DolbyProfile mode)
        {
            try
            {
                String uri;
                uri = "predatorsense_admin_agent_" + session_id;
                NamedPipeClientStream client = new NamedPipeClientStream(".", uri, PipeDirection.InOut);
                client.Connect(3000);

                Task<int> handle = new Task<int>(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(client, 4, Convert.ToUInt32(mode));
                    client.WaitForPipeDrain();
                    return 0;
                });
                handle.Start();
                await handle;
                client.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only swaps the check-box image; no setting is stored or sent.
        /// </summary>
        private void forceGPU_Checked(object sender, RoutedEventArgs e)
        {
            UpdateImage(cbx_forceGPU, "btn_checkbox_on.png");
        }


        private void forceGPU_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateImage(cbx_forceGPU, "btn_checkbox.png");
        }


        /// <summary>
        /// Reads the current state first and sends a change only when it differs. If the read
        /// fails, it sends the requested state anyway.
        /// </summary>
        async private void EnableDiscreteGraphics(bool status)
        {
            try
            {
                System.Func<bool> run = () =>
                {
                    ulong wmiOut = 0x00;
                    if (this.GetWMI(0, ref wmiOut))
                    {
                        // Bits 40 to 47 of the output give the current state. Any nonzero byte
                        // counts as on.
                        bool gpu = (((wmiOut >> 40) & 0xFF) == 0) ? false : true;
                        if (gpu != status)
                        {
                            if (status)//Latch A --> 5 + 33 --> 0000 0028
                            {
                                SetWMI(0x1000000028);
                            }
                            else//Latch D --> 3 + 33 + 5 --> 0000 0008
                            {
                                SetWMI(0x0000000008);
                            }
                        }
                    }
                    else
                    {
                        if (status)//Latch A --> 5 + 33 --> 0000 0028
                        {
                            SetWMI(0x1000000028);
                        }
                        else//Latch D --> 3 + 33 + 5 --> 0000 0008
                        {
                            SetWMI(0x0000000008);
                        }
                    }
                    return true;
                };

                Task<bool> handle = new Task<bool>(run);
                handle.Start();
                await handle;

                // true becomes 1 and false becomes 0 for the notice state.
                int am = Convert.ToInt32(status);

                Post_Agent_Show_OSD((int)PostOSDType.OSD_GPU, am);
                if (g_first_launch_setting)
                    g_first_launch_setting = false;
            }
            catch (Exception) { }
        }


        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void cancelWindowB_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #region "Control Event OSD"
        /// <summary>
        /// Initial values are overwritten with false in the constructor. Indices follow PostOSDType
        /// minus OSD_FAN.
        /// </summary>
        private bool[] need_show_osd = { true, true, true };
        private bool do_show_osd = true;
        /// <summary>
        /// Field initializers run before the constructor body, so the agent pipe name is ready when
        /// setStatus fires the handlers.
        /// </summary>
        private String session_id = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();

        /// <summary>
        /// While do_show_osd is true, command 6 with type and state is sent to the agent. Otherwise
        /// nothing is sent, and the type only counts toward enabling notices.
        /// </summary>
        async private void Post_Agent_Show_OSD(int type, int state)
        {
            if (do_show_osd == true)//只有全開才一起show
            {
                try
                {
                    String uri;

                    uri = "predatorsense_admin_agent_" + session_id;
                    NamedPipeClientStream client = new NamedPipeClientStream(".", uri, PipeDirection.InOut);

                    Task<int> handle = new Task<int>(() =>
                    {
                        client.Connect();
                        IPCMethods.SendCommandByNamedPipe(client, 6, type, state);
                        client.WaitForPipeDrain();
                        return 0;
                    });
                    handle.Start();
                    await handle;
                    client.Close();
                }
                catch (Exception) { }
            }
            else
            {
                change_do_show_osd_state(type);
            }
        }

        /// <summary>
        /// Example: after the fan and media markers, the array is true, false, true, so notices
        /// stay off. When the sticky-key marker arrives, all three are true and do_show_osd turns
        /// on for every later change.
        /// </summary>
        private void change_do_show_osd_state(int type)
        {
            if (do_show_osd == false)
            {
                bool is_all_change = false;
                need_show_osd[type - (int)PostOSDType.OSD_FAN] = true;

                for (int m_i = 0; m_i < need_show_osd.Length; m_i++)
                {
                    if (need_show_osd[m_i] == false)
                    {
                        is_all_change = false;
                        break;
                    }
                    else
                        is_all_change = true;
                }

                do_show_osd = is_all_change;
            }
        }
        #endregion

        #region "Refresh From Message"
        /// <summary>
        /// The HwndSource exists only once the window is loaded, so the hook cannot be added in the
        /// constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            new WindowInteropHelper(this);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// Never sets handled and always returns zero, so every message, including 0x8004, still
        /// reaches default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x8004)
            {
                Refresh_UI((int)wParam);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Setting IsChecked or a radio to a new value fires its handler, which rewrites the
        /// registry and resends the command. Setting an unchanged value fires nothing. Indices
        /// other than 0, 2, 3 and 4 are ignored.
        /// </summary>
        private void Refresh_UI(int index)
        {
            if (index == 0)
            {
                cbx_fullFan.IsChecked = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan") == 1;
                cbx_disSticky.IsChecked = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey") == 1;

                int gfStatus = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia");
                // Unlike setStatus, a value outside 0 to 3 leaves the radios as they are.
                if (gfStatus == 0)
                    rb_AudioDefault.IsChecked = true;
                else if (gfStatus == 1)
                    rb_AudioAlbum.IsChecked = true;
                else if (gfStatus == 2)
                    rb_AudioMovie.IsChecked = true;
                else if (gfStatus == 3)
                    rb_AudioGame.IsChecked = true;
            }
            else if (index == 2)
            {
                cbx_disSticky.IsChecked = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey") == 1;
            }
            else if (index == 3)
            {
                cbx_fullFan.IsChecked = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan") == 1;
            }
            else if (index == 4)
            {
                int gfStatus = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia");
                if (gfStatus == 0)
                    rb_AudioDefault.IsChecked = true;
                else if (gfStatus == 1)
                    rb_AudioAlbum.IsChecked = true;
                else if (gfStatus == 2)
                    rb_AudioMovie.IsChecked = true;
                else if (gfStatus == 3)
                    rb_AudioGame.IsChecked = true;
            }
        }

        /// <summary>
        /// Keeps Minimized and turns Maximized back into Normal, so the dialog never stays
        /// maximized.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            WindowState = (WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal;
        }
        #endregion
    }
}
