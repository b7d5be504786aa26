/*
 * String constants used as keys and values: setting names such as ports, room and launch flags, a
 * status key with enable and disable values, a default culture name, and a "cmd" key with its
 * command values followed by further property names.
 */
namespace ZenleZo.Tools.Models
{
    /// <summary>
    /// All members are const, so each value is compiled into every assembly that uses it; changing
    /// a value means rebuilding those assemblies too, not just this one.
    /// </summary>
    public class Constant
    {
        public const string BETO_CFG_LOCAL_MQTT_PORT = "local_mqtt_port";

        public const string BETO_SERVICE_MQTT_PORT = "ServiceMqttPort";

        public const string BETO_ROOM_NAME = "RoomName";

        public const string BETO_FUNCTION_DEVICE = "FuncDev";

        public const string STATUS = "status";

        public const string ENABLE = "enable";

        public const string DISABLE = "disable";

        public const string BETO_AUTO_JOIN_NEAREST = "AutoJoinNearestRoom";

        public const string BETO_ENABLE_ALL_MUTE = "EnableAllMute";

        public const string BETO_ALL_MUTE_OPTION = "AllMuteOption";


        public const string BETO_AUTO_START = "AutoStart";

        /// <summary>
        /// Only the string value is seen at run time, so renaming the identifier is harmless, but
        /// changing the text gives a different key.
        /// </summary>
        public const string BETO_FIRST_LUNCH_TIME = "FirstLunchTime";

        public const string CURRENTLANGUAGE = "CurrentLanguage";

        /// <summary>
        /// "en-US" is in the language-region form that .NET culture names use, for example with
        /// CultureInfo.
        /// </summary>
        public const string DEFAULTLANGUARE = "en-US";

        public const string TO_ALL = "to_all";

        public const string DEVICE_NAME_PLACE_HOLDER = "￥";

        public const string BETO_NOT_FIRST_LAUNCH = "NotFirstLaunch";

        public const string BETO_IS_GUIDE_FINISHED = "GuideFinished";

        /// <summary>
        /// The CMD_ values below are plain lowercase strings, so any comparison against them
        /// depends on exact case and spelling.
        /// </summary>
        public const string PROP_CMD = "cmd";
        public const string CMD_CLIENT_CONNECTED = "client_connected";
        public const string CMD_CLIENT_DISCONNECTED = "client_disconnected";
        public const string CMD_CLIENT_LOST = "client_lost";
        public const string CMD_INIT_TASK = "init_task";
        public const string CMD_UNINIT_TASK = "uninit_task";
        public const string CMD_STOP = "stop";
        public const string CMD_START = "start";
        public const string CMD_ACCEPT = "accept";
        public const string CMD_REJECT = "reject";
        
        /// <summary>
        /// The PROP_ names from here on are lowercase snake_case, unlike the PascalCase setting
        /// keys above.
        /// </summary>
        public const string PROP_TASK_ID = "task_id";
        public const string PROP_FROM_ID = "from_id";
        public const string PROP_DATA = "data";
        public const string PROP_REMOTE_IP = "remote_ip";
        public const string PROP_REMOTE_PORT = "remote_port";
        public const string PROP_LOCAL_IP = "local_ip";
        public const string PROP_LOCAL_PORT = "local_port";
        public const string PROP_REMOTE_ENDPOINT = "remote_endpoint";
        public const string PROP_HWID = "hwid";
        public const string PROP_SESSION_KEY = "session_key";
        public const string PROP_MATCHED_STREAM = "matched_stream";

        public const string PROP_TASK_TYPE = "task_type";
        public const string PROP_AUDIO_TYPE = "audio_type";
        public const string PROP_MUTE = "mute";
        public const string PROP_VOLUME = "volume";
        public const string PROP_CTRL_BACK = "control_back";
        public const string PROP_DEVICE_NAME = "device_name";
        public const string PROP_WINDOW_STYLE = "window_style";
        public const string PROP_IS_VISIBLE = "is_visible";
        public const string PROP_CAPTION = "caption";
        public const string PROP_DESC = "description";
    }
}
