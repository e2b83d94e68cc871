/*
 * Describes one recorded signal: name, description, units, data type and size, and optional
 * scaling by multiplier and offset, plus a deadband.
 */
using System;

namespace QuataTro.Automation
{
    public interface IDcaSignalHdr
    {
        String Name { get; set; }
        String Description { get; set; }
        String Units { get; set; }
        Int16 DataSize { get; }
        Boolean HasScaling { get; }
        DataType Datatype { get; set; }
        Double ScaleMultiplier { get; set; }
        Double ScaleOffset { get; set; }
        Double Deadband { get; set; }
    }
}
