/*
 * One format specification: units and measurement system, optional engineering and display ranges,
 * a precision and enumeration values. Each optional number is paired with a Has property, so an
 * unset value can be told apart from a real zero.
 */
namespace CalleRia.EgdConfig
{


    public interface IEgdFormatSpecification: IEgdSymbolEnumerations, QuataTro.Automation.IFormatSpecification
    {
        string Name { get; }

        /// <summary>
        /// Both base interfaces name these two; the EGD view is the one meant here.
        /// </summary>
        new IEgdSymbolEnumerationValue[] Enumerations { get; }

        new bool HasEnumerations { get; }

        string MeasurementSystem { get; set; }

        string Units { get; set; }

        bool HasEngineeringMin { get; }
        
        double EngineeringMin { get; set; }

        bool HasEngineeringMax { get; }
        
        double EngineeringMax { get; set; }

        bool HasDisplayLow { get; }

        double DisplayLow { get; set; }

        bool HasDisplayHigh { get; }
        
        double DisplayHigh { get; set; }

        bool HasPrecision { get; }

        int Precision { get; set; }

        void Clear(bool clearEngineeringMin, bool clearEngineeringMax, bool clearPrecision);

        /// <summary>
        /// Back-reference to the owning set, which is where conversion factors between measurement
        /// systems are looked up.
        /// </summary>
        IEgdFormatSpecificationSet FormatSpecificationSet { get; }

        bool Compare(IEgdFormatSpecification spec);
    }
}
