using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;
using ZenleZo.Tools.Utils;
using ZenleZoScreen;
using ZenleZoScreen.Models;
using static ZenleZo.Tools.Models.NonDefinition;

namespace Tests.Screen
{
    // ScreenHelper's constructor makes a WPF DispatcherTimer, and the paths through the windows need
    // WPF: the tests reach the task logic that runs without them.
    public class ScreenHelperTests
    {
        private static ScreenHelper NewHelper()
        {
            var helper = (ScreenHelper)RuntimeHelpers.GetUninitializedObject(typeof(ScreenHelper));
            helper.deviceId = "A";
            helper.allTask2Action = new Dictionary<string, TaskInfo>();
            return helper;
        }

        private static TaskInitMsg RemoteMsg(TASKTYPE type, string remote)
        {
            var msg = new TaskInitMsg { type = type, remoteDeviceId = remote, remoteDeviceIp = "127.0.0.1" };
            msg.props["remote_port"] = 12345;
            msg.props["device_name"] = "PC";
            msg.props["window_style"] = 1;
            msg.props["is_visible"] = 1;
            msg.props["caption"] = "PC";
            return msg;
        }

        [Fact]
        public void InitTask_HandsTheSdkTheRemoteControlJson()
        {
            // StartTask(TaskInitMsg), the Cast page's path, names PreviewWnd, a WPF window, so it can't
            // be compiled here: its step that builds the task for the SDK is reached directly. The
            // JSON is logged just before the SDK call; without ScrSDK.dll the SDK makes no task.
            var helper = NewHelper();
            var initTask = typeof(ScreenHelper).GetMethod("InitTask", BindingFlags.Instance | BindingFlags.NonPublic);
            LogHelper.Init(ScreenHelper.COMPANY, ScreenHelper.PRODUCT, ScreenHelper.SUB_PRODUCT);
            var logged = new log4net.Appender.MemoryAppender();
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(typeof(LogHelper).Assembly)).Root.AddAppender(logged);

            Assert.Null(initTask.Invoke(helper, new object[] { helper.GetTaskId("B", 7), RemoteMsg(TASKTYPE.TASK_REMOTE_CONTROL, "B") }));
            Assert.Contains("{\"targetIp\":\"127.0.0.1\", \"targetPort\":12345,\"taskType\":4,\"withFrame\":1,\"isVisible\":1,\"caption\":\"PC\"}",
                logged.GetEvents().Select(e => e.RenderedMessage));
        }

        [Fact]
        public void Fps_60ForOneCast_22ForMore_ResetWithNone()
        {
            var helper = NewHelper();
            var check = typeof(ScreenHelper).GetMethod("CheckTaskNumToChangeFps", BindingFlags.Instance | BindingFlags.NonPublic);
            var lastFps = typeof(ScreenHelper).GetField("lastFps", BindingFlags.Instance | BindingFlags.NonPublic);

            helper.allTask2Action["A_B_6"] = new TaskInfo("A_B_6", 1, TASKTYPE.TASK_SCREEN_CAST_CLONE);
            helper.allTask2Action["A_B_7"] = new TaskInfo("A_B_7", 2, TASKTYPE.TASK_REMOTE_CONTROL);
            check.Invoke(helper, null);
            Assert.Equal(60, lastFps.GetValue(helper));

            helper.allTask2Action["A_C_6"] = new TaskInfo("A_C_6", 3, TASKTYPE.TASK_SCREEN_CAST_EXTEND);
            check.Invoke(helper, null);
            Assert.Equal(22, lastFps.GetValue(helper));

            helper.allTask2Action.Clear();
            check.Invoke(helper, null);
            Assert.Equal(0, lastFps.GetValue(helper));
        }
    }
}
