/*
 * A live variable source that also reports a module's name, IP address, producer ID and pack name.
 */
using System.Net;

namespace QuataTro.Automation
{
    public interface IDiagnosticModuleInfoLiveVar : ILiveVariableSource
    {
        string FullName { get; }
        IPAddress IpAddress { get; }
        uint ProducerId { get; }
        string PackName { get; }
    }
}
