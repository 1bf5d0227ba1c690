/*
 * What every window reads at start: the UI strings, the style dictionary for the screen's DPI and
 * whether the TT Squares font ships with the program.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace PredatorSense
{
    public static class Startup
    {
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int Index);
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr Hwnd);

        private const int LOGPIXELSX = 88;

        public static ResourceDictionary langRd;
        public static ResourceDictionary styled;
        public static bool _TTFont;

        public static void Load()
        {
            langRd = (ResourceDictionary)Application.LoadComponent(new Uri("/PredatorSense;component/Language/en-US.xaml", UriKind.Relative));
            styled = (ResourceDictionary)Application.LoadComponent(new Uri("/PredatorSense;component/Style/" + DpiFolder() + "/PSStyle.xaml", UriKind.Relative));
            _TTFont = Fonts.GetFontFamilies(new Uri("pack://application:,,,/"), "./Font/").Any(f => f.Source.EndsWith("#TT Squares"));
        }

        /// <summary>The same DPI buckets as the windows use: 96, 120, 144 or 192.</summary>
        private static string DpiFolder()
        {
            int dpi = GetDeviceCaps(GetDC(IntPtr.Zero), LOGPIXELSX);
            if (dpi >= 192) return "192";
            if (dpi >= 144) return "144";
            if (dpi >= 120) return "120";
            return "96";
        }
    }
}
