/*
 * Maps screens to their \\.\DISPLAYn names. The primary screen's name comes from WinForms. A
 * monitor or adapter description is matched by walking EnumDisplayDevices over the adapters, then
 * over the monitors of each. GetScreen turns such a name back into a WinForms Screen, or null when
 * none matches.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenleZoScreen.Utils
{
    /// <summary>
    /// Display names as the SDK takes them, e.g. \\.\DISPLAY1.
    /// </summary>
    public static class DisplayUtil
    {
        /// <summary>
        /// Unicode layout that matches the Win32 DISPLAY_DEVICEW struct; the fixed sizes are its
        /// character counts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        private const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 1;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        public static string GetPrimaryScreenDisplayName()
        {
            return Screen.PrimaryScreen.DeviceName;
        }

        /// <summary>
        /// The \\.\DISPLAYn of the attached display whose adapter or monitor is named monitorName,
        /// or "" when there is none.
        /// </summary>
        public static string DeviceName2DisplayName(string monitorName)
        {
            // cb must hold the struct size before the call, or EnumDisplayDevices fails.
            var adapter = new DISPLAY_DEVICE { cb = Marshal.SizeOf<DISPLAY_DEVICE>() };
            // Enumeration stops at the first index for which the call returns false.
            for (uint i = 0; EnumDisplayDevices(null, i, ref adapter, 0); i++)
            {
                if ((adapter.StateFlags & DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) == 0) continue;
                if (adapter.DeviceString == monitorName) return adapter.DeviceName;
                var monitor = new DISPLAY_DEVICE { cb = Marshal.SizeOf<DISPLAY_DEVICE>() };
                // Passing the adapter's name lists the monitors on that adapter. A monitor match
                // still returns the adapter's name, because that is the \\.\DISPLAYn form.
                for (uint j = 0; EnumDisplayDevices(adapter.DeviceName, j, ref monitor, 0); j++)
                {
                    if (monitor.DeviceString == monitorName) return adapter.DeviceName;
                }
            }
            return "";
        }

        public static Screen GetScreen(string deviceName)
        {
            return Screen.AllScreens.FirstOrDefault(s => s.DeviceName == deviceName);
        }
    }
}
