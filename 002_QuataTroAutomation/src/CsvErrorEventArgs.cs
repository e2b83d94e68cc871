/*
 * Carries the details of one CSV import error, set once through the constructor and exposed
 * read-only, and turns them into a readable message. The message includes only the parts that are
 * present, so callers can pass zero or empty values for unknown positions.
 */
namespace QuataTro.Automation
{
  public class CsvErrorEventArgs
  {
    private object m_SourceObject;
    private string m_ErrorAdditionalInfo;
    private CsvErrorType m_ErrorType;
    private int m_LineNumber;
    private int m_ColumnNumber;
    private string m_ColumnName;
    private string m_DataValue;

    public CsvErrorEventArgs(object sourceObject, string errorAdditionalInfo, CsvErrorType errorType, int lineNumber, int columnNumber, string columnName, string dataValue)
    {
      m_SourceObject = sourceObject;
      m_ErrorAdditionalInfo = errorAdditionalInfo;
      m_ErrorType = errorType;
      m_LineNumber = lineNumber;
      m_ColumnNumber = columnNumber;
      m_ColumnName = columnName;
      m_DataValue = dataValue;
    }

    #region Properties

    public object SourceObject
    {
      get
      {
        return m_SourceObject;
      }
    }

    public string ErrorAdditionalInfo
    {
      get
      {
        return m_ErrorAdditionalInfo;
      }
    }

    public CsvErrorType ErrorType
    {
      get
      {
        return m_ErrorType;
      }
    }

    public int LineNumber
    {
      get
      {
        return m_LineNumber;
      }
    }

    public int ColumnNumber
    {
      get
      {
        return m_ColumnNumber;
      }
    }

    public string ColumnName
    {
      get
      {
        return m_ColumnName;
      }
    }

    public string DataValue
    {
      get
      {
        return m_DataValue;
      }
    }

    public string Message
    {
      get
      {
        string lineNbr = "";
        if (LineNumber >= 1)
        {
          lineNbr = " at line number:  " + LineNumber;
        }
        string colNbr = "";
        if (ColumnNumber >= 1)
        {
          colNbr = " ColumnNumber:  " + ColumnNumber;
        }
        string col = "";
        if (ColumnName != null && ColumnName.Length > 0)
        {
          col = " ColunnName:  " + ColumnName;
        }
        string addInfo = "";
        if (ErrorAdditionalInfo != null && ErrorAdditionalInfo.Length > 0)
        {
          addInfo = " Additional Info:  " + ErrorAdditionalInfo;
        }

        return "Import " + ErrorType.ToString() + lineNbr + colNbr + col + addInfo;
      }
    }

    #endregion Properties
  }
}
