using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using BeToService.WinAPI;
using System.ComponentModel.Design;

namespace BeToScreen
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
    public class ReceiveWindowDragHelper
    {
        /// <summary>
        /// Raised with the handle and process id of the window that was dragged.
        /// </summary>
        public event EventHandler<WinDrag> WindowsDragEvent;
    

        public void RegistSelfWin(Window win)
        {
        }

        public void RefreshRect(double left, double top, double width, double height)
        {
        }

        public void RefreshDPIRect(double left, double top, double width, double height)
        {
        }

        /// <summary>
        /// 开始工作 ← 请在注册自己成功、设置好规则和初始化完成以后启动
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// 停止工作
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// May return null, so callers must check.
        /// </summary>
        public List<Rect> GetAllAboveWindows(IntPtr hwnd, Rect mainWinRect)
        {
            return null;
        }

        /// <summary>
        /// 允许拖出窗口
        /// </summary>
        public bool MoveWindowTo(IntPtr hwnd)
        {
            return true;
        }

        /// <summary>
        /// The target is chosen by process id, window handle and display name.
        /// </summary>
        public bool MoveWindowTo(int procId, IntPtr procHwnd, string disPlayName)
        {
            return true;
        }
    }
}
