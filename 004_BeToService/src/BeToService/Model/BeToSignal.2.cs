using System;

using BeToService.Def;

namespace BeToService.Model
{
    /// <summary>
    /// A nearby Wi-Fi or Bluetooth signal as reported by a scan.
    /// </summary>
    public class BeToSignal
    {
        public String name { get; set; }
        public String id { get; set; }
        public String ssid { get; set; }

        public String bssid { get; set; }
        public Int32 rssi { get; set; }
        public Int32 signal_bar { get; set; }
        public Int32 frequency { get; set; }
        public Int32 security { get; set; }

    }
}
