/*
 * Receiver-side preview for a remote-control task. Init makes the single instance and its
 * VideoWnd. ShowWnd places the video window under the close bar, reparents the SDK's video window
 * into the video window's native host and sizes it to the host's pixel area; HideWnd hides both.
 * The close button raises CloseScreenCast with no task, and MainWindow answers it by stopping
 * every task.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using ZenleZo.Tools.Utils;

namespace ZenleZoScreen.Wnd
{
    /// <summary>
    /// 接收端预览窗口
    /// </summary>
    public partial class ReceiverPreviewWnd : Window
    {
        public static ReceiverPreviewWnd Instance { get => CurWnd; }

        public event EventHandler<object> CloseScreenCast;

        private static ReceiverPreviewWnd CurWnd = null;

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public ReceiverPreviewWnd()
        {
            InitializeComponent();
        }

        public static void Init()
        {
            CurWnd = new ReceiverPreviewWnd();
            VideoWnd.Init();
        }

        public void ShowWnd(IntPtr hVideoWnd)
        {
            this.Visibility = Visibility.Visible;
            // The video window covers this window below its close bar.
            var video = VideoWnd.Instance;
            video.Owner = this;
            video.Left = Left;
            // Aligns the video window's bottom edge with this window's bottom edge.
            video.Top = Top + Height - video.Height;
            VideoWnd.ShowWnd();
            // As a child of the host, the SDK window takes the MoveWindow coordinates below
            // relative to the host.
            SetParent(hVideoWnd, video.host.Handle);
            var rect = GetVideoRect();
            // Position 0,0 and a size in pixels come from getRenderRect.
            Utility.MoveWindow(hVideoWnd, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, true);
        }

        public void HideWnd()
        {
            this.Visibility = Visibility.Hidden;
            VideoWnd.HideWnd();
        }

        public void CloseWnd()
        {
            // Clears only the static reference; the window itself is not closed.
            CurWnd = null;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            CloseScreenCast?.Invoke(this, null);
        }

        public Rect GetVideoRect()
        {
            return VideoWnd.Instance.getRenderRect();
        }
    }
}
