using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Util
{
    /// <summary>
    /// Summary description for CsvFileUtility.
    /// </summary>
    public class CsvFileUtility
    {

        public CsvFileUtility()
        {
        }
        public static object ReadCsvColumnItem(string columnName, ICsvData csvData, int index, Type targetType, CsvErrorHandler errorHandler, object target)
        {
            // A missing column, or an index past its values, gives null, the same as an empty
            // cell.
            if (csvData[columnName] == null)
            {
                return null;
            }

            // Check if index was out of range, return null if it was
            if (index >= csvData[columnName].ColumnValues.Count)
            {
                return null;
            }
            string sValue = csvData[columnName].ColumnValues[index];
            object parsedObjectValue;

            // Only attempt to parse if the string was non-empty
            // Return null if the string was empty -- done by initializing value to null
            parsedObjectValue = null;
            if (sValue != null && sValue.Length > 0)
            {
                try
                {
                    // An empty or null cell is never parsed and returns null instead of a default
                    // value.
                    parsedObjectValue = XmlReadUty.ParseString(targetType, sValue);
                }
                catch (Exception exc)
                {
                    if (errorHandler != null)
                    {
                        CsvErrorEventArgs args = 
                            new CsvErrorEventArgs(target, 
                                                  exc.Message, 
                                                  CsvErrorType.ParseError, 
                                                  csvData.LineNumber(index), 
                                                  csvData.ColumnNumber(columnName), 
                                                  columnName, 
                                                  sValue);
                        // With a handler the error is reported with its file line and 1-based
                        // column, and null is returned; without one the exception goes to the
                        // caller.
                        errorHandler(target, args);
                        return null;
                    }
                    else
                    {
                        // No error handler, so throw the exception
                        throw;
                    }
                }
            }
            return parsedObjectValue;
        }
    }
}
