/*
 * Settable description of one buffered variable: token, name, data type, description and units.
 */
using System;

namespace QuataTro.Automation
{
    public interface ISdiCBufVarInfo
    {
        UInt32   Token       { get; set; }
        String   Name        { get; set; }
        DataType DataType    { get; set; }
        String   Description { get; set; }
        String   Units       { get; set; }
    }
}
