/*
 * NTP operating mode. Unicast is zero here and so is the default, unlike in
 * NtpMasterSiteReferenceOptions.
 */
namespace QuataTro.Automation
{
    public enum NtpOperatingModes
    {
        Unicast = 0,
        Broadcast = 1,
        Disabled = 2
    }
}
