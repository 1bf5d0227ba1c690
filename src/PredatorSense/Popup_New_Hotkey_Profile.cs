/*
 * Shows a small modal dialog that collects a name for a new key-binding profile, a new macro or a
 * renamed macro, chosen by the index passed to the constructor and kept in g_index. The
 * constructor picks a style dictionary from the screen's horizontal DPI, sets the title and a
 * suggested name, and hooks input-method composition events. Typing is filtered twice, once before
 * input and again in TextChanged, so no file-name-invalid character stays in the box. OK_Click
 * trims the name, checks the profile folder for a clash and sets DialogResult, after which the
 * caller reads the trimmed name through GetNewPorfileName.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.IO;

namespace PredatorSense
{
    /// <summary>
    /// Popup_New_Hotkey_Profile.xaml 的互動邏輯
    /// </summary>
    public partial class Popup_New_Hotkey_Profile : Window
    {
        /// <summary>
        /// GDI device-capability indexes for logical pixels per inch along the width and the
        /// height, passed to GetDeviceCaps.
        /// </summary>
        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;

        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);

        /// <summary>
        /// Queries the screen device context (GetDC with a null window) every time it is read, so
        /// the value follows the current system DPI, where 96 means 100% scaling.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try { return (GetDeviceCaps(hdc, LOGPIXELSX)); }
                finally { Win32API.ReleaseDC(IntPtr.Zero, hdc); }
            }
        }

        /// <summary>
        /// Same query for the vertical axis; in the shown code the constructor reads only GetDpiX.
        /// </summary>
        internal static double GetDpiY
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try { return (GetDeviceCaps(hdc, LOGPIXELSY)); }
                finally { Win32API.ReleaseDC(IntPtr.Zero, hdc); }
            }
        }
        /// <summary>
        /// Characters stripped from both ends of the name before saving and when deciding whether
        /// OK is enabled. It covers spaces, Unicode space separators, line and paragraph breaks,
        /// tabs and zero-width characters, so a name made only of these counts as empty.
        /// </summary>
        char[] all_whitespaces = new[] {
            ' ',
            '\u1680',
            '\u180E',
            '\u2000',
            '\u2001',
            '\u2002',
            '\u2003',
            '\u2004',
            '\u2005',
            '\u2006',
            '\u2007',
            '\u2008',
            '\u2009',
            '\u200A',
            '\u202F',
            '\u205F',
            '\u3000',
            '\u2028',
            '\u2029',
            '\t',
            '\n',
            '\u000B',
            '\u000C',
            '\r',
            '\u0085',
            '\u00A0',
            '\u200B',
            '\uFEFF'
        };

        /// <summary>
        /// Dialog mode set by the constructor; OK_Click and name_textBox_TextChanged both branch on
        /// it.
        /// </summary>
        private int g_index;

        /// <summary>
        /// Prefix for suggested macro names, replaced in the constructor by the localized
        /// KUI_TAB_MACRO string.
        /// </summary>
        string Macro_content_name = "Macro";


        /// <summary>
        /// Folder searched for clashing names: macro XML files are looked up inside it, while
        /// profile folders are checked by appending the name directly to this string.
        /// </summary>
        private string g_profile_folder = string.Empty;

        public Popup_New_Hotkey_Profile(string profile_folder, int index, string current_macro_name)
        {
            // Maps DPI to a style folder, e.g. 120 (125%) gives "120", 150 gives "144" and 200
            // gives "192"; anything below 120 other than 96, such as 110, keeps "96".
            string resource_directory = "96";
            double wpf_dpi = GetDpiX;
            if (wpf_dpi != 96)
            {
                if (wpf_dpi >= 120 && wpf_dpi < 144)
                {
                    resource_directory = "120";
                }
                else if (wpf_dpi >= 144 && wpf_dpi < 192)
                {
                    resource_directory = "144";
                }
                else if (wpf_dpi >= 192)
                {
                    resource_directory = "192";
                }
            }

            ResourceDictionary dpiDictionary = null;
            // A failed load is swallowed, leaving dpiDictionary null, so the window keeps the
            // styles that InitializeComponent gives it.
            try
            {
                dpiDictionary = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + resource_directory + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }

            InitializeComponent();

            // Assigning replaces the whole Resources dictionary rather than merging into it.
            if (dpiDictionary != null)
            {
                this.Resources = dpiDictionary;
            }

            // With Startup._TTFont set, the window uses the TT Squares font embedded in the
            // application under Font.
            if (Startup._TTFont == true)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            Macro_content_name = Startup.langRd["KUI_TAB_MACRO"].ToString();
            g_profile_folder = profile_folder;
            g_index = index;

            if (index == 0) // Add new profile
            {
                new_title.Text = Startup.langRd["MUI_NEW_PROFILE"].ToString();
                name_textBox.Focus();
            }
            else if (index == 1) // Add new macro
            {
                new_title.Text = Startup.langRd["MUI_NEW_MARCO"].ToString();
                string macro_name = "";
                string file_full_path = "";
                // Suggests the first free numbered name: if Macro1.xml and Macro2.xml exist (with
                // the localized prefix), the box gets the prefix followed by 3. If all of 1 to 255
                // are taken, the box stays empty.
                for (int i = 1; i < 256; i++)
                {
                    macro_name = Macro_content_name + i + ".xml";
                    file_full_path = Path.Combine(profile_folder, macro_name);
                    if (!File.Exists(file_full_path))
                    {
                        name_textBox.Text = Macro_content_name + i;
                        name_textBox.Focus();
                        name_textBox.SelectAll();
                        break;
                    }
                }
            }
            else if (index == 2) // Rename
            {
                new_title.Text = Startup.langRd["MUI_Rename_Title"].ToString();
                // Kept so that TextChanged can disable OK while the trimmed text still equals the
                // current name.
                g_old_name = current_macro_name;
                name_textBox.Text = current_macro_name;
                name_textBox.Focus();
                name_textBox.SelectAll();
            }

            // Attached to composition start and update, so characters from an input method are
            // checked as they are composed; ordinary typed and pasted text is cleaned afterwards
            // by name_textBox_TextChanged.
            TextCompositionManager.AddPreviewTextInputStartHandler(
               name_textBox,
               new TextCompositionEventHandler(name_textBox_PreviewTextInput));

            TextCompositionManager.AddPreviewTextInputUpdateHandler(
               name_textBox,
               new TextCompositionEventHandler(name_textBox_PreviewTextInput));

        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The trimmed text is also written back to the box, which reruns TextChanged, so
            // GetNewPorfileName later returns the trimmed name.
            string name_tosave = name_textBox.Text.Trim(all_whitespaces);
            name_textBox.Text = name_textBox.Text.Trim(all_whitespaces);
            string file_name_test_exist = Path.Combine(g_profile_folder, name_textBox.Text + ".xml");
            // rename macro or add new macro, then check whether the same named xml file is already exist
            if ((g_index == 1) || (g_index == 2))
            {
                // On a clashing <name>.xml, Failed_Attention is shown modally over this window,
                // and the dialog stays open with the name selected for editing.
                if (File.Exists(file_name_test_exist))
                {
                    Failed_Attention FA = new Failed_Attention(3);
                    FA.Owner = this;
                    FA.ShowDialog();

                    name_textBox.Focus();
                    name_textBox.SelectAll();
                    return;
                }
            }

            // when add new profile, then check whether the same named folder is already exist
            if (g_index == 0)
            {
                // For a new profile, the clash check is against a folder path formed by appending
                // the name to g_profile_folder.
                if (Directory.Exists(g_profile_folder + name_textBox.Text))
                {
                    Failed_Attention FA = new Failed_Attention(2);
                    FA.Owner = this;
                    FA.ShowDialog();

                    name_textBox.Focus();
                    name_textBox.SelectAll();
                    return;
                }
            }

            // Reached only after both clash checks: a name that trimmed to nothing closes the
            // dialog with false, just as Cancel does.
            if (string.IsNullOrEmpty(name_tosave))
            {
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Returns the box text, which OK_Click has already trimmed; it is meaningful only when
        /// ShowDialog returned true.
        /// </summary>
        public string GetNewPorfileName()
        {
            return name_textBox.Text;
        }

        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            // Lets the window minimize, but turns any other state, such as maximized, back into
            // Normal.
            WindowState = WindowState == WindowState.Minimized ? WindowState.Minimized : WindowState.Normal;
        }

        private void name_textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string result = name_textBox.Text;
            // Strips every file-name-invalid character, e.g. pasted "a/b" becomes "ab". Writing
            // Text back fires TextChanged again, but that pass changes nothing, so it stops there.
            if (name_textBox.Text.Length > 0)
            {
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    result = result.Replace(c.ToString(), "");
                }
            }
            if (result != name_textBox.Text)
            {
                name_textBox.Text = result;
            }
            okButton.IsEnabled = name_textBox.Text.Length == 0 ? false : true;
            // OK is enabled only when the name has something outside the whitespace set; in rename
            // mode it is also disabled while the trimmed name equals the old one.
            okButton.IsEnabled = string.IsNullOrEmpty(name_textBox.Text.Trim(all_whitespaces)) ? false : true;
            if ((g_index == 2) && (g_old_name == name_textBox.Text.Trim(all_whitespaces)))
            { okButton.IsEnabled = false; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once on load, so the label gets a single " :" suffix.
            name_TextBlock.Text += " :";
        }

        string g_old_name = "";
        ///filter the input char before input
        private void name_textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks input only when its whole text or composition text is exactly one invalid
            // character; longer strings pass here and are cleaned by name_textBox_TextChanged.
            if (e.TextComposition.CompositionText.Length > 0 || e.Text.Length > 0)
            {
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    if (c.ToString() == e.Text || c.ToString() == e.TextComposition.CompositionText)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                e.Handled = false;
            }
        }
    }
}
