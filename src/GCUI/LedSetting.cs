/*
 * Holds one LED area's behavior and color fields, which LedControl packs into and unpacks from
 * 64-bit command and registry words.
 */
using System;

namespace GCUI
{
    /// <summary>
    /// LED setting structure
    /// </summary>
    public struct LedSetting
    {
        public LedAreas Area;
        public LedStatus Status;
        public LedPatterns Pattern;
        public LedTypes Type;
        public ulong Speed;
        public ulong Delay;
        public ulong Red;
        public ulong Green;
        public ulong Blue;
        public ulong Luminance;
    }
}
