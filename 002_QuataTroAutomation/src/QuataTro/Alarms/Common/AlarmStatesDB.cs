/*
 * Byte-sized stored alarm states, each with display text in a Description attribute. Values 0 to 5
 * are contiguous, and Undefined sits apart at 99, shown as "-".
 */
using System.ComponentModel;
namespace QuataTro.Alarms.Common 
{
    public enum AlarmStatesDB : byte
    {
        [Description("Normal")]
        Normal = 0,
        [Description("Alarm")]
        Alarm,
        [Description("Active")]
        Active,
        [Description("Override")]
        Override,
        [Description("Locked - Normal")]
        LockedNormal,
        [Description("Locked - Alarm")]
        LockedAlarm,
        [Description("-")]
        Undefined = 99
    }
} // namespace QuataTro.Alarms.Common 
