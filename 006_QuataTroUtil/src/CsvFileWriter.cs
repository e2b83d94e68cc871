using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.Util
{
  ///
  /// Writes a CSV format file that contains data output
  /// to the comma delimited format.
  ///
  [DebuggerDisplay("CsvFileWriter LineNumber={LineNumber} Line={Line}")]
  public class CsvFileWriter : IDisposable
  {
    ///
    /// If string data type, when it contains Carriage Return and or Line Feed
    /// then action to take.
    ///
    public enum CrLfBehavior
    {
      ///
      /// CrLf characters left in string.
      ///
      None,

      ///
      /// Strip the CrLf characters from the string.
      ///
      StripCRLF,

      ///
      /// Strip the Carriage Return, leave Line Feed.
      ///
      StripCR,

      ///
      /// Strip the CrLf characters from the string inserting spaces to seperate
      /// words on new lines.
      ///
      StripCRLFInsertSpace
    }

    //
    // Private Data
    //
    private string m_Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
    string m_TheLine;
    string[] m_ColumnNames;
    int m_LineNumber;
    char m_CommentChar = '#';
    private StreamWriter m_Writer;
    private FileStream m_WriterFileStream;
    private CrLfBehavior m_CrLfBehavior;

    /// <summary>
    /// Value used to seperate columns.
    /// </summary>
    public string Separator
    {
      get { return m_Separator; }
      set { m_Separator = value; }
    }

    ///
    /// Create object leaving CR and CrLf in written data.
    ///
    public CsvFileWriter()
      : this(CrLfBehavior.None)
    {
    }

    ///
    /// Create using settings for writer
    ///
    public CsvFileWriter(CrLfBehavior crLfBehavior)
    {
      // This behavior applies to every value written through WriteLine.
      m_CrLfBehavior = crLfBehavior;
    }

    ///
    /// Create object to writer a CSV file.
    ///
    /// <param name="separator">Used to seperate columns.</param>
    /// <param name="commentChar">Indicates comment character when reading.</param>
    public CsvFileWriter(string separator, char commentChar)
      : this(separator, commentChar, CrLfBehavior.None)
    {
    }

    ///
    /// Create object to writer a CSV file.
    ///
    /// <param name="separator">Used to seperate columns.</param>
    /// <param name="commentChar">Indicates comment character when reading.</param>
    /// <param name="crLfBehavior">Action to take when a Carriage Return/Line Feed is detected.</param>
    public CsvFileWriter(string separator, char commentChar, CrLfBehavior crLfBehavior)
      : this(crLfBehavior)
    {
      m_Separator = (separator != null) ? separator : CultureInfo.CurrentCulture.TextInfo.ListSeparator;
      m_CommentChar = commentChar;
    }

    ///
    /// Dispose this object closing file objects.
    ///
    public void Dispose()
    {
      Close();
    }

    /// <summary>
    /// Column names.
    /// </summary>
    public string[] ColumnNames { get { return m_ColumnNames; } }

    /// <summary>
    /// Returns the last line written.
    /// </summary>
    public string Line { get { return m_TheLine; } }

    /// <summary>
    /// The more recent line number written.
    /// </summary>
    public int LineNumber { get { return m_LineNumber; } }

    ///
    /// Open CSV file for writing.
    ///
    /// <param name="fileName">Path to file to open.</param>
    /// <param name="encoding">Encoding used for writing strings to files.</param>
    public void Open(string fileName, System.Text.Encoding encoding)
    {
      // FileMode.Create truncates any existing file. FileShare.Read lets other processes read it
      // while it is being written.
      m_WriterFileStream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
      m_Writer = new StreamWriter(m_WriterFileStream, encoding);
      // Line numbers restart for each opened file.
      m_LineNumber = 0;
    }

    ///
    /// Open CSV file for writing.
    ///
    /// <param name="fileName">Path to file to open.</param>
    public void Open(string fileName)
    {
      // Encoding.Default is the system ANSI code page on .NET Framework.
      Open(fileName, System.Text.Encoding.Default);
    }

    ///
    /// Format value to comply with CSV data standard. Data that has values
    /// such as separator, carriage return, line feed and double quote are
    /// formatted.
    ///
    /// <param name="val">Format value to comply with a CSV file.</param>
    /// <param name="separator">Value to separate columns in file.</param>
    /// <returns>Formated string suitable for writing to a CSV file.</returns>
    static public string CsvFormat(string val, string separator)
    {
      return CsvFormat(val, separator, CrLfBehavior.None);
    }

    /// <summary>
    /// Format value to comply with CSV data standard. Data that has values
    /// such as separator, carriage return, line feed and double quote are
    /// formatted.
    /// </summary>
    /// <param name="val">Format value to comply with a CSV file.</param>
    /// <param name="crLfBehavior">Action to take when a Carriage Return/Line Feed is detected.</param>
    /// <returns>Formated string suitable for writing to a CSV file.</returns>
    static public string CsvFormat(string val, CrLfBehavior crLfBehavior)
    {
      // A null value is returned as null. WriteLine turns null items into empty strings before
      // calling this.
      if (val == null)
      {
        return val;
      }
      if (crLfBehavior == CrLfBehavior.StripCRLF)
      {
        val = val.Replace("\n", string.Empty);
        val = val.Replace("\r", string.Empty);

      }
      else if (crLfBehavior == CrLfBehavior.StripCR)
      {
        val = val.Replace("\r", string.Empty);
      }
      else if (crLfBehavior == CrLfBehavior.StripCRLFInsertSpace)
      {
        // Replace the CR LF pair before the single characters so one line break becomes one space.
        // For example "a\r\nb" gives "a b", not "a  b".
        val = val.Replace("\r\n", " ");
        val = val.Replace("\n", " ");
        val = val.Replace("\r", " ");
      }
      return val;
    }

    /// <summary>
    /// Format value to comply with CSV data standard. Data that has values
    /// such as separator, carriage return, line feed and double quote are
    /// formatted.
    /// </summary>
    /// <param name="val">Format value to comply with a CSV file.</param>
    /// <param name="seperator">Value to separate columns in file.</param>
    /// <param name="crLfBehavior">Action to take when a Carriage Return/Line Feed is detected.</param>
    /// <returns>Formated string suitable for writing to a CSV file.</returns>
    static public string CsvFormat(string val, string seperator, CrLfBehavior crLfBehavior)
    {
      if (val == null)
      {
        return val;
      }
      // A null separator falls back to the culture list separator, as the constructor does.
      if (seperator == null)
      {
        seperator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
      }
      // The quote position is taken before CR/LF handling. That handling never adds or removes
      // double quotes, so the result is the same either way.
      int indexOfDoubleQuote = val.IndexOf('"');
      val = CsvFormat(val, crLfBehavior);
      StringBuilder sb = new StringBuilder(val);
      // A value with a double quote has each quote doubled and the whole value wrapped in quotes.
      // For example a"b becomes "a""b".
      if (indexOfDoubleQuote >= 0)
      {
        // replace " with ""
        {
          sb.Replace("\"", "\"\"");
        }
        // Quote data
        {
          sb.Insert(0, '"');
          sb.Append('"');
        }
        return sb.ToString();
      }
      // Newlines are checked after CR/LF handling. With None or StripCR, a remaining line break
      // still forces quoting, so the field stays on one logical row.
      if ((val.IndexOf(seperator) >= 0) || (val.IndexOf('\n') >= 0) || (val.IndexOf('\r') >= 0))
      {
        sb.Insert(0, '"');
        sb.Append('"');
        return sb.ToString();
      }
      return val;
    }

    /// <summary>
    /// Write a number of items to line in CSV file.
    ///
    /// </summary>
    /// <param name="values">Items to write to CSV file. Do not pre-parse with seperator values,
    /// such as commas. Data is posted as is from the string array.</param>
    /// <returns>True if written, false if fails.</returns>
    public bool WriteLine(params string[] values)
    {
      if (m_Writer == null)
      {
        return false;
      }
      m_TheLine = null;
      StringBuilder sb = new StringBuilder();
      int itemIndex = 0;
      foreach (string str in values)
      {
        string s = str;
        // A null item is written as an empty field.
        if (str == null)
        {
          s = string.Empty;
        }
        // The separator goes only between items. An empty array writes an empty line.
        if (itemIndex > 0)
        {
          sb.Append(m_Separator);
        }
        sb.Append(CsvFormat(s, m_Separator, m_CrLfBehavior));
        itemIndex++;
      }
      m_TheLine = sb.ToString();
      m_Writer.WriteLine(m_TheLine);
      // This counts WriteLine calls, so a quoted value spanning several physical lines still
      // counts as one.
      ++m_LineNumber;
      return true;
    }

    ///
    /// This performs the same operations as WriteLine except the values
    /// are stored as the column header names.
    ///
    /// <param name="values">Column names to assign. Then write column names to file.</param>
    /// <returns>True if column names were written to file.</returns>
    public bool WriteColumnHeaderLine(string[] values)
    {
      // The names are kept even when the write returns false.
      m_ColumnNames = values;
      return WriteLine(values);
    }

    ///
    /// Write a comment line in file.
    ///
    /// <param name="comment">Comment to write to file.</param>
    /// <returns>True if comment was written, false on error.</returns>
    public bool WriteCommentLine(string comment)
    {
      if (m_Writer == null)
      {
        return false;
      }
      // The comment text does not pass through CsvFormat, so separators and line breaks in it are
      // written as they are.
      m_Writer.WriteLine(m_CommentChar + comment);
      ++m_LineNumber;
      return true;
    }

    ///
    /// Write rows of data, not column data.
    ///
    /// <param name="csvData">Rows of data to write.</param>
    /// <param name="includeHeaderRow">True to include row names as column names
    /// False to exclude row names.</param>
    public bool WriteCsvData(ICsvData csvData, bool includeHeaderRow)
    {
      if (includeHeaderRow)
      {
        // If the header cannot be written, no data rows are attempted.
        if (WriteColumnHeaderLine(csvData.ColumnNames) == false)
        {
          return false;
        }
      }
      // The row count is read once and equals the longest column. Shorter columns are padded with
      // empty fields below.
      for (int row = 0, dataCount = csvData.MaxDataCount; row < dataCount; row++)
      {
        // One slot per column, filled in ColumnNames order.
        string[] columnData = new string[csvData.Count];
        int columnIndex = 0;
        foreach (string columnName in csvData.ColumnNames)
        {
          if (csvData[columnName].ColumnValues.Count > row)
          {
            columnData[columnIndex] = csvData[columnName].ColumnValues[row];
          }
          else
          {
            columnData[columnIndex] = "";
          }
          columnIndex++;
        }
        if (WriteLine(columnData) == false)
        {
          return false;
        }
      }
      return true;
    }

    ///
    /// Write rows of data, not column data, always includes header row
    ///
    /// <param name="csvData">Rows of data to write</param>
    public bool WriteCsvData(ICsvData csvData)
    {
      return WriteCsvData(csvData, true);
    }

    ///
    /// Close the CSV file.
    ///
    public void Close()
    {
      if (m_Writer != null)
      {
        // Closing the writer flushes its buffered text before the underlying stream is disposed.
        // Keep this order, or the last lines may never reach the file.
        m_Writer.Close();
      }
      // Once cleared, WriteLine and WriteCommentLine return false until Open is called again. This
      // also makes repeated Close calls harmless.
      m_Writer = null;
      if (m_WriterFileStream != null)
      {
        m_WriterFileStream.Dispose();
      }
      m_ColumnNames = null;
    }
  }
}
