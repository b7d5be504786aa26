/*
 * A small WPF window that shows how long a screen cast has been running, lists the devices in the
 * cast, and sends cast-mode commands through ScreenHelper. Device-list JSON arrives through
 * ScreenHelper's TaskSRDeviceListEvent. The handler rebuilds SRDeciveList, sets the mode flags and
 * keeps the previous selection. User choices (a device, or window/full/split mode) go out as a
 * JSON custom command addressed to the current taskInfo.actionId. ShowWnd and HideWnd keep a set
 * of active task ids, and the window hides only when that set is empty. Each show or hide resets
 * the elapsed counter, and a one-second timer runs only while the window is visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using ZenleZo.Tools.Utils;
using ZenleZoScreen.Control;
using ZenleZoScreen.Models;

namespace ZenleZoScreen.Wnd
{
    /// <summary>
    /// ScreenCountdown.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenCountdown : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Used as a set of active task ids (key and value are the same id); the whole dictionary
        /// is passed to CloseScreenCast handlers.
        /// </summary>
        Dictionary<string, string> dicTask = new Dictionary<string, string>();
        private static ScreenCountdown instance;
        /// <summary>
        /// Assigned by ShowWnd; SendCmdCastMode and the mode setters dereference it, so ShowWnd
        /// must run before any mode command is sent.
        /// </summary>
        private TaskInfo taskInfo;
        public ObservableCollection<ListBoxItemImage> SRDeciveList { get; set; } = new ObservableCollection<ListBoxItemImage>();
        private ListBoxItemImage selectedListBoxItemImage;
        DispatcherTimer tm = new DispatcherTimer();
        /// <summary>
        /// Elapsed seconds shown in TxtTime; reset to zero on every visibility change.
        /// </summary>
        long durationSeconds = 0;
        #region propertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged = null;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
        /// <summary>
        /// Raised with dicTask as the argument after the user confirms stopping the cast.
        /// </summary>
        public event EventHandler<object> CloseScreenCast;
        /// <summary>
        /// Creates the window on first access; the constructor stays public, so other instances can
        /// still be created directly.
        /// </summary>
        public static ScreenCountdown Instance => instance == null ? instance = new ScreenCountdown() : instance;
        public ScreenCountdown()
        {
            InitializeComponent();
            this.DataContext = this;
            IsVisibleChanged += ScreenCountdown_IsVisibleChanged;
            Loaded += ScreenCountdown_Loaded;
            // The timer is configured here but only started when the window becomes visible.
            tm.Interval = TimeSpan.FromSeconds(1);
            tm.Tick += Tm_Tick;
            ScreenHelper.Instance.TaskSRDeviceListEvent += Instance_TaskSRDeviceListEvent;
        }
        private void SendCmdCastMode(long taskId, CastModel castModel)
        {
            int cmdId = 18;
            int mode = (int)castModel;
            // For taskId 42 this produces {"cmd":"18", "mode":M,"taskId":42}, with M the integer
            // value of the enum; cmd is a quoted string while mode and taskId are bare numbers.
            var param = $"{{\"cmd\":\"{cmdId}\", \"mode\":{mode},\"taskId\":{taskId}}}";
            Trace.WriteLine("param " + param);
            // Sends the command on the channel of this window's own actionId, whichever device
            // taskId is named inside the JSON.
            var actionId = ScreenHelper.Instance.SendCustomCmd(taskInfo.actionId, param);

        }

        private void ScreenCountdown_Loaded(object sender, RoutedEventArgs e)
        {
            Utility.DisableAltTablePreWnd(this);
            //监听dpi
            Utility.AddDPIChangeEvent(this, DealyRefreshLocaion); ;
        }
        /// <summary>
        /// Positions the window before showing it; the latest taskInfo replaces any earlier one,
        /// and repeated calls with the same taskId just overwrite the same key.
        /// </summary>
        public void ShowWnd(TaskInfo taskInfo)
        {
            RefreshLocaion();
            this.taskInfo = taskInfo;
            dicTask[taskInfo.taskId] = taskInfo.taskId;
            if (this.IsVisible == false)
            {
                this.Show();
            }
        }
        /// <summary>
        /// Removing an id that is not present does nothing; the window hides only after the last
        /// tracked task has been removed.
        /// </summary>
        public void HideWnd(TaskInfo taskInfo)
        {
            dicTask.Remove(taskInfo.taskId);
            if (this.IsVisible && dicTask.Count <= 0)
            {
                CastPageVisibility = Visibility.Hidden;
                this.Hide();
            }
        }

        /// <summary>
        /// Waits one second after the DPI event, then queues the reposition on the application
        /// dispatcher; nothing happens if Application.Current is null.
        /// </summary>
        private async void DealyRefreshLocaion()
        {
            await Task.Delay(1000);
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshLocaion();
            }));
        }
        /// <summary>
        /// The WinForms working area is in physical pixels, so values are divided by the DPI scale
        /// to get WPF units. Example: width 1920, Width 300, scale 1.5 gives
        /// Left=(1920-450-20)/1.5≈966.7 and Top=20, leaving the window 20 px from the right edge.
        /// </summary>
        private void RefreshLocaion()
        {
            var area = Screen.PrimaryScreen.WorkingArea;
            var scale = Utility.DPIScale;
            this.Left = (area.Width - (this.Width * scale) - 20) / scale;
            this.Top = 30 / scale;
        }
        private void Instance_TaskSRDeviceListEvent(object sender, string jsonData)
        {
            // Empty input returns before anything is cleared; a null statusList returns after the
            // list has already been cleared.
            if (string.IsNullOrEmpty(jsonData)) return;
            // The selection is remembered by task id so it can be restored after the list is
            // rebuilt.
            long selectedTaskid = 0;
            if (SelectedListBoxItemImage != null)
            {
                selectedTaskid = SelectedListBoxItemImage.TaskId;
            }
            SRDeciveList.Clear();
            var data = JsonHelper.FromJson<SDKCmdDeviceList>(jsonData);
            if (data.statusList == null) return;
            // Mode flags are written to the fields, not the setters, so the UI updates without
            // sending a command back; other currentMode values leave the flags as they were.
            switch (data.currentMode)
            {
                case 1000:
                    castWindow = true;
                    OnPropertyChanged(nameof(CastWindow));
                    break;
                case 1001:
                    castFullScreen = true;
                    OnPropertyChanged(nameof(CastFullScreen));
                    break;
                case 1002:
                    castSplitScreen = true;
                    OnPropertyChanged(nameof(CastSplitScreen));
                    break;
            }
            foreach (var item in data.statusList)
            {
                var lbi = new ListBoxItemImage { Title = item.deviceName, TaskId = Convert.ToInt64(item.taskId) };
                // The entry whose taskId equals this window's actionId is marked local and moved
                // to the top of the list.
                if (Convert.ToInt64(item.taskId) == taskInfo?.actionId)
                {
                    lbi.IsLocal = true;
                    SRDeciveList.Insert(0, lbi);
                }
                else
                {
                    SRDeciveList.Add(lbi);
                }

            }

            // Written to the field so the setter's full-screen command and flag reset do not fire
            // when the list is merely refreshed; becomes null if the previously selected task is
            // gone.
            selectedListBoxItemImage = SRDeciveList.Where(m => m.TaskId == selectedTaskid).FirstOrDefault();
            OnPropertyChanged(nameof(SelectedListBoxItemImage));
            // With only one device, the split-screen and full-screen options are hidden.
            IsOneItem = SRDeciveList.Count == 1 ? true : false;
            CastSplitScreenVisibility = SRDeciveList.Count == 1 ? Visibility.Hidden : Visibility.Visible;
            CastFullScreenVisibility = SRDeciveList.Count == 1 ? Visibility.Hidden : Visibility.Visible;
        }
        public ListBoxItemImage SelectedListBoxItemImage
        {
            get
            {
                return selectedListBoxItemImage;
            }
            // A non-null selection sends a full-screen command for that device's taskId. Window
            // and split flags are then cleared through their fields, so no command is sent for
            // them. A null value, as set by the mode setters, sends nothing.
            set
            {
                selectedListBoxItemImage = value;
                OnPropertyChanged(nameof(SelectedListBoxItemImage));
                if (selectedListBoxItemImage != null)
                {
                    SendCmdCastMode(selectedListBoxItemImage.TaskId, CastModel.CastFullScreen);
                }
                castWindow = false;
                OnPropertyChanged(nameof(CastWindow));

                castSplitScreen = false;
                OnPropertyChanged(nameof(CastSplitScreen));
            }
        }

        private void BdBg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            ConfirmStopScreenCast cw = new ConfirmStopScreenCast();
            var ret = cw.ShowDialog();
            //是否确认结束
            var isOk = ret == null ? false : (bool)ret == true ? true : false;
            if (isOk)
            {
                CastPageVisibility = Visibility.Hidden;
                Hide();
                this.CloseScreenCast?.Invoke(sender, dicTask);
            }
        }

        #region 计时器部分
        /// <summary>
        /// Example: 125 s gives "02:05" and 6065 s gives 101 minutes, shown as "101:05"; D3 is a
        /// minimum width, so 1000 or more minutes prints more digits.
        /// </summary>
        private void Tm_Tick(object? sender, System.EventArgs e)
        {
            durationSeconds += 1;
            long minutes = durationSeconds / 60;
            int seconds = (int)(durationSeconds % 60);
            if (minutes >= 100)
                TxtTime = minutes.ToString("D3") + ":" + seconds.ToString("D2");
            else
                TxtTime = minutes.ToString("D2") + ":" + seconds.ToString("D2");

        }
        /// <summary>
        /// The counter resets on both show and hide, so each display starts from 00:00.
        /// </summary>
        private void ScreenCountdown_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                tm.Start();
            }
            else
            {
                tm.Stop();
            }
            durationSeconds = 0;
            TxtTime = "00:00";
        }
        #endregion


        #region 属性
        private bool isOneItem = false;
        public bool IsOneItem
        {
            get { return isOneItem; }
            set
            {
                if (value != isOneItem)
                {
                    isOneItem = value;
                    OnPropertyChanged(nameof(IsOneItem));
                }
            }
        }

        private Visibility castSplitScreenVisibility = Visibility.Visible;
        public Visibility CastSplitScreenVisibility
        {
            get { return castSplitScreenVisibility; }
            set
            {
                if (value != castSplitScreenVisibility)
                {
                    castSplitScreenVisibility = value;
                    OnPropertyChanged(nameof(CastSplitScreenVisibility));
                }
            }
        }
        /// <summary>
        /// Only drives CastPageVisibility; no change notification is raised for CastPage itself.
        /// </summary>
        private bool castPage = false;
        public bool CastPage
        {
            get { return castPage; }
            set
            {
                if (value != castPage)
                {
                    castPage = value;
                    CastPageVisibility = castPage ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }
        private Visibility castPageVisibility = Visibility.Hidden;
        public Visibility CastPageVisibility
        {
            get { return castPageVisibility; }
            set
            {
                if (value != castPageVisibility)
                {
                    castPageVisibility = value;
                    OnPropertyChanged(nameof(CastPageVisibility));
                }
            }
        }
        /// <summary>
        /// Setting true sends a window-mode command for this window's actionId and then clears the
        /// device selection through its setter; setting false sends nothing.
        /// </summary>
        private bool castWindow = false;
        public bool CastWindow
        {
            get { return castWindow; }
            set
            {
                if (value != castWindow)
                {
                    castWindow = value;
                    if (value)
                    {
                        SendCmdCastMode(taskInfo.actionId, CastModel.CastWindow);
                        SelectedListBoxItemImage = null;
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors the checkbox state into CastFullScreenVisibility.
        /// </summary>
        private bool castFullScreenCheckBox = false;
        public bool CastFullScreenCheckBox
        {
            get { return castFullScreenCheckBox; }
            set
            {
                if (value != castFullScreenCheckBox)
                {
                    castFullScreenCheckBox = value;
                    CastFullScreenVisibility = castFullScreenCheckBox ? Visibility.Visible : Visibility.Hidden;

                }
            }
        }
        /// <summary>
        /// Setting true sends a full-screen command for this window's actionId; unlike window and
        /// split mode, it leaves the selection unchanged.
        /// </summary>
        private bool castFullScreen = false;
        public bool CastFullScreen
        {
            get { return castFullScreen; }
            set
            {
                if (value != castFullScreen)
                {
                    castFullScreen = value;
                    if (value)
                    {
                        SendCmdCastMode(taskInfo.actionId, CastModel.CastFullScreen);
                    }
                }
            }
        }
        private Visibility castFullScreenVisibility = Visibility.Hidden;
        public Visibility CastFullScreenVisibility
        {
            get { return castFullScreenVisibility; }
            set
            {
                if (value != castFullScreenVisibility)
                {
                    castFullScreenVisibility = value;
                    OnPropertyChanged(nameof(CastFullScreenVisibility));
                }
            }
        }
        /// <summary>
        /// Setting true sends a split-screen command for this window's actionId and clears the
        /// device selection; setting false sends nothing.
        /// </summary>
        private bool castSplitScreen = false;
        public bool CastSplitScreen
        {
            get { return castSplitScreen; }
            set
            {
                if (value != castSplitScreen)
                {
                    castSplitScreen = value;
                    if (value)
                    {
                        if (value)
                        {
                            SendCmdCastMode(taskInfo.actionId, CastModel.CastSplitScreen);
                            SelectedListBoxItemImage = null;
                        }
                    }
                }
            }
        }

        string txtTime;
        /// <summary>
        /// Change notification fires only when the text actually differs, so a reset to "00:00"
        /// while already at "00:00" is silent.
        /// </summary>
        public string TxtTime
        {
            get { return txtTime; }
            set
            {
                if (value != txtTime)
                {
                    txtTime = value;
                    OnPropertyChanged(nameof(TxtTime));
                }
            }
        }
        #endregion
    }
}
