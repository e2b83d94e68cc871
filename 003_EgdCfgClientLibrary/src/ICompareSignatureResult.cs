/*
 * Reports per producer and exchange whether major or minor increments are indicated.
 */
using System;

namespace EgdCfgClientLibrary
{
  public interface ICompareSignatureResult
  {
    UInt32 ProducerId { get; }
    UInt32 ExchangeId { get; }
    bool IncrementMajor { get; }
    bool IncrementMinor { get; }
  }
}
