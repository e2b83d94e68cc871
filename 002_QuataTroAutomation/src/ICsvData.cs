using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of ICsvColumn objects.
    /// </summary>
    public interface ICsvData
    {
        /// <summary>
        /// Gets the ICsvColumn object with the given column name.
        /// </summary>
        ICsvColumn this[string columnName] { get; }

        /// <summary>
        /// Adds a new column with the given name.
        /// </summary>
        ICsvColumn Add(string columnName);

        /// <summary>
        /// Adds an already built ICsvColumn to this collection.
        /// </summary>
        /// <param name="col"></param>
        void Add(ICsvColumn col);

        /// <summary>
        /// Removes a column with the given name.
        /// Throws an exception if a column with the given name isn't in this collection.
        /// </summary>
        void Remove(string columnName);

        /// <summary>
        /// Determines if a column with the given name is in this collection.
        /// </summary>
        bool Contains(string columnName);

        /// <summary>
        /// Gets the number of columns in this collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the maximum number data items for each column.
        /// </summary>
        int MaxDataCount { get; }

        /// <summary>
        /// Gets an array of strings containing the column names.
        /// </summary>
        string[] ColumnNames { get; }

        /// <summary>
        /// Given the column name, this method returns its ordinal
        /// position in the CSV file. NOTE: If the column isn't there the method returns -1.
        /// </summary>
        int ColumnNumber(string columnName);

        /// <summary>
        /// Given the index into all columns in a CSV file, this method
        /// returns that line number in the file.
        /// </summary>
        int LineNumber(int index);

        /// <summary>
        /// Determines if the given collection of column names exist within this object
        /// and returns true if they do. The ColumnNames property is looked at for this comparison.
        /// NOTE: The 'names' array doesn't have to be the same size as the contents of this object.
        /// As long as this object contains all of the columns in 'columnNames', it returns true.
        /// If one name return that isn't in this object's ColumnNames, then the method returns false.
        /// </summary>
        /// <param name="columnNamesToCheck"></param>
        bool ContainsColumn(string[] columnNamesToCheck);

        /// <summary>
        /// Gets/Sets the index used to index into all column separate ICsvColumns
        /// represented by this object. Using IDataConvert.CsvToObject is a preferred
        /// method of reading a CSV file.
        /// </summary>
        int Index { get; set; }
    }
}
