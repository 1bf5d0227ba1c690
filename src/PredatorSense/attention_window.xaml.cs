/*
 * Shows a modal yes/no confirmation or an OK-only warning, loading a style dictionary that matches
 * the screen's DPI before building the window. The second constructor uses its flag to choose the
 * title, text and buttons, and fills the item name into the localized text. The caller reads
 * DialogResult, which is true only when the yes button is pressed. The close button and the no/OK
 * button share one handler, so any other way of dismissing the dialog yields false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;


namespace PredatorSense
{
    /// <summary>
    /// attention_window.xaml 的交互逻辑
    /// </summary>
    public partial class Attention_window
    {
        private string imgPath = string.Empty;
        public Attention_window()
        {
            // Maps the horizontal DPI onto one of four style folders, and values below 120 stay at
            // 96. For example, 110 gives "96", 125 gives "120", 150 gives "144" and 200 gives
            // "192".
            string dpiStr = "96";
            double dpiX = GetDpiX;
            if (dpiX != 96)
            {
                if (dpiX >= 120 && dpiX < 144)
                    dpiStr = "120";
                else if (dpiX >= 144 && dpiX < 192)
                    dpiStr = "144";
               
                 else if (dpiX >= 192)
                     dpiStr = "192";
            }

            ResourceDictionary resourceDictionary = null;
            try
            {
                // If the dictionary cannot be loaded, the error is swallowed and the window keeps
                // the styles from its markup.
                resourceDictionary = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + dpiStr + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch { }
            imgPath = AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + dpiStr + "\\";
            InitializeComponent();
            // The dictionary is assigned only after InitializeComponent and replaces the window's
            // Resources wholesale.
            if (resourceDictionary != null)
            {
                this.Resources = resourceDictionary;
            }
        }

        public Attention_window(string deleteItem, int flag)
        {
            string dpiStr = "96";
            double dpiX = GetDpiX;
            if (dpiX != 96)
            {
                if (dpiX >= 120 && dpiX < 144)
                    dpiStr = "120";
                else if (dpiX >= 144 && dpiX < 192)
                    dpiStr = "144";

                else if (dpiX >= 192)
                    dpiStr = "192";
            }

            ResourceDictionary resourceDictionary = null;
            try
            {
                resourceDictionary = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + dpiStr + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch { }
            InitializeComponent();
            if (resourceDictionary != null)
            {
                this.Resources = resourceDictionary;
            }
            if (Startup._TTFont)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            // Flags 0 and 1 are delete confirmations with yes and no. Flag 2 is a duplicate-name
            // notice and any other value is an over-limit notice, and both of these show only the
            // OK button.
            if (flag == 0)
            {
                this.attention_title_TextBlock.Text = Startup.langRd["MUI_Delete_Profile_Title"].ToString();
                String str1 = Startup.langRd["WARN_InfoForProfile"].ToString().Clone().ToString();
                // The %Name% token in the localized template is replaced by the item name being
                // deleted.
                this.explanation.Text = str1.Replace("%Name%", deleteItem);

            }
            else if (flag == 1)
            {
                this.attention_title_TextBlock.Text = Startup.langRd["MUI_Delete_Macro_Title"].ToString();
                String str1 = Startup.langRd["WARN_InfoForMacro"].ToString().Clone().ToString();
                this.explanation.Text = str1.Replace("%Name%", deleteItem);

            }
            else if (flag == 2)
            {
                // Hidden rather than Collapsed, so the layout keeps the yes button's space while
                // the no button is relabelled as OK.
                this.button_yes.Visibility = System.Windows.Visibility.Hidden;
                this.NO.Content = Startup.langRd["WARN_OK"].ToString().Clone().ToString();
                this.explanation.Text = Startup.langRd["WARN_SAMENAME"].ToString().Clone().ToString();
            }
            else
            {
                this.button_yes.Visibility = System.Windows.Visibility.Hidden;
                this.NO.Content = Startup.langRd["WARN_OK"].ToString().Clone().ToString();
                this.explanation.Text = Startup.langRd["WARN_OVERMAX"].ToString().Clone().ToString();

            }
        }

        //獲取螢幕解析度，實現圖片自動切換
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")] internal static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetDC")]  internal static extern IntPtr GetDC(IntPtr Hwnd);

        const int LOGPIXELSX = 88;

        /// <summary>
        /// Reads LOGPIXELSX from the device context for a null window handle, which is the whole
        /// screen. The value is queried afresh on every read.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try { return GetDeviceCaps(hdc, LOGPIXELSX); }
                finally { Win32API.ReleaseDC(IntPtr.Zero, hdc); }
            }
        }

        /// <summary>
        /// The markup also wires the title-bar close button to this handler, so closing the dialog
        /// reports false.
        /// </summary>
        private void button_no_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// A minimize request stays minimized. Any other state change, including maximize, is
        /// forced back to Normal, so the dialog cannot be maximized.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            //當使用者按下Minimized 按鈕時
            if (this.WindowState ==
                System.Windows.WindowState.Minimized)
            {
                this.WindowState =
                    System.Windows.WindowState.Minimized;
            }
            else
            {
                //當使用者按下Normal 按鈕時
                this.WindowState =
                    System.Windows.WindowState.Normal;
            }
            

        }

        /// <summary>
        /// This is the only path that reports true to the caller.
        /// </summary>
        private void button_yes_Click(object sender, RoutedEventArgs e)
        {
           
            DialogResult = true;
            this.Close();
        }

    }
}
