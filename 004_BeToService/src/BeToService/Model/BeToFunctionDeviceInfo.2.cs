using System;

using BeToService.Def;

namespace BeToService.Model
{
    /// <summary>
    /// Identity and state of one function device, together with the physical device that hosts it.
    /// </summary>
    public class BeToFunctionDeviceInfo
    {
        public Int32 version { get; set; }
        public String physical_device_id { get; set; }
        public Int32 physical_device_type { get; set; }
        public String physical_device_name { get; set; }
        public String provider_process_name { get; set; }

        public String uid { get; set; }
        public String name { get; set; }
        public Int32 type { get; set; }
        public Int32 is_available { get; set; }

        /// <summary>
        /// Copies only version, uid, name, type and availability. The physical_device_* fields and
        /// provider_process_name keep their old values.
        /// </summary>
        public Boolean update(BeToFunctionDeviceInfo info)
        {
            version = info.version;
            uid = info.uid;
            name = info.name;
            type = info.type;
            is_available = info.is_available;

            return true;
        }

    }
}
