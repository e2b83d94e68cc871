/*
 * The list of named format specification sets in an EGD file, looked up by set name, with
 * flattened views of every spec across all sets and conversion between measurement systems.
 * Conversions use the same slope and intercept form as the single set's GetConversionFactors,
 * returned through m and b, with a bool reporting whether they could be computed.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;


    public interface IEgdFormatSpecificationSetList: ICollection, QuataTro.Automation.IFormatSpecificationSetList
    {
        /// <summary>
        /// Returns a string array of the master list of measurement systems for all the egd format spec sets in this egd file.
        /// </summary>
        string[] MeasurementSystems { get; }


        IEgdFormatSpecificationSet this[string formatSpecificationSetName] { get; }

        IEgdFormatSpecificationSet Add(string formatSpecificationSetName);

        bool Contains(IEgdFormatSpecificationSet specSet);

        void Remove(IEgdFormatSpecificationSet specSet);

        void Clear();

        int CountOfSpecs { get; }

        ICollection FlatFormatSpecificationList { get; }

        string[] FlatFormatSpecificationNames { get; }

        IEgdFormatSpecification GetFormatSpecification(string specName, string altMeasSys);
        IEgdFormatSpecification GetFormatSpecification(string specName);

        bool GetConversionFactors(IEgdFormatSpecification src, IEgdFormatSpecification dest, out double m, out double b);

        /// <summary>
        /// Takes the source side from a symbol rather than from a format specification, matching
        /// ConvertValue, which also starts from a symbol.
        /// </summary>
        bool GetConversionFactors(IEgdSymbol srcVar, IEgdFormatSpecification dest, out double m, out double b);

        double ConvertValue(IEgdSymbol var, double val, IEgdFormatSpecification destFmtSpec);

        void Copy(IEgdFormatSpecificationSetList other);
    }
}
