namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define the interface used to access to the variable's owner information (producerId, exchangeId).
    /// If the EgdVarBase belongs to a GenericEgdVariable, the producerId and exchangeId are provided by
    /// the GenericEgdConfigImpl object. Otherwise, they are provided by the node that carries the
    /// exchange information: EgdProducedExchange or EgdConsumedExchange.
    /// </summary>
    /// <remarks>
    /// Defining this interface allows to expose uniformly the producerId and the exchangeId information
    /// to requestors without exposing internal implementation.
    /// </remarks>
    public interface IVarOwner
    {
        /// <summary>
        /// Returns the producer ID of an EGD variable.
        /// </summary>
        uint ProducerId { get; }

        /// <summary>
        /// Returns the exchange ID of an EGD variable.
        /// </summary>
        uint ExchangeId { get; }
    }
}
