using System;
using System.Collections;
using System.ComponentModel;

namespace QuataTro.Automation
{
    // Represents a collection of format NetworkType::FormatSpecificationSetList, including both IFormatSpecification collections
    // and others, with the specific purpose of defining measurement styles to use in the RIU.
    public interface IFormatSpecificationSetList : ICollection
    {
        /// <summary>
        /// Revision is a timestamp.
        /// </summary>
        DateTime Revision { get; set; }
        string[] MeasurementSystems { get; }

        // Indexers
        // Indexer that accesses a format specification using the description of the set.
        // Make sure read-only... we don't want anyone setting an element in the list.
        // If no such object is found, throws an ObjectNotExistException. If multiple
        // objects are found (for instance if this isn't a valid ObjectCollection), then
        // returns the first.
        [Description("Indexes the first FormatSpecification instance with the given format specification set description.")]
        IFormatSpecificationSet this[string formatSpecificationSetDescription] { get; }

        // Methods
        IFormatSpecificationSet Add(string formatSpecificationSetDescription);
        /// <summary>
        /// Adds an existing set to the list.
        /// </summary>
        IFormatSpecificationSet Add(IFormatSpecificationSet specSet);
        bool Contains(IFormatSpecificationSet specSet);
        void Remove(IFormatSpecificationSet specSet);
        void Clear();
        ICollection FlatFormatSpecificationList { get; }
        string[] FlatFormatSpecificationNames { get; }
        IFormatSpecification GetFormatSpecification(string specName);

        // Tries to return multiplier mult and offset constant add values to convert values
        // from one format specification to another.
        bool GetConversionFactors(IFormatSpecification src, IFormatSpecification dest, out double m, out double b);
        /// <summary>
        /// Uses the format spec attached to the source variable.
        /// </summary>
        bool GetConversionFactors(IVariable srcVar, IFormatSpecification dest, out double m, out double b);

        // Tries to return a converted value using the two format specifications
        double ConvertValue(IVariable var, double val, IFormatSpecification destFmtSpec);
        /// <summary>
        /// Save and Open write and read the list from storage.
        /// </summary>
        void Save();
        void Open();

        /// <summary>
        /// The two measurement systems used for the sdb.
        /// </summary>
        string SdbMeasurementSystem1 { get; set; }
        string SdbMeasurementSystem2 { get; set; }
        FormatSpecGetVarSettingsResults Arbritrate(IVariable var, FormatSpecGetVarSettingsFlags flags, String measurementSystem);
    }
}
