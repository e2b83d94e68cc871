using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Units and display bounds for one measurement system. Each value is valid only when its
    /// matching Has flag is true.
    /// </summary>
    public interface IFormatSpecification : IConfigurableSymbol
    {
        string MeasurementSystem { get; set; }
        string UnitsDisplayString {get; set;}
        bool HasEngineeringMin { get; }
        double EngineeringMin { get; set; }
        bool HasEngineeringMax { get; }
        double EngineeringMax { get; set; }
        bool HasDisplayHigh { get; }
        double DisplayHigh { get; set; }
        bool HasDisplayLow { get; }
        double DisplayLow { get; set; }
        bool HasPrecision { get; }
        /// <summary>
        /// Precision is the number of decimal places.
        /// </summary>
        int Precision { get; set; }

        // Get rid of the existing engineering bounds that were used to set display scaling.
        // Also get rid of precision, because displayscaling and precision work together.
        void Clear(bool clearEngineeringMin, bool clearEngineeringMax, bool clearPrecision);

        /// <summary>
        /// The set that owns this specification.
        /// </summary>
        IFormatSpecificationSet FormatSpecificationSet { get; }
        string FormatSpecificationSetName { get; set; }
        string FormatSpecificationGroupName { get; set; }

        //functions for FormatSpecification arbritration/priority determination
        FormatSpecGetVarSettingsResults Arbritrate(IVariable var,
                                                FormatSpecGetVarSettingsFlags flags,
                                                String measurementSystem);

    }
}
