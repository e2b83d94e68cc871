/*
 * Reference choice for NTP master sites: None is 0, Broadcast is 1 and Unicast is 2.
 */
namespace QuataTro.Automation
{
    public enum NtpMasterSiteReferenceOptions
    {
        None = 0,
        Broadcast = 1,
        Unicast = 2
    }
}
