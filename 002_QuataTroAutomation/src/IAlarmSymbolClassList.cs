using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a list of alarm class names.
    /// </summary>
    public interface IAlarmSymbolClassList: IEnumerable<string>
    {
        /// <summary>
        /// Gets the IAlarmClass object with the given class name.
        /// </summary>
        IAlarmClass this[string name] { get; }

        /// <summary>
        /// Adds an alarm class by name.
        /// </summary>
        void Add(string alarmClassName);

        /// <summary>
        /// Removes an alarm class by name.
        /// </summary>
        void Remove(string alarmClassName);

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Removes all alarm classes.
        /// </summary>
        void Clear();

        /// <summary>
        /// Determines if an alarm class name exists in the list.
        /// </summary>
        bool Contains(string alarmClassName);
    }
}
