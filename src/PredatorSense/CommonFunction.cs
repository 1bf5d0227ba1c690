/*
 * Helpers and enums shared by the main windows and their pages. The windows that call these by
 * their bare names reach them through "using static PredatorSense.CommonFunction".
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PredatorSense
{
    public static class CommonFunction
    {
        /// <summary>GPU overclock levels, as sent to the service.</summary>
        public enum Overclocked_Level
        {
            Normal = 1,
            Faster = 2,
            Turbo = 3
        }

        /// <summary>A colour from "#RRGGBB" or "#AARRGGBB" text.</summary>
        public static Color ColorFromString(string color)
        {
            return (Color)ColorConverter.ConvertFromString(color);
        }

        /// <summary>Sets every element of the array to value.</summary>
        public static void Populate<T>(this T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }

        /// <summary>
        /// The label a macro step shows for a key: the character for digit and punctuation keys
        /// (D1 gives "1", OemComma gives ","), the key's name for every other key.
        /// </summary>
        public static string key_mapping(Key key)
        {
            if (key >= Key.D0 && key <= Key.D9)
                return ((int)(key - Key.D0)).ToString();
            switch (key)
            {
                case Key.OemTilde: return "`";
                case Key.OemMinus: return "-";
                case Key.OemPlus: return "=";
                case Key.OemOpenBrackets: return "[";
                case Key.OemCloseBrackets: return "]";
                case Key.OemPipe: return "\\";
                case Key.OemSemicolon: return ";";
                case Key.OemQuotes: return "'";
                case Key.OemComma: return ",";
                case Key.OemPeriod: return ".";
                case Key.OemQuestion: return "/";
                default: return key.ToString();
            }
        }

        /// <summary>True for key events that carry no key of their own, which a macro can't replay.</summary>
        public static bool exclude_keyinput(Key key)
        {
            return key == Key.None || key == Key.ImeProcessed || key == Key.DeadCharProcessed;
        }

        /// <summary>Ends text entry: the focused text box loses both logical and keyboard focus.</summary>
        public static void remove_textbox_focus()
        {
            if (Keyboard.FocusedElement is DependencyObject focused)
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(focused), null);
            Keyboard.ClearFocus();
        }

        /// <summary>The size in bytes of every file under the folder.</summary>
        public static long GetDirectorySize(string path)
        {
            return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        /// <summary>The free space of a drive, in MB.</summary>
        public static double Get_Free_Size(string root)
        {
            return new DriveInfo(root).AvailableFreeSpace / (1024d * 1024d);
        }

        // ---- Used by MainWindow_PO3, MainWindow_PO5 and their pages ----

        public enum Degree_Type
        {
            dCelsius,
            dFahrenheit
        }

        /// <summary>The readings of the service's system-health command (32), by index.</summary>
        public enum System_Health_Information_Index
        {
            sCPU_Temperature,
            sSystem_Temperature,
            sCPU_Voltage,
            sSystem_Fan_Speed_1,
            sSystem_Fan_Speed_2,
            sSystem_Fan_Group1_Speed_Rate,
            sSystem_Fan_Group2_Speed_Rate
        }

        public enum IntelMonitorType
        {
            kIMT_Frequency
        }

        public enum Profile_Type
        {
            pLighting
        }

        /// <summary>The profile that is always there; its folder is not listed as a user profile.</summary>
        public static string default_content_name = "Default";

        /// <summary>The folder of the lighting profiles, one sub folder per profile; ends with a separator.</summary>
        public static string lighting_profile_path
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("PROGRAMDATA"), "OEM", "PredatorSense", "LightingProfile") + Path.DirectorySeparatorChar; }
        }

        private static string image_path;

        /// <summary>Shows Images\&lt;dpi&gt;\name in the image; a missing file leaves it unchanged.</summary>
        public static void UpdateImage(Image sender, string name)
        {
            try
            {
                if (image_path == null)
                {
                    image_path = AppDomain.CurrentDomain.BaseDirectory + @"Images\" + GCUI.Function.GetDpi() + @"\";
                }
                if (!File.Exists(image_path + name)) return;

                sender.Source = new BitmapImage(new Uri(image_path + name, UriKind.Absolute));
            }
            catch (Exception)
            {
            }
        }

        public static int transfer_celsius_to_fahrenheit_name(int celsius)
        {
            return (int)Math.Round(celsius * 9.0 / 5.0 + 32);
        }

        public static int transfer_fahrenheit_to_celsius_name(int fahrenheit)
        {
            return (int)Math.Round((fahrenheit - 32) * 5.0 / 9.0);
        }

        /// <summary>
        /// One reading from the service (command 32 with the index). False when the service has no
        /// reading (a negative answer) or can't be reached; value is then left as it was.
        /// </summary>
        public static bool get_wmi_system_health_info(ref int value, System_Health_Information_Index index)
        {
            try
            {
                NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                cline_stream.Connect();
                TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 32, (uint)index);
                cline_stream.WaitForPipeDrain();
                var return_buffer = new byte[9];
                cline_stream.Read(return_buffer, 0, return_buffer.Length);
                cline_stream.Close();

                int return_value = BitConverter.ToInt32(return_buffer, 5);
                if (return_value < 0)
                {
                    return false;
                }
                value = return_value;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
