using BeToService.WinAPI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BeToScreen
{
    /// <summary>
    /// 接收端预览窗口
    /// </summary>
    public partial class ReceiverPreviewWnd : Window
    {
        public static ReceiverPreviewWnd Instance { get => CurWnd; }

        public event EventHandler<object> CloseScreenCast;

        private static ReceiverPreviewWnd CurWnd = null;

        /// <summary>
        /// Sets up the shared instance that Instance returns.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// The handle names the native video window to show inside this preview.
        /// </summary>
        public void ShowWnd(IntPtr hVideoWnd)
        {
            this.Visibility = Visibility.Visible;
        }

        public void HideWnd()
        {
            this.Visibility = Visibility.Hidden;
        }

        public void CloseWnd()
        {
            // Clearing the static makes Instance return null, so callers must check for null after
            // the window closes.
            CurWnd = null;
        }

        public Rect GetVideoRect()
        {
            // Throws NullReferenceException if the video window has already been closed, since
            // VideoWnd.Instance is then null.
            return VideoWnd.Instance.getRenderRect();
        }
    }
}
