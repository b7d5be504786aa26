/*
 * Window that runs screen tasks for the local bus. The constructor wires ScreenHelper to the SDK
 * event callback, the toast topic and the preview windows, then connects to the local MQTT broker,
 * subscribing to the task and entrust topics on each connect. Every received message is queued
 * onto the UI thread and handled by OnCommand, which unzips its JSON and calls the init, start,
 * stop, uninit or entrust path in the other part of this class. Tasks are kept by task id in
 * allTask2Action, the same dictionary object ScreenHelper holds.
 */
using BeToService;
using BeToService.Def;
using BeToService.Model;
using BeToService.Mqtt;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Resources;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Newtonsoft.Json;
using ZenleZoScreen;
using ZenleZoScreen.Wnd;
using static BeToScreen.ScrSdkWrapper;
using static BeToService.Model.BeToMatchedStreamInfo;
using static ZenleZo.Tools.Models.NonDefinition;
using TaskInfo = ZenleZoScreen.Models.TaskInfo;

namespace BeToScreen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Screen SDK
        public Dictionary<string, BeToMatchedStreamInfo> allTask { get; set; }
        /// <summary>
        /// After the constructor runs, this is the object ScreenHelper returned, so tasks added in
        /// OnCommand are seen there too.
        /// </summary>
        public Dictionary<string, TaskInfo> allTask2Action { get; set; }
        /// <summary>
        /// Passes through to the bus client's function device; reads give null and writes are
        /// dropped while MqttDev.FuncDev is null.
        /// </summary>
        public List<BeToMatchedStreamInfo> matchedStreams
        {
            get
            {
                if (MqttDev.FuncDev != null)
                {
                    return MqttDev.FuncDev.matchedStreams;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (MqttDev.FuncDev != null)
                {
                    MqttDev.FuncDev.matchedStreams = value;
                }
            }
        }
        public static MqttDevice MqttDev { get; } = new MqttDevice();
        /// <summary>
        /// Read once when the type is initialized. The service port setting wins, and the local
        /// MQTT port setting is passed as its default.
        /// </summary>
        public static int MqttPort { get; } = Setting.getInstance().GetInt(
            Constant.BETO_SERVICE_MQTT_PORT,
            Setting.getInstance().GetInt(Constant.BETO_CFG_LOCAL_MQTT_PORT));
        public static bool EnableDragWindow { get; } = true;

        /// <summary>
        /// Exe name plus process id, e.g. BeToScreen_1234, so each running instance gets its own
        /// client id and toast sender name.
        /// </summary>
        public static String ClientId { get; } = $"{Program.APP_EXE_NAME}_{Environment.ProcessId}";

        /// <summary>
        /// Keeps the delegate built from EventCallback referenced for as long as the window is.
        /// </summary>
        public EVENT_CALLBACK evtCallback;

        /// <summary>
        /// Language cache shared by GetString and ReloadLanguage; null until the first lookup.
        /// </summary>
        public static System.Resources.ResourceManager resMgr;

        #endregion

        /// <summary>
        /// The callback is handed to ScreenHelper before its Init. The bus is joined last, after
        /// every handler is attached, so no message can reach OnCommand before allTask2Action is
        /// set.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The SDK calls EventCallback, which hands each event on to ScreenHelper.
            evtCallback = EventCallback;
            ScreenHelper.Instance.evtCallback = evtCallback.Invoke;
            ScreenHelper.Instance.Init(ClientId);
            // The integer type is cast straight to ToastType, e.g. 3 becomes Error.
            ScreenHelper.Instance.TaskMsgLogs += (s, e) => ShowToast((Definition.ToastType)e.type, e.content, e.duration);
            // The receiver preview is hidden only when a remote-control task stops.
            ScreenHelper.Instance.TaskStoped += (s, e) =>
            {
                if (e.taskType == TASKTYPE.TASK_REMOTE_CONTROL) ReceiverPreviewWnd.Instance.HideWnd();
            };
            PreviewWnd.Instance.indicator.EnableDragWindow = EnableDragWindow;
            ReceiverPreviewWnd.Init();
            // Closing from the receiver preview stops every task, not only the remote-control one.
            ReceiverPreviewWnd.Instance.CloseScreenCast += (s, e) => ScreenHelper.Instance.StopAllTask();
            allTask2Action = ScreenHelper.Instance.allTask2Action;
            // Subscribes again on each SvrConnected event, so the topic list is sent after every
            // connection.
            MqttDev.SvrConnected += (s, e) => MqttDev.Subscribe(new Dictionary<string, int>
            {
                [Topics.TOPIC_BETO_FUNDEV_INIT_TASK] = 1,
                [Topics.TOPIC_BETO_FUNDEV_START] = 1,
                [Topics.TOPIC_BETO_FUNDEV_STOP] = 1,
                [Topics.TOPIC_BETO_FUNDEV_UNINIT_TASK] = 1,
                [Topics.TOPIC_BETO_EXEC_ENTRUST] = 1,
            });
            // Each message is queued to the dispatcher, so OnCommand and the windows it touches
            // run on the UI thread in arrival order.
            MqttDev.MsgReceived += (s, e) => Dispatcher.BeginInvoke(new Action(() => OnCommand(e.Topic, e.Payload)));
            // Connects only to a broker on the local machine.
            MqttDev.Connect("127.0.0.1", MqttPort, ClientId);
        }

        /// <summary>
        /// Hands a bus command, named by the last segment of its topic, to its task method. The
        /// payload is the gzip of the JSON message.
        /// </summary>
        private void OnCommand(string topic, byte[] payload)
        {
            // The whole payload is decompressed into memory. A payload that is not gzip throws
            // here, and the exception reaches Program's DispatcherUnhandledException handler,
            // which logs it.
            string json = new StreamReader(new GZipStream(new MemoryStream(payload), CompressionMode.Decompress)).ReadToEnd();
            // The topic string is compared as it stands with command names such as "init_task";
            // any other topic is ignored.
            switch (topic)
            {
                case Constant.CMD_INIT_TASK:
                    var msg = JsonConvert.DeserializeObject<FunctionDeviceInitTaskMsg>(json);
                    // The task id comes from the matched stream in the message, not from props.
                    var task = InitTask(msg.matchedStream.getTaskId(), msg);
                    // The reply echoes uid and cmd, is addressed back to the sender, and keeps
                    // taskId null on failure.
                    var res = new FunctionDeviceInitTaskResMsg
                    {
                        uid = msg.uid,
                        timeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                        from = ClientId,
                        to = msg.from,
                        response_to_cmd = msg.cmd,
                        taskId = task?.taskId
                    };
                    if (task == null)
                    {
                        res.SetError(Error.operation_failed);
                    }
                    else
                    {
                        // Stored by id so later start, stop and uninit commands can find it; a
                        // repeated init with the same id replaces the earlier entry.
                        allTask2Action[task.taskId] = task;
                        // Only an extended-screen cast is attached to the preview indicator, whose
                        // close button then reports this task.
                        if (task.taskType == TASKTYPE.TASK_SCREEN_CAST_EXTEND) PreviewWnd.Instance.SetTaskInfo(task);
                    }
                    // A reply is published on success and on failure alike.
                    MqttDev.Publish(Topics.TOPIC_BETO_FUNDEV_INIT_TASK_RES, res.ToJson());
                    break;
                case Constant.CMD_START:
                case Constant.CMD_STOP:
                case Constant.CMD_UNINIT_TASK:
                    // All three commands carry only a task id, so one message type is read for
                    // each; an unknown id is dropped without a reply.
                    if (!allTask2Action.TryGetValue(JsonConvert.DeserializeObject<FunctionDeviceUninitTaskMsg>(json).taskId, out var t)) break;
                    // Stop uses the default uninit = true.
                    if (topic == Constant.CMD_START) StartTask(t);
                    else if (topic == Constant.CMD_STOP) StopTask(t);
                    else UninitTask(t);
                    break;
                case "exec_entrust":
                    // entrustType names a public method of this window, and paramJson holds the JSON
                    // array of its arguments; missing trailing arguments take their defaults.
                    var entrust = JsonConvert.DeserializeObject<BeToExecEntrustMsg>(json);
                    // GetMethod finds only public members and throws AmbiguousMatchException for
                    // an overloaded name; an unknown name gives null, and nothing runs.
                    var method = GetType().GetMethod(entrust.entrustType);
                    // A null paramJson means no arguments.
                    var args = JArray.Parse(entrust.paramJson ?? "[]");
                    // Example: ShowToast with [1, "text"] gets ToastType.Info, "text" and the
                    // default duration 6, and extra items are ignored. A missing argument with no
                    // default passes DBNull.Value, which Invoke rejects.
                    method?.Invoke(this, method.GetParameters()
                        .Select((p, i) => i < args.Count ? args[i].ToObject(p.ParameterType) : p.DefaultValue)
                        .ToArray());
                    break;
            }
        }
    }
}
