/*
 * An event that also carries an alarm reason code.
 */
namespace QuataTro.Automation
{
    public interface IHoldEvent : IEvent
    {
        AlarmReasonCode Reason {get;}
    }
}
