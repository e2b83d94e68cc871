namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to object that can be read from a CSV file.
    /// </summary>
    public interface ICsvAble
    {
        /// <summary>
        /// Reads an object from a CSV file.
        /// </summary>
        /// <remarks>
        /// Users of this method should make sure that to handle exceptions in their handler
        /// method. This method will throw a null reference exception if the handler method is
        /// null.
        /// </remarks>
        object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler);

        /// <summary>
        /// Given an array of column names, this constructs an IDataConvertData object from an
        /// IDataConvertAttributesList.
        /// </summary>
        /// <remarks>
        /// This method will throw an exception if you pass in an array of column names that don't match
        /// each IDataConvertAttributes object within the IDataConvertAttributesList. Make sure you pass
        /// in the right data to this method.
        /// </remarks>
        ICsvData GetCsvData(string[] columnNames);

        /// <summary>
        /// Gets the CSVColumnDescriptor for this object. Used by CSVUtilities when
        /// creating and reading CSV files.
        /// </summary>
        ICsvColumnDescriptor CsvColumnDescriptor { get; }
    }
}
