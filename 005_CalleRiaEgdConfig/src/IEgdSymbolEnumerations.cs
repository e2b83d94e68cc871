/*
 * Named integer enumerations shared by IEgdSymbol and IEgdFormatSpecification, found, removed and
 * tested by name; an entry is added from its parts or from an existing value.
 */
namespace CalleRia.EgdConfig
{

    public interface IEgdSymbolEnumerations
    {
        IEgdSymbolEnumerationValue[] Enumerations { get; }

        IEgdSymbolEnumerationValue AddEnumeration(string name, int val, string description);

        IEgdSymbolEnumerationValue AddEnumeration(IEgdSymbolEnumerationValue enumValue);

        IEgdSymbolEnumerationValue GetEnumeration(string name);

        void RemoveEnumeration(string name);

        void RemoveEnumeration(IEgdSymbolEnumerationValue enumValue);

        bool ContainsEnumeration(string name);

        void ClearEnumerations();

        bool HasEnumerations { get; }
    }
}
