using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace BeToScreen
{
    public partial class IndicatorWnd : Window
    {
        #region Init
        /// <summary>
        /// Controls whether the indicator can be dragged.
        /// </summary>
        public bool EnableDragWindow;
        public BeToService.Model.TaskInfo taskInfo;

        public event EventHandler<object> CloseScreenCast;

        /// <summary>
        /// Turns the drag helper on or off to match the flag.
        /// </summary>
        public void ChangeDragWinHelp(bool flag) { }

        public void InteractThumb_DragDelta(object sender, DragDeltaEventArgs e) { }

        public void SyncPosition() { }

        #endregion
    }
}
