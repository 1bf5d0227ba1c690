/*
 * The CPU clock readings that the main windows show, read from Windows' own Win32_Processor (WMI).
 * Each returns -1 when there is no reading.
 */
using System;
using System.Management;
using System.Threading.Tasks;

namespace PredatorSense
{
    public class IntelSDKClass
    {
        // The CPU reading of the given kind (the clock in MHz)
        public static Task<int> IntelGetCPUMonitorValue(CommonFunction.IntelMonitorType monitor_type)
        {
            if (monitor_type == CommonFunction.IntelMonitorType.kIMT_Frequency)
            {
                return Task.Run(() => GetProcessorValue("CurrentClockSpeed"));
            }
            return Task.FromResult(-1);
        }

        // The CPU's maximum clock in MHz
        public static Task<int> IntelGetCPUMaxFrequency()
        {
            return Task.Run(() => GetProcessorValue("MaxClockSpeed"));
        }

        private static int GetProcessorValue(string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM Win32_Processor"))
                {
                    foreach (ManagementObject processor in searcher.Get())
                    {
                        return Convert.ToInt32(processor[property]);
                    }
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }
    }
}
