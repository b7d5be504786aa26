/*
 * Small indicator window tied to the cast preview. It moves with its thumb when EnableDragWindow
 * is set and sits on the preview's top-right corner through SyncPosition. With
 * ChangeDragWinHelp(true) it watches for another program's window dropped on it and moves that
 * window to the virtual extended display. Its close button raises CloseScreenCast with the stored
 * taskInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using ZenleZoScreen.Models;
using ZenleZoScreen.Utils;

namespace ZenleZoScreen.Wnd
{
    public partial class IndicatorWnd : Window
    {
        #region Init
        public bool EnableDragWindow;
        public TaskInfo taskInfo;

        public event EventHandler<object> CloseScreenCast;

        private ReceiveWindowDragHelper dragHelper = null;

        public IndicatorWnd()
        {
            InitializeComponent();
            // Keeps the drag helper's drop area in step with the window as it moves.
            LocationChanged += (s, e) => dragHelper?.RefreshRect(Left, Top, Width, Height);
        }

        /// <summary>
        /// The helper is built once and kept. false stops it, and true refreshes its area and
        /// starts it again.
        /// </summary>
        public void ChangeDragWinHelp(bool flag)
        {
            if (flag && dragHelper == null)
            {
                dragHelper = new ReceiveWindowDragHelper(this);
                dragHelper.RegistSelfWin(this);
                dragHelper.WindowsDragEvent += DragHelper_WindowsDragEvent;
            }
            if (!flag) { dragHelper?.Stop(); return; }
            dragHelper.RefreshRect(Left, Top, Width, Height);
            dragHelper.Start();
        }

        /// <summary>
        /// The thumb's offsets are added directly to the window position.
        /// </summary>
        public void InteractThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!EnableDragWindow) return;
            Left += e.HorizontalChange;
            Top += e.VerticalChange;
        }

        public void SyncPosition()
        {
            // Sits on the top right corner of the preview.
            Left = PreviewWnd.Instance.Left + PreviewWnd.Instance.Width - Width;
            // Example: an 800-wide preview at Left 100, Top 300 with a 60 by 40 indicator puts the
            // indicator at Left 840, Top 260.
            Top = PreviewWnd.Instance.Top - Height;
        }

        #endregion

        /// <summary>
        /// A window dropped on the indicator goes to the extended display, as InitCast picks it.
        /// </summary>
        private void DragHelper_WindowsDragEvent(object sender, WinDrag e)
        {
            // The target display is looked up by the virtual display's device name on every drop.
            string extendDesk = DisplayUtil.DeviceName2DisplayName("Evritra BeTo Virtual Display");
            dragHelper.MoveWindowTo(e.ProcId, e.Wind, extendDesk);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Sends the task set by SetTaskInfo, which is null if none was set.
            CloseScreenCast?.Invoke(this, taskInfo);
        }
    }
}
