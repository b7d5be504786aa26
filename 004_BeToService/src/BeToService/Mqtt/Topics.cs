/*
 * MQTT topic paths under the /beto/1.0 root, grouped by physical device, app, function device,
 * tray and service. The screen process subscribes to the function-device init, start, stop and
 * uninit topics and to exec_entrust, replies to init on res/init_task, and publishes toasts on the
 * tray topic. Topics are matched as exact strings, so a change here must agree with every
 * publisher and subscriber.
 */
using BeToService.Def;
using BeToService.Model;
using MQTTnet;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using log4net;
using static BeToService.Def.Definition;

namespace BeToService.Mqtt
{
    public class Topics
    {
        public const string TOPIC_BETO = "/beto/1.0";
        public const string TOPIC_BETO_RES = "/beto/1.0/res";
        /// <summary>
        /// The name says pulse, but the path ends in pause, and the path is what is sent.
        /// </summary>
        public const string TOPIC_BETO_PULSE = "/beto/1.0/pause";
        public const string TOPIC_BETO_CTRL_ALLMUTE = "/beto/1.0/ctrl/allmute";

        /// <summary>
        /// Both paths end in _PC.
        /// </summary>
        public const string TOPIC_BETO_PHYSICAL_DEVICE_FOUND = "/beto/1.0/physical_device/scan/physical_device_found_PC";
        public const string TOPIC_BETO_PHYSICAL_DEVICE_LEAVE = "/beto/1.0/physical_device/scan/physical_device_lost_PC";
        public const string TOPIC_BETO_PUBLISH_PHYSICAL_DEVICE_ALL = "/beto/1.0/physical_device/publish/physical_device_all";

        public const string TOPIC_BETO_LOCAL_PHYSICAL_DEVICE_INFO = "/beto/1.0/physical_device/scan/local_device_info";
        public const string TOPIC_BETO_REMOTE_PHYSICAL_DEVICE_INFO = "/beto/1.0/physical_device/scan/remote_device_info";

        public const string TOPIC_BETO_PHYSICAL_DEVICE_PROP_CHANGED = "/beto/1.0/physical_device/prop_changed";

        public const string TOPIC_BETO_REGISTER_APP = "/beto/1.0/app/register";
        public const string TOPIC_BETO_UNREGISTER_APP = "/beto/1.0/app/unregister";
        public const string TOPIC_BETO_EXIT_APP = "/beto/1.0/app/exit";

        public const string TOPIC_BETO_REGISTER_FUNCTION_DEVICE = "/beto/1.0/function_device/streaming/register";
        public const string TOPIC_BETO_UNREGISTER_FUNCTION_DEVICE = "/beto/1.0/function_device/streaming/unregister";

        public const string TOPIC_BETO_REQUEST_PHYSICAL_DEVICE_ALL = "/beto/1.0/physical_device/request/physical_device_all";

        public const string TOPIC_BETO_FUNCTION_DEVICE_PROP_CHANGED = "/beto/1.0/function_device/prop_changed";

        public const string TOPIC_BETO_FUNDEV_STATUS = "/beto/1.0/function_device/status/announce";
        public const string TOPIC_BETO_FUNDEV_STATUS_CHANGE = "/beto/1.0/function_device/status_change/announce";
        public const string TOPIC_BETO_FUNDEV_AVAILABLE_SURROUND = "/beto/1.0/function_device/streaming/available_surround";

        public const string TOPIC_BETO_FUNDEV_FUNCTION_SCAN_REQUEST_INFO = "/beto/1.0/function_device/scan/request_info";

        /// <summary>
        /// The reply path puts res before init_task, not at the end as TOPIC_BETO_RES does.
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_INIT_TASK = "/beto/1.0/function_device/streaming/init_task";
        public const string TOPIC_BETO_FUNDEV_INIT_TASK_RES = "/beto/1.0/function_device/streaming/res/init_task";
        public const string TOPIC_BETO_FUNDEV_TASK_READY = "/beto/1.0/function_device/streaming/task_ready";
        public const string TOPIC_BETO_FUNDEV_START = "/beto/1.0/function_device/streaming/start";
        public const string TOPIC_BETO_FUNDEV_STOP = "/beto/1.0/function_device/streaming/stop";
        public const string TOPIC_BETO_FUNDEV_UNINIT_TASK = "/beto/1.0/function_device/streaming/uninit_task";

        /// <summary>
        /// MainWindow.ShowToast publishes TrayToastMsg JSON here.
        /// </summary>
        public const string TOPIC_BETO_TRAY_TOAST = "/beto/1.0/tray/toast";

        public const string TOPIC_BETO_AUTOSTARTBETO = "/beto/1.0/service/auto_start";       //设置开机自动启动
        /// <summary>
        /// Carries the name of a public MainWindow method and its JSON arguments.
        /// </summary>
        public const string TOPIC_BETO_EXEC_ENTRUST = "/beto/1.0/service/exec_entrust";

        public const string TOPIC_BETO_ROOM_STATUS = "/beto/1.0/physical_device/room_status";
    }
}
