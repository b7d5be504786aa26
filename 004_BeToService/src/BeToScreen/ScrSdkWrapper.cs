/*
 * Declares the native ScrSDK.dll interface: enums for its modes, call status and event ids, the
 * cdecl callback types it calls, the struct sent with task events, and the P/Invoke entry points.
 * Each call takes the instance pointer from CreateInstance. InitTask hands back a task id through
 * its out parameter, and Start, Stop, UninitTask, SetData and SetSink take that id. Strings are
 * marshalled as ANSI.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;

namespace BeToScreen
{
    public class ScrSdkWrapper
    {
        #region Init
        public enum ScreenMode
        {
            MODE_IDLE = 0,
            MODE_CAST = 1,
            MODE_REMOTE_CTRL = 2,
        }

        public enum SDKApiStatus
        {
            STATUS_INVOKING = 0,
            STATUS_COMPLETED,
        }

        /// <summary>
        /// Values passed as msgID to EVENT_CALLBACK; MainWindow reads msgData as StMsgNotify for
        /// SCREEN_TASK_INIT.
        /// </summary>
        public enum ScreenMsgType
        {
            SCREEN_FILE_RECV = 1,
            SCREEN_FILE_PROGRESS = 2,
            SCREEN_FILE_CANCEL = 3,
            SCREEN_TCP_LINKERROR = 4,
            SCREEN_TASK_INIT = 5,//任务完成初始化
            SCREEN_TASK_STATE = 6,//任务状态发生通知
            SCREEN_DESKTOP_CLOSE = 7,//远程桌面关闭
            TCP_NETWORKBLOCK = 8,
            SCREEN_TASK_INIT_SERVER = 9,//服务端任务完成初始化
            SCREEN_TASK_STATE_SERVER = 10,//服务端任务状态发生通知
            SCREEN_TASK_INIT_ERROR = 11,//任务初始化失败
            SCREEN_TASK_FPS = 12,

            SCREEN_SOCKET_DISCONNECT = 100,
            SCREEN_SOCKET_DISCONNECT_UNUSUAL = 101,
        }

        //事件回调
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int EVENT_CALLBACK(int msgID, IntPtr msgData, int msgLeng);
                

        //数据回调
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DATAREADY_CALLBACK(long taskId, int datatype, IntPtr data, int dataLength, IntPtr dataParam, int dataPramLength);

        private struct StTvpMsg
        {
            private long taskId;
            private IntPtr pData;
        }

        /// <summary>
        /// Sequential layout maps the fields in order onto the native struct copied out of the
        /// callback's msgData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct StMsgNotify
        {
            public long taskId;//任务ID
            public int taskState;//报告SDK状态
            /// <summary>
            /// Held as a 32-bit int; readers widen it to IntPtr.
            /// </summary>
            public int hWnd;//窗口句柄
            public int avtiveState;//预留
        }

        #endregion

        #region methods
        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error read the native error code after each
        /// call.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkCreateInstance", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateInstance();

        /// <summary>
        /// The new task id and its window handle come back through the out parameters, separately
        /// from the int result.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkInitTask", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitTask(IntPtr instance, string param, out long taskId, out IntPtr hWnd);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkStart", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Start(IntPtr instance, long taskId);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkStop", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Stop(IntPtr instance, long taskId);

        /// <summary>
        /// The library exports this as ScrSdkUnitTask; it is bound here under the name UninitTask.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkUnitTask", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UninitTask(IntPtr instance, long taskId);

        /// <summary>
        /// Returns long, unlike the other calls, and takes the string length as its own argument.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetParam", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long SetParam(IntPtr instance, string param, int paramLength);

        /// <summary>
        /// The marshaller does not keep the passed delegate alive, so it must stay referenced on
        /// the managed side for as long as the SDK may call it.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetEventCallBack", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetEventCallBack(IntPtr instance, EVENT_CALLBACK callback);

        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetData", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetData(IntPtr instance, long taskId, int dataType, Byte[] data, int dataLength, string dataParam, int dataParamLength);

        /// <summary>
        /// The same lifetime rule holds for the sink delegate.
        /// </summary>
        [DllImport("ScrSDK.dll", EntryPoint = "ScrSdkSetSink", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSink(IntPtr instance, long taskId, DATAREADY_CALLBACK callback);

        #endregion

    }
}
