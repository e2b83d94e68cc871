using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Threading;

namespace QuataTro.Util
{
    public class Win32
    {
        // http://www.pinvoke.net/default.aspx/msvcrt/time.html
        [DllImport("msvcrt.dll", SetLastError = false, CharSet = CharSet.Auto)]
        private static extern uint time(uint ui);

        /// <summary>
        /// This function returns the number of seconds elapsed
        /// since 0:00 January 1, 1970 UTC.
        /// </summary>
        [Obsolete("Don't use this: use TimeType.Now.Seconds instead")]
        public static uint Time()
        {
            return Win32.time(0);
        }

        //---------------------------------------------------------------------
        // This wraps the Win32 VC api "WNetGetConnection".
        //---------------------------------------------------------------------
        [DllImport("Mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string LocalDriveLetter,
            [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder RemoteName,
            ref int nLength
            );

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;        // x position of upper-left corner
            public int Top;         // y position of upper-left corner
            public int Right;       // x position of lower-right corner
            public int Bottom;      // y position of lower-right corner
        }

        /// <summary>
        /// Fills lpRect with the window bounds in screen coordinates; a false return means lpRect
        /// is not valid.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(HandleRef hWnd, out RECT lpRect);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern UInt32 WaitForSingleObject(SafeWaitHandle hHandle, Int32 dwMilliseconds);

        /// <summary>
        /// Returns the remote name for a mapped drive such as "Z:". The result code is ignored, so
        /// any failure yields an empty string.
        /// </summary>
        public static string GetSharedName(string sDrive)
        {
            // Room for 256 characters; nLength tells the call the buffer size.
            StringBuilder sbName = new StringBuilder(256);
            int nLength = sbName.Capacity;
            WNetGetConnection(sDrive, sbName, ref nLength);
            return sbName.ToString();
        }
        /// <summary>
        /// True only when the wait returned WAIT_OBJECT_0 (zero); a timeout, abandoned mutex or
        /// failure all give false.
        /// </summary>
        public static bool BlockingWaitOnWaitHandle(WaitHandle waitHandle, int millisecondsTimeout)
        {
            return 0 == WaitForSingleObject(waitHandle.SafeWaitHandle, millisecondsTimeout);
        }
    }
}
