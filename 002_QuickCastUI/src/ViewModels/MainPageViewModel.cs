/*
 * Drives the main screen-casting page. It keeps two parallel lists of discovered displays and
 * picks a target Device, either from that list or from a six-digit screen code. It checks that the
 * display's IP can be reached over Wi-Fi, then starts or stops cast and remote-control tasks
 * through ScreenHelper. Task start, stop and error events from ScreenHelper feed back into
 * IsInScreenCast and IsInRemoteCtrl, whose setters rewrite the bound button texts, tips and
 * enabled flags. A background loop started from the constructor pings the current Device every
 * second and publishes a network-quality text, while the last TaskChanged received is shared state
 * that cast-mode commands and the receiver list depend on.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using QuickCastUI.Control;
using QuickCastUI.Models;
using QuickCastUI.Utils;
using QuickCastUI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Windows.Devices.Radios;
using ZenleZo;
using ZenleZo.Model;
using ZenleZo.Tools;
using static ZenleZo.Tools.Models.Definition;
using static ZenleZo.Tools.Models.NonDefinition;
using ZenleZo.Tools.Utils;
using ZenleZo.Tools.Utils.WlanClient;
using ZenleZo.Utils;
using ZenleZoScreen;
using ZenleZoScreen.Models;

namespace QuickCastUI.ViewModels
{
  /// <summary>
  /// Registered as a Prism navigation target that is always reused, so all page state lives on this
  /// one instance, which is also the DataContext of the device-finder dialog.
  /// </summary>
  public class MainPageViewModel : ViewModelBase, INavigationAware
  {

    private IEventAggregator mEeventAggregator;
    private IRegionManager mRegionManager;
    private IDialogService mDialogService;

    private const string noTaskCastText = "一键投屏";

    private const string hasTaskCastText = "停止投屏";

    private const string noTaskRemoteText = "遥控大屏";

    private const string hasTaskRemoteText = "停止遥控";

    private const string noTaskRemoteTips = "通过电脑操控大屏";

    private const string hasTaskRemoteTips = "投屏中暂不可用";

    private const string noTaskCastTips = "一键实现投屏";

    private const string inTaskCastTips = "正在投屏中";

    private const string hasTaskCastTips = "遥控中暂不可用";

    /// <summary>
    /// Captured from Application.Current in the constructor before Init runs, so event handlers can
    /// marshal collection and property changes onto the UI thread through it.
    /// </summary>
    public System.Windows.Threading.Dispatcher viewDispatcher = null;

    private DeviceFindDialog deviceFindDialog;

    private DeviceCastModeDialog deviceCastModeDialog;

    /// <summary>
    /// Interface whose traffic is being monitored; the network loop compares it by Description each
    /// round to decide whether the monitor must be rebuilt.
    /// </summary>
    private NetworkInterface ni = null;

    private string instanceName = "";

    /// <summary>
    /// Rebuilt whenever ni changes; currentWifiAdapter is the adapter in this monitor whose Name
    /// equals the sanitized description of ni, or null when none matches, in which case the speed
    /// text falls back to 0Kbps.
    /// </summary>
    private NetworkMonitor monitor = null;

    private NetworkAdapter currentWifiAdapter = null;

    /// <summary>
    /// Ring buffer of the last 15 ping samples in milliseconds, with pingCount as the next slot,
    /// wrapped by modulo before each write; slots never written stay 0 and are skipped when
    /// averaging.
    /// </summary>
    private long[] averageRoundTripTime = new long[15];
    private int pingCount = 0;

    private string deviceId = "000001";

    private string deviceName = "闪投屏_PC";

    private bool isFileTransferInit = false;

    private bool isStartTaskInfo = false;

    /// <summary>
    /// Last TaskChanged reported by TaskStarted for any device; SendCmdCastMode and the receiver
    /// list read its actionId, so both need at least one task to have started.
    /// </summary>
    private TaskChanged taskChanged = null;

    private TaskInfo taskInfo = null;

    /// <summary>
    /// Receivers reported by the SDK list event, rebuilt wholesale on each event with the local
    /// entry placed first.
    /// </summary>
    public ObservableCollection<ListBoxItemImage> SRDeciveList { get; set; } = new ObservableCollection<ListBoxItemImage>();

    /// <summary>
    /// UI items for discovered devices, kept index-aligned with deviceList: the leave and refresh
    /// handlers use the same index in both lists.
    /// </summary>
    public ObservableCollection<ListBoxItemImage> BTDeciveList { get; set; } = new ObservableCollection<ListBoxItemImage>();

    private string mCurrentPageName;
    public string CurrentPageName
    {
      get { return mCurrentPageName; }
      set { SetProperty(ref mCurrentPageName, value); }
    }

    private PhysicalDeviceModel device = null;
    /// <summary>
    /// The setter also raises DeviceName so bindings to the name refresh when the target changes;
    /// DeviceName is null while Device is null.
    /// </summary>
    public PhysicalDeviceModel Device
    {
      get { return device; }
      set
      {
        if (SetProperty(ref device, value))
        {
          OnPropertyChanged(nameof(DeviceName));
        }
      }
    }

    public string DeviceName => Device?.deviceName;

    private string mCastText = "一键投屏";
    public string castText
    {
      get => mCastText;
      set { SetProperty(ref mCastText, value); }
    }

    private string mCastTips = "一键实现投屏";
    public string castTips
    {
      get => mCastTips;
      set { SetProperty(ref mCastTips, value); }
    }

    private string mRemoteText = "遥控大屏";
    public string remoteText
    {
      get => mRemoteText;
      set { SetProperty(ref mRemoteText, value); }
    }

    private string mRemoteTips = "通过电脑操控大屏";
    public string remoteTips
    {
      get => mRemoteTips;
      set { SetProperty(ref mRemoteTips, value); }
    }

    public bool mCopyScreenBtnChecked = true;
    /// <summary>
    /// Copy and extend are kept mutually exclusive: each setter writes the other's backing field
    /// directly, avoiding a second pass through its setter, and raises its notification, so setting
    /// this to false flips ExtendScreenBtnChecked to true.
    /// </summary>
    public bool CopyScreenBtnChecked
    {
      get { return mCopyScreenBtnChecked; }
      set
      {
        if (SetProperty(ref mCopyScreenBtnChecked, value))
        {
          mExtendScreenBtnChecked = !value;
          OnPropertyChanged(nameof(ExtendScreenBtnChecked));
        }
      }
    }

    public bool mUseAudio = true;
    public bool UseAudio
    {
      get { return mUseAudio; }
      set
      {
        SetProperty(ref mUseAudio, value);
      }
    }

    public bool mArrowRemoteCtrl = true;
    public bool ArrowRemoteCtrl
    {
      get { return mArrowRemoteCtrl; }
      set
      {
        SetProperty(ref mArrowRemoteCtrl, value);
      }
    }

    private bool mExtendScreenBtnChecked = false;
    public bool ExtendScreenBtnChecked
    {
      get { return mExtendScreenBtnChecked; }
      set
      {
        if (SetProperty(ref mExtendScreenBtnChecked, value))
        {
          mCopyScreenBtnChecked = !value;
          OnPropertyChanged(nameof(CopyScreenBtnChecked));
        }
      }
    }

    private bool mIsInScreenCast = false;
    /// <summary>
    /// On a real change the cast label and tips and the remote tips switch between the idle and
    /// busy constants; the two enable flags are re-raised even when the value did not change.
    /// </summary>
    public bool IsInScreenCast
    {
      get { return mIsInScreenCast; }
      set
      {
        if (SetProperty(ref mIsInScreenCast, value))
        {
          if (mIsInScreenCast)
          {
            castText = hasTaskCastText;
            castTips = inTaskCastTips;

            remoteTips = hasTaskRemoteTips;
          }
          else
          {
            castText = noTaskCastText;
            castTips = noTaskCastTips;

            remoteTips = noTaskRemoteTips;
          }
        }

        OnPropertyChanged(nameof(RemoteCtrlIsEnabled));
        OnPropertyChanged(nameof(SetParamIsEnabled));
      }
    }

    /// <summary>
    /// Casting and remote control exclude each other: each button is enabled only while the other
    /// task is not flagged as running.
    /// </summary>
    public bool ScreenCastIsEnabled { get { return !IsInRemoteCtrl; } }

    private bool mIsInRemoteCtrl = false;
    public bool IsInRemoteCtrl
    {
      get { return mIsInRemoteCtrl; }
      set
      {
        if (SetProperty(ref mIsInRemoteCtrl, value))
        {
          if (mIsInRemoteCtrl)
          {
            remoteText = hasTaskRemoteText;
            castTips = hasTaskCastTips;
          }
          else
          {
            remoteText = noTaskRemoteText;
            castTips = noTaskCastTips;
          }

          OnPropertyChanged(nameof(ScreenCastIsEnabled));
          OnPropertyChanged(nameof(SetParamIsEnabled));
        }
      }
    }

    public bool RemoteCtrlIsEnabled { get { return !IsInScreenCast; } }

    /// <summary>
    /// True when both flags are equal, which in normal use means both tasks are idle, so parameters
    /// can be changed only when no single task is active.
    /// </summary>
    public bool SetParamIsEnabled { get { return IsInScreenCast == IsInRemoteCtrl; } }

    private string mNetworkSpeed;
    public string NetworkSpeed
    {
      get { return mNetworkSpeed; }
      set { SetProperty(ref mNetworkSpeed, value); }
    }

    private string mWaringIconToolTip;
    public string WaringIconToolTip
    {
      get { return mWaringIconToolTip; }
      set { SetProperty(ref mWaringIconToolTip, value); }
    }

    private bool isCheckCastWindow = false;
    /// <summary>
    /// Checking this sends the window cast mode for the current task and clears the receiver
    /// selection; the receiver-list handler writes the backing field directly so that a mode
    /// reported by the SDK is not sent back.
    /// </summary>
    public bool IsCheckCastWindow
    {
      get { return isCheckCastWindow; }
      set
      {
        SetProperty(ref isCheckCastWindow, value);
        if (value)
        {
          SendCmdCastMode(taskChanged.actionId, CastModel.CastWindow);
          SelectedListBoxItemImage = null;
        }
      }
    }

    private bool isCheckCastFullScreen = false;
    /// <summary>
    /// Checking this opens the full-screen target choice, or sends the mode directly when only one
    /// receiver exists.
    /// </summary>
    public bool IsCheckCastFullScreen
    {
      get { return isCheckCastFullScreen; }
      set
      {
        SetProperty(ref isCheckCastFullScreen, value);
        if (value)
          ShowFullScreenDialogCommandExec();
      }
    }

    private bool isCheckCastSplitScreen = false;
    public bool IsCheckCastSplitScreen
    {
      get { return isCheckCastSplitScreen; }
      set
      {
        SetProperty(ref isCheckCastSplitScreen, value);
        if (value)
        {
          SendCmdCastMode(taskChanged.actionId, CastModel.CastSplitScreen);
          SelectedListBoxItemImage = null;
        }
      }
    }

    private Visibility castSplitScreenVisibility = Visibility.Visible;
    public Visibility CastSplitScreenVisibility
    {
      get { return castSplitScreenVisibility; }
      set { SetProperty(ref castSplitScreenVisibility, value); }
    }

    /// <summary>
    /// Builds a small JSON command from cmd 18, the integer value of castModel and taskId, for
    /// example taskId 42 gives {"cmd":18, "mode":&lt;mode value&gt;,"taskId":42}; the doubled
    /// braces in the format emit literal braces. It is sent on the channel of the last started
    /// task, so taskChanged must be set.
    /// </summary>
    void SendCmdCastMode(long taskId, CastModel castModel)
    {
      int cmd = 18;
      int mode = (int)castModel;

      string param = string.Format("{{\"cmd\":{0}, \"mode\":{1},\"taskId\":{2}}}", cmd, mode, taskId);
      Trace.WriteLine("param " + param);

      int ret = ScreenHelper.Instance.SendCustomCmd(taskChanged.actionId, param);
      Trace.WriteLine($"ret {ret}");
    }

    private bool isCheckTansferPage = false;

    public bool IsCheckTansferPage
    {
      get { return isCheckTansferPage; }
      set
      {
        SetProperty(ref isCheckTansferPage, value);
      }
    }

    private string screenCode = null;

    /// <summary>
    /// Typing a sixth digit starts a connection at once: the command runs only when the new text
    /// differs, parses as an int and has length 6, so "12345" waits while "123456" connects; other
    /// lengths are left to the explicit command.
    /// </summary>
    public string ScreenCode
    {
      get { return screenCode; }
      set
      {
        if (value != screenCode)
        {
          screenCode = value;

          if (IsNumberic(screenCode))
          {
            int length = screenCode.Length;
            if (length == 6)
            {
              ScreenCodeBtnCommandExec();
            }
          }
        }
      }
    }

    private bool isCheckConnect = false;
    public bool IsCheckConnect
    {
      get { return isCheckConnect; }
      set
      {
        SetProperty(ref isCheckConnect, value);
      }
    }

    private bool isConnectTest = false;
    /// <summary>
    /// Set while the IP test started from a screen code runs; a change is raised only when the
    /// value differs.
    /// </summary>
    public bool IsConnectTest
    {
      get { return isConnectTest; }
      set
      {
        if (value == isConnectTest) return;
        isConnectTest = value;
        OnPropertyChanged(nameof(IsConnectTest));
      }
    }

    private bool isShowArrow = true;
    public bool IsShowArrow
    {
      get { return isShowArrow; }
      set { isShowArrow = value; OnPropertyChanged(nameof(IsShowArrow)); }
    }

    private ObservableCollection<PhysicalDeviceModel> mDeviceList = null;
    /// <summary>
    /// Created lazily on first read; the discovery handler also uses this instance as its lock
    /// object.
    /// </summary>
    public ObservableCollection<PhysicalDeviceModel> deviceList
    {
      get { if (mDeviceList == null) mDeviceList = new ObservableCollection<PhysicalDeviceModel>(); return mDeviceList; }
      set { SetProperty(ref mDeviceList, value); }
    }

    private ListBoxItemImage selectedListBoxItemImage = null;
    /// <summary>
    /// Picking a receiver sends the full-screen cast mode for that receiver's TaskId and hides the
    /// cast-mode dialog, which must already exist; the receiver-list handler restores the selection
    /// through the backing field so nothing is resent or hidden.
    /// </summary>
    public ListBoxItemImage SelectedListBoxItemImage {
      get { return selectedListBoxItemImage; }
      set { 
        selectedListBoxItemImage = value;
        OnPropertyChanged(nameof(SelectedListBoxItemImage));

        if (selectedListBoxItemImage != null)
        {
          SendCmdCastMode((long)selectedListBoxItemImage.TaskId, CastModel.CastFullScreen);
          deviceCastModeDialog.Hide();
        }
      }
    }

    private ListBoxItemImage selectedDecive = null;
    public ListBoxItemImage SelectedDecive
    { 
      get { return selectedDecive; }
      set { 
        selectedDecive = value;
        OnPropertyChanged(nameof(SelectedDecive));
      }
    }

    private DelegateCommand mShowDeviceDialogBtnCommand = null;
    /// <summary>
    /// Commands are created on first access and cached, so bindings always receive the same
    /// instance.
    /// </summary>
    public DelegateCommand ShowDeviceDialogBtnCommand { get => mShowDeviceDialogBtnCommand ?? (mShowDeviceDialogBtnCommand = new DelegateCommand(ShowDeviceDialogBtnCommandExec)); }
    private DelegateCommand<object> mConnectBtnCommand = null;
    public DelegateCommand<object> ConnectBtnCommand { get => mConnectBtnCommand ?? (mConnectBtnCommand = new DelegateCommand<object>(ConnectBtnCommandExec)); }

    private DelegateCommand mScreenCodeBtnCommand = null;
    public DelegateCommand ScreenCodeBtnCommand { get => mScreenCodeBtnCommand ?? (mScreenCodeBtnCommand = new DelegateCommand(ScreenCodeBtnCommandExec)); }

    private DelegateCommand mShowFullScreenDialogCommand = null;
    public DelegateCommand ShowFullScreenDialogCommand { get => mShowFullScreenDialogCommand ?? (mShowFullScreenDialogCommand = new DelegateCommand(ShowFullScreenDialogCommandExec)); }

    private DelegateCommand mDiscoverBtnCommand = null;
    public DelegateCommand DiscoverBtnCommand { get => mDiscoverBtnCommand ?? (mDiscoverBtnCommand = new DelegateCommand(DiscoverBtnCommandExec)); }

    private DelegateCommand mSelectCopyScreenBtnCommand = null;
    public DelegateCommand SelectCopyScreenBtnCommand { get => mSelectCopyScreenBtnCommand ?? (mSelectCopyScreenBtnCommand = new DelegateCommand(SelectCopyScreenBtnCommandExec)); }

    private DelegateCommand mSelectExtendScreenBtnCommand = null;
    public DelegateCommand SelectExtendScreenBtnCommand { get => mSelectExtendScreenBtnCommand ?? (mSelectExtendScreenBtnCommand = new DelegateCommand(SelectExtendScreenBtnCommandExec)); }

    private DelegateCommand mCastBtnCommand = null;
    public DelegateCommand CastBtnCommand { get => mCastBtnCommand ?? (mCastBtnCommand = new DelegateCommand(CastBtnCommandExec)); }

    private DelegateCommand mRemoteBtnCommand = null;
    public DelegateCommand RemoteBtnCommand { get => mRemoteBtnCommand ?? (mRemoteBtnCommand = new DelegateCommand(RemoteBtnCommandExec)); }

    /// <summary>
    /// The dispatcher is stored before Init because the handlers Init subscribes use it to reach
    /// the UI thread.
    /// </summary>
    public MainPageViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService)
    {
      mEeventAggregator = eventAggregator;
      mRegionManager = regionManager;
      mDialogService = dialogService;
      viewDispatcher = Application.Current.Dispatcher;
      Init();
    }

    /// <summary>
    /// Subscribes to ScreenHelper task events, Services device events and two aggregator events,
    /// then launches the endless network-status loop without awaiting it.
    /// </summary>
    private void Init()
    {
      CurrentPageName = "主页面";
      castText = noTaskCastText;

      ScreenHelper.Instance.TaskStarted += Instance_TaskStarted;
      ScreenHelper.Instance.TaskStoped += Instance_TaskStoped;
      ScreenHelper.Instance.TaskErrored += Instance_TaskErrored;
      ScreenHelper.Instance.TaskMsgLogs += Instance_TaskMsgLogs;
      ScreenHelper.Instance.TaskSRDeviceListEvent += Instance_TaskSRDeviceListEvent;
      ScreenHelper.Instance.TaskScreenTaskInitEvent += Instance_TaskScreenTaskInitEvent;

      Services.Instance.PhysicalDeviceDiscovered += Instance_PhysicalDeviceDiscovered;
      Services.Instance.PhysicalDeviceLeaved += Instance_PhysicalDeviceLeaved;
      Services.Instance.PhysicalDeviceRefreshed += Instance_PhysicalDeviceRefreshed;

      Services.Instance.PhysicalDeviceUpdated += Instance_PhysicalDeviceUpdated;

      mEeventAggregator.GetEvent<local_physical_device_info>().Subscribe(LocalPhysicalDevice_infoEventExec);
      mEeventAggregator.GetEvent<RequestWindowColse>().Subscribe(RequestWindowColseEventExec);

      CheckNetworkStatus();
    }

    /// <summary>
    /// Prism passes the target device in the "device" parameter; a missing or differently typed
    /// value leaves the current Device untouched.
    /// </summary>
    public void OnNavigatedTo(NavigationContext navigationContext)
    {
      PhysicalDeviceModel dev = navigationContext.Parameters["device"] as PhysicalDeviceModel;
      if (dev == null) return;
      LoadTargetDevice(dev);
    }

    /// <summary>
    /// Returning true makes Prism reuse this instance for every navigation to the page.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
      return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {

    }

    /// <summary>
    /// Rebuilds the receiver list from the SDK's JSON. The selected TaskId is saved first because
    /// Clear drops the items, and after the rebuild the selection is restored by TaskId, becoming
    /// null if that receiver is gone.
    /// </summary>
    private void Instance_TaskSRDeviceListEvent(object sender, string jsonData)
    {
      try
      {
        if(string.IsNullOrEmpty(jsonData))
          return;

        long selectedTaskid = 0;
        if (SelectedListBoxItemImage != null)
        {
          selectedTaskid = SelectedListBoxItemImage.TaskId;
        }

        // The list is cleared before parsing, so a payload without statusList leaves it empty.
        SRDeciveList.Clear();
        SDKCmdDeviceList cmdDeviceList = JsonHelper.FromJson<SDKCmdDeviceList>(jsonData);
        if (cmdDeviceList.statusList == null)
          return;

        // The reported mode checks the matching radio through its backing field so no cast-mode
        // command is sent back: 1000 maps to window, 1001 to full screen and 1002 to split screen,
        // and any other value changes nothing.
        switch (cmdDeviceList.currentMode)
        {
          case 1000:
            isCheckCastWindow = true;
            OnPropertyChanged(nameof(IsCheckCastWindow));
            break;
          case 1001:
            isCheckCastFullScreen = true;
            OnPropertyChanged(nameof(IsCheckCastFullScreen));
            break;
          case 1002:
            isCheckCastSplitScreen = true;
            OnPropertyChanged(nameof(IsCheckCastSplitScreen));
            break;
        }
        foreach (var item in cmdDeviceList.statusList)
        {
          ListBoxItemImage image = new ListBoxItemImage()
          {
            Margin = new Thickness(0, 0, 8, 8),
            Title = item.deviceName,
            FontSize = 12,
            Width = 136,
            Height = 120,
            BorderWidth = 136,
            BorderHeigth = 120,
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(4),
            NormalForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")),
            NormalBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF")),
            NormalBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE")),
            IconWidth = 48,
            IconHeigth = 48,
            TaskId = Convert.ToInt64(item.taskId),
          };
          // Device types 1 and 2 get the Android icon, 4 and 5 the pad icon, and 3, 6 and every
          // other value the PC icon.
          switch (item.deviceType)
          {
            case 1://手机
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionAndroid.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionAndroid.png", UriKind.Relative));
              break;
            case 2:
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionAndroid.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionAndroid.png", UriKind.Relative));
              break;
            case 3://windows
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionPC.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionPC.png", UriKind.Relative));
              break;
            case 4://Android--pad
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionPad.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionPad.png", UriKind.Relative));
              break;
            case 5:
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionPad.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionPad.png", UriKind.Relative));
              break;
            case 6:
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionPC.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionPC.png", UriKind.Relative));
              break;
            default://windows
              image.NormalIcon = new BitmapImage(new Uri("/Resource/Images/radionPC.png", UriKind.Relative));
              image.SelectedIcon = new BitmapImage(new Uri("/Resource/Images/radionPC.png", UriKind.Relative));
              break;
          }

          // Long names are cut to 11 characters plus an ellipsis, so a 15-character name shows its
          // first 11 characters followed by "...".
          if (item.deviceName.Length > 11)
          {
            image.Title = item.deviceName.Substring(0, 11) + "...";
          }
          // The receiver whose task id equals the last started task's actionId is the local one;
          // it is flagged and kept at index 0.
          if (Convert.ToInt64(item.taskId) == taskChanged.actionId)
          {
            image.IsLocal = true;
            SRDeciveList.Insert(0, image);
          }
          else
          {
            SRDeciveList.Add(image);
          }
        }

        selectedListBoxItemImage = SRDeciveList.Where(m => m.TaskId == selectedTaskid).FirstOrDefault();
        OnPropertyChanged(nameof(SelectedListBoxItemImage));
        // With a single receiver, split screen and the arrow are hidden, and full-screen mode is
        // sent without the chooser dialog.
        CastSplitScreenVisibility = SRDeciveList.Count == 1 ? Visibility.Collapsed : Visibility.Visible;
        IsShowArrow = SRDeciveList.Count == 1 ? false : true;
      }
      catch (Exception)
      {
        // Any parse or conversion failure, such as a taskId that Convert.ToInt64 rejects, is
        // reported as a toast on the UI thread.
        viewDispatcher.Invoke(() =>
        {
          ShowToastMsg("解析cmd19失败", ToastType.Warning);
        });
      }
    }

    /// <summary>
    /// Forwards the SDK's task-init info to StartTask only while isStartTaskInfo is set;
    /// DiscoverBtnCommandExec clears that flag.
    /// </summary>
    private void Instance_TaskScreenTaskInitEvent(object sender, TaskInfo e)
    {
      if (isStartTaskInfo)
      {
        ScreenHelper.Instance.StartTask(e);
      }
    }

    /// <summary>
    /// Only a non-empty room_name property is applied, to both the model in deviceList and the
    /// matching BTDeciveList item; other properties are ignored and the loop stops at the first
    /// device with the same hardware id.
    /// </summary>
    private void Instance_PhysicalDeviceUpdated(object sender, DevicePropChangedMsg e)
    {
      foreach (var device in deviceList)
      {
        if (device.hardwareId.Equals(e.physical_device_id))
        {
          viewDispatcher.Invoke(() =>
          {
            if (e.props.ContainsKey("room_name"))
            {
              string roomName = e.props["room_name"].ToString();
              if (!string.IsNullOrEmpty(roomName))
              {
                device.roomName = roomName;
                BTDeciveList.Where(m => m.Device.hardwareId == e.physical_device_id).FirstOrDefault().Device.roomName = roomName;
              }
            }
          });
          break;
        }
      }
    }

    /// <summary>
    /// Only device types 1 and 2 are tracked, as in the discovery handler; the existing entry is
    /// updated in place at the same index in both lists.
    /// </summary>
    private void Instance_PhysicalDeviceRefreshed(object sender, PhysicalDeviceFoundMsg e)
    {
      if (e.physicalDevice.type != 1 && e.physicalDevice.type != 2)
        return;

      PhysicalDeviceModel dev = ToModel.To(e.physicalDevice);
      for (int i = 0; i < deviceList.Count; i++)
      {
        if (deviceList[i].hardwareId.Equals(e.physicalDevice.hardware_id))
        {
          viewDispatcher.Invoke(() =>
          {
            // When foundBy is 2 and the new data carries no room name, the known room name is
            // carried over so the update does not blank it.
            if (e.foundBy == 2 && string.IsNullOrEmpty(dev.roomName))
            {
              dev.roomName = deviceList[i].roomName;
            }

            ToModel.Update(deviceList[i], dev);
            ToModel.Update(BTDeciveList[i].Device, dev);
          });
          return;
        }
      }
    }

    /// <summary>
    /// Removes at the same index from both lists, relying on their alignment; Invoke is
    /// synchronous, so i still holds the found index when the lambda runs.
    /// </summary>
    private void Instance_PhysicalDeviceLeaved(object sender, PhysicalDeviceLeaveMsg e)
    {
      for (int i = 0; i < deviceList.Count; i++)
      {
        if (deviceList[i].hardwareId.Equals(e.deviceId))
        {
          viewDispatcher.Invoke(() =>
          {
            deviceList.RemoveAt(i);
            BTDeciveList.RemoveAt(i);
          });
          return;
        }
      }
    }

    /// <summary>
    /// Adds each hardware id at most once. Because the check and the synchronous Invoke both run
    /// inside the lock, two concurrent calls of this handler for one device add it only once.
    /// </summary>
    private void Instance_PhysicalDeviceDiscovered(object sender, PhysicalDeviceFoundMsg e)
    {
      if (e.physicalDevice.type != 1 && e.physicalDevice.type != 2)
        return;

      lock (deviceList)
      {
        var xx = deviceList.FirstOrDefault(m => m.hardwareId.Equals(e.physicalDevice.hardware_id));
        if (xx == null)
        {
          PhysicalDeviceModel physicalDevice = ToModel.To(e.physicalDevice);
          viewDispatcher.Invoke(() =>
          {
            deviceList.Add(physicalDevice);
            BTDeciveList.Add(new ListBoxItemImage() { Title = physicalDevice.deviceName, Device = physicalDevice, HardwareId = physicalDevice.hardwareId });
          });
        }
      }
    }

    /// <summary>
    /// Errors only raise a toast naming the task kind; the cast and remote flags keep their values.
    /// </summary>
    private void Instance_TaskErrored(object sender, TaskChanged e)
    {
      string str = e.taskType == TASKTYPE.TASK_REMOTE_CONTROL ? "遥控任务" : "投屏任务";
      ShowToastMsg(str + "异常", ToastType.Warning);
    }

    /// <summary>
    /// SDK log messages are shown as toasts using the type the SDK supplies.
    /// </summary>
    private void Instance_TaskMsgLogs(object sender, TaskMsgLog e)
    {
      ShowToastMsg(e.content, e.type);
    }

    /// <summary>
    /// Only stops for the currently selected Device change the state. Task types from 0 to TASK_SCREEN_CAST_AREA
    /// count as casting.
    /// </summary>
    private void Instance_TaskStoped(object sender, TaskChanged e)
    {
      if (Device.hardwareId.Equals(e.remoteDeviceId))
      {
        if (e.taskType == TASKTYPE.TASK_REMOTE_CONTROL)
        {
          IsInRemoteCtrl = false;
        }
        else if (e.taskType >= 0 && e.taskType <= TASKTYPE.TASK_SCREEN_CAST_AREA)
        {
          IsInScreenCast = false;
        }
      }
    }

    /// <summary>
    /// Stores the event as taskChanged whatever its device, then updates the flags only for tasks
    /// on the current Device; starting a cast also publishes WindowsStateChangeRequestEvent with 1.
    /// </summary>
    private void Instance_TaskStarted(object sender, TaskChanged e)
    {
      taskChanged = e;
      
      if (Device.hardwareId.Equals(e.remoteDeviceId))
      {
        if (e.taskType == TASKTYPE.TASK_REMOTE_CONTROL)
        {
          IsInRemoteCtrl = true;
        }
        else if (e.taskType >= 0 && e.taskType <= TASKTYPE.TASK_SCREEN_CAST_AREA)
        {
          IsInScreenCast = true;

          mEeventAggregator.GetEvent<WindowsStateChangeRequestEvent>().Publish(1);
        }
      }
    }

    /// <summary>
    /// Shows the device finder modally over the shell's mantle overlay; ShowDialog blocks until the
    /// dialog ends, after which the overlay is hidden. The dialog is created once and reused, with
    /// this view model as its DataContext.
    /// </summary>
    private void ShowDeviceDialogBtnCommandExec()
    {
      var shell = Application.Current.MainWindow.DataContext as ShellWindowViewModel;
      shell.SetMantleShow(Visibility.Visible);

      if (deviceFindDialog == null)
      {
        deviceFindDialog = new DeviceFindDialog();
        deviceFindDialog.DataContext = this;
        deviceFindDialog.Owner = Application.Current.MainWindow;
        deviceFindDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
      deviceFindDialog.ShowDialog();

      shell.SetMantleShow(Visibility.Collapsed);
    }

    /// <summary>
    /// With exactly one receiver the full-screen mode is sent straight to it; otherwise the chooser
    /// dialog is shown modally and the choice arrives through SelectedListBoxItemImage.
    /// </summary>
    private void ShowFullScreenDialogCommandExec()
    {
      if (SRDeciveList.Count == 1)
      {
        SendCmdCastMode((long)SRDeciveList.FirstOrDefault().TaskId, CastModel.CastFullScreen);
        return;
      }

      var shell = Application.Current.MainWindow.DataContext as ShellWindowViewModel;
      shell.SetMantleShow(Visibility.Visible);
      if (deviceCastModeDialog == null)
      {
        deviceCastModeDialog = new DeviceCastModeDialog(this);
        deviceCastModeDialog.Owner = Application.Current.MainWindow;
        deviceCastModeDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
      deviceCastModeDialog.ShowDialog();

      shell.SetMantleShow(Visibility.Collapsed);
    }

    /// <summary>
    /// Finds the clicked item by its hardware id string and checks that its IP answers, then makes
    /// it the Device, marks it as last used and hides the finder dialog. Nothing changes if the
    /// item is unknown or the test returns empty, and the dialog must already have been created.
    /// </summary>
    public async void ConnectBtnCommandExec(object hardwareId)
    {
      PhysicalDeviceModel dev = BTDeciveList.Where(m => m.HardwareId == hardwareId.ToString()).FirstOrDefault()?.Device;
      if (dev == null) return;

      string availableIp = await IPConnectTest(dev.ip);
      if (string.IsNullOrEmpty(availableIp)) return;

      SelectedDecive = BTDeciveList.Where(m => m.HardwareId == hardwareId.ToString()).FirstOrDefault();
      Device = dev;

      SetLastDevice(dev);

      deviceFindDialog.Hide();
      IsCheckConnect = true;
    }

    /// <summary>
    /// Validates the screen code, derives a display IP from it and the local address, and connects
    /// to a new device that holds only that IP and code. Empty input does nothing; non-numeric,
    /// four-digit and other non-six-digit codes each raise their own toast.
    /// </summary>
    async void ScreenCodeBtnCommandExec()
    {
      try
      {
        if (!string.IsNullOrEmpty(ScreenCode))
        {
          if (!IsNumberic(ScreenCode))
          {
            ShowToastMsg("请输入6位数字投屏码", ToastType.Warning);
            return;
          }

          int length = ScreenCode.Length;
          if (length == 4)
          {
            ShowToastMsg("若大屏只显示4位投屏码，请先升级大屏端软件（点击右下角设置->软件升级）", ToastType.Warning);
            return;
          }
          if (length != 6)
          {
            ShowToastMsg("投屏码错误，请重试", ToastType.Warning);
            return;
          }

          // Convert.ToInt32 drops leading zeros, so "001234" is passed as 1234; an empty result is
          // treated as the display not being on the same network.
          string ip = IPZip.decodeCodeWithSourceIp(Computer.GetIPAddress(), Convert.ToInt32(ScreenCode));
          if (string.IsNullOrEmpty(ip))
          {
            ShowToastMsg("请确保与大屏在同一Wi-Fi网络", ToastType.Warning);
            return;
          }

          PhysicalDeviceModel dev = new PhysicalDeviceModel();
          dev.ip = ip;
          dev.screenCode = ScreenCode;

          // IsConnectTest is raised around the test and reset again in the catch, so a failure
          // does not leave it set.
          IsConnectTest = true;
          string availableIp = await IPConnectTest(dev.ip);
          IsConnectTest = false;
          if (string.IsNullOrEmpty(availableIp)) return;

          Device = dev;
          SetLastDevice(dev);
          IsCheckConnect = true;
        }
      }
      catch (Exception)
      {
        IsConnectTest = false;
        ShowToastMsg("投屏码错误，请重试", ToastType.Warning);
      }
    }

    /// <summary>
    /// Leaving for discovery while a cast, remote session or file transfer runs asks for
    /// confirmation first, and only Yes stops file sending and all tasks and leaves the connected
    /// page; with nothing running the page is left at once. isStartTaskInfo is cleared in every
    /// case.
    /// </summary>
    private void DiscoverBtnCommandExec()
    {
      if ((IsInRemoteCtrl || IsInScreenCast) || FileTransferHelper.Instance.HasRunTransfer())
      {
        IDialogService dialog = mDialogService;
        string message = LT("是否切换连接？\r\n\r\n此操作将断开当前投屏、遥控和文件传输。");
        dialog?.ShowDialog("DialogYesOrNoDialog", new DialogParameters("message=" + message), (IDialogResult r) =>
        {
          if (r.Result == ButtonResult.Yes)
          {
            mEeventAggregator.GetEvent<StopSendFile>().Publish();
            ScreenHelper.Instance.StopAllTask(true);
            IsCheckConnect = false;
          }

        });
      }
      else
      {
        IsCheckConnect = false;
      }

      isStartTaskInfo = false;
    }

    private void SelectCopyScreenBtnCommandExec()
    {
    }

    private void SelectExtendScreenBtnCommandExec()
    {
    }

    /// <summary>
    /// Toggles casting. The display IP is re-checked before both start and stop; only a start
    /// needs the display to be reachable.
    /// </summary>
    public async void CastBtnCommandExec()
    {
      if (Device == null) return;

      string availableIp = await IPConnectTest(Device.ip);
      if (string.IsNullOrEmpty(availableIp) && !IsInScreenCast) return;

      if (!IsInScreenCast)
      {
        StartCastScreen(availableIp);
      }
      else
      {
        StopCastScreenTask();
      }
    }

    /// <summary>
    /// Same toggle pattern as casting: a start needs a reachable IP, while a stop goes ahead even
    /// when the test fails.
    /// </summary>
    private async void RemoteBtnCommandExec()
    {
      if (Device == null) return;

      string availableIp = await IPConnectTest(Device.ip);
      if (string.IsNullOrEmpty(availableIp) && !IsInRemoteCtrl) return;

      if (!IsInRemoteCtrl)
      {
        StartRemoteCtrl(availableIp);
      }
      else
      {
        StopRemoteCtrlTask();
      }
    }



    /// <summary>
    /// Builds the same cast parameters as StartCastScreen but hands them to ScreenHelper.SocketInit
    /// instead of StartTask.
    /// </summary>
    private void SocketInit(string availableIp)
    {
      TaskInitMsg msg = new TaskInitMsg();
      msg.remoteDeviceId = Device.hardwareId;
      msg.remoteDeviceIp = availableIp;
      msg.type = CopyScreenBtnChecked ? TASKTYPE.TASK_SCREEN_CAST_CLONE : TASKTYPE.TASK_SCREEN_CAST_EXTEND;

      msg.props["cmd"] = "screen_cast_on";
      msg.props["device_name"] = Services.LocalDevice.room_name;

      msg.props["audio_type"] = UseAudio ? 3 : -1;
      msg.props["mute"] = UseAudio ? 0 : 1;
      msg.props["volume"] = UseAudio ? 70 : 0;

      msg.props["remote_ip"] = availableIp;
      msg.props["remote_port"] = 12345;
      msg.props["control_back"] = ArrowRemoteCtrl ? 0 : 1;

      var ret = ScreenHelper.Instance.SocketInit(msg);
      if (ret == 0)
      {
      }
    }


    
    /// <summary>
    /// Starts a clone or extend cast depending on CopyScreenBtnChecked; IsInScreenCast is not set
    /// here but follows from the TaskStarted event for the current Device.
    /// </summary>
    private void StartCastScreen(string availableIp)
    {
      TaskInitMsg msg = new TaskInitMsg();
      msg.remoteDeviceId = Device.hardwareId;
      msg.remoteDeviceIp = availableIp;
      msg.type = CopyScreenBtnChecked ? TASKTYPE.TASK_SCREEN_CAST_CLONE : TASKTYPE.TASK_SCREEN_CAST_EXTEND;

      //投屏参数
      msg.props["cmd"] = "screen_cast_on";
      msg.props["device_name"] = Services.LocalDevice.room_name;
      
      // With audio on, audio_type is 3, mute 0 and volume 70; with audio off they are -1, 1 and 0.
      msg.props["audio_type"] = UseAudio ? 3 : -1;
      msg.props["mute"] = UseAudio ? 0 : 1;
      msg.props["volume"] = UseAudio ? 70 : 0;
      
      msg.props["remote_ip"] = availableIp;
      msg.props["remote_port"] = 12345;
      // control_back is 0 when ArrowRemoteCtrl is true and 1 otherwise.
      msg.props["control_back"] = ArrowRemoteCtrl ? 0 : 1;

      var ret = ScreenHelper.Instance.StartTask(msg);
      if (ret == 0)
      {
      }
    }

    /// <summary>
    /// Unlike casting, a zero return from StartTask sets IsInRemoteCtrl at once; a later
    /// TaskStarted event setting it again finds no change.
    /// </summary>
    private void StartRemoteCtrl(string availableIp)
    {
      TaskInitMsg msg = new TaskInitMsg();
      msg.remoteDeviceId = Device.hardwareId;
      msg.remoteDeviceIp = availableIp;
      msg.type = TASKTYPE.TASK_REMOTE_CONTROL;


      //遥控参数
      msg.props["cmd"] = "remote_ctrl_on";
      msg.props["device_name"] = Services.LocalDevice.room_name;

      msg.props["remote_ip"] = availableIp;
      msg.props["remote_port"] = 12345;
      msg.props["window_style"] = 1;//windows窗口风格 0 普通窗口， 1 非正常模式，去除窗口属性
      msg.props["is_visible"] = 1;//是否窗口
      msg.props["caption"] = Device.roomName ?? "";//标题

      var ret = ScreenHelper.Instance.StartTask(msg);
      if (ret == 0)
      {
        IsInRemoteCtrl = true;
      }
    }

    /// <summary>
    /// The task type comes from the current copy/extend toggle, and the flag is cleared locally
    /// without waiting for TaskStoped, which then finds no change.
    /// </summary>
    private void StopCastScreenTask()
    {
      TASKTYPE taskType = CopyScreenBtnChecked ? TASKTYPE.TASK_SCREEN_CAST_CLONE : TASKTYPE.TASK_SCREEN_CAST_EXTEND;

      ScreenHelper.Instance.StopTask(taskType, Device.hardwareId);

      IsInScreenCast = false;
    }

    private void StopRemoteCtrlTask()
    {
      ScreenHelper.Instance.StopTask(TASKTYPE.TASK_REMOTE_CONTROL, Device.hardwareId);

      IsInRemoteCtrl = false;
    }

    /// <summary>
    /// Toasts are published through the event aggregator for the subscriber to display, with
    /// Warning as the default type.
    /// </summary>
    public void ShowToastMsg(string msg, ToastType toastType = ToastType.Warning)
    {
      ToastMsgModel item = new ToastMsgModel()
      {
        ToastType = toastType,
        Msg = msg
      };
      mEeventAggregator.GetEvent<ShowToastMsg>().Publish(item);
    }

    /// <summary>
    /// Stores the local device info in the global property object.
    /// </summary>
    private void LocalPhysicalDevice_infoEventExec(BeToPhysicalDevice dev)
    {
      GlobalProperty.Instance.LocalDevice = dev;

      if (GlobalProperty.Instance.IsDeviceNameChange)
      {
      }
    }

    /// <summary>
    /// Answers a close request with ResponseWindowColse: true when nothing is running, or when the
    /// user confirms, in which case file sending and all tasks are stopped first; false when the
    /// user declines.
    /// </summary>
    private void RequestWindowColseEventExec()
    {
      if ((IsInRemoteCtrl || IsInScreenCast) || FileTransferHelper.Instance.HasRunTransfer())
      {
        IDialogService dialog = mDialogService;

        string message = LT("是否切换连接？\r\n\r\n此操作将断开当前投屏、遥控和文件传输。");
        dialog?.ShowDialog("DialogYesOrNoDialog", new DialogParameters("message=" + message), (IDialogResult r) =>
        {
          if (r.Result == ButtonResult.Yes)
          {
            mEeventAggregator.GetEvent<StopSendFile>().Publish();
            mEeventAggregator.GetEvent<ResponseWindowColse>().Publish(true);
            ScreenHelper.Instance.StopAllTask(true);
            IsCheckConnect = false;
          }
          else
          {
            mEeventAggregator.GetEvent<ResponseWindowColse>().Publish(false);
          }

        });
      }
      else
      {
        mEeventAggregator.GetEvent<ResponseWindowColse>().Publish(true);
      }
    }

    private void LoadTargetDevice(PhysicalDeviceModel dev)
    {
      Device = dev;
    }

    /// <summary>
    /// Resolves which address of the display is usable. Null or empty input returns "" silently and
    /// whitespace-only input shows a toast; the Wi-Fi-off sentinel or an empty lookup leads to a
    /// toast naming the likely cause. Every failure returns an empty string, so callers only check
    /// IsNullOrEmpty.
    /// </summary>
    private async Task<string> IPConnectTest(string ip)
    {
      if (string.IsNullOrEmpty(ip))
        return "";

      if (string.IsNullOrWhiteSpace(ip))
      {
        ShowToastMsg("IP不能为空", ToastType.Warning);
        return "";
      }

      string availableIp = await WifiHelper.Instance.GetCorrectSvrIp(ip);

      if (WifiHelper.wifiNotOpen.Equals(availableIp))
      {
        ShowToastMsg("请检查本机wifi是否打开", ToastType.Warning);
        return "";
      }
      if (string.IsNullOrEmpty(availableIp))
      {
        bool ret = false;
        RadioState wifiStat = await WifiHelper.Instance.GetWifiState();
        if (wifiStat != RadioState.On)
        {
          ShowToastMsg("请检查本机wifi是否打开", ToastType.Warning);
          return "";
        }

        // When no surrounding networks are known yet, a scan is tried and the radio state checked
        // again, to tell Wi-Fi being off apart from being on another network.
        if (WifiHelper.Instance.wifi_surround.Count <= 0)
        {
          ret = await WifiHelper.Instance.TryGetWifiSurround(2);
          if (WifiHelper.Instance.wifi_surround.Count <= 0)
          {
            RadioState stat = await WifiHelper.Instance.GetWifiState();
            if (stat != RadioState.On)
            {
              ShowToastMsg("请检查本机wifi是否打开", ToastType.Warning);
              return "";
            }
          }
        }

        // Any other empty lookup ends with the same-network hint and returns the empty
        // availableIp.
        ShowToastMsg("请确保与大屏在同一Wi-Fi网络", ToastType.Warning);
      }

      return availableIp;
    }

    /// <summary>
    /// Runs forever on a task-pool thread, waking every second. While a Device is set it keeps a
    /// traffic monitor on the active interface, pings the display and posts a quality or speed text
    /// to the UI thread; errors in a round are swallowed so the loop continues.
    /// </summary>
    private async void CheckNetworkStatus()
    {
      await Task.Factory.StartNew(() =>
      {
        while (true)
        {
          try
          {
            Thread.Sleep(1000);

            if (Device == null)
            {
              continue;
            }

            var curNetStat = WlanHelper.GetCurrentNetworkStatus();

            bool canShowSwitch2Hotpot = !curNetStat.Item3;//只有不是wifi才显示

            if (curNetStat != null)
            {
              // When the status reports neither a Wi-Fi interface nor a hotspot, the current
              // adapter, if any, is kept.
              if (curNetStat.Item4 == null && curNetStat.Item5 == null)//设置空网络，不处理
              {

              }
              else
              {
                // The monitor is rebuilt unless the interface found this round has the same
                // Description as ni; with ni still null the first round always rebuilds.
                bool needRestart = true;

                if (ni != null)
                {
                  // Three cases compare ni against the current interfaces by Description; any
                  // other combination leaves needRestart true.
                  if (curNetStat.Item1)//网络连通
                  {
                    if (curNetStat.Item2 && curNetStat.Item4 == null && curNetStat.Item5 != null && curNetStat.Item5.NetworkInterface != null)//热点
                    {
                      if (curNetStat.Item5.NetworkInterface.Description.Equals(ni.Description))
                      {
                        needRestart = false;
                      }
                    }
                    else if (!curNetStat.Item2 && curNetStat.Item4 != null && !curNetStat.Item2)//wifi 且是已连接状态
                    {
                      if (ni.Description.Equals(curNetStat.Item4.Description))
                      {
                        needRestart = false;
                      }
                    }
                    else if (curNetStat.Item2 && curNetStat.Item4 != null && curNetStat.Item5 != null && curNetStat.Item5.NetworkInterface != null)
                    {
                      if (ni.Description.Equals(curNetStat.Item4.Description) || curNetStat.Item5.NetworkInterface.Description.Equals(ni.Description))
                      {
                        needRestart = false;
                      }
                    }
                  }
                }

                // A rebuild happens only while curNetStat.Item1 is true, and the interface in
                // Item5 is preferred over Item4.
                if (needRestart && curNetStat.Item1)
                {
                  if (monitor != null)
                    monitor.StopMonitoring();

                  if (curNetStat.Item5 != null)
                  {
                    ni = curNetStat.Item5.NetworkInterface;
                  }
                  else
                  {
                    ni = curNetStat.Item4;
                  }

                  // The description is sanitized the way performance-counter instance names are,
                  // so it can be matched against adapter names.
                  instanceName = NetworkMonitor.RemoveInvalidPerformanceCountInstanceNameCharacters(ni.Description);

                  monitor = new NetworkMonitor();
                  currentWifiAdapter = monitor.Adapters.Where(o => o.Name.Equals(instanceName)).FirstOrDefault();
                  monitor.StartMonitoring();
                }
              }
            }

            if (Device == null)
            {
              continue;
            }

            #region ping
            int networkState = 1;//1网络正常，0网络异常，2网络不佳3其他
            try
            {
              // Wrapping before the write keeps the index within the 15 slots, although pingCount
              // grows after every round.
              pingCount %= averageRoundTripTime.Length;

              using Ping pingSender = new Ping();
              PingOptions options = new PingOptions();
              options.DontFragment = true;

              // Create a buffer of 32 bytes of data to be transmitted.
              string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
              byte[] buffer = Encoding.ASCII.GetBytes(data);

              // Wait 600ms for a reply.
              int timeout = 600;

              // A timeout counts as 1000 ms, other non-success statuses as 600 ms and exceptions
              // as 5000 ms; 5000 is excluded from the average below, so an exception leaves that
              // slot out until it is overwritten.
              PingReply reply = pingSender.Send(Device.ip, timeout, buffer, options);

              if (reply.Status == IPStatus.TimedOut)
              {
                averageRoundTripTime[pingCount] = 1000;

                if (WlanHelper.ShowNetworkStatus)
                  LogHelper.Debug($"PING Status: {reply.Status}");
              }
              else if (reply.Status == IPStatus.Success)
              {
                averageRoundTripTime[pingCount] = reply.RoundtripTime;

                if (reply.RoundtripTime > 100 && WlanHelper.ShowNetworkStatus)
                  LogHelper.Debug($"PING Status: {reply.Status}, {reply.RoundtripTime}ms");
              }
              else
              {
                averageRoundTripTime[pingCount] = 600;

                if (WlanHelper.ShowNetworkStatus)
                  LogHelper.Debug($"PING Status: {reply.Status}");
              }
            }
            catch (Exception ex)
            {
              averageRoundTripTime[pingCount] = 5000;

              if (WlanHelper.ShowNetworkStatus)
                LogHelper.Debug("PING Exception: " + ex.Message);
            }

            pingCount++;

            // Averages only slots between 1 and 4999 ms. For example, samples 1000, 1000 and 50
            // average about 683, above 600, giving networkState 2; an average of 450 gives 3; 400
            // or less keeps 1, as does having no usable slot.
            List<long> real = averageRoundTripTime.Where(o => o > 0 && o < 5000).ToList();
            if (real != null && real.Count > 0)
            {
              double avg = real.Average();
              if (avg > 400 && avg <= 600)
                networkState = 3;
              else if (avg > 600)
                networkState = 2;
            }

            #endregion


            // UI updates are posted with BeginInvoke, so the loop does not wait for the UI thread.
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
              try
              {
                NetworkSpeed = "";

                // Poor quality shows 0Kbps with a tooltip chosen by canShowSwitch2Hotpot; a good
                // state shows the matched adapter's upload and download speeds, or 0Kbps when no
                // adapter was matched.
                if (networkState == 0 || networkState == 2 || networkState == 3)
                {
                  if (canShowSwitch2Hotpot)
                  {
                    NetworkSpeed = "0Kbps";
                    WaringIconToolTip = "网络质量较差,请连接大屏热点投屏";
                  }
                  else
                  {
                    NetworkSpeed = "0Kbps";
                    WaringIconToolTip = "网络质量较差,请检查网路状态";
                  }
                  LogHelper.Debug($"网络质量较差, networkState={networkState}");
                }
                else if (networkState == 1)
                {
                  if (monitor != null && currentWifiAdapter != null)
                  {
                    WaringIconToolTip = "";
                    string upload = Utility.Num2ReadableNetworkSpeed_Double(currentWifiAdapter.UploadSpeed) + "bps";
                    string download = Utility.Num2ReadableNetworkSpeed_Double(currentWifiAdapter.DownloadSpeed) + "bps";

                    NetworkSpeed = "发送" + upload + ", 接收" + download;
                  }
                  else
                  {
                    NetworkSpeed = "0Kbps";
                  }
                }


              }
              catch (Exception)
              {
              }
            }));
          }
          catch (Exception)
          {
          }
        }
      });
    }

    /// <summary>
    /// Marks dev as the last used device by first collapsing the marker on every listed device;
    /// when the list is empty it returns without marking dev.
    /// </summary>
    private void SetLastDevice(PhysicalDeviceModel dev)
    {
      if (deviceList == null || deviceList.Count < 1)
        return;

      foreach (PhysicalDeviceModel item in deviceList)
      {
        item.showRecord = Visibility.Collapsed;
      }

      dev.showRecord = Visibility.Visible;
    }

    /// <summary>
    /// Same marker logic for BTDeciveList items, matched by the task's remote device id and shown
    /// with the given visibility.
    /// </summary>
    private void SetLastDevice(TaskChanged dev, Visibility visibility)
    {
      if (BTDeciveList == null || BTDeciveList.Count < 1)
        return;

      foreach (ListBoxItemImage item in BTDeciveList)
      {
        item.ShowRecordVisibility = Visibility.Collapsed;
      }

      BTDeciveList.Where(m => m.Device.hardwareId == dev.remoteDeviceId).FirstOrDefault().ShowRecordVisibility = visibility;
    }

    /// <summary>
    /// Only reports whether the text parses as an int; the value is discarded, so numbers beyond
    /// the Int32 range count as non-numeric.
    /// </summary>
    public bool IsNumberic(string str)
    {
      return int.TryParse(str, out int r);
    }
  }
}
