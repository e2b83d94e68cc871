/*
 * A producer that a consumer depends on, holding the exchanges consumed from it and a separate
 * collection of unbound variables.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;


    public interface IEgdRequiredProducer : IEgdUdpIpNode, IHasConfigExtensions
    {
        IEgdConsumedExchg[] ConsumedExchanges { get; }

        int ConsumedExchangesCount { get; }

        IEgdConsumedExchg AddExchange(uint exchgId);

        /// <summary>
        /// Null is returned if not found
        /// </summary>
        IEgdConsumedExchg FindExchange(uint exchgId);

        void RemoveExchange(uint exchgId, bool preserveVariables);

        void SortConsumedExchanges();

        IEgdUnboundVarsCollection UnboundVars { get; }

        IEgdConsumedVar[] FindConsumedVar(string varName);
        IEgdConsumedVar[] ConsumedVars { get; }

        /// <summary>
        /// Moves a variable from UnboundVars into exch; the bool reports whether the move happened.
        /// </summary>
        bool MoveUnboundVarToExchange(IEgdConsumedVar conVar, IEgdConsumedExchg exch);

        bool BindOnlyStatusPage { get; set; }
    }
}
