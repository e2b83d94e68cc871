/*
 * Reads, sets, forces and unforces the values of server variables. Each call that writes returns a
 * success flag and gives an error text through an out parameter.
 */
using System;

namespace QuataTro.Automation
{
    // Represents an IO-NET UdpLiveServerList. Wraps input functionality
    public interface ILiveServerList : IDisposable
    {
        ILiveValueSample GetCurrentValue(ILiveServerVar var);
        Boolean SetValue(ILiveServerVar var, Object newDataValue, out String errorText);
        Boolean ForceValue(ILiveServerVar var, Object newDataValue, out String errorText);
        Boolean RemoveForce(ILiveServerVar var, out String errorText);
    }
}
