using BeToService.Def;
using BeToService.Model;
using BeToService.Mqtt;
using BeToService.WinAPI;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Resources;
using static BeToScreen.ScrSdkWrapper;
using static BeToService.Def.Definition;

namespace BeToScreen
{
    public partial class MainWindow
    {
        #region Toast调用
        /// <summary>
        /// duration is in the units the toast uses, 6 by default.
        /// </summary>
        public void ShowToast(ToastType type, string content, int duration = 6)
        {
        }
        #endregion
        #region 任务流程

        /// <summary>
        /// 开始屏幕推送
        /// </summary>
        public void StartTask(TaskInfo task)
        {
        }

        /// <summary>
        /// 结束屏幕推送
        /// </summary>
        /// <param name="uninit">是否已经uninit了，它会调用uninittask</param>
        public void StopTask(TaskInfo task, bool uninit = true)
        {
        }

        public void UninitTask(TaskInfo task)
        {
        }

        /// <summary>
        /// Returns null when no task was created, so callers must check.
        /// </summary>
        public TaskInfo InitTask(string taskId, FunctionDeviceInitTaskMsg msg)
        {
            return null;
        }

        public TaskInfo InitCast(string taskId, string ip, int port, int taskType, int audio, int mute, int volume, int offControl, String devName)
        {
            return null;
        }

        /// <summary>
        /// 新生成一份 task，准备工作。
        /// HWND是初始化时设置的窗口句柄，如：如果是其他屏，指定传入屏的窗口就可以
        /// </summary>
        /// <param name="ip">接收方IP</param>
        /// <param name="port">发送方端口</param>
        public TaskInfo InitRemote(string taskId, string ip, int port, int taskType, int withFrame, int isVisible, string caption)
        {
            return null;
        }

        /// <summary>
        /// actionId is the native long task id, unlike the string ids used on the bus.
        /// </summary>
        public TaskInfo getTaskByActionId(long actionId)
        {
            return null;
        }
        #endregion

        #region 事件回调
        /// <summary>
        /// Event Callback
        /// </summary>
        public int EventCallback(int msgID, IntPtr msgData, int msgLeng)
        {
            return 0;
        }
        #endregion

        #region mul full screen
        public static string CurrentLangure
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// 获取语言文件的 ResourceManager 对象
        /// </summary>
        public static ResourceManager GetResourceMgr()
        {
            return null;
        }

        /// <summary>
        /// 获取指定语言文件中指定名称 ID 的字符串，如果指定语言文件不存在，则从默认语言文件获取
        /// </summary>
        public static String GetString(string strID)
        {
            return null;
        }

        /// <summary>
        /// 从界面存储的语言参数重新加载字符串资源文件
        /// </summary>
        public static bool ReloadLanguage()
        {
            return true;
        }

        #endregion
    } // class end
}
