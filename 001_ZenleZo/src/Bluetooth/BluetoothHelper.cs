using System;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Radios;
using ZenleZo.Tools.Utils;

namespace ZenleZo.Bluetooth
{
    public class BluetoothHelper
    {
        private static BluetoothHelper instance;
        public static BluetoothHelper Instance
        {
            get
            {
                if (instance == null)
                    instance = new BluetoothHelper();
                return instance;
            }
        }

        /// <summary>
        /// The state of the default Bluetooth adapter's radio; Unknown when there is none or it cannot be
        /// read. Never throws: its callers are async void.
        /// </summary>
        public async Task<RadioState> GetBluetoothState()
        {
            try
            {
                var adapter = await BluetoothAdapter.GetDefaultAsync();
                if (adapter != null)
                {
                    var radio = await adapter.GetRadioAsync();
                    if (radio != null)
                        return radio.State;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Debug("GetBluetoothState: " + ex.Message);
            }
            return RadioState.Unknown;
        }
    }

    /// <summary>
    /// How a device was found. Services marks a report rebuilt from a property change with 2.
    /// </summary>
    public enum FoundBy
    {
        Bluetooth = 1
    }

    /// <summary>
    /// Type byte of the short advertisement (ip, port, MAC, name) that BlePublisher writes.
    /// </summary>
    public enum BELE_TYPE
    {
        SELF_HOLD_1_2 = 3
    }

    /// <summary>
    /// Type byte of a display's long advertisement with its hotspot, screen code and room size.
    /// </summary>
    public enum BO_TYPE
    {
        SELF_HOLD_2 = 2
    }
}
