/*
 * One DSP fault history entry: a timestamp plus a 16-bit fault code and 16-bit flags, each
 * carrying a display description.
 */
using System;
using System.ComponentModel;

namespace QuataTro.Automation
{
    public interface IDspFaultHistoryMessage
    {
        [Description("Time of the fault.")]
        TimeSpec TimeStamp { get; set; }
        [Description("Fault Number")]
        ushort Code { get; set; }
        [Description("Fault Flags")]
        ushort Flags { get; set; }
    };
}
