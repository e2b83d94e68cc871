/*
 * Whether server times are UTC, which is the zero default, or local time.
 */
namespace QuataTro.Automation
{
    public enum OpcServerTimeUnits
    {
        UTCTime = 0,
        LocalTime = 1
    }
}
