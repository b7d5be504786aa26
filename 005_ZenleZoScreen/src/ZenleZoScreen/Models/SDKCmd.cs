#pragma warning disable CS1591

using System.Collections.Generic;
using System.Windows;
using static ZenleZo.Tools.Models.Definition;

namespace ZenleZoScreen.Models
{
    /// <summary>
    /// Base shape for every device command, with a command number and version fields.
    /// </summary>
    public class SDKCmdBase
    {
        public int cmd { get; set; }
        public int versionCode { get; set; }
        public string versionName { get; set; }
    }
    /// <summary>
    /// 错误消息
    /// </summary>
    public class SDKCmdError : SDKCmdBase
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public int code { get; set; }
        /// <summary>
        /// 任务id
        /// </summary>
        public string taskId { get; set; }
    }

    /// <summary>
    /// 投屏模式
    /// </summary>
    public class SDKCmdCastMode : SDKCmdBase
    {
        /// <summary>
        /// 投屏模式
        /// </summary>
        public int mode { get; set; }
        public string taskId { get; set; }
    }

    /// <summary>
    /// Carries its own cmd field, because it does not derive from SDKCmdBase.
    /// </summary>
    public class SDKCmdDeviceList
    {
        public int activeState { get; set; }
        public int currentMode { get; set; }
        public string deviceName { get; set; }
        public int isAndroid { get; set; }
        /// <summary>
        /// The list holds one entry per projection that is currently reported for the device.
        /// </summary>
        public List<SRDProjectionStatus> statusList { get; set; }

        public int cmd { get; set; }
    }

    /// <summary>
    /// Describes a single projection: its size, encoding, frame rate, source device and task.
    /// </summary>
    public class SRDProjectionStatus
    {
        public int fullScreen { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int encodeType { get; set; }            
        public string deviceName { get; set; }
        public int deviceType { get; set; }
        public string taskId { get; set; }
        public string ip { get; set; }
        public int fps { get; set; }
    }


    /// <summary>
    /// 设备投屏状态获取
    /// </summary>
    public class SDKCmdCastState : SDKCmdBase
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public int deviceType { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName { get; set; }
        /// <summary>
        /// 设备型号
        /// </summary>
        public string deviceModel { get; set; }
        /// <summary>
        /// 设备Mac
        /// </summary>
        public string deviceMac { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// 端口号
        /// </summary>
        public string port { get; set; }
        /// <summary>
        /// IP of the softAp, or null if there is no softAp
        /// </summary>
        public string apIp { get; set; }
        /// <summary>
        /// 接收器WiFi热点
        /// </summary>
        public string hotspot { get; set; }
        /// <summary>
        /// state of the hotspot
        /// </summary>
        public int activeState { get; set; }
        /// <summary>
        /// 是否支持操作
        /// </summary>
        public bool isSupportControl { get; set; }
        /// <summary>
        /// 是否支持安卓窗口投影
        /// </summary>
        public bool isSupportWindowMode { get; set; }
    }

}
