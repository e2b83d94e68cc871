using System.Collections.Generic;


namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmDefinition objects.
    /// </summary>
    public interface IAlarmStateDefinitionsList: ICollection<IAlarmStateDefinition>
    {
        /// <summary>
        /// Gets an IAlarmStateDefinition object with the given alarm state definition name.
        /// Returns null if an alarm state definition with the given name isn't found.
        /// </summary>
        IAlarmStateDefinition this[string name] { get; }

        /// <summary>
        /// Adds an alarm state definition with the given name.
        /// Throws an exception if an alarm definition with that name already exists.
        /// </summary>
        IAlarmStateDefinition Add(string name);

        /// <summary>
        /// Removes the alarm state definition with the given name.
        /// Throws an exception if an alarm state definition with that name doesn't exist.
        /// </summary>
        void Remove(string name);

        /// <summary>
        /// Checks if an alarm state definition exists with the given name.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Saves the list of alarm state definitions.
        /// </summary>
        void Save();

        /// <summary>
        /// Opens the list of alarm state definitions.
        /// </summary>
        void Open();

        /// <summary>
        /// Gets an array of string containing all the alarm definition names.
        /// </summary>
        string[] AlarmStateDefinitionNames { get; }

        /// <summary>
        /// Gets the alarm state definition object with the default values.
        /// default alarm state is HiHi, HighH, Hi, Lo, LoLo
        /// </summary>
        IAlarmStateDefinition DefaultAlarmStateDefinition { get; }

    }

}
