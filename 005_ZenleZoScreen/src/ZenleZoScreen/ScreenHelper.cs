/*
 * Drives the native screen library for screen-casting and remote-control sessions through one
 * shared native instance. Init creates that instance and registers EventCallback. SocketInit and
 * StartTask(TaskInitMsg) then create a native task and store it in allTask2Action, keyed by a
 * string built from both device ids and a type code. The native Start runs only after the library
 * reports the task initialised. EventCallback copies each notification and posts its handling to
 * the WPF dispatcher, where tasks are looked up by native id and started, stopped or released.
 * Outcomes reach the UI only through the public events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using static ZenleZo.Tools.Models.Definition;
using static ZenleZo.Tools.Models.NonDefinition;
using ZenleZo.Tools.Utils;
using ZenleZoScreen.Models;
using ZenleZoScreen.Utils;
using ZenleZoScreen.Wnd;

namespace ZenleZoScreen
{
    public class ScreenHelper
    {
        public const string APP_EXE_NAME = "BeToCameraReceiver";
        public const string COMPANY = "Evritra";
        public const string PRODUCT = "BeTo";
        public const string SUB_PRODUCT = "BeTo Camera Receiver";
        public const string EXE_GUID = "3C174166-FBDF-4BAC-9B5F-92FBEB29DA49";
        /// <summary>
        /// Kept in a field so the delegate marshalled to the library stays reachable and is not
        /// collected while native code can still call it.
        /// </summary>
        public ScrSdkWrapper.EVENT_CALLBACK evtCallback;

        private static ScreenHelper mInstance;
        /// <summary>
        /// Created lazily on first access. The constructor is also public, so other instances can
        /// exist, each with its own task table.
        /// </summary>
        public static ScreenHelper Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new ScreenHelper();
                return mInstance;
            }
        }


        public event EventHandler<TaskChanged> TaskStarted;
        public event EventHandler<TaskChanged> TaskStoped;
        public event EventHandler<TaskChanged> TaskErrored;
        public event EventHandler<TaskMsgLog> TaskMsgLogs;
        public event EventHandler<string> TaskSRDeviceListEvent;
        public event EventHandler<TaskInfo> TaskScreenTaskInitEvent;

        /// <summary>
        /// 提供给外部，表示本机的deviceId
        /// </summary>
        public string deviceId = string.Empty;
        /// <summary>
        /// Keys come from GetTaskId, and each value carries actionId, the native task id the
        /// library reports in callbacks. Entries are added when a task is initialised, not when it
        /// starts, and UninitTask removes them.
        /// </summary>
        public Dictionary<string, TaskInfo> allTask2Action { get; set; } = new Dictionary<string, TaskInfo>();

        /// <summary>
        /// Zero until Init succeeds; every native call passes it.
        /// </summary>
        private nint ScrSdkInstance = IntPtr.Zero;
        private DispatcherTimer tmWatchDog = new DispatcherTimer();

        private bool isInit = false;

        // 两个P2P可以将fps设为60，两个以上需要防止网卡被占太满引起画质模糊，将fps设为22
        private int lastFps = 0;

        /// <summary>
        /// Logging is set up first. The callback delegate is created only once, so an Init after
        /// UnInit registers the same delegate.
        /// </summary>
        public ScreenHelper()
        {
            LogHelper.Init(COMPANY, PRODUCT, SUB_PRODUCT);
            LogHelper.Info("程序启动");
            evtCallback = new ScrSdkWrapper.EVENT_CALLBACK(EventCallback);

        }
        public void Init(string deviceId)
        {
            try
            {
                // Returning here skips the window hookups below, so a second call does nothing. If
                // a native call throws, isInit stays false and the message is shown, but the
                // hookups still run.
                if (isInit) return;
                this.deviceId = deviceId.Trim();
                ScrSdkInstance = ScrSdkWrapper.CreateInstance();
                ScrSdkWrapper.SetEventCallBack(ScrSdkInstance, evtCallback);
                isInit = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            try
            {
                // Closing the countdown window stops every task, while closing the preview
                // indicator stops only the task it passes.
                ScreenCountdown.Instance.CloseScreenCast += Instance_CloseScreenCast;

                PreviewWnd.Init();
                PreviewWnd.Instance.indicator.EnableDragWindow = true;
                PreviewWnd.Instance.indicator.CloseScreenCast += Indicator_CloseScreenCast;
            }
            catch (Exception)
            {
            }
        }

        public void UnInit()
        {
            // Stops and releases every task. After this, Init creates a new native instance and
            // registers the callback again.
            if (isInit)
            {
                StopAllTask();
            }
            isInit = false;
        }

        public bool IsInit()
        {
            return isInit;
        }

        /// <summary>
        /// Socket连接建立后，初始化任务.
        /// </summary>
        /// <returns></returns>
        public int SocketInit(TaskInitMsg msg)
        {
            // Return codes: -1 unsupported type, 2 a remote-control task already exists, 3 native
            // init failed, 0 success. Clone and extend both use code 6, so deviceId A with remote
            // B gives the key A_B_6 for either.
            if (msg.type != TASKTYPE.TASK_SCREEN_CAST_EXTEND && msg.type != TASKTYPE.TASK_SCREEN_CAST_CLONE && msg.type != TASKTYPE.TASK_REMOTE_CONTROL) return -1;
            int type = msg.type == TASKTYPE.TASK_REMOTE_CONTROL ? 7 : 6;
            string taskId = GetTaskId(msg.remoteDeviceId, type);

            // 远程遥控数量受限制
            int objectCount = CheckHasTask();
            if (objectCount > 0) return 2;

            // Stored like StartTask's, so SCREEN_TASK_INIT_SERVER finds it by actionId.
            TaskInfo newTask = InitTask(taskId, msg);
            // Only the native task is created here; Start follows when the library reports
            // SCREEN_TASK_INIT. There is no duplicate check, so an entry under the same key is
            // replaced.
            if (newTask != null)
            {
                newTask.remoteDeviceId = msg.remoteDeviceId;
                newTask.remoteDeviceName = msg.remoteDeviceName;
                allTask2Action[newTask.taskId] = newTask;
                return 0;
            }
            return 3;
        }

        /// <summary>
        /// 在主页面上点击按钮开始任务
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public int StartTask(TaskInitMsg msg)
        {
            if (msg.type != TASKTYPE.TASK_SCREEN_CAST_EXTEND && msg.type != TASKTYPE.TASK_SCREEN_CAST_CLONE && msg.type != TASKTYPE.TASK_REMOTE_CONTROL) return -1;
            int type = msg.type == TASKTYPE.TASK_REMOTE_CONTROL ? 7 : 6;
            string taskId = GetTaskId(msg.remoteDeviceId, type);
            // Returns 1 when a task with this key is already stored, whether or not it is running.
            if (allTask2Action.ContainsKey(taskId)) return 1;

            // 远程遥控数量受限制
            int objectCount = CheckHasTask();
            if (objectCount > 0) return 2;

            TaskInfo newTask = InitTask(taskId, msg);
            if (newTask != null)
            {
                newTask.remoteDeviceId = msg.remoteDeviceId;
                newTask.remoteDeviceName = msg.remoteDeviceName;
                allTask2Action[newTask.taskId] = newTask;

                // The preview window is given the task only for extended casts, the same type for
                // which StartTask(TaskInfo) shows it.
                if (newTask.taskType == TASKTYPE.TASK_SCREEN_CAST_EXTEND)
                {
                    PreviewWnd.Instance.SetTaskInfo(newTask);
                }
                return 0;
            }
            return 3;
        }

        public bool StopTask(TASKTYPE type, string remoteDeviceId)
        {
            if (type != TASKTYPE.TASK_SCREEN_CAST_EXTEND && type != TASKTYPE.TASK_SCREEN_CAST_CLONE && type != TASKTYPE.TASK_REMOTE_CONTROL) return false;
            int taskType = type == TASKTYPE.TASK_REMOTE_CONTROL ? 7 : 6;
            string taskId = GetTaskId(remoteDeviceId, taskType);
            // The key is rebuilt the same way as when the task was stored, so type must map to the
            // same code 6 or 7.
            if (allTask2Action.ContainsKey(taskId))
            {
                StopTask(allTask2Action[taskId]);
                return true;

            }
            return false;

        }

        /// <summary>
        /// 接收C++库发出的信号，比如投屏成功、停止投屏等等
        /// </summary>
        /// <param name="msgID"></param>
        /// <param name="msgData"></param>
        /// <param name="msgLeng"></param>
        /// <returns></returns>
        public int EventCallback(int msgID, IntPtr msgData, int msgLeng)
        {
            // msg is a value copy, so the queued handler keeps its own data after this callback
            // returns.
            ScrSdkWrapper.StMsgNotify msg = System.Runtime.InteropServices.Marshal.PtrToStructure<ScrSdkWrapper.StMsgNotify>(msgData);
            // For the fps message msgData is an ANSI JSON string rather than the StMsgNotify
            // struct; it is read here, while the library's buffer is still valid.
            string jsonData = msgID == (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_FPS ? System.Runtime.InteropServices.Marshal.PtrToStringAnsi(msgData) : null;
            LogHelper.Debug($"收到SDK回调: {(ScrSdkWrapper.ScreenMsgType)msgID},msg.taskId={msg.taskId},msg.taskState={msg.taskState}, msg.hWnd={msg.hWnd} Thread={Thread.CurrentThread.ManagedThreadId}");
            // Handling is posted because it opens and hides windows. The callback returns 0 at
            // once without waiting, and nothing is handled when there is no current Application.
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        try
                        {
                            long actionId = msg.taskId;
                            var task = getTaskByActionId(msg.taskId);
                            // A missing task is only logged. The switch still runs, and StartTask,
                            // StopTask and UninitTask return at once on null.
                            if (task == null)
                            {
                                LogHelper.Error($"未找到{actionId}的对应任务");
                            }

                            Trace.WriteLine($"msgID {msgID}");
                            switch (msgID)
                            {
                                //Socket Error
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_SOCKET_DISCONNECT:
                                    ShowToast(ToastType.Error, "连接断开，请检查网络", 6);
                                    StopTask(task);
                                    break;
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TCP_LINKERROR:
                                    ShowToast(ToastType.Error, "连接失败，请检查大屏端的闪投屏是否启动", 6);
                                    StopTask(task);
                                    break;
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_SOCKET_DISCONNECT_UNUSUAL:
                                    ShowToast(ToastType.Error, "设备异常断开，请检查网络", 6);
                                    StopTask(task);
                                    break;
                                // States 0 and 2 run the full stop. State 1 only releases the
                                // task, with no native Stop, no window hiding and no TaskStoped
                                // event.
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_STATE:
                                    if (msg.taskState == 0)
                                    {
                                        StopTask(task);
                                    }
                                    else if (msg.taskState == 1)
                                    {
                                        UninitTask(task);
                                    }
                                    else if (msg.taskState == 2)
                                    {
                                        StopTask(task);
                                    }
                                    break;
                                // The modal dialog blocks this handler, and the task stops only
                                // when the dialog returns true.
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_DESKTOP_CLOSE:
                                    ConfirmCloseRemoteCtrl win = new ConfirmCloseRemoteCtrl();
                                    var result = win.ShowDialog();
                                    if (result.HasValue && result.Value)
                                    {
                                        StopTask(task);
                                    }
                                    break;
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_INIT:
                                    StartTask(task);
                                    break;
                                // States 0 and 1 warn that the receiver's limit of four concurrent
                                // casts or controls is reached, and name the device. States 2 and
                                // 10 need no task. Any other state shows nothing, but the task is
                                // stopped in every case.
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_INIT_ERROR:
                                    if (msg.taskState == 0 && task != null) ShowToast(ToastType.Warning, $"{GetDeviceNameByTaskId(task.taskId)}最多支持4台设备同时投屏", 6);
                                    else if (msg.taskState == 1 && task != null) ShowToast(ToastType.Warning, $"{GetDeviceNameByTaskId(task.taskId)}最多支持4台设备同时遥控", 6);
                                    else if (msg.taskState == 2) ShowToast(ToastType.Error,"解码器启动失败", 6);
                                    else if (msg.taskState == 10) ShowToast(ToastType.Warning, $"该接收端不支持远程控制", 6);
                                    StopTask(task);
                                    break;
                                // Only raises TaskScreenTaskInitEvent; no native call is made
                                // here.
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_INIT_SERVER:
                                    if (task != null) TaskScreenTaskInitEvent?.Invoke(this, task);
                                    break;
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_STATE_SERVER:
                                    // Only state 1 stops the task; other states are ignored.
                                    if (msg.taskState == 1)
                                    {
                                        StopTask(task);
                                    }
                                    break;
                                // The raw JSON is forwarded unparsed, and the matching task's fps
                                // field is reset to 0.
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_TASK_FPS:
                                    Trace.WriteLine($"jsonData {jsonData}");
                                    TaskSRDeviceListEvent?.Invoke(this, jsonData);
                                    if (task != null) allTask2Action[task.taskId].fps = 0;
                                    break;
                                case (int)ScrSdkWrapper.ScreenMsgType.SCREEN_SOCKET_CMD:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions are logged and swallowed, so a failing handler does not
                            // propagate into the dispatcher.
                            LogHelper.Debug(ex.Message);
                        }
                    }), Array.Empty<object>());
            return 0;
        }

        /// <summary>
        /// 检测是否已经开启了任务
        /// </summary>
        /// <returns></returns>
        private int CheckHasTask()
        {
            // Counts every stored remote-control entry, whether started or only initialised. One
            // such entry makes SocketInit and StartTask refuse new tasks of any type.
            List<TaskInfo> remotes = allTask2Action.Values.Where(o => o.taskType == TASKTYPE.TASK_REMOTE_CONTROL).ToList();
            int s = remotes.Count();
            if (s > 0) return 1;
            return 0;
        }

        #region Helper
        public string GetTaskId(string remoteDeviceId, int type)
        {
            // Example: deviceId "A", remote "B" and type 7 give "A_B_7".
            return $"{this.deviceId}_{remoteDeviceId}_{type}";
        }
        private void ReceiverPreviewWnd_CloseScreenCast(object sender, object e)
        {
            StopAllTask();
        }
        private void Instance_CloseScreenCast(object sender, object e)
        {
            StopAllTask();
        }
        private void Indicator_CloseScreenCast(object sender, object e)
        {
            // Event args that are not a TaskInfo are ignored.
            if (!(e is TaskInfo task)) return;
            StopTask(task);
        }
        private void CheckTaskNumToChangeFps()
        {
            // Types 0 to 3 are the cast types, as in InitTask, and only the first such entry in
            // dictionary order receives the new rate. Example: with two casts, fps 22 is sent for
            // the first. Stopping one sends 60 for the other. A third cast sends nothing, because
            // lastFps is already 22.
            List<string> t = allTask2Action.Values.ToList().FindAll(p => (int)p.taskType >= 0 && (int)p.taskType <= 3).Select(p => p.taskId).ToList();
            List<string> taskIds = allTask2Action.Where(p => p.Value.isRun).Select(p => p.Key).ToList();
            if (t.Count > 1)
            {
                string id = t[0];
                if (allTask2Action.ContainsKey(id))
                {
                    SetFps(allTask2Action[id], 22);
                }
            }
            else if (t.Count == 1)
            {
                string id = t[0];
                if (allTask2Action.ContainsKey(id))
                {
                    SetFps(allTask2Action[id], 60);
                }
            }
            else
            {
                // Resetting lets the next single cast send 60 even if 60 was the last rate sent.
                lastFps = 0;
            }

        }

        private void SetFps(TaskInfo task, int fps)
        {
            // The native call is skipped when the rate is unchanged. lastFps is updated before the
            // call, so a call that throws is not repeated by the next identical request.
            if (lastFps == fps) return;
            lastFps = fps;
            try
            {
                // Example for actionId 5 at 22 fps: {"fps":22,"taskid":5}. The text is ASCII, so
                // its Length equals the marshalled byte count.
                string senddata = $"{{\"fps\":{lastFps},\"taskid\":{task.actionId}}}";
                var res = ScrSdkWrapper.SetParam(
                                this.ScrSdkInstance,
                                senddata,
                                senddata.Length);
                Trace.WriteLine($"BeToScreen set fps to {lastFps} result:{res}");
            }
            catch (Exception)
            {
                Trace.WriteLine($"BeToScreen set fps to {lastFps} Error");
            }

        }
        #endregion

        #region 停止
        /// <summary>
        /// 停止所有任务
        /// </summary>
        public void StopAllTask(bool uninit = true)
        {
            try
            {
                LogHelper.Debug("BeTo: stop ALL task-------");
                // A copy, since StopTask removes each task from allTask2Action.
                List<TaskInfo> actionIds = allTask2Action.Values.ToList();
                foreach (var actionId in actionIds)
                {
                    StopTask(actionId, uninit);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Debug(ex.Message);
            }
            // Runs even if the loop threw partway, so no entries remain afterwards.
            allTask2Action.Clear();
        }

        #endregion

        #region 相关任务
        public void StartTask(TaskInfo task)
        {
            try
            {
                if (task == null) return;
                LogHelper.Debug($"开始任务:{task.taskId}:{task.actionId}");
                // Zero means success; on any other code the task is released, so a later start
                // for the same device is not taken for a duplicate.
                long ret = ScrSdkWrapper.Start(ScrSdkInstance, task.actionId);
                if (ret == 0)
                {
                    task.isRun = true;

                    // Extended casts show the preview window, and every cast type from 0 to 3 gets
                    // the countdown window.
                    if (task.taskType == TASKTYPE.TASK_SCREEN_CAST_EXTEND) PreviewWnd.ShowWnd();
                    //倒计时提醒
                    if ((int)task.taskType >= 0 && (int)task.taskType <= 3) ScreenCountdown.Instance.ShowWnd(task);
                    //投屏按钮改变状态回掉，成功后对应的小窗口按钮也要该状态
                    TaskStarted?.Invoke(this, new TaskChanged(task.taskType, task.remoteDeviceId, task.remoteDeviceName, task.taskId, task.actionId, TaskState.Start));
                    // Recomputes the rate from the stored cast entries, this one included.
                    CheckTaskNumToChangeFps();
                }
                else UninitTask(task);
            }
            catch (Exception)
            {
                // On an exception the task is torn down and TaskErrored is raised; a failure
                // during that teardown is ignored.
                try { StopTask(task); } catch { }
                TaskErrored?.Invoke(this, new TaskChanged(task.taskType, task.remoteDeviceId, task.remoteDeviceName, task.taskId, task.actionId, TaskState.Error));
            }
        }

        public void StopTask(TaskInfo task, bool uninit = true)
        {
            try
            {
                if (task == null) return;
                // Marked stopped first. A failing native Stop is only logged, so window cleanup
                // and release still happen.
                task.isRun = false;
                try
                {
                    long ret = ScrSdkWrapper.Stop(ScrSdkInstance, task.actionId);
                    if (ret != 0) LogHelper.Debug($"Stop {task.actionId} 失败：{ret}");
                }
                catch (Exception ex) { LogHelper.Debug($"Stop {task.actionId} 异常：{ex.Message}\r\n{ex.StackTrace}"); }


                ScreenCountdown.Instance.HideWnd(task);
                // The preview window is hidden for every task type, not only for extended casts.
                PreviewWnd.HideWnd();
                // Release must come before the fps check, because UninitTask removes the entry and
                // CheckTaskNumToChangeFps counts what remains.
                UninitTask(task);
                CheckTaskNumToChangeFps();
                //要改投屏成功按钮状态，小窗口按钮也要结束状态
                TaskStoped?.Invoke(this, new TaskChanged(task.taskType, task.remoteDeviceId, task.remoteDeviceName, task.taskId, task.actionId, TaskState.Stop));
            }
            catch (Exception)
            {
               
            }
        }

        public void UninitTask(TaskInfo task)
        {
            try
            {
                try
                {
                    if (task == null) return;
                    task.isRun = false;
                    // The entry is removed before the native call. Even if that call throws, a new
                    // start for the same device is not refused as a duplicate, and later callbacks
                    // for this actionId find no task.
                    if (allTask2Action.ContainsKey(task.taskId)) allTask2Action.Remove(task.taskId);
                    ScrSdkWrapper.UninitTask(ScrSdkInstance, task.actionId);
                    LogHelper.Debug($"UninitTask：{task.taskId}");
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex.Message);
                }
            }
            finally
            {
            }

        }

        private TaskInfo InitTask(string taskId, TaskInitMsg msg)
        {
            // Type 4 and above is read as remote control, 0 to 3 as casts, and a negative type
            // gives null. Remote control takes the IP from the message, casts take it from props,
            // and Convert.ToInt32 turns a null prop into 0.
            if ((int)msg.type >= 4)
            {
                string remoteIp = msg.remoteDeviceIp;
                int remotePort = Convert.ToInt32(msg.props["remote_port"]);
                int type = (int)msg.type;
                string device_name = msg.props["device_name"] as string;
                int window_style = Convert.ToInt32(msg.props["window_style"]);
                int is_visible = Convert.ToInt32(msg.props["is_visible"]);
                string caption = msg.props["caption"] as string;
                return InitRemote(taskId, remoteIp, remotePort, type, window_style, is_visible, caption);
            }
            else if ((int)msg.type >= 0 && (int)msg.type <= 3)
            {
                string remoteIp = msg.props["remote_ip"] as string;
                int type = (int)msg.type;
                int remotePort = Convert.ToInt32(msg.props["remote_port"]);
                int audio_type = Convert.ToInt32(msg.props["audio_type"]);
                int mute = Convert.ToInt32(msg.props["mute"]);
                int volume = Convert.ToInt32(msg.props["volume"]);
                int control_back = Convert.ToInt32(msg.props["control_back"]);
                string device_name = msg.props["device_name"] as string; 
                return InitCast(taskId, remoteIp, remotePort, type, audio_type, mute, volume, control_back, device_name);
            }
            return null;
        }
        public TaskInfo InitCast(string taskId, string ip, int port, int taskType,int audio, int mute, int volume, int offControl,string devName)
        {
            try
            {
                string extendDesk = "";
                IntPtr hwnd = PreviewWnd.Instance.HWND;
                // Clone casts use the primary screen's display name.
                if (taskType == (int)TASKTYPE.TASK_SCREEN_CAST_CLONE) extendDesk = DisplayUtil.GetPrimaryScreenDisplayName();
                else if (taskType == (int)TASKTYPE.TASK_SCREEN_CAST_EXTEND)
                {
                    string virtualDisplayName = "Evritra BeTo Virtual Display";
                    // Extended casts look up the virtual display by its device name and fall back
                    // to the primary screen when none is found.
                    extendDesk = DisplayUtil.DeviceName2DisplayName(virtualDisplayName);
                    if (string.IsNullOrWhiteSpace(extendDesk)) extendDesk = DisplayUtil.GetPrimaryScreenDisplayName();
                    // Doubles the backslashes of the device-path prefix so it survives inside a
                    // JSON string: \\.\DISPLAY2 becomes \\\\.\\DISPLAY2, which the parser reads
                    // back as the original.
                    extendDesk = extendDesk.Replace("\\\\.\\", "\\\\\\\\.\\\\");
                }
                // Clone casts send this text. For extended casts it is replaced by a form that
                // adds extendDesk, the preview window handle as previewHwn, and withFrame 0.
                string senddata = $"{{\"targetIp\":\"{ip}\", \"targetPort\":{port},\"taskType\":{taskType},\"audio\":{audio},\"mute\":{mute},\"volume\":{volume},\"targetName\":\"{devName}\",\"offControl\":{offControl}}}";
                //窗口模式下传投屏窗口，全屏不用传
                if (taskType == (int)TASKTYPE.TASK_SCREEN_CAST_EXTEND) senddata = $"{{\"targetIp\":\"{ip}\", \"targetPort\":{port},\"taskType\":{taskType},\"extendDesk\":\"{extendDesk}\",\"audio\":{audio},\"mute\":{mute},\"volume\":{volume},\"targetName\":\"{devName}\",\"previewHwn\":{hwnd},\"withFrame\":0,\"offControl\":{offControl}}}";
                LogHelper.Debug(senddata);
                long handle = 0;
                IntPtr realHwnd = IntPtr.Zero;
                long actionId = ScrSdkWrapper.InitTask(
                    ScrSdkInstance,
                    senddata,
                    out handle,
                    out realHwnd);

                // Success is judged by a nonzero task id, which becomes the TaskInfo's actionId;
                // the call's return value is only logged on failure. An exception also yields
                // null, which callers report as 3.
                if (handle != 0)
                {
                    LogHelper.Debug($"StartCast:InitTask成功：{handle}");
                    return new TaskInfo(taskId, handle, taskType == (int)TASKTYPE.TASK_SCREEN_CAST_EXTEND ? TASKTYPE.TASK_SCREEN_CAST_EXTEND : TASKTYPE.TASK_SCREEN_CAST_CLONE);
                }
                else
                {
                    LogHelper.Debug($"StartCast:InitTask失败：{actionId}");

                }
            }
            catch (Exception)
            {

            }
            return null;
        }

        public TaskInfo InitRemote(string taskId, string ip, int port,int taskType, int withFrame, int isVisible, string caption)
        {
            try
            {
                // window_style arrives here as withFrame and is_visible as isVisible.
                string senddata = $"{{\"targetIp\":\"{ip}\", \"targetPort\":{port},\"taskType\":{taskType},\"withFrame\":{withFrame},\"isVisible\":{isVisible},\"caption\":\"{caption}\"}}";
                LogHelper.Debug(senddata);
                long handle = 0;
                IntPtr hwnd=IntPtr.Zero;
                long actionId = ScrSdkWrapper.InitTask(
                    ScrSdkInstance,
                    senddata,
                    out handle,
                    out hwnd);
                // As in InitCast, a nonzero task id means success and becomes the actionId.
                if (handle != 0)
                {
                    LogHelper.Debug($"StartRemote:InitTask成功：{handle}");
                    return new TaskInfo(taskId, handle, TASKTYPE.TASK_REMOTE_CONTROL);
                }
                else
                {
                    LogHelper.Debug($"StartRemote:InitTask失败：{actionId}");

                }
            }
            catch (Exception)
            {

            }
            return null;
        }
        private TaskInfo getTaskByActionId(long actionId)
        {
            // Linear scan that returns the first task with this native id, or null.
            return allTask2Action.Values.Where(o => o.actionId == actionId).FirstOrDefault();
        }
        private string GetDeviceNameByTaskId(string taskId)
        {
            // Returns an empty name when the task is not stored, so the toast text then has no
            // device name.
            string name = "";
            try
            {
                if (allTask2Action.ContainsKey(taskId)) name = allTask2Action[taskId].remoteDeviceName;
            }
            catch { }
            return name;
        }
        #endregion

        public void ShowToast(ToastType type, string content, int duration = 6)
        {
            // Displays nothing itself; subscribers to TaskMsgLogs do the display.
            TaskMsgLogs?.Invoke(this, new TaskMsgLog(type, content, duration));
        }

        public int SendCustomCmd(long taskId, string cmd)
        {
            // taskId here is the native actionId, not a dictionary key, and the library's result
            // code is returned unchanged.
            int res = ScrSdkWrapper.SendCustomCmd(ScrSdkInstance, taskId, cmd);
            return res;
        }
    }
}
