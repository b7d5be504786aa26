/*
 * Plain data holders describing a physical device: its identity, room, network addresses and OS,
 * plus the Wi-Fi and Bluetooth signals seen around it. They hold no logic, and every property has
 * an initializer, so a new instance starts populated.
 */
using System.Collections.Generic;

namespace ZenleZo.Model
{
    public class BeToPhysicalDevice
    {
        public int version { get; set; } = 0;
        public string uid { get; set; } = "";
        public string name { get; set; } = "";
        public string room_name { get; set; } = "";
        public string current_room { get; set; } = "";
        /// <summary>
        /// Defaults to 2, unlike the zero or empty defaults around it.
        /// </summary>
        public int current_room_size { get; set; } = 2;
        public int type { get; set; } = 0;
        /// <summary>
        /// DeviceHelper uses this as its dictionary key, so two instances with the same value
        /// replace each other there.
        /// </summary>
        public string hardware_id { get; set; } = "";
        public string bluetooth { get; set; } = "";
        public string hotspot { get; set; } = "";
        public string screenCode { get; set; } = "";
        public string connected_wifi { get; set; } = "";
        public string internet_svr { get; set; } = "";
        public string authorization { get; set; } = "";
        public string longitude { get; set; } = "";
        public string latitude { get; set; } = "";
        public string address { get; set; } = "";
        public string hotspot_ip { get; set; } = "";
        public string group_code { get; set; } = "";
        public string ip { get; set; } = "";
        public int port { get; set; } = 0;
        public int is_connected { get; set; } = 0;
        /// <summary>
        /// Signal fields default to -128 rather than 0; BeToSignal.rssi uses the same default.
        /// </summary>
        public int signal_strength { get; set; } = -128;
        public int os { get; set; } = 0;
        public string os_version { get; set; } = "";
        /// <summary>
        /// The lists start empty rather than null, so callers can add to them without a null check.
        /// </summary>
        public List<BeToNetworkAdapter> network_info { get; set; } = new List<BeToNetworkAdapter>();
        public List<BeToSignal> wifi_surround { get; set; } = new List<BeToSignal>();
        public List<BeToSignal> bluetooth_surround { get; set; } = new List<BeToSignal>();
    }

    public class BeToNetworkAdapter
    {
        public string mac { get; set; } = "";
        public string ipv4 { get; set; } = "";
        public string ipv6 { get; set; } = "";
        public int status { get; set; } = 1;
    }

    public class BeToSignal
    {
        public string name { get; set; } = "";
        public string id { get; set; } = "";
        public string ssid { get; set; } = "";
        public string bssid { get; set; } = "";
        public int rssi { get; set; } = -128;
        public int signal_bar { get; set; } = 0;
        public int frequency { get; set; } = 0;
        public int security { get; set; } = 0;
    }
}
