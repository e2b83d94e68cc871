/*
 * Trigger modes numbered 0 to 5; the first two are boolean tests and the rest are comparisons.
 */
namespace QuataTro.Automation
{
    public enum RecorderTriggeredMode
    {
        Boolean = 0,
        InvertedBoolean = 1,
        GreaterThan = 2,
        LessThan = 3,
        Equal = 4,
        NotEqual = 5
    }
}
