namespace QuataTro.Automation
{
    /// <summary>
    /// Common interface for objects in ninas that are returned by name.
    /// </summary>
    public interface IBrowseObjectByName
    {
        /// <summary>
        /// Gets the object with the given name.
        /// May return null if no object with the given name is found.
        /// </summary>
        object this[string name] { get; }
    }
}
