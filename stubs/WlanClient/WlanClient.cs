// Stand-in for the WlanClient Wi-Fi library (a wrapper of the Windows Native Wifi API, wlanapi.dll),
// which no package registry serves. It holds only what ZenleZo.Tools' WlanHelper and its callers use:
// the Wi-Fi interface in use with its connection's profile name, its description and its NetworkInterface.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using WlanClient.Interop.WlanAPI;

namespace WlanClient
{
    public class WlanInterface
    {
        private readonly Guid interfaceGuid;

        internal WlanInterface(WlanInterfaceInfo info)
        {
            interfaceGuid = info.InterfaceGuid;
            InterfaceDescription = info.strInterfaceDescription;
        }

        public string InterfaceDescription { get; }

        /// <summary>
        /// The attributes of the connection this interface holds now (wlan_intf_opcode_current_connection).
        /// </summary>
        public WlanConnectionAttributes CurrentConnection
        {
            get
            {
                IntPtr client = WlanMgr.OpenClient();
                try
                {
                    Guid guid = interfaceGuid;
                    WlanMgr.Check(WlanApi.WlanQueryInterface(client, ref guid, WlanApi.WLAN_INTF_OPCODE_CURRENT_CONNECTION, IntPtr.Zero, out int size, out IntPtr data, out int valueType));
                    try
                    {
                        return Marshal.PtrToStructure<WlanConnectionAttributes>(data);
                    }
                    finally
                    {
                        WlanApi.WlanFreeMemory(data);
                    }
                }
                finally
                {
                    WlanApi.WlanCloseHandle(client, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// The system's view of the same adapter, matched by the interface GUID.
        /// </summary>
        public NetworkInterface NetworkInterface
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(o => Guid.TryParse(o.Id, out var id) && id == interfaceGuid);
            }
        }
    }

    public static class WlanMgr
    {
        /// <summary>
        /// The first Wi-Fi interface that is connected, or null when none is.
        /// </summary>
        public static WlanInterface GetCurrentWifiConnectionUsedAdpater()
        {
            IntPtr client = OpenClient();
            try
            {
                Check(WlanApi.WlanEnumInterfaces(client, IntPtr.Zero, out IntPtr list));
                try
                {
                    int count = Marshal.ReadInt32(list);
                    int itemSize = Marshal.SizeOf<WlanInterfaceInfo>();
                    for (int i = 0; i < count; i++)
                    {
                        var info = Marshal.PtrToStructure<WlanInterfaceInfo>(list + 8 + i * itemSize);
                        if (info.isState == WlanApi.WLAN_INTERFACE_STATE_CONNECTED)
                            return new WlanInterface(info);
                    }
                    return null;
                }
                finally
                {
                    WlanApi.WlanFreeMemory(list);
                }
            }
            finally
            {
                WlanApi.WlanCloseHandle(client, IntPtr.Zero);
            }
        }

        internal static IntPtr OpenClient()
        {
            Check(WlanApi.WlanOpenHandle(2, IntPtr.Zero, out int negotiatedVersion, out IntPtr client));
            return client;
        }

        internal static void Check(int error)
        {
            if (error != 0)
                throw new System.ComponentModel.Win32Exception(error);
        }
    }
}

namespace WlanClient.Interop.WlanAPI
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WlanInterfaceInfo
    {
        public Guid InterfaceGuid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strInterfaceDescription;
        public int isState;
    }

    /// <summary>
    /// The leading part of WLAN_CONNECTION_ATTRIBUTES, up to the profile name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WlanConnectionAttributes
    {
        public int isState;
        public int wlanConnectionMode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string profileName;
    }

    public static class WlanApi
    {
        public const int WLAN_INTERFACE_STATE_CONNECTED = 1;
        public const int WLAN_INTF_OPCODE_CURRENT_CONNECTION = 7;

        [DllImport("wlanapi.dll")]
        public static extern int WlanOpenHandle(int clientVersion, IntPtr reserved, out int negotiatedVersion, out IntPtr clientHandle);

        [DllImport("wlanapi.dll")]
        public static extern int WlanCloseHandle(IntPtr clientHandle, IntPtr reserved);

        [DllImport("wlanapi.dll")]
        public static extern int WlanEnumInterfaces(IntPtr clientHandle, IntPtr reserved, out IntPtr interfaceList);

        [DllImport("wlanapi.dll")]
        public static extern int WlanQueryInterface(IntPtr clientHandle, ref Guid interfaceGuid, int opCode, IntPtr reserved, out int dataSize, out IntPtr data, out int opcodeValueType);

        [DllImport("wlanapi.dll")]
        public static extern void WlanFreeMemory(IntPtr memory);
    }
}
