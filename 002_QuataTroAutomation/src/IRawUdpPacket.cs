/*
 * Received UDP datagram: sender address as text and as a number, payload bytes and receive time.
 */
using System;

namespace QuataTro.Automation
{
    public interface IRawUdpPacket
    {
        string FromIPAddress { get; }
        long   FromAddress { get;  }
        byte[] MessageBytes { get;  }
        DateTime ReceiveTime { get; }
    }
}
