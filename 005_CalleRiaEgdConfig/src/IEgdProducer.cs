namespace CalleRia.EgdConfig
{
    using System.Linq;
    using EgdCfgClientLibrary;

    /// <summary>
    /// A producing node, holding its exchanges keyed by exchange ID.
    /// </summary>
    public interface IEgdProducer : IEgdUdpIpNode, IHasConfigExtensions
    {
        IEgdTimeSpec ConfigTime { get; set; }

        IEgdProducerExchange[] Exchanges { get; }

        IEgdProducerExchange AddExchange(uint exchangeId);

        /// <summary>
        /// Adds a further page to exchange exch under the given exchange ID.
        /// </summary>
        IEgdProducerExchange ExtendPage(uint exchangeId, IEgdProducerExchange exch);

        IEgdProducerExchange FindExchange(uint exchangeId);

        void SortExchanges();

        /// <summary>
        /// Returns every produced variable with this name across all exchanges.
        /// </summary>
        IEgdProducerVar[] FindVar(string varName);
        IEgdProducerVar[] Vars { get; }

        /// <summary>
        /// Returns pertinent statistics about variables in the Unbound Variables list sent from this producer.
        /// </summary>
        /// <param name="producerDest">
        /// The producer destination.
        /// </param>
        /// <returns>
        /// The EGD destination girth.
        /// </returns>
        EgdDestinationGirth GetDestinationGirth(IEgdProducerDestination producerDest);
    }
}
