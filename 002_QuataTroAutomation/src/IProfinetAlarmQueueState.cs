/*
 * Settable state counters and indexes for the PROFINET alarm and event queues.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IProfinetAlarmQueueState
    {
        UInt32 AlarmQueueStateCounter { get; set; }
        UInt32 EventQueueStateCounter { get; set; }
        UInt32 AlarmQueueIndex { get; set; }
        UInt32 EventQueueIndex { get; set; }
    }
}
