/*
 * Gives WPF a Win32 child window to place in its layout. WPF calls BuildWindowCore with the parent
 * handle when the host needs its window. The host creates a bare static-class child and returns
 * its handle. DestroyWindowCore destroys that handle when the host is torn down.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace ZenleZoScreen.Utils
{
    internal class NativeHost : HwndHost
    {
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            const int WS_CHILD = 0x40000000;
            const int WS_VISIBLE = 0x10000000;

            // HwndHost needs a child window, so WS_CHILD is required. The size starts at zero
            // because HwndHost sets the window's position and size from WPF layout.
            var hwndHost = CreateWindowEx(0, "static", "", WS_CHILD | WS_VISIBLE, 0, 0, 0, 0,
                hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // Pairing the handle with this keeps the host object alive while the handle is in use.
            var result = new HandleRef(this, hwndHost);

            return result;

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            static extern IntPtr CreateWindowEx(int dwExStyle, string lpszClassName, string lpszWindowName, int style,
                int x, int y, int width, int height, IntPtr hwndParentHandle, IntPtr hMenu, IntPtr hInst, IntPtr pvParam);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);

            [DllImport("user32.dll")]
            static extern bool DestroyWindow(IntPtr hwnd);
        }
    }
}
