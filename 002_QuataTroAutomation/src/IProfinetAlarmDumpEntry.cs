/*
 * One PROFINET alarm dump record: an alarm entry and its time stamp.
 */
namespace QuataTro.Automation
{
    public interface IProfinetAlarmDumpEntry
    {
        IProfinetAlarmEntry AlarmEntry { get; }
        TimeSpec TimeStamp { get; }
    }
}
