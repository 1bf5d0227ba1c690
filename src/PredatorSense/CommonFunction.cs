/*
 * Helpers and enums shared by the main windows and their pages. The windows that call these by
 * their bare names reach them through "using static PredatorSense.CommonFunction".
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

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
    }
}
