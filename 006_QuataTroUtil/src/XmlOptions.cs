namespace QuataTro.Util
{
    /// <summary>
    /// Layout of a document written by XmlDocWriter.
    /// </summary>
    public enum XmlOptions
    {
        /// <summary>
        /// Indented as the caller asks.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indented, with each attribute on a line of its own.
        /// </summary>
        ExpandedFormatting = 1,

        /// <summary>
        /// No indentation or line breaks; arrays stay comma-separated attributes as always.
        /// </summary>
        CompactCommaSeparatedFormatting = 2
    }
}
