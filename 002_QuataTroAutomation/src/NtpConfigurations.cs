namespace QuataTro.Automation
{
    /// <summary>
    /// Bonus define of different configurations in a single class to allow easier validation upon
    /// each single device config change.
    /// </summary>
    public enum NtpConfigurations
    {
        /// <summary>
        /// TimeClient is zero, so an unset configuration reads as TimeClient, not Disabled.
        /// </summary>
        TimeClient = 0,
        PrimaryTimeMaster = 1,
        SecondaryTimeMaster = 2,
        TimeServer = 3,
        Disabled = 4
    }
}
