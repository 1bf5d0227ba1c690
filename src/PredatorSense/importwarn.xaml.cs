/*
 * Resolves a name clash when a zipped profile is imported into the per-user ProfilePool folder
 * under AppData. The constructor picks a DPI-specific style and image folder, then probes "<name>
 * (1)" up to "<name> (255)" for the first folder that does not exist and offers it as the rename
 * target. Each button handler records the user's choice in choice_flag, extracts the archive if
 * that choice needs it, and closes the window. After the dialog closes, the caller reads get_flag,
 * get_result and get_newName. ExtractZip refuses any archive whose entries would land outside the
 * target folder.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.InteropServices;

namespace PredatorSense
{
    /// <summary>
    /// importWarn.xaml 的互動邏輯
    /// </summary>
    public partial class importWarn : Window
    {
        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);
        /// <summary>
        /// GetDeviceCaps index for horizontal logical pixels per inch, read by GetDpiX.
        /// </summary>
        internal const int LOGPIXELSX = 88;

        /// <summary>
        /// Root of all stored profiles. It ends in a backslash, so a profile folder path is built
        /// by appending the profile name directly.
        /// </summary>
        string mainDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\PredatorSense\\ProfilePool\\";
        string imagepath = string.Empty;

        /// <summary>
        /// Archive to import, kept from the constructor for the button handlers.
        /// </summary>
        string path;

        /// <summary>
        /// Free folder name found by the constructor for the import-as-new choice. It stays empty
        /// if every candidate from (1) to (255) already exists.
        /// </summary>
        string newName = string.Empty;
        /// <summary>
        /// The user's choice: 0 while none is made or when the window is closed another way, 1
        /// overwrite, 2 import under newName, -1 skip or close.
        /// </summary>
        int choice_flag = 0;
        /// <summary>
        /// Starts true and is set false only when the source archive is missing or extraction
        /// fails.
        /// </summary>
        bool g_result = true;

        public importWarn(string conflicName, string srcPath) {
            // DPI is bucketed down to a supported asset size. 96 and 110 both give "96", 168 gives
            // "144", and 240 gives "192".
            string sizeFolder = "96";
            double dpi = GetDpiX;
            if (dpi != 96) {
                if (dpi >= 120 && dpi < 144) {
                    sizeFolder = "120";
                }
                else if (dpi >= 144 && dpi < 192) {
                    sizeFolder = "144";
                }
                else if (dpi >= 192) {
                    sizeFolder = "192";
                }
            }

            ResourceDictionary stringResource = null;
            // If the style dictionary for the bucket is missing, the error is ignored and the
            // window keeps the resources from its XAML.
            try {
                stringResource = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + sizeFolder + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch { }

            imagepath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + sizeFolder + "\\";

            this.InitializeComponent();

            // Resources are replaced after InitializeComponent, so the DPI-specific dictionary
            // takes the place of the one the XAML set up.
            if (null != stringResource) {
                this.Resources = stringResource;
            }

            AdjustWindowSizeAndPos();
            if (Startup._TTFont) this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");

            UpdateImage(this.export_bg, "pop_bg.png");


            this.profileName.Content = conflicName;

            this.path = srcPath;

            try{
                // Probes "<name> (1)", "<name> (2)" and so on. With "Default" and "Default (1)"
                // already present, newName becomes "Default (2)" and replaces %Name% in the
                // localized hint.
                for (int i = 1; i < 256; i++) {
                    string temp = profileName.Content + " (" + i + ")";

                    string dir = Path.Combine(mainDir, temp);

                    if (!Directory.Exists(dir)) {
                        string importText = Startup.langRd["IMPORT_renameInfo"].ToString().Clone().ToString();
                        this.renameInfo.Text = importText.Replace("%Name%", temp);
                        this.newName = temp;
                        break;
                    }

                }
            }
            catch (System.Exception){}
        }

        /// <summary>
        /// The four UpdateImage overloads load a file from the DPI image folder into the control's
        /// background or source. A missing file or a load error leaves the control unchanged.
        /// </summary>
        private void UpdateImage(System.Windows.Controls.TextBlock sender, String name)
        {
            try
            {
                if (!File.Exists(imagepath + name)) return;

                ImageBrush back = new ImageBrush();
                back.ImageSource = new BitmapImage(new Uri(imagepath + name));
                sender.Background = back;
            }
            catch (System.Exception ex)
            {
            }

        }

        private void UpdateImage(System.Windows.Controls.Button sender, String name) {
            try {
                if (!File.Exists(imagepath + name)) return;

                ImageBrush back = new ImageBrush();
                back.ImageSource = new BitmapImage(new Uri(imagepath + name));
                sender.Background = back;
            } catch (System.Exception ex) {
            }

        }

        private void UpdateImage(System.Windows.Controls.CheckBox sender, String name) {
            try {
                if (!File.Exists(imagepath + name)) return;

                ImageBrush back = new ImageBrush();
                back.ImageSource = new BitmapImage(new Uri(imagepath + name));
                sender.Background = back;
            } catch (System.Exception ex) {
            }
        }

        private void UpdateImage(System.Windows.Controls.Image sender, String name) {
            try {
                if (!File.Exists(imagepath + name)) return;

                Uri uri = new Uri(imagepath + name, System.UriKind.Absolute);
                sender.Source = new BitmapImage(uri);
            }
            catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// Reads the horizontal DPI of the screen device context; 96 means 100% scaling.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(System.IntPtr.Zero);
                try { return GetDeviceCaps(hdc, importWarn.LOGPIXELSX); }
                finally { Win32API.ReleaseDC(System.IntPtr.Zero, hdc); }
            }
        }

        #region AdjustWindowSizeAndPos
        /// <summary>
        /// Shrinks the window to the work-area height, keeps the aspect ratio, then centers it. For
        /// example, 480x260 on a 200-pixel-high work area becomes about 369x200. Width is not
        /// compared with the screen width.
        /// </summary>
        private void AdjustWindowSizeAndPos()
        {
            double screenWidth, screenHeight, ratio;

            Rect rectWorkArea = SystemParameters.WorkArea;
            screenWidth = rectWorkArea.Width;
            screenHeight = System.Windows.SystemParameters.WorkArea.Height;

            ratio = this.Width / this.Height;

            if (this.Height > screenHeight) {
                this.Height = screenHeight;
                this.Width = this.Height * ratio;
            }

            this.Left = screenWidth / 2 - this.Width / 2;
            this.Top = screenHeight / 2 - this.Height / 2;
        }
        #endregion

        /// <summary>
        /// Deletes a folder recursively. ReadOnly is cleared from files first because File.Delete
        /// fails on read-only files, subfolders are emptied by recursion, and then the folder
        /// itself is removed. Any error ends the walk silently, so a missing or locked folder can
        /// remain whole or partly deleted.
        /// </summary>
        public static void DeleteFolder(string directoryPath) {
            try {
                string[] filenames = System.IO.Directory.GetFileSystemEntries(directoryPath);
                foreach (string file in filenames) {
                    if (System.IO.File.Exists(file)) {
                        FileInfo fi = new FileInfo(file);
                        if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1) {
                            fi.Attributes = FileAttributes.Normal;
                        }
                        System.IO.File.Delete(file);
                    } else {

                        DeleteFolder(file);
                    }
                }
                System.IO.Directory.Delete(directoryPath);
            }
            catch (System.Exception) {
            }
        }

        /// <summary>
        /// Overwrite choice. The archive is extracted beside the profile before anything is
        /// deleted, so a missing or bad archive leaves the existing profile intact. The old folder
        /// is then replaced by the extracted one, so that stale files don't mix with the imported ones.
        /// </summary>
        private void cover_MouseDown(Object sender, RoutedEventArgs e) {
            try {
                choice_flag = 1;

                if (!File.Exists(this.path)) {
                    g_result = false;
                    Close();
                    return;
                }

                if (!ExtractZip(path, mainDir + profileName.Content + ".import", "ZIP_PASSWORD_PLACEHOLDER")) {
                    DeleteFolder(mainDir + profileName.Content + ".import");
                    g_result = false;
                    Close();
                    return;
                }

                DeleteFolder(mainDir + profileName.Content);
                Directory.Move(mainDir + profileName.Content + ".import", mainDir + profileName.Content);

                // Every profile folder gets a MacroKeyPool subfolder, even when the archive has
                // none.
                if (!Directory.Exists(mainDir + profileName.Content + "\\MacroKeyPool"))
                    Directory.CreateDirectory(mainDir + profileName.Content + "\\MacroKeyPool");

                Close();

            }
            catch (System.Exception) {
            }
        }

        /// <summary>
        /// Skip choice: nothing is extracted and g_result stays true.
        /// </summary>
        private void dontDo_MouseDown(Object sender, RoutedEventArgs e) {
            choice_flag = -1;
            Close();
        }

        /// <summary>
        /// Import-as-new choice. It extracts into the free folder found by the constructor and,
        /// unlike overwrite, deletes nothing first.
        /// </summary>
        private void importRe_MouseDown(Object sender, RoutedEventArgs e) {
            try {
                choice_flag = 2;

                string temp = mainDir + newName;
                if (!ExtractZip(path, temp, "ZIP_PASSWORD_PLACEHOLDER")) {
                    g_result = false;
                    Close();
                    return;
                }

                if (!Directory.Exists(temp + "\\MacroKeyPool"))
                    Directory.CreateDirectory(temp + "\\MacroKeyPool");

                Close();

            }
            catch (System.Exception) {
                // Any exception here is reported to the caller as a failed import.
                g_result = false;
                Close();
            }
        }

        /// <summary>
        /// Returns true only when the source exists, every entry stays inside TargetDir, and
        /// extraction throws nothing. Entry names are read as Unicode, and an empty Password leaves
        /// no password set. The path check runs before CreateDirectory, so a rejected archive
        /// leaves no empty folder behind.
        /// </summary>
        private static bool ExtractZip(string SourceFile, string TargetDir, string Password) {
            FastZip fastZip = new FastZip();
            ZipEntryFactory zipEntryFactory = new ZipEntryFactory();
            zipEntryFactory.IsUnicodeText = true;
            fastZip.EntryFactory = zipEntryFactory;
            try {
                if (!File.Exists(SourceFile))
                    return false;
                if (Password != "")
                    fastZip.Password = Password;
                if (!EntriesStayInside(SourceFile, TargetDir))
                    return false;
                Directory.CreateDirectory(TargetDir);
                fastZip.ExtractZip(SourceFile, TargetDir, "");
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Rejects archives whose entry names resolve outside TargetDir, such as one containing
        /// "..\x". root always ends with exactly one separator, so with root C:\P\A\ a sibling path
        /// C:\P\AB\f fails the prefix test. The comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool EntriesStayInside(string SourceFile, string TargetDir) {
            string root = Path.GetFullPath(TargetDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipFile zipFile = new ZipFile(SourceFile)) {
                foreach (ZipEntry entry in zipFile) {
                    string full = Path.GetFullPath(Path.Combine(root, entry.Name));
                    if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same outcome as the skip button: the flag becomes -1 and nothing is extracted.
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.choice_flag = -1;
            Close();
        }

        /// <summary>
        /// Allows the window to be minimized but returns any other state change, such as maximize,
        /// to Normal.
        /// </summary>
        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
                this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Name of the folder that now holds the import: the clashing name for overwrite, the
        /// generated name for rename, and empty for any other outcome.
        /// </summary>
        public string get_newName() {
            if (choice_flag == 1)
                return profileName.Content.ToString();
            if (choice_flag == 2)
                return newName;
            else
                return string.Empty;
        }

        /// <summary>
        /// False tells the caller that the archive was missing or could not be extracted.
        /// </summary>
        public bool get_result() {
            return g_result;
        }

        /// <summary>
        /// Read after the dialog closes to learn which choice ended it; the values are described at
        /// choice_flag.
        /// </summary>
        public int get_flag() {
            return choice_flag;
        }
    }

}
