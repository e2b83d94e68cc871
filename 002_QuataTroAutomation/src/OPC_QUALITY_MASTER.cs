using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Backed by short, where 64 is bit 6 and 192 has bits 6 and 7 set.
    /// </summary>
    [Flags]
    public enum OPC_QUALITY_MASTER : short
    {
        /// Bit pattern:  XXXXXX00
        QUALITY_BAD = 0,

        /// Bit pattern:  XXXXXX01
        QUALITY_UNCERTAIN = 64,

        /// Bit pattern:  XXXXXX10
        ERROR_QUALITY_VALUE = 128,

        /// Bit pattern: XXXXXX11
        QUALITY_GOOD = 192,
    }
}
