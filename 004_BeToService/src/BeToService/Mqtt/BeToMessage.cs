/*
 * Defines the JSON envelopes exchanged over MQTT, grouped by topic area. Message holds the routing
 * fields shared by all of them, and subclasses add a payload. JsonProperty Order gives the base
 * fields 1–6 and the subclass fields 10 and up, so each serialized message begins with the
 * envelope in a fixed order. ResponseMessage inserts response_to_cmd, error and msg at 10–12, and
 * its own subclasses continue from 13.
 */
using BeToService.Def;
using BeToService.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace BeToService.Mqtt
{
    #region Message
    public class Message {
        [JsonProperty(Order = 1)]
        public string uid { get; set; }
        [JsonProperty(Order = 2)]
        public long timeStamp { get; set; }
        [JsonProperty(Order = 3)]
        public string cmd { get; set; }
        [JsonProperty(Order = 4)]
        public string from { get; set; }
        [JsonProperty(Order = 5)]
        public string to { get; set; }
        /// <summary>
        /// Omitted from the JSON when null, even when the object is serialized without ToJson's
        /// settings.
        /// </summary>
        [JsonProperty(Order = 6, NullValueHandling = NullValueHandling.Ignore)]
        public string token { get; set; }

        public string ToJson() {
            // Produces compact JSON and drops every null-valued property, for example a null props
            // dictionary in a subclass.
            return JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }

    public class ResponseMessage : Message {
        [JsonProperty(Order = 10)]
        public string response_to_cmd { get; set; }
        [JsonProperty(Order = 11)]
        public int error { get; set; }
        [JsonProperty(Order = 12, NullValueHandling = NullValueHandling.Ignore)]
        public string msg { get; set; }

        /// <summary>
        /// Stores the numeric value of the Error enum, so the JSON carries a number rather than a
        /// name.
        /// </summary>
        public void SetError(Error err)
        {
            this.error = (int)err;
        }
    }
    #endregion

    #region Common
    public class CommonMsg: Message {
        [JsonProperty(Order = 10)]
        public Dictionary<string, object> props { get; set; }
    }
    #endregion

    #region mqtt_location_change
    public class DevicePropChangedMsg : Message {
        [JsonProperty(Order = 10)]
        public string physical_device_id { get; set; }
        [JsonProperty(Order = 11)]
        public string function_device_id { get; set; }
        [JsonProperty(Order = 12, NullValueHandling = NullValueHandling.Ignore)]
        public string stream_id { get; set; }
        [JsonProperty(Order = 13)]
        public Dictionary<string, object> props { get; set; }
    }
    #endregion

    #region mqtt_discovery
    public class DeviceScanMessage : Message {
        /// <summary>
        /// Fixes cmd to the scan command, so a caller only fills the routing fields and the scan
        /// flag.
        /// </summary>
        public DeviceScanMessage(int scan)
        {
            this.cmd = Cmd.CMD_SCAN_DEVICE;
            this.scan = scan;
        }
        [JsonProperty(Order = 10)]
        public int scan { get; set; } // 0: fadeAway, 1: scan new devices
    }

    public class PhysicalDeviceFoundMsg : Message {
        [JsonProperty(Order = 10)]
        public BeToPhysicalDevice physicalDevice { get; set; }
        [JsonProperty(Order = 11, NullValueHandling = NullValueHandling.Ignore)]
        public int foundBy { get; set; }
    }

    public class PhysicalDeviceFoundListMsg : Message {
        /// <summary>
        /// Declared first but given Order 11, so it is written after physicalDeviceList (Order 10).
        /// When null it is left out.
        /// </summary>
        [JsonProperty(Order = 11, NullValueHandling = NullValueHandling.Ignore)]
        public BeToPhysicalDevice localDevice { get; set; }
        [JsonProperty(Order = 10)]
        public List<BeToPhysicalDevice> physicalDeviceList { get; set; }
    }

    public class PhysicalDeviceLeaveMsg : Message {
        [JsonProperty(Order = 10)]
        public string deviceId { get; set; }
        [JsonProperty(Order = 11, NullValueHandling = NullValueHandling.Ignore)]
        public int foundBy { get; set; }
    }

    public class FunctionDeviceAvailableSurroundMsg : Message {
        [JsonProperty(Order = 10)]
        public List<BeToMatchedStreamInfo> streams { get; set; }
    }

    public class FunctionDeviceStatusMsg : Message {
        [JsonProperty(Order = 10)]
        public List<BeToStreamRunningStatus> runningStreams { get; set; }
    }

    public class FunctionDeviceStatusChangeMsg : Message {
        [JsonProperty(Order = 10)]
        public bool IsStart { get; set; }
        [JsonProperty(Order = 11)]
        public string TargetDeviceId { get; set; }
        [JsonProperty(Order = 12)]
        public bool IsScreenCast { get; set; }
        [JsonProperty(Order = 13)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Order 20 places the optional text after the four flags, and it is dropped when null.
        /// </summary>
        [JsonProperty(Order = 20, NullValueHandling = NullValueHandling.Ignore)]
        public string Msg { get; set; }
    }
    #endregion

    #region mqtt_task_control
    public class FunctionDeviceInitTaskMsg : Message {
        [JsonProperty(Order = 10)]
        public BeToMatchedStreamInfo matchedStream { get; set; }
        [JsonProperty(Order = 11, NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, object> props { get; set; }
    }

    /// <summary>
    /// taskId takes Order 13, directly after ResponseMessage's 10–12.
    /// </summary>
    public class FunctionDeviceInitTaskResMsg : ResponseMessage {
        [JsonProperty(Order = 13)]
        public string taskId { get; set; }
    }

    public class BeToTaskReadyMsg : Message {
        [JsonProperty(Order = 10)]
        public BeToMatchedStreamInfo matchedStream { get; set; }
        /// <summary>
        /// Unlike the same field in FunctionDeviceInitTaskMsg, this props has no null-ignore
        /// attribute. Serializers other than ToJson will therefore write it as null.
        /// </summary>
        [JsonProperty(Order = 11)]
        public Dictionary<string, object> props { get; set; }
    }

    public class FunctionDeviceUninitTaskMsg : Message {
        [JsonProperty(Order = 10)]
        public string taskId { get; set; }
    }
    #endregion

    #region mqtt_register
    public class FunctionDeviceRegisterMsg: Message {
        [JsonProperty(Order = 10)]
        public BeToFunctionDevice funDev { get; set; }
    }

    public class FunctionDeviceUnregisterMsg: Message {
        [JsonProperty(Order = 10)]
        public string function_device_id { get; set; }
    }

    public class AppRegisterMsg : Message {
        [JsonProperty(Order = 10)]
        public string processName { get; set; }
        [JsonProperty(Order = 11)]
        public long processId { get; set; }
        [JsonProperty(Order = 12)]
        public int keepAlive { get; set; }
    }

    public class AppUnregisterMsg: Message {
        [JsonProperty(Order = 10)]
        public string processName { get; set; }
        [JsonProperty(Order = 11)]
        public long processId { get; set; }
        [JsonProperty(Order = 12)]
        public int keepAlive { get; set; }
    }

    public class AppExitMsg : Message
    {
        [JsonProperty(Order = 10)]
        public string processName { get; set; }
        [JsonProperty(Order = 11)]
        public long processId { get; set; }
    }
    #endregion

    #region mqtt_scan_ask_list
    public class RoomStatusMsg : Message {
        /// <summary>
        /// Starting from an empty list means the field serializes as [] instead of being dropped as
        /// null.
        /// </summary>
        [JsonProperty(Order = 10)]
        public List<string> devices = new List<string>();
    }
    #endregion

    #region mqtt_tray
    public class TrayToastMsg : Message {
        [JsonProperty(Order = 10)]
        public Definition.ToastType type { get; set; }
        [JsonProperty(Order = 11)]
        public string caption { get; set; }
        [JsonProperty(Order = 12)]
        public string content { get; set; }
        [JsonProperty(Order = 13)]
        public int duration { get; set; }
    }
    #endregion

    #region mqtt_system
    public class BeToAutoStartTaskChangeMsg : Message
    {
        [JsonProperty(Order = 10)]
        public bool toAutoStart { get; set; }
    }

    public class BeToExecEntrustMsg: Message {
        [JsonProperty(Order = 10)]
        public string entrustType { get; set; }
        /// <summary>
        /// paramJson holds a JSON document as a string, so it appears escaped inside the outer
        /// message.
        /// </summary>
        [JsonProperty(Order = 11)]
        public string paramJson { get; set; }
    }
    #endregion
}
