/*
 * Helpers and enums shared by the main windows and their pages. The windows that call these by
 * their bare names reach them through "using static PredatorSense.CommonFunction".
 */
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
    }
}
