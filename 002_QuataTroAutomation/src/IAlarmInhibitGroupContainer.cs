using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface used to access data related to an AlarmInhibitGroupContainerObj
    /// that is stored with other AlarmInhibitGroupContainerObjs in an HdfsNinApp class.
    /// </summary>
    public interface IAlarmInhibitGroupContainer
    {
        /// <summary>
        /// Alarm inhibit group container name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Specifies the alarm inhibit group data for the alarms to be set in the application.
        /// </summary>
        void SetAlarmInhibitGroup(string alarmInhibitGrpName, IAlarmInhibitGroup alarmInhibitGrp);

        /// <summary>
        /// A dictionary used to store the alarm inhibit group associated with this
        /// alarm group container.
        /// </summary>
        IDictionary<string, IAlarmInhibitGroup> AlarmInhibitGroupDictionary { get; }

        /// <summary>
        /// Removes the reference to an alarm container and all its associated alarm inhibit
        /// groups within the dictionary.
        /// </summary>
        void Clear();

    }

}
