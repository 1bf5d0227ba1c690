/*
 * Reports installed RAM and RAM in use, both in units of 1024³ bytes. InitializeRAMCounter must
 * run first: it creates the available-memory counter and caches the total from WMI, and
 * getusageMemory subtracts the counter's current reading from that cached total.
 */
using System;

using System.Diagnostics;
using System.Management;

namespace PredatorSense
{
    public class RamInfomation
    {
        public static PerformanceCounter ramCounter;
        
        public static void raminfomation()
        {
            InitializeRAMCounter();
        }
        /// <summary>
        /// Stays 0 if the WMI query throws or returns no TotalPhysicalMemory.
        /// </summary>
        public static double totalRam = 0;
        public static double getTotalMemory()
        {
            return totalRam;
        }

        public static double getusageMemory()
        {
         // Available MBytes is divided by 1024 to match totalRam's unit; for example, a total of
         // 16 with 4096 MB available gives 12.
         return (totalRam) - (ramCounter.NextValue() / 1024.0);
        }

        public static void InitializeRAMCounter()
        {
            ramCounter = new PerformanceCounter("Memory", "Available MBytes", true);

            try
            {
                using (ManagementObjectSearcher Ram = new ManagementObjectSearcher("root\\CIMV2",
                           "SELECT * FROM Win32_ComputerSystem"))
                using (ManagementObjectCollection results = Ram.Get())
                {

                // If several instances are returned, the last one with a non-null value sets
                // totalRam.
                foreach (ManagementObject queryObj in results)
                {
                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("Win32_ComputerSystem instance");
                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("TotalPhysicalMemory: {0}", queryObj["TotalPhysicalMemory"]);
                    
                    if (queryObj["TotalPhysicalMemory"] != null )
                    { 
                        // The byte count is divided by 1024 three times; for example,
                        // 17,179,869,184 bytes gives 16.
                        double final = (double.Parse(queryObj["TotalPhysicalMemory"].ToString()) / 1024 / 1024 / 1024);

                        totalRam = final;
                    }
                 }
                }
            }
            catch (ManagementException)
            {
            }



        }
    }
}
