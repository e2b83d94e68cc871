using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface that is used to return information about a single AlarmConditionConfObj
    /// in the VIEW_TO_ALARM_COND array stored in .oos/conf file.
    /// </summary>
    public interface IAlarmCondition
    {
        /// <summary>
        /// System wide unique alarm condition name used to distinguish alarm condition. Alarm
        /// condition names follow the naming convention Alarm_Cond_XX where XX ranges from
        /// 1-255.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Comparison operator used to evaluate comparison between measured value and limit - e.g. AlarmConditionComparison.GTE.
        /// </summary>
        AlarmConditionComparison Comparison { get; set; }

        /// <summary>
        /// Limit value against which the measured value is compared - e.g. 350 deg.
        /// </summary>
        double ComparisonValue { get; set; }

        /// <summary>
        /// Description of actual measured value compared against limit (e.g. Temperature is greater than or equal to the limit).
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Customer language description of actual measured value compared against limit (e.g. Temperature is greater than or equal to the limit).
        /// </summary>
        string DescriptionAlt { get; set; }

        /// <summary>
        /// Name of an alarm class to be associated with this alarm limit.
        /// </summary>
        string AlarmClass { get; set; }

        /// <summary>
        /// Severity associated with this alarm limit (a number between 0 and 255).
        /// </summary>
        uint ActiveSeverity { get; set; }

    }
}
