/*
 * An exchange sent by a producer, holding its variables, a skew in nanoseconds, and CalcDataLength
 * to recompute the data length.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdProducerExchange : IEgdExchangeBase, IHasConfigExtensions
    {
        IEgdProducer Producer { get; }

        int SkewNSecs { get; set;  }

        void CalcDataLength();

        IEgdProducerVar[] Vars { get; }

        IEgdProducerVar AddVar(string name);

        void RemoveVar(IEgdProducerVar var);

        void ClearVars();

        IEgdProducerVar FindVar(string varName);

        void SortVariables(bool sortByOffset);
    }
}
