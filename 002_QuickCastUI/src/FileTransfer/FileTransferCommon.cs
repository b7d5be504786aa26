/*
 * Shared vocabulary for file transfers between devices: enums for direction, task and per-file
 * state, hash verification, device kind, response, cancel and overwrite policy, plus plain structs
 * that carry requests, responses, progress, errors and control messages. A FileTransferTask wraps
 * a FileTransferRequestInfo, which holds a list of TransferFileInfo entries, so state is kept at
 * task, request and file level. The types hold data only and define no methods. Several structs
 * declare fields without a modifier, which C# makes private, so outside code cannot set them.
 */
using System.Collections.Generic;

namespace QuickCastUI.FileTransfer
{
    public enum TaskType
    {
        sender = 0,
        receiver = 1,

    };

    //Hash校验状态
    public enum HashCheckState
    {
        Hash_Wait = 0,//等待校验码传输
        Hash_Received = 1,//收到校验码
        Hash_Checking = 2,//文件在校验
        Hash_Success = 3,//文件校验成功
        Hash_CheckFailed = 4,//校验失败
        Hash_CheckError = 5,//计算校验码异常

        Hash_PartCheckFailed = 6,//部分文件校验失败
        Hash_PartCheckError = 7,//部分文件校验异常
    };
    //传输层级设备类型
    public enum PhysicalDeviceType
    {
        NONE = 0, //NONE
        IWB = 1, //交互智能平板
        MC = 2, //终端
        PC = 3, //PC
    };

    //请求响应类
    public enum ResponseType
    {
        confirming = 0, //等待确认
        reject = 1, //拒绝接受
        suspended = 2, //挂起
        cancel = 3, //取消传输
        oversized = 4, //文件对于平板过大
    };

    //文件校验方式
    public enum HashModel
    {
        None = 0,
        FullHash = 1,
        FastHash = 2,
    };


    //文件传输相关的状态
    //说明：
    //f_Error 错误文件，不可传输文件
    //f_Suspended 文件传输过程中文件找不到错误
    public enum FileState
    {
        f_Waiting = 0,//等待状态
        f_Reject = 1,//拒绝
        f_Suspended = 2,//传输过程中
        f_Transmitting = 3,//传输中
        f_TransferCancel = 4,//传输取消
        f_TransferDone = 5,//传输完成
        f_Error = 6,//接收端获取文件信息失败或者拒绝
    };

    public enum ErrorCode
    {
        /// <summary>
        /// Both catch-all codes are negative so they never collide with the specific codes, which
        /// start at 1; 0 is not defined, so default(ErrorCode) matches no member.
        /// </summary>
        NoError = -2,
        Error = -1,
        // base error codes
        NetworkError = 1,
        IOError = 2,
        FileNotExist = 3,
        FolderNotExist = 4,
        UnInit = 5,
        Inited = 6,
        ConnectUnInit = 7,

        FileReadLengthAbnormal = 8
    };

    public struct FileTransferProgress
    {
        public string taskId;
        //如果是文件夹时，以下信息没有意义
        public int progress;
        public long transferLength;
        public long transferRate;
        public TaskType type;
    };

    public struct SubFileTransferProgress
    {
        public string taskId;
        public string fileId;
        public int progress;
        public long transferLength;
        /// <summary>
        /// A plain int rather than the TaskType used by FileTransferProgress, so no enum applies to
        /// the values stored here.
        /// </summary>
        public int type;
    };


    public struct FileTransferError
    {
        public string taskId;
        public int errorCode;
        public int type;
    };


    public struct SubFileTransferError
    {
        /// <summary>
        /// With no constructor and only private fields, this struct can only be created with its
        /// default values.
        /// </summary>
        string taskId;
        string fileId;
        int errorCode;
        int type;
    };


    public struct FileTransferState
    {
        public string taskId;
        public TaskState stat;
        public ErrorCode errorCode;
        public TaskType type;
        public HashCheckState hashCodeCheckStat;
    };

    public struct SubFileTransferState
    {
        string taskId;
        string fileId;
        FileState stat;
        TaskType type;
        ErrorCode errorCode;
    };

    //文件传输请求命令
    public struct FileTransferRequestInfo
    {
        //文件传输任务ID
        public string taskId;
        //发送端信息
        public string senderIp;
        public string receiveIp;
        public string senderDeviceId;
        public string receiveDeviceId;
        public string senderDeviceName;
        public string receiveDeviceName;
        /// <summary>
        /// senderDeviceType, receiveDeviceType, bufferSize and transferType are private, unlike the
        /// fields above, so they cannot be read or set outside the struct.
        /// </summary>
        PhysicalDeviceType senderDeviceType;
        PhysicalDeviceType receiveDeviceType;

        //传输控制
        long bufferSize;
        int transferType;
        //文件信息
        public List<string> nameList;
        /// <summary>
        /// Copying this struct copies the List references, not the lists, so every copy shares the
        /// same name and file lists.
        /// </summary>
        public List<TransferFileInfo> fileList;
        public string thumbnail;
    };

    //任务状态
    public enum TaskState
    {
        Waiting = 0,//等待校验码传输
        CheckLocalFileInfo, //检验本地文件 
        Confirming, //等待其他端确认接收
        Reject, //拒绝接收
        Suspended, //任务挂起
        Transmitting,//传输中
        TransferCancel, //传输被取消 
        TransferDone, //传输完成
        Cancel,// 本端取消传输
        Oversized,// 文件大小超过阈值，拒绝传输
        
        TransferNoFile, //此设备没有这个文件，跨平台传输关系
        /// <summary>
        /// Members after Waiting count up implicitly: CheckLocalFileInfo is 1, Cancel 8, Oversized
        /// 9 and TransferNoFile 10; InError then jumps to 99 while RemoteInError is 11, so ordering
        /// by value does not follow declaration order.
        /// </summary>
        InError = 99,//任务执行异常
        RemoteInError = 11 //远程设备执行异常
    };

    //文件取消任务策略
    public enum CancelTaskPolicy
    {
        /// <summary>
        /// Implicit values are 0, 1 and 2, so DoNothing is what an uninitialised field of this type
        /// holds.
        /// </summary>
        DoNothing,
        DeleteUnfinished,
        DeleteTaskFile,
    }

    //传输文件结构体
    public struct TransferFileInfo
    {
        //文件唯一标识ID，传输组件分配，由接受端分配
        public string id;
        //文件名
        public string name;
        // 扩展名
        public string extensionName;
        //文件大小
        public long size;
        //文件校验码, string of hash code
        public string hashCode;
        //hash code check state, unused in sending progress
        public HashCheckState hashCodeCheckStat;

        //以下是接收端写入
        //文件绝对路径
        public string path;

        //相对路径
        public string relativePath;
        //文件传输状态
        public FileState stat;
        //任务错误码,只是文件本身，不参与网络传输
        public ErrorCode errorCode;
        //文件传输完成时间戳
        public long doneTime;

        public int progress;
        public long transferLength; // 1MB = 1048576Bytes

        public long offSet;
    };

    public struct FileTransferTask
    {
        /// <summary>
        /// The task keeps its own stat and hashCodeCheckStat next to the per-file values in
        /// requestInfo.fileList, so task-level and file-level state are separate values that can
        /// differ.
        /// </summary>
        public TaskState stat;
        public HashCheckState hashCodeCheckStat;
        public TaskType type;
        public int remotePort;
        public int localPort;
        public long bufferSize;
        public int progress;
        public FileTransferRequestInfo requestInfo;
    };

    //发送本机请求
    public struct ControlMsg
    {

        /// <summary>
        /// Both fields are private, so instances only exist with topic FileTransferRequest (0) and
        /// a null modelJson.
        /// </summary>
        ControlTopic topic;
        string modelJson;
    };

    public enum ControlTopic
    {
        /// <summary>
        /// FileTransferRequest is 0 and the rest count up to FileTransferEnd at 7.
        /// </summary>
        FileTransferRequest = 0,
        FileTransferConfirming, //接受端已收到请求
        FileDownloadRequest,
        CancelDownload,
        CancelDownloadResponse,
        FileDownloadEnd,
        TaskInBlockOutError,
        FileTransferEnd,
    };

    //传输控制
    public struct TransferFileControlRequest
    {
        // 任务ID
        public string taskId;
        // 文件关联ID
        public string socketSession;
        // 文件信息
        TransferFileInfo fileInfo;
        // 取消传输任务，删除任务文件
        CancelTaskPolicy cancelTaskPolicy;
    };


    //回应控制选项
    public struct FileTransferResponseInfo
    {
        // 任务ID
        public string taskId;
        public string senderDeviceId;
        public string receiveDeviceId;
        public string receiveDeviceName;

        public PhysicalDeviceType receiveDeviceType;
        public ResponseType type;
        public long maxFileSize;
        public long bufferSize;
    };

    //覆盖时候的策略
    public enum CoverStrategy
    {
        /// <summary>
        /// Skip is 0, so a default CoverStrategy skips rather than rewrites or appends.
        /// </summary>
        Skip,
        ReWrite,
        Append,
    };

    /// <summary>
    /// 日志
    /// </summary>
    internal enum logLevel
    {
        /// <summary>
        /// Internal, so only code inside this assembly can name these levels.
        /// </summary>
        info=0,
        debug=1,
        warning=2,
        error=3,
    }

}
