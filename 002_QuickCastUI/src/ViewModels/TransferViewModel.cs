/*
 * Drives the file-transfer page: it keeps the list of discovered devices, sends chosen files to
 * the selected device and answers offers from other machines. Discovery events fill deviceList and
 * SRDeciveList in step, so the two collections share indexes. A send starts in
 * TransferFileCommandExec and goes out as a SendFile event. SendFileEventExec receives it,
 * initialises the transfer library if needed, and hands off to a worker task that checks the
 * network, requests the transfer and adds a TaskModel. State and progress events find that
 * TaskModel by task id, and a single transfer window lists the tasks.
 */
using PC.Test.Wpf;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Prism.Unity;
using QuickCastUI.Control;
using QuickCastUI.FileTransfer;
using QuickCastUI.Models;
using QuickCastUI.Utils;
using QuickCastUI.Views;
using QuickCastUI.Views.Dialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenleZo;
using ZenleZo.Tools.Utils;
using ZenleZoScreen;
using System.Web;
using PhysicalDeviceModel = QuickCastUI.Models.PhysicalDeviceModel;
using SendFile = QuickCastUI.Models.SendFile;
using StopSendFile = QuickCastUI.Models.StopSendFile;
using static ZenleZo.Tools.Models.Definition;

namespace QuickCastUI.ViewModels
{
    /// <summary>
    /// The handlers make every change to the bound collections through viewDispatcher, which is
    /// captured in the constructor.
    /// </summary>
    public class TransferViewModel : ViewModelBase
    {
        IEventAggregator mEeventAggregator;

        IRegionManager mRegionManager;

        IDialogService mDialogService;

        /// <summary>
        /// Holds one ListBoxItemImage for each deviceList entry, at the same index. The refresh and
        /// leave handlers rely on this to update or remove both lists by one index.
        /// </summary>
        public ObservableCollection<ListBoxItemImage> SRDeciveList { get; set; } = new ObservableCollection<ListBoxItemImage>();
        public Dispatcher viewDispatcher = null;

        private ListBoxItemImage selectedListBoxItemImage;

        /// <summary>
        /// Null is ignored. Once a device is picked, a selection always remains and transfer stays
        /// enabled.
        /// </summary>
        public ListBoxItemImage SelectedListBoxItemImage {
            set {
                if(value != null)
                {
                    selectedListBoxItemImage = value;
                    IsEnabledTransfer = true;
                }
            }
            get => selectedListBoxItemImage;
        }

        public ObservableCollection<TaskModel> TaskModelList { get; set; } = new ObservableCollection<TaskModel>();

        /// <summary>
        /// Both values go to the transfer library's Init, both at construction and on any retry in
        /// SendFileEventExec.
        /// </summary>
        string deviceId = Computer.GetMacAddress();
        string deviceName = Computer.GetUserName();

        bool isFileTransferInit = false;

        /// <summary>
        /// Created when the first task is shown and then reused. Closing only hides it.
        /// </summary>
        TransferItemView transferTtemView;
        bool isEnabledTransfer;
        public bool IsEnabledTransfer
        {
            get => isEnabledTransfer;
            set
            {
                isEnabledTransfer = value;
                OnPropertyChanged("IsEnabledTransfer");
            }
        }
        ObservableCollection<PhysicalDeviceModel> mDeviceList = null;
        public ObservableCollection<PhysicalDeviceModel> deviceList
        {
            // Created on first read, so the getter never returns null and can also serve as the
            // lock object in the discover handler.
            get { if (mDeviceList == null) mDeviceList = new ObservableCollection<PhysicalDeviceModel>(); return mDeviceList; }
            set
            {
                SetProperty(ref mDeviceList, value);
            }
        }

        public TransferViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService)
        {
            mEeventAggregator = eventAggregator;
            mRegionManager = regionManager;
            mDialogService = dialogService;
            viewDispatcher = Application.Current.Dispatcher;

            // Screen task events mark the device with a running task. Transfer events update the
            // task list, and discovery events keep both device lists in step.
            ScreenHelper.Instance.TaskStarted += Instance_TaskStarted; ;
            ScreenHelper.Instance.TaskStoped += Instance_TaskStoped; ;
            FileTransferHelper.Instance.eventFTLog += FileTransfer_EventFTLog;
            FileTransferHelper.Instance.eventFTRequest += FileTransfer_EventFTRequest;
            FileTransferHelper.Instance.eventFTState += FileTransfer_EventFTState;
            FileTransferHelper.Instance.eventFTError += FileTransfer_EventFTError;
            FileTransferHelper.Instance.eventFTProgress += FileTransfer_EventFTProgress;

            ZenleZo.Services.Instance.PhysicalDeviceDiscovered += Instance_PhysicalDeviceDiscovered;
            ZenleZo.Services.Instance.PhysicalDeviceLeaved += Instance_PhysicalDeviceLeaved;
            ZenleZo.Services.Instance.PhysicalDeviceRefreshed += Instance_PhysicalDeviceRefreshed;

            ZenleZo.Services.Instance.PhysicalDeviceUpdated += Instance_PhysicalDeviceUpdated;

            // Send requests published on this event reach SendFileEventExec, including the ones
            // that SendFile(int, string) publishes.
            mEeventAggregator.GetEvent<SendFile>().Subscribe(SendFileEventExec);
            mEeventAggregator.GetEvent<StopSendFile>().Subscribe(StopSendFileEventExec);
            // Started at once, so incoming files can be received before anything is sent.
            isFileTransferInit = FileTransferHelper.Instance.Init(deviceId, deviceName) == 0;
        }

        private void Instance_TaskStoped(object sender, ZenleZoScreen.Models.TaskChanged e)
        {
            SetLastDevice(e, Visibility.Hidden);
        }

        private void Instance_TaskStarted(object sender, ZenleZoScreen.Models.TaskChanged e)
        {
            SetLastDevice(e, Visibility.Visible);
        }

        /// <summary>
        /// Every marker is hidden first, so at most one device shows one. Example: A shows its
        /// marker and a task starts with B; A is hidden and B becomes visible. A stop hides every
        /// marker, including the matching one. An empty list or an empty remote id changes nothing.
        /// </summary>
        void SetLastDevice(ZenleZoScreen.Models.TaskChanged dev, Visibility visibility)
        {
            if (SRDeciveList == null || SRDeciveList.Count < 1) return;
            if (string.IsNullOrEmpty(dev.remoteDeviceId)) return;
            foreach (var item in SRDeciveList)
            {
                item.ShowRecordVisibility = Visibility.Hidden;
            }
            var lastDevice = SRDeciveList.Where(m => m.Device.hardwareId == dev.remoteDeviceId).FirstOrDefault();
            if (lastDevice != null)
            {
                lastDevice.ShowRecordVisibility = visibility;
            }
        }



        private void Instance_PhysicalDeviceUpdated(object sender, ZenleZo.Model.DevicePropChangedMsg e)
        {
            foreach (var device in deviceList)
            {
                // This handler matches by hardware id, while the refresh and discover handlers
                // match by IP.
                if (device.hardwareId.Equals(e.physical_device_id))
                {
                    viewDispatcher.Invoke(() =>
                    {
                        // Only a non-empty "room_name" is applied. It goes to both the deviceList
                        // entry and the SRDeciveList entry with the same hardware id, and all
                        // other properties are ignored.
                        if (e.props.ContainsKey("room_name"))
                        {
                            var newName = e.props["room_name"].ToString();
                            
                            if (!string.IsNullOrEmpty(newName))
                            {
                                device.roomName = newName;
                                SRDeciveList.Where(m => m.Device.hardwareId == e.physical_device_id).FirstOrDefault().Device.roomName = newName;
                            }
                        }
                    });
                    break;
                }
            }
        }

        private void Instance_PhysicalDeviceRefreshed(object sender, ZenleZo.Model.PhysicalDeviceFoundMsg e)
        {
            // Only device types 1 and 2 are kept, the same filter the discover handler uses.
            if (e.physicalDevice.type != 1 && e.physicalDevice.type != 2) return;
            var physicalDeviceModel = ToModel.To(e.physicalDevice);

            for (int i = 0; i < deviceList.Count; i++)
            {
                if (deviceList[i].ip.Equals(e.physicalDevice.ip))
                {
                    // Invoke runs synchronously, so i still holds the matched index inside the
                    // lambda. The same index addresses the entry in SRDeciveList.
                    viewDispatcher.Invoke(() =>
                    {
                        // When foundBy is 2 and the refreshed data has no room name, the known
                        // name is kept instead of being blanked.
                        if (e.foundBy == 2 && string.IsNullOrEmpty(physicalDeviceModel.roomName))
                        {
                            physicalDeviceModel.roomName = deviceList[i].roomName;
                        }
                        ToModel.Update(deviceList[i], physicalDeviceModel);
                        ToModel.Update(SRDeciveList[i].Device, physicalDeviceModel);
                    });
                    return;
                }
            }
        }

        private void Instance_PhysicalDeviceLeaved(object sender, ZenleZo.Model.PhysicalDeviceLeaveMsg e)
        {
            for (int i = 0; i < deviceList.Count; i++)
            {
                if (deviceList[i].hardwareId.Equals(e.deviceId))
                {
                    // Removing at the same index from both lists keeps them aligned for later
                    // lookups by index.
                    viewDispatcher.Invoke(() =>
                    {
                        deviceList.RemoveAt(i);
                        SRDeciveList.RemoveAt(i);
                    });
                    return;
                }
            }
        }

        private void Instance_PhysicalDeviceDiscovered(object sender, ZenleZo.Model.PhysicalDeviceFoundMsg e)
        {
            if (e.physicalDevice.type != 1 && e.physicalDevice.type != 2) return;

            // The IP check and the synchronous add run under one lock. Two discover events for the
            // same IP therefore add it only once.
            lock (deviceList)
            {
                var deviceitem = deviceList.Where(m => m.ip.Equals(e.physicalDevice.ip)).FirstOrDefault();
                if (deviceitem == null)
                {
                    PhysicalDeviceModel physicalDeviceModel = ToModel.To(e.physicalDevice);
                    viewDispatcher.Invoke(() =>
                    {
                        deviceList.Add(physicalDeviceModel);
                        SRDeciveList.Add(new ListBoxItemImage()
                        {
                            Title = physicalDeviceModel.deviceName,
                            Device = physicalDeviceModel
                        });
                    });
                }
            }
        }

        #region 命令

        DelegateCommand<TaskModel> mCancelCommand;
        public DelegateCommand<TaskModel> CancelCommand =>
            mCancelCommand ?? (mCancelCommand = new DelegateCommand<TaskModel>(CancelCommandExec));

        DelegateCommand<Window> mMinCommand;
        public DelegateCommand<Window> MinCommand =>
            mMinCommand ?? (mMinCommand = new DelegateCommand<Window>(MinCommandExec));

        DelegateCommand<Window> mCloseCommand;
        public DelegateCommand<Window> CloseCommand =>
            mCloseCommand ?? (mCloseCommand = new DelegateCommand<Window>(CloseCommandExec));

        DelegateCommand mTransferFileCommand;
        public DelegateCommand TransferFileCommand =>
            mTransferFileCommand ?? (mTransferFileCommand = new DelegateCommand(TransferFileCommandExec));

        // 传输文件命令
        void TransferFileCommandExec()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.FileName = "选择文件夹.";
                openFileDialog.Multiselect = true;
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                var selectedFilePaths = openFileDialog.FileNames;
                if (selectedFilePaths.Length < 1)
                {
                    return;
                }

                // All chosen paths go as one comma-joined string with transfer type 0. For
                // example, two files become "C:\a.txt,C:\b.txt".
                SendFile(0, String.Join(",", selectedFilePaths));
            }
            catch (Exception ex)
            {
                LogHelper.Error("文件传输失败:" + ex.ToString());
                ShowToastMsg("文件传输失败", ToastType.Error);
            }
        }


        public void SendFile(int transferType, string fileNames)
        {
            // Nothing is sent until a device has been selected. The request goes out through the
            // event aggregator rather than straight to the library.
            if (SelectedListBoxItemImage == null) return;

            var sendFileEventModel = new SendFileEventModel()
            {
                Ip = SelectedListBoxItemImage.Device.ip,
                DeviceName = SelectedListBoxItemImage.Device.deviceName,
                TransferType = transferType,
                NameList = fileNames
            };
            mEeventAggregator.GetEvent<SendFile>().Publish(sendFileEventModel);
        }

        public void ShowToastMsg(string msg, ToastType toastType = ToastType.Error)
        {
            var toastMsgModel = new ToastMsgModel()
            {
                ToastType = toastType,
                Msg = msg
            };
            mEeventAggregator.GetEvent<ShowToastMsg>().Publish(toastMsgModel);
        }
        #endregion

        #region FileTransfer

        /// <summary>文件传输日志事件</summary>
        /// <param name="type">
        /// 0 -- 调试信息
        /// 1 -- 错误信息
        /// 2 -- 警告信息
        /// 3 -- 通知信息
        /// </param>
        /// <param name="text">日志文本</param>
        private void FileTransfer_EventFTLog(int type, string text)
        {
            Trace.WriteLine(String.Format("传输文件Log:{0}-{1}", type, text));
        }

        /// <summary>传输错误事件</summary>
        /// <param name="info">错误信息对象</param>
        private void FileTransfer_EventFTError(FileTransferError info)
        {
        }

        /// <summary>传输状态变化事件</summary>
        /// <param name="info">状态信息对象</param>
        private void FileTransfer_EventFTState(FileTransferState info)
        {
            Trace.WriteLine(String.Format("Instance_eventFTState:{0}-{1}", info.taskId, info.stat));
            // Tasks are added by a queued UI call, so a state or progress event can arrive before
            // its TaskModel is listed. Get then returns null and the update is dropped. At
            // CheckLocalFileInfo this handler blocks its caller for one second before the lookup.
            if (info.stat == TaskState.CheckLocalFileInfo)
            {
                Thread.Sleep(1000);
            }
            TaskModel taskModel = Get(info.taskId);
            if (taskModel != null)
            {
                taskModel.SetMsg(info);
            }
        }

        /// <summary>传输请求连接事件</summary>
        /// <param name="info">连接请求信息对象</param>
        private void FileTransfer_EventFTRequest(FileTransferRequestInfo info)
        {
            // The user is asked first. Accepted files go to this user's Downloads folder, and a
            // file of the same name already there is kept.
            viewDispatcher.BeginInvoke(new Action(() =>
            {
                string message = $"是否接收{info.senderDeviceName}({info.senderIp})发送的文件？";
                // The text is escaped because DialogParameters takes a query-style string, where
                // an & or = in a device name would split it. Any result other than Yes rejects the
                // request, including a dialog closed without a button.
                mDialogService?.ShowDialog("DialogYesOrNoDialog", new DialogParameters($"message={Uri.EscapeDataString(message)}"), (IDialogResult r) =>
                {
                    string savePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                    ResponseType type = r.Result == ButtonResult.Yes ? ResponseType.confirming : ResponseType.reject;
                    FileTransferHelper.Instance.FileTransferResponse(info.taskId, (int)type, savePath, (int)CoverStrategy.Skip);
                });
            }));
        }

        /// <summary>传输进度事件</summary>
        /// <param name="info">进度信息对象</param>
        private void FileTransfer_EventFTProgress(FileTransferProgress info)
        {
            Trace.WriteLine(String.Format("taskid:{0},progress:{1},transferLength:{2},transferRate:{3}", info.taskId, info.progress, info.transferLength, info.transferRate));
            TaskModel taskModel = Get(info.taskId);
            if (taskModel == null)
            {
                return;
            }
            // GetRateString formats the raw counts, and the rate gets a "/S" suffix.
            taskModel.TransferLength = taskModel.GetRateString(info.transferLength);
            taskModel.TransferRate = taskModel.GetRateString(info.transferRate) + "/S";
            taskModel.Progress = info.progress;
        }
        private async void CancelCommandExec(TaskModel taskModel)
        {
            try
            {
                // A task at 100 percent is removed without asking. An unfinished task is cancelled
                // only after the user confirms, and the cancel call itself does not take it off
                // the list.
                if (taskModel.Progress == 100)
                {
                    Remove(taskModel);
                }
                else
                {
                    mDialogService?.ShowDialog("DialogYesOrNoDialog", new DialogParameters($"message={"确定取消发送？"}"), (IDialogResult r) =>
                   {
                       if (r.Result == ButtonResult.Yes)
                       {
                           if (FileTransferHelper.Instance.CancelFileTransfer(taskModel.TaskId, " ") == 0)
                           { 
                           }
                       }
                   });
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("发送任务取消失败:" + ex.ToString());
            }

        }
        private async void MinCommandExec(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }

        private async void CloseCommandExec(Window window)
        {
            try
            {
                // Only Yes stops every transfer, clears the task list and hides the transfer
                // window. Any other answer leaves the transfers running.
                mDialogService?.ShowDialog("DialogYesOrNoDialog", new DialogParameters($"message={"您正在传输文件，确定要关闭传输弹窗？\r\n关闭后将停止传输"}"), (IDialogResult r) =>
                {
                    if (r.Result == ButtonResult.Yes)
                    {
                        StopSendFileEventExec();
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.Error("发送任务取消失败:" + ex.ToString());
            }

        }

        /// <summary>
        /// The library is initialised with this machine's MAC-derived id and user name when the
        /// page is created. If initialisation failed, the flag stays false and each send tries
        /// again.
        /// </summary>
        private void SendFileEventExec(SendFileEventModel model)
        {
            int ret = 0;
            if (!isFileTransferInit)
            {
                ret = FileTransferHelper.Instance.Init(deviceId, deviceName);
                if (ret != 0)
                {
                    ShowToastMsg("文件传输-初始化失败", ToastType.Error);
                    return;
                }
                isFileTransferInit = true;
            }
            // Reached only after a successful initialisation, whether now or earlier.
            SendFile(model.Ip, model.DeviceName, model.TransferType, model.NameList);
        }

        private void StopSendFileEventExec()
        {
            FileTransferHelper.Instance.StopAll();
            // Remove only queues each removal on the UI thread, so this loop does not change the
            // collection it is enumerating.
            foreach (var taskModel in TaskModelList)
            {
                Remove(taskModel);
            }
            CloseTransferWindow();
        }

        public void SendFile(string ip, string deviceName, int transferType, string fileNames)
        {
            // The network check and the request run on a worker task, so the caller returns before
            // any TaskModel exists.
            Task.Run(async () =>
            {
                string availableIp = await IPConnectTest(ip);
                if (string.IsNullOrEmpty(availableIp))
                {
                    return;
                }

                int ret = 0;
                byte[] bytes_taskid = new byte[514];
                // The helper fills the buffer through a reference to its first byte. A result of 1
                // is reported as the two machines not sharing a Wi-Fi network.
                ret = FileTransferHelper.Instance.RequestFileTransfer(availableIp, transferType, fileNames, ref bytes_taskid[0]);
                if (ret == 1)
                {
                    ShowToastMsg(string.Format("请确保与{0}在同一Wi-Fi网络", deviceName), ToastType.Error);
                    return;
                }


                // The task id is the ASCII text before the first zero byte, and the rest of the
                // buffer is ignored.
                var temp = Encoding.ASCII.GetString(bytes_taskid).Split("\0");
                string taskId = temp[0];

                // The list entry is keyed by this id, which later state and progress events carry
                // to find it.
                Add(new TaskModel()
                {
                    TaskId = taskId,
                    FileName = "发送->" + deviceName,
                });
            });
        }


        #endregion

        #region 文件传输列表
        /// <summary>
        /// The add runs later on the UI thread, under the same lock as Get, and also opens the
        /// transfer window so a new task is always visible.
        /// </summary>
        public void Add(TaskModel item)
        {
            lock (TaskModelList)
            {
                viewDispatcher.BeginInvoke(new Action(() =>
                {
                    lock (TaskModelList) TaskModelList.Add(item);
                    ShowTransferWindow();
                }));
            }
        }

        public TaskModel Get(string taskId)
        {
            lock (TaskModelList)
            {
                return TaskModelList.Where(m => m.TaskId == taskId).FirstOrDefault();
            }
        }

        public void Remove(TaskModel item)
        {
            // The outer lock covers only the queuing. The list itself changes later on the UI
            // thread under the inner lock, as in Add.
            lock (TaskModelList)
            {
                viewDispatcher.BeginInvoke(new Action(() =>
                {
                    lock (TaskModelList) TaskModelList.Remove(item);
                }));
            }
        }
        #endregion

        private void ShowTransferWindow()
        {
            // The window is built once with this view model as its data context, so it binds to
            // TaskModelList and to the commands here.
            if (transferTtemView == null)
            {
                transferTtemView = new TransferItemView();
                transferTtemView.DataContext = this;
            }
            transferTtemView.Show();
        }

        private void CloseTransferWindow()
        {
            if (transferTtemView != null)
            {
                // Hiding keeps the window object, so the next ShowTransferWindow can show it
                // again.
                transferTtemView.Hide();
            }
        }

        private async Task<string> IPConnectTest(string ip)
        {
            // A null or empty IP fails silently, while a whitespace-only one shows a toast. Every
            // failure returns an empty string, and SendFile stops on that.
            if (string.IsNullOrEmpty(ip)) return "";
            if (string.IsNullOrWhiteSpace(ip))
            {
                ShowToastMsg("IP不能为空", ToastType.Error);
                return "";
            }

            string availableIp = await ZenleZo.Utils.WifiHelper.Instance.GetCorrectSvrIp(ip);
            // The helper's wifiNotOpen marker is checked before the empty check, so it gets its
            // own message.
            if (ZenleZo.Utils.WifiHelper.wifiNotOpen.Equals(availableIp))
            {
                ShowToastMsg("请检查本机wifi是否打开", ToastType.Error);
                return "";
            }

            // An empty answer leads to a radio-state check, then a scan of nearby networks if none
            // are known yet. If the radio is on, the user is asked to join the same network and
            // the empty string is returned.
            if (string.IsNullOrEmpty(availableIp))
            {
                bool ret = false;
                var wifiStat = await ZenleZo.Utils.WifiHelper.Instance.GetWifiState();
                if (wifiStat != Windows.Devices.Radios.RadioState.On)
                {
                    ShowToastMsg("请检查本机wifi是否打开", ToastType.Error);
                    return "";
                }
                if (ZenleZo.Utils.WifiHelper.Instance.wifi_surround.Count <= 0)
                {
                    ret = await ZenleZo.Utils.WifiHelper.Instance.TryGetWifiSurround(2);
                    if (ZenleZo.Utils.WifiHelper.Instance.wifi_surround.Count <= 0)
                    {
                        var stat = await ZenleZo.Utils.WifiHelper.Instance.GetWifiState();
                        if (stat != Windows.Devices.Radios.RadioState.On)
                        {
                            ShowToastMsg("请检查本机wifi是否打开", ToastType.Error);
                            return "";
                        }
                    }
                }
                ShowToastMsg("请确保与大屏在同一Wi-Fi网络", ToastType.Error);
            }
            return availableIp;
        }

    }
}
