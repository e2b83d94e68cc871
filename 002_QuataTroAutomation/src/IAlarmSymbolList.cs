using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmSymbol objects.
    /// </summary>
    public interface IAlarmSymbolList: IEnumerable<IAlarmSymbol>
    {
        /// <summary>
        /// Adds a new alarm symbol.
        /// </summary>
        IAlarmSymbol Add(IAlarmSymbol alarmSymbol);

        /// <summary>
        /// Adds a new alarm symbol with the given name.
        /// Throws an exception if an alarm symbol with that name already exists.
        /// </summary>
        IAlarmSymbol Add(string name);

        /// <summary>
        /// Removes an alarm symbol.
        /// </summary>
        void Remove(IAlarmSymbol alarmSymbol);

        /// <summary>
        /// Gets a collection of objects supporting the IAlarmSymbol interface.
        /// </summary>
        ICollection Symbols { get; }

        /// <summary>
        /// Lists the alarm class names that a symbol in this list may take. The returned array may
        /// be empty, and callers should not assume any order.
        /// </summary>
        string[] AvailableAlarmClasses();

    }
}
