/*
 * Wraps a native file-transfer SDK instance behind a lazily created singleton. The constructor
 * creates the SDK instance and registers five callbacks; Init then starts it with fixed local
 * ports, a buffer size, a device id and a name. Each request method forwards to FileTransferPlus
 * with the stored handle and returns the SDK's result code. The log callback passes its level and
 * text straight on; the other four read an ANSI JSON string from native memory, parse it into a
 * model and raise the matching .NET event, and all five return 0 to the SDK.
 */
using QuickCastUI.FileTransfer;
using System;
using System.Runtime.InteropServices;

namespace QuickCastUI.Utils
{
    class FileTransferHelper
    {

        const string ip = "127.0.0.1";//这是控制面ip，一般都是本机
        /// <summary>
        /// Control and data ports and the buffer size go to SdkInit in Init; the 1 MiB buffer
        /// matches the one TaskModel allocates for GetTask.
        /// </summary>
        const int controlPort = 11320;
        const int dataPort = 11321;
        const int bufferSize = 1* 1024 * 1024;
        const int timeOut = 1000;
        
        /// <summary>
        /// The callback delegates are kept in fields so they stay reachable for the garbage
        /// collector while the SDK holds pointers to them; a delegate created inline and passed to
        /// native code could be collected before the next callback.
        /// </summary>
        FileTransferPlus.EVENT_CALLBACK_LOGLEVEL eventLog;
        FileTransferPlus.EVENT_CALLBACK_TRANSFERREQUEST eventRequest;
        FileTransferPlus.EVENT_CALLBACK_FILETRANSFERSTATES eventState;
        FileTransferPlus.EVENT_CALLBACK_FILETRANSFERERROR eventError;
        FileTransferPlus.EVENT_CALLBACK_FILETRANSFERPROGRESS eventProgress;


        static FileTransferHelper mInstance = null;
        public static FileTransferHelper Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new FileTransferHelper();

                return mInstance;
            }
        }

        public event Action<int,string> eventFTLog;
        public event Action<FileTransferRequestInfo> eventFTRequest;
        public event Action<FileTransferState> eventFTState;
        public event Action<FileTransferError> eventFTError;
        public event Action<FileTransferProgress> eventFTProgress;
        /// <summary>
        /// Handle from SdkCreateInstance, passed as the first argument of every SDK call.
        /// </summary>
        private IntPtr mSdkInstance = IntPtr.Zero;
        
        /// <summary>
        /// 设备ID
        /// </summary>
        string deviceId = "abcabc";//自定义 全局保持一致
        /// <summary>
        /// Init overwrites this and deviceId before handing both to SdkInit.
        /// </summary>
        string deviceName = "abcabc";//设备名

        private FileTransferHelper()
        {
            // Callbacks are registered right after the instance is created, so they are in place
            // by the time Init starts the SDK.
            mSdkInstance = FileTransferPlus.SdkCreateInstance();
            eventLog = new FileTransferPlus.EVENT_CALLBACK_LOGLEVEL(CallbackLog);
            eventRequest = new FileTransferPlus.EVENT_CALLBACK_TRANSFERREQUEST(CallbackRequest);
            eventState = new FileTransferPlus.EVENT_CALLBACK_FILETRANSFERSTATES(CallbackState);
            eventError = new FileTransferPlus.EVENT_CALLBACK_FILETRANSFERERROR(CallbackError);
            eventProgress = new FileTransferPlus.EVENT_CALLBACK_FILETRANSFERPROGRESS(CallbackProgress);
            FileTransferPlus.SetCallbackLog(mSdkInstance, eventLog);
            FileTransferPlus.SetCallbackRequest(mSdkInstance, eventRequest);
            FileTransferPlus.SetCallbackState(mSdkInstance, eventState);
            FileTransferPlus.SetCallbackError(mSdkInstance, eventError);
            FileTransferPlus.SetCallbackProgress(mSdkInstance, eventProgress);
        }

        //初始化文件传输
        public int Init(string deviceId, string deviceName) {

            this.deviceId = deviceId;
            this.deviceName = deviceName;

            // Returns SdkInit's code unchanged; the id and name are stored first, so they stay in
            // the fields even if the call fails.
            var res = FileTransferPlus.SdkInit(mSdkInstance, controlPort, dataPort, this.deviceId, bufferSize, this.deviceName);

            return res;
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public int SdkUnInit()
        {
            return FileTransferPlus.SdkUnInit(mSdkInstance);
        }

        /// <summary>
        /// 请求文件传输
        /// </summary>
        public int RequestFileTransfer(string ip, int transferType, string nameList, ref byte taskId)
        {
            // The SDK writes the new task id into the caller's byte buffer starting at taskId, so
            // the caller passes a reference to the first element of an array large enough to hold
            // it.
            return FileTransferPlus.RequestFileTransfer(mSdkInstance, ip, transferType, nameList, ref taskId);
        }

        /// <summary>
        /// 获取任务信息
        /// </summary>
        public int GetTask(string taskId, ref byte buffer)
        {
            // Fills the buffer from its first byte with the task's JSON; TaskModel.SetMsg passes a
            // 1 MiB array and parses it as a FileTransferTask when this returns 0.
            return FileTransferPlus.GetTask(mSdkInstance,taskId, ref buffer); 
        }
        
        /// <summary>
        /// 取消传输
        /// </summary>
        public int CancelFileTransfer(string taskId, string fileId)
        {
            return FileTransferPlus.CancelFileTransfer(mSdkInstance, taskId, fileId); 
        }

        /// <summary>
        /// 重新下载
        /// </summary>
        public int ReDownloadFile(string taskId, string fileId, string savePath)
        {
            return FileTransferPlus.ReDownloadFile(mSdkInstance, taskId, fileId, savePath);
        }

        /// <summary>
        /// 全部取消
        /// </summary>
        public int StopAll()
        {
            return FileTransferPlus.StopAll(mSdkInstance);
        }

        /// <summary>
        /// 是否存在池子或者传输中的任务
        /// </summary>
        public bool HasRunTransfer() {
            return FileTransferPlus.HasRunTransfer(mSdkInstance);
        }

        /// <summary>
        /// 文件传输响应接口
        /// </summary>
        public int FileTransferResponse(string taskId, int type, string savePath, int coverStrategy) {
            return FileTransferPlus.FileTransferResponse(mSdkInstance, taskId, type, savePath, coverStrategy);
        }



        //回调相关函数

        /// <summary>
        ///  日志回调
        /// </summary>
        public int CallbackLog(int loglevel, string msg) {

            // Events with no subscriber are skipped; the SDK gets 0 whether or not anyone handled
            // the message.
            if (eventFTLog != null)
            {
                eventFTLog(loglevel, msg);
            }

            return 0;
        }

        /// <summary>
        /// 传输请求回调; the request is answered through FileTransferResponse once the user has
        /// chosen.
        /// </summary>
        public int CallbackRequest(IntPtr structInfo) {

            // structInfo points to an ANSI JSON string, which is copied to a managed string and
            // parsed into FileTransferRequestInfo before any subscriber sees it.
            FileTransferRequestInfo request = ZenleZo.Tools.Utils.JsonHelper.FromJson<FileTransferRequestInfo>(Marshal.PtrToStringAnsi(structInfo));
                        
            if (eventFTRequest != null)
            {
                eventFTRequest(request);
            }
            return 0;
        }

        /// <summary>
        /// 状态变化回调
        /// </summary>
        public int CallbackState(IntPtr structInfo) {

            // State, error and progress callbacks follow the same copy, parse and raise steps as
            // the request callback.
            var json = "";
            json = Marshal.PtrToStringAnsi(structInfo);

            FileTransferState state= ZenleZo.Tools.Utils.JsonHelper.FromJson<FileTransferState>(json);
            

            if (eventFTState != null)
            {
                eventFTState(state);
            }

            return 0;
        }

        /// <summary>
        /// 错误回调
        /// </summary>
        public int CallbackError(IntPtr structInfo) {

            var json = "";
            json = Marshal.PtrToStringAnsi(structInfo);

            FileTransferError error = ZenleZo.Tools.Utils.JsonHelper.FromJson<FileTransferError>(json);

            if (eventFTError != null)
            {
                eventFTError(error);
            }

            return 0;
        }

        /// <summary>
        /// 进度回调
        /// </summary>
        public int CallbackProgress(IntPtr structInfo) {

            var json = "";
            json = Marshal.PtrToStringAnsi(structInfo);

            FileTransferProgress progress = ZenleZo.Tools.Utils.JsonHelper.FromJson<FileTransferProgress>(json);

            if (eventFTProgress != null)
            {
                eventFTProgress(progress);
            }

            return 0;
        }
    }
}
