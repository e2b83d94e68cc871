using System;
using System.Collections;
using System.Collections.Specialized;

namespace QuataTro.Util{
    public class CsvColumn
        : QuataTro.Automation.ICsvColumn
    {
        private string m_ColumnName = "";
        private StringCollection m_ColumnValues = new StringCollection();

        public CsvColumn(string colName)
        {
            m_ColumnName = colName;
            // The collection from the field initializer is replaced at once; only this new one is
            // exposed.
            m_ColumnValues = new System.Collections.Specialized.StringCollection();
        }

        #region ICsvColumn Members

        public string ColumnName
        {
            get { return m_ColumnName; }
        }

        public System.Collections.Specialized.StringCollection ColumnValues
        {
            get { return m_ColumnValues; }
        }

        #endregion
    }


    /// <summary>
    /// This class provides a simple way to read in a CSV file and maintain the order
    /// of columns parsed.
    /// </summary>
    public class CsvData : QuataTro.Automation.ICsvData
    {
        private System.Collections.IDictionary m_CsvColumns;
        private ArrayList m_CsvColumnNamesInEntryOrder;
        private ArrayList m_CommentLineNumbers = null;
        private int m_Index;

        /// <summary>
        /// CsvData constructor
        /// </summary>
        public CsvData()
        {
            // Column lookup ignores case, but ColumnNumber compares names exactly, so a
            // differently cased name gets column 0.
            m_CsvColumns = new HybridDictionary(true);
            m_CsvColumnNamesInEntryOrder = new ArrayList();
        }
        /// <summary>
        /// Property to access to the columns of the csv data
        /// </summary>
        public QuataTro.Automation.ICsvColumn this[string columnName]
        {
            get { return m_CsvColumns[columnName] as QuataTro.Automation.ICsvColumn; }
        }
        /// <summary>
        /// Adds a new column to the collection of csv columns
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public QuataTro.Automation.ICsvColumn Add(string columnName)
        {
            QuataTro.Automation.ICsvColumn newCsvCol = new CsvColumn(columnName);
            // Adding a name already present, in any case, throws from the dictionary before the
            // order list changes, so both stay in step.
            m_CsvColumns.Add(columnName, newCsvCol);
            m_CsvColumnNamesInEntryOrder.Insert(m_CsvColumnNamesInEntryOrder.Count,
                                                     columnName);
            return newCsvCol;
        }

        /// <summary>
        /// Add method
        /// </summary>
        /// <param name="col"></param>
        public void Add(QuataTro.Automation.ICsvColumn col)
        {
            m_CsvColumns.Add(col.ColumnName, col);
            m_CsvColumnNamesInEntryOrder.Insert(m_CsvColumnNamesInEntryOrder.Count,
                                                     col.ColumnName);
        }

        /// <summary>
        /// Remove method
        /// </summary>
        /// <param name="columnName"></param>
        public void Remove(string columnName)
        {
            QuataTro.Automation.ICsvColumn removeObject = (QuataTro.Automation.ICsvColumn)m_CsvColumns[columnName];
            if(removeObject!=null)
            {
                // The order list is matched by exact string, so the name stored in the column is
                // used instead of the caller's casing.
                m_CsvColumnNamesInEntryOrder.Remove(removeObject.ColumnName);
                m_CsvColumns.Remove(columnName);
            }
        }

        /// <summary>
        /// Contains method
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool Contains(string columnName)
        {
            return m_CsvColumns.Contains(columnName);
        }
        /// <summary>
        /// The number of csv columns
        /// </summary>
        public int Count
        {
            get { return m_CsvColumns.Count; }
        }

        /// <summary>
        /// Gets the maximum count in the coolection of column values.
        /// </summary>
        public int MaxDataCount
        {
            get
            {
                int maxValueLength = 0;
                QuataTro.Automation.ICsvColumn csvCol;
                // Reads through the interface indexer; every listed name is in the dictionary, so
                // csvCol is never null here.
                foreach(string colName in this.ColumnNames)
                {
                    csvCol = ((QuataTro.Automation.ICsvData)this)[colName];
                    if(csvCol.ColumnValues.Count > maxValueLength)
                    {
                        maxValueLength = csvCol.ColumnValues.Count;
                    }
                }
                return maxValueLength;
            }
        }

        /// <summary>
        /// Gets the collection of column names in the CSV columns collection
        /// </summary>
        public string [] ColumnNames
        {
            get
            {
                string [] names = new string[m_CsvColumnNamesInEntryOrder.Count];
                m_CsvColumnNamesInEntryOrder.CopyTo(names, 0);
                return names;
            }
        }

        /// <summary>
        /// Gets the ordinal location of a remote csv data column name
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public int ColumnNumber(string columnName)
        {
            for (int i = 0; i < m_CsvColumnNamesInEntryOrder.Count; i++)
            {
                if (m_CsvColumnNamesInEntryOrder[i] as string == columnName)
                {
                    // Column numbers are 1-based; 0 means not found.
                    return i+1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Gets the data row number location accounting for comments in the resource
        /// file
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int LineNumber(int index)
        {
            // Index 0 is file line 2, after the header on line 1. Each comment line at or before
            // the running number shifts it by one. For example, with comments on lines 1 and 3,
            // index 0 gives 2, then 3, then 4.
            int lineNum = index + 2;
            if (CommentLineNumbers != null)
            {
                foreach (int commentLine in CommentLineNumbers)
                {
                    // The early break relies on the comment numbers being in ascending order, as
                    // the reader adds them.
                    if (lineNum < commentLine) break;
                    lineNum++;
                }
            }
            return lineNum;
        }

        public bool ContainsColumn(string[] columnNamesToCheck)
        {
            // True if any one of the given names is present, not all of them; a null or empty list
            // gives false.
            if (columnNamesToCheck == null || columnNamesToCheck.Length == 0)
            {
                return false;
            }
            foreach (string columnName in columnNamesToCheck)
            {
                if (m_CsvColumns.Contains(columnName))
                {
                    return true;
                }
            }
            return false;
        }

        #region Data Members
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        /// <summary>
        /// CommentLineNumbers - property to get and set comment line numbers
        /// </summary>
        public ArrayList CommentLineNumbers
        {
            get { return m_CommentLineNumbers; }
            set{ m_CommentLineNumbers = value; }
        }
        #endregion
    }
}
