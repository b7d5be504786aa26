/*
 * Declares the managed entry points of a native screen-sharing library, all with the cdecl
 * convention and ANSI string marshalling. The IntPtr returned by CreateInstance is the first
 * argument of every other import. InitTask hands back a 64-bit task id, which Start, Stop,
 * UninitTask, SendCustomCmd, SetData and SetSink then take. The library reports events through the
 * registered EVENT_CALLBACK, using message ids from ScreenMsgType.
 */
using System.Runtime.InteropServices;

namespace ZenleZoScreen
{
    public class ScrSdkWrapper
    {
        private struct StTvpMsg
        {
            private long taskId;

            private System.IntPtr pData;
        }

        /// <summary>
        /// These are the msgID values passed to EVENT_CALLBACK. The unlabelled members count on
        /// from 1, so SCREEN_TASK_FPS is 12. The socket ids then jump to 100, 101 and 200.
        /// </summary>
        public enum ScreenMsgType
        {
            SCREEN_FILE_RECV = 1,
            SCREEN_FILE_PROGRESS,
            SCREEN_FILE_CANCEL,
            SCREEN_TCP_LINKERROR,
            SCREEN_TASK_INIT,
            SCREEN_TASK_STATE,
            SCREEN_DESKTOP_CLOSE,
            TCP_NETWORKBLOCK,
            SCREEN_TASK_INIT_SERVER,
            SCREEN_TASK_STATE_SERVER,
            SCREEN_TASK_INIT_ERROR,
            SCREEN_TASK_FPS,
            SCREEN_SOCKET_DISCONNECT = 100,
            SCREEN_SOCKET_DISCONNECT_UNUSUAL = 101,
            SCREEN_SOCKET_CMD = 200
        }

        public enum SDKApiStatus
        {
            STATUS_INVOKING,
            STATUS_COMPLETED
        }

        public enum ScreenMode
        {
            MODE_IDLE,
            MODE_CAST,
            MODE_REMOTE_CTRL
        }

        /// <summary>
        /// Read from the callback's msgData with Marshal.PtrToStructure, so field order and sizes
        /// must match the native layout. taskId is 64-bit and is compared with each stored task's
        /// actionId.
        /// </summary>
        public struct StMsgNotify
        {
            public long taskId;

            public int taskState;

            public int hWnd;

            public int avtiveState;
        }

        /// <summary>
        /// A delegate passed to native code stays callable only while the managed delegate is
        /// reachable. ScreenHelper keeps its instance in a field for this reason.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int EVENT_CALLBACK(int msgID, System.IntPtr msgData, int msgLeng);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DATAREADY_CALLBACK(long taskId, int datatype, System.IntPtr data, int dataLength, System.IntPtr dataParam, int dataPramLength);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report the Win32 error left by any of these
        /// calls.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkCreateInstance", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr CreateInstance();

        /// <summary>
        /// param is JSON text marshalled as ANSI. Callers treat a nonzero taskId on return as
        /// success, and that id is used for every later call on the task.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkInitTask", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitTask(System.IntPtr instance, string param, out long taskId, out System.IntPtr hWnd);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkStart", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Start(System.IntPtr instance, long taskId);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkStop", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Stop(System.IntPtr instance, long taskId);

        [DllImport("ScrSDK.dll", EntryPoint = "SendCustomCmd", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendCustomCmd(System.IntPtr instance, long taskId, string data);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkUnitTask", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UninitTask(System.IntPtr instance, long taskId);

        /// <summary>
        /// paramLength is passed next to the string. Callers give the string's character count,
        /// which equals the marshalled ANSI byte count only for single-byte text.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetParam", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long SetParam(System.IntPtr instance, string param, int paramLength);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetEventCallBack", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetEventCallBack(System.IntPtr instance, EVENT_CALLBACK callback);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetData", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetData(System.IntPtr instance, long taskId, int dataType, byte[] data, int dataLength, string dataParam, int dataParamLength);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetSink", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSink(System.IntPtr instance, long taskId, DATAREADY_CALLBACK callback);
    }
}
