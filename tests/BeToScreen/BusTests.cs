using BeToScreen;
using BeToService.Def;
using BeToService.Model;
using BeToService.Mqtt;
using GZipNetClient;
using MQTTnet;
using Newtonsoft.Json.Linq;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xunit;
using ZenleZoScreen;
using static ZenleZo.Tools.Models.NonDefinition;
using TaskInfo = ZenleZoScreen.Models.TaskInfo;

namespace Tests.BeToScreen
{
    /// <summary>
    /// BeToScreen's MqttDev joined to the broker stand-in, with a second client listening on the
    /// bus. Bus messages are handed to the window's OnCommand as MsgReceived does; the window is
    /// made without its WPF constructor, which can't run here.
    /// </summary>
    public class BusFixture : IAsyncLifetime
    {
        private IMqttClient listener;
        private readonly ConcurrentDictionary<string, BlockingCollection<string>> received = new ConcurrentDictionary<string, BlockingCollection<string>>();

        public async Task InitializeAsync()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            await BeToServiceBroker.Program.Start(port);

            var connected = new TaskCompletionSource<bool>();
            MainWindow.MqttDev.SvrConnected += (s, e) => connected.TrySetResult(true);
            MainWindow.MqttDev.Connect("127.0.0.1", port, MainWindow.ClientId);
            await connected.Task.WaitAsync(TimeSpan.FromSeconds(10));

            listener = new MqttClientFactory().CreateMqttClient();
            listener.ApplicationMessageReceivedAsync += e =>
            {
                var gzip = new GZipStream(new MemoryStream(e.ApplicationMessage.Payload.ToArray()), CompressionMode.Decompress);
                Queue(e.ApplicationMessage.Topic).Add(new StreamReader(gzip).ReadToEnd());
                return Task.CompletedTask;
            };
            await listener.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).WithCredentials("screen", "<mqtt-password>").Build());
            await listener.SubscribeAsync(new MqttClientSubscribeOptionsBuilder().WithTopicFilter(Topics.TOPIC_BETO_FUNDEV_INIT_TASK_RES).WithTopicFilter(Topics.TOPIC_BETO_TRAY_TOAST).Build());
        }

        public Task DisposeAsync()
        {
            return listener.DisconnectAsync();
        }

        private BlockingCollection<string> Queue(string topic)
        {
            return received.GetOrAdd(topic, t => new BlockingCollection<string>());
        }

        public JObject Next(string topic)
        {
            Assert.True(Queue(topic).TryTake(out var json, TimeSpan.FromSeconds(10)), $"nothing on {topic}");
            return JObject.Parse(json);
        }
    }

    public class BusTests : IClassFixture<BusFixture>
    {
        private readonly BusFixture bus;

        public BusTests(BusFixture bus)
        {
            this.bus = bus;
        }

        internal static MainWindow Window()
        {
            return (MainWindow)RuntimeHelpers.GetUninitializedObject(typeof(MainWindow));
        }

        private static byte[] TaskCmd(string taskId)
        {
            return GZipHelper.Compress(new FunctionDeviceUninitTaskMsg { taskId = taskId }.ToJson());
        }

        [Fact]
        public void InitTaskIsAnsweredOnResInitTask()
        {
            var msg = new FunctionDeviceInitTaskMsg
            {
                uid = "u1",
                cmd = Constant.CMD_INIT_TASK,
                from = "BeToService",
                matchedStream = new BeToMatchedStreamInfo { output_stream_id = "pc-out", input_stream_id = "tv-in" },
                props = new Dictionary<string, object>
                {
                    [Constant.PROP_TASK_TYPE] = (int)TASKTYPE.TASK_REMOTE_CONTROL,
                    [Constant.PROP_REMOTE_IP] = "127.0.0.1",
                    [Constant.PROP_REMOTE_PORT] = 9000,
                    [Constant.PROP_WINDOW_STYLE] = 1,
                    [Constant.PROP_IS_VISIBLE] = 1,
                    [Constant.PROP_CAPTION] = "TV",
                },
            };
            Window().OnCommand("init_task", GZipHelper.Compress(msg.ToJson()));

            // ScrSDK.dll is not here, so the SDK makes no task and the answer says so.
            var res = bus.Next(Topics.TOPIC_BETO_FUNDEV_INIT_TASK_RES);
            Assert.Equal("u1", (string)res["uid"]);
            Assert.Equal("BeToService", (string)res["to"]);
            Assert.Equal(Constant.CMD_INIT_TASK, (string)res["response_to_cmd"]);
            Assert.Equal((int)Error.operation_failed, (int)res["error"]);
            Assert.Null(res["taskId"]);
        }

        [Fact]
        public void StartStopAndUninitReachTheTaskOfTheirTaskId()
        {
            var w = Window();
            w.allTask2Action = ScreenHelper.Instance.allTask2Action;
            var task = new TaskInfo("pc-out_tv-cmd", 7, TASKTYPE.TASK_REMOTE_CONTROL);
            string errored = null;
            ScreenHelper.Instance.TaskErrored += (s, e) => errored ??= e.taskId;

            w.allTask2Action[task.taskId] = task;
            w.OnCommand("start", TaskCmd(task.taskId));
            // Start reached the SDK, which is not here.
            Assert.Equal(task.taskId, errored);

            w.allTask2Action[task.taskId] = task;
            task.isRun = true;
            w.OnCommand("stop", TaskCmd(task.taskId));
            Assert.False(task.isRun);

            w.allTask2Action[task.taskId] = task;
            w.OnCommand("uninit_task", TaskCmd("another"));
            Assert.True(w.allTask2Action.ContainsKey(task.taskId));
            w.OnCommand("uninit_task", TaskCmd(task.taskId));
            Assert.False(w.allTask2Action.ContainsKey(task.taskId));
        }

        [Fact]
        public void ShowToastPublishesATrayToast()
        {
            Window().ShowToast(Definition.ToastType.Error, "disconnected", 6);

            var toast = bus.Next(Topics.TOPIC_BETO_TRAY_TOAST);
            Assert.Equal((int)Definition.ToastType.Error, (int)toast["type"]);
            Assert.Equal("disconnected", (string)toast["content"]);
            Assert.Equal(6, (int)toast["duration"]);
        }
    }
}
