/*
 * Gives the UI shared static helpers for skin images, machine settings and startup tasks. Skin
 * images are loaded from a folder chosen once from the screen DPI, and the control-specific
 * UpdateImage overloads all read that folder. Integer and string registry reads fall back to 0 or
 * an empty string on any failure. EnableLogByRegistry uses the integer read to decide whether to
 * create the shared log, and FindChild searches a visual tree for a typed, optionally named
 * element.
 */
using System.Windows.Controls;
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using TsDotNetLib;

namespace GCUI
{
    public static class Function
    {
        private const int LOGPIXELSX = 88;
        /// <summary>
        /// Set once when the class is first used, so a DPI change after that doesn't move the
        /// folder; at 144 DPI it becomes the base directory plus Image\144\.
        /// </summary>
        public static string ImagePath = AppDomain.CurrentDomain.BaseDirectory + @"Image\" + GetDpi() + @"\";
        public static Log _log;

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr Hwnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int ReleaseDC(IntPtr Hwnd, IntPtr hdc);

        /// <summary>
        /// Rounds the real DPI down to one of four supported folders: 110 gives 96, 150 gives 144
        /// and 240 gives 192. Anything below 120, including values under 96, stays at 96.
        /// </summary>
        public static int GetDpi()
        {
            //取得目前螢幕的DPI
            IntPtr hdc = GetDC(IntPtr.Zero);
            int dpi = 96;
            double scale = (double)GetDeviceCaps(hdc, LOGPIXELSX);
            ReleaseDC(IntPtr.Zero, hdc);

            if (scale != 96)
            {
                if (scale >= 120 && scale < 144)
                {
                    dpi = 120;
                }
                else if (scale >= 144 && scale < 192)
                {
                    dpi = 144;
                }
                else if (scale >= 192)
                {
                    dpi = 192;
                }
            }

            return dpi;
        }

        /// <summary>
        /// A missing file leaves the current background unchanged, and load or decode errors are
        /// swallowed, so a bad skin never stops the UI.
        /// </summary>
        public static void UpdateImage(CheckBox sender, string name)
        {
            try
            {
                if (!File.Exists(ImagePath + name)) return;

                var imageBrush = new ImageBrush();
                imageBrush.ImageSource = new BitmapImage(new Uri(ImagePath + name));

                sender.Background = imageBrush;
            }
            catch (Exception)
            {
            }
        }

        public static void UpdateImage(TextBlock sender, string name)
        {
            try
            {
                if (!File.Exists(ImagePath + name)) return;

                var imageBrush = new ImageBrush();
                imageBrush.ImageSource = new BitmapImage(new Uri(ImagePath + name));

                sender.Background = imageBrush;
            }
            catch (Exception)
            {
            }
        }

        public static void UpdateImage(Button sender, string name)
        {
            try
            {
                if (!File.Exists(ImagePath + name)) return;

                var imageBrush = new ImageBrush();
                imageBrush.ImageSource = new BitmapImage(new Uri(ImagePath + name));

                sender.Background = imageBrush;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the other overloads, this sets the image's Source instead of a background brush.
        /// </summary>
        public static void UpdateImage(Image sender, string name)
        {
            try
            {
                if (!File.Exists(ImagePath + name)) return;

                var Uri = new Uri(ImagePath + name, UriKind.Absolute);
                sender.Source = new BitmapImage(Uri);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the 32-bit view of HKLM, which on a 64-bit system is the redirected WOW6432Node
        /// branch. A missing subkey or value, or text that won't convert, yields 0, so 0 can't be
        /// told apart from a stored zero.
        /// </summary>
        public static int ReadReg(string path, string key)
        {
            int Value = 0;
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey rk = baseKey.OpenSubKey(path))
                {
                    Value = Convert.ToInt32(rk.GetValue(key));
                }
            }
            catch (Exception)
            {

            }
            return Value;
        }

        /// <summary>
        /// Same lookup as ReadReg. A missing value makes ToString throw, which is caught, so the
        /// result is then an empty string.
        /// </summary>
        public static string ReadRegSZ(string path, string key)
        {
            string Value = string.Empty;
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey rk = baseKey.OpenSubKey(path))
                {
                    Value = rk.GetValue(key).ToString();
                }
            }
            catch (Exception)
            {

            }
            return Value;
        }

        /// <summary>
        /// Depth-first search that returns the first match or null. It only recurses into children
        /// that are not of type T, so a T whose name doesn't match is skipped along with its whole
        /// subtree. An empty or null name matches the first T found.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {

            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

        public static void EnableLogByRegistry()
        {
            // The simple assembly name is both the registry value name and part of the log file
            // name.
            string assemblyName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
            string pathtolog = System.Environment.GetEnvironmentVariable("PROGRAMDATA") + @"\OEM\PredatorSense\Log\" + System.Environment.UserName + "_" + assemblyName + ".log";

            // Logging is turned on only when the value equals exactly 1; otherwise _log is left
            // unassigned here.
            if (ReadReg("SOFTWARE\\OEM\\PredatorSense", assemblyName) == 1)
            {
                _log = new Log(pathtolog, assemblyName);
            }
        }


        /// <summary>
        /// Makes up to three attempts to start the named service, waiting up to 10 s for each, and
        /// any exception, such as a missing service or denied access, is swallowed.
        /// </summary>
        public static void RunLauncher()
        {
            try
            {
                using (var sc3 = new ServiceController("XTU3SERVICE"))
                {
                for (int i = 1; i <= 3; i++)
                {
                    // Status is cached by ServiceController; the WaitForStatus call below
                    // refreshes it before the next check.
                    if (sc3.Status == ServiceControllerStatus.Running)
                        break;

                    sc3.Start();
                    try
                    {
                        sc3.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                    }
                }

                if (sc3 != null)
                    sc3.Close();
                }
            }
            catch
            {

            }

        }


    }
}
