/*
 * Backs the shell window. It holds bindable state for the window, the overlay, the language, the
 * wifi name, the status text and the toast list, navigates the main region when a page flag is
 * set, and reacts to events from the event aggregator. The constructor wires the event
 * subscriptions and the network-change handler through Init, so the handlers are live as soon as
 * the object exists. Window-state changes go through viewDispatcher, which the view must assign;
 * until then those handlers return without effect. Toast and close handling use the application's
 * dispatcher instead.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using QuickCastUI.Localization;
using QuickCastUI.Models;
using QuickCastUI.Utils;
using QuickCastUI.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Threading;
using ZenleZo;
using ZenleZo.Model;
using ZenleZo.Tools.Utils;

namespace QuickCastUI.ViewModels
{
    public class ShellWindowViewModel : ViewModelBase
    {
        private IEventAggregator mEeventAggregator;
        public IRegionManager mRegionManager;
        private IDialogService mDialogService;
        /// <summary>
        /// Public and assigned from outside; while it is null, minimize requests, window-state
        /// requests and wifi refreshes are dropped rather than queued.
        /// </summary>
        public Dispatcher viewDispatcher = null;

        private string mShowMsg;
        public string ShowMsg { get { return mShowMsg; } set { SetProperty(ref mShowMsg, value); } }


        /// <summary>
        /// The constructor overwrites this default from LanguageT, and SwitchLanguage compares
        /// against this exact string.
        /// </summary>
        private string mCurrentLanguage = "zh-CN";

        /// <summary>
        /// 当前语言
        /// </summary>
        public string CurrentLanguage
        {
            get { return mCurrentLanguage; }
            set { SetProperty(ref mCurrentLanguage, value); }
        }


        //toast
        public ObservableCollection<ToastMsgModel> ToastMsgList { get; set; } = new ObservableCollection<ToastMsgModel>();


        private WindowState mCurrentWindowState = WindowState.Normal;

        /// <summary>
        /// 当前应用窗口状态
        /// </summary>
        public WindowState CurrentWindowState
        {
            get { return mCurrentWindowState; }
            set { SetProperty(ref mCurrentWindowState, value); }
        }

        /// <summary>
        /// Overlay visibility for the shell; TaskbarViewModel collapses it through SetMantleShow
        /// after the update dialog closes.
        /// </summary>
        private Visibility mMantleShow = Visibility.Collapsed;
        public Visibility MantleShow
        {
            get { return mMantleShow; }
            set { SetProperty(ref mMantleShow, value); }
        }

        private string mWifiName;
        public string WifiName
        {
            get { return mWifiName; }
            set { SetProperty(ref mWifiName, value); }
        }


        /// <summary>
        /// The field initializer bypasses the setter, so no navigation is requested at construction
        /// even though this flag starts true.
        /// </summary>
        private bool isCheckCastPage = true;
        public bool IsCheckCastPage
        {
            get { return isCheckCastPage; }
            set
            {
                // Navigation is requested only for true and before the flag is stored; setting
                // false only updates the field, so switching from one page flag to the other
                // issues just one navigation.
                if (value)
                    mRegionManager.RequestNavigate(RegionNames.MainRegion, PageUri.CastPage);
                SetProperty(ref isCheckCastPage, value);
            }
        }

        private bool isCheckTansferPage = false;
        public bool IsCheckTansferPage
        {
            get { return isCheckTansferPage; }
            set
            {
                if (value)
                    mRegionManager.RequestNavigate(RegionNames.MainRegion, PageUri.TransferPage);
                SetProperty(ref isCheckTansferPage, value);
            }
        }


        private DelegateCommand mLoadingCommand = null;
        /// <summary>
        /// Created on first access and cached, so bindings always receive the same command
        /// instance.
        /// </summary>
        public DelegateCommand LoadingCommand => mLoadingCommand ?? (mLoadingCommand = new DelegateCommand(LoadingCommandExec));


        private DelegateCommand mMinBtnCommand = null;
        public DelegateCommand MinBtnCommand => mMinBtnCommand ?? (mMinBtnCommand = new DelegateCommand(MinBtnCommandExec));

        private DelegateCommand<object> mCloseBtnCommand = null;
        /// <summary>
        /// The parameter is accepted for binding but ignored; closing only publishes
        /// RequestWindowColse, and the window is hidden later when a ResponseWindowColse event
        /// carrying true arrives.
        /// </summary>
        public DelegateCommand<object> CloseBtnCommand => mCloseBtnCommand ?? (mCloseBtnCommand = new DelegateCommand<object>(CloseBtnCommandExec));




        public ShellWindowViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService)
        {
            mEeventAggregator = eventAggregator;
            mRegionManager = regionManager;
            mDialogService = dialogService;
            // Syncs with the global language so that the first SwitchLanguage toggles from the
            // language actually in use.
            CurrentLanguage = LanguageT.Instance.CurrentLanguage;
            string winTitle = LT("SystemTitle");
            Init();
        }




        private void Init()
        {
            // Prism's default subscription runs handlers on the publisher's thread, which is why
            // the handlers below marshal their UI work onto a dispatcher.
            mEeventAggregator.GetEvent<ShowToastMsg>().Subscribe(ShowToastMsgEventExec);
            // Two MsgShowEventReceived overloads exist; the compiler picks the one that matches
            // MsgShowEvent's payload type.
            mEeventAggregator.GetEvent<MsgShowEvent>().Subscribe(MsgShowEventReceived);
            mEeventAggregator.GetEvent<WindowsStateChangeRequestEvent>().Subscribe(WindowsStateChangeRequestEventExec);
            mEeventAggregator.GetEvent<ResponseWindowColse>().Subscribe(ResponseWindowColseEventExec);
            // This event may be raised off the UI thread, so its handler queues the wifi refresh
            // through viewDispatcher.
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
            // The initial read happens synchronously during construction; later values come from
            // the network handler.
            WifiName = WlanHelper.GetWifiName();
        }


        private void ShowToastMsgEventExec(ToastMsgModel model)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Deduplicates by message text: if a toast with an equal Msg is already listed,
                // the new model is dropped and no close handler is attached. For example, two
                // "Disconnected" toasts in a row are shown once.
                if (ToastMsgList.Where(m => m.Msg.Equals(model.Msg)).FirstOrDefault() != null) return;
                // Inserting at index 0 keeps the newest toast first.
                ToastMsgList.Insert(0, model);
                // The toast removes itself through this subscription, and MsgModel_EventClose
                // detaches it again.
                model.EventClose += MsgModel_EventClose;
            });
        }

        private void MsgModel_EventClose(ToastMsgModel msgModel)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Unsubscribing before removal drops the model's reference to this view model, so
                // a second close event on the same model does nothing.
                msgModel.EventClose -= MsgModel_EventClose;
                ToastMsgList.Remove(msgModel);
            });
        }

        private void LoadingCommandExec()
        {

        }

        private void MinBtnCommandExec()
        {
            if (viewDispatcher == null) return;
            // BeginInvoke queues the change, so the command returns before the window is actually
            // minimized.
            viewDispatcher.BeginInvoke((Action)(() =>
            {
                CurrentWindowState = WindowState.Minimized;
                // ShowInTaskbar is turned back on here because ResponseWindowColseEventExec sets
                // it to false when the window is hidden.
                Application.Current.MainWindow.ShowInTaskbar = true;
            }));

        }

        private void CloseBtnCommandExec(object param)
        {
            mEeventAggregator.GetEvent<RequestWindowColse>().Publish();
        }

        private void FundevStatusChangeEventExec(FunctionDeviceStatusChangeMsg msg)
        {
            if (msg.IsScreenCast && msg.IsStart && msg.IsSuccess)
            {
                if (viewDispatcher == null) return;
                viewDispatcher.BeginInvoke((Action)(() =>
                {
                    CurrentWindowState = WindowState.Minimized;
                }));
            }
        }

        private void ExitAppEventExec(AppExitMsg msg)
        {
            GlobalProperty.ExitApp = true;
            try
            {
            }
            catch (Exception)
            {

            }
        }

        private void ExitApp()
        {
            Models.GlobalProperty.ExitApp = true;
            if (!GlobalHelper.IsLocalDeviceInPublicRoom())
            {
            }
            Environment.Exit(0);
        }
        private void PublishExitApp()
        {
            Models.GlobalProperty.ExitApp = true;
        }


        private void WindowsStateChangeRequestEventExec(int toState)
        {
            // The int is cast directly: 0 is Normal, 1 Minimized and 2 Maximized; any other number
            // is passed through as it is.
            WindowState state = (WindowState)toState;
            if (viewDispatcher == null) return;
            viewDispatcher.BeginInvoke((Action)(() =>
            {
                CurrentWindowState = state;
            }));
        }

        /// <summary>
        /// 响应确认要关闭窗口
        /// </summary>
        private void ResponseWindowColseEventExec(bool isClose)
        {
            // Hiding rather than closing keeps the window and this view model alive; a false
            // payload leaves the window unchanged.
            if (isClose)
            {
                Application.Current.MainWindow.Hide();
                Application.Current.MainWindow.ShowInTaskbar = false;
            }
        }



        public void MsgShowEventReceived(object obj)
        {
            // Any payload is reduced to its ToString text.
            ShowMsg = obj.ToString();
        }


        public void MsgShowEventReceived(string obj)
        {
            ShowMsg = obj;
        }


        public void SwitchLanguage()
        {
            var tel = LanguageT.Instance.CurrentLanguage;
            // Toggles between the two languages: "zh-CN" switches to English, and any other value
            // switches to Chinese. CurrentLanguage is then re-read from LanguageT rather than set
            // from the enum, so it holds whatever string LanguageT reports.
            LanguageEnum language = CurrentLanguage.Equals("zh-CN") ? LanguageEnum.en_us : LanguageEnum.zh_cn;
            LanguageT.Instance.SetCurrentLanguageResource(language);
            CurrentLanguage = LanguageT.Instance.CurrentLanguage;
        }

        /// <summary>
        /// 设置遮罩显示或隐藏
        /// </summary>
        /// <param name="visibility">Visibility.Visible or Visibility.Collapsed</param>
        public void SetMantleShow(Visibility visibility)
        {
            MantleShow = visibility;
        }


        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            // The null-conditional drops the refresh when no view dispatcher is attached; the wifi
            // name is read inside the queued action on the view's thread.
            viewDispatcher?.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                WifiName = WlanHelper.GetWifiName();
            }));
        }

    }
}
