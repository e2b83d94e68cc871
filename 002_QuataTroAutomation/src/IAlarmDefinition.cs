using System.Collections;
using System.Collections.Generic;
using System.Runtime;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface used to access data related to the AlarmDefinitionObj
    /// stored in the alarm definitions file.
    /// </summary>
    public interface IAlarmDefinition
    {
        /// <summary>
        /// Alarm definition name.
        /// </summary>
        string AlarmDefinitionName { get; set; }

        /// <summary>
        /// Specifies the alarm parameter data for the alarms to be set in the application.
        /// </summary>
        void SetAlarmParameterValues(AlarmParameter alrmParameter, IAlarmDefinitionItem alarmDefData);

        /// <summary>
        /// A dictionary used to store the alarm parameter data associated with this alarm definition.
        /// </summary>
        IDictionary<AlarmParameter, IAlarmDefinitionItem> AlarmParameterDictionary { get; }

        /// <summary>
        /// Removes the reference to an alarm definition within the dictionary.
        /// </summary>
        void Clear();
    }
}
