/*
 * Walks the caller's list of profile names whose .zip already exists in the target folder, showing
 * one page per name. Each profile the user chooses is exported by zipping its folder from the
 * profile pool with a password. The index p is shared by next() and the three action handlers.
 * Each action exports or skips tempConf[p], advances p and calls next(), which shows the following
 * name, works out a free numbered file name and closes the window once p reaches the end. When the
 * checkbox is ticked, the chosen action applies to the current name and all remaining ones at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;
using System.ServiceProcess;
using ICSharpCode.SharpZipLib.Zip;


namespace PredatorSense
{
    /// <summary>
    /// exportWarn.xaml 的交互逻辑
    /// </summary>
    public partial class exportWarn : System.Windows.Window
    {
        private string imagepath = string.Empty;
        /// <summary>
        /// Each profile is a folder here named after the profile, and a conflict name is appended
        /// to this path to form ZipDir's source directory.
        /// </summary>
        private string mainDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\PredatorSense\\ProfilePool\\";
        /// <summary>
        /// Holds the conflicting names in the order they are presented, indexed by p.
        /// </summary>
        List<string> tempConf;
        /// <summary>
        /// newName holds the free numbered archive name that next() computed for the current item,
        /// and the rename action writes to it.
        /// </summary>
        private string despath,newName = string.Empty;
        /// <summary>
        /// The index of the name currently being asked about. It starts at 0 and only increases,
        /// and p == tempConf.Count means every name has been handled.
        /// </summary>
        private int p;


        public exportWarn(List<string> conflictItem,string desPath)
        {
            ResourceDictionary resourceDictionary = null;
            //讀取切圖設定
                    string dpiStr = "96";
                    // Uses the same DPI bucketing as the other dialogs: below 120 stays 96,
                    // 120–143 gives 120, 144–191 gives 144, and 192 and up gives 192.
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
                        resourceDictionary = Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + dpiStr + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
                    }
                    catch { }
                    // Backgrounds are read from the Images subfolder for the chosen DPI bucket,
                    // beside the executable.
                    imagepath = AppDomain.CurrentDomain.BaseDirectory + "\\Images\\" + dpiStr + "\\";
                    InitializeComponent();
                    if (resourceDictionary != null)
                    {
                        this.Resources = resourceDictionary;
                    }

            // Runs after InitializeComponent, so the size set in the markup is in place before the
            // window is fitted and centred.
            AdjustWindowSizeAndPos();
            if (Startup._TTFont)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }
            this.tempConf = conflictItem;
            this.despath = desPath;

            UpdateImage(this.export_bg, "pop_bg.png");
            UpdateImage(this.checkNext, "btn_checkbox.png");
            // Shows the first conflict. With an empty list, next() closes the window at once
            // because p == 0 == Count.
            next();
        }

        private void next()
        {
            // Closes the window once every name is done, and next() is called after every p++.
            if (p == tempConf.Count)
            {
                this.Close();
                return;
            }

            //GET NAME
            this.profileName.Content = tempConf[p];

            int i;
            string temp;
            string path;
            // Tries "Name (1).zip" up to "Name (255).zip" and takes the first one that does not
            // exist in the target folder. For example, if "Game (1).zip" exists, "Game (2).zip" is
            // proposed. If all 255 exist, renameInfo and newName keep their previous values.
            for (i = 1; i < 256; i++)
            {
                temp = this.profileName.Content + " (" + i + ").zip";
                path = Path.Combine(despath, temp);

                if (!File.Exists(path))
                {
                    String str1 = Startup.langRd["EXPORT_renameInfo"].ToString().Clone().ToString();
                    this.renameInfo.Text = str1.Replace("%Name%", temp);
                    newName = temp;
                    break;
                }
            }

            // Counts the names left after the current one. With 4 names and p = 1 the count is 2,
            // so the checkbox shows the Conflicts text with %N% set to 2. With none left, the box
            // is hidden.
            if (tempConf.Count - p - 1 == 0)
                this.checkNext.Visibility = System.Windows.Visibility.Hidden;

            if (tempConf.Count - p - 1 == 1)
                this.checkNext.Content = Startup.langRd["Conflict"].ToString();
            else
            {
                String str1 = Startup.langRd["Conflicts"].ToString().Clone().ToString();
                this.checkNext.Content = str1.Replace("%N%", (tempConf.Count - p - 1).ToString());
            }
                
        }


        #region "--更換背景方法--"
        private void UpdateImage(TextBlock sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(imagepath + name))
                    return;

                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri(imagepath + name));

                //Store New Background
                sender.Background = brush;
            }
            catch (Exception)
            {
            }
        }

        private void UpdateImage(Button sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(imagepath + name))
                    return;

                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri(imagepath + name));

                //Store New Background
                sender.Background = brush;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Swaps the checkbox artwork by painting the image as its background brush. A missing file
        /// or a load error leaves the current background untouched.
        /// </summary>
        private void UpdateImage(CheckBox sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(imagepath + name))
                    return;

                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri(imagepath + name));

                //Store New Background
                sender.Background = brush;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the image source from an absolute file URI. A missing file or a load error leaves
        /// the image unchanged.
        /// </summary>
        private void UpdateImage(Image sender, string name)
        {
            try
            {
                if (!File.Exists(imagepath + name))
                    return;

                Uri imgUri = new Uri(imagepath + name, UriKind.Absolute);
                sender.Source = new BitmapImage(imgUri);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region "==DPI"
        //獲取螢幕解析度，實現圖片自動切換
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")] internal static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetDC")]  internal static extern IntPtr GetDC(IntPtr Hwnd);

        const int LOGPIXELSX = 88;

        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try
                {
                    return GetDeviceCaps(hdc, LOGPIXELSX);
                }
                finally
                {
                    Win32API.ReleaseDC(IntPtr.Zero, hdc);
                }
            }
        }
        #endregion


        #region "==檔案操作"
        /// <summary>
        /// Overwrite action: zips the current profile to Name.zip in the target folder, which is
        /// the same path as the conflicting file.
        /// </summary>
        private void cover_MouseDown(object sender, RoutedEventArgs e)
        {
            if (checkNext.IsChecked == true)
            {
                // Applies to all: each pass exports tempConf[p] and then advances p. next()
                // refreshes newName and closes the window when p reaches the end, and then the
                // loop exits.
                while (p < tempConf.Count)
                {
                    ZipDir(mainDir + tempConf[p], despath + "\\" + tempConf[p] + ".zip", "ZIP_PASSWORD_PLACEHOLDER", false);
                    p++;
                    next();
                }
                export.Close();
            }
            else
            {
                ZipDir(mainDir + tempConf[p], despath + "\\" + tempConf[p] + ".zip", "ZIP_PASSWORD_PLACEHOLDER", false);
                p++;
                next();
            }
        }

        /// <summary>
        /// Skip action: with the box ticked, closing skips every remaining name, and otherwise only
        /// the current name is passed over.
        /// </summary>
        private void dontDo_MouseDown(object sender, RoutedEventArgs e)
        {
            if (checkNext.IsChecked == true)
            {
                this.Close();
            }
            else
            {
                p++;
                next();
            }
        }

        /// <summary>
        /// Export-as-new action: writes to the numbered name that next() found for the current
        /// item.
        /// </summary>
        private void exportRe_MouseDown(object sender, RoutedEventArgs e)
        {
            if (checkNext.IsChecked == true)
            {
                // Because next() recomputes newName after each p++, every remaining profile gets
                // its own first free "Name (i).zip".
                while (p < tempConf.Count)
                {
                    ZipDir(mainDir + tempConf[p], despath + "\\" + newName, "ZIP_PASSWORD_PLACEHOLDER", false);
                    p++;
                    next();
                }
                export.Close();
            }
            else
            {
                ZipDir(mainDir + tempConf[p], despath + "\\" + newName, "ZIP_PASSWORD_PLACEHOLDER", false);
                p++;
                next();
            }
        }

        /// <summary>
        /// 压缩指定的目录的所有内容到一个压缩文件，目前仅支持.zip文件
        /// </summary>
        /// <param name="SourceDir">要压缩的目录路径</param>
        /// <param name="TargetFile">生成压缩文件路径，扩展名为.zip</param>
        /// <param name="BackupOldFile">是否备份原压缩文件，默认不备份</param>
        private static bool ZipDir(string SourceDir, string TargetFile, string Password, bool BackupOldFile)
        {
            try
            {
                // Uses FastZip with Unicode entry names, so file names outside ASCII keep their
                // characters in the archive.
                ICSharpCode.SharpZipLib.Zip.FastZip fz = new FastZip();
                ZipEntryFactory ef = new ZipEntryFactory();
                ef.IsUnicodeText = true;
                fz.EntryFactory = ef;
                // Returns false without creating any file when the profile folder is missing.
                if (!System.IO.Directory.Exists(SourceDir))
                {
                    return false;
                }


                if (BackupOldFile && System.IO.File.Exists(TargetFile))
                {
                    System.IO.File.Copy(TargetFile, TargetFile + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".back");
                    System.IO.File.Delete(TargetFile);
                }
                // A null or empty password produces an unencrypted archive.
                if (!string.IsNullOrEmpty(Password))
                {
                    fz.Password = Password;
                }
                // Archives the whole folder with recursion on and an empty file filter. Any
                // exception is caught below and reported as false.
                fz.CreateZip(TargetFile, SourceDir, true, "");
                return true;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="SourceFile"></param>
        /// <param name="TargetDir">
        ///     - null ：解压到zip包所在当前目录
        ///     - "" : 解压置根目录，如果是绝对路径，直接解压到该目录下
        ///     - 以\开头：相对路径，解压到zip包所在盘符下 + TargetDir
        ///     - 不以\开头：相对路径，解压到zip包所在目录下 + TargetDir
        /// </param>
        /// <param name="Password"></param>
        private static void ExtractZip(string SourceFile, string TargetDir, string Password)
        {
            ICSharpCode.SharpZipLib.Zip.FastZip fz = new FastZip();
            ZipEntryFactory ef = new ZipEntryFactory();
            ef.IsUnicodeText = true;
            fz.EntryFactory = ef;
            try
            {
                if (!File.Exists(SourceFile))
                {
                    throw new Exception("Need extract file【" + SourceFile + "】not exist!");
                }
                if (Password != "")
                {
                    fz.Password = Password;
                }
                fz.ExtractZip(SourceFile, TargetDir, "");
            }
            catch
            {
                throw;
            }
        }


        #endregion

        private void checkNext_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateImage(checkNext, "btn_checkbox.png");
        }

        /// <summary>
        /// The checked state shown by this artwork is what the action handlers read to decide
        /// between one name and all remaining names.
        /// </summary>
        private void checkNext_Checked(object sender, RoutedEventArgs e)
        {
            UpdateImage(checkNext, "btn_checkbox_on.png");
        }

        #region "==adjust window location and size==" //自動調整視窗位置及大小
        /// <summary>
        /// Shrinks the window to the work area's height while keeping its width-to-height ratio,
        /// then centres it. For example, 600x400 in a 1920x300 work area becomes 450x300 at left
        /// 735, top 0.
        /// </summary>
        private void AdjustWindowSizeAndPos()
        {
            double pWidth, pHeight;
            double widthFactor;

            pWidth = SystemParameters.WorkArea.Width;
            pHeight = SystemParameters.WorkArea.Height;
            widthFactor = this.Width / this.Height;

            if (this.Height > pHeight)
            {
                this.Height = pHeight;
                this.Width = this.Height * widthFactor;
            }

            this.Left = pWidth / 2 - this.Width / 2;
            this.Top = pHeight / 2 - this.Height / 2;
        }

        #endregion

        /// <summary>
        /// Closes the window without exporting the current name or any remaining ones.
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {

            export.Close();
        }

        /// <summary>
        /// A minimize request stays minimized, and any other state, including maximize, is reset to
        /// Normal.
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
