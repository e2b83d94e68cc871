using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmClass objects.
    /// </summary>
    public interface IAlarmClasses: IEnumerable<IAlarmClass>
    {
        /// <summary>
        /// Gets the IAlarmClass object with the given class name.
        /// </summary>
        IAlarmClass this[string name] { get; }

        /// <summary>
        /// Adds a new alarm class.
        /// </summary>
        IAlarmClass Add(IAlarmClass alarmClass);

        /// <summary>
        /// Adds a new alarm class with the given name.
        /// </summary>
        IAlarmClass Add(string name);

        /// <summary>
        /// Removes all alarm classes that don't have the IsIntrinsic flag set to true.
        /// </summary>
        void Clear();

        /// <summary>
        /// Determines if an alarm class with the given name exists.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Removes an alarm class with the given name.
        /// </summary>
        void Remove(string name);

        /// <summary>
        /// Removes an alarm class.
        /// Throws an exception if the alarm class doesn't exist in this collection.
        /// or if you're trying to remove an instrinsic alarm class.
        /// </summary>
        void Remove(IAlarmClass alarmClass);

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets an array of string containing all the alarm class names.
        /// </summary>
        string[] AlarmClassNames { get; }

        /// <summary>
        /// Gets a collection of objects supporting the IAlarmClass interface.
        /// </summary>
        ICollection Classes { get; }

        /// <summary>
        /// Saves the collection.
        /// </summary>
        void Save();

        /// <summary>
        /// Opens the collection.
        /// </summary>
        void Open();

        /// <summary>
        /// Gets the tool revision after loading from file.
        /// </summary>
        string ToolRevision { get; }
    }
}
