/*
 * Common contract for EGD XML documents: type, spec version, config time, producer id, and
 * Validate returning results.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IStandardEgdXmlDocument : IHasConfigExtensions
    {
        EgdConfigDocType DocType { get; }

        string EgdSpecVersion { get; }

        IEgdTimeSpec ConfigTime { get; }

        uint ProducerId { get; }

        bool MustHaveProducerId { get; }

        IEgdValidationResult[] Validate();
    }
}
