/*
 * A variable read from a consumed exchange, adding binding state, health, a maximum period and a
 * defined data type to the shared variable contract.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdConsumedVar : IEgdVar, IHasConfigExtensions
    {
        bool IsBound { get; }
        bool Health { get; set; }
        IEgdTimeSpec MaxPeriod { get; set; }

        EgdDataTypes DefinedType { get; set; }

        void ResetType();

        IEgdConsumedExchg Exchange { get; }

        IEgdRequiredProducer RequiredProducer { get; }
    }
}
