namespace QuataTro.Automation
{
    /// <summary>
    /// IEvent interface that provides access to analog alarm event data stored in the log.
    /// </summary>
    public interface IAnalogAlarmEvent : IEvent
    {
        /// <summary>
        /// Reason code for this alarm.
        /// </summary>
        AlarmReasonCode Reason { get; }
    }
}
