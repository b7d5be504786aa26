using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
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
        public void SocketInit_ReturnCodes()
        {
            var helper = NewHelper();
            Assert.Equal(-1, helper.SocketInit(RemoteMsg(TASKTYPE.TASK_SCREEN_CAST_AREA, "B")));

            // The JSON handed to the SDK is logged just before; without ScrSDK.dll the SDK makes no
            // task: 3, and nothing is kept.
            LogHelper.Init(ScreenHelper.COMPANY, ScreenHelper.PRODUCT, ScreenHelper.SUB_PRODUCT);
            var logged = new log4net.Appender.MemoryAppender();
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(typeof(LogHelper).Assembly)).Root.AddAppender(logged);
            Assert.Equal(3, helper.SocketInit(RemoteMsg(TASKTYPE.TASK_REMOTE_CONTROL, "B")));
            Assert.Contains("{\"targetIp\":\"127.0.0.1\", \"targetPort\":12345,\"taskType\":4,\"withFrame\":1,\"isVisible\":1,\"caption\":\"PC\"}",
                logged.GetEvents().Select(e => e.RenderedMessage));
            Assert.Empty(helper.allTask2Action);

            // A remote-control task blocks any new task.
            helper.allTask2Action[helper.GetTaskId("C", 7)] = new TaskInfo("A_C_7", 2, TASKTYPE.TASK_REMOTE_CONTROL);
            Assert.Equal(2, helper.SocketInit(RemoteMsg(TASKTYPE.TASK_SCREEN_CAST_CLONE, "D")));
            Assert.Equal("A_C_7", helper.allTask2Action.Keys.Single());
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

        [Fact]
        public void MsgNotify_MatchesTheNativeLayout()
        {
            Assert.Equal(24, Marshal.SizeOf<ScrSdkWrapper.StMsgNotify>());
            IntPtr p = Marshal.AllocHGlobal(24);
            try
            {
                Marshal.WriteInt64(p, 0, 0x123456789L);
                Marshal.WriteInt32(p, 8, 2);
                Marshal.WriteInt32(p, 12, 77);
                var msg = Marshal.PtrToStructure<ScrSdkWrapper.StMsgNotify>(p);
                Assert.Equal((0x123456789L, 2, 77), (msg.taskId, msg.taskState, msg.hWnd));
            }
            finally { Marshal.FreeHGlobal(p); }
        }

        [Fact]
        public void DeviceList_Cmd19_Parses()
        {
            string json = "{\"cmd\":19,\"activeState\":1,\"currentMode\":1001,\"deviceName\":\"Room\",\"isAndroid\":0,"
                + "\"statusList\":[{\"fullScreen\":1,\"deviceName\":\"PC-1\",\"taskId\":\"42\",\"ip\":\"10.0.0.2\",\"fps\":60},{\"deviceName\":\"PC-2\",\"taskId\":\"43\"}]}";
            var data = JsonHelper.FromJson<SDKCmdDeviceList>(json);
            Assert.Equal((int)CastModel.CastFullScreen, data.currentMode);
            Assert.Equal(new[] { "PC-1", "PC-2" }, data.statusList.Select(s => s.deviceName));
            Assert.Equal(42L, Convert.ToInt64(data.statusList[0].taskId));
        }
    }
}
