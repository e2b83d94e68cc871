/*
 * The produced-data document for one producer, with a namespace flag and sorting.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdProducedData : IStandardEgdXmlDocument, IHasConfigExtensions
    {
        IEgdProducer Producer { get; }

        bool IoNetNameSpace { get; set; }

        void SortDocument();
    }
}
