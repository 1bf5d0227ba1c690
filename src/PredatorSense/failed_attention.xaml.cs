/*
 * Shows a one-message notice for a failed import or export, or for a name that is already in use,
 * styled for the screen's DPI. The constructor's type_index picks the localized title and text.
 * Both buttons share one handler that sets DialogResult to true, so the caller gets the same
 * result however the notice is dismissed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.ServiceProcess;


namespace PredatorSense
{
    /// <summary>
    /// failed_attention.xaml 的交互逻辑
    /// </summary>
    public partial class Failed_Attention
    {
        public Failed_Attention(Int32 type_index)
        {

            ResourceDictionary resourceDictionary = null;
            //讀取切圖設定
            string dpiStr = "96";
            // Uses the same DPI bucketing as the other dialogs: below 120 stays 96, so for example
            // 130 gives 120 and 168 gives 144.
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

            try
            {
                // A load failure is swallowed, and the styles from the markup stay in place.
                resourceDictionary = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + dpiStr + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch { }

            InitializeComponent();
            if (resourceDictionary != null)
            {
                // Assigned after InitializeComponent, and it replaces the window's resources.
                this.Resources = resourceDictionary;
            }
            if (Startup._TTFont)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }
            // Index 0 is an import failure, 1 an export failure, 2 a duplicate list name and 3 a
            // duplicate macro name. Cases 2 and 3 add a second line asking for another name, and
            // any other index leaves both texts as the markup defines them.
            switch (type_index)
            {
                case 0:
                    this.title_TextBlock.Text = Startup.langRd["MUI_IMPORT_FAIL_TITLE"].ToString();
                    this.content_TextBlock.Text = Startup.langRd["MUI_IMPORT_FAIL_INFO"].ToString();
                    break;
                case 1:
                    this.title_TextBlock.Text = Startup.langRd["MUI_EXPORT_FAIL_TITLE"].ToString();
                    this.content_TextBlock.Text = Startup.langRd["MUI_EXPORT_FAIL_INFO"].ToString();
                    break;
                case 2:
                    this.title_TextBlock.Text = Startup.langRd["WARN_TITLE"].ToString();
                    this.content_TextBlock.Text = Startup.langRd["MUI_SAMENAME_LIST_ATTENTION"].ToString()
                        + System.Environment.NewLine
                        + Startup.langRd["MUI_ENTER_ANTHER_NAME"].ToString();
                    break;
                case 3:
                    this.title_TextBlock.Text = Startup.langRd["WARN_TITLE"].ToString();
                    this.content_TextBlock.Text = Startup.langRd["MUI_Macro_Same_Info"].ToString()
                        + System.Environment.NewLine
                        + Startup.langRd["MUI_ENTER_ANTHER_NAME"].ToString();
                    break;
                default:
                    break;
            }
        }

        //獲取螢幕解析度，實現圖片自動切換
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetDC")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);

        private static double ReadScreenCaps(int index)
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

        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;

        /// <summary>
        /// Returns the horizontal DPI of the whole screen, read from the device context for a null
        /// window handle.
        /// </summary>
        internal static double GetDpiX
        {
            get { return ReadScreenCaps(LOGPIXELSX); }
        }
        internal static double GetDpiY
        {
            get { return ReadScreenCaps(LOGPIXELSY); }
        }
        /// <summary>
        /// Both the close button and the unnamed OK button use this handler, so either one ends the
        /// dialog with true.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// A minimize request stays minimized, and other state changes, including maximize, are
        /// reset to Normal.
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


    }
}
