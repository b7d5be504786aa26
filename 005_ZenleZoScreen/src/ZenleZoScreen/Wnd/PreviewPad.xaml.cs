using ZenleZoScreen.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using log4net;

namespace ZenleZoScreen.Wnd
{
    /// <summary>
    /// Preivew.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewWnd : Window
    {
        #region init
        /// <summary>
        /// button图标指示窗口
        /// </summary>
        public IndicatorWnd indicator = null;

        //instance
        public static PreviewWnd Instance { get => curWnd; }
        /// <summary>
        /// curWnd
        /// </summary>
        private static PreviewWnd curWnd = null;

        /// <summary>
        /// handle
        /// </summary>
        public IntPtr HWND { get => new WindowInteropHelper(this).Handle; }

        public PreviewWnd()
        {
            InitializeComponent();
        }

        public static void Init()
        {
            curWnd = new PreviewWnd();
            curWnd.indicator = new IndicatorWnd();
            // InitCast hands HWND to the SDK before the preview is ever shown.
            new WindowInteropHelper(curWnd).EnsureHandle();
            curWnd.LocationChanged += (s, e) => curWnd.indicator.SyncPosition();
            // A closed window can't be shown again; the cast is ended from the indicator.
            curWnd.Closing += (s, e) => e.Cancel = true;
        }

        /// <summary>
        /// Show 只显示一次 需再次显示，使用 WinAPI 会报错
        /// </summary>
        public static void ShowWnd()
        {
            curWnd.Show();
            curWnd.indicator.Show();
            curWnd.indicator.SyncPosition();
            curWnd.indicator.ChangeDragWinHelp(true);
        }

        public static void HideWnd()
        {
            curWnd.indicator.ChangeDragWinHelp(false);
            curWnd.indicator.Hide();
            curWnd.Hide();
        }

        public static void CloseWnd()
        {
            // Clears the shared reference, so later Instance reads return null.
            curWnd = null;
        }

        public void SetTaskInfo(TaskInfo _taskInfo)
        {
            indicator.taskInfo = _taskInfo;
        }
        #endregion
    }
}
