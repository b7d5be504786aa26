using BeToService.Def;
using BeToService.Model;
using BeToService;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using BeToUtilities;
using log4net;

namespace BeToScreen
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

        public static void Init()
        {
        }

        /// <summary>
        /// Show 只显示一次 需再次显示，使用 WinAPI 会报错
        /// </summary>
        public static void ShowWnd()
        {
        }

        public static void HideWnd()
        {
        }

        public static void CloseWnd()
        {
            // Clears the shared reference, so later Instance reads return null.
            curWnd = null;
        }

        public void SetTaskInfo(TaskInfo _taskInfo)
        {
        }
        #endregion
    }
}
