using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using System.Collections.Generic;
using QuataTro.Util.CertificateManagement;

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

        private const uint CERT_STORE_PROV_SYSTEM = 10;
        private const uint CERT_STORE_BACKUP_RESTORE_FLAG = 0x00000800;
        private const uint CERT_STORE_OPEN_EXISTING_FLAG = 0x00004000;
        private const uint CERT_STORE_READONLY_FLAG = 0x00008000;

        private delegate bool CertEnumSystemStoreCallback([MarshalAs(UnmanagedType.LPWStr)] string pvSystemStore, uint dwFlags,
                                                          IntPtr pStoreInfo, IntPtr pvReserved, IntPtr pvArg);

        [DllImport("crypt32.dll", SetLastError = true)]
        private static extern bool CertEnumSystemStore(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pvSystemStoreLocationPara,
                                                       IntPtr pvArg, CertEnumSystemStoreCallback pfnEnum);

        [DllImport("crypt32.dll", SetLastError = true)]
        private static extern IntPtr CertOpenStore(IntPtr lpszStoreProvider, uint dwEncodingType, IntPtr hCryptProv, uint dwFlags,
                                                   [MarshalAs(UnmanagedType.LPWStr)] string pvPara);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        /// <summary>
        /// Lists the system stores of a location, closed. For Services and Users, parent names the service
        /// or user SID and the store names come back as "parent\store"; an empty parent lists them all.
        /// A null machineName means this computer.
        /// </summary>
        public static List<X509WindowsStoreEx> EnumerateStores(WindowsStoreType storeType, string machineName, string parent)
        {
            var stores = new List<X509WindowsStoreEx>();
            string locationPara = string.IsNullOrEmpty(machineName) ? parent : @"\\" + machineName + @"\" + parent;
            CertEnumSystemStoreCallback callback = (name, flags, info, reserved, arg) =>
            {
                stores.Add(new X509WindowsStoreEx(null, storeType, parent, name, false, false, true));
                return true;
            };
            if (!CertEnumSystemStore((uint)storeType, string.IsNullOrEmpty(locationPara) ? null : locationPara, IntPtr.Zero, callback))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            return stores;
        }

        /// <summary>
        /// Opens a system store and returns its handle (release it with CertCloseStore), or IntPtr.Zero
        /// when it can't be opened. backupRestore opens it through the thread's backup and restore
        /// privileges instead of the store's access control. A store just opened holds no unsaved change,
        /// so modified comes back false.
        /// </summary>
        public static IntPtr OpenStore(WindowsStoreType storeType, string storeName, bool readOnly, bool dontCreate, bool backupRestore, out bool modified)
        {
            uint flags = (uint)storeType;
            if (readOnly) flags |= CERT_STORE_READONLY_FLAG;
            if (dontCreate) flags |= CERT_STORE_OPEN_EXISTING_FLAG;
            if (backupRestore) flags |= CERT_STORE_BACKUP_RESTORE_FLAG;
            modified = false;
            return CertOpenStore((IntPtr)CERT_STORE_PROV_SYSTEM, 0, IntPtr.Zero, flags, storeName);
        }

        /// <summary>
        /// The SIDs of the users that hold certificate stores on machineName (null: this computer).
        /// </summary>
        public static List<string> GetAllSIDS(string machineName)
        {
            var sids = new List<string>();
            foreach (X509WindowsStoreEx store in EnumerateStores(WindowsStoreType.Users, machineName, ""))
            {
                string sid = store.StoreName.Split('\\')[0];
                if (!sids.Contains(sid))
                    sids.Add(sid);
            }
            return sids;
        }

        /// <summary>
        /// Runs GetAllSIDS for this computer on a background thread.
        /// </summary>
        public static void GetAllDidsUsingThread()
        {
            new Thread(() => GetAllSIDS(null)) { IsBackground = true }.Start();
        }
    }
}
