using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmInhibitGroupContainer objects.
    /// </summary>
    public interface IAlarmInhibitGroupList: ICollection<IAlarmInhibitGroupContainer>
    {
        /// <summary>
        /// Gets an IAlarmInhibitGroupContainerinhibit group container object with the
        /// given name.
        /// </summary>
        IAlarmInhibitGroupContainer this[string name] { get; }

        /// <summary>
        /// Adds a new alarm inhibit group container with the given name.
        /// Throws an exception if an alarm inhibit group container with that name already exists.
        /// </summary>
        IAlarmInhibitGroupContainer Add(string name);

        /// <summary>
        /// Removes the alarm inhibit group container with the given name.
        /// Throws an exception if an alarm inhibit group container with that name doesn't exists.
        /// </summary>
        void Remove(string name);

        /// <summary>
        /// Determines if an alarm inhibit group container exists with the given name.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Saves the list of alarm inhibit group containers.
        /// </summary>
        void Save();

        /// <summary>
        /// Opens the list of alarm inhibit group containers.
        /// </summary>
        void Open();

        /// <summary>
        /// Gets an array of string containing all the alarm inhibit group container names.
        /// </summary>
        string[] AlarmInhibitGroupContainerNames { get; }

        /// <summary>
        /// Adds an alarm inhibit grp with the given name and a reference
        /// to the alarm inhibit group container within the class.
        /// </summary>
        bool AddAlarmInhibitGroupToContainer(string containerName, IAlarmInhibitGroup alarmInhibGroup);

        /// <summary>
        /// Adds an alarm inhibit grp with the given name and a reference
        /// to the alarm inhibit group container within the class.
        /// </summary>
        IAlarmInhibitGroup AddAlarmInhibitGroupToContainer(string containerName, string alarmGrpName);

        /// <summary>
        /// Removes an alarm inhibit group.
        /// </summary>
        void RemoveAlarmInhibitGroupFromContainer(string containerName, IAlarmInhibitGroup alarmInhibGroup);

        /// <summary>
        /// Clean up and assign a unique name to all the alarm inhibit groups.
        /// </summary>
        void UpdateGroupContainers();

    }
}
