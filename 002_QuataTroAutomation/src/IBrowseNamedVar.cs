namespace QuataTro.Automation
{
    /// <summary>
    /// Common interface for Gsm objects that have names, descriptions, and custom language descriptions.
    /// </summary>
    public interface IBrowseNamedVar
    {
        /// <summary>
        /// Name of object.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Description of object.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Customer language description of object.
        /// </summary>
        string DescriptionAlt { get; }
    }
}
