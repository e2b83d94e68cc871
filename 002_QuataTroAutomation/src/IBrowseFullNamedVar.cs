namespace QuataTro.Automation
{
    /// <summary>
    /// Common interface for gsm objects that have fully qualified names.
    /// </summary>
    public interface IBrowseFullNamedVar
    {
        /// <summary>
        /// Fully qualified name of object.
        /// </summary>
        string FullName { get; }
    }
}
