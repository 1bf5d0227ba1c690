/*
 * Helpers and enums shared by the main windows and their pages.
 */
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
    }
}
