namespace QuataTro.Automation
{
    /// <summary>
    /// Common interface for Gsm objects that are of type display name list.
    /// </summary>
    public interface IBrowseDisplayNameList
    {
        /// <summary>
        /// Display name list object.
        /// </summary>
        string DisplayName { get; }
    }
}
