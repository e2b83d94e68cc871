/*
 * Read-only status of one network node: its device, network, host name, IP address, online state,
 * and error and warning flags.
 */
namespace QuataTro.Automation
{
    public interface INetworkNodeStatus
    {
        string DeviceName        { get; }
        string NetworkName       { get; }
        string Hostname          { get; }
        string IpAddress         { get; }
        bool   Online            { get; }
        bool   NetworkError      { get; }
        bool   NetworkWarning    { get; }
    }
}
