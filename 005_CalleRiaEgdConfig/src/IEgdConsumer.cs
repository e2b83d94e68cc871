namespace CalleRia.EgdConfig
{
    using System.Linq;

    using EgdCfgClientLibrary;

    /// <summary>
    /// A consuming node, holding the producers it requires and, through them, its consumed
    /// exchanges and variables.
    /// </summary>
    public interface IEgdConsumer : IEgdUdpIpNode, IHasConfigExtensions
    {
        IEgdTimeSpec ConfigTime { get; set; }

        IEgdRequiredProducer[] RequiredProducers { get; }

        int RequiredProducersCount { get; }

        /// <summary>
        /// Producers are keyed by producer ID, so each ID should appear at most once per consumer.
        /// </summary>
        IEgdRequiredProducer AddRequiredProducer(uint producerId);

        /// <summary>
        /// Null is returned if not found
        /// </summary>
        IEgdRequiredProducer FindRequiredProducer(uint producerId);

        void RemoveRequiredProducer(uint producerId);

        void RemoveRequiredProducers();

        void SortRequiredProducers();
        /// <summary>
        /// Returns an array because the same variable name can be consumed from more than one
        /// exchange of one producer.
        /// </summary>
        IEgdConsumedVar[] FindConsumedVar(uint producerId, string varName);
        IEgdConsumedVar[] ConsumedVars { get; }


        /// <summary>
        /// Make a deep copy of all EGD mirrored attributes from other to this.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <param name="copyReqdProducers">
        /// The copy Required Producers.
        /// </param>
        /// <param name="copyUnboundVariables">
        /// The copy Unbound Variables.
        /// </param>
        /// <param name="copyExchanges">
        /// The copy Exchanges.
        /// </param>
        void Copy(IEgdConsumer other, bool copyReqdProducers, bool copyUnboundVariables, bool copyExchanges);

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
