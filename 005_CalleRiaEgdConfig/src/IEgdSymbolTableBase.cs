/*
 * Common base of symbol tables: a name, a producer id and the format specification sets they
 * carry.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdSymbolTableBase : IStandardEgdXmlDocument, IHasConfigExtensions
    {
        string Name { get; set; }

        uint ProducerId { get; set; }

        bool HasFormatSpecs { get; }

        IEgdFormatSpecificationSetList FormatSpecificationSets { get; }
    }
}
