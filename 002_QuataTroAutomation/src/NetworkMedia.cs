/*
 * Network media kind with explicit values; zero, the default, means Other.
 */
namespace QuataTro.Automation
{
    public enum NetworkMedia
    {
        Other = 0,
        Ethernet = 1
    }
}
