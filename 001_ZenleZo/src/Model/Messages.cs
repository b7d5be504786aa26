/*
 * Defines a message envelope and its command-specific payloads. Each new Message gets a fresh GUID
 * string as uid and a Unix timestamp in seconds. Each subclass constructor sets cmd to its fixed
 * route string, and ToJson serializes the object through JsonHelper.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using ZenleZo.Tools.Utils;

namespace ZenleZo.Model
{
    public class Message
    {
        public string uid { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Counted in seconds, not milliseconds, and taken when the object is created.
        /// </summary>
        public long timeStamp { get; set; } = DateTimeOffset.Now.ToUnixTimeSeconds();

        public string cmd { get; set; } = "";

        public string from { get; set; } = "";

        public string to { get; set; } = "";

        public string token { get; set; } = "";

        public string ToJson()
        {
            return ZenleZo.Tools.Utils.JsonHelper.ToJson(this);
        }
    }

    public class PhysicalDeviceLeaveMsg : Message
    {
        public string deviceId { get; set; } = "";

        public int foundBy { get; set; } = 0;

        public PhysicalDeviceLeaveMsg()
        {
            this.cmd = "/beto/1.0/physical_device/scan/physical_device_lost_PC";
        }
    }

    public class PhysicalDeviceFoundMsg : Message
    {
        // BeToPhysicalDevice
        public BeToPhysicalDevice physicalDevice { get; set; } = null;

        public int foundBy { get; set; } = 0;

        public PhysicalDeviceFoundMsg()
        {
            this.cmd = "/beto/1.0/physical_device/scan/physical_device_found_PC";
        }
    }

    public class DevicePropChangedMsg : Message
    {
        /// <summary>
        /// DeviceHelper.UpdateProp looks up the stored device by this id.
        /// </summary>
        public string physical_device_id { get; set; } = "";

        public string function_device_id { get; set; } = "";

        public string stream_id { get; set; } = "";

        /// <summary>
        /// Values are typed object, so consumers must convert them; UpdateProp calls ToString on
        /// the room_name entry.
        /// </summary>
        public Dictionary<string, object> props { get; set; } = new Dictionary<string, object>();
        public DevicePropChangedMsg()
        {
            this.cmd = "device_prop_changed";
        }
    }

    public class AppExitMsg :Message
    {
        public string processName { get; set; } = "";

        public long processId { get; set; } = 0;

        public AppExitMsg()
        {
            this.cmd = "/beto/1.0/app/exit";
        }


    }

    public class FunctionDeviceStatusChangeMsg : Message
    {
        public bool IsStart { get; set; } = false;
        public bool IsSuccess { get; set; } = true;
        public string Msg { get; set; } = "";

        /// <summary>
        /// Has no initializer, so it stays null unless set.
        /// </summary>
        public string TargetDeviceId { get; set; }

        public bool IsScreenCast { get; set; }

        public FunctionDeviceStatusChangeMsg()
        {
            this.cmd = "/beto/1.0/function_device/status_change/announce";
        }
    }



}
