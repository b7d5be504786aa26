/*
 * Shared names for the bus protocol and settings. Constant holds config keys, command names and
 * the property keys of task messages, Cmd holds a scan command, and Definition holds stream
 * property keys, enums for device, network, data, audio, video, stream and session values, and
 * toast kinds. Most enums start with unknown and end with an end member after their last value.
 * The enum numbers follow member order, so inserting or reordering members changes every later
 * value.
 */
using log4net;
using System;
namespace BeToService.Def
{
    public class Constant
    {
        /// <summary>
        /// MainWindow uses this setting as the fallback when BETO_SERVICE_MQTT_PORT is absent.
        /// </summary>
        public const String BETO_CFG_LOCAL_MQTT_PORT = "local_mqtt_port";

        public const String BETO_SERVICE_MQTT_PORT = "ServiceMqttPort";
        public const String BETO_ROOM_NAME = "RoomName";
        public const String BETO_FUNCTION_DEVICE = "FuncDev";

        public const String STATUS = "status";
        public const String ENABLE = "enable";
        public const String DISABLE = "disable";
        public const String BETO_AUTO_JOIN_NEAREST = "AutoJoinNearestRoom";
        public const String BETO_ENABLE_ALL_MUTE = "EnableAllMute";
        public const String BETO_ALL_MUTE_OPTION = "AllMuteOption";

        public const String BETO_AUTO_START = "AutoStart";
        public const String BETO_FIRST_LUNCH_TIME = "FirstLunchTime";

        /// <summary>
        /// Settings key for the UI language. DEFAULTLANGUARE is the culture name used when that
        /// setting is null or its resources are missing.
        /// </summary>
        public const String CURRENTLANGUAGE = "CurrentLanguage";
        public const String DEFAULTLANGUARE = "en-US";

        public const String TO_ALL = "to_all";

        public const String DEVICE_NAME_PLACE_HOLDER = "￥";

        public const String BETO_NOT_FIRST_LAUNCH = "NotFirstLaunch";
        public const String BETO_IS_GUIDE_FINISHED = "GuideFinished";
        #region MQTT
        /// <summary>
        /// Command names that MainWindow.OnCommand compares with the topic, followed by the
        /// property keys of a task message's props.
        /// </summary>
        public const String PROP_CMD = "cmd";
        public const String CMD_CLIENT_CONNECTED = "client_connected";
        public const String CMD_CLIENT_DISCONNECTED = "client_disconnected";
        public const String CMD_CLIENT_LOST = "client_lost";
        public const String CMD_INIT_TASK = "init_task";
        public const String CMD_UNINIT_TASK = "uninit_task";
        public const String CMD_STOP = "stop";
        public const String CMD_START = "start";
        public const String CMD_ACCEPT = "accept";
        public const String CMD_REJECT = "reject";
        public const String PROP_TASK_ID = "task_id";
        public const String PROP_FROM_ID = "from_id";
        public const String PROP_DATA = "data";
        public const String PROP_REMOTE_IP = "remote_ip";
        public const String PROP_REMOTE_PORT = "remote_port";
        public const String PROP_LOCAL_IP = "local_ip";
        public const String PROP_LOCAL_PORT = "local_port";
        public const String PROP_REMOTE_ENDPOINT = "remote_endpoint";
        public const String PROP_HWID = "hwid";
        public const String PROP_SESSION_KEY = "session_key";
        public const String PROP_MATCHED_STREAM = "matched_stream";
        /// <summary>
        /// In MainWindow.InitTask, task_type 0 to 3 makes a cast task and 4 or more a
        /// remote-control task.
        /// </summary>
        public const String PROP_TASK_TYPE = "task_type";
        /// <summary>
        /// Cast-only props, each read with Convert.ToInt32: audio type, mute, volume and control
        /// back; device_name is read as a string.
        /// </summary>
        public const String PROP_AUDIO_TYPE = "audio_type";
        public const String PROP_MUTE = "mute";
        public const String PROP_VOLUME = "volume";
        public const String PROP_CTRL_BACK = "control_back";

        public const String PROP_DEVICE_NAME = "device_name";

        //添加窗口类型
        public const String PROP_WINDOW_STYLE = "window_style";
        /// <summary>
        /// Remote-control props: window_style and is_visible are read as ints, caption as a string.
        /// </summary>
        public const String PROP_IS_VISIBLE = "is_visible";
        public const String PROP_CAPTION = "caption";

        public const String PROP_DESC = "description";
        #endregion

    }
    public class Cmd
    {
        public const String CMD_SCAN_DEVICE = "scan_device";
    }
    public class Definition
    {
        /// <summary>
        /// Keys of a stream's data_properties and network_requirement.
        /// </summary>
        public const String KEY_DATA_TYPE = "Type";
        /// <summary>
        /// Like KEY_DATA_TYPE, these are the exact spellings, spaces included, used as keys in a
        /// stream's property maps.
        /// </summary>
        public const String KEY_DATA_CONTENT_TYPE = "ContentType";
        public const String KEY_DATA_PIN = "Pin";
        public const String KEY_TRANSMIT_PROTOCOL = "Transport Protocols";
        public const String KEY_E2E_PROTOCOL = "E2E Protocol";
        public const String KEY_E2E_PORT = "E2E Port";
        public const String KEY_AVAILABLE_IP = "Available IP";
        public const String KEY_BANDWIDTH_PRIORITY = "Bandwidth Priority";
        public const String KEY_TRANSMIT_SOLUTION = "Transmit Solution";
        /// <summary>
        /// Lower-case, underscored variant of the transmit-solution key.
        /// </summary>
        public const String KEY_TRANSMIT_SOLUTION_OLD = "transmit_solution";

        /// <summary>
        /// NONE is 0, and end follows PC at 4.
        /// </summary>
        public enum BETO_PHYSICAL_DEVICE_TYPE
        {
            NONE,
            IWB,
            MC,
            PC,
            end,
        }

        public enum BETO_PHYSICAL_DEVICE_OS
        {
            unknown,
            windows,
            macos,
            linux,
            android,
            ios,
            harmony_os,
            end,
        }

        /// <summary>
        /// Ways a device can be found; none is 0 and end is 10.
        /// </summary>
        public enum BETO_SCAN_METHOD
        {
            none,
            bluetooth_classic,
            ble,
            wifi_direct,
            mqtt,
            mdns_dns_sd,
            multicast,
            broadcast,
            center_svr,
            socket,
            end,
        }

        public enum BETO_BUS_TYPE
        {
            unknown,
            control_bus,
            data_bus,
            end,
        }

        /// <summary>
        /// Numbered in member order from unknown = 0 to end = 6.
        /// </summary>
        public enum BETO_NETOWRK_REQUIREMENT
        {
            unknown,
            bandwidth_min,
            protocal,
            role,
            ctrl_port,
            data_port,
            end,
        }

        public enum BETO_NETOWRK_ROLE
        {
            unknown,
            client,
            server,
        }

        public enum BETO_NETOWRK_PROTOCAL
        {
            unknown,
            tcp,
            udp,
        }

        public enum BETO_FUNCTION_DEVICE_TYPE
        {
            unknown,
            all,
            speaker,
            mic,
            camera,
            mouse,
            screencast,
            remote_ctrl,
            storage,
            end,
        }

        /// <summary>
        /// Aliases share values: output and outbound are -1, input and inbound are 1, and inplace
        /// equals unknown at 0. end follows inbound, so it is 2.
        /// </summary>
        public enum BETO_DATA_DIRECTION
        {
            unknown,
            output = -1,
            inplace = unknown,
            input = 1,
            outbound = output,
            inbound = input,
            end,
        }

        public enum BETO_DATA_SUBSCRIPTION_TYPE
        {
            unknown,
            auto,
            end,
        }

        public enum BETO_DATA_CONTAINER
        {
            unknown,
            sml_remote_ctrl,
            end,
        }

        public enum BETO_DATA_IPC_MODE
        {
            unknown,
            none,
            socket,
            share_memory,
            named_pipe,
            http,
            https,
            ftp,
            end,
        }

        public enum BETO_DATA_CATEGORY
        {
            unknown,
            audio,
            video,
            file,
            url,
            hid,
            end,
        }

        public enum BETO_DATA_PROP
        {
            unknown,
            direction,
            container,
            buffer_size,
            ipc_mode,
            end,
        }

        public enum BETO_AUDIO_FRAME_FORMAT
        {
            unknown,
            pcm,
            mp3,
            aac,
            ac3,
            mpeg,
            opus,
            end,
        }

        /// <summary>
        /// customized starts a numbered range at 100, so beto_pcm_mux_v1 is 101 and end is 102;
        /// pcm_stream stays at 1.
        /// </summary>
        public enum BETO_AUDIO_CONTAINER
        {
            unknown,
            pcm_stream,
            customized = 100,
            beto_pcm_mux_v1,
            end,
        }

        public enum BETO_AUDIO_CODEC
        {
            unknown,
            pcm,
            opus,
            end,
        }

        public enum BETO_AUDIO_PROP
        {
            unknown,
            codec,
            bits,
            sample_rate,
            frame_format,
            channels,
            end,
        }

        public enum BETO_VIDEO_FRAME_FORMAT
        {
            unknown,
            mjpg,
            h264,
            h264_es,
            hevc,
            hevc_es,
            rgb24,
            bgr24,
            nv12,
            nv21,
            yuy2,
            yv12,
            end,
        }

        /// <summary>
        /// The plain containers run from 1 to 7, then customized jumps to 100, making
        /// beto_mjpg_mux_v1 101 and end 102.
        /// </summary>
        public enum BETO_VIDEO_CONTAINER
        {
            unknown,
            h264,
            h264_elementary_stream,
            hevc,
            hevc_elementary_stream,
            jpg_stream,
            yuv_stream,
            rgb_stream,
            customized = 100,
            beto_mjpg_mux_v1,
            end,
        }

        public enum BETO_VIDEO_PROP
        {
            unknown,
            codec,
            width,
            height,
            frame_format,
            inner_frame_interval,
            fps,
            end,
        }

        public enum BETO_VIDEO_CODEC
        {
            unknown,
            h264,
            mjpg,
            end,
        }

        /// <summary>
        /// Status of a matched stream, numbered from unknown = 0 to end = 5.
        /// </summary>
        public enum MATCHED_STREAM_STATUS
        {
            unknown,
            not_accept,
            running,
            pause,
            stop,
            end,
        }

        /// <summary>
        /// Numbered in the listed order, idle = 1 through disconnected = 8.
        /// </summary>
        public enum BETO_SESSION_STATE
        {
            unknown,
            idle,
            preparing,
            prepared,
            connecting,
            connected,
            streaming,
            disconnecting,
            disconnected,
            end,
        }

        /// <summary>
        /// NoType is 0 and the rest run 1 to 5; MainWindow casts ScreenHelper's integer toast type
        /// straight to this enum.
        /// </summary>
        public enum ToastType
        {
            NoType = 0,
            Info,
            Warning,
            Error,
            Ok,
            Waiting
        }
    }
}
