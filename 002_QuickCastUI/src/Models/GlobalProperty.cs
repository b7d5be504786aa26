/*
 * Holds application-wide values in static properties and tracks the locally connected device
 * through a lazily created single instance. Setting LocalDevice first saves the outgoing device's
 * room name, so IsDeviceNameChange can compare the new device's name with the previous one,
 * ignoring case.
 */
namespace QuickCastUI.Models
{
    /// <summary>
    /// 全局属性配置
    /// </summary>
    public class GlobalProperty
    {
        /// <summary>
        /// 是否退出程序
        /// </summary>
        public static bool ExitApp { get; set; } = false;

        /// <summary>
        /// 定义静态GlobalProperty来实现单例模式
        /// </summary>
        private static GlobalProperty mInstance = null;

        public static GlobalProperty Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new GlobalProperty();
                }
                    
                return mInstance;
            }
        }

        /// <summary>
        /// 进程ID
        /// </summary>
        public static long ProcessId { get; set; } = -1;

        /// <summary>
        /// 进程名称
        /// </summary>
        public static string ProcessName { get; set; }  = string.Empty;




        /// <summary>
        /// Both fields are static, so every GlobalProperty object, not only Instance, reads and
        /// writes the same device state.
        /// </summary>
        private static string LastDeviceName = "";
        private static ZenleZo.Model.BeToPhysicalDevice localDevice = null;

     

        /// <summary>
        /// 本地连接设备
        /// </summary>
        public ZenleZo.Model.BeToPhysicalDevice LocalDevice
        {
            get
            {
                return localDevice;
            }
            set
            {
                // Example: the old device has room_name "Lab" and the new one "lab";
                // LastDeviceName becomes "Lab", and IsDeviceNameChange then returns false because
                // the comparison ignores case.
                LastDeviceName = localDevice == null ? "" : localDevice.room_name;
                localDevice = value;
            }
        }

        /// <summary>
        /// 设备名称是否变更
        /// </summary>
        public bool IsDeviceNameChange
        {

            get
            {
                return !(string.Compare(localDevice?.room_name, LastDeviceName, true) == 0);
            }
        }

        public GlobalProperty()
        {

        }





    }
}
