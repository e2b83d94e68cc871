/*
 * Pulls live samples from its owning list, one or several at a time, waiting up to a timeout.
 * ReturnUsedSamples hands used samples back so they can be reused.
 */
using System;

namespace QuataTro.Automation
{
    // Represents an IO-NET IUdpLiveClientStream.
    public interface ILiveClientStream : IDisposable
    {
        ILiveClientList LiveList { get; }
        ILiveValueSample GetNextSample(int timeoutMs);
        ILiveValueSample[] GetNextSamples(int timeoutMs);
        bool ReturnUsedSamples(ILiveValueSample[] samples);
        void Empty();

        // The count
        int Count { get; }

        // The state
        bool IsFull { get; }
    }
}
