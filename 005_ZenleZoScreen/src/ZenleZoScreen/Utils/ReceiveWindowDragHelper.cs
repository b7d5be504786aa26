/*
 * Watches windows of other processes and places them on another display. It keeps this app's
 * window handle and process id, a target rectangle winRect, and lists of processes and windows to
 * leave alone. A 500 ms timer, started by Start and halted by Stop, drives DrapWatcher_Elapsed;
 * WindowsDragEvent is the outward notification. Helpers find the window under a point, its process
 * and screen rect, and the windows stacked above it that overlap a given area, so a point covered
 * by one of them can be ruled out. CurWinIsMove reports whether the window has shifted more than
 * 10 pixels from dragHwndRect. The MoveWindowTo overloads put a window at winRect's offset inside
 * a chosen screen's working area.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using ZenleZo.Tools.Utils;
using WinPoint = System.Windows.Point;
using DrawingPoint = System.Drawing.Point;
using System.Timers;
using static ZenleZo.Tools.Utils.Utility;
using static ZenleZo.Tools.Utils.NativeHelpers;
using System.Runtime.CompilerServices;

namespace ZenleZoScreen.Utils
{
    public partial class ReceiveWindowDragHelper
    {        
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, every
        /// 500 ms while enabled.
        /// </summary>
        private System.Timers.Timer drapWatcher = new System.Timers.Timer(500);
        private DrawingPoint mouseLastPoint = DrawingPoint.Empty;
        private System.Windows.Threading.Dispatcher Dispatcher = null;
        private IntPtr selfHwnd = IntPtr.Zero;
        /// <summary>
        /// Starts as Rect.Empty, and an empty Rect contains no point, so CheckDrapToMove returns
        /// false until RefreshRect or RefreshDPIRect has been called.
        /// </summary>
        private System.Windows.Rect winRect = System.Windows.Rect.Empty;
        private int selfProcessId = -1;
        private bool mRun = false;
        private bool isDrap = false;
        private IntPtr dragHwnd = IntPtr.Zero;
        private int dragProcessId = -1;
        private System.Windows.Rect dragHwndRect;
        private List<System.Windows.Rect> maskHwndRect = null;
        public event EventHandler<WinDrag> WindowsDragEvent;
        private string explorerName = "explorer";
        /// <summary>
        /// Keyed by process id, so a process appears at most once.
        /// </summary>
        private Dictionary<int, IntPtr> nonsupportProcess = new Dictionary<int, IntPtr>();
        private Dictionary<int, IntPtr> selfWinProcess = new Dictionary<int, IntPtr>();

        private DrawingPoint dragStartPoint = DrawingPoint.Empty;
        private System.Drawing.Rectangle ScreenRectangle = System.Drawing.Rectangle.Empty;
        public ReceiveWindowDragHelper(Window win)
        {
            this.Dispatcher = win.Dispatcher;
            this.nonsupportProcess.Clear();
            this.selfWinProcess.Clear();

            // Captured once at construction; later display changes do not update it.
            ScreenRectangle = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            var interopHelper = new WindowInteropHelper(win);
            // WindowInteropHelper.Handle is zero until the window's native handle exists. The
            // window must have been shown or had its handle created before this constructor runs,
            // or selfHwnd and selfProcessId come from a zero handle.
            this.selfHwnd = interopHelper.Handle;
            this.selfProcessId = GetProcessId(this.selfHwnd);
            this.RefreshNonsupportProcess();

            // The handler is attached once here; Start attaches it again only when it builds a new
            // timer.
            drapWatcher.Elapsed += DrapWatcher_Elapsed;            
        }

        /// <summary>
        /// 刷新不跟随移动的win
        /// </summary>
        private void RefreshNonsupportProcess() {
            // A value of true puts every running process of that name into nonsupportProcess; a
            // false entry is skipped.
            var processFilter = new Dictionary<string, bool>()
            {
                { "ApplicationFrameHost",true }
            };
            foreach (var item in processFilter)
            {
                if (!item.Value) continue; //说明屏蔽，
                var processes = Process.GetProcessesByName(item.Key);
                if (processes.Length > 0) {
                    foreach (var process in processes)
                    {
                        // The ContainsKey check lets this method run again without Add throwing on
                        // an id already recorded.
                        if (!nonsupportProcess.ContainsKey(process.Id))
                            nonsupportProcess.Add(process.Id, process.Handle);
                    }
                }
            }

            // This app's own process is always added, paired with its window handle.
            if (!nonsupportProcess.ContainsKey(this.selfProcessId))
                nonsupportProcess.Add(this.selfProcessId, this.selfHwnd);
        }

        public void RegistSelfWin(Window win)
        {
            var interopHelper = new WindowInteropHelper(win);
            var hwnd = interopHelper.Handle;
            var processId = GetProcessId(hwnd);
            // Windows of one process share a process id, so a later window of the same process
            // takes the entry's place.
            this.selfWinProcess[processId] = hwnd;
        }

        /// <summary>
        /// 像素工具下修正dpi
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void RefreshRect(double left, double top, double width, double height) {
            // Multiplies all four values by Utility.DPIScale, or by 1 if that is not positive.
            // With a scale of 1.5, (100, 50, 800, 600) becomes (150, 75, 1200, 900).
            this.winRect = GetDPIRect(left, top, width, height);            
        }

        public void RefreshDPIRect(double left, double top, double width, double height)
        {
            // Stores the values unchanged, for callers that already have device-pixel coordinates.
            this.winRect = new System.Windows.Rect(left, top, width, height);
        }

        public void Start()
        {
            // The flag is set before the timer starts, so the first tick already sees mRun as
            // true.
            this.mRun = true;
            if (drapWatcher == null)
            {
                drapWatcher = new System.Timers.Timer(500);
                drapWatcher.Elapsed += DrapWatcher_Elapsed;
            }

            // Calling Start while the timer runs changes nothing and does not restart the 500 ms
            // interval.
            if (!drapWatcher.Enabled)
            {
                drapWatcher.Start();
            }
        }

        public void Stop()
        {
            this.mRun = false;
            if (drapWatcher?.Enabled??false)
            {
                drapWatcher.Stop();
            }
        }
        #region Helpers
        /// <summary>
        /// 判断是否在mask区域
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool UpPointNoInMaskRect(DrawingPoint point)
        {
            // True means the point is free: either no mask rects are recorded, or none of them
            // contains the point.
            var result = true;
            if (this.maskHwndRect!=null && this.maskHwndRect.Count > 0)
            {
                var index = this.maskHwndRect.FindIndex(p => p.Contains(point.X, point.Y));
                if (index >= 0) result = false;
            }
            return result;
        }

        /// <summary>
        /// 获取点移动的长度
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        private double GetMoveLength(DrawingPoint startPoint, DrawingPoint endPoint)
        {
            var length = 0.0;
            // System.Drawing.Point.Empty is (0, 0), so every branch gives the ordinary distance.
            // For example, (1, 1) to (4, 5) gives 9 + 16 = 25, so 5.
            if (startPoint == System.Drawing.Point.Empty && endPoint == System.Drawing.Point.Empty)
                length = 0;
            else if (startPoint == System.Drawing.Point.Empty)
                length = Math.Pow(endPoint.X, 2) + Math.Pow(endPoint.Y, 2);
            else if (endPoint == System.Drawing.Point.Empty)
                length = Math.Pow(startPoint.X, 2) + Math.Pow(startPoint.Y, 2);
            else
                length = Math.Pow(endPoint.X - startPoint.X, 2) + Math.Pow(endPoint.Y - startPoint.Y, 2);

            if (length > 0)
            {
                length = Math.Sqrt(length);
            }
            return length;
        }

        /// <summary>
        /// 获取点移动的长度
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        private double GetMoveLength(System.Windows.Rect startPoint, System.Windows.Rect endPoint)
        {
            var length = 0.0;
            // Only the top-left corners are compared; a change in size alone counts as zero
            // movement.
            length = Math.Pow(endPoint.Left - startPoint.Left, 2) + Math.Pow(endPoint.Top - startPoint.Top, 2);

            if (length > 0)
            {
                length = Math.Sqrt(length);
            }
            return length;
        }

        /// <summary>
        /// 像素工具下缩小
        /// </summary>
        /// <param name="pOld"></param>
        /// <returns></returns>
        private DrawingPoint GetPointNoDPI(DrawingPoint pOld)
        {
            var dpi = Utility.DPI;
            var dpiScale = Utility.DPIScale;
            if (dpiScale <= 0) return pOld;            
            // The int cast truncates. With a scale of 1.25, (301, 200) becomes (240.8, 160), which
            // is stored as (240, 160).
            return new DrawingPoint() { X = (int)( pOld.X / dpiScale), Y = (int)(pOld.Y / dpiScale) };
        }

        /// <summary>
        /// 像素工具下放大
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private System.Windows.Rect GetDPIRect(double left, double top, double width, double height)
        {
            var dpi = Utility.DPI;
            var dpiScale = Utility.DPIScale;
            if (dpiScale <= 0) dpiScale = 1;
            return new System.Windows.Rect(left * dpiScale, top * dpiScale, width * dpiScale, height * dpiScale);
        }

        /// <summary>
        /// 获取鼠标下window窗口
        /// </summary>
        /// <returns></returns>
        private IntPtr GetMousePoint(DrawingPoint point)
        {
            var hwnd = Utility.WindowFromPoint(point);
            // Side effect: the window found becomes dragHwnd, the handle that CurWinIsMove later
            // measures.
            dragHwnd = hwnd;
            return dragHwnd;
        }

        /// <summary>
        /// 获取获取鼠标的父呢窗口
        /// </summary>
        /// <returns></returns>
        private IntPtr GetParentWinPtr(IntPtr childPtr)
        {
            var parentPtr = Utility.GetParent(childPtr);
            if (parentPtr == IntPtr.Zero)
            {
                // A window with no parent is treated as its own parent, so the result is never
                // zero unless childPtr is.
                parentPtr = childPtr;
            }
            return parentPtr;
        }

        /// <summary>
        /// 获取win的进程id
        /// </summary>
        /// <returns></returns>
        private int GetProcessId(IntPtr hwnd)
        {
            int pid = 0;
            // Only the process id is returned; the thread id is discarded.
            int tid = Utility.GetWindowThreadProcessId(hwnd, out pid);
            return pid;
        }

        /// <summary>
        /// 更新是否位移移动状态
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool CheckDrapToMove(DrawingPoint point)
        {
            if (this.winRect.Contains(point.X,point.Y))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更改鼠标按下后win是否移动
        /// </summary>
        /// <returns></returns>
        private bool CurWinIsMove()
        {
            //拿起点比较回去，屏蔽鼠标在有效坐标内，window移动，则不会触发真正win窗口移动
            var endRect = GetWindowRect(dragHwnd);
            // Compares the window's current corner with dragHwndRect. A move from (100, 100) to
            // (106, 108) is exactly 10, which does not count. If GetWindowRect fails, the zero
            // rect can count as a move when dragHwndRect's corner lies more than 10 from the
            // origin.
            var length = GetMoveLength(this.dragHwndRect, endRect);            
            return length > 10 ;
        }

        /// <summary>
        /// 获取窗口rect
        /// </summary>
        /// <param name="winPtr"></param>
        /// <returns></returns>
        private System.Windows.Rect GetWindowRect(IntPtr winPtr)
        {
            NativeHelpers.RECT rect = new NativeHelpers.RECT();
            bool hr = Utility.GetWindowRect(winPtr, out rect);
            // Converts the native left, top, right and bottom into position plus size; a failed
            // call yields an all-zero rect.
            if(hr)
                return new System.Windows.Rect(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);            
            return new System.Windows.Rect(0, 0, 0, 0);
        }

        /// <summary>
        /// 查找win的比较高的窗口
        /// </summary>
        /// <param name="winPtr"></param>
        /// <returns></returns>
        private List<System.Windows.Rect> GetMaskWinRectList2(IntPtr winPtr,System.Windows.Rect mainWinRect)
        {            
            var maskWinRectList = new List<System.Windows.Rect>();
            // GW_HWNDPREV returns the window just above in Z order, so the recursion climbs to the
            // top of the stack. It uses one call frame per window above winPtr.
            var maskWin = Utility.GetWindow(winPtr, NativeHelpers.GetWindowCmd.GW_HWNDPREV);
            if (maskWin == IntPtr.Zero)
            {
                return maskWinRectList;
            }

            var sb = new StringBuilder(255);            
            if (Utility.IsWindowVisible(maskWin))
            {
                var rect = GetWindowRect(maskWin);
                if (rect.Width > 0 && rect.Height > 0)
                {
                    if (rect.IntersectsWith(mainWinRect))
                    {
                        var processId = GetProcessId(maskWin);
                        //屏蔽自窗口，屏蔽移动窗口
                        if (!selfWinProcess.ContainsKey(processId) && processId != dragProcessId)
                        {
                            sb.Clear();
                            // The title is read only for the trace line below; it does not affect
                            // which rects are kept.
                            int stlen = Utility.GetWindowText(maskWin, sb, sb.Capacity);
                            string text = (sb.ToString());
                            Trace.WriteLine($"DragWin 遮罩层：{text}({processId})==>[(x,y){rect.Left},{rect.Top},(宽高){rect.Width},{rect.Height}]");
                            maskWinRectList.Add(rect);
                        }
                    }
                }                
            }
            maskWinRectList.AddRange(GetMaskWinRectList2(maskWin, mainWinRect));
            return maskWinRectList;
        }


        public List<System.Windows.Rect> GetAllAboveWindows(IntPtr hwnd,System.Windows.Rect mainWinRect)
        {
            var maskWinRectList = new List<System.Windows.Rect>();
            var maskWin = Utility.GetWindow(hwnd, NativeHelpers.GetWindowCmd.GW_HWNDPREV);
            if (maskWin == IntPtr.Zero)
            {
                return maskWinRectList;
            }
            
            // Unlike GetMaskWinRectList2, this walk has no visibility check, skips by exact window
            // handle rather than by process, and keeps windows of the dragged process.
            if (!selfWinProcess.ContainsValue(maskWin))
            {
                NativeHelpers.RECT rect = new NativeHelpers.RECT();
                if (Utility.GetWindowRect(maskWin, out rect))
                {
                    // Requires a width above 1 and a height above 0 before the overlap test.
                    if (rect.right - rect.left > 1 && rect.bottom - rect.top > 0)
                    {
                        var rect1 = new System.Windows.Rect(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
                        if (rect1.IntersectsWith(mainWinRect))
                            maskWinRectList.Add(rect1);
                    }
                }
            }
            maskWinRectList.AddRange(GetAllAboveWindows(maskWin, mainWinRect));
            return maskWinRectList;
        }
        #endregion

        #region 移动Win
        /// <summary>
        /// 直接移动到第2扩展屏幕
        /// </summary>
        /// <param name="hwnd"></param>
        public bool MoveWindowTo(IntPtr hwnd)
        {
            var allScreens = System.Windows.Forms.Screen.AllScreens.ToList();
            // Fewer than two screens means there is nowhere to move the window, so it is not moved
            // and the method returns false.
            if (allScreens.Count < 2) return false;
            var screen = allScreens[1];
            var x = (int)winRect.X;
            var y = (int)winRect.Y;
            var width = (int)winRect.Width;
            var height = (int)winRect.Height;
            // Uses the screen at index 1 of AllScreens, with winRect as an offset. Working area
            // left 1920 and top 0 with winRect at (100, 50) gives (2020, 50). The final false asks
            // MoveWindow not to repaint.
            return Utility.MoveWindow(hwnd, screen.WorkingArea.Left + x, screen.WorkingArea.Top + y, width, height, false);
        }

        public bool MoveWindowTo(int procId, IntPtr procHwnd, string disPlayName)
        {
            System.Diagnostics.Process process = null;
            // GetProcessById throws ArgumentException when no process has that id. That case
            // leaves process null and returns false.
            try { process = System.Diagnostics.Process.GetProcessById(procId); } catch (ArgumentException) { }
            if (process == null) return false;
            var screen = this.GetDisPlayName(disPlayName);
            var x = (int)winRect.X;
            var y = (int)winRect.Y;
            var width = (int)winRect.Width;
            var height = (int)winRect.Height;

            Trace.WriteLine($"DragWin 移动窗口：{process.ProcessName},{process.MainWindowTitle},{process.MainWindowHandle},]");
            var processName = process.ProcessName;
            // Prefers the process's main window. Otherwise it falls back to procHwnd's parent, or
            // to procHwnd when it has no parent.
            var hwnd = process.MainWindowHandle == IntPtr.Zero ? GetParentWinPtr(procHwnd)  : process.MainWindowHandle;

            // A case-sensitive comparison, so only a process named exactly "explorer" uses
            // procHwnd directly.
            if (explorerName.Equals(process.ProcessName))
            {
                // 桌面窗口，暂时条约切换屏幕
                hwnd = procHwnd;
            }

            // SWP_NOSIZE | SWP_NOZORDER | SWP_SHOWWINDOW
            Utility.SetWindowPos(hwnd, 0, screen.WorkingArea.Left + x, screen.WorkingArea.Top + y, 0, 0, 0x45);
            // The result only records that the process was found; SetWindowPos's outcome is not
            // checked.
            return true;
        }

        

        private System.Windows.Forms.Screen GetDisPlayName(string deviceName)
        {
            var screen = DisplayUtil.GetScreen(deviceName);
            // An unknown display name falls back to the primary screen, so the move still happens,
            // just on that screen.
            if (screen == null) screen = System.Windows.Forms.Screen.PrimaryScreen;
            return screen;
        }
        #endregion
    }

}
