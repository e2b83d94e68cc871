using System;
using System.Runtime.InteropServices;

namespace QuataTro.Automation
{
    // http://msdn.microsoft.com/en-us/library/aa370900(VS.85).aspx
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OPCITEMPROPERTIES
    {
        /// @field [out] error status for properties
        public int hrErrorID;
        /// @field [out]  
        public int dwNumProperties;
        /// @field [out] array of properties
        public IntPtr pItemProperties;

        /// <summary>
        /// Reserved field kept so the sequential layout matches the native structure.
        /// </summary>
        public int dwReserved;
    }
}
