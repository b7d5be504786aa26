/*
 * Wraps the Windows WiFi adapter and radio APIs for a client that must reach a server either over
 * the current network or by joining the server's own hotspot. The constructor starts a background
 * lookup of the first WiFi adapter, which later methods use to read the connected SSID, scan
 * nearby networks into wifi_surround, and connect. GetCorrectSvrIp and SwitchNetwork chain these
 * steps: compare the connected SSID with the hotspot SSID, ping the server, check the radio, scan,
 * and optionally join the hotspot with a password derived from its SSID. The connected SSID is
 * mirrored into Services.LocalDevice.connected_wifi, which ConnectWifi checks, and the ap and wlan
 * addresses are cached in properties after each step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Devices.Radios;
using Windows.Devices.WiFi;
using Windows.Networking.Connectivity;
using Windows.Security.Credentials;
using ZenleZo.Model;
using ZenleZo.Tools.Utils;

namespace ZenleZo.Utils
{
    public class WifiHelper
    {
        private static WifiHelper instance;
        /// <summary>
        /// A single space returned by the four-argument GetCorrectSvrIp when the WiFi radio is not
        /// on, so callers can tell it apart from the empty string that means no usable address.
        /// </summary>
        public static string wifiNotOpen = " ";
        /// <summary>
        /// Rebuilt by GetWifiSurround after each successful scan; HasWifiSurround and
        /// GetCorrectSvrIp read its count to decide whether a scan is still needed.
        /// </summary>
        public List<BeToSignal> wifi_surround { get; set; } = new List<BeToSignal>();

        /// <summary>
        /// Creates the shared helper on first access; the constructor stays public, so separately
        /// created instances keep their own adapter and scan list.
        /// </summary>
        public static WifiHelper Instance
        {
            get
            {
                if (instance == null)
                    instance = new WifiHelper();
                return instance;
            }
        }

        public WifiHelper()
        {
            // GetWifiAdapter is async void and is not awaited, so LocalWifiAdapter can still be
            // null when the constructor returns; GetConnectedWifiSsid repeats the lookup for that
            // case.
            GetWifiAdapter();
        }

        /// <summary>
        /// Win32 call used by IsNetworkConnected; the out value receives connection flags and the
        /// second argument is passed as 0.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        public WiFiAdapter LocalWifiAdapter { get; set; }


        public string CurrentConnectedWifiIpV4 { get; set; }
        public string CurrentConnectedHotspotIp { get; set; }
        public bool HasWifiSurround
        {
            get
            {
                return wifi_surround?.Count > 0;
            }
        }

        /// <summary>
        /// 修正服务器IP, 优先选择Lan IP
        /// </summary>
        /// <param name="svrIp"></param>
        /// <returns></returns>
        public async Task<string> GetCorrectSvrIp(string svrIp)
        {
            // The dictionary indexer throws if GetApAndLocalIp returns no "wlan" entry.
            Dictionary<string, string> dicIps = Utility.GetApAndLocalIp();
            CurrentConnectedWifiIpV4 = dicIps["wlan"];
            if (NetworkUtils.Ping(svrIp, 3))
            {
                LogHelper.Debug("CorrectIP: Ping OK, use " + svrIp);
                return svrIp;
            }
            Trace.WriteLine("Ping " + svrIp + "失败");
            return "";
        }

        /// <summary>
        /// Returns true immediately when the current SSID already matches (case-insensitive);
        /// otherwise tries ConnectWifi, and any exception from it counts as failure.
        /// </summary>
        public async Task<bool> SwitchNetwork(string svrHotspotSsid)
        {
            string ssidConnected = await GetConnectedWifiSsid();
            Dictionary<string, string> dicIps = Utility.GetApAndLocalIp();
            CurrentConnectedHotspotIp = dicIps["ap"];
            CurrentConnectedWifiIpV4 = dicIps["wlan"];
            if (string.Compare(ssidConnected, svrHotspotSsid, true) == 0)
            {
                return true;
            }

            bool ret = false;
            try
            {
                ret = await ConnectWifi(svrHotspotSsid);
            }
            catch (Exception) { }
            // Addresses are refreshed whether or not the connect succeeded, so the properties
            // reflect the network actually in use afterwards.
            dicIps = Utility.GetApAndLocalIp();
            CurrentConnectedHotspotIp = dicIps["ap"];
            CurrentConnectedWifiIpV4 = dicIps["wlan"];

            if (!ret)
            {
                return false;
            }
            LogHelper.Debug("CorrectIP: Connect to wifi of ap=" + CurrentConnectedHotspotIp + ", wlan=" + CurrentConnectedWifiIpV4);
            return true;
        }

        /// <summary>
        /// 修正服务器IP, 优先选择Lan IP
        /// </summary>
        /// <param name="svrIp"></param>
        /// <returns></returns>
        public async Task<string> GetCorrectSvrIp(string svrIp, string svrHotspotIp, string svrHotspotSsid, bool connect=false)
        {
            if (string.IsNullOrWhiteSpace(svrIp) || string.IsNullOrWhiteSpace(svrHotspotIp))
                return "";
            string ssidConnected = await GetConnectedWifiSsid();
            Dictionary<string, string> dicIps = Utility.GetApAndLocalIp();
            CurrentConnectedHotspotIp = dicIps["ap"];
            CurrentConnectedWifiIpV4 = dicIps["wlan"];
            // Being on the hotspot wins over pinging, because the server is then reached at its
            // hotspot address.
            if (string.Compare(ssidConnected, svrHotspotSsid, true) == 0)
            {
                LogHelper.Debug("CorrectIP: Already connected to hotspot, use " + svrHotspotIp);
                return svrHotspotIp;
            }
            if (NetworkUtils.Ping(svrIp, 3))
            {
                LogHelper.Debug("CorrectIP: Ping OK, use " + svrIp);
                return svrIp;
            }
            LogHelper.Debug("CorrectIP: Ping " + svrIp + " Defailed, svrHotspot:" + svrHotspotSsid + ":" + svrHotspotIp + " ");
            Trace.WriteLine("Ping " + svrIp + "失败");
            var wifiStat = await GetWifiState();
            if (wifiStat != RadioState.On)
                return wifiNotOpen;
            // A scan runs only when the list is empty; with a retry count of 2, TryGetWifiSurround
            // scans at most twice.
            if (wifi_surround.Count <= 0)
            {
                bool ret = await TryGetWifiSurround(2);
                if (wifi_surround.Count <= 0)
                {
                    // An empty scan result is checked against the radio state again, since the
                    // radio may have been switched off during the scan.
                    var stat = await GetWifiState();
                    if (stat != RadioState.On)
                        return wifiNotOpen;
                }
            }
            if (string.Compare(svrIp, "0.0.0.0", true) == 0 && string.Compare(svrHotspotIp, "0.0.0.0", true) == 0)
            {
                return "0.0.0.0";
            }
            if (connect)
            {
                bool ret = false;
                try
                {
                    ret = await ConnectWifi(svrHotspotSsid);
                }
                catch (Exception) { }
                dicIps = Utility.GetApAndLocalIp();
                CurrentConnectedHotspotIp = dicIps["ap"];
                CurrentConnectedWifiIpV4 = dicIps["wlan"];

                if (!ret)
                {
                    LogHelper.Debug("切网失败:" + svrIp + ", " + svrHotspotSsid + ":" + svrHotspotIp);
                    return "0.0.0.0";
                }
                LogHelper.Debug("CorrectIP: Connect to wifi of ap=" + CurrentConnectedHotspotIp + ", wlan=" + CurrentConnectedWifiIpV4);
                return svrHotspotIp;
            }
            return "";
        }


        /// <summary>
        /// Also mirrors the SSID into Services.LocalDevice.connected_wifi, which
        /// IsCurrentConnectedWifi and ConnectWifi read; the SSID is "" when there is no adapter or
        /// no WLAN profile.
        /// </summary>
        public async Task<string> GetConnectedWifiSsid()
        {
            String ssid = "";
            if (LocalWifiAdapter == null)
            {
                // Only the first adapter the device selector returns is used.
                var myWifiDevices = await DeviceInformation.FindAllAsync(WiFiAdapter.GetDeviceSelector());
                if (myWifiDevices.Count >= 1)
                {
                    WiFiAdapter adapter = await WiFiAdapter.FromIdAsync(myWifiDevices[0].Id);
                    LocalWifiAdapter = adapter;

                }
            }
            if (LocalWifiAdapter == null)
                ssid = "";
            var profile = LocalWifiAdapter == null ? null : await LocalWifiAdapter.NetworkAdapter.GetConnectedProfileAsync();
            if ((profile != null) && profile.IsWlanConnectionProfile && (profile.WlanConnectionProfileDetails != null))
            {
                ssid = profile.WlanConnectionProfileDetails.GetConnectedSsid();
            }

            if (Services.LocalDevice != null)
                Services.LocalDevice.connected_wifi = ssid;

            return ssid;
        }

        /// <summary>
        /// The address is stored in CurrentConnectedHotspotIp; the returned string is "" in every
        /// case, so callers read the property.
        /// </summary>
        public async Task<string> GetConnectedHotspotIp()
        {
            try
            {
                CurrentConnectedHotspotIp = Utility.GetApIp();
            }
            catch (Exception ex)
            {
                LogHelper.Debug("GetConnectedHotspotIp: " + ex.Message);
            }

            return "";
        }


        /// <summary>
        /// As with the hotspot address, the result lands in CurrentConnectedWifiIpV4 and the return
        /// value is "".
        /// </summary>
        public async Task<string> GetConnectedWifiIpV4()
        {
            try
            {
                CurrentConnectedWifiIpV4 = Utility.GetLocalIP();
            }
            catch (Exception ex) 
            {
                LogHelper.Debug("GetConnectedWifiIpV4: " + ex.Message);
            }

            return "";
        }

        /// <summary>
        /// Runs only while LocalWifiAdapter is null and records the connected SSID on LocalDevice
        /// when a WLAN profile exists.
        /// </summary>
        public async void GetWifiAdapter()
        {
            if (LocalWifiAdapter == null)
            {
                var myWifiDevices = await DeviceInformation.FindAllAsync(WiFiAdapter.GetDeviceSelector());
                if (myWifiDevices.Count >= 1)
                {
                    WiFiAdapter adapter = await WiFiAdapter.FromIdAsync(myWifiDevices[0].Id);
                    LocalWifiAdapter = adapter;

                    var profile = await LocalWifiAdapter.NetworkAdapter.GetConnectedProfileAsync();
                    if ((profile != null) && profile.IsWlanConnectionProfile && (profile.WlanConnectionProfileDetails != null))
                    {
                        if (Services.LocalDevice != null)
                            Services.LocalDevice.connected_wifi = profile.WlanConnectionProfileDetails.GetConnectedSsid();
                    }
                }
            }
        }

        /// <summary>
        /// Derives an 8-digit password: the MD5 of the UTF-8 SSID as lowercase hex, hex characters
        /// 8 to 15, then each letter a to f mapped to its code modulo 10 (a=97 gives 7, f=102 gives
        /// 2). For example, "3fa9c01b" becomes "32799018".
        /// </summary>
        public string GetHotspotPwd(string hotpot)
        {
            MD5CryptoServiceProvider MD5Pro = new MD5CryptoServiceProvider();
            byte[] hashHotpot = MD5Pro.ComputeHash(Encoding.UTF8.GetBytes(hotpot));
            MD5Pro.Clear();
            string str = BitConverter.ToString(hashHotpot).Replace("-", "").ToLower().Substring(8, 8);
            StringBuilder sb = new StringBuilder();
            foreach (char ch in str)
            {
                byte n = (byte)ch;
                // 48 and 57 are the codes of '0' and '9', so digits pass through unchanged.
                if (n < 48 || n > 57)
                {
                    n = (byte)(n % 10 + 48);
                }
                sb.Append((char)n);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the text after the last underscore, e.g. "abc_def_123" gives "123"; without an
        /// underscore the whole name comes back.
        /// </summary>
        public string GetHotspotId(string hotspot)
        {
            int pos = hotspot.LastIndexOf("_");
            if (pos < 0)
                return hotspot;
            return hotspot.Substring(pos + 1);
        }

        /// <summary>
        /// Case-insensitive prefix plus exact total length: the 9-character prefixes need 16 and 14
        /// characters in all (7 and 5 after the prefix), and the 8-character prefix needs 11 (3
        /// after it).
        /// </summary>
        public static bool IsHotspot(String ssid)
        {
            if (String.IsNullOrWhiteSpace(ssid))
                return false;
            if ((ssid.Length == 16 && ssid.ToLower().StartsWith("dalvarex_")) ||
                (ssid.Length == 14 && ssid.ToLower().StartsWith("wellarel_")) ||
                (ssid.Length == 11 && ssid.ToLower().StartsWith("evritra_")))
                return true;
            return false;
        }

        /// <summary>
        /// The catch turns a null LocalDevice into false; the comparison uses the cached SSID, not
        /// a fresh adapter query.
        /// </summary>
        public bool IsCurrentConnectedWifi(string name)
        {
            try
            {
                return string.Compare(Services.LocalDevice.connected_wifi, name, true) == 0;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Returns false without an adapter or LocalDevice, when the name already matches the
        /// cached connected SSID, or when the SSID is absent from the adapter's last NetworkReport;
        /// it does not scan first, so the report from the latest scan is what gets searched.
        /// </summary>
        public async Task<bool> ConnectWifi(string hotspotName)
        {
            if (LocalWifiAdapter != null)
            {
                if (Services.LocalDevice != null)
                {
                    if (IsCurrentConnectedWifi(hotspotName))
                        return false;
                    var avails = LocalWifiAdapter.NetworkReport.AvailableNetworks.Where(o => string.Compare(o.Ssid, hotspotName, true) == 0).FirstOrDefault();
                    if (avails == null)
                        return false;
                    WiFiConnectionResult result;
                    // An open network with no encryption connects with automatic reconnection and
                    // no credential; every other network gets the derived password and manual
                    // reconnection.
                    if (avails.SecuritySettings.NetworkAuthenticationType == Windows.Networking.Connectivity.NetworkAuthenticationType.Open80211 &&
                                avails.SecuritySettings.NetworkEncryptionType == Windows.Networking.Connectivity.NetworkEncryptionType.None)
                    {
                        LogHelper.PrintStack("ConnectWifi: NoPwd ");
                        result = await LocalWifiAdapter.ConnectAsync(avails, WiFiReconnectionKind.Automatic);
                    }
                    else
                    {
                        var pwd = new PasswordCredential();
                        pwd.Password = GetHotspotPwd(hotspotName);
                        LogHelper.PrintStack("ConnectWifi: " + hotspotName + " ");
                        result = await LocalWifiAdapter.ConnectAsync(avails, WiFiReconnectionKind.Manual, pwd);
                    }
                    return result != null && result.ConnectionStatus == WiFiConnectionStatus.Success;
                }
            }

            return false;
        }

        /// <summary>
        /// Recursive retry: each call scans once, so retry 3 means at most three scans, and any
        /// value of 1 or less means a single scan.
        /// </summary>
        public async Task<bool> TryGetWifiSurround(int retry = 3)
        {
            await GetWifiSurround();
            if (!HasWifiSurround)
            {
                if (retry > 1)
                    return await TryGetWifiSurround(retry - 1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取周围的wifi
        /// </summary>
        /// <returns></returns>
        public async Task GetWifiSurround()
        {
            try
            {
                if (LocalWifiAdapter != null)
                {
                    // The list is cleared only after ScanAsync returns, so a failed scan leaves
                    // the previous results in place and only logs the message.
                    await LocalWifiAdapter.ScanAsync();
                    wifi_surround.Clear();
                    foreach (var item in LocalWifiAdapter.NetworkReport.AvailableNetworks)
                    {
                        BeToSignal beToSignal = new BeToSignal()
                        {
                            ssid = item.Ssid,
                            bssid = item.Bssid,
                            rssi = (int)item.NetworkRssiInDecibelMilliwatts,
                            signal_bar = item.SignalBars,
                            frequency = item.ChannelCenterFrequencyInKilohertz,
                            security = (int)item.SecuritySettings.NetworkAuthenticationType,
                        };
                        wifi_surround.Add(beToSignal);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Debug(ex.Message);
            }

        }

        /// <summary>
        /// Returns null rather than an empty list when no adapter has been found.
        /// </summary>
        public async Task<List<WiFiAvailableNetwork>> GetAvailableWifiSurround()
        {
            if (LocalWifiAdapter != null)
            {
                await LocalWifiAdapter.ScanAsync();
                return LocalWifiAdapter.NetworkReport.AvailableNetworks.ToList();
            }
            return null;
        }

        /// <summary>
        /// 获取Radio状态
        /// </summary>
        /// <returns></returns>
        public async Task<RadioState> GetWifiState()
        {
            string deviceSelector = Radio.GetDeviceSelector();
            DeviceInformationCollection rfCollection = await DeviceInformation.FindAllAsync(deviceSelector);
            foreach (DeviceInformation info in rfCollection)
            {
                Radio radio = await Radio.FromIdAsync(info.Id);
                if (radio.Kind == RadioKind.WiFi)
                {
                    return radio.State;
                }
            }
            return RadioState.Unknown;
        }


        /// <summary>
        /// Same radio search as GetWifiState, but yields false when no WiFi radio is found.
        /// </summary>
        public async Task<bool> IsOn()
        {
            string deviceSelector = Radio.GetDeviceSelector();
            DeviceInformationCollection rfCollection = await DeviceInformation.FindAllAsync(deviceSelector);
            foreach (DeviceInformation info in rfCollection)
            {
                Radio radio = await Radio.FromIdAsync(info.Id);
                if (radio.Kind == RadioKind.WiFi)
                {
                    return radio.State == RadioState.On;
                }
            }
            return false;
        }

        /// <summary>
        /// Async void, so callers cannot await the change or see failures. Radio access is
        /// requested before every change, and nothing changes when access is not Allowed.
        /// </summary>
        public async void TurnOnOff(bool on)
        {
            string deviceSelector = Radio.GetDeviceSelector();
            DeviceInformationCollection rfCollection = await DeviceInformation.FindAllAsync(deviceSelector);
            foreach (DeviceInformation info in rfCollection)
            {
                Radio radio = await Radio.FromIdAsync(info.Id);
                if (radio.Kind == RadioKind.WiFi)
                {
                    // The condition holds whenever the state is not On, which includes Disabled.
                    if ((radio.State == RadioState.Disabled || radio.State != RadioState.On) && on)
                    {
                        RadioAccessStatus stat = await Radio.RequestAccessAsync();
                        if (RadioAccessStatus.Allowed == stat)
                        {
                            await radio.SetStateAsync(RadioState.On);
                        }
                    }
                    // When on is true this branch is skipped, so the radio is never turned off
                    // again in the same call.
                    if (radio.State == RadioState.On && !on)
                    {
                        RadioAccessStatus stat = await Radio.RequestAccessAsync();
                        if (RadioAccessStatus.Allowed == stat)
                        {
                            await radio.SetStateAsync(RadioState.Off);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Link: 设备直连, 是否可以Ping通
        /// </summary>
        /// <param name="svrIp"></param>
        /// <returns></returns>
        public bool IsLinkConnect(string svrIp)
        {
            try
            {
                if (NetworkUtils.Ping(svrIp, 3))
                {
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// 是否联网：手机,wifi都有可能
        /// </summary>
        /// <returns></returns>
        public static bool IsNetworkConnected()
        {
            int i = 0;
            bool IsConnect = InternetGetConnectedState(out i, 0);
            return IsConnect;
        }


    }
}
