using System;
using System.Runtime.InteropServices;

namespace QuickCastUI.FileTransfer
{
    /// <summary>
    /// P/Invoke bindings for the native file-transfer library FileTransferPlus.dll (shipped with the
    /// product on Windows). Every entry uses cdecl and ANSI strings; the callbacks hand over ANSI
    /// JSON of the structs in FileTransferCommon.
    /// </summary>
    public class FileTransferPlus
    {
        const string DllName = "FileTransferPlus.dll";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int EVENT_CALLBACK_LOGLEVEL(int loglevel, string msg);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int EVENT_CALLBACK_TRANSFERREQUEST(IntPtr structInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int EVENT_CALLBACK_FILETRANSFERSTATES(IntPtr structInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int EVENT_CALLBACK_FILETRANSFERERROR(IntPtr structInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int EVENT_CALLBACK_FILETRANSFERPROGRESS(IntPtr structInfo);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SdkCreateInstance();

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallbackLog(IntPtr inst, EVENT_CALLBACK_LOGLEVEL callback);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallbackRequest(IntPtr inst, EVENT_CALLBACK_TRANSFERREQUEST callback);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallbackState(IntPtr inst, EVENT_CALLBACK_FILETRANSFERSTATES callback);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallbackError(IntPtr inst, EVENT_CALLBACK_FILETRANSFERERROR callback);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallbackProgress(IntPtr inst, EVENT_CALLBACK_FILETRANSFERPROGRESS callback);

        /// <summary>
        /// 0 on success.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SdkInit(IntPtr inst, int controlPort, int dataPort, string deviceId, int bufferSize, string deviceName);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SdkUnInit(IntPtr inst);

        /// <summary>
        /// nameList holds the paths joined by commas; the task id is written NUL-terminated into
        /// the buffer that taskId starts. 1 means the receiver is not on the same network.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RequestFileTransfer(IntPtr inst, string ip, int transferType, string nameList, ref byte taskId);

        /// <summary>
        /// Writes the FileTransferTask JSON into the buffer that buffer starts; 0 on success.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTask(IntPtr inst, string taskId, ref byte buffer);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CancelFileTransfer(IntPtr inst, string taskId, string fileId);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReDownloadFile(IntPtr inst, string taskId, string fileId, string savePath);

        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int StopAll(IntPtr inst);

        /// <summary>
        /// Read as a one-byte bool, which also reads a 0/1 int result correctly.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HasRunTransfer(IntPtr inst);

        /// <summary>
        /// type is a ResponseType and coverStrategy a CoverStrategy.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FileTransferResponse(IntPtr inst, string taskId, int type, string savePath, int coverStrategy);
    }
}
