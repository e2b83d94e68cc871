/*
 * List kinds: Normal is 0, VotedOnly is 1 and Prevote is 2, so Normal is the default.
 */
namespace QuataTro.Automation
{
    public enum SdiDamListType
    {
        Normal = 0,
        VotedOnly = 1,
        Prevote = 2
    }
}
