/*
 * Exposes an EGD symbol table and an IGeSymbolTable side by side, with name lookup, a count and
 * enumeration.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;

    using QuataTro.Automation;

    public interface IEgdSymbolTableEx : IBrowseNamedVar, IEnumerable
    {
        IEgdSymbolTable EgdSymbols { get; }
        IGeSymbolTable GeSymbols { get; }
        IEgdSymbol this[string name] { get; }

        bool Contains(string name);

        int Count { get; }

        IEnumerator GetEnumerator();
    }
}
