using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Class to wrap OPC Double EU Information
    /// </summary>
    public enum OpcItemEuType : int
    {
        /// <summary>
        /// Zero is OPC_NOENUM, so an unset value reads as that member.
        /// </summary>
        OPC_NOENUM = 0,
        OPC_ANALOG = 1,
        OPC_ENUMERATED = 2
    }
}
