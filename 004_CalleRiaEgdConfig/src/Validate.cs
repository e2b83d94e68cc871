/*
 * Validates an EGD configuration document loaded from an XML string, a file or a repository
 * reader, and keeps the results as an array of error and warning entries. Each validating method
 * clears the last error, records the document type, resets the results and times its work with a
 * nested timer. On a load failure or an exception, the results become a single entry holding the
 * message. When validation yields any entry, the first entry's message becomes the last error
 * under VALIDATION_ERROR. The results can then be read as counts, as prefixed strings, as the raw
 * array or as an XML report built by ExportXml.
 */
using System;
using System.Collections;

using QuataTro.Automation;
using QuataTro.Util;

using System.Xml;

using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
  //===================================================

  /// <summary>
  /// This class will validate an EGD configuration document and
  /// report the validation results as text or as XML.
  /// </summary>
  public class Validate : HasLastConfigErrorBase, IValidate, IXmlAble, IXmlSerializable
  {
    //---------------
    /// <summary>
    /// The name element used to start the xml object in robust xml
    /// </summary>
    new public const string XmlElementName                                      = "EgdValidation" ;

    /// <summary>
    /// The default namespace to be put in use in the xml of this object
    /// </summary>
    new public const string XmlNamespace                                        = "http://schemas.example/EGD" ;

    //---------------
    private EgdDocumentAccessor m_Acc                                           = new EgdDocumentAccessor(true) ;
    private string m_XMLValidationErrors                                        = ""  ;
    private EgdConfigDocType m_DocType                                          ;
    private IEgdValidationResult[] m_Errors                                     ;
    /// <summary>
    /// Stays -1 until a timed run finishes, and is reset to 0 when an outermost run starts.
    /// </summary>
    private double m_TotalDocumentTime                                          = -1 ; // the total time spent processing the document.
    private HighPerfTimer m_Timer                                               = new HighPerfTimer() ; // the stopwatch we use to time the processing.
    /// <summary>
    /// Nesting depth of StartTimer calls, so that only the outermost start and stop touch the
    /// stopwatch.
    /// </summary>
    private int m_TimerStarted                                                  = 0 ;

    //---------------

    static Validate()
    {
      // Registers this type under the "EgdValidation" root element with the XML reflection
      // utility.
      XmlReflectionUty.RegisterXmlRootElementType(typeof(Validate), XmlElementName) ;
    }

    /// <summary>
    /// Standard constructor
    /// </summary>
    public Validate()
    {
      ClearLastError() ;
      m_XMLValidationErrors     = "" ;
      InitValidationErrorArray() ;
      m_TotalDocumentTime       = -1 ;
      m_TimerStarted            = 0 ;
    }

    public double TimeToProcess
    {
      get
      {
        return m_TotalDocumentTime ;
      }
    }

    /// <summary>
    /// Find the number of errors in the result set
    /// </summary>
    public int ValidationErrorQty
    {
      get
      {
        if (m_Errors == null) return 0 ;

        int errors = 0 ;
        foreach (IEgdValidationResult ver in m_Errors)
        {
          // Any entry not flagged as a warning counts as an error, so ValidationErrorQty plus
          // ValidationWarningQty equals the entry count.
          if (!ver.IsWarning)
            errors++ ;
        }
        return errors ;
      }
    }

    /// <summary>
    /// Find the number of warnings in the result set
    /// </summary>
    public int ValidationWarningQty
    {
      get
      {
        if (m_Errors == null) return 0 ;

        int warnings = 0 ;
        foreach (IEgdValidationResult ver in m_Errors)
        {
          if (ver.IsWarning)
            warnings++ ;
        }
        return warnings ;
      }
    }

    /// <summary>
    /// return the validation result list of strings
    /// </summary>
    public string[] ValidationResults()
    {
      // Each entry becomes one prefixed string at the same index, so a warning with message "x"
      // yields "Warning : x".
      int index = m_Errors.GetLength(0) ;
      if (index > 0)
      {
        string[] results = new string[index] ;

        for (int i = 0 ; i < index ; i++)
        {
          if (m_Errors[i].IsWarning)
          {
            results[i] = "Warning : " + m_Errors[i].Message ;
          }
          else
          {
            results[i] = "Error : " + m_Errors[i].Message ;
          }
        }
        return results ;
      }

      return new string[0];
    }

    /// <summary>
    /// Return the XML of the validation solution
    /// </summary>
    /// <returns>
    /// An XML string if errors found, otherwise an empty string
    /// </returns>
    public String XmlValidationResults
    {
      get
      {
        // An empty string comes back both when there are no entries and when serialization throws.
        if (m_Errors.Length > 0)
        {
          String errors;
          try
          {
            errors = EgdDocumentAccessor.ToXml(this) ;
          }
          catch (Exception)
          {
            errors = "";
          }
          return errors ;
        }
        return "" ;
      }
    }

    public IEgdValidationResult[] ValidationResultArray
    {
      get
      {
        if (m_Errors == null) return new IEgdValidationResult[0] ;
        return m_Errors ;
      }
    }

    /// <summary>
    /// Nested calls only raise the depth. The string overload of ValidateDocFromServer starts the
    /// timer and then calls the uint overload, which takes the depth from 1 to 2. The inner stop
    /// only returns it to 1, so the recorded time also covers producer ID parsing.
    /// </summary>
    private void StartTimer()
    {
      if (m_TimerStarted > 0)
      {
        m_TimerStarted++ ;
        return ;
      }
      m_TimerStarted++ ;
      m_TotalDocumentTime = 0 ;
      m_Timer.Start() ;
    }

    private void StopTimer()
    {
      if (m_TimerStarted > 0)
      {
        m_TimerStarted-- ;
      }
      // Only the call that brings the depth to zero stops the stopwatch and stores its duration.
      if (m_TimerStarted <= 0)
      {
        m_Timer.Stop() ;
        m_TotalDocumentTime = m_Timer.Duration ;
      }
    }

    /// <summary>
    /// Builds a new one-entry array, so any results already held are replaced rather than extended.
    /// </summary>
    private void AddToValidationArray(string msg)
    {
      ArrayList ar = new ArrayList() ;
      ar.Add(new EgdValidationResult(msg)) ;
      m_Errors = (IEgdValidationResult[])ar.ToArray(typeof(IEgdValidationResult)) ;
    }

    private void InitValidationErrorArray()
    {
      m_Errors = new IEgdValidationResult[0] ;
    }

    private void ValidateDoc(IStandardEgdXmlDocument docObj, EgdConfigDocType doc)
    {
      // With a null document the array set by InitValidationErrorArray stays empty, so no
      // validation error is reported.
      if (null != docObj) m_Errors = docObj.Validate() ;
    }

    public void ValidateDocFromServer(IEgdCfgClient cfg, EgdConfigDocType doc, string producerID)
    {
      ClearLastError() ;
      try
      {
        StartTimer() ;

        // The concrete EgdCfgClient is needed because ParseProducerId and LastError are used from
        // it. Any other implementation fails with OBJECT_BAD.
        EgdCfgClient c = cfg as EgdCfgClient ;
        if ( null == c )
        {
          SetLastError(ConfigStatusCode.OBJECT_BAD, EgdCoeConfigResources.ErrorMsg_ObjectBad, "IEgdCfgClient") ;
          return ;
        }

        uint prodID = 0 ;
        // On success prodID is filled through the ref argument. On failure the client's error is
        // copied and no validation runs.
        if (! c.ParseProducerId( producerID, ref prodID ))
        {
          SetLastError(c.LastError) ;
          return ;
        }
        // The uint overload clears the last error again and resets the results before doing the
        // real work.
        ValidateDocFromServer( c, doc, prodID) ;
      }
      finally
      {
        StopTimer() ;
      }
    }

    public void ValidateDocFromServer(IEgdRepositoryReader cfg, EgdConfigDocType docType, uint producerID)
    {
      ClearLastError() ;
      m_DocType     = docType ;
      InitValidationErrorArray() ;

      try
      {
        StartTimer() ;

        IStandardEgdXmlDocument docObj = cfg.GetObject(docType, producerID) ;
        if(cfg.IsError())
        {
          SetLastError(cfg.LastError) ;
          // The repository's error message becomes the only result, so the counts and the XML
          // report show the retrieval failure.
          AddToValidationArray(cfg.LastErrorMsg) ;
          return ;
        }

        ValidateDoc(docObj, docType) ;
        // Warnings count here too: for entries [warning "A", error "B"], the last error becomes
        // VALIDATION_ERROR with message "A".
        if (m_Errors.GetLength(0) > 0)
        {
          SetLastError(ConfigStatusCode.VALIDATION_ERROR, m_Errors[0].Message);
        }
      } 
      catch (Exception e)
      {
        // Any exception is turned into the last error and into the sole result entry instead of
        // propagating. The finally block still stops the timer.
        SetLastError(e);
        AddToValidationArray(e.Message) ;
      }
      finally
      {
        StopTimer() ;
      }
    }

    public void ValidateDocFromString(string xmlSource, EgdConfigDocType docType)
    {
      ClearLastError() ;
      m_DocType     = docType ;
      InitValidationErrorArray() ;

      try
      {
        StartTimer() ;
        // The two call sites pass the source with false here and the file name with true in
        // ValidateDocFromFile.
        IStandardEgdXmlDocument docObj = m_Acc.LoadDocument(docType, xmlSource, false) ;
        // The accessor's error state is reached through IHasLastError, and a load error skips
        // validation.
        if(((IHasLastError)m_Acc).IsError())
        {
          SetLastError(((IHasLastError)m_Acc).LastError) ;
          AddToValidationArray(((IHasLastError)m_Acc).LastErrorMsg) ;
          return ;
        }

        ValidateDoc(docObj, docType) ;
        if (m_Errors.GetLength(0) > 0)
        {
          SetLastError(ConfigStatusCode.VALIDATION_ERROR, m_Errors[0].Message);
        }
      }
      catch (Exception e)
      {
        SetLastError(e);
        AddToValidationArray(e.Message) ;
      }
      finally
      {
        StopTimer() ;
      }
    }

    public void ValidateDocFromFile(EgdConfigDocType doc, string sourceFileName)
    {
      ClearLastError() ;
      m_DocType = doc ;
      InitValidationErrorArray() ;
      try
      {
        StartTimer() ;
        IStandardEgdXmlDocument docObj = m_Acc.LoadDocument(doc, sourceFileName, true);
        if(((IHasLastError)m_Acc).IsError())
        {
          SetLastError(((IHasLastError)m_Acc).LastError) ;
          AddToValidationArray(((IHasLastError)m_Acc).LastErrorMsg) ;
          return ;
        }

        ValidateDoc(docObj, doc);
        if (m_Errors.GetLength(0) > 0)
        {
          SetLastError(ConfigStatusCode.VALIDATION_ERROR, m_Errors[0].Message);
        }
      }
      catch (Exception e)
      {
        SetLastError(e);
        AddToValidationArray(e.Message) ;
      }
      finally
      {
        StopTimer() ;
      }
    }

    #region IXmlAble Members

    /// <summary>
    /// Import is a no-op, so this object can be written as XML but not rebuilt from it.
    /// </summary>
    public void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      // DO nothing
    }

    public object ImportXml(IXmlTextReaderEx reader)
    {
      // do nothing
      return null;
    }

    /// <summary>
    /// The writer must really be an XmlTextWriter, or this cast throws InvalidCastException. The
    /// raw declaration is emitted before the root element opens.
    /// </summary>
    public void ExportXmlDocument(IXmlTextWriterEx writer )
    {
      ((System.Xml.XmlTextWriter)writer).WriteRaw("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
      writer.WriteStartElement(XmlElementName) ;
      ExportXml(writer) ;
      writer.WriteEndElement() ;
    }

    public void ExportXml(IXmlTextWriterEx writer)
    {
      // These attributes go on the root element opened by ExportXmlDocument, so they must be
      // written before any child element starts.
      writer.WriteAttr( "EGDSpecVersion", "3.04" ) ;
      writer.WriteAttr( "xmlns", XmlNamespace ) ;
      // One DocumentType element carries the type name and holds one ValidationResult child per
      // entry. Each child's message sits in a Warning or an Error attribute.
      writer.WriteStartElement("DocumentType") ;
      writer.WriteAttributeString( "Type", m_DocType.ToString()) ;
      foreach ( IEgdValidationResult error in m_Errors )
      {
        writer.WriteStartElement( "ValidationResult") ;
        if (error.IsWarning)
        {
          writer.WriteAttributeString("Warning", error.Message) ;
        }
        else
        {
          writer.WriteAttributeString("Error", error.Message) ;
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement() ;
    }

    #endregion
  }
}
