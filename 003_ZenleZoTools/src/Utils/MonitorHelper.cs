using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ZenleZo.Tools.Utils
{
    /// <summary>
    /// What WMI does not tell of a monitor: its EDID, and the desktop resolution in device pixels.
    /// </summary>
    public static class MonitorHelper
    {
        private const int DESKTOPVERTRES = 117;
        private const int DESKTOPHORZRES = 118;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int index);

        /// <summary>
        /// From the EDID that the registry keeps for this PnP device id: manufacturer, product code and
        /// image size in centimetres. Empty when there is no EDID.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, object>> GetMonitorProp(string pnpId)
        {
            var props = new Dictionary<string, object>();
            using (var key = Registry.LocalMachine.OpenSubKey($@"SYSTEM\CurrentControlSet\Enum\{pnpId}\Device Parameters"))
            {
                if (key?.GetValue("EDID") is byte[] edid && edid.Length >= 23)
                {
                    // Bytes 8-9: three letters of 5 bits each, 1 = 'A'.
                    int id = edid[8] << 8 | edid[9];
                    props["ManufacturerName"] = new string(new[] { (char)('@' + (id >> 10 & 0x1F)), (char)('@' + (id >> 5 & 0x1F)), (char)('@' + (id & 0x1F)) });
                    props["ProductCodeID"] = (edid[11] << 8 | edid[10]).ToString("X4");
                    props["MaxHorizontalImageSize"] = (int)edid[21];
                    props["MaxVerticalImageSize"] = (int)edid[22];
                }
            }
            return props;
        }

        public static Size GetDesktopResolution()
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            try
            {
                return new Size(GetDeviceCaps(hdc, DESKTOPHORZRES), GetDeviceCaps(hdc, DESKTOPVERTRES));
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }
    }
}
