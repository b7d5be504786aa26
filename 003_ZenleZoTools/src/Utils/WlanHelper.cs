/*
 * Reports the machine's current network state as a six-item tuple: whether it is online, whether a
 * Wi-Fi adapter is connected, whether that connection's profile name matches one of two hotspot
 * patterns, the first active Ethernet interface, the Wi-Fi interface, and the profile name.
 * Reading NetworkStatus recomputes that tuple and stores it in the public field. GetWifiName takes
 * the name from it. An app setting switches trace output on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Configuration;
using WlanClient;
using WlanClient.Interop.WlanAPI;

namespace ZenleZo.Tools.Utils
{
    public class WlanHelper
    {
        /// <summary>
        /// Holds the tuple from the latest read of NetworkStatus; it is null until the first read.
        /// </summary>
        public static Tuple<bool, bool, bool, NetworkInterface, WlanInterface, string> networkStatus;
        public static bool ShowNetworkStatus
        {
            get
            {
                // A missing key gives null, which Convert.ToBoolean turns into false, so tracing
                // is off by default; text other than true or false throws.
                bool network_status = Convert.ToBoolean(ConfigurationManager.AppSettings["network_status"]);
                return network_status;
            }
        }

        public static bool IsHotspot(string ssid)
        {            
            if (string.IsNullOrWhiteSpace(ssid))
                return false;

            // The lengths require exactly four characters after the prefix, compared without case:
            // "ThinkPlus_A1B2" is 10 + 4 = 14 and matches.
            return (ssid.Length == 16 && ssid.ToLower().StartsWith("thinkvision_") ||
                ssid.Length == 14 && ssid.ToLower().StartsWith("thinkplus_"));
        }

        public static Tuple<bool, bool, bool, NetworkInterface, WlanInterface, string> NetworkStatus
        {
            // Every read queries the system again rather than reusing the field.
            get { return networkStatus = GetCurrentNetworkStatus(); }
        }



        public static Tuple<bool, bool, bool, NetworkInterface, WlanInterface, string> GetCurrentNetworkStatus()
        {            
            string ssid = "";
            bool isHotspot = false;
            WlanInterface wlanUsedInterface = null;
            NetworkInterface lanUsedInterface = null;
            bool isConnectedToNetwork = false;           
            var sw = Stopwatch.StartNew();
            try
            {
                isConnectedToNetwork = Utility.IsNetWorkConnected();
                wlanUsedInterface = WlanMgr.GetCurrentWifiConnectionUsedAdpater();
                if (wlanUsedInterface != null)
                {
                    // The profile name stands in as the SSID for the rest of the method.
                    ssid = wlanUsedInterface.CurrentConnection.profileName;
                    isHotspot = IsHotspot(ssid);
                }
                var networks = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var network in networks)
                {
                    // The first Ethernet interface that is up, in enumeration order, wins.
                    if (network.NetworkInterfaceType == NetworkInterfaceType.Ethernet && network.OperationalStatus == OperationalStatus.Up)
                    {
                        lanUsedInterface = network;
                        break;
                    }
                }               
                if (ShowNetworkStatus)
                {
                    Trace.WriteLine(string.Format("NetworkStatus： 是否联网={0}, 是否连接Wifi={1}, 是否连接热点={2}，", isConnectedToNetwork, wlanUsedInterface != null, isHotspot) +
                        "\r\n连接有线网络的网卡=" + (lanUsedInterface?.Description)+
                        ", 连接WIFI的网卡=" + wlanUsedInterface?.InterfaceDescription+
                        ", 连接的wifi=" + ssid);
                }
            }
            catch (Exception ex)
            {
                // The values gathered before the exception are still returned below.
                LogHelper.Error(ex.Message);
                
            }
            finally
            {
                sw.Stop();
            }
            return new Tuple<bool, bool, bool, NetworkInterface, WlanInterface, string>(isConnectedToNetwork, wlanUsedInterface != null, isHotspot, lanUsedInterface, wlanUsedInterface, ssid);

        }

        public static String GetWifiName()
        {
            // Because GetCurrentNetworkStatus catches its own errors, a machine without Wi-Fi gets
            // an empty string, not this fallback.
            string ssid = "无网络";
            try
            {
                ssid = NetworkStatus.Item6;
                return ssid;
            }
            catch (Exception)
            {
                return ssid;
            }
        }
    }

}
