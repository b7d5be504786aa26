/*
 * Holds the display state of one file-transfer task for binding and maps reports from the transfer
 * SDK onto it. The notifying properties raise PropertyChanged only when the new value differs; Id,
 * FileName and TaskId are plain properties and raise nothing. SetMsg applies a FileTransferState
 * in two passes: the task state first sets message, color and visibilities, then any error code
 * other than NoError overwrites the message and, for most codes, hides the bars. When a task
 * reaches the local file check, SetMsg asks FileTransferHelper for the task's JSON description and
 * totals its file sizes, formatted by GetRateString.
 */
using QuickCastUI.FileTransfer;
using QuickCastUI.Utils;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;

namespace QuickCastUI.Models
{
    public class TaskModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One MiB, the size of the buffer that GetTask fills with the task's JSON in SetMsg;
        /// FileTransferHelper passes the same size to SdkInit.
        /// </summary>
        const int bufferSize = 1 * 1024 * 1024;//1M
        public int Id { get; set; }
        public string FileName { get; set; }


        public string TaskId { get; set; }

        int progress = 0;

        /// <summary>
        /// SetMsg sets 100 for the done, cancel and failed states and for most error codes; other
        /// values come from callers.
        /// </summary>
        public int Progress
        {
            get { return progress; }
            set {
                if (value != progress)
                {
                    progress = value;
                    OnPropertyChanged("Progress");
                }
            }
        }



        /// <summary>
        /// 进度条可视化  默认可视
        /// </summary>
        Visibility progressBarVisibility = Visibility.Visible;
        public Visibility ProgressBarVisibility
        {
            get { return progressBarVisibility; }
            set { 
                if(value != progressBarVisibility)
                {
                    progressBarVisibility = value;
                    OnPropertyChanged("ProgressBarVisibility");
                }
            }
        }

        /// <summary>
        /// Starts as the literal text "taskStateMsg" while TaskStateVisibility starts Collapsed;
        /// SetMsg assigns a real message and makes it visible.
        /// </summary>
        string taskStateMsg="taskStateMsg";

        /// <summary>
        /// 任务已发送，已取消等状态
        /// </summary>
        public string TaskStateMsg
        {
            get { return taskStateMsg; }
            set { 
                if(value != taskStateMsg)
                {
                    taskStateMsg = value;
                    OnPropertyChanged("TaskStateMsg");
                }
            }
        }
        /// <summary>
        /// Holds a color as a "#RRGGBB" string; SetMsg sets it.
        /// </summary>
        string taskStateForeground;
        public string TaskStateForeground
        {
            get { return taskStateForeground; }
            set
            {
                if (value != taskStateForeground)
                {
                    taskStateForeground = value;
                    OnPropertyChanged("TaskStateForeground");
                }
            }
        }

        Visibility taskStateVisibility = Visibility.Collapsed;

        /// <summary>
        /// 任务状态，已发送，已取消等显示状态
        /// </summary>
        public Visibility TaskStateVisibility
        {
            get { return taskStateVisibility; }
            set { 
                if(value != taskStateVisibility)
                {
                    taskStateVisibility = value;
                    OnPropertyChanged("TaskStateVisibility");
                }
            }
        }

        string transferRate;
        /// <summary>
        /// 传输率
        /// </summary>
        public string TransferRate
        {
            get { return transferRate; }
            set
            {
                if (value != transferRate)
                {
                    transferRate = value;
                    OnPropertyChanged("TransferRate");
                }
            }
        }
        /// <summary>
        /// TransferLength and SumFileSize hold preformatted text; SumFileSize is filled from
        /// GetRateString during the local file check.
        /// </summary>
        string transferLength;
        public string TransferLength
        {
            get { return transferLength; }
            set
            {
                if (value != transferLength)
                {
                    transferLength = value;
                    OnPropertyChanged("TransferLength");
                }
            }
        }
        string sumFileSize;
        public string SumFileSize
        {
            get { return sumFileSize; }
            set
            {
                if (value != sumFileSize)
                {
                    sumFileSize = value;
                    OnPropertyChanged("SumFileSize");
                }
            }
        }
        Visibility transferRateVisibility = Visibility.Collapsed;
        /// <summary>
        /// 传输率是否可视
        /// </summary>
        public Visibility TransferRateVisibility
        {
            get { return transferRateVisibility; }
            set { 
                if(value != transferRateVisibility)
                {
                    transferRateVisibility = value;
                    OnPropertyChanged("TransferRateVisibility");
                }
            }
        }
        /// <summary>
        /// 根据任务状态更改页面消息的显示
        /// </summary>
        /// <param name="taskState"></param>
        public void SetMsg(FileTransferState taskState) {

            // #FF4747 is the default foreground for every state; only Waiting and TransferDone
            // replace it, and the error-code pass below does not touch the foreground.
            TaskStateForeground = "#FF4747";

            switch (taskState.stat)
            {
                //等待中
                case TaskState.Waiting:
                    TaskStateMsg = "等待中...";
                    TaskStateForeground = "#999999";
                    TaskStateVisibility = Visibility.Visible;
                    break;
                //检查本地文件信息中
                case TaskState.CheckLocalFileInfo:
                    // The native GetTask writes the task's JSON into this 1 MiB array, reached
                    // through a reference to its first byte; a nonzero result leaves SumFileSize
                    // unchanged.
                    byte[] buffer = new byte[bufferSize];
                    int getTaskRes = FileTransferHelper.Instance.GetTask(taskState.taskId, ref buffer[0]);

                    if (getTaskRes == 0)
                    {
                        var s = Encoding.ASCII.GetString(buffer);
                        FileTransferTask task = ZenleZo.Tools.Utils.JsonHelper.FromJson<FileTransferTask>(s);

                        // Sums the sizes of every file in the request. Example: files of 1,048,576
                        // and 524,288 bytes total 1,572,864, which GetRateString shows as "1.5
                        // MB".
                        long sumFileSizel = 0;
                        foreach (var f in task.requestInfo.fileList)
                        {
                            sumFileSizel += f.size;
                        }

                        this.SumFileSize = GetRateString(sumFileSizel);
                    }
                  
                    break;

                //确认中;还没有确认的时候
                case TaskState.Confirming:
                    // Confirming, Suspended, TransferCancel, Oversized and TransferNoFile have
                    // empty cases, so the display keeps whatever the previous call set unless an
                    // error code follows.
                    break;

                //拒绝
                case TaskState.Reject:
                    // Rejection hides the progress bar but leaves the rate visibility as it was.
                    TaskStateMsg = "被拒绝";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    break;

                case TaskState.Suspended:
                    break;

                //传输中
                case TaskState.Transmitting:
                    // Transmitting clears and hides the state text and shows the transfer rate
                    // instead.
                    TaskStateMsg = "";//发送中
                    TaskStateVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Visible;
                    break;

                case TaskState.TransferCancel:
                    break;

                //发送完成
                case TaskState.TransferDone:
                    // Done keeps the progress bar visible at 100 and hides the rate.
                    TaskStateMsg = "已发送";
                    TaskStateVisibility = Visibility.Visible;
                    TaskStateForeground = "#3CBF7F";
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //取消状态
                case TaskState.Cancel:
                    // Cancel and both error states share one pattern: show the message, hide bar
                    // and rate, and set progress to 100.
                    TaskStateMsg = "取消发送";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                case TaskState.Oversized:
                    break;

                case TaskState.TransferNoFile:
                    break;

                //对方出错，任务终止
                case TaskState.RemoteInError:
                    TaskStateMsg = "对方进入阻断性错误导致任务终止";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //传输失败
                case TaskState.InError:
                    TaskStateMsg = "传输失败";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;
            }
            // This pass runs after the state switch, so an error code other than NoError replaces
            // the state's message. Example: state TransferDone with errorCode NetworkError ends
            // showing "网络错误" with the progress bar hidden.
            switch (taskState.errorCode)
            {
                // No error: what the state above has set stays.
                case ErrorCode.NoError:
                    break;

                //错误，初始值
                case ErrorCode.Error:
                  // Every code from Error through ConnectUnInit shows its message, hides bar and
                  // rate, and sets progress to 100.
                  TaskStateMsg = "错误，初始值";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //网络错误
                case ErrorCode.NetworkError:
                    TaskStateMsg = "网络错误";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //文件读写错误
                case ErrorCode.IOError:
                    TaskStateMsg = "文件读写错误";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //目标文件未找到
                case ErrorCode.FileNotExist:
                    TaskStateMsg = "目标文件不存在";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //目标文件夹未找到
                case ErrorCode.FolderNotExist:
                    TaskStateMsg = "目标文件夹不存在";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //未初始化
                case ErrorCode.UnInit:
                    TaskStateMsg = "没有初始化";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //已初始化
                case ErrorCode.Inited:
                    TaskStateMsg = "已经初始化过了";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //连接未初始化
                case ErrorCode.ConnectUnInit:
                    TaskStateMsg = "连接未初始化";
                    TaskStateVisibility = Visibility.Visible;
                    ProgressBarVisibility = Visibility.Collapsed;
                    TransferRateVisibility = Visibility.Collapsed;
                    Progress = 100;
                    break;

                //文件大小读取异常
                case ErrorCode.FileReadLengthAbnormal:
                    // Unlike the other codes, this one only shows its message, leaving the
                    // progress bar, rate and progress as the state pass set them.
                    TaskStateMsg = "文件大小读取异常";
                    TaskStateVisibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Byte thresholds for GetRateString: 1,048,576 per MB and 1,024 per KB.
        /// </summary>
        int rate_mb = 1 * 1024 * 1024;
        int rate_kb = 1 * 1024;

        /// <summary>
        /// Formats a byte count with one decimal: a value of at least rate_mb goes to MB, otherwise
        /// KB; zero or negative gives "0KB" without a space. Example: 1,536 gives "1.5 KB", 500
        /// gives "0.5 KB", 3,145,728 gives "3.0 MB". The decimal separator follows the current
        /// culture.
        /// </summary>
        public string GetRateString(long rate)
        {
            if (rate <= 0)
                return "0KB";
            else
            {
                string s;
                if (rate >= rate_mb)
                {
                    s = (rate * 1.0 / rate_mb).ToString("0.0") + " MB";
                }
                else
                {
                    s = (rate * 1.0 / rate_kb).ToString("0.0") + " KB";
                }

                return s;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only if a handler is attached; each setter passes its own
        /// property name as a literal string.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
