using System.Collections.Generic;


namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmDefinition objects.
    /// </summary>
    public interface IAlarmDefinitionsList: ICollection<IAlarmDefinition>
    {
        /// <summary>
        /// Gets an IAlarmDefinition object with the given alarm definition name.
        /// Returns null if an alarm definition with the given name isn't found.
        /// </summary>
        IAlarmDefinition this[string name] { get; }

        /// <summary>
        /// Adds an alarm definition with the given name.
        /// Throws an exception if an alarm definition with that name already exists.
        /// </summary>
        IAlarmDefinition Add(string name);

        /// <summary>
        /// Removes the alarm definition with the given name.
        /// Throws an exception if an alarm definition with that name doesn't exist.
        /// </summary>
        void Remove(string name);

        /// <summary>
        /// Checks if an alarm definition exists with the given name.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Saves the list of alarm definitions.
        /// </summary>
        void Save();

        /// <summary>
        /// Opens the list of alarm definitions.
        /// </summary>
        void Open();

        /// <summary>
        /// Gets an array of string containing all the alarm definition names.
        /// </summary>
        string[] AlarmDefinitionNames { get; }
    }
}
