/*
 * The device settings that the PO windows and LightingPage change: the LED behaviour, the LED colour
 * and the system configuration go, as the same packed value, to the gaming-center service's pipe
 * (commands 18, 19 and 22, as GCUI.LedControl sends them); the RAM speed is read from Windows' own
 * Win32_PhysicalMemory (WMI).
 */
using System;
using System.IO.Pipes;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using TsDotNetLib;

namespace PredatorSense
{
    public class WMIFunction
    {
        public static Task SetAlririoGamingLEDBehavior(ulong sLEDBehavior)
        {
            return Task.Run(() => SendGamingCenterCommand(18, sLEDBehavior));
        }

        public static Task SetAlririoGamingRGBSetting(ulong sRGBLightingSetting)
        {
            return Task.Run(() => SendGamingCenterCommand(19, sRGBLightingSetting));
        }

        public static Task SetAlririoGamingSystemConfiguration(ulong sGamingSystemConfigurationNumber)
        {
            return Task.Run(() => SendGamingCenterCommand(22, sGamingSystemConfigurationNumber));
        }

        /// <summary>The RAM speed in MHz, or 0 when Windows gives none.</summary>
        public static Task<uint> GetRAMFrequency()
        {
            return Task.Run(() =>
            {
                try
                {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Speed FROM Win32_PhysicalMemory"))
                    {
                        foreach (ManagementObject memory in searcher.Get())
                        {
                            if (memory["Speed"] != null)
                            {
                                return Convert.ToUInt32(memory["Speed"]);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return 0u;
            });
        }

        /// <summary>Sends one packed value; tries again (up to 5 times) while the service answers 3 (busy).</summary>
        private static long SendGamingCenterCommand(uint command, ulong input)
        {
            long returnValue = -1;
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    byte[] result = new byte[13];
                    NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut);
                    pipeClient.Connect();
                    IPCMethods.SendCommandByNamedPipe(pipeClient, command, input);
                    pipeClient.WaitForPipeDrain();
                    pipeClient.Read(result, 0, result.Length);
                    pipeClient.Close();
                    returnValue = BitConverter.ToInt64(result, 5);

                    if (returnValue != 3)
                    {
                        break;
                    }
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
            return returnValue;
        }
    }
}
