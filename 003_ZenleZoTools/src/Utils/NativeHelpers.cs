using System.Runtime.InteropServices;

namespace ZenleZo.Tools.Utils
{
    /// <summary>
    /// Win32 types that Utility's window calls take.
    /// </summary>
    public static class NativeHelpers
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// The uCmd of GetWindow.
        /// </summary>
        public enum GetWindowCmd : uint
        {
            GW_HWNDPREV = 3
        }
    }
}
