namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to access data in an AlarmDefinitionItemConfObj that is stored
    /// within the HdfsNinApp class.
    /// </summary>
    public interface IAlarmDefinitionItem: IModifiable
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
        string AlarmState { get; }

        /// <summary>
        /// Defines an additional alarm state to set for the second alarm condition.
        /// If the value is set in the 'SecondAlarmState' field, then Ack Digital will call SetAlarm.
        /// Allowed values are either what are are defines for each alarm parameter - e.g. 'High High'.
        /// </summary>
        string SecondAlarmState { get; }

        /// <summary>
        /// User alarm description (e.g. Temperature is greater than or equal to high high limit).
        /// Max length is 80 characters. If no value is set, the default string will be used.
        /// </summary>
        string AlarmDescription { get; set; }

        /// <summary>
        /// Customer language user alarm description (e.g. Temperature is greater than or equal to high high limit).
        /// Max length is 80 characters. If no value is set, the default string will be used.
        /// </summary>
        string CustomerLangAlarmDescription { get; set; }

        /// <summary>
        /// Alarm class name. This should be the same as the 'AlarmClass' name
        /// in the AlarmConditionConfObj that corresponds to the current alarm parameter name.
        /// </summary>
        string AlarmClassName { get; set; }

    }

}
