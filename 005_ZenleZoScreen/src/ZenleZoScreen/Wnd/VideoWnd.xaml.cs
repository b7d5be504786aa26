/*
 * Single shared window carrying the native host into which the receiver's video window is placed.
 * Init must run before Instance, ShowWnd or HideWnd are used, because they all go through the
 * static CurWnd.
 */
using ZenleZo.Tools.Utils;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenleZoScreen.Wnd
{
    /// <summary>
    /// Interaction logic for VideoWnd.xaml
    /// </summary>
    public partial class VideoWnd : Window
    {
        #region Init

        public static VideoWnd Instance { get => CurWnd; }
        private static VideoWnd CurWnd = null;
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A new helper on every read; the handle is zero until the window's handle exists.
        /// </summary>
        public IntPtr HWND { get => new WindowInteropHelper(this).Handle; }


        public VideoWnd()
        {
            InitializeComponent();
        }

        public static void Init()
        {
            CurWnd = new VideoWnd();
        }

        public static void ShowWnd()
        {
            CurWnd.Show();
        }

        public static void HideWnd()
        {
            CurWnd.Hide();
        }

        /// <summary>
        /// The area of the native host in pixels, relative to the host.
        /// </summary>
        public Rect getRenderRect()
        {
            // ActualWidth and ActualHeight are in device-independent units and are scaled to
            // pixels, e.g. 640 at a scale of 1.5 gives 960.
            return new Rect(0, 0, host.ActualWidth * Utility.DPIScale, host.ActualHeight * Utility.DPIScale);
        }

        public static void CloseWnd()
        {
            // Clears only the static reference; the window is not closed.
            CurWnd = null;
        }

        #endregion
    }
}
