/*
 * PROFINET alarm entry: a header, five single-byte fault codes and a variable-length byte payload.
 */
namespace QuataTro.Automation
{
    public interface IProfinetAlarmEntry
    {
        IProfinetAlarmEntryHeader Header { get; }
        byte FaultGroup { get; }
        byte FaultCategory { get; }
        byte FaultType { get; }
        byte FaultAction { get; }
        byte FaultDescription { get; }
        byte[] VariableData { get; }
    }
}
