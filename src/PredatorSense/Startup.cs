/*
 * What every window reads at start: the UI strings, the style dictionary for the screen's DPI and
 * whether the TT Squares font ships with the program.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PredatorSense
{
    public static class Startup
    {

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
            IntPtr hdc = Win32API.GetDC(IntPtr.Zero);
            int dpi = Win32API.GetDeviceCaps(hdc, LOGPIXELSX);
            Win32API.ReleaseDC(IntPtr.Zero, hdc);
            if (dpi >= 192) return "192";
            if (dpi >= 144) return "144";
            if (dpi >= 120) return "120";
            return "96";
        }
    }
}
