/*
 * Groups one device's GUI description, profile, symbol table, and produced and consumed data, with
 * whether a configuration is active.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;


    public interface IEgdDevice : IEgdUdpIpNode
    {
        IEgdGuiDevice GuiDevice { get; }
        IEgdProfile Profile { get; }
        IEgdSymbolTable SymbolTable { get; }
        IEgdProducedData ProducedData { get; }
        IEgdConsumedData ConsumedData { get; }

        bool ActiveConfiguration { get; }
        string ActiveConfigurationError { get; }
    }
}
