/*
 * Adds arrays of error and warning flags to the single network-level flags.
 */
namespace QuataTro.Automation
{
    public interface INetworkStatusEx : INetworkStatus
    {
        bool[] NetworkErrors { get; }
        bool[] NetworkWarnings { get; }
    }
}
