/*
 * Describes one exchange as a consumer sees it: the required producer it comes from, its binding,
 * its variables, an optional maximum data length and an optional refresh timeout held as a time
 * span rather than a plain integer.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;
    using QuataTro.Automation;

    public interface IEgdConsumedExchg : IEgdExchangeBase, IHasConfigExtensions
    {
        IEgdRequiredProducer Producer { get; }

        ExchangeBinding Binding { get; set; }

        IEgdConsumedVar AddVar(string varName);

        void RemoveVar(IEgdConsumedVar var, bool preserve);

        IEgdConsumedVar FindVar(string varName);

        IEgdConsumedVar[] Vars { get;  }

        void SortBoundVariables(bool sortByOffset);

        int CalcHighWaterMark(bool modifyDataLength);        
        int MaxDataLength { get; set; }
        bool HasMaxDataLength { get; }

        [System.Obsolete("RefreshTimeout is NOT in the EGD 3.04 spec.  Use RefreshTimeoutPeriod.")]
        int RefreshTimeout { get; }        

        IEgdTimeSpec RefreshTimeoutPeriod { get; set; }
        bool HasRefreshTimeout { get; }
    }
}
