/*
 * Parse exception that records where reading stopped: the reader's current node name, line number,
 * line position and source name. Every constructor passes the text to GEException and then calls
 * SetProperties, which copies those values once. A null reader leaves them at null and zero.
 */
using System;

namespace QuataTro.Automation
{
  public class XmlParseException
    : GEException
  {
    #region member variables
    private string m_CurrNodeName;
    private int m_LineNumber;
    private int m_LinePosition;
    private string m_SourceName;
    #endregion

    #region constructors/destructor
    public XmlParseException(string exceptionText, IXmlTextReaderEx reader)
      : base(exceptionText)
    {
      SetProperties(reader);
    }

    public XmlParseException(string exceptionText, IXmlTextReaderEx reader, string arg0)
        : base(exceptionText, arg0)
    {
      SetProperties(reader);
    }

    public XmlParseException(string exceptionText, IXmlTextReaderEx reader, params object[] objs)
      : base(exceptionText, objs)
    {
      SetProperties(reader);
    }

    /// <summary>
    /// Formats here and uses the two-argument base constructor, so ExceptionBaseText holds the
    /// formatted text rather than the raw format string, unlike the other constructors.
    /// </summary>
    public XmlParseException(string exceptionText, IXmlTextReaderEx reader, System.Exception innerException,
                              params object[] objs)
      : base(GEException.GetMessageString(exceptionText, objs), innerException)
    {
      SetProperties(reader);
    }


    #endregion

    #region properties
    public string CurrentNodeName
    {
      get
      {
        return m_CurrNodeName;
      }
    }
    public int LineNumber
    {
      get
      {
        return m_LineNumber;
      }
    }
    public int LinePosition
    {
      get
      {
        return m_LinePosition;
      }
    }
    public string SourceName
    {
      get
      {
        return m_SourceName;
      }
    }
    #endregion

    #region private functions
    private void SetProperties(IXmlTextReaderEx reader)
    {
      if (reader == null)
        return;
      // The values are copied, so later movement of the reader does not change what the exception
      // reports.
      m_CurrNodeName = reader.Name;
      m_LineNumber = reader.LineNumber;
      m_LinePosition = reader.LinePosition;
      m_SourceName = reader.SourceName;
    }
    #endregion
  }
}
