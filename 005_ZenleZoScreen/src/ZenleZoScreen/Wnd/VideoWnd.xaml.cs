using BeToService.WinAPI;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace BeToScreen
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
        /// A new helper is built on every read. The handle is zero until the window's source has
        /// been created.
        /// </summary>
        public IntPtr HWND { get => new WindowInteropHelper(this).Handle; }


        public static void Init()
        {
        }

        public static void ShowWnd()
        {
        }

        public static void HideWnd()
        {
        }

        public static void CloseWnd()
        {
            // After this, Instance is null until Init runs again.
            CurWnd = null;
        }

        #endregion
    }
}
