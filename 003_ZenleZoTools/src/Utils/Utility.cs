using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using WlanClient;

namespace ZenleZo.Tools.Utils
{
    public static class Utility
    {
        public static readonly string EXE_FULL_NAME = Environment.ProcessPath;

        #region appSettings
        /// <summary>
        /// A missing, blank or unreadable value gives the default.
        /// </summary>
        public static int GetConfigInt(string key, int defaultValue)
        {
            return int.TryParse(ConfigurationManager.AppSettings[key], out int value) ? value : defaultValue;
        }

        public static bool GetConfigBoolean(string key, bool defaultValue)
        {
            return bool.TryParse(ConfigurationManager.AppSettings[key], out bool value) ? value : defaultValue;
        }

        public static string GetConfigString(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }
        #endregion

        #region network
        /// <summary>
        /// The first port from startPort to endPort that no TCP or UDP socket of this machine uses, or 0.
        /// </summary>
        public static int GetFirstAvailablePort(int startPort, int endPort)
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var used = new HashSet<int>(properties.GetActiveTcpListeners().Concat(properties.GetActiveUdpListeners()).Select(o => o.Port));
            used.UnionWith(properties.GetActiveTcpConnections().Select(o => o.LocalEndPoint.Port));
            for (int port = startPort; port <= endPort; port++)
            {
                if (!used.Contains(port))
                    return port;
            }
            return 0;
        }

        /// <summary>
        /// Always both keys: "ap", the IPv4 address of the Wi-Fi adapter while it is on a display's
        /// hotspot, and "wlan", the IPv4 address of the first other adapter that is up (those with a
        /// gateway first); "" where there is none.
        /// </summary>
        public static Dictionary<string, string> GetApAndLocalIp()
        {
            var ips = new Dictionary<string, string>() { { "ap", "" }, { "wlan", "" } };
            string apAdapterId = null;
            try
            {
                var wifi = WlanMgr.GetCurrentWifiConnectionUsedAdpater();
                if (wifi != null && WlanHelper.IsHotspot(wifi.CurrentConnection.profileName))
                    apAdapterId = wifi.NetworkInterface?.Id;
            }
            catch (Exception ex)
            {
                LogHelper.Debug("GetApAndLocalIp: " + ex.Message);
            }
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces().OrderByDescending(o => o.GetIPProperties().GatewayAddresses.Count > 0))
            {
                if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                var ip = ni.GetIPProperties().UnicastAddresses.FirstOrDefault(o => o.Address.AddressFamily == AddressFamily.InterNetwork);
                string key = ni.Id == apAdapterId ? "ap" : "wlan";
                if (ip != null && ips[key] == "")
                    ips[key] = ip.Address.ToString();
            }
            return ips;
        }

        public static string GetApIp()
        {
            return GetApAndLocalIp()["ap"];
        }

        public static string GetLocalIP()
        {
            return GetApAndLocalIp()["wlan"];
        }

        /// <summary>
        /// True when any adapter other than loopback or a tunnel is up.
        /// </summary>
        public static bool IsNetWorkConnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// POSTs body with the given content type and a "signature" header; returns the response body.
        /// </summary>
        public static string PostHttpForm(string url, string body, string signature, string contentType)
        {
            using (var client = new HttpClient())
            using (var content = new StringContent(body, Encoding.UTF8))
            {
                content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                client.DefaultRequestHeaders.Add("signature", signature);
                return client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// A speed as a number with a K or M prefix, e.g. 1536000 gives "1.54M"; the caller adds the unit.
        /// </summary>
        public static string Num2ReadableNetworkSpeed_Double(double speed)
        {
            if (speed >= 1000 * 1000)
                return (speed / 1000 / 1000).ToString("0.##") + "M";
            return (speed / 1000).ToString("0.##") + "K";
        }
        #endregion

        #region DPI
        /// <summary>
        /// The primary screen's DPI as this process sees it (96 at 100 %).
        /// </summary>
        public static uint DPI
        {
            get
            {
                IntPtr monitor = MonitorFromPoint(new System.Drawing.Point(0, 0), MONITOR_DEFAULTTOPRIMARY);
                return GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out uint dpiX, out uint dpiY) == 0 ? dpiX : 96;
            }
        }

        /// <summary>
        /// Device pixels per WPF unit on the primary screen.
        /// </summary>
        public static double DPIScale
        {
            get { return DPI / 96.0; }
        }

        public static void AddDPIChangeEvent(Window window, Action action)
        {
            window.DpiChanged += (sender, e) => action();
        }
        #endregion

        #region window
        /// <summary>
        /// Makes the window a tool window, which Alt+Tab does not list.
        /// </summary>
        public static void DisableAltTablePreWnd(Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_TOOLWINDOW);
        }

        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x80;
        private const uint MONITOR_DEFAULTTOPRIMARY = 1;
        private const int MDT_EFFECTIVE_DPI = 0;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(System.Drawing.Point point);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out NativeHelpers.RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, NativeHelpers.GetWindowCmd uCmd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        #endregion
    }
}
