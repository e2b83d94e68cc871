/*
 * Read-only log entry with an error number, process name and event description.
 */
namespace QuataTro.Automation
{
    public interface ILoadLogEntry
    {
        uint ErrorNumber { get; }
        string ProcessName { get; }
        string EventDescription { get; }
    }
}
