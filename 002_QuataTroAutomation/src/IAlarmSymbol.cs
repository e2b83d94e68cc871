namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface that is used to access data related to the AlarmSymbolObj stored
    /// in the conf file.
    /// </summary>
    public interface IAlarmSymbol
    {
        /// <summary>
        /// Gets the list this symbol is owned by.
        /// </summary>
        /// <remarks>
        /// NOTE: In some situations, this will return null.
        /// </remarks>
        IAlarmSymbolList AlarmSymbolList { get; }

        /// <summary>
        /// Name of the alarm symbol.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Alarm symbol for this alarm symbol.
        /// </summary>
        AlarmSymbolShapes Symbol { get; set; }

        /// <summary>
        /// Gets a list of alarm class names belonging to this collection.
        /// </summary>
        IAlarmSymbolClassList AlarmClassList { get; }

        /// <summary>
        /// Gets key used to internally reference this symbol.  Symbol and Name
        /// determine the key used.
        /// </summary>
        string Key { get; }
    }

}
