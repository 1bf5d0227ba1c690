/*
 * Lets the user assign a hardware button to one of three system functions, to a macro file from
 * the current profile's macro pool (including one created on the spot), or to nothing. The
 * constructor picks a DPI bucket and loads the matching style and images. It then reads the
 * button's current assignment from the registry group chosen by group_color and preselects the
 * matching type and entry. Changing the type rebuilds the content list, and picking that list's
 * first macro entry opens the new-macro dialog. Apply packs the choice into a dataflow object,
 * publishes it as the application property sendData, raises ExecuteMethod and closes; the caller
 * can then ask for the chosen name and whether it was created here.
 */
using System;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Shell;
using TsDotNetLib;

namespace PredatorSense
{
    /// <summary>
    /// Viper_Setting.xaml 的互動邏輯
    /// </summary>
    public partial class Viper_AssignmentWindow : Window
    {
        #region Var

        private string imagepath = string.Empty;
        private const int LOGPIXELSX = 88;/* Logical pixels/inch in X                  */
        private string Select_macro = "--Select macro--";
        /// <summary>
        /// The second character of this name picks the button image, and the whole name is stamped
        /// onto sendData on apply.
        /// </summary>
        private string profileName;
        /// <summary>
        /// Filled by apply_Click and published through Application.Current.Properties["sendData"].
        /// </summary>
        dataflow sendData = new dataflow();

        /// <summary>
        /// Raised by apply_Click only after sendData has been stored, so handlers can read it from
        /// the application properties.
        /// </summary>
        public event EventHandler ExecuteMethod;
        protected virtual void OnExecuteMethod()
        {
            if (ExecuteMethod != null)
            {
                ExecuteMethod(this, EventArgs.Empty);
            }
        }
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        extern static IntPtr FindWindow(String lpClassName, String lpWindowName);
        [DllImport("user32.dll", EntryPoint = "PostMessage", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hwnd, uint wMsg, UIntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Passed to the new-macro dialog when the user creates a macro.
        /// </summary>
        private string g_profile_folder = "";
        private string new_name = "";
        /// <summary>
        /// Holds the names of macros created through this window; IsNewMacro checks against it.
        /// </summary>
        private List<string> new_name_list;

        #endregion

        //viper_app_s_setting
        public Viper_AssignmentWindow(string profilename,string group_color,string button_number,string profile_folder)
        {
            // Same DPI buckets as the style folders: below 120 stays at "96", 120–143 gives "120",
            // 144–191 gives "144", and 192 or more gives "192".
            string imgDataStyle = "96";
            double dpiValue = GetDpiX;
            if (dpiValue != 96.0)
            {
                //判斷字體大小，是否為120%
                if (dpiValue >= 120 && dpiValue < 144)
                {
                    imgDataStyle = "120";
                }
                //判斷字體大小，是否為150%
                else if (dpiValue >= 144 && dpiValue < 192)
                {
                    imgDataStyle = "144";
                }
                //判斷字體大小，是否為200%
                else if (dpiValue >= 192)
                {
                    imgDataStyle = "192";
                }
            }

            ResourceDictionary dict = null;
            try
            {
                dict = Application.LoadComponent(new System.Uri("/PredatorSense;component/Style/" + imgDataStyle + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }
            InitializeComponent();
            if (dict != null)
            {
                this.Resources = dict;
            }
            if (Startup._TTFont)
            {
                this.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), ("./Font/#TT Squares"));
            }

            imagepath = AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + imgDataStyle + "\\";
            Select_macro = "--" + Startup.langRd["MUI_Select_Macro"].ToString() + "--";
            profileName = profilename;

            // Setting the index raises selectType_SelectionChanged, which fills cb_select_content
            // with the three function items; the preselection below depends on those items already
            // being there.
            selectType.SelectedIndex = 0;

            UpdateImage(popup_bg, "pop_bg.png");
            // profileName needs at least two characters, e.g. "p3" loads r3.png.
            UpdateImage(hotkeyG, "r" + profileName.Substring(1, 1) + ".png");
            // At this point the content list has items but none is selected, so Apply starts
            // disabled.
            if (cb_select_content.SelectedIndex < 0 || selectType.SelectedIndex < 0)
            {
                apply_Button.IsEnabled = false;
            }
            None_ComboBoxItem.Content = "(" + Startup.langRd["ASSIGN_NONE"].ToString() + ")";

            string assignFuncStringValue = "";
            // The colors "r", "p" and "o" map to group1, group2 and group3; any other color leaves
            // the value empty, which selects None below.
            if (group_color == "r")
            {
                assignFuncStringValue = Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", button_number);
            }
            else if (group_color == "p")
            {
                assignFuncStringValue = Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", button_number);
            }
            else if (group_color == "o")
            {
                assignFuncStringValue = Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", button_number);
            }
            SelectAssignment(assignFuncStringValue);

            //20181130_add_new_macro_botton
            g_profile_folder = profile_folder;
            new_name = "";
            new_name_list = new List<string>();
        }

        /// <summary>
        /// Preselects a stored assignment: one of the three functions, a macro of the pool by its
        /// file name, or None when the value is empty.
        /// </summary>
        private void SelectAssignment(string assignFuncStringValue)
        {
            // The order matches the items that the type-0 handler adds (disSKey, Fan, Media), so a
            // match's index is used directly as the content selection.
            string[] compareArray = new string[3] { "disSKey", "Fan", "Media" };
            if (assignFuncStringValue != "")
            {
                bool bfind = false;
                for (int i = 0; i < compareArray.Length; i++)
                {
                    if (assignFuncStringValue == compareArray[i])
                    {
                        bfind = true;
                        selectType.SelectedIndex = 0;
                        cb_select_content.SelectedIndex = i;
                        break;
                    }
                }
                // Any other stored value is treated as a macro path. Switching to type 1 rebuilds
                // the list with the new-macro entry at index 0 and the pool names after it, so the
                // search starts at 1 and compares only the file-name part, e.g. a path ending in
                // \Jump matches the entry Jump. If no entry matches, nothing is selected.
                if (!bfind)
                {
                    selectType.SelectedIndex = 1;
                    string str_macroname = System.IO.Path.GetFileName(assignFuncStringValue);
                    for (int i = 1; i < cb_select_content.Items.Count; i++)
                    {
                        if (str_macroname == cb_select_content.Items[i].ToString())
                        {
                            cb_select_content.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                // An empty value means the button is unassigned, so None is preselected; its
                // handler hides the content controls and enables Apply.
                this.selectType.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// Apply is enabled when some content entry is selected, or always for None (index 2). This
        /// check runs before the list is rebuilt below, so it sees the previous content selection.
        /// </summary>
        private void selectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((selectType.SelectedIndex >= 0 && cb_select_content.SelectedIndex >= 0) || selectType.SelectedIndex == 2)
            {
                apply_Button.IsEnabled = true;
            }
            else
            {
                apply_Button.IsEnabled = false;
            }
            // Each function item keeps its stored key (disSKey, Fan, Media) in Tag and its
            // translated label in Content; apply_Click passes both on.
            if (selectType.SelectedIndex == 0)
            {
                cb_select_content.IsEnabled = true;
                cb_select_content.Visibility = Visibility.Visible;
                tx_changeName.Visibility = Visibility.Visible;
                tx_changeName.Text = Startup.langRd["ASSIGN_Option"].ToString();

                cb_select_content.Items.Clear();

                ComboBoxItem item1 = new ComboBoxItem();
                item1.Content = Startup.langRd["SET_Sticky"].ToString();
                item1.Tag = "disSKey";
                this.cb_select_content.Items.Add(item1);

                ComboBoxItem item2 = new ComboBoxItem();
                item2.Content = Startup.langRd["SET_Fan"].ToString();
                item2.Tag = "Fan";
                this.cb_select_content.Items.Add(item2);

                ComboBoxItem item3 = new ComboBoxItem();
                item3.Content = Startup.langRd["SET_AUDIOMODE"].ToString();
                item3.Tag = "Media";
                this.cb_select_content.Items.Add(item3);
            }

            // Index 0 is a ComboBoxItem for creating a new macro, and the entries after it are
            // plain strings. Picking index 0 always opens the dialog and ends with another index
            // or none, so apply_Click only ever casts strings here.
            if (selectType.SelectedIndex == 1)
            {
                cb_select_content.Visibility = Visibility.Visible;
                tx_changeName.Visibility = Visibility.Visible;
                tx_changeName.Text = Startup.langRd["KUI_TAB_MACRO"].ToString();

                cb_select_content.Items.Clear();

                //20181130_add_new_macro_botton
                ComboBoxItem item1 = new ComboBoxItem();
                item1.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"].ToString();
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;

                this.cb_select_content.Items.Add(item1);

                // The pool folder comes from the application property currentProfilePath and must
                // exist. Every file in it is listed, whatever its extension, by its name without
                // the extension.
                string MacroKeyFolderName = Application.Current.Properties["currentProfilePath"] + "\\MacroKeyPool\\";
                DirectoryInfo dir = new DirectoryInfo(MacroKeyFolderName);
                FileInfo[] file = dir.GetFiles();
                foreach (FileInfo nf in file)
                {
                    this.cb_select_content.Items.Add(System.IO.Path.GetFileNameWithoutExtension(nf.FullName));
                }
            }

            // None hides the content controls but keeps their items and selection.
            if (selectType.SelectedIndex == 2)
            {
                cb_select_content.Visibility = Visibility.Hidden;
                tx_changeName.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Uses the same Apply rule as the type handler, re-checked every time the content
        /// selection changes, including when it is cleared.
        /// </summary>
        private void cb_select_content_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((selectType.SelectedIndex >= 0 && cb_select_content.SelectedIndex >= 0) || selectType.SelectedIndex == 2)
            {
                apply_Button.IsEnabled = true;
            }
            else
            {
                apply_Button.IsEnabled = false;
            }

            //20181130_add_new_macro_botton
            if (cb_select_content.SelectedIndex == 0 && selectType.SelectedIndex == 1)
            {
                // Picking the first macro entry opens the new-macro dialog modally, with the
                // profile folder given to the constructor.
                Popup_New_Hotkey_Profile ms = new Popup_New_Hotkey_Profile(g_profile_folder,1, "");
                ms.Owner = this;
                ms.ShowDialog();
                // On confirm, the new name is appended and selected, which runs this handler again
                // with a nonzero index, so the dialog does not reopen. On cancel, the selection is
                // cleared to -1, which also runs the handler again and disables Apply.
                if (ms.DialogResult.Value)
                {
                    new_name = ms.GetNewPorfileName();
                    this.cb_select_content.Items.Add(new_name);
                    this.cb_select_content.SelectedIndex = this.cb_select_content.Items.Count - 1;
                    // The window is looked up by its exact title, trailing space included, and
                    // message 0x8006 is posted to it without waiting; if no such window is found,
                    // nothing is sent.
                    IntPtr psHandle = FindWindow(null, "PredatorSense ");
                    if (psHandle != IntPtr.Zero)
                    {
                        PostMessage(psHandle, 0x8006, new UIntPtr((uint)0), new IntPtr(0));
                    }
                    // Recorded so IsNewMacro can tell that this name was created in this window.
                    this.new_name_list.Add(new_name);
                }
                else
                {
                    this.cb_select_content.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Fills sendData according to the chosen type. A function sends the type label, item label
        /// and Tag; a macro sends the type label, its name and a path under currentProfilePath;
        /// None sends three empty strings. If nothing is selected in the first two cases, the
        /// method returns without closing.
        /// </summary>
        private void apply_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem funcItem = new ComboBoxItem();
            funcItem = (ComboBoxItem)this.selectType.SelectedItem;
            if (funcItem == null) return;
            if (selectType.SelectedIndex == 0)
            {
                ComboBoxItem valueItem = new ComboBoxItem();  //build a function block
                valueItem = (ComboBoxItem)this.cb_select_content.SelectedItem;
                if (valueItem == null) return;
                sendData.setData(funcItem.Content, valueItem.Content, valueItem.Tag);
            }
            if (selectType.SelectedIndex == 1)
            {
                string valueItem = null;
                valueItem = (string)this.cb_select_content.SelectedItem;
                if (valueItem == null) return;
                string macropath = Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + valueItem;
                sendData.setData(funcItem.Content, valueItem, macropath);

                // Only the macro branch also hands DialogResult true back to a modal caller.
                this.DialogResult = true;
            }
            if (selectType.SelectedIndex == 2)
            {
                sendData.setData("", "", "");
            }
            // Every branch that reaches here stamps the profile name onto the data before
            // publishing it and raising ExecuteMethod, so handlers see the finished object.
            sendData.setLocation(profileName);
            Application.Current.Properties["sendData"] = sendData;

            OnExecuteMethod();
            this.Close();
        }

        /// <summary>
        /// Closes without touching sendData or raising ExecuteMethod.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each UpdateImage overload silently skips a missing or unloadable file. The Image
        /// overload sets Source, while the others paint Background.
        /// </summary>
        private void UpdateImage(TextBlock sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(imagepath + name)) return;
                System.Windows.Media.ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception e)
            { }
        }
        private void UpdateImage(Button sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(imagepath + name)) return;
                System.Windows.Media.ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception e)
            { }
        }
        private void UpdateImage(CheckBox sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(imagepath + name)) return;
                System.Windows.Media.ImageBrush imgbrush = new System.Windows.Media.ImageBrush();
                imgbrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imagepath + name));
                sender.Background = imgbrush;
            }
            catch (Exception e)
            { }
        }
        private void UpdateImage(Image sender, string name)
        {           
            try
            {
                if (!System.IO.File.Exists(imagepath + name)) return;
                Uri imageUri = new Uri(imagepath + name, UriKind.Absolute);
                sender.Source = new System.Windows.Media.Imaging.BitmapImage(imageUri);
            }
            catch (Exception e)
            { }
        }

        #region different level element adjust
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);
        /// <summary>
        /// Reads the horizontal DPI of the whole screen through a device context for a null window
        /// handle.
        /// </summary>
        internal static double GetDpiX { get { IntPtr hdc = GetDC(IntPtr.Zero); int dpi = GetDeviceCaps(hdc, LOGPIXELSX); Win32API.ReleaseDC(IntPtr.Zero, hdc); return dpi; } }

        /// <summary>
        /// Shrinks a window taller than the work area to the work area's height while keeping its
        /// width-to-height ratio, then centers it. For example, 800x600 in a 1920x500 work area
        /// becomes about 666.7x500, with left at 960−333.3 = 626.7 and top at 0.
        /// </summary>
        private void AdjustWindowSizeAndPos()
        {
            double screenWidth, screenHeight;
            Rect workingArea = SystemParameters.WorkArea;
            screenWidth = workingArea.Width;
            screenHeight = SystemParameters.WorkArea.Height;

            Double videoAspectRatio = this.Width / this.Height;
            if (this.Height > screenHeight)
            {
                this.Height = screenHeight;
                this.Width = this.Height * videoAspectRatio;
            }
            this.Left = (screenWidth / 2) - (this.Width / 2);
            this.Top = (screenHeight / 2) - (this.Height / 2);
        }
        #endregion

        #region minimum adjust
        private void aclose_MouseDown(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Any state other than Minimized is forced back to Normal, so the window can never be
        /// maximized.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal;
        }
        #endregion

        /// <summary>
        /// Returns the text shown for the selected entry, which is the macro name or function
        /// label; it is empty when nothing is selected.
        /// </summary>
        public string GetNewName()
        {
            return cb_select_content.Text;
        }

        //20181130_add_new_macro_botton
        public bool IsNewMacro()
        {
            // Returns true only when the shown entry exactly matches, with case counted, a name
            // created through this window during its lifetime.
            if (this.new_name_list.Count > 0)
            {
                for (int i = 0; i < this.new_name_list.Count; i++)
                {
                    if (this.cb_select_content.Text == this.new_name_list[i].ToString() )
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
