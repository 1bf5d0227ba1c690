/*
 * The lighting types that Viper_nonOC_MainWindow's setKBBL pair builds and sends: an effect
 * (WriteRGBInfo), the zone state (Script_Interpreter, with one activeDevice bit per zone that is
 * off) and the colour write of the keyboard controller's programming mode (ProgrammingMode).
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Windows.Media;
using TsDotNetLib;

namespace PredatorSense
{
    /// <summary>One lighting effect as setBacklight takes it.</summary>
    public class WriteRGBInfo
    {
        public ulong config;
        public ulong background;
        public ulong overlay;
        public long time;
        public int style;
        public bool isFixed;
        public uint shuffle;
        public uint count;
        public List<Color> colors;
    }

    /// <summary>The zone state that setKBBL compares with the stored KBBL_ID pattern.</summary>
    public struct Script_Interpreter
    {
        public ulong state;
        public bool isFixed;
        public Color color_A;
        public Color color_B;
        public Color color_C;
        public Color color_D;
    }

    public static class globalScriptState
    {
        /// <summary>The state with every zone lit: no activeDevice bit set.</summary>
        public const ulong rgb_background = 0;
    }

    /// <summary>The four lighting zones, A to D; each is the number of its bit in a state.</summary>
    public enum activeDevice
    {
        Logo,
        Lightbar,
        Pad,
        Logo_2
    }

    public static class OSD_Notice
    {
        public static void SetBit(ref ulong value, activeDevice device)
        {
            value |= (ulong)1 << (int)device;
        }

        public static bool GetBit(ulong value, int bit)
        {
            return ((value >> bit) & 1) == 1;
        }
    }

    /// <summary>
    /// Stands in for the keyboard controller's programming mode, which takes every zone's colour
    /// in one 64-byte report: zone n's red at 1 + 4n, green at 17 + 4n and blue at 33 + 4n. Each
    /// zone goes to the service as command 16, packed as the window packs a zone colour for
    /// setKeyboardColor: the zone bit, then red, green and blue.
    /// </summary>
    public static class ProgrammingMode
    {
        public static void SetAllColor(byte[] buf)
        {
            for (int n = 0; n < 4; n++)
            {
                try
                {
                    ulong zone_color = ((ulong)1 << n) | ((ulong)buf[1 + 4 * n] << 8) | ((ulong)buf[17 + 4 * n] << 16) | ((ulong)buf[33 + 4 * n] << 24);
                    NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                    cline_stream.Connect(3000);
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 16, new object[] { zone_color });
                    cline_stream.WaitForPipeDrain();
                    cline_stream.Read(new byte[9], 0, 9);
                    cline_stream.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
