namespace QuataTro.Automation
{
    /// <summary>
    /// Used to describe the column names associated with an object that wants to
    /// create or read a CSV file. Each interface that wants to utilize CSV calls the
    /// IRootHostController or some other object that provides a method such as
    /// CreateColumnDescriptor to create an object implementing this interface. You
    /// need to call the AddChildCollumnNames method passing an array of names
    /// for each child column descriptor as well as the PrimaryKeyColumnName() and the
    /// ReadOnlyColumnNames()/ReadWriteColumnNames().
    /// </summary>
    public interface ICsvColumnDescriptor
    {
        /// <summary>
        /// Gets the primary key column names for this descriptor.
        /// If an empty string is returned, the object is assumed
        /// to not have a primary key. Primary key columns are always exported/imported in
        /// order to pair up objects in an object collection with their primary key values,
        /// specified in the CSV file.
        /// </summary>
        /// <remarks>
        /// NOTE: Currently we only support one primary key column for each CVSData object,
        /// because each CSV file holds one type of object (we expect all the same type).
        /// </remarks>
        string PrimaryKeyColumnName { get; }

        /// <summary>
        /// Default column names should be added by the object wanting
        /// to use this descriptor. All column names are associated with this descriptor
        /// (like a pool of all the columns from all the child objects).
        /// </summary>
        /// <returns>All column names associated with this collection of objects.</returns>
        string[] AllColumnNames { get; }

        /// <summary>
        /// Adds an array of strings, where each string represents a column name specifically
        /// belonging to an object in this hierarchy (not this object itself). You need to add
        /// column names for every child object in an object hierarchy, and when reading
        /// the CVS file, this object makes sure that the given columns exist in the file
        /// and keeps track of the position where the columns should be expected when the
        /// file is actually being read.
        /// </summary>
        void AddChildColumnNames(string[] childColNames);
    }
}
