/*
 * Quality levels with a gap: OK is 0, Questionable is 2 and Bad is 3, and no member is 1.
 */
namespace QuataTro.Automation
{
    public enum Quality
    {
        OK = 0,

        Questionable = 2,

        Bad = 3
    }
}
