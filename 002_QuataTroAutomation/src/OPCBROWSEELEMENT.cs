using System.Runtime.InteropServices;

namespace QuataTro.Automation
{
    /// <summary>
    /// The sequential Unicode layout with LPWStr strings keeps this struct in step with the native
    /// OPC browse element for interop marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OPCBROWSEELEMENT
    {
        /// [out] element name
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szName;
        /// [out] element identifier
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szItemID;
        /// [out] element property flags - combination of OPC_BROWSE_xxx flags
        public int dwFlagValue;
        // reserved field - will be zero
        public int dwReserved;
        /// [out] element properties - valid only if OPC_BROWSE_HASPROPERTIES flag is set
        public OPCITEMPROPERTIES ItemProperties;
    }
}
