using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAlarmFeature objects.
    /// </summary>
    public interface IAlarmFeatureList: IEnumerable<IAlarmFeature>
    {
        /// <summary>
        /// Gets the IAlarmFeature object with the given feature name.
        /// </summary>
        IAlarmFeature this[string name] { get; }

        /// <summary>
        /// Determines if an alarm feature with the given name exists.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets an array of string containing all the alarm feature names.
        /// </summary>
        string[] AlarmFeatureNames { get; }

        /// <summary>
        /// Gets a collection of objects supporting the IAlarmFeature interface.
        /// </summary>
        ICollection Features { get; }

        /// <summary>
        /// Removes all alarm features that don't have the IsIntrinsic flag set to true.
        /// </summary>
        void Clear();

        /// <summary>
        /// Compares the current alarm feature list with the given alarm feature list
        /// and returns true if they are equivalent.
        /// </summary>
        bool Equals(IAlarmFeatureList alarmFeatures);

        /// <summary>
        /// Copies the feature information from another IAlarmFeatureList to this
        /// one.
        /// </summary>
        void Copy(IAlarmFeatureList other);
    }
}
