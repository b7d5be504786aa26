/*
 * Records one task: its string id, numeric action id, type, start time and whether it is running.
 * TASKTYPE numbers the screen-cast modes 0–3 and remote control 4, puts custom and receiver tasks
 * at 10000 and above, and uses -1 for none.
 */
using System;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BeToService.Def;
using System.Security.Cryptography;
using GZipNetClient;
using System.Runtime.Intrinsics.X86;

namespace BeToService.Model
{
    public class TaskInfo
    {
        public enum TASKTYPE
        {
            TASK_NONE = -1,
            TASK_SCREEN_CAST_CLONE = 0,
            TASK_SCREEN_CAST_WINDOW=1,
            TASK_SCREEN_CAST_EXTEND=2,
            TASK_SCREEN_CAST_AREA=3,
            TASK_REMOTE_CONTROL = 4,
            TASK_CUSTOMIZE = 10000,
            TASK_SCREENCAST_RECEIVER = 10001
        }

        public String taskId { get; set; }
        public long actionId { get; set; }
        public TASKTYPE taskType { get; set; }

        public DateTime startTime { get; set; }
        public bool isRun { get; set; }
    }
}
