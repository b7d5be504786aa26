namespace ZenleZo.Tools.Models
{
    /// <summary>
    /// Task enums shared by the cast engine and the program. TASKTYPE carries the numbers of the bus
    /// (BeToService's TaskInfo.TASKTYPE), so its members must not be renumbered.
    /// </summary>
    public static class NonDefinition
    {
        public enum TASKTYPE
        {
            TASK_NONE = -1,
            TASK_SCREEN_CAST_CLONE = 0,
            TASK_SCREEN_CAST_WINDOW = 1,
            TASK_SCREEN_CAST_EXTEND = 2,
            TASK_SCREEN_CAST_AREA = 3,
            TASK_REMOTE_CONTROL = 4,
            TASK_CUSTOMIZE = 10000,
            TASK_SCREENCAST_RECEIVER = 10001
        }

        public enum TaskState
        {
            Start,
            Stop,
            Error
        }
    }
}
