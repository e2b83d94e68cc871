/*
 * Comparison conditions numbered 1 to 6 after Undefined at 0; for example, GreaterThanOrEqualTo is
 * 3.
 */
namespace QuataTro.Automation
{
    public enum SdiCbuffTriggerCondition
    {
        Undefined = 0,
        EqualTo = 1,
        GreaterThan = 2,
        GreaterThanOrEqualTo = 3,
        LessThan = 4,
        LessThanOrEqualTo = 5,
        NotEqualTo = 6,
    }
}
