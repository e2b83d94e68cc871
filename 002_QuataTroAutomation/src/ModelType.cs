/*
 * Implicitly numbered model kinds: Unknown is 0, EASY5 is 1 and DYNSIM is 2, so the default is
 * Unknown.
 */
namespace QuataTro.Automation
{
    public enum ModelType
    {
        Unknown,

        EASY5,

        DYNSIM
    }

}
