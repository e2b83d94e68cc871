namespace QuataTro.Automation
{
    public enum RecorderColletionConfigurationMode
    {
        UnKnown = -1, // for old version xml files before this enum is defined
        /// <summary>
        /// Automatic is zero, so a default field reads as Automatic, not UnKnown.
        /// </summary>
        Automatic = 0,
        Manual = 1
    }
}
