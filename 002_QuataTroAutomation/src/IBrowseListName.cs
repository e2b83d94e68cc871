namespace QuataTro.Automation
{
    /// <summary>
    /// Common interface for Gsm objects that have modifiable names.
    /// </summary>
    public interface IBrowseListName
    {
        /// <summary>
        /// Name of object.
        /// </summary>
        string Name { get; set; }
    }
}
