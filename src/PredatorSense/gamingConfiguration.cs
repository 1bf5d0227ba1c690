/*
 * Runs a borderless settings pop-up that keeps four laptop options in step between registry values
 * and the hardware: forced discrete graphics, full fan speed, disabled sticky keys and a combined
 * audio and display preset. The constructor picks a DPI bucket for images and styles. setStatus
 * then replays each stored value through the same Checked and Unchecked handlers a click uses, so
 * every handler writes the registry, sends a command and swaps the check image. Fan and graphics
 * commands go to the service pipe, while sticky keys, audio profile and notices go to the
 * per-session agent pipe, and display presets run a helper executable. Notices are held back until
 * each of the four notice types has been raised once after construction, and a custom window
 * message later re-reads the registry to resync the controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using TsDotNetLib;

namespace PredatorSense
{
    /// <summary>
    /// gamingConfiguration.xaml 的互動邏輯
    /// </summary>
    public partial class gamingConfiguration : Window
    {
        const int LOGPIXELSX = 88; // Number of pixels per logical inch along the screen width.

        const int LOGPIXELSY = 90; // Number of pixels per logical inch along the screen height.

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);

        /// <summary>
        /// Returns the logical pixels per inch of the whole-screen device context, obtained from
        /// GetDC with a null handle; the constructor buckets this value to choose the image and
        /// style folders.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                int dpiX = GetDeviceCaps(hdc, LOGPIXELSX);
                Win32API.ReleaseDC(IntPtr.Zero, hdc);
                return dpiX;
            }
        }

        internal static double GetDpiY
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                int dpiY = GetDeviceCaps(hdc, LOGPIXELSY);
                return dpiY;
            }
        }
        string _imagepath;

        public gamingConfiguration()
        {
            ResourceDictionary resource = null;
            // The 96 bucket is the fallback, so any DPI below 120 other than 96 also lands here:
            // for example 110 stays "96", while 168 becomes "144".
            string resolution = "96";

            double _resolution = GetDpiX;
            if (_resolution != 96)  // 96 : 100%
            {
                if (_resolution >= 120 && _resolution < 144) // 120 : 125%
                {
                    resolution = "120";
                }
                else if (_resolution >= 144 && _resolution < 192) // 144 : 150%
                {
                    resolution = "144";
                }
                else if (_resolution >= 192) // 192 : 200%
                {
                    resolution = "192";
                }
            }
            // Holds the image folder for the bucket, such as ...\Images\144\; UpdateImage appends
            // file names directly, so the trailing separator is required.
            _imagepath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + resolution + "\\";

            // If the style dictionary for the bucket is missing or fails to load, the error is
            // ignored and the window keeps the resources from its XAML.
            try
            {
                resource = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + resolution + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }

            InitializeComponent();

            // This is assigned after InitializeComponent, so it replaces the window's Resources
            // dictionary as a whole.
            if (resource != null)
            {
                this.Resources = resource;
            }
            if (Startup._TTFont)
            {
                this.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            // Runs only when First_Launch exists and is 0: the value is flipped to 1 so later
            // openings skip this block, and the flag is set before setStatus runs the graphics
            // handler that clears it.
            if ((TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch")) && (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch") == 0))
            {
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch", 1);
                g_first_launch_setting = true;
            }

            // Images must be set before setStatus, because the handlers it triggers overwrite the
            // checkbox backgrounds with the correct on or off image; in the reverse order, checked
            // boxes would end up showing the off image.
            InitStatus();

            // Clearing every flag and do_show_osd holds back notices while setStatus replays the
            // stored settings. These assignments override the field initializers, which run before
            // this constructor body.
            for (int i = 0; i < need_show_osd.Length; i++)
                need_show_osd[i] = false;
            do_show_osd = false;
            
            setStatus();
        }

        
        /// <summary>
        /// As a field initializer this is set before the constructor body calls setStatus; it is
        /// appended to the agent pipe name so that commands reach the agent of this process's
        /// session.
        /// </summary>
        string session_id = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();

        /// <summary>
        /// Setting a CheckBox to true raises Checked, but setting false on a box that is already
        /// false raises nothing. Each false case therefore calls its Unchecked handler directly, so
        /// the registry write, the off command and the off image still happen.
        /// </summary>
        void setStatus()
        {
            cbx_fullFan.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan") == 1) ? true : false;
            if (cbx_fullFan.IsChecked == false) fullFan_Unchecked(null, null);

            cbx_forceGPU.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_GPU") == 1) ? true : false;
            if (cbx_forceGPU.IsChecked == false) forceGPU_Unchecked(null, null);

            cbx_disSticky.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey") == 1) ? true : false;
            if (cbx_disSticky.IsChecked == false) disSticky_Unchecked(null, null);

            // A stored value of 0, 1 or 2 selects the matching preset; any other value selects the
            // game preset, whose Checked handler then stores 3.
            switch (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia"))
            {
                case 0: rb_AudioDefault.IsChecked = true; break;
                case 1: rb_AudioAlbum.IsChecked = true; break;
                case 2: rb_AudioMovie.IsChecked = true; break;
                default: rb_AudioGame.IsChecked = true; break;
            }
        }


        /// <summary>
        /// True only in the session that found First_Launch at 0; it is cleared after the first
        /// graphics notice is posted.
        /// </summary>
        bool g_first_launch_setting;
        void InitStatus()
        {
            UpdateImage(bg, "pop_bg.png");

            ulong gmOutput = 0;
            GetWMI(0, ref gmOutput);

            UpdateImage(cbx_forceGPU, "btn_checkbox.png");
            UpdateImage(cbx_fullFan, "btn_checkbox.png");
            UpdateImage(cbx_disSticky, "btn_checkbox.png");
        }

        /// <summary>
        /// Each overload paints the named file from the DPI image folder. A missing file leaves the
        /// control unchanged and any load error is swallowed; the control overloads set an
        /// ImageBrush background, while the Image overload sets Source.
        /// </summary>
        void UpdateImage(TextBlock sender, string name)
        {
            try
            {
                if (!File.Exists(_imagepath + name)) return;
                ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception)
            {
            }
        }
        void UpdateImage(Button sender, string name)
        {
            try
            {
                if (!File.Exists(_imagepath + name)) return;
                ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception)
            {
            }
        }
        
        void UpdateImage(CheckBox sender, string name)
        {
            try
            {
                if (!File.Exists(_imagepath + name)) return;
                ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception)
            {
            }
        }

        void UpdateImage(Image sender, string name)
        {
            try
            {
                if (File.Exists(_imagepath + name))
                {
                    Uri uri = new Uri(_imagepath + name, UriKind.Absolute);
                    sender.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The box means "disable", so checking it stores 1 and asks the agent to turn sticky keys
        /// off.
        /// </summary>
        private void disSticky_Checked(object sender, RoutedEventArgs e)
        {
            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey", 1);
            SetStickyKey(false);
            UpdateImage(cbx_disSticky, "btn_checkbox_on.png");
        }

        private void disSticky_Unchecked(object sender, RoutedEventArgs e)
        {
            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey", 0);
            SetStickyKey(true);
            UpdateImage(cbx_disSticky, "btn_checkbox.png");
        }

        /// <summary>
        /// Connect, the send and the drain run on the thread pool, so the window does not wait for
        /// the session's agent pipe. Command 3 carries the state as a UInt32, 1 for on and
        /// 0 for off, and after the pipe closes the notice is posted with that same value. Any
        /// failure, including a failed connect, is swallowed and no notice is sent.
        /// </summary>
        private async void SetStickyKey(bool status)
        {
            try
            {
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_admin_agent_" + session_id, PipeDirection.InOut);
                var t1 = Task.Run(() =>
                {
                    cline_stream.Connect();
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 3, new object[] { Convert.ToUInt32(status) });
                    cline_stream.WaitForPipeDrain();

                    return 0;
                });
                await t1;
                cline_stream.Close();

                Post_Agent_Show_OSD(Convert.ToInt32(PostOSDType.OSD_StickyKey), status == true ? 1 : 0);

            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// Stores 1, sends 65537 to the service and posts a fan notice with state 1; the off
        /// handler sends 1 instead. Because SetWMI is async void, the notice goes out without
        /// waiting for the service reply.
        /// </summary>
        private void fullFan_Checked(object sender, RoutedEventArgs e)
        {
            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan", 1);

            ulong intput = 65537;
            SetWMI(intput);

            UpdateImage(cbx_fullFan, "btn_checkbox_on.png");

            Post_Agent_Show_OSD(Convert.ToInt32(PostOSDType.OSD_FAN), 1);
        }

        private void fullFan_Unchecked(object sender, RoutedEventArgs e)
        {
            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan", 0);

            ulong intput = 1;
            SetWMI(intput);

            UpdateImage(cbx_fullFan, "btn_checkbox.png");

            Post_Agent_Show_OSD(Convert.ToInt32(PostOSDType.OSD_FAN), 0);
        }

        /// <summary>
        /// Sends command 9 with the 64-bit value over the service pipe, whose name carries no
        /// session suffix, and waits for the 9-byte reply before closing. Control returns to the
        /// caller at the first await, so the caller cannot tell when or whether the write finished;
        /// failures are swallowed.
        /// </summary>
        private async void SetWMI(ulong intput)
        {
            try
            {
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                cline_stream.Connect(3000);
                var t1 = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 9, new object[] { (ulong)intput });
                    cline_stream.WaitForPipeDrain();
                    byte[] readBuffer = new byte[9];
                    cline_stream.Read(readBuffer, 0, readBuffer.Length);
                    return BitConverter.ToInt32(readBuffer, 5);
                });
                await t1;
                cline_stream.Close();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Performs a synchronous read: it sends command 10 with a 32-bit input, then reads a
        /// 13-byte reply whose bytes 5 to 12 form the output as a little-endian UInt64. Returns
        /// true only when the output's low byte is 0, so an output ending in 0x00 succeeds and one
        /// ending in 0x01 fails. Any exception returns false, and if it occurs before the
        /// assignment gmOutput keeps its previous value.
        /// </summary>
        private bool GetWMI(uint gmInput, ref ulong gmOutput)
        {
            try
            {
                bool result = false;
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                cline_stream.Connect(3000);
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 10, new object[] { (uint)gmInput });
                    cline_stream.WaitForPipeDrain();
                    byte[] readBuffer = new byte[13];
                    cline_stream.Read(readBuffer, 0, readBuffer.Length);
                    gmOutput = BitConverter.ToUInt64(readBuffer, 5);
                }
                cline_stream.Close();
                if ((gmOutput & 0xff) == 0)
                {
                    result = true;
                }
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Both graphics handlers return before the device change finishes, because
        /// EnableDiscreteGraphics is async void; the registry write does not wait for it.
        /// </summary>
        private void forceGPU_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableDiscreteGraphics(false);
            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_GPU", 0);
            UpdateImage(cbx_forceGPU, "btn_checkbox.png");
        }

        private void forceGPU_Checked(object sender, RoutedEventArgs e)
        {
            EnableDiscreteGraphics(true);
            TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_GPU", 1);
            UpdateImage(cbx_forceGPU, "btn_checkbox_on.png");
        }

        private void rb_Visual_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Raised for whichever preset becomes checked, but the handler inspects all four buttons
        /// rather than sender. Each preset stores its index 0 to 3, which matches
        /// MediaDisplayModeType and the switch in setStatus, then sets an audio profile and a
        /// display mode; for example, default pairs DpDynamic with StardardMode.
        /// </summary>
        private void rb_Audio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (rb_AudioDefault.IsChecked == true)
                {
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 0);
                    DolbyProfileControl(DolbyProfile.DpDynamic);
                    MediaDisplayControl(MediaDisplayModeType.StardardMode);
                }
                else if (rb_AudioAlbum.IsChecked == true)
                {
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 1);
                    DolbyProfileControl(DolbyProfile.DpMusic);
                    MediaDisplayControl(MediaDisplayModeType.AlbumMode);
                }
                else if (rb_AudioMovie.IsChecked == true)
                {
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 2);
                    DolbyProfileControl(DolbyProfile.DpMovie);
                    MediaDisplayControl(MediaDisplayModeType.MovieMode);
                }
                else if (rb_AudioGame.IsChecked == true)
                {
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia", 3);
                    DolbyProfileControl(DolbyProfile.DpGame);
                    MediaDisplayControl(MediaDisplayModeType.GameMode);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the helper executable from this assembly's folder with a mode switch, such as
        /// -movie for MovieMode, and waits for it to exit on the calling thread. It then posts the
        /// media notice with the mode number 0 to 3; a failed start skips the notice.
        /// </summary>
        private void MediaDisplayControl(MediaDisplayModeType mode)
        {
            try
            {
                var psRoot = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var exPath = psRoot + "\\PSMediaDisplayControl.exe";

                var startInfo = new System.Diagnostics.ProcessStartInfo(exPath)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                };
                if (mode == MediaDisplayModeType.StardardMode) startInfo.Arguments = "-standard";
                else if (mode == MediaDisplayModeType.MovieMode) startInfo.Arguments = "-movie";
                else if(mode == MediaDisplayModeType.AlbumMode) startInfo.Arguments = "-album";
                else if (mode == MediaDisplayModeType.GameMode) startInfo.Arguments = "-game";

                using (var proc = new System.Diagnostics.Process() { StartInfo = startInfo })
                {
                    proc.Start();
                    proc.WaitForExit();
                    var exitcode = proc.ExitCode;
                }

                Post_Agent_Show_OSD(Convert.ToInt32(PostOSDType.OSD_Media), Convert.ToInt32(mode));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// These numbers are stored in Setting_MultiMedia and also sent as the media notice state,
        /// so reordering them changes both.
        /// </summary>
        public enum MediaDisplayModeType
        {
            StardardMode = 0,
            AlbumMode = 1,
            MovieMode = 2,
            GameMode = 3
        }

        /// <summary>
        /// The numbers are sent to the agent unchanged, so DpGame goes out as 2; they do not follow
        /// the preset order 0 to 3.
        /// </summary>
        public enum DolbyProfile
        {
            DpMovie = 0,
            DpMusic = 1,
            DpGame = 2,
            DpVoice = 3,
            DpPersonalize = 4,
            DpDynamic = 5
        }

        /// <summary>
        /// Follows the same pattern as SetStickyKey, using command 4 with the profile number as a
        /// UInt32. No notice is posted here, since MediaDisplayControl posts the media notice for
        /// the preset.
        /// </summary>
        private async void DolbyProfileControl(DolbyProfile mode)
        {
            try
            {
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_admin_agent_" + session_id, PipeDirection.InOut);
                cline_stream.Connect(3000);
                var t1 = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 4, new object[] { Convert.ToUInt32(mode) });
                    cline_stream.WaitForPipeDrain();

                    return 0;
                });
                await t1;
                cline_stream.Close();
            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// The read and any write run on the thread pool. When the read succeeds, a nonzero byte at
        /// bits 40 to 47 of its output means the device is on, and a write is sent only if that
        /// differs from status; when the read fails, the write is sent anyway. 1099511627784 equals
        /// 8 plus 1 shifted left by 40, so the on value sets exactly the byte the read tests, while
        /// 8 leaves it clear.
        /// </summary>
        private async void EnableDiscreteGraphics(bool status)
        {
            try
            {
                var t1 = Task.Run(() =>
                {
                    var value = 0ul;
                    if (GetWMI(0, ref value))
                    {
                        var g = (((value >> 40) & 0xff) == 0) ? false : true;
                        if (g != status)
                        {
                            if (status)
                                SetWMI(1099511627784uL);
                            else
                                SetWMI(8uL);
                        }
                    }
                    else
                    {
                        if (status)
                            SetWMI(1099511627784uL);
                        else
                            SetWMI(8uL);
                    }
                    return true;
                });
                await t1;

                // Runs after the await, back on the calling thread's context, and reports the
                // requested state whether or not the write took effect.
                var v = status ? 1 : 0;
                Post_Agent_Show_OSD(Convert.ToInt32(PostOSDType.OSD_GPU), v);

                if(g_first_launch_setting == true)
                {
                    g_first_launch_setting = false;
                }

            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// Values must stay consecutive from 4, because change_do_show_osd_state subtracts OSD_GPU
        /// to index the four-slot need_show_osd array.
        /// </summary>
        public enum PostOSDType
        {
            OSD_GPU = 4,
            OSD_FAN = 5,
            OSD_StickyKey = 6,
            OSD_Media = 7
        }


        /// <summary>
        /// One slot per notice type, from OSD_GPU at index 0 to OSD_Media at index 3; while
        /// do_show_osd is false, the slots record which types have been raised.
        /// </summary>
        private bool[] need_show_osd = { true, true, true, true };
        private bool do_show_osd = true;

        /// <summary>
        /// Sends command 6 with the type and state to the agent when notices are enabled; otherwise
        /// it only records the type. After construction, once the GPU, fan, sticky key and media
        /// handlers have each posted, the fourth post flips do_show_osd to true but is not itself
        /// sent, and every later post goes out.
        /// </summary>
        private async void Post_Agent_Show_OSD(int type, int state)
        {
            if (do_show_osd)   // do only all params has complete.
            {
                try
                {
                    NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_admin_agent_" + this.session_id, PipeDirection.InOut);
                    var t1 = Task.Run(() =>
                    {
                        cline_stream.Connect();
                        IPCMethods.SendCommandByNamedPipe(cline_stream, 6, new object[] { type, state });
                        cline_stream.WaitForPipeDrain();
                        return 0;
                    });
                    await t1;
                    cline_stream.Close();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                change_do_show_osd_state(type);
            }
        }


        /// <summary>
        /// Marks the slot for the type, so OSD_Media (7) marks index 3, then enables notices only
        /// if every slot is true; the loop stops at the first false slot.
        /// </summary>
        private void change_do_show_osd_state(int type)
        {
            if (do_show_osd == false)
            {
                bool tmp = false;
                need_show_osd[type - Convert.ToInt32(PostOSDType.OSD_GPU)] = true;
                for (int i = 0; i < need_show_osd.Length; i++)
                {
                    if (need_show_osd[i] == false)
                    {
                        tmp = false;
                        break;
                    }
                    else
                    {
                        tmp = true;
                    }
                }
                do_show_osd = tmp;
            }
        }

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// Hooks WndProc into this window's HWND, which exists by the time Loaded fires, so custom
        /// messages sent to the window reach Refresh_UI.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        /// <summary>
        /// wParam selects what to refresh: 0 everything, 1 graphics, 2 sticky keys, 3 fan, 4
        /// preset. handled stays false and zero is returned, so WPF still processes every message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x8004) // custom
            {
                Refresh_UI(wParam.ToInt32());
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Re-reads the registry into the controls. A changed IsChecked fires the same handlers as
        /// a click, which rewrite the registry and resend the command and notice, while an
        /// unchanged value fires nothing. Unlike setStatus, an unknown preset value leaves the
        /// radio buttons as they are.
        /// </summary>
        private void Refresh_UI(int index)
        {

            if (index == 0)     // rf_all
            {
                cbx_forceGPU.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_GPU") == 1) ? true : false;
                cbx_fullFan.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan") == 1) ? true : false;
                cbx_disSticky.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey") == 1) ? true : false;

                switch (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia"))
                {
                    case 0: rb_AudioDefault.IsChecked = true; break;
                    case 1: rb_AudioAlbum.IsChecked = true; break;
                    case 2: rb_AudioMovie.IsChecked = true; break;
                    case 3: rb_AudioGame.IsChecked = true; break;
                    default: break;
                }
            }
            else if (index == 1)
            {
                cbx_forceGPU.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_GPU") == 1) ? true : false;
            }
            else if (index == 2)
            {
                cbx_disSticky.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_StickyKey") == 1) ? true : false;
            }
            else if (index == 3)
            {
                cbx_fullFan.IsChecked = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_FullFan") == 1) ? true : false;
            }
            else if (index == 4)
            {
                switch (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MultiMedia"))
                {
                    case 0: 
                        rb_AudioDefault.IsChecked = true; 
                        break;
                    case 1: 
                        rb_AudioAlbum.IsChecked = true; 
                        break;
                    case 2: 
                        rb_AudioMovie.IsChecked = true; 
                        break;
                    case 3: 
                        rb_AudioGame.IsChecked = true; 
                        break;
                    default: break;
                }
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Keeps Minimized, but turns any other state, such as Maximized, back to Normal.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal;
        }

        /// <summary>
        /// Closes without undoing anything, since each handler has already stored and applied its
        /// change.
        /// </summary>
        private void cancelWindowB_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
