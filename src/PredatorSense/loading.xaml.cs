/*
 * Shows a splash window that plays a 75-frame spinner while a worker thread identifies the laptop
 * model and exchanges one request with the background service over a named pipe. A 33 ms
 * DispatcherTimer advances the frames and, after about 71 ticks, also polls the Windows service.
 * The window closes once the service is running and the worker has finished, counted over six
 * ticks. The worker and the timer share only _exit_check_module and _predator_module. The caller
 * reads loadingQuit and _predator_module after the window closes.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace PredatorSense
{
    /// <summary>
    /// Loading.xaml 的互動邏輯
    /// </summary>
    public partial class Loading : Window
    {
        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);

        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(System.IntPtr.Zero);
                try { return GetDeviceCaps(hdc, LOGPIXELSX); }
                finally { Win32API.ReleaseDC(System.IntPtr.Zero, hdc); }
            }
        }
        internal static double GetDpiY
        {
            get
            {
                IntPtr hdc = GetDC(System.IntPtr.Zero);
                try { return GetDeviceCaps(hdc, LOGPIXELSY); }
                finally { Win32API.ReleaseDC(System.IntPtr.Zero, hdc); }
            }
        }

        /// <summary>
        /// GetDeviceCaps indexes for horizontal and vertical logical pixels per inch.
        /// </summary>
        internal const int LOGPIXELSX = 88;
        internal const int LOGPIXELSY = 90;

        String _imagepath = string.Empty;
        DispatcherTimer SvcCheckTimer;
        /// <summary>
        /// Counts ticks on which both the service and the worker were ready. It never resets, so
        /// six such ticks close the window.
        /// </summary>
        int _Ready = 0;
        /// <summary>
        /// Tick counter that drives both the frame number and the delay before the service is
        /// polled.
        /// </summary>
        int _count = 1;
        /// <summary>
        /// True only when the user closed the splash with the close image, rather than the splash
        /// finishing by itself.
        /// </summary>
        public bool loadingQuit = false;
        /// <summary>
        /// Written by the worker thread before it sets _exit_check_module, so it holds the detected
        /// model once that flag is true.
        /// </summary>
        public App.PREDATOR_MODULE _predator_module = App.PREDATOR_MODULE.Other;
        private bool _exit_check_module = false;


        public Loading()
        {
            // Same DPI bucketing as importWarn: 120–143 gives "120", 144–191 gives "144", 192 and
            // up gives "192", and anything else gives "96".
            string sizeFolder = "96";
            double dpi = GetDpiX;
            if (dpi != 96)
            {
                if (dpi >= 120 && dpi < 144)
                {
                    sizeFolder = "120";
                }
                else if (dpi >= 144 && dpi < 192)
                {
                    sizeFolder = "144";
                }
                else if (dpi >= 192)
                {
                    sizeFolder = "192";
                }
            }

            ResourceDictionary stringResource = null;
            try
            {
                stringResource = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + sizeFolder + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }
            InitializeComponent();

            if (null != stringResource)
            {
                this.Resources = stringResource;
            }

            AdjustWindowSizeAndPos();

            // Splash images live in a splash subfolder of the DPI image folder.
            this._imagepath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + sizeFolder + "\\splash\\";
            ImageBrush backgroundImage = new ImageBrush();
            backgroundImage.ImageSource = new BitmapImage(new Uri(this._imagepath + "splash_bg.png"));
            this.Background = backgroundImage;
            UpdateImage(this.imgMin, "splash_min_n.png");
            UpdateImage(this.imgClose, "splash_close_n.png");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs off the UI thread because Connect has no timeout and blocks until the service's
            // pipe accepts a client.
            System.Threading.ThreadStart work = delegate ()
            {
                this._predator_module = CheckModule();
                NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                pipeClient.Connect();
                // Sends command 21, then waits until the service has read it before reading the
                // reply.
                TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pipeClient, 21);
                pipeClient.WaitForPipeDrain();
                // The reply is read as nine bytes, with a 32-bit value taken from offset 5.
                byte[] outBuffer = new byte[9];
                pipeClient.Read(outBuffer, 0, outBuffer.Length);
                int _status = BitConverter.ToInt32(outBuffer, 5);
                pipeClient.Close();
                // Set last, so the timer counts ready ticks only after both model detection and
                // the pipe exchange have finished.
                this._exit_check_module = true;
                return;

            };
            // A background thread, so that a quit while Connect still waits ends the program.
            new System.Threading.Thread(work) { IsBackground = true }.Start();

            SvcCheckTimer = new DispatcherTimer();
            SvcCheckTimer.Tick += new System.EventHandler(SvcCheckTimer_Tick);
            // A 33 ms interval gives roughly 30 frames per second.
            SvcCheckTimer.Interval = new TimeSpan(0, 0, 0, 0, 33);
            SvcCheckTimer.Start();
        }

        private void SvcCheckTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped during the tick and restarted at the end, so slow work such as
            // the service query never lets ticks pile up.
            SvcCheckTimer.Stop();

            //Change image of gif spin - change image source (1-75)
            int num;
            try
            {
                // Frame numbers cycle through 1 to 75. _count starts at 1, so the first frame
                // shown is splash_002.png; _count 74 gives 075 and 75 wraps to 001.
                num = (_count % 75) + 1;

                ImageBrush back = new ImageBrush();
                this.imgSplash.Source = new BitmapImage(new Uri(this._imagepath + "splash_" + num.ToString("000") + ".png"));
            }
            catch (System.Exception)
            {
            }

            _count++;

            bool _SvcIsReady = false;
            // The service is not polled during the first 71 ticks, which keeps the splash up for
            // at least about 2.3 seconds.
            if (_count > 71)
            {
                ServiceController psSvcController = new ServiceController();
                try
                {
                    psSvcController.ServiceName = "PSSvc";
                    if (psSvcController.Status == ServiceControllerStatus.Running)
                    {
                        _SvcIsReady = true;
                    }
                }
                catch (System.Exception) { }
            }

            if (_SvcIsReady && this._exit_check_module) _Ready++;

            // Closes after six ready ticks, about 200 ms once both conditions hold; otherwise the
            // timer is restarted for the next tick.
            if (_Ready > 5)
            {
                Close();
            }
            else
            {
                SvcCheckTimer.Start();
            }

        }

        private void imgMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            UpdateImage(this.imgMin, "splash_min_h.png");
        }
        private void imgMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            UpdateImage(this.imgMin, "splash_min_n.png");
        }
        private void imgMin_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UpdateImage(this.imgMin, "splash_min_p.png");
        }
        private void imgMin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Minimizing happens on button release, and the image is reset to its normal state
            // afterwards.
            this.WindowState = WindowState.Minimized;
            UpdateImage(this.imgMin, "splash_min_n.png");
        }
        private void imgClose_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marks the close as a user quit before closing, so the caller can tell it apart from
            // a finished load.
            loadingQuit = true;
            this.Close();
        }

        private void imgClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            UpdateImage(this.imgClose, "splash_close_h.png");
        }
        private void imgClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            UpdateImage(this.imgClose, "splash_close_n.png");
        }
        private void imgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UpdateImage(this.imgClose, "splash_close_p.png");
        }

        /// <summary>
        /// Leaves the image unchanged when the file is missing or fails to load.
        /// </summary>
        private void UpdateImage(System.Windows.Controls.Image sender, String name)
        {
            try
            {
                if (!File.Exists(_imagepath + name))
                    return;

                Uri uri = new Uri(_imagepath + name, System.UriKind.Absolute);
                sender.Source = new BitmapImage(uri);
            }
            catch (System.Exception ex)
            {
            }

        }

        #region AdjustWindowSizeAndPos
        /// <summary>
        /// Caps the height at the work-area height and scales the width to keep the 600:340 ratio,
        /// then centers the window. For example, a 300-pixel-high work area gives about 529x300.
        /// </summary>
        private void AdjustWindowSizeAndPos()
        {
            double screenWidth, screenHeight, ratio;

            Rect rectWorkArea = SystemParameters.WorkArea;
            screenWidth = rectWorkArea.Width;
            screenHeight = System.Windows.SystemParameters.WorkArea.Height;

            ratio = this.Width / this.Height;

            if (this.Height > screenHeight)
            {
                this.Height = screenHeight;
                this.Width = this.Height * ratio;
            }

            this.Left = screenWidth / 2 - this.Width / 2;
            this.Top = screenHeight / 2 - this.Height / 2;
        }
        #endregion

        /// <summary>
        /// Lets the splash be minimized but returns any other state, such as maximized, to Normal.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
                this.WindowState = WindowState.Normal;
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key,string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Detects the model by matching the registry value Model_Name_1st against ini entries. For
        /// each section in Name it reads Count (0 when missing or not a number), then ModelName1 to
        /// ModelNameCount, and returns that section's module for the first entry that the registry
        /// name contains, ignoring case.
        /// With "AB-12 Pro" in the registry and ModelName2=ab-12, the result is Viper; every other
        /// case returns Other.
        /// </summary>
        private static App.PREDATOR_MODULE CheckModule()
        {
            String _dir = System.Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\OEM\\PredatorSense";

            int Count = 0;
            String ModelName = string.Empty;
            App.PREDATOR_MODULE module = App.PREDATOR_MODULE.Other;
            String[] Name = { "Viper" };

            if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st"))
            {
                String orgModelName = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st");
                if (orgModelName != "" && File.Exists(_dir + "\\PredatorSense.ini"))
                {
                    for (int i = 0; i < Name.Length; i++)
                    {
                        int.TryParse(IniReadValue(Name[i], "Count", _dir + "\\PredatorSense.ini"), out Count);
                        for (int j = 1; j <= Count; j++)
                        {
                            ModelName = IniReadValue(Name[i], "ModelName" + j.ToString(), _dir + "\\PredatorSense.ini");
                            // An empty ModelName would be found at index 0 of any string, so the
                            // != "" check keeps a blank ini entry from matching every model.
                            if (orgModelName.ToLower().IndexOf(ModelName.ToLower()) != -1 && ModelName != "")
                            {
                                if (Name[i] == "Viper") module = App.PREDATOR_MODULE.Viper;
                                return module;
                            }
                        }
                    }
                }
            }

            return module;
        }

        /// <summary>
        /// Reads one ini value into a 255-character buffer with an empty default. A missing key or
        /// file therefore gives "", and longer values are cut to 254 characters.
        /// </summary>
        public static string IniReadValue(string Section, string Key,string inipath)
        {
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, inipath);
            return temp.ToString();

        }


    }

}
