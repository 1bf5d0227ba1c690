/*
 * Measures Ethernet and Wi‑Fi upload and download rates by polling the byte counters of network
 * adapters. initializeInternetInfo records a starting byte total and timestamp for each of the
 * four directions. Each get...Bps call then sums the current totals, divides the growth since the
 * stored baseline by the elapsed time, and moves the baseline forward. The baselines and
 * timestamps are static, so all instances and callers share one sampling window per direction, and
 * each call uses up the interval since the one before. Separately, InitializeNetWorkInterface
 * builds one "Bytes Received/sec" performance counter per network interface instance.
 */
using System;
using System.Linq;
using System.Diagnostics;


namespace PredatorSense 
{
    public class InterNetInfomation
    {
        /// <summary>
        /// This divisor is applied to bit counts, so the getters report in units of 1024 bits per
        /// second.
        /// </summary>
        private const double oneMeg = 1024;
        private const long bitsPerByte = 8;

        /// <summary>
        /// Starts with two slots and grows by one for each extra instance; slots are filled in
        /// instance order, and any slot left unfilled stays null.
        /// </summary>
        public  PerformanceCounter[] networkInterface = new PerformanceCounter[2];
        /// <summary>
        /// Creates the counters, then records the starting baselines, which the getters need for a
        /// meaningful first reading.
        /// </summary>
        public void internetinfomation()
        {
            InitializeNetWorkInterface();
            initializeInternetInfo();
        }
        public void InitializeNetWorkInterface()
        {
            
            PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Network Interface");
            string[] instanceNames = performanceCounterCategory.GetInstanceNames();
            int count = 0;
            foreach (string instanceName in instanceNames)
                try
                {
                    // Grows the array only when the next index falls outside it, so the two
                    // preallocated slots are used first.
                    if (count >= networkInterface.Length)
                        Array.Resize(ref networkInterface, count + 1);
                    // If a counter fails to construct, the catch skips it without advancing count,
                    // so the next instance reuses that slot.
                    networkInterface[count] = new PerformanceCounter("Network Interface", "Bytes Received/sec", instanceName);
                    count++;
                }
                catch
                {

                }
        }
        /// <summary>
        /// Byte totals from the last stored sample of each direction; these are zero until
        /// initializeInternetInfo or a getter stores one.
        /// </summary>
        public static long preWIfiUpload=0;
        public static long preWifiDownload=0;
        public static long preEthernetUpload=0;
        public static long preEthernetDownload=0;

        /// <summary>
        /// Time of the last stored sample. Before initializeInternetInfo runs, these hold the
        /// default DateTimeOffset, so a first getter call divides by an enormous interval and
        /// reports almost zero.
        /// </summary>
        public static DateTimeOffset _previousComputeTime_Wifi_Updload;
        public static DateTimeOffset _previousComputeTime_Wifi_Download;
        public static DateTimeOffset _previousComputeTime_EthernetUpload;
        public static DateTimeOffset _previousComputeTime_EthernetDownload;

        public void initializeInternetInfo()
        {
             _previousComputeTime_Wifi_Updload = DateTimeOffset.UtcNow;
             _previousComputeTime_Wifi_Download = DateTimeOffset.UtcNow;
            _previousComputeTime_EthernetUpload = DateTimeOffset.UtcNow;
            _previousComputeTime_EthernetDownload = DateTimeOffset.UtcNow;
            // Only adapters that are up, are of type Ethernet or Wireless80211, and whose name
            // contains no "virtual" in any letter case are counted; each adapter feeds at most one
            // of the two totals.
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < adapters.Length; i++)
            {
                if (!adapters[i].Name.ToLower().Contains("virtual") && adapters[i].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet && adapters[i].OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    // GetIPStatistics is called separately for received and sent bytes, so the two
                    // values come from separate snapshots.
                    preEthernetDownload = preEthernetDownload + adapters[i].GetIPStatistics().BytesReceived;
                    preEthernetUpload = preEthernetUpload + adapters[i].GetIPStatistics().BytesSent;
                }
                else if (!adapters[i].Name.ToLower().Contains("virtual") && adapters[i].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 && adapters[i].OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    preWifiDownload = preWifiDownload + adapters[i].GetIPStatistics().BytesReceived;
                    preWIfiUpload = preWIfiUpload + adapters[i].GetIPStatistics().BytesSent;
                }
            }
        }

        /// <summary>
        /// Returns the Wi‑Fi send rate since the previous sample: bytes sent across matching
        /// adapters minus the stored total, times 8, divided by 1024 and by the elapsed seconds.
        /// </summary>
        public double getWifiUploadBps ()
        {
            long recentWifiUpload = 0;
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < adapters.Length; i++)
            {
                if (!adapters[i].Name.ToLower().Contains("virtual") && adapters[i].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 && adapters[i].OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    recentWifiUpload = recentWifiUpload + adapters[i].GetIPStatistics().BytesSent;
                }
            }

            var computeTime = DateTimeOffset.UtcNow;
            var timeDiff = computeTime - _previousComputeTime_Wifi_Updload;

            // Example: 2,560,000 more bytes sent over 2.5 seconds gives 2,560,000 × 8 / 1024 / 2.5
            // = 8000.
            double currenTrafic = recentWifiUpload - preWIfiUpload;
            // A zero total means no matching adapter is up. The baseline and time are then kept,
            // so the next nonzero reading is measured against the older sample across the whole
            // gap.
            if (recentWifiUpload != 0)
            {
                preWIfiUpload = recentWifiUpload;
                _previousComputeTime_Wifi_Updload = computeTime;
            }

            // If the total drops, for example when an adapter goes down, the difference is not
            // positive and 0 is returned instead of a negative rate.
            if (currenTrafic > 0)
                return (currenTrafic * bitsPerByte) / oneMeg / timeDiff.TotalSeconds;
            else
                return 0.0d;
        }

        /// <summary>
        /// Same scheme as getWifiUploadBps, applied to BytesReceived on Wi‑Fi adapters with the
        /// Wi‑Fi download baseline.
        /// </summary>
        public double getWifiDownloadBps()
        {
            long recentWifiDownload = 0;
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < adapters.Length; i++)
            {
                if (!adapters[i].Name.ToLower().Contains("virtual") && adapters[i].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 && adapters[i].OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    recentWifiDownload = recentWifiDownload + adapters[i].GetIPStatistics().BytesReceived;
                }
            }

            var computeTime = DateTimeOffset.UtcNow;
            var timeDiff = computeTime - _previousComputeTime_Wifi_Download;

            double currenTrafic = recentWifiDownload - preWifiDownload;
            if (recentWifiDownload != 0)
            {
                preWifiDownload = recentWifiDownload;
                _previousComputeTime_Wifi_Download = computeTime;
            }

            if (currenTrafic > 0)
                return (currenTrafic * bitsPerByte) / oneMeg / timeDiff.TotalSeconds;
            else
                return 0.0d;
        }

        /// <summary>
        /// Same scheme applied to BytesSent on Ethernet adapters with the Ethernet upload baseline.
        /// </summary>
        public double getEthernetUploadBps()
        {
            long recentEthernetUpload = 0;
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < adapters.Length; i++)
            {
                if (!adapters[i].Name.ToLower().Contains("virtual") && adapters[i].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet && adapters[i].OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    recentEthernetUpload = recentEthernetUpload + adapters[i].GetIPStatistics().BytesSent;
                }
            }

            var computeTime = DateTimeOffset.UtcNow;
            var timeDiff = computeTime - _previousComputeTime_EthernetUpload;

            double currenTrafic = recentEthernetUpload - preEthernetUpload;
            if (recentEthernetUpload != 0)
            {
                preEthernetUpload = recentEthernetUpload;
                _previousComputeTime_EthernetUpload = computeTime;
            }

            if (currenTrafic > 0)
                return (currenTrafic * bitsPerByte) / oneMeg / timeDiff.TotalSeconds;
            else
                return 0.0d;
        }

        /// <summary>
        /// Same scheme applied to BytesReceived on Ethernet adapters with the Ethernet download
        /// baseline.
        /// </summary>
        public double getEthernetDownloadBps()
        {
            long recentEthernetDownload = 0;
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < adapters.Length; i++)
            {
                if (!adapters[i].Name.ToLower().Contains("virtual") && adapters[i].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet && adapters[i].OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    recentEthernetDownload = recentEthernetDownload + adapters[i].GetIPStatistics().BytesReceived;
                }
            }

            var computeTime = DateTimeOffset.UtcNow;
            var timeDiff = computeTime - _previousComputeTime_EthernetDownload;

            double currenTrafic = recentEthernetDownload - preEthernetDownload;
            // As in the other getters, the baseline moves only when some adapter reported, so each
            // direction's window resets independently of the other three.
            if (recentEthernetDownload != 0)
            {
                preEthernetDownload = recentEthernetDownload;
                _previousComputeTime_EthernetDownload = computeTime;
            }

            if (currenTrafic > 0)
                return (currenTrafic * bitsPerByte) / oneMeg / timeDiff.TotalSeconds;
            else
                return 0.0d;
        }
    }
}
