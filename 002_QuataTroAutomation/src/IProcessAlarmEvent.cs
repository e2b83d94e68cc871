/*
 * Event that also carries an alarm reason code.
 */
namespace QuataTro.Automation
{
    public interface IProcessAlarmEvent : IEvent
    {
        AlarmReasonCode Reason { get; }
    }
}
