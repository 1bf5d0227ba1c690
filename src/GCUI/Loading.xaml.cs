/*
 * Shows a splash window whose artwork comes from a folder chosen by the screen's horizontal DPI,
 * then runs a 33 ms DispatcherTimer that steps a 75-frame spinner. Once the spinner has nearly
 * finished its first loop, each tick also polls the PSSvc and PSSysSvc services. The constructor
 * must run first, because it sets the image folder that every frame and button image is read from.
 * The window closes itself after both services have been seen running on six ticks. The minimize
 * and close images switch between normal, hover and pressed artwork on mouse events.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.ServiceProcess;
using System.IO;

namespace GCUI
{
    /// <summary>
    /// Loading.xaml 的互動邏輯
    /// </summary>
    public partial class Loading : Window
    {
        private DispatcherTimer SvcCheckTimer;
        private string _imagepath = String.Empty;
        /// <summary>
        /// _count starts at 1, so the first tick shows frame 002; frame 001 appears only when
        /// _count reaches 75 and wraps to it.
        /// </summary>
        private int _count = 1;
        /// <summary>
        /// Counts ticks on which both services were running; it is never reset, so the six ticks
        /// need not be consecutive.
        /// </summary>
        private int _Ready = 0;

        #region compatible with DPI scalar
        /// <summary>
        /// GDI GetDeviceCaps indexes for logical pixels per inch across the width and height of the
        /// device.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(System.IntPtr Hwnd);
        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(System.IntPtr Hwnd, System.IntPtr hdc);
        /// <summary>
        /// GetDC with a zero handle gives the whole screen's device context, so this is the screen
        /// DPI; GetDpiY is not used in this class.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try { return GetDeviceCaps(hdc, LOGPIXELSX); }
                finally { ReleaseDC(IntPtr.Zero, hdc); }
            }
        }
        internal static double GetDpiY
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try { return GetDeviceCaps(hdc, LOGPIXELSY); }
                finally { ReleaseDC(IntPtr.Zero, hdc); }
            }
        }
        #endregion
        public Loading()
        {
            InitializeComponent();

            string _dpi = "96";
            double _scalerX = GetDpiX;
            // Only the X DPI picks the folder, and values round down to the step below, so 110
            // stays in 96 and 168 goes to 144.
            if (_scalerX != 96.0)//not 100% scaler
            {
                if ((120.0 <= _scalerX) && (_scalerX < 144.0))//125% scaler
                {
                    _dpi = "120";
                }
                else if ((144.0 <= _scalerX) && (_scalerX < 192.0))//150% scaler
                {
                    _dpi = "144";
                }
                else if (192.0 <= _scalerX)//>200% scaler
                {
                    _dpi = "192";
                }
            }
            // Ends with a backslash because file names are appended directly, giving for example
            // Image\144\splash_bg.png under the application folder.
            _imagepath = AppDomain.CurrentDomain.BaseDirectory + @"Image\" + _dpi + @"\";
            //Load background
            ImageBrush bg = new ImageBrush();
            bg.ImageSource = new BitmapImage(new Uri(_imagepath + "splash_bg.png"));
            this.Background = bg;
            //Load button images
            UpdateImage(imgMin, "splash_min_n.png");
            UpdateImage(imgClose, "splash_close_n.png");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化splash screen 轉圈的timer
            SvcCheckTimer = new DispatcherTimer();
            SvcCheckTimer.Tick += SvcCheckTimer_Tick;
            // 33 ms per tick is about 30 frames a second, so one 75-frame loop takes roughly 2.5
            // seconds.
            SvcCheckTimer.Interval = new TimeSpan(0, 0, 0, 0, 33);
            SvcCheckTimer.Start();
        }

        private void SvcCheckTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here and restarting at the end counts the next 33 ms from after the service
            // queries finish, and the timer stays stopped once the window closes.
            SvcCheckTimer.Stop();
            try
            {
                int imgnum = (_count % 75) + 1;
                ImageBrush ima = new ImageBrush();
                // Frame names are zero-padded to three digits, splash_001 to splash_075; a missing
                // or unreadable frame is ignored and the previous one stays on screen.
                imgSplash.Source = new BitmapImage(new Uri(_imagepath + "splash_" + imgnum.ToString("000") + ".png"));
            }
            catch (Exception)
            { }
            _count++;

            bool PSSvcState = false;
            bool PSSysSvcState = false;
            //檢查services是否已經run起來    
            if (_count > 71)//繞一圈後了
            { 
                ServiceController ctrl = new ServiceController();

                try
                {
                    ctrl.ServiceName = ("PSSvc");
                    if (ctrl.Status == ServiceControllerStatus.Running)
                    {
                        PSSvcState = true;
                    }
                }
                catch (Exception)
                { }

                ServiceController ctrl2 = new ServiceController();
                try
                {
                    ctrl2.ServiceName = ("PSSysSvc");
                    if (ctrl2.Status == ServiceControllerStatus.Running)
                    {
                        PSSysSvcState = true;
                    }
                }
                catch (Exception)
                { }
            }

            if (PSSvcState == true)
            {
                if (PSSysSvcState == true)
                {
                    _Ready++;
                }
            }

            // Six ready ticks are needed, so the earliest close comes on the 76th tick, when
            // _count becomes 77.
            if (_Ready > 5)
            {
                Close();
            }
            else
            {
                SvcCheckTimer.Start();
            }
        }

        #region function buttons

        private void imgMin_MouseEnter(object sender, MouseEventArgs e)
        {
            UpdateImage(imgMin, "splash_min_h.png");
        }

        private void imgMin_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateImage(imgMin, "splash_min_n.png");
        }
        private void imgMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpdateImage(imgMin, "splash_min_p.png");
        }


        private void imgMin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
            UpdateImage(imgMin, "splash_min_n.png");
        }

        private void imgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Sets MainWindow's static _loadingQuit flag before closing, which separates a user
            // close from the timer's own Close call.
            PredatorSense.Viper_MainWindow._loadingQuit = true;
            Close();
        }

        private void imgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            UpdateImage(imgClose, "splash_close_h.png");
        }

        private void imgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateImage(imgClose, "splash_close_n.png");
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpdateImage(imgClose, "splash_close_p.png");
        }
        #endregion
        /// <summary>
        /// Leaves the current image unchanged when the file is missing or fails to load, so the
        /// button keeps its previous look.
        /// </summary>
        private void UpdateImage(Image sender, string name)
        {
            try
            {
                if (File.Exists(_imagepath + name))
                {
                    Uri uri = new Uri(_imagepath + name , UriKind.Absolute);
                    sender.Source = new BitmapImage(uri);
                }
            }
            catch (Exception)
            { }
        }
    }
}
