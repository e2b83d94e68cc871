/*
 * Edge-triggered is 1 and level-triggered is 2; zero is Undefined.
 */
namespace QuataTro.Automation
{
    public enum SdiCbuffTriggerType
    {
        Undefined = 0,
        EdgeTriggered = 1,
        LevelTriggered = 2,
    }
}
