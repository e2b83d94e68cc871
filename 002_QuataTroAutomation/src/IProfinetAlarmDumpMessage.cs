/*
 * PROFINET alarm dump: queue state, a 16-bit entry count and the list of dump entries.
 */
namespace QuataTro.Automation
{
    using System;
    using System.Collections.Generic;

    public interface IProfinetAlarmDumpMessage
    {
        IProfinetAlarmQueueState ProfinetAlarmQueueState { get; }
        UInt16 NumberOfDumpEntires { get; }
        IList<IProfinetAlarmDumpEntry> DumpEntires { get; } 
    }
}
