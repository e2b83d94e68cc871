/*
 * The scope a network serves, explicitly numbered 0 to 5, with Other as zero.
 */
namespace QuataTro.Automation
{
    public enum NetworkScope
    {
        Other = 0,
        Plant = 1,
        Unit = 2,
        PeerToPeer = 3,
        IO = 4,
        Management = 5
    }
}
