/*
 * Holds a primary key column name and an ordered, growable list of column names; callers can
 * extend the list with child columns and read it back as an array.
 */
using System;
using System.Collections;

namespace QuataTro.Util{
    /// <summary>
    /// Summary description for CsvColumnDescriptor.
    /// </summary>
    public class CsvColumnDescriptor
            : QuataTro.Automation.ICsvColumnDescriptor
    {
        private string m_PrimaryKeyColumnName;
        ArrayList m_Columns;

        public CsvColumnDescriptor(string primaryKeyColumnName, string[] columns)
        {
            // The ArrayList copies the array, so later AddChildColumnNames calls leave the
            // caller's array unchanged.
            m_Columns = new ArrayList(columns);
            m_PrimaryKeyColumnName = primaryKeyColumnName;
        }

        public string[] AllColumnNames
        {
            get
            {
                // Each call returns a new copy in insertion order, so changing the returned array
                // does not affect this descriptor.
                string [] returnValue = new string[m_Columns.Count];
                m_Columns.CopyTo(returnValue);
                return returnValue;
            }
        }

        public string PrimaryKeyColumnName
        {
            get{return m_PrimaryKeyColumnName;}
        }

        public void AddChildColumnNames(string [] childColNames)
        {
            // Appends after the existing names without checking for duplicates.
            m_Columns.AddRange(childColNames);
        }
    }
}
