/*
 * Queries WMI for physical network adapters and checks whether a host answers ICMP echo requests.
 * The adapter query runs against the StandardCimv2 namespace and walks each adapter whose Virtual
 * flag is false. The ping helper stands alone and shares no state with it.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace ZenleZo.Tools.Utils
{
    public class NetworkUtils
    {
        /// <summary>
        /// Reads the driver description, interface type and permanent address of each matching
        /// adapter; a missing InterfaceType becomes 0.
        /// </summary>
        public static void GetPhysicsNetworkAdapterInfo() {
            using ManagementObjectSearcher searcher = new ManagementObjectSearcher(
            @"\\.\ROOT\StandardCimv2",
            "SELECT * FROM MSFT_NetAdapter WHERE Virtual=False");

            using var queryCollection = searcher.Get();

            foreach (ManagementObject mo in queryCollection)
            {
                string driverDesc = mo["DriverDescription"]?.ToString();
                uint ifType = Convert.ToUInt32(mo["InterfaceType"] ?? 0);
                string macAddr = mo["PermanentAddress"]?.ToString();
            }
        }

        /// <summary>
        /// Sends at most retry requests and returns true at the first Success reply; a retry of 0
        /// or less sends nothing and returns false.
        /// </summary>
        public static bool Ping(string ip, int retry = 3)
        {
            if (string.IsNullOrWhiteSpace(ip)) return false;

            bool pingable = false;
            int remainingRetry = retry;
            using Ping pinger = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 300;
            while (remainingRetry > 0) {
                // The counter drops before each send, so a timeout, an exception or any other
                // status each use up one attempt; retry 3 means up to three sends of 300 ms each.
                remainingRetry--;
                try {
                    PingReply reply = pinger.Send(ip, timeout, buffer, options);
                    if (reply.Status == IPStatus.TimedOut) {
                        continue;
                    } else if (reply.Status == IPStatus.Success) {
                        pingable = true;
                        break;
                    }
                } catch (Exception) {
                    continue;
                }
            }
            return pingable;
        }
    }
}
