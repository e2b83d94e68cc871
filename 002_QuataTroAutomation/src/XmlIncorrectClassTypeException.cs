/*
 * Reports XML of the wrong class or with the wrong root element, adding the types or root name
 * involved to the parse position kept by XmlParseException. Each constructor forwards two values
 * as format arguments through the params overload of the base, so the message text can refer to
 * them as {0} and {1}.
 */
using System;

namespace QuataTro.Automation
{
  public class XmlIncorrectClassTypeException
    : XmlParseException
  {
    #region member variables
    private string m_RootElementName;

    private Type m_XmlClassType;
    private Type m_ParserClassType;
    #endregion

    #region constructors/destructor
    /// <summary>
    /// Here {0} is the XML class type and {1} the parser class type; RootElementName stays unset.
    /// </summary>
    public XmlIncorrectClassTypeException(string exceptionText, IXmlTextReaderEx reader,
                                            Type xmlClassType, Type parserClassType)
      : base(exceptionText, reader, xmlClassType, parserClassType)
    {
      m_XmlClassType = xmlClassType;
      m_ParserClassType = parserClassType;
    }

    /// <summary>
    /// Here {0} is the root element found and {1} the expected one; the expected name is kept only
    /// in the message, and XmlClassType stays null.
    /// </summary>
    public XmlIncorrectClassTypeException(string exceptionText, IXmlTextReaderEx reader,
                                   string xmlRootElementName, string expectedRootElementName, Type parserClassType)
     : base(exceptionText, reader, xmlRootElementName, expectedRootElementName)
    {
      m_RootElementName = xmlRootElementName;
      m_ParserClassType = parserClassType;
    }
    #endregion

    #region public functions
    public string RootElementName
    {
      get
      {
        // Returns an empty string rather than null, as happens after the first constructor.
        if (m_RootElementName == null)
          return string.Empty;
        return m_RootElementName;
      }
    }
    public Type XmlClassType
    {
      get
      {
        return m_XmlClassType;
      }
    }
    public Type ParserClassType
    {
      get
      {
        return m_ParserClassType;
      }
    }
    #endregion
  }
}
