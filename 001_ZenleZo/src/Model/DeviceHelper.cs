/*
 * Keeps a process-wide registry of physical devices keyed by hardware_id in one static
 * ConcurrentDictionary. Callers add, replace, look up and remove entries, and UpdateProp applies a
 * property-change message to a stored device.
 */
using System.Collections.Concurrent;

namespace ZenleZo.Model
{
    public class DeviceHelper
    {
        private static ConcurrentDictionary<string, BeToPhysicalDevice> DeviceVms = new ConcurrentDictionary<string, BeToPhysicalDevice>();

        /// <summary>
        /// A null deviceId throws ArgumentNullException from ContainsKey.
        /// </summary>
        public static bool HasDevice(string deviceId)
        {
            if (DeviceVms.ContainsKey(deviceId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when the id is already present, also when a racing caller added it first.
        /// </summary>
        public static bool AddDevice(BeToPhysicalDevice dev)
        {
            if (DeviceVms.ContainsKey(dev.hardware_id))
            {
                return false;
            }

            return DeviceVms.TryAdd(dev.hardware_id, dev);
        }

        public static BeToPhysicalDevice AddOrUpdateDevice(BeToPhysicalDevice dev)
        {
            // An existing entry is replaced by the incoming device; the return value is the one now stored.
            var vm =  DeviceVms.AddOrUpdate(dev.hardware_id, dev, (key, value) => dev);
            return vm;
        }

        public static BeToPhysicalDevice Update(BeToPhysicalDevice dev)
        {
            // Behaves the same as AddOrUpdateDevice: the incoming object replaces any stored one.
            var vm =  DeviceVms.AddOrUpdate(dev.hardware_id, dev, (key, value) => dev);
            return vm;
        }

        public static void UpdateProp(DevicePropChangedMsg msg)
        {
            // Messages for unknown ids are ignored. Only the room_name prop is applied, and it is
            // written into the stored object in place.
            if (DeviceVms.TryGetValue(msg.physical_device_id, out var dev))
            {
                if (msg.props.ContainsKey("room_name"))
                {
                    dev.room_name = msg.props["room_name"].ToString();
                }
            }
        }

        public static void RemoveDevice(string key)
        {
            // A missing key is a no-op, and the removed device is discarded.
            if (DeviceVms.ContainsKey(key))
            {
                BeToPhysicalDevice dev;
                DeviceVms.TryRemove(key, out dev);
            }
        }

        public static BeToPhysicalDevice GetDevice(string key)
        {
            // The indexer throws KeyNotFoundException for an unknown key, so call HasDevice first
            // or catch the exception.
            return DeviceVms[key];
        }

    }
}
