/*
 * Read-only summary of a named network's error and warning state.
 */
namespace QuataTro.Automation
{
    public interface INetworkStatus
    {
        string      NetworkName    { get; }
        bool        NetworkError   { get; }
        bool        NetworkWarning { get; }
    }
}
