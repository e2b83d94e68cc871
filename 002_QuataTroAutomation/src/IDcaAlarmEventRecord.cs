/*
 * Describes an alarm event record that exposes only its data size.
 */
namespace QuataTro.Automation
{
    public interface IDcaAlarmEventRecord
    {
        int DataSize { get; }

    }
}
