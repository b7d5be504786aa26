using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace ZenleZoScreen.Utils
{
    public class WinDrag
    {
        public IntPtr Wind;
        public int ProcId;
    }

    /// <summary>
    /// 2023/06/21
    /// 添加对mobilephone生成window cach的支持
    /// </summary>
    public partial class ReceiveWindowDragHelper
    {
        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        /// <summary>
        /// Follows a left-button drag of another program's window, and raises WindowsDragEvent
        /// when that window, moved by more than 10 pixels, is let go over winRect and no window
        /// above it covers that point.
        /// </summary>
        private void DrapWatcher_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!mRun) return;
            var point = System.Windows.Forms.Control.MousePosition;
            bool leftDown = (GetAsyncKeyState(0x01) & 0x8000) != 0;
            if (leftDown && !isDrap)
            {
                var hwnd = GetParentWinPtr(GetMousePoint(point));
                var processId = GetProcessId(hwnd);
                if (nonsupportProcess.ContainsKey(processId) || selfWinProcess.ContainsKey(processId)) return;
                dragHwnd = hwnd;
                dragProcessId = processId;
                dragHwndRect = GetWindowRect(hwnd);
                maskHwndRect = GetMaskWinRectList2(hwnd, winRect);
                isDrap = true;
            }
            else if (!leftDown && isDrap)
            {
                isDrap = false;
                if (CheckDrapToMove(point) && UpPointNoInMaskRect(point) && CurWinIsMove())
                {
                    var drag = new WinDrag { Wind = dragHwnd, ProcId = dragProcessId };
                    Dispatcher.BeginInvoke(new Action(() => WindowsDragEvent?.Invoke(this, drag)));
                }
            }
        }
    }
}
