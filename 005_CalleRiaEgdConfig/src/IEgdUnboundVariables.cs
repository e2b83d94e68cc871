/*
 * A document listing required producers, extended by adding one per producer id.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;


    public interface IEgdUnboundVariables : IStandardEgdXmlDocument, IHasConfigExtensions
    {
        IEgdRequiredProducer[] RequiredProducers { get; }

        IEgdRequiredProducer AddRequiredProducer(uint producerId);
    }
}
