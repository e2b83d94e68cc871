namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmSymbol objects.
    /// </summary>
    public interface IAlarmSymbolsAndFeatures
    {
        /// <summary>
        /// Gets the IAlarmSymbolList object with the given class name.
        /// </summary>
        IAlarmSymbolList SymbolList { get; }

        /// <summary>
        /// Gets the IAlarmFeatureList object with the given class name.
        /// </summary>
        IAlarmFeatureList FeatureList { get; }

        /// <summary>
        /// Saves the collection.
        /// </summary>
        void Save();

        /// <summary>
        /// Opens the collection.
        /// </summary>
        void Open();

        /// <summary>
        /// Clears symbol and feature list.
        /// </summary>
        void Clear();
        /// <summary>
        /// Gets the tool revision after loading from file.
        /// </summary>
        string ToolRevision { get; }

        /// <summary>
        /// Sets how alarms are ordered in the alarm list. Copy and Equals work on this pair of
        /// lists, so check whether a new sort method should be copied and compared along with them.
        /// </summary>
        AlarmSortMethods SortMethod { get; set; }

        /// <summary>
        /// Compares the current alarm symbol/feature pair with the given object
        /// and returns true if they are equivalent.
        /// </summary>
        bool Equals(IAlarmSymbolsAndFeatures alarmSymbolsFeatures);

        /// <summary>
        /// Copies the symbol and feature information from another IAlarmSymbolsAndFeatures
        /// to this one.
        /// </summary>
        void Copy(IAlarmSymbolsAndFeatures other);

        /// <summary>
        /// Renames an alarm class reference throughout the symbol and feature lists. Call this when
        /// an alarm class is renamed, or symbols keep the old name and no longer match any class in
        /// the collection.
        /// </summary>
        void UpdateClassName(string oldName, string newName);

    }
}
