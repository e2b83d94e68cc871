/*
 * Shared contract for produced and consumed exchanges: identity by producer and exchange id,
 * period and config time, signature numbers, data length, name, page and the destination list.
 * IEgdProducerExchange and IEgdConsumedExchg both extend it, and IsProduced and IsConsumed tell
 * which kind an instance is.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdExchangeBase : IHasConfigExtensions
    {
        bool IsProduced { get; }
        bool IsConsumed { get; }

        IEgdUdpIpNode ProducerUdpIp { get; }

        uint ProducerId { get; }

        uint ExchangeId { get; }

        IEgdTimeSpec Period { get; set; }

        uint SigMajor { get; set; }

        uint SigMinor { get; set; }

        IEgdTimeSpec ConfigTime { get; set; }

        bool HasDataLength { get; }

        uint DataLength { get; set; }

        string Name { get; set; }

        string Page { get; set; }

        IEgdProducerDestination AddDestination(string hostName, string address, string networkName);

        IEgdProducerDestination AddDestination(IEgdProducerDestination other);

        IEgdProducerDestination[] Destinations { get; }

        void ClearDestinations();

        void SortDestinations();
    }
}
