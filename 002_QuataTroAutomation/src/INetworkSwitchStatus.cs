/*
 * Device status for a switch, adding online, error and warning flags.
 */
namespace QuataTro.Automation
{
    public interface INetworkSwitchStatus : IDeviceStatus
    {
        bool  Online        { get; }
        bool  SwitchError   { get; }
        bool  SwitchWarning { get; }
    }
}
