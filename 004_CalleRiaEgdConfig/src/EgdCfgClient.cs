#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using EgdCfgClientLibrary;

using QuataTro.Automation;
using QuataTro.Util;

#endregion

namespace CalleRia.EgdConfig
{
  /// <summary>
  /// Interface to configuration server.
  /// </summary>
  /// <remarks>
  /// All clients that handle a single device should instantiate this class and call the exposed methods instead
  /// of directly invoking proxy interfaces to the service.
  /// 
  /// This class allows the client to call PutFile and GetFile and in the case where the server is not available use a local set of
  /// repositories to store device configuration.  The class can synchronize between the two.
  /// 
  /// The class is not thread safe.
  /// </remarks>
  public class EgdCfgClient : HasLastConfigErrorBase, IEgdCfgClient, IEgdRepository, IEgdRepositoryReader, IHasLastError, IDisposable, IEgdCfgClientDotNet
  {
    private String m_RootDirectory;
    private bool m_Active;
    private bool m_UseServer;
    private EgdDocumentAccessor m_DocAcc;
    private EgdCfgRepository m_Repository;
    private EgdHttpClient m_Server;
    private bool m_Mirror;
    private string m_EGDSpecVersion = "3.04";
    private double m_TotalDocumentTime;
    private int m_TimerStarted = 0;
    private HighPerfTimer m_Timer = new HighPerfTimer();
    private IEgdCredentials m_Credentials;
    private bool m_ValidateDocumentHeadersBeforePut = true;

    private void Init()
    {
      this.ClearLastError();

      this.m_Repository = new EgdCfgRepository();
      this.m_Server = new EgdHttpClient();
      // The server is pinged before each connect so an unreachable server fails fast.
      this.m_Server.PingBeforeConnect = true;
      this.m_Credentials = new Credentials();
      this.m_Server.Credentials = this.m_Credentials;
      this.Active = false;
      this.m_Mirror = false;
      this.m_TotalDocumentTime = -1;
      this.m_TimerStarted = 0;
      // Header validation is done once here in CheckDocumentOnPut, so the server client and
      // repository are told not to repeat it.
      this.m_Server.ValidateDocumentHeadersBeforePut = false;
      this.m_Repository.ValidateDocumentHeadersBeforePut = false;
    }

    [Conditional("TRACE")]
    public void CoeTraceOut(String msg, bool showSettings)
    {
      // Calls to this method are only compiled in when TRACE is defined.
      if (!CoeTrace.TraceInfo) { return; }
      try
      {
        if (!showSettings)
        {
          CoeTrace.WriteLine(msg ?? "");
        }
        else
        {
          string sendit = string.Format("{0} UseServer={1} Server={2} Active={3} Mirror={4}",
              msg ?? "", UseServer ? "T" : "F", m_Server == null ? "null" : m_Server.ServerIpAddress,
              Active ? "T" : "F", m_Mirror ? "T" : "F");
          CoeTrace.WriteLine(sendit);
        }
      }
      catch
      {
      }
    }

    protected bool ParseLongStr(string txt, out uint result)
    {
      // A dot means dotted IP notation, not a number, so it is left to the IP address parse.
      if (txt.IndexOf('.') >= 0)
      {
        result = 0;
        return false;
      }

      // A "0x" or "0X" prefix selects hex; anything else is decimal. Overflow, a sign or stray
      // characters make Parse throw, which is reported as false with result 0.
      bool hex = false;
      if (txt.StartsWith("0x") || txt.StartsWith("0X"))
      {
        hex = true;
        txt = txt.Substring(2);
      }

      result = 0;
      try // Because type conversions, etc could fail and we don't want to do any corrective action ourselves here.
      {
        if (hex)
        {
          result = uint.Parse(txt, System.Globalization.NumberStyles.HexNumber);
        }
        else
        {
          result = uint.Parse(txt);
        }
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Nested calls share one timer: only the outermost StartTimer resets the total and starts
    /// timing, inner calls just bump the depth count.
    /// </summary>
    private void StartTimer()
    {
      if (this.m_TimerStarted > 0)
      {
        this.m_TimerStarted++;
        return;
      }

      this.m_TimerStarted++;
      this.m_TotalDocumentTime = 0;
      this.m_Timer.Start();
    }

    /// <summary>
    /// StopTimer updates the total time that all the commands to run took plus the time that the length of which the
    /// request was being processed.
    /// </summary>
    private void StopTimer()
    {
      if (this.m_TimerStarted > 0)
      {
        this.m_TimerStarted--;
      }

      if (this.m_TimerStarted <= 0)
      {
        this.m_Timer.Stop();
        this.m_TotalDocumentTime = this.m_Timer.Duration;
      }
    }

    #region IDisposable Members

    public void Dispose()
    {
      this.m_Server.Dispose();
    }

    #endregion

    public EgdCfgClient()
      : this(true)
    { 
    }

    public EgdCfgClient(bool useserver)
    {
      m_DocAcc = new EgdDocumentAccessor(true);

      // Load events must be kept after a load because the calling code reads them.
      m_DocAcc.AutoClearXmlEvents = false;   // We need event info for the GEP to work below.
      m_UseServer = useserver;
      Init();
    }

    public double      TimeToProcess             { get { return this.m_TotalDocumentTime; } }
    public String      EGDSpecVersion            { get { return m_EGDSpecVersion; } }
    public IEgdCredentials Credentials           { get { return this.m_Credentials; } }
    public IEgdHttpClient  Server                { get { return m_Server; } }

    /// <summary>Whether the configuration server is used instead of the local repository.</summary>
    public Boolean     UseServer                 
    { 
      get { return m_UseServer; }
      set 
      {
        ClearLastError();
        m_UseServer = value; 
      }
    }

    public String      LocalRootDirectory
    {
      get
      {
        return m_RootDirectory;
      }
      set
      {
        ClearLastError();
        m_RootDirectory = value;
        m_Repository.RepositoryDirRoot = value;
      }
    }

    public String RootFilesFolder
    {
      // The result is the "Files" folder under the local root.
      get { return Path.Combine(LocalRootDirectory, "/Files".Substring(1)); }
    }
    
    /// <summary>
    /// Setting Active switches the server client and the local repository together.
    /// </summary>
    public Boolean     Active
    { 
      get { return m_Active; }
      set 
      { 
        ClearLastError();
        m_Active = value; 
        m_Repository.Active = value; 
        m_Server.Active = value;
      }
    }
    
    public Boolean     MirrorServer              { get { return m_Mirror; } set { ClearLastError(); m_Mirror = value; } }
    
    public Int32       RequestChunkSize
    {
      get
      {
        if (m_Server == null) { return 0; }
        return m_Server.RequestChunkSize;
      }
      set
      {
        ClearLastError();
        if (m_Server != null)
        {
          m_Server.RequestChunkSize = value;
        }
      }
    }
    
    public Boolean     ValidateDocumentHeadersBeforePut
    {
      get { return m_ValidateDocumentHeadersBeforePut; }
      set
      {
        ClearLastError();
        m_ValidateDocumentHeadersBeforePut = value;
      }
    }

    public EgdDocumentAccessor DocAccessor       { get { return m_DocAcc; } }

    /// <summary>
    /// Accepts a string representation of a producerId and returns the uint representation
    /// parameters are passed by reference becuase the boolean is used to catch errors parsing non-numeric non ip addresses.
    /// </summary>
    /// <param name="txtProducerId"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public bool ParseProducerId(String txtProducerId, ref uint val)
    {
      this.ClearLastError();

      // An empty string yields producerId 0 and success; callers then reject 0 for document types
      // that need a producerId.
      if (txtProducerId.Length == 0)
      {
        val = 0;
        return true;
      }

      bool success = false;
      uint num = 0;
      // Numeric parsing runs first so a hex value such as 0xAABBCCDD is not read as an IP address.
      // A parsed value of 0 counts as a failure and falls through to the address parse.
      if (!ParseLongStr(txtProducerId, out num))       // Try the hex normal method first so that 0xAABBCCDD is not interpreted as an IPAddress.
      {
        num = 0;
      }

      success = (num != 0);
      if (!success)  // Not a number, try to convert it as an IP Address.
      {
        try
        {
          IPAddressEx ipaddr = SocketUtil.GetIpAddress(txtProducerId);    // Could fail.
          num = (uint)ipaddr.Address;
          success = (num != 0);
        }
        catch (Exception)
        {
          success = false;
        }
      }

      if (success)
      {
        val = num;
      }
      else
      {
        this.SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, txtProducerId);
      }

      return success;
    }

    /// <summary>
    /// Uses a throwaway client only to reuse the parser and its error message; the client is
    /// disposed before returning.
    /// </summary>
    public static bool ParseProducerId(String txtProducerId, ref uint val, out string errorMessage)
    {
      errorMessage = String.Empty;
      using (EgdCfgClient client = new EgdCfgClient())
      {
        bool result = client.ParseProducerId(txtProducerId, ref val);
        if (client.IsError())
        {
          errorMessage = client.LastErrorMsg;
        }

        return result;
      }
    }

    public static string ProducerIdDottedString(uint prodId)
    {
      uint L = prodId % 256;
      uint M = (prodId / 256) % 256;
      uint N = (prodId / 256 / 256) % 256;
      uint P = (prodId / 256 / 256 / 256) % 256;

      string producerIdAsDotString = L.ToString() + '.' + M.ToString() + '.' + N.ToString() + '.' + P.ToString();
      return producerIdAsDotString;

    }

    /// <summary>
    /// Rejects writes of the summary, loads the header when it is needed for validation or to find
    /// the producerId, and may replace a producerId of 0 with the one from the document header.
    /// </summary>
    protected virtual bool CheckDocumentOnPut(EgdConfigDocType docType, ref uint producerId, String xmlSource, bool sourceIsFile
      , IStandardEgdXmlDocument docObj)
    {
      ClearLastError();

      if (docType == EgdConfigDocType.ConfigurationSummary)
      {
        this.SetLastError(ConfigStatusCode.INVALID_RESOURCE, EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_WriteIsNotAllowed
          , "ConfigurationSummary");
        return false;
      }

      IStandardEgdXmlDocument doc = docObj;
      if (doc == null)
      {
        // With a supplied document object the header is never reloaded, so a producerId of 0 is
        // then taken from that object.
        if (m_ValidateDocumentHeadersBeforePut || producerId == 0)    // The header is needed to validate or to find the producerId.
        {
          doc = m_DocAcc.LoadHeader(docType, xmlSource, sourceIsFile);
          if (m_DocAcc.IsError())
          {
            this.SetLastError(m_DocAcc.LastError);
            return false;
          }
          
          if (doc.ProducerId == 0 && doc.MustHaveProducerId)
          {
            this.SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, producerId);
            return false;
          }
        }
      }

      // The symbol table may be stored under producerId 0; every other type needs a non-zero id,
      // taken from the header when the caller gave 0.
      if (producerId == 0 && docType != EgdConfigDocType.SymbolTable)   // Saving against a producerId of 0.
      {
        producerId = doc.ProducerId;
        if (producerId == 0)   // Not in the xml.
        {
          this.SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0);
          return false;
        }
      }

      if (this.ValidateDocumentHeadersBeforePut)    // Save CPU cycles typically, only validate if requested.
      {
        if (!m_DocAcc.ValidateDocumentHeaders(docType, producerId, doc))
        {
          this.SetLastError(m_DocAcc.LastError);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Checks the document object, writes it to a string and stores it the same way as PutString.
    /// </summary>
    /// <param name="docObj"></param>
    /// <param name="docType"></param>
    /// <param name="producerId"></param>
    /// <param name="overwrite"></param>
    public void PutObject(IStandardEgdXmlDocument docObj, EgdConfigDocType docType, uint producerId, bool overwrite)
    {
      this.ClearLastError();
      try
      {
        this.StartTimer();
        if (!this.CheckDocumentOnPut(docType, ref producerId, string.Empty, false, docObj))
        {
          return;
        }
        
        string xmlContent = this.m_DocAcc.WriteToString(docObj);
        if (m_DocAcc.IsError())
        {
          this.SetLastError(m_DocAcc.LastError);
          return;
        }

        PutValidatedString(docType, producerId, xmlContent, overwrite);
      }
      finally
      {
        this.StopTimer();
      }
    }

    public void PutFile(EgdConfigDocType docType, String producerId, String sourceFileName, bool overwrite)
    {
      this.ClearLastError();

      uint prodId = 0;
      if (this.ParseProducerId(producerId, ref prodId))
      {
        this.PutFile(docType, prodId, sourceFileName, overwrite);
      }
    }


    public void PutFile(EgdConfigDocType docType, uint producerId, String sourceFileName, bool overwrite)
    {
      this.ClearLastError();
      
      try
      {
        CoeTraceOut("PutFile(" + (docType).ToString() + "," + producerId + ")", true);

        this.StartTimer();
        if (!this.CheckDocumentOnPut(docType, ref producerId, sourceFileName, true, null))
        {
          return;
        }

        // Server first, then the local repository when not using the server or when mirroring; a
        // server failure skips the local write so the mirror never gets a document the server
        // refused.
        if (m_UseServer)
        {
          this.m_Server.PutFile(docType, producerId, sourceFileName, overwrite);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return;
          }
        }

        if (!m_UseServer ||
            m_Mirror)
        {
          if (!m_UseServer && !overwrite && this.DocumentExists(docType, producerId))
          {
            return;
          }

          this.m_Repository.PutFile(docType, producerId, sourceFileName);
          if (this.m_Repository.IsError())
          {
            this.SetLastError(m_Repository.LastError);
            return;
          }
        }
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in PutFile (with useServer=" + this.m_UseServer + ") :" + e);
      }
      finally
      {
        this.StopTimer();
        CoeTraceOut("PutFile(" + (docType).ToString() + "," + producerId + ") complete with status=" + LastError, false);
      }
    }

    public void PutString(EgdConfigDocType docType, String producerId, String xmlContent, bool overwrite)
    {
      this.ClearLastError();

      uint prodId = 0;
      if (this.ParseProducerId(producerId, ref prodId))
      {
        this.PutString(docType, prodId, xmlContent, overwrite);
      }
    }

    public void PutString(EgdConfigDocType docType, uint producerId, String xmlContent, bool overwrite)
    {
      this.ClearLastError();

      try
      {
        this.StartTimer();
        if (!this.CheckDocumentOnPut(docType, ref producerId, xmlContent, false, null))
        {
          return;
        }
          
        PutValidatedString(docType, producerId, xmlContent, overwrite);
      }
      finally
      {
        this.StopTimer();
      }
    }

    /// <summary>
    /// The local repository keeps an existing document unless overwrite is set: DOCUMENT_EXISTS.
    /// </summary>
    private bool DocumentExists(EgdConfigDocType docType, uint producerId)
    {
      if (!this.m_Repository.DocumentExists(docType, producerId))
      {
        return false;
      }

      this.SetLastError(ConfigStatusCode.DOCUMENT_EXISTS, EgdCoeConfigResources.ErrorMsg_DuplicateEntry, docType + " " + producerId);
      return true;
    }

    protected void PutValidatedString(EgdConfigDocType docType, uint producerId, String xmlContent, bool overwrite)
    {
      try
      {
        CoeTraceOut("PutValidatedString(" + (docType).ToString() + "," + producerId + ")", true);

        // Same order as PutFile: the local copy is written only after the server accepted the
        // document.
        if (m_UseServer)
        {
          this.m_Server.PutString(docType, producerId, xmlContent, overwrite);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return;
          }
        }

        if (!m_UseServer ||
            m_Mirror)
        {
          if (!m_UseServer && !overwrite && this.DocumentExists(docType, producerId))
          {
            return;
          }

          this.m_Repository.PutString(docType, producerId, xmlContent);
          if (this.m_Repository.IsError())
          {
            this.SetLastError(m_Repository.LastError);
            return;
          }
        }
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in PutValidatedString (with useServer=" + this.m_UseServer + ") :" + e);
      }
      finally
      {
        CoeTraceOut("PutValidatedString(" + (docType).ToString() + "," + producerId + ") complete with status=" + LastError, false);
      }
    }

    /// <summary>
    /// Returns the my configurationsummary contents.
    /// </summary>
    /// <returns>The contents of the responder's configurationsummary.</returns>
    /// <remarks>The contents returned are different from what the documentaccessor trys to report.
    /// But can be read by the responder's egdrequestreader object/egdxmlresponder object.</remarks>
    public String RetrieveResponderVersion()
    {
      this.ClearLastError();
      try
      {
        IEgdRepositoryProperties propsRaw = this.GetRepositoryProperties();
        if (IsError())
        {
          return null;
        }

        ConfigStatus cs = propsRaw == null ? null : RepositoryProperties.GetAsConfigStatusMsg(propsRaw);
        if (cs == null)
        {
          if (!IsError())
          {
            this.SetLastError(ConfigStatusCode.OBJECT_BAD, EgdCoeConfigResources.ErrorMsg_ObjectBad, "EGDStatus");
          }

          return null;
        }

        cs.ExportXmlInOldFormat = false;
        string sendIt = cs.ToXml();
        return sendIt;
      }
      catch (Exception e)
      {
        if (!IsError())
        {
          this.SetLastError(e);
        }

        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in RetrieveResponderVersion (with useServer=" + this.m_UseServer + ") :" + e);
      }

      return null;
    }

    public IEgdRepositoryProperties GetRepositoryProperties()
    {
      CoeTraceOut("GetRepositoryProperties starting", true);
      IEgdRepositoryProperties returnVal = null;
      this.ClearLastError();
    try
    {
      if (m_UseServer)
      {
        returnVal = this.m_Server.GetRepositoryProperties();
        if (this.m_Server.IsError())
        {
          this.SetLastError(m_Server.LastError);
          return null;
        }

        // When mirroring, the local system name is made to follow the server's, since it depends
        // on the machine the server runs on.
        if (this.m_Mirror && returnVal != null)
        {
          RepositoryProperties localProps = this.m_Repository.GetRepositoryProperties() as RepositoryProperties;
          if (localProps != null)
          {
            localProps.SystemName = returnVal.SystemName;    // System name is dynamic, based on the OS the proxy is running on.
          }
        }

        return returnVal;
      }

      returnVal = this.m_Repository.GetRepositoryProperties();
      if (this.m_Repository.IsError())
      {
        this.SetLastError(m_Repository.LastError);
        return null;
      }
    }
    finally
    {
      CoeTraceOut("GetRepositoryProperties complete Version=" + returnVal + " status=" + LastError, false);
    }

      return returnVal;
    }

    public void GetFile(EgdConfigDocType docType, String producerId, String destFileName)
    {
      this.ClearLastError();

      uint prodId = 0;
      if (this.ParseProducerId(producerId, ref prodId))
      {
        this.GetFile(docType, prodId, destFileName);
      }
    }

    public void GetFile(EgdConfigDocType docType, uint producerId, String destFileName)
    {
      this.ClearLastError();

      try
      {
        CoeTraceOut("GetFile(" + (docType).ToString() + "," + producerId + ") starting", true);

        this.StartTimer();
        // Only the configuration summary may be fetched with producerId 0.
        if (producerId == 0 && docType != EgdConfigDocType.ConfigurationSummary)
        {
          this.SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0);
          return;
        }

        if (m_UseServer)
        {
          this.m_Server.GetFile(docType, producerId, destFileName);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return;
          }

          if (m_Mirror)
          {
            // The file just fetched from the server is copied into the local repository as the
            // mirror.
            this.m_Repository.PutFile(docType, producerId, destFileName);
            if (this.m_Repository.IsError())
            {
              this.SetLastError(m_Repository.LastError);
              return;
            }
          }
        }
        else
        {
          this.m_Repository.GetFile(docType, producerId, destFileName);
          if (this.m_Repository.IsError())
          {
            this.SetLastError(m_Repository.LastError);
            return;
          }
        }
      }
      catch (ConfigStatusException ecs)
      {
        this.SetLastError(ecs);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "ConfigStatusException in GetFile (with useServer="
          + this.m_UseServer + ") :" + ecs);
        return;
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in GetFile (with useServer=" + this.m_UseServer + ") :" + e);
        return;
      }
      finally
      {
        this.StopTimer();
        CoeTraceOut("GetFile(" + (docType).ToString() + "," + producerId + ") complete with status=" + LastError, false);
      }
    }

    public IStandardEgdXmlDocument GetBinaryFile(string relativeFileName, bool returnObjectIfKnownXmlSerializeType, out DateTime serverModTime, bool logInvalidResource)
    {
      ClearLastError();

      serverModTime = DateTime.MinValue;  // Need to set this else the compiler complains.

      // Without mirroring there is nowhere to cache the file, so a call that also wants no object
      // does nothing and returns null.
      if (!m_Mirror && !returnObjectIfKnownXmlSerializeType)
      {
        this.CoeTraceOut("The client is not set to mirror files to cache and a returned object was not requested.  GetArbritrayFile is returning without taking any action.", false);
        return null;
      }

      string relPath = relativeFileName.Replace('\\', '/');    // Need forward slashes for the http.

      IStandardEgdXmlDocument doc = null;

      try
      {
        this.CoeTraceOut("GetFile(" + relativeFileName + ") starting", true);

        string rootFilesFolder = this.RootFilesFolder;
        string filePathAndName = Path.Combine(rootFilesFolder, relativeFileName);

        FileInfo fi = new FileInfo(filePathAndName);
        String clientCachedLocalDocModTime = null;   // This needs to be in GMT (for the server) if a time is to be passed to the server.
        // The local file time is sent in RFC 1123 form so the server can answer that the cached
        // copy is current; a future time is clamped to now.
        if (fi.Exists)
        {
          if (fi.LastWriteTimeUtc.Ticks > DateTime.UtcNow.Ticks)
          {   // A local file time ahead of the current time is replaced by the current time.
            clientCachedLocalDocModTime = DateTime.UtcNow.ToString("R");
          }
          else
          {
            clientCachedLocalDocModTime = fi.LastWriteTimeUtc.ToString("R");
          }

          // Server always returns the date in GMT.  Local file times are also in GMT because they are written with this utility.
        }

        if (this.m_UseServer)
        {
          string mirrorToFilename;
          if (m_Mirror)
          {
            mirrorToFilename = filePathAndName;  // We want to cache the file to here.
          }
          else
          {
            mirrorToFilename = null;
          }

          byte[] returnArray;
          this.m_Server.GetBinaryFile(mirrorToFilename, relPath, clientCachedLocalDocModTime, out returnArray, out serverModTime, logInvalidResource);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            // NotModified means the cached local file is current, so it is read and returned
            // instead of the server bytes; LastError still holds that code.
            if (m_Server.LastErrorCode == ConfigStatusCode.NotModified)
            {
              if (returnObjectIfKnownXmlSerializeType)
              {
                IStandardEgdXmlDocument sendLocal = (IStandardEgdXmlDocument)QuataTro.Util.XmlDocReader.ReadFile(filePathAndName);
                return sendLocal;
              }
            }

            return null;
          }

          if (!returnObjectIfKnownXmlSerializeType)
          {
            return null;
          }

          return QuataTro.Util.XmlDocReader.ReadByteArray(returnArray) as IStandardEgdXmlDocument;
        }
        else
        {
          if (!returnObjectIfKnownXmlSerializeType)
          {
            return null;
          }

          try
          {
            return QuataTro.Util.XmlDocReader.ReadFile(filePathAndName) as IStandardEgdXmlDocument;
          }
          catch (Exception e)
          {
            this.SetLastError(e);
            CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "ConfigStatusException in GetFile (with useServer=" + this.m_UseServer + ") :" + e);
            doc = null;
          }
        }
      }
      catch (ConfigStatusException ecs)
      {
        this.SetLastError(ecs);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "ConfigStatusException in GetFile (with useServer=" + this.m_UseServer + ") :" + ecs);
        doc = null;
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in GetFile (with useServer=" + this.m_UseServer + ") :" + e);
        doc = null;
      }

      return doc;
    }

    public void PutBinaryFile(String relativeFileName, String pathToEgdStandardXmlDoc)
    {
      ClearLastError();
      try
      {
        CoeTraceOut("PutBinaryFile(" + pathToEgdStandardXmlDoc + " to file path + " + relativeFileName + ")", true);

        string relPath = relativeFileName.Replace('\\', '/');    // Need forward slashes for the http.

        if (m_UseServer)
        {
          this.m_Server.PutBinaryFile(pathToEgdStandardXmlDoc, relPath);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return;
          }
        }
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in PutBinaryFile (with useServer=" + this.m_UseServer + ") :" + e);
        return;
      }
      finally
      {
        CoeTraceOut("PutBinaryFile " + relativeFileName + " complete with status=" + LastError, false);
      }
    }

    public void PutBinaryFile(String relativeFileName, IStandardEgdXmlDocument doc)
    {
      ClearLastError();
      try
      {
        CoeTraceOut("PutBinaryFile(" + relativeFileName + ")", true);

        string rootFilesFolder = this.RootFilesFolder;
        string filePathAndName = Path.Combine(rootFilesFolder, relativeFileName);

        if (doc != null)
        {
          Directory.CreateDirectory(Path.GetDirectoryName(filePathAndName));
          XmlDocWriter.WriteToFile(doc, filePathAndName, XmlOptions.None);
        }

        string relPath = relativeFileName.Replace('\\', '/');    // Need forward slashes for the http.

        if (m_UseServer)
        {
          this.m_Server.PutBinaryFile(filePathAndName, relPath);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return;
          }
        }
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in PutBinaryFile (with useServer=" + this.m_UseServer + ") :" + e);
        return;
      }
      finally
      {
        CoeTraceOut("PutBinaryFile " + relativeFileName + " complete with status=" + LastError, false);
      }
    }

    public void         DeleteBinaryFile(string relativeFileName, string pathToEgdStandardXmlDoc)
    {
      ClearLastError();
      try
      {
        CoeTraceOut("DeleteBinaryFile(" + pathToEgdStandardXmlDoc + " to file path + " + relativeFileName + ")", true);

        string relPath = relativeFileName.Replace('\\', '/');    // Need forward slashes for the http.

        if (m_UseServer)
        {
          this.m_Server.DeleteBinaryFile(pathToEgdStandardXmlDoc, relPath);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return;
          }
        }
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in DeleteBinaryFile (with useServer=" + this.m_UseServer + ") :" + e);
        return;
      }
      finally
      {
        CoeTraceOut("DeleteBinaryFile " + relativeFileName + " complete with status=" + LastError, false);
      }
    }

    public String GetString(EgdConfigDocType docType, String producerId)
    {
      uint prodId = 0;
      this.ClearLastError();

      if (this.ParseProducerId(producerId, ref prodId))
      {
        return GetString(docType, prodId);
      }

      return null;
    }

    public String GetString(EgdConfigDocType docType, uint producerId)
    {
      return GetString(docType, producerId, null);
    }

    public string GetString(EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime, bool incremental)
    {
      this.ClearLastError();

      string xmlContent = null;

      try
      {
        this.CoeTraceOut("GetString(" + (docType).ToString() + "," + producerId + ") starting", true);

        this.StartTimer();
        // The summary and the symbol table may be read with producerId 0; all other types need a
        // non-zero id.
        if (producerId == 0 && docType != EgdConfigDocType.ConfigurationSummary && docType != EgdConfigDocType.SymbolTable)
        {
          this.SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0);
          return null;
        }

        if (m_UseServer)
        {
          if (clientsConfigTime == null)
          {
            xmlContent = this.m_Server.GetString(docType, producerId);
          }
          else
          {
            xmlContent = this.m_Server.GetString(docType, producerId, clientsConfigTime, incremental);
          }

          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return null;
          }

          // The summary is not mirrored because it is never written to the repository.
          if (m_Mirror && docType != EgdConfigDocType.ConfigurationSummary)
          {
            this.m_Repository.PutString(docType, producerId, xmlContent, incremental, clientsConfigTime);
            if (this.m_Repository.IsError())
            {
              this.SetLastError(m_Repository.LastError);
              // A mirror write failure discards the server content so the caller sees the error
              // rather than a half-completed fetch.
              xmlContent = null;
            }
          }
        }
        else
        {
          // The cast throws if the time spec is not an EgdTimeSpec; that lands in the general
          // catch and returns null.
          xmlContent = this.m_Repository.GetString(docType, producerId, (EgdTimeSpec)clientsConfigTime);
          if (this.m_Repository.IsError())
          {
            this.SetLastError(m_Repository.LastError);
            return null;
          }

          return xmlContent;
        }
      }
      catch (ConfigStatusException ecs)
      {
        this.SetLastError(ecs);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "ConfigStatusException in GetString (with useServer=" + this.m_UseServer + ") :" + ecs);
        return null;
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in GetString (with useServer=" + this.m_UseServer + ") :" + e);
        return null;
      }
      finally
      {
        this.StopTimer();
        CoeTraceOut("GetString(" + (docType).ToString() + "," + producerId + ") complete with status=" + LastError, false);
      }

      return xmlContent;
    }

    public String GetString(EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime)
    {
      return this.GetString(docType, producerId, clientsConfigTime, false);
    }

    public bool DeleteDocument(EgdConfigDocType docType, uint producerId)
    { 
      this.ClearLastError();
      return this.DeleteFile(docType, producerId);
    }

    public bool DeleteFile(EgdConfigDocType docType, string producerId)
    {
      uint prodId = 0;
      this.ClearLastError();

      if (this.ParseProducerId(producerId, ref prodId))
      {
        return DeleteFile(docType, prodId);
      }

      return false;
    }

    public bool DeleteFile(EgdConfigDocType docType, uint producerId)
    {
      this.ClearLastError();

      // The summary cannot be deleted, and only the symbol table may use producerId 0.
      if (docType == EgdConfigDocType.ConfigurationSummary)
      {
        this.SetLastError(ConfigStatusCode.OBJECT_BAD, EgdCoeConfigResources.ErrorMsgDocumentTypeDeletionNotSupported);
        return false;
      }

      if (producerId == 0 && docType != EgdConfigDocType.SymbolTable)
      {
        this.SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0);
        return false;
      }
      
      try
      {
        this.StartTimer();
        if (this.m_UseServer)
        {
          this.m_Server.DeleteFile(docType, producerId);
          if (this.m_Server.IsError())
          {
            this.SetLastError(m_Server.LastError);
            return false;
          }
        }

        // The local repository is changed when it is the store in use or the server is mirrored.
        if (!this.m_UseServer || (this.m_UseServer && this.m_Mirror))
        {
          this.m_Repository.DeleteFile(docType, producerId);
          if (this.m_Repository.IsError())
          {
            this.SetLastError(m_Repository.LastError);
            return false;
          }
        }
      }
      catch (ConfigStatusException ecs)
      {
        this.SetLastError(ecs.ConfigStatus);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "ConfigStatusException in DeleteFile (with useServer=" + this.m_UseServer + ") :" + ecs);
        return false;
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in DeleteFile (with useServer=" + this.m_UseServer + ") :" + e);
        return false;
      }
      finally
      {
        this.StopTimer();
      }

      return true;
    }

    public bool DeleteDevice(String producerId)
    {
      uint prodId = 0;
      bool success = false;

      this.ClearLastError();
      try
      {
        StartTimer();
        if (this.ParseProducerId(producerId, ref prodId))
        {
          success = this.DeleteDevice(prodId);
        }
      }
      finally
      {
        StopTimer();
      }

      return success;
    }

    /// <summary>
    /// Without the server this does nothing and reports success.
    /// </summary>
    public bool DeleteServerDevice(uint producerId)
    {
      this.ClearLastError();
      try
      {
        StartTimer();
        // The server result is checked only when the server is in use.
        if (this.m_UseServer && !this.m_Server.DeleteDevice(producerId))
        {
          this.SetLastError(m_Server.LastError);
          return false;
        }
      }
      finally
      {
        StopTimer();
      }

      return true;
    }

    public bool DeleteMirrorDevice(uint producerId)
    {
      this.ClearLastError();
      try
      {
        StartTimer();

        if (!this.m_UseServer || (this.m_UseServer && this.m_Mirror))
        {
          if (!this.m_Repository.DeleteDevice(producerId))
          {
            this.SetLastError(m_Repository.LastError);
            return false;
          }
        }
      }
      finally
      {
        StopTimer();
      }

      return true;
    }

    public bool DeleteDevice(uint producerId)
    {
      this.ClearLastError();
      try
      {
        StartTimer();
        if (this.m_UseServer)
        {
          if (!this.m_Server.DeleteDevice(producerId))
          {
            this.SetLastError(m_Server.LastError);
            return false;
          }
        }

        if (!this.m_UseServer || (this.m_UseServer && this.m_Mirror))
        {
          if (!this.m_Repository.DeleteDevice(producerId))
          {
            this.SetLastError(m_Repository.LastError);
            return false;
          }
        }
      }
      finally
      {
        StopTimer();
      }

      return true;
    }

    public bool DeleteAllDevices()
    {
      this.ClearLastError();
      try
      {
        StartTimer();
        if (this.m_UseServer)
        {
          // Both stores are attempted even if the server fails; a later call to SetLastError
          // replaces an earlier error, so only the last one is reported.
          this.m_Server.DeleteAllDevices();
          this.SetLastError(m_Server.LastError);
        }

        if (!this.m_UseServer || (this.m_UseServer && this.m_Mirror))
        {
          this.m_Repository.DeleteAllDevices();
          this.SetLastError(m_Repository.LastError);
        }
      }
      finally
      {
        StopTimer();
      }

      return !this.IsError();
    }

    /// <summary>
    /// Writes the config files to the specified destination.
    /// This is not a C++ package interface.  It's a helper routine for download utilities.
    /// </summary>
    /// <param name="destFileName">File to write out with results of server backup.</param>
    /// <returns>true if processing was successful though the return file may be empty... just check LastError.</returns>
    /// <remarks></remarks>
    public bool BackupDocuments(String destFileName)
    {
      return this.BackupDocuments(destFileName, null, null);
    }

    /// <summary>
    /// Writes the config files to the specified destination for the specified documenttypes the specified producerids.
    /// This is not a C++ package interface.  It's a helper routine for download utilities.
    /// </summary>
    /// <param name="destFileName">File to write out with results of server backup.</param>
    /// <param name="producerIds">Which documents to backup, in {0-255}.{0-255}.{0-255}.{0-255} notation.</param>
    /// <param name="docTypes">Which documenttypes to return.</param>
    /// <returns>true if processing was successful though the return file may be empty... just check LastError.</returns>
    /// <remarks></remarks>
    public bool BackupDocuments(String destFileName, uint[] producerIds, EgdConfigDocType[] docTypes)
    {
      this.ClearLastError();
      try
      {
        StartTimer();
        // Only one store is backed up: the server when in use, otherwise the local repository.
        // Mirroring does not add a local backup.
        if (this.m_UseServer)
        {
          this.m_Server.BackupDocuments(destFileName, producerIds, docTypes);
          this.SetLastError(m_Server.LastError);
        }

        if (!this.m_UseServer)
        {
          this.m_Repository.BackupDocuments(destFileName, producerIds, docTypes);
          this.SetLastError(m_Repository.LastError);
        }
      }
      finally
      {
        StopTimer();
      }

      return !this.IsError();
    }

    public String GetSummary()
    {
      this.ClearLastError();
      try
      {
        StartTimer();
        return this.GetString(EgdConfigDocType.ConfigurationSummary, 0);
      }
      finally
      {
        StopTimer();
      }
    }

    /// <summary>
    /// This method force gets from the server and re-writes to the local with the report attribute set to the true update time.
    /// Synchronizing to the server forces all information to match what's on the server.
    /// This method does not delete local repository information, it only updates the documents that are on the server.
    /// </summary>
    /// <param name="docType">The document type to update.</param>
    /// <param name="producerId">the producerId of the network device that should be updated from the server.</param>
    /// <returns>true on success, else false.</returns>
    public bool SyncServerToLocal(EgdConfigDocType docType, string producerId)
    {
      // The store switch is done through UseServer so the GetString and PutString overloads hit
      // the right store; finally restores the caller's setting on every path, keeping LastError.
      this.ClearLastError();

      bool origServer = this.UseServer;

      try
      {
        StartTimer();
        this.UseServer = true;
        string serverDoc = this.GetString(docType, producerId);
        if (this.IsError())
        {
          this.m_UseServer = origServer;
          return false;
        }

        this.UseServer = false;
        // A null document is written as an empty string with overwrite set.
        this.PutString(docType, producerId, (serverDoc != null ? serverDoc : string.Empty), true);
        if (this.IsError())
        {
          this.m_UseServer = origServer;
          return false;
        }
      }
      finally
      {
        this.m_UseServer = origServer;
        StopTimer();
      }

      return true;
    }


    /// <summary>
    /// This method gets the document from the local repository and re-writes it to the server.
    /// </summary>
    /// <param name="docType">The document type to update.</param>
    /// <param name="producerId">the producerId of the network device that should be updated on the server.</param>
    /// <returns>true on success, else false.</returns>
    public bool SyncLocalToServer(EgdConfigDocType docType, string producerId)
    {
      bool origServer = this.UseServer;
      this.ClearLastError();

      try
      {
        this.StartTimer();
        this.UseServer = false;
        string localDoc = this.GetString(docType, producerId);
        if (this.IsError())
        {
          this.m_UseServer = origServer;
          return false;
        }

        this.UseServer = true;
        // A null local document is sent as an empty string with overwrite set.
        this.PutString(docType, producerId, (localDoc != null ? localDoc : string.Empty), true);
        if (this.IsError())
        {
          this.m_UseServer = origServer;
          return false;
        }
      }
      finally
      {
        this.m_UseServer = origServer;
        this.StopTimer();
      }

      return true;
    }

    public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId)
    {
      return GetObject(docType, producerId, null);
    }

    public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime)
    {
      return GetObject(docType, producerId, clientsConfigTime, false);
    }


    public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime, bool incremental)
    {
      this.ClearLastError();

      IStandardEgdXmlDocument doc = null;

      HighPerfTimer documentRetrievalTimer = new HighPerfTimer();
      HighPerfTimer docLoadTimer = new HighPerfTimer();
      try
      {
        this.StartTimer();
        documentRetrievalTimer.Start();
        string docstring = this.GetString(docType, producerId, clientsConfigTime, incremental);
        documentRetrievalTimer.Stop();

        if (!this.IsError() && docstring != null)
        {
          docLoadTimer.Start();
          // An incremental fetch is first parsed as a symbol table delta; if that fails with
          // VALUE_BAD the same text is parsed again as the full document type, since the server
          // may answer with a full document.
          if (incremental)
          {
            doc = this.m_DocAcc.LoadDocument(new EgdSymbolTableDelta(), docstring, false);
            if (this.m_DocAcc.LastErrorCode == ConfigStatusCode.VALUE_BAD)
            {
              doc = this.m_DocAcc.LoadDocument(docType, docstring, false);
            }
          }
          else
          {
            doc = this.m_DocAcc.LoadDocument(docType, docstring, false);
          }

          if (m_DocAcc.IsError())
          {
            this.SetLastError(m_DocAcc.LastError);
          }

          docLoadTimer.Stop();
          // Overwrites the outer total with only the fetch time, but the StopTimer in finally runs
          // afterwards and, at depth zero, replaces it with the full elapsed time.
          this.m_TotalDocumentTime = documentRetrievalTimer.Duration;        // Readers often like to know how fast this was at delivering a document.
        }
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Exception in GetObject (with useServer=" + this.m_UseServer + ") :" + e);
        doc = null;
      }
      finally
      {
        this.StopTimer();
      }

      if (CoeTrace.TraceInfo)
      {
        string sendit = string.Format("CfgClient GetObject {0}/{1}: TotalTime={4}, GetTime={2} XmlParseTime={3}",
          producerId, docType, documentRetrievalTimer.Duration, docLoadTimer.Duration, documentRetrievalTimer.Duration + docLoadTimer.Duration);
        CoeTrace.WriteLine(sendit);
      }

      return doc;
    }

    /// <summary>
    /// Copmares two repostitories' configuration suummaries.  Nodes in the sourc repository that are in this and conform to the mask specified in this will be compared.
    /// </summary>
    /// <param name="nodeDiffs">If true is returned, this array will contain the nodes that are different.
    /// If the serverRepositoryReader.LastError contains value that means that the server could not be contacted and the comparison could not be completed.</param>
    /// <param name="serverRepositoryReader">The reader of the server repository whose configuration summary is compared with this one.</param>
    /// <returns>The description of the nodes that differ between the two repository summaries.</returns>
    public bool CompareRepositories(out EgdNodeDiff[] nodeDiffs, IEgdCfgClientDotNet serverRepositoryReader)
    {
      return CompareRepositories(this, out nodeDiffs, serverRepositoryReader);
    }

    /// <summary>
    /// Compares the summary of thisReader with that of serverRepositoryReader; the repositories
    /// answer CompareRepositories through this too.
    /// </summary>
    internal static bool CompareRepositories(IEgdRepositoryReader thisReader, out EgdNodeDiff[] nodeDiffs, IEgdCfgClientDotNet serverRepositoryReader)
    {
      // A null result or an error on the other reader ends the comparison with false and a null
      // array; this instance's LastError is not set in that case.
      IEgdRepositoryProperties serverConfigurationDescription = serverRepositoryReader.GetRepositoryProperties();
      if (serverConfigurationDescription == null || serverRepositoryReader.IsError())
      {
        nodeDiffs = null;
        return false;
      }

      IEgdConfigurationSummary thisCfg = thisReader.GetObject(EgdConfigDocType.ConfigurationSummary, 0) as IEgdConfigurationSummary;
      IEgdConfigurationSummary serverCfg = serverRepositoryReader.GetObject(EgdConfigDocType.ConfigurationSummary, 0) as IEgdConfigurationSummary;
      // The first node summary of the other side's summary is treated as that repository's own
      // node and dropped before comparing; an empty list leaves nothing to drop.
      IEgdNodeSummary serverSelfCfg = serverCfg == null ? null : serverCfg.NodeSummaries.Count == 0 ? null : serverCfg.NodeSummaries[0u];
      if (serverSelfCfg != null)
      {
        serverCfg.NodeSummaries.Remove(serverSelfCfg);                  // We don't compare against ourselves.
      }

      List<EgdNodeDiff> returnVal = new List<EgdNodeDiff>();
      // Keys are "Name.ProducerId" compared case-insensitively, so "Pump.5" and "PUMP.5" count as
      // one node and are reported once.
      IDictionary<string, string> masterNodeAndPidConglomerate = new Dictionary<string, string>(StringComparer.Create(CultureInfo.InvariantCulture, true));    // My Knowledge of nodes and producerIds in one hash table.

      if (serverCfg != null)
      {
        foreach (IEgdNodeSummary serverNode in serverCfg.NodeSummaries.ToArray())
        {
          // Nodes are matched by producerId first; a name mismatch then falls back to a name
          // lookup, which is accepted only when it carries the same producerId.
          IEgdNodeSummary thisNode = thisCfg == null ? null : thisCfg.NodeSummaries[serverNode.ProducerId];

          if (thisNode != null && String.Compare(thisNode.Name, serverNode.Name, true) != 0)
          {
            IEgdNodeSummary matchOnName = thisCfg.NodeSummaries[serverNode.Name];
            if (matchOnName != null && (matchOnName.ProducerId == serverNode.ProducerId))
            {
              thisNode = matchOnName;
            }
          }

          // With no producerId match, the node is matched by name alone, so a renamed or
          // re-addressed node can still pair up.
          if (thisNode == null && thisCfg != null)
          {
            thisNode = thisCfg.NodeSummaries[serverNode.Name];
          }

          returnVal.Add(new EgdNodeDiff(serverNode, thisNode));
          string nodeAndPid = serverNode.Name + '.' + serverNode.ProducerId.ToString();
          if (!masterNodeAndPidConglomerate.ContainsKey(nodeAndPid))
          {
            masterNodeAndPidConglomerate.Add(nodeAndPid, serverNode.Name);
          }
        }
      }

      // Local nodes not already reported against the other side are added with no counterpart, so
      // the result covers the union of both summaries.
      if (thisCfg != null)
      {
        foreach (IEgdNodeSummary thisNode in thisCfg.NodeSummaries.ToArray())
        {
          string nodeAndPid = thisNode.Name + '.' + thisNode.ProducerId.ToString();
          if (!masterNodeAndPidConglomerate.ContainsKey(nodeAndPid))   // Don't want to duplicate any nodes or pids.
          {
            returnVal.Add(new EgdNodeDiff(null, thisNode));
            masterNodeAndPidConglomerate.Add(nodeAndPid, thisNode.Name);
          }
        }
      }

      nodeDiffs = new EgdNodeDiff[returnVal.Count];
      returnVal.CopyTo(nodeDiffs);

      return true;
    }

    public void DeleteBinaryFile(string relativeFilePath)
    {
      ClearLastError();
      // Only the cached copy under the Files folder is removed; the server copy is not touched
      // here.
      if (!m_UseServer || m_Mirror)
      {
        string cachedFile = Path.Combine(this.RootFilesFolder, relativeFilePath);

        m_Repository.DeleteBinaryFile(cachedFile);
        if (this.m_Repository.IsError())
        {
          this.SetLastError(m_Repository.LastError);
          return;
        }
      }
    }
  }
}
