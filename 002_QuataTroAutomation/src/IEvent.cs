/*
 * Base event contract: time, type, related variable, value, a 64-bit ID and an enum status.
 */
using System;

namespace QuataTro.Automation
{
    public interface IEvent
    {
        DateTime Time { get; }
        EventType Type { get; }
        IVariable Variable { get; set; }
        Object Value { get; }

        ulong ID { get; }
        Enum Status { get; }
    }

}
