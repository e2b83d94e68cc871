/*
 * Implicitly numbered record kinds, from Unknown at 0 to UnHealthy at 5.
 */
namespace QuataTro.Automation
{
    public enum RecorderRecordType
    {
        Unknown,
        Fixed,
        Variable,
        AlarmEvent,
        Fault,
        UnHealthy
    }
}
