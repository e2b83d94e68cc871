/*
 * One named symbol with description, units, entry and display limits, precision, format
 * specification name, data type, length and addresses. Optional limits pair a value with a Has
 * flag, and IsEgdSymbol separates these symbols from other IBrowseNamedVar entries.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;
    using QuataTro.Automation;

    public interface IEgdSymbol : IHasConfigExtensions, IEgdSymbolEnumerations, IBrowseNamedVar
    {
        string Name { get; set; }

        string Description { get; set; }

        string Units { get; set; }

        double EntryHigh { get; set; }

        bool HasEntryHigh { get; }

        double EntryLow { get; set; }

        bool HasEntryLow { get; }

        double DisplayHigh { get; set; }

        bool HasDisplayHigh { get; }

        double DisplayLow { get; set; }

        bool HasDisplayLow { get; }

        string DisplayScreen { get; set; }

        int Precision { get; set; }

        string FormatSpecification { get; set; }

        EgdDataTypes DType { get; set; }

        int Length { get; set; }

        string Address { get; set; }

        string AlarmAddress { get; set; }
        /// <summary>
        /// Copies fields from source into this symbol.
        /// </summary>
        void Copy(IEgdSymbol source);

        bool IsEgdSymbol { get; }
    }
}
