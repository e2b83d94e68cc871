/*
 * Status lookups: networks, devices and switches by name, nodes by IP address or device name
 * within a named network, and per-device arrays of error and warning flags.
 */
namespace QuataTro.Automation
{
    public interface INetworkMonitorStatus
    {
        INetworkStatus      GetNetworkStatus      (string networkName);
        IDeviceStatus       GetDeviceStatus       (string deviceName);
        INetworkSwitchStatus GetNetworkSwitchStatus (string switchName);
        INetworkNodeStatus  GetNetworkNodeStatus  (string ipAddress, string networkName);
        INetworkNodeStatus  GetNetworkNodeStatusFromDeviceName(string deviceName, string networkName);
        bool[] GetNetworkErrors (string deviceName, string networkName);
        bool[] GetNetworkWarnings(string deviceName, string networkName);
    }
}
