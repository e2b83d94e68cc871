/*
 * A symbol table document: symbols indexed by name, added by name or as an object, removed by
 * name, enumerated and cloned.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;

    using EgdCfgClientLibrary;

    public interface IEgdSymbolTable : IEgdSymbolTableBase, IStandardEgdXmlDocument, IHasConfigExtensions
    {
        IEgdSymbol this[string name] { get; }

        IEgdSymbol Add(string name);

        void Add(IEgdSymbol sym);

        void Remove(string name);


        bool Contains(string name);


        int Count { get; }

        void Clear();

        IEnumerator GetEnumerator();

        IEgdSymbolTable Clone();
    }
}
