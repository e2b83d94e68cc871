namespace QuataTro.Automation
{
    /// <summary>
    /// Common interface for groups of Gsm objects that have a single data type.
    /// </summary>
    public interface IBrowseDataTypeVar
    {
        /// <summary>
        /// Datatype property of object.
        /// </summary>
        DataType DataType { get; }

    }
}
