namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to access data in an AlarmStateDefinitionItemConfObj that is stored
    /// within the HdfsNinApp class.
    /// </summary>
    public interface IAlarmStateDefinitionItem: IModifiable
    {
        /// <summary>
        /// An enumerated type describing which callout this applies to. This field is stored
        /// in the configuration file as an integer. Bit 11 is added on runtimes to denote the
        /// 'second' alarm parameter of the pair when comparing numeric values. This value has
        /// no direct correlation to the Analog Input block configuration.
        /// </summary>
        AlarmParameter AlarmParameterName { get; }

        /// <summary>
        /// Defines the alarm state to set for the alarm condition.
        /// If the value is set in the 'AlarmState' field, then Ack Digital will call SetAlarm.
        /// Allowed values are either what are are defined for each alarm parameter - e.g. 'High High'.
        /// </summary>
        string AlarmState { get; set; }

        /// <summary>
        /// Defines an additional alarm state to set for the second alarm condition.
        /// If the value is set in the 'SecondAlarmState' field, then Ack Digital will call SetAlarm.
        /// Allowed values are either what are are defines for each alarm parameter - e.g. 'High High'.
        /// </summary>
        string SecondAlarmState { get; set; }

    }

}
