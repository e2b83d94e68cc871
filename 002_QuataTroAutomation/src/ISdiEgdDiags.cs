/*
 * Read-only EGD diagnostics. Per-exchange members cover producer and exchange IDs, producer role,
 * period and length, and a set of Boolean fault flags with a numeric health state. Counters track
 * received, missed, late, stale, oversized and address-change messages, followed by redundancy and
 * preferred-sender data. Tot-prefixed members hold totals of exchanges and message outcomes.
 */
namespace QuataTro.Automation
{
    using System;

    public interface ISdiEgdDiags
    {
        UInt32 ProducerID { get;}
        UInt32 ExchId { get; }
        Boolean IsProducer { get;}
        UInt32 Period { get;}
        UInt32 Length { get;}
        Boolean IsNeverSent { get;}
        Boolean IsHealthy { get;}
        Boolean IsStaleData { get; }
        Boolean IsTooShort { get; }
        Boolean IsTimeOut { get; }
        Boolean IsBadMinorSig { get; }
        Boolean IsBadMajorSig { get; }
        Boolean IsBadCfgTimeStamp { get; }
        Boolean IsUnequalMinorSig { get; }
        Boolean IsLong { get; }
        Boolean IsBadDataTimeStamp { get; }
        UInt32 HealthState { get; }
        UInt32 ReceiveCount { get; }
        UInt32 MissedCount { get; }
        UInt32 LateCount { get; }
        UInt32 StaleDataCount { get; }
        UInt32 MsgTooLongCount { get; }
        UInt32 AddrChangeCount { get; }
        Boolean IsReq { get; }
        Boolean IsOnPrefSender { get; }
        UInt32 Redundancy { get; }
        /// <summary>
        /// The only settable member of this interface.
        /// </summary>
        UInt32 IoNet { get; set; }
        /// <summary>
        /// From here on, members report totals rather than values for a single exchange.
        /// </summary>
        UInt32 TotExchanges { get; }
        UInt32 TotProdExchs { get; }
        UInt32 TotConsumedExchs { get; }
        UInt32 TotProducedMsgCount { get; }
        UInt32 TotConsumedMsgCount { get; }
        UInt32 TotMissedMsgCount { get; }
        UInt32 TotTooShortMsgCount { get; }
        UInt32 TotLateMsgCount { get; }
        UInt32 TotInvalidEgdVersionCount { get; }
        UInt32 TotOutOfOrderMsgCount { get; }
        UInt32 TotUnkProducerCount { get; }
        UInt32 TotUnkExchCount { get; }
    }
}
