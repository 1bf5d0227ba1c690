/*
 * The Windows functions that the main windows call by their bare names, and the laptop's
 * gaming-settings WMI calls, which go through the background service's pipe (commands 30 and 31:
 * one ulong, or for 31 a whole 17-byte buffer, in, a 17-byte settings buffer back).
 */
using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;

namespace PredatorSense
{
    public static class Win32API
    {
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr Hwnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr Hwnd, IntPtr hdc);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>Reads the gaming settings: [0] event, [1] active key group, [12] power limit.</summary>
        public static byte[] PSGetWMI(ulong input)
        {
            return GamingSettings(30, input);
        }

        /// <summary>Sets a gaming setting and returns the settings as PSGetWMI does.</summary>
        public static byte[] PSSetWMI(ulong input)
        {
            return GamingSettings(31, input);
        }

        /// <summary>Sets a gaming setting given as a whole buffer, such as the 17-byte backlight one.</summary>
        public static byte[] PSSetWMI(byte[] input)
        {
            return GamingSettings(31, input);
        }

        private static byte[] GamingSettings(uint command, object input)
        {
            try
            {
                NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                pipeClient.Connect();
                TsDotNetLib.IPCMethods.SendCommandByNamedPipe(pipeClient, command, input);
                pipeClient.WaitForPipeDrain();
                byte[] reply = new byte[22];
                pipeClient.Read(reply, 0, reply.Length);
                pipeClient.Close();
                byte[] data = new byte[17];
                Array.Copy(reply, 5, data, 0, data.Length);
                return data;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
