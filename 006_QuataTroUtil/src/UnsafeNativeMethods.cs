/*
 * Holds Windows interop helpers: a printf-style formatter that packs .NET arguments into a stack
 * block for the C runtime's _vsnwprintf, struct layouts for reading tree-view notification
 * messages, and a cached check of the highest application address. The formatter pins string
 * arguments for the duration of the native call and frees them afterwards. The address check
 * stores its result in a static field on first use.
 */
using System;

namespace QuataTro.Util
{
	using System.Text;
	using System.Runtime.InteropServices;
	using System.Collections;
	using System.Windows.Forms;
	#pragma warning disable 1591

	public class UnsafeNativeMethods
	{
		[DllImport("msvcrt.dll",CharSet=CharSet.Unicode,CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
		private static extern int _vsnwprintf([Out] System.Text.StringBuilder buffer, uint count, string format, IntPtr argptr);
        public unsafe static string sprintf(string format, IList arguments)
        {
            StringBuilder buffer;
            IntPtr argptr;
            // Arguments are packed into a 64-byte stack block, which stays fixed in memory without
            // pinning while the native call reads it.
            byte* argBuf = stackalloc byte[64];
            int bufPos = 0;
            ArrayList taoPinnedStrings;

            JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "sprintf : format = " + format);
            // Logs each argument's type and value; a null element throws NullReferenceException
            // here, before any formatting.
            foreach (object arg in arguments)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "sprintf : argument type = " + arg.GetType());
                JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "sprintf : argument = " + arg.ToString());
            }

            if (format == "%s")
            {
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (bufPos + 4 > 64)
                    {
                        throw new ApplicationException("too many arguments");
                    }
                    int* iptr = (int*)(argBuf + bufPos);
                    *iptr = (int)arguments[i];
                    bufPos += 4;
                }
                StringBuilder x = new StringBuilder(64);
                for (int i = 0; i < arguments.Count * 4; i++)
                {
                    x.Append((char)argBuf[i]);
                }
                return x.ToString();
            }

            taoPinnedStrings = new ArrayList();
            for (int i = 0; i < arguments.Count; i++)
            {
                if (arguments[i] is int)
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "sprintf : int argument = " + ((int)arguments[i]).ToString());
                    int* iptr = (int*)(argBuf + bufPos);
                    *iptr = (int)arguments[i];
                    bufPos += 4;
                }
                else if (arguments[i] is float)
                {
                    float f = (float)arguments[i];
                    JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "sprintf : float argument = " + f.ToString());
                    // A float is widened and stored as an 8-byte double, which matches how C
                    // variadic calls pass floating values.
                    double* dptr = (double*)(argBuf + bufPos);
                    *dptr = f;
                    bufPos += 8;
                }
                else if (arguments[i] is string)
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "sprintf : string argument = " + arguments[i].ToString());
                    // Pins the string so its characters cannot move while _vsnwprintf reads them
                    // through the stored address. The handle is kept so it can be freed after the
                    // call.
                    GCHandle pinnedArg = GCHandle.Alloc(arguments[i], GCHandleType.Pinned);
                    taoPinnedStrings.Add(pinnedArg);
                    int* iptr = (int*)(argBuf + bufPos);
                    /* Pass the address of the string to _vsnwprintf */
                    *iptr = (int)pinnedArg.AddrOfPinnedObject();
                    bufPos += sizeof(IntPtr);
                }
                else
                {
                    throw new ApplicationException("sprintf currently only supports int or float arguments");
                }
                // This is checked after each argument, and staying at 56 or below leaves room for
                // a next value of up to 8 bytes. For example, 14 ints reach exactly 56 and pass,
                // while a 15th raises bufPos to 60 and throws.
                if (bufPos > 56)
                {
                    throw new ApplicationException("too many arguments");
                }
            }

            // Capacity and maximum are both 200 characters, which matches the count limit passed
            // to _vsnwprintf.
            buffer = new StringBuilder(200, 200);
            argptr = new IntPtr(argBuf);

            _vsnwprintf(buffer, 200, format, argptr);
            // The pins are released only after the native call returns, because until then the
            // argument block holds the strings' addresses.
            foreach (GCHandle pinnedHandle in taoPinnedStrings)
            {
                pinnedHandle.Free();
            }

            return buffer.ToString();
        }

        /// <summary>
        /// Sequential layouts mirror the native notification structures, so a message's LParam can
        /// be cast to a pointer and read field by field; field order and types must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct TV_ITEM {
   		    public int mask; 
		    public IntPtr hItem; 
		    public int state; 
		    public int stateMask; 
		    public IntPtr pszText; 
		    public int cchTextMax; 
		    public int iImage; 
		    public int iSelectedImage; 
		    public int cChildren; 
		    public IntPtr lParam;
	    }
        [StructLayout(LayoutKind.Sequential)]
        public struct NMTREEVIEW
        {
            public NMHDR nmhdr;
            public int action;
            public TV_ITEM itemOld;
            public TV_ITEM itemNew;
            public int ptDrag_X;
            public int ptDrag_Y;
        }

        public static unsafe IntPtr GetTreeNodeHandleIfDeleteNotify(ref Message m)
        {
            NMHDR* pnmh;
            IntPtr retval = IntPtr.Zero;
            pnmh = (NMHDR*)m.LParam;
            // Returns itemOld.hItem only when the header code is not -12 and is -458; every other
            // notification yields IntPtr.Zero. LParam must point to at least an NMHDR.
            if (pnmh->code != -12)
            {
                NMTREEVIEW* pntv = (NMTREEVIEW*)m.LParam;
                if (pntv->nmhdr.code == -458)
                {
                    retval = pntv->itemOld.hItem;
                }
            }
            return retval;
        }

        /// <summary>
        /// Field order mirrors the native structure that GetSystemInfo fills, and reordering would
        /// put values into the wrong fields.
        /// </summary>
        unsafe struct SYSTEM_INFO { 
            internal int dwOemId;   // This is a union of a DWORD and a struct containing 2 WORDs.
            internal int dwPageSize; 
            internal IntPtr lpMinimumApplicationAddress; 
            internal IntPtr lpMaximumApplicationAddress; 
            internal IntPtr dwActiveProcessorMask; 
            internal int dwNumberOfProcessors; 
            internal int dwProcessorType; 
            internal int dwAllocationGranularity; 
            internal short wProcessorLevel; 
            internal short wProcessorRevision; 
        }

        [DllImport("kernel32.dll")]
        private static extern void GetSystemInfo([MarshalAs(UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Zero means the value has not been queried yet; the first read of UsingLargeAddresses
        /// fills it.
        /// </summary>
        private static UInt32 sMaxAddress;

        public static unsafe bool UsingLargeAddresses {
            get {
                if (sMaxAddress == 0) {
                    SYSTEM_INFO si = new SYSTEM_INFO();
                    GetSystemInfo(ref si);
                    sMaxAddress = (uint)si.lpMaximumApplicationAddress.ToPointer();
                }
                // True when the highest application address lies above 0x80000000, that is, beyond
                // the first 2 GiB of address space.
                return sMaxAddress > 0x80000000;
            }
        }
	};
}
