/*
 * A variable in a produced exchange, with a back-reference to that exchange.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdProducerVar : IEgdVar, IHasConfigExtensions
    {
        IEgdProducerExchange Exchange { get; }

        bool IsSameVar(IEgdProducerVar var);
    }
}
