/*
 * Holds several producers; Add returns the producer it adds.
 */
namespace CalleRia.EgdConfig
{

    public interface IEgdMultipleProducersData : IHasConfigExtensions
    {
        IEgdProducer Add();

        string EgdSpecVersion { get; }
    }
}
