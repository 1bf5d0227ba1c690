/*
 * Shows a reminder dialog with a check box that stops the reminder from appearing again. The
 * dialog's text gets its %Num% placeholder replaced by the key number passed in. The constructor
 * sorts the screen's horizontal DPI into one of four buckets (96, 120, 144, 192) and uses that
 * bucket to load a matching style dictionary and to find a matching image folder. Checking or
 * unchecking the box swaps its image and writes 1 or 0 to the registry at once, so the choice is
 * kept even if the dialog is then closed rather than confirmed. Close and OK only set DialogResult
 * to false or true for the caller.
 */
using System;
using System.Windows;
using System.ServiceProcess;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Management;
using System.IO;
using TsDotNetLib;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PredatorSense
{
    /// <summary>
    /// Go_to_macro_page_pop.xaml 的互動邏輯
    /// </summary>
    public partial class Go_to_macro_page_pop : Window
    {
        //提示後續設定可以到Macro頁面進行操作
        public static string _imagepath = String.Empty;
        private const int LOGPIXELSX = 88;/* Logical pixels/inch in X                  */
        private const int LOGPIXELSY = 90;/* Logical pixels/inch in Y                  */

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);
        private static int GetScreenDeviceCaps(int index)
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            try
            {
                return GetDeviceCaps(hdc, index);
            }
            finally
            {
                Win32API.ReleaseDC(IntPtr.Zero, hdc);
            }
        }
        /// <summary>
        /// Reads the DPI from a device context for the whole screen, since the window handle passed
        /// is null; the constructor reads only the X value.
        /// </summary>
        internal static double GetDpiX { get { return GetScreenDeviceCaps(LOGPIXELSX); } }
        internal static double GetDpiY { get { return GetScreenDeviceCaps(LOGPIXELSY); } }
        public Go_to_macro_page_pop(string key_number)
        {
            
            // The default bucket is 96, and any DPI below 120 stays there because no branch
            // matches it, e.g. 110 gives "96", 168 gives "144" and 240 gives "192".
            string fontDataStyle = "96";
            double dpiValue = GetDpiX;
            if (dpiValue != 96.0)
            {
                //判斷字體大小，是否為120%
                if (dpiValue >= 120 && dpiValue < 144)
                {
                    fontDataStyle = "120";
                }
                //判斷字體大小，是否為150%
                else if (dpiValue >= 144 && dpiValue < 192)
                {
                    fontDataStyle = "144";
                }
                //判斷字體大小，是否為200%
                else if (dpiValue >= 192)
                {
                    fontDataStyle = "192";
                }
            }

            ResourceDictionary dict = null;
            // If the style dictionary for the bucket is missing or fails to load, the error is
            // swallowed and dict stays null, so the window keeps the resources from its XAML.
            try
            {
                dict = Application.LoadComponent(new System.Uri("/PredatorSense;component/Style/" + fontDataStyle + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }
            InitializeComponent();
            if (dict != null)
            {
                // Assigning Resources replaces the window's whole resource dictionary rather than
                // merging into it.
                this.Resources = dict;
            }
            if (Startup._TTFont)
            {
                this.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), ("./Font/#TT Squares"));
            }

            // _imagepath is static, so every instance uses the bucket of the most recently built
            // dialog when it later swaps images.
            _imagepath = AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + fontDataStyle + "\\";
            UpdateImage(remind_CheckBox, "btn_checkbox.png");
            // If the text from the XAML has no %Num% placeholder, it is left unchanged.
            content_TextBlock.Text = content_TextBlock.Text.Replace("%Num%", key_number);
        }

        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            // Any state other than Minimized, including Maximized, is forced back to Normal, so
            // the dialog can be minimized but never maximized.
            this.WindowState = (this.WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal;
        }

        private void remind_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            UpdateImage(remind_CheckBox, "btn_checkbox_on.png");
            //設置後續不再提醒
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MacroPage_Remind", 1u);
        }
        private void remind_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateImage(remind_CheckBox, "btn_checkbox.png");
            //設置後續需要提醒
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_MacroPage_Remind", 0u);
        }

        /// <summary>
        /// Does nothing when the image file is missing or fails to load, which leaves the previous
        /// background in place.
        /// </summary>
        private void UpdateImage(CheckBox sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name)) return;
                System.Windows.Media.ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(_imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception e)
            { }
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends a window shown with ShowDialog and hands this value back
            // to the caller.
            DialogResult = false;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
