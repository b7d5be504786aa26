/*
 * Bridges this window to ScreenHelper and to the bus. Task commands become ScreenHelper calls,
 * toasts go out as JSON on the tray topic, and SDK events pass through EventCallback, which first
 * puts a remote-control task's window into the receiver preview. InitTask chooses between a
 * remote-control task and a cast task from the numeric task type in the message props. Localized
 * strings come from a ResourceManager for the configured language, cached in the shared static
 * resMgr. The CurrentLangure setter leaves that cache alone, so ReloadLanguage must be called
 * afterwards for lookups to use the new language.
 */
using BeToService.Def;
using BeToService.Model;
using BeToService.Mqtt;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using ZenleZoScreen;
using ZenleZoScreen.Wnd;
using static BeToScreen.ScrSdkWrapper;
using static BeToService.Def.Definition;
using static ZenleZo.Tools.Models.NonDefinition;
using TaskInfo = ZenleZoScreen.Models.TaskInfo;

namespace BeToScreen
{
    public partial class MainWindow
    {
        #region Toast调用
        /// <summary>
        /// Publishes a toast for another process to show, stamped with Unix milliseconds, this
        /// process's ClientId and the sub-product caption; duration defaults to 6.
        /// </summary>
        public void ShowToast(ToastType type, string content, int duration = 6)
        {
            var msg = new TrayToastMsg
            {
                timeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                from = ClientId,
                type = type,
                caption = Program.SUB_PRODUCT,
                content = content,
                duration = duration
            };
            MqttDev.Publish(Topics.TOPIC_BETO_TRAY_TOAST, msg.ToJson());
        }
        #endregion
        #region 任务流程

        /// <summary>
        /// 开始屏幕推送
        /// </summary>
        public void StartTask(TaskInfo task)
        {
            ScreenHelper.Instance.StartTask(task);
        }

        /// <summary>
        /// 结束屏幕推送
        /// </summary>
        /// <param name="uninit">是否已经uninit了，它会调用uninittask</param>
        public void StopTask(TaskInfo task, bool uninit = true)
        {
            ScreenHelper.Instance.StopTask(task, uninit);
        }

        public void UninitTask(TaskInfo task)
        {
            ScreenHelper.Instance.UninitTask(task);
        }

        /// <summary>
        /// Task type 4 or more makes a remote-control task and 0 to 3 a cast task. A negative type
        /// returns null, which OnCommand reports as operation_failed. Example: type 5 goes to
        /// InitRemote with the window style, visibility and caption props.
        /// </summary>
        public TaskInfo InitTask(string taskId, FunctionDeviceInitTaskMsg msg)
        {
            var props = msg.props;
            int type = Convert.ToInt32(props[Constant.PROP_TASK_TYPE]);
            // The as cast yields null rather than throwing when the stored value is not a string.
            string ip = props[Constant.PROP_REMOTE_IP] as string;
            int port = Convert.ToInt32(props[Constant.PROP_REMOTE_PORT]);
            if (type >= 4)
            {
                return InitRemote(taskId, ip, port, type,
                    Convert.ToInt32(props[Constant.PROP_WINDOW_STYLE]),
                    Convert.ToInt32(props[Constant.PROP_IS_VISIBLE]),
                    props[Constant.PROP_CAPTION] as string);
            }
            else if (type >= 0)
            {
                return InitCast(taskId, ip, port, type,
                    Convert.ToInt32(props[Constant.PROP_AUDIO_TYPE]),
                    Convert.ToInt32(props[Constant.PROP_MUTE]),
                    Convert.ToInt32(props[Constant.PROP_VOLUME]),
                    Convert.ToInt32(props[Constant.PROP_CTRL_BACK]),
                    props[Constant.PROP_DEVICE_NAME] as string);
            }
            return null;
        }

        public TaskInfo InitCast(string taskId, string ip, int port, int taskType, int audio, int mute, int volume, int offControl, String devName)
        {
            return ScreenHelper.Instance.InitCast(taskId, ip, port, taskType, audio, mute, volume, offControl, devName);
        }

        /// <summary>
        /// 新生成一份 task，准备工作。
        /// HWND是初始化时设置的窗口句柄，如：如果是其他屏，指定传入屏的窗口就可以
        /// </summary>
        /// <param name="ip">接收方IP</param>
        /// <param name="port">发送方端口</param>
        public TaskInfo InitRemote(string taskId, string ip, int port, int taskType, int withFrame, int isVisible, string caption)
        {
            return ScreenHelper.Instance.InitRemote(taskId, ip, port, taskType, withFrame, isVisible, caption);
        }

        /// <summary>
        /// Maps the SDK's numeric task id back to a task by actionId; gives null when nothing
        /// matches, and the first match in enumeration order if several do.
        /// </summary>
        public TaskInfo getTaskByActionId(long actionId)
        {
            return allTask2Action.Values.FirstOrDefault(o => o.actionId == actionId);
        }
        #endregion

        #region 事件回调
        /// <summary>
        /// Event Callback
        /// </summary>
        public int EventCallback(int msgID, IntPtr msgData, int msgLeng)
        {
            // The SDK names the window of a remote-control task when the task is ready; it is shown
            // in the receiver preview.
            if (msgID == (int)ScreenMsgType.SCREEN_TASK_INIT)
            {
                // Copies the native notification struct out of msgData; only this message type is
                // read here.
                StMsgNotify msg = Marshal.PtrToStructure<StMsgNotify>(msgData);
                // The preview is shown later on the dispatcher thread, so the value below is
                // returned without waiting for it.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // hWnd is widened from the struct's 32-bit int to a handle.
                    if (getTaskByActionId(msg.taskId)?.taskType == TASKTYPE.TASK_REMOTE_CONTROL) ReceiverPreviewWnd.Instance.ShowWnd((IntPtr)msg.hWnd);
                }));
            }
            // Every message, SCREEN_TASK_INIT included, still reaches ScreenHelper, and its result
            // is what the caller gets back.
            return ScreenHelper.Instance.EventCallback(msgID, msgData, msgLeng);
        }
        #endregion

        #region mul full screen
        /// <summary>
        /// Language name stored in the settings file, with DEFAULTLANGUARE used when the stored
        /// value is null; the setter saves the config at once.
        /// </summary>
        public static string CurrentLangure
        {
            get
            {
                return Setting.getInstance().GetStringFromConfigFile(Constant.CURRENTLANGUAGE) ?? Constant.DEFAULTLANGUARE;
            }
            set
            {
                Setting.getInstance().SetValue(Constant.CURRENTLANGUAGE, value);
                Setting.getInstance().SaveConfig();
            }
        }

        /// <summary>
        /// 获取语言文件的 ResourceManager 对象
        /// </summary>
        public static ResourceManager GetResourceMgr()
        {
            // The base name is built from the language, e.g. BeToScreen.Lang.en-US;
            // ResourceManager only looks for the resources when a string is first requested.
            return new ResourceManager($"BeToScreen.Lang.{CurrentLangure}", typeof(MainWindow).Assembly);
        }

        /// <summary>
        /// 获取指定语言文件中指定名称 ID 的字符串，如果指定语言文件不存在，则从默认语言文件获取
        /// </summary>
        public static String GetString(string strID)
        {
            try
            {
                // Builds and caches resMgr on first use; a missing language resource set throws
                // here, at GetString, not when the manager is made.
                return (resMgr ?? (resMgr = GetResourceMgr())).GetString(strID);
            }
            catch (MissingManifestResourceException)
            {
                // The default-language manager is built for each such call and is not stored in
                // resMgr. A name missing from an existing set returns null instead of falling
                // back.
                return new ResourceManager($"BeToScreen.Lang.{Constant.DEFAULTLANGUARE}", typeof(MainWindow).Assembly).GetString(strID);
            }
        }

        /// <summary>
        /// 从界面存储的语言参数重新加载字符串资源文件
        /// </summary>
        public static bool ReloadLanguage()
        {
            // Replaces the cache so the next GetString uses the language now in CurrentLangure;
            // always returns true.
            resMgr = GetResourceMgr();
            return true;
        }

        #endregion
    } // class end
}
