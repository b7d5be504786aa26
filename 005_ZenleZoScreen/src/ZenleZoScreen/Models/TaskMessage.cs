/*
 * Plain data carriers for screen-casting tasks. TaskInitMsg bundles what is needed to start a
 * task, with extra settings in a string-keyed props bag. TaskInfo records a task once it exists.
 * TaskChanged reports a state transition with the identifiers needed to match it to a TaskInfo by
 * taskId and actionId. TaskMsgLog carries a toast type, its text and a display duration.
 */
using System;
using System.Collections.Generic;
using static ZenleZo.Tools.Models.Definition;
using static ZenleZo.Tools.Models.NonDefinition;

namespace ZenleZoScreen.Models
{
    /// <summary>
    /// Identity and runtime data for one task: the constructor fixes taskId, actionId and taskType,
    /// and the remaining members are filled in later.
    /// </summary>
    public class TaskInfo
    {
        /// <summary>
        /// Property initialisers run before this body, so the "" and 0 defaults of the first three
        /// members are always replaced, even by null.
        /// </summary>
        public TaskInfo(string taskId, long actionId, TASKTYPE taskType)
        {
            this.taskId = taskId;
            this.actionId = actionId;
            this.taskType = taskType;
        }

        public string taskId { get; set; } = "";

        public long actionId { get; set; } = 0;

        public TASKTYPE taskType { get; set; } = TASKTYPE.TASK_NONE;
        public string remoteDeviceId { get; set; } = string.Empty;
        public string remoteDeviceName { get; set; } = string.Empty;
        /// <summary>
        /// Stamped in local time when the object is constructed, not when isRun is set.
        /// </summary>
        public DateTime startTime { get; set; } = DateTime.Now;
        public bool isRun { get; set; } = false;
        /// <summary>
        /// A public field rather than a property, starting at 0.
        /// </summary>
        public int fps = 0;
    }

    /// <summary>
    /// 任务消息
    /// </summary>
    public class TaskInitMsg
    {
        /// <summary>
        /// 所有需要任务任务初始化的参数
        /// </summary>
        public string remoteDeviceId { get; set; } = string.Empty;
        /// <summary>
        /// Only the init message carries the remote IP; TaskInfo and TaskChanged identify the
        /// device by id and name alone.
        /// </summary>
        public string remoteDeviceIp { get; set; } = string.Empty;
        public string remoteDeviceName { get; set; } = string.Empty;

        /// <summary>
        /// 任务类型
        /// </summary>
        public TASKTYPE type { get; set; } = TASKTYPE.TASK_NONE;
        /// <summary>
        /// 属性参数，都放这里
        /// </summary>
        public Dictionary<string, object> props { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>
    /// Every member is set through the single constructor, so a TaskChanged always carries all six
    /// values supplied by its creator.
    /// </summary>
    public class TaskChanged
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        public TASKTYPE taskType { get; set; } = TASKTYPE.TASK_NONE;
        public string remoteDeviceId { get; set; } = string.Empty;
        public string remoteDeviceName { get; set; } = string.Empty;
        public string taskId { get; set; } = string.Empty;
        public long actionId { get; set; } = 0;
        /// <summary>
        /// 状态
        /// </summary>
        public TaskState state { get; set; }

        public TaskChanged(TASKTYPE taskType, string remoteDeviceId, string remoteDeviceName, string taskId, long actionId, TaskState state)
        {
            this.taskType = taskType;
            this.remoteDeviceId = remoteDeviceId;
            this.remoteDeviceName = remoteDeviceName;
            this.taskId = taskId;
            this.actionId = actionId;
            this.state = state;
        }
    }

    /// <summary>
    /// 日志信息
    /// </summary>
    public class TaskMsgLog
    {
        /// <summary>
        /// duration defaults to 6 when the caller omits it; the field initialiser is overwritten by
        /// this constructor in every case.
        /// </summary>
        public TaskMsgLog(ZenleZo.Tools.Models.Definition.ToastType type, string content, int duration = 6)
        {
            this.type = type;
            this.content = content;
            this.duration = duration;
        }
        public ZenleZo.Tools.Models.Definition.ToastType type;
        public string content;
        public int duration = 6;
    }
}
