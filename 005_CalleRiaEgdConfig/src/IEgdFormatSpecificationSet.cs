namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;

    using QuataTro.Automation;

    /// <summary>
    /// Holds format specifications keyed by measurement system name.
    /// </summary>
    public interface IEgdFormatSpecificationSet : ICollection, IFormatSpecificationSet
    {
        string Name { get; }

        string Description { get; set; }

        IEgdFormatSpecification this[string measurementSystem] { get; }

        IEgdFormatSpecification Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision, double displayHigh, double displayLow);

        /// <summary>
        /// Clears the current list of format specifications.
        /// </summary>
        void Clear();

        /// <summary>
        /// Looks up by measurement system, not by specification name.
        /// </summary>
        bool Contains(string measurementSystem);

        void Remove(string measurementSystem);
        void CopyTo(IEgdFormatSpecification[] array, int index);

        /// <summary>
        /// Returns a scale factor (m,b) for converting from one format spec measurement system to another.
        /// </summary>
        /// <param name="sourceMeasurementSystem">
        /// The source Measurement System.
        /// </param>
        /// <param name="destinationMeasurementSystem">
        /// The destination Measurement System.
        /// </param>
        /// <param name="m">
        /// The slope.
        /// </param>
        /// <param name="b">
        /// The intercept.
        /// </param>
        /// <returns>
        /// True if the conversion calc was successful and the contents of m and b will be valid.
        /// False if the conversion calc was not successful: most likely the the conversions cannot be calculated by this component or one of the measurement system strings in the egdSymbol is invalid.
        /// 
        /// </returns>
        bool GetConversionFactors(string sourceMeasurementSystem, string destinationMeasurementSystem, out double m, out double b);


        string[] MeasurementSystems { get; }
    }
}
