namespace QuataTro.Automation
{
    /// <summary>
    /// Interface to hold the attributes defining a single column of data.
    /// </summary>
    public interface ICsvColumn
    {
        /// <summary>
        /// Name of the column
        /// </summary>
        string ColumnName { get; }

        /// <summary>
        /// Column values
        /// </summary>
        System.Collections.Specialized.StringCollection ColumnValues { get; }
    }
}
