using System;
using System.Net;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Reflection;
using EgdCfgClientLibrary;
using System.Xml;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security;
using System.Threading;
using System.Runtime.CompilerServices;
using QuataTro.Util;
using QuataTro.Automation;

using ICSharpCode.SharpZipLib.Zip;


namespace CalleRia.EgdConfig
{
   /// <summary>
   /// This class represents a configuration client as an
   /// HttpClient.  Configuration operations are performed
   /// on a configuration server in a peer to peer mode. 
   /// This class inherits from HasLastConfigErrorBase and implements
   /// IEgdHttpClient.
   /// </summary>
   public class EgdHttpClient : HasLastConfigErrorBase, IEgdHttpClient
   {
      #region Registry Keys
      private const string RegistryAppName = @"GE Industrial Systems\EgdCoeCfgLib";
      private const string RegistrySubkeyName = "HttpClient";
      #endregion

      #region static data
      
      static private System.Net.IWebProxy DefaultWebProxy;
      public static string ClientVersionHeaderValue;
      public readonly string ClientVersionHeaderName = "EGDCoEConfigClientVersion";


      /// <summary>
      /// static CTOR
      /// </summary>
      static EgdHttpClient()
      {
          ClientVersionHeaderValue = "3|*EgdSpecVersion=3.04";
          try
          {
              Assembly thisAssy = Assembly.GetExecutingAssembly();
              AssemblyName asName = thisAssy.GetName();
              string version = string.Concat( asName.Version );

              ClientVersionHeaderValue += "|*AsbVer=" + version;

              string Loc = thisAssy.Location;
              try
              {
                  FileInfo fi = new FileInfo(Loc);
                  ClientVersionHeaderValue += "|*AsbFDate=" + fi.LastWriteTime.ToString("ddMMyy");
              }
              catch
              {
              }

              string cmdLine = Environment.GetCommandLineArgs()[0];
              ClientVersionHeaderValue += "|*App=" + Path.GetFileName(cmdLine);
              FileVersionInfo ver = FileVersionInfo.GetVersionInfo(cmdLine);
              if (ver != null)
              {
                  ClientVersionHeaderValue += "|*AppVer=" + ver.FileVersion;
              }
          }
          catch (Exception ex)
          {
              CoeTrace.WriteLineIf(CoeTrace.TraceError,
                  "Exception setting EGDCoEConfigClientVersion header: " + ex);
          }
      }

      #endregion

      #region data
      private bool m_Active;
      private EgdHttpServerSettings m_ServerSettings;

      private byte[] m_ResponseBodyBytes;
      private string m_ResponseHeaderLastModTime;
      private string m_ResponseBodyString;
      private IEgdCredentials m_Credentials;
      private EgdDocumentAccessor m_DocAcc;

      protected RepositoryProperties m_RepositoryProperties;

      private string m_UserAgent;

      private bool m_AllowAutoRedirect;
      private int m_RequestChunkSize;
      private bool m_ValidateDocumentHeadersBeforePut = true;
      private bool m_TreatNonAuthoritativeAsError = true;
      private bool m_ReThrowRegistryExceptions;
      protected bool m_PingBeforeConnect;
      private bool m_UseExtensionForNotModifiedConfigTime;
      protected  QuataTro.Util.IPAddressEx m_ServerAddressEx;

      private QuataTro.Util.OSMSupport m_OsmSupport;

      #endregion

      #region ctor, dispose
      /// <summary>
      /// Default ctor
      /// </summary>
      public EgdHttpClient()
      {
         m_ServerSettings = new EgdHttpServerSettings();
         m_ResponseBodyBytes = null;
         m_ResponseBodyString = null;
         ClearLastError();
         m_Active = true;
         m_DocAcc = new EgdDocumentAccessor( true );

         m_UserAgent = "EgdCoeClient";
         m_AllowAutoRedirect = true;
         m_UseExtensionForNotModifiedConfigTime = EgdClassFactoryGlobals.UseExtensionForNotModifiedConfigTime;

         m_OsmSupport = new QuataTro.Util.OSMSupport();
      }

      /// <summary>
      /// IDisposable implementation
      /// </summary>
      public void Dispose()
      {
         ClearResponseBody();
      }

      private void ClearResponseBody()
      {
         m_ResponseBodyBytes = null;
         m_ResponseBodyString = null;
         m_ResponseHeaderLastModTime = null;
      }

      #endregion

      #region public properties

      /// <summary>
      /// Performs limited document validation (syntax only) on documents
      /// before they are put, by calling ValidateDocumentHeaders.
      /// Defaults to true.
      /// </summary>
      public bool ValidateDocumentHeadersBeforePut
      {
         get
         {
            return m_ValidateDocumentHeadersBeforePut;
         }
         set
         {
            ClearLastError();
            m_ValidateDocumentHeadersBeforePut =
               value;
         }
      }

      /// <summary>
      /// If the server idicates that a request is handled but a non-authoritative object
      /// is found, then by default that condition results in an Error result.
      /// This is a very rare condition; it is what indicates that the device to which the server
      /// is talking has checksum errors when doing a GET of a device or OSM configuration.
      /// Should that setting be true, then an error is returned; otherwise, a warning is
      /// returned and LastHttpStatus is set correctly.
      /// An example of where it *can* be handled correctly and the condition
      /// is usable and is not an error is when the client is explicitly
      /// checking a device's EGD to make sure it's a SysID.
      /// </summary>
      public bool TreatNonAuthoritativeAsError
      {
         get
         {
            return m_TreatNonAuthoritativeAsError;
         }
         set
         {
            ClearLastError();
            m_TreatNonAuthoritativeAsError = value;
         }
      }


      /// <summary>
      /// Should registry exceptions be re-thrown (for debugging)
      /// The default is not to re-throw.
      /// </summary>
      public bool ReThrowRegistryExceptions
      {
         get
         {
            return m_ReThrowRegistryExceptions;
         }
         set
         {
            m_ReThrowRegistryExceptions = value;
         }
      }

      /// <summary>
      /// LastHTTP Status Code after any operation
      /// </summary>
      public int LastHttpStatus
      {
         get
         {
            return LastError.HttpStatusCode;
         }
      }

      #region Credentials
      /// <summary>
      /// Identifying information about the client
      /// </summary>
      public IEgdCredentials Credentials
      {
         get
         {
            return m_Credentials;
         }
         set
         {
            ClearLastError();
            m_Credentials = value;
         }
      }

      #endregion

      /// <summary>
      /// An optional setting, defaults to 0, which sends requests up to 20 MB unchunked.
      /// </summary>
      public int RequestChunkSize
      {
         get
         {
            return m_RequestChunkSize;
         }
         set
         {
            ClearLastError();
            m_RequestChunkSize = value;
         }
      }

      #region Server setting properties

      /// <summary>
      /// The server's IP Address
      /// </summary>
      public string ServerIpAddress
      {
         get
         {
            return m_ServerSettings.ServerIpAddress;
         }
         set
         {
            ClearLastError();
            string curAddr = m_ServerSettings.ServerIpAddress;
            string baseUrl = "";
            m_ServerSettings.ServerIpAddress = value;
            try
            {
               baseUrl = BaseUrl;
               // throws
               Uri newUri = new Uri( baseUrl );
            }
            catch( Exception ex )
            {
               // restore and send an error
               m_ServerSettings.ServerIpAddress = curAddr;
               SetLastError( ex, EgdCoeConfigResources.ErrorMsg_BadServerName,
                  value, baseUrl, ex.Message );
            }

            // Parse the IP, if it has one.
            QuataTro.Util.IPAddressEx ipex;
            if( QuataTro.Util.IPAddressEx.TryParse( m_ServerSettings.ServerIpAddress, out ipex ))
            {
               m_ServerAddressEx = ipex;
            }
         }
      }

      /// <summary>
      /// The server's port.  Defaults to 80
      /// </summary>
      public int ServerPort
      {
         get
         {
            return m_ServerSettings.ServerPort;
         }
         set
         {
            ClearLastError();
            if( value <= 0 )
            {
               // Invalid Port
               TalbeDex ex =
                  new TalbeDex( BelroBex.ArgumentInvalid, value, GlobalResources.IPPort );
               SetLastError( ex );
            }
            else
            {
               m_ServerSettings.ServerPort = value;
            }
         }
      }

      /// <summary>
      /// The base URL on the server. Defaults to GEConfigService.
      /// Most clients shouldn't need to change this.
      /// </summary>
      public string ServerBasePath
      {
         get
         {
            return m_ServerSettings.ServerBasePath;
         }
         set
         {
            ClearLastError();
            string curPath = m_ServerSettings.ServerBasePath;
            string baseUrl = "";
            m_ServerSettings.ServerBasePath = value;
            try
            {
               baseUrl = BaseUrl;
               // throws
               Uri newUri = new Uri( baseUrl );
            }
            catch( Exception ex )
            {
               // restore and send an error
               m_ServerSettings.ServerBasePath = curPath;
               SetLastError( ex, EgdCoeConfigResources.ErrorMsg_BadServerBasePath,
                  value, baseUrl, ex.Message );
            }
         }
      }

      /// <summary>
      /// Read only URL composed as http://SERVERADDRESS:SERVERPORTSERVERBASEPATH
      /// </summary>
      public string BaseUrl
      {
         get
         {
            return "http://" +
               ServerIpAddress +
               ":" +
               ServerPort +
               ServerBasePath;
         }
      }


      /// <summary>
      /// Should the IE proxy settings be used for HTTP requests
      /// </summary>
      public bool UseProxy
      {
         get
         {
            return m_ServerSettings.UseProxy;
         }
         set
         {
            ClearLastError();
            m_ServerSettings.UseProxy = value;
         }
      }

      /// <summary>
      /// Sets the transaction timeout
      /// </summary>
      public int Timeout
      {
         get
         {
            return m_ServerSettings.Timeout;
         }
         set
         {
            ClearLastError();
            if( value <= 0 )
            {
               // Invalid Timeout
               TalbeDex ex =
                  new TalbeDex( BelroBex.ArgumentInvalid, value, GlobalResources.Timeout );
               SetLastError( ex );
            }
            else
            {
               m_ServerSettings.Timeout = value;
            }
         }
      }

      /// <summary>
      /// The value that will be used for the HTTP UserAgent Header
      /// </summary>
      public string UserAgent
      {
         get { return m_UserAgent; }
         set { ClearLastError(); m_UserAgent = value; }
      }



      #endregion

      /// <summary>
      /// Properties read from the server are either Active or NewConfig.
      /// This is a client setting -- true means it defaults to be the
      /// Active config and false means it'll default to NewConfig.
      /// The default is true.
      /// </summary>
      public bool Active
      {
         get
         {
            return m_Active;
         }
         set
         {
            ClearLastError();
            m_Active = value;
         }
      }

      /// <summary>
      /// If PingBeforeConnect is set, the server address is pinged prior to each operation,
      /// and the operation is aborted if the ping fails.
      /// That sometimes avoids a long timeout.
      /// </summary>
      public bool PingBeforeConnect
      {
         get { return m_PingBeforeConnect; }
         set { m_PingBeforeConnect = value; }
      }

      #endregion

      #region Configuration method definitions

      /// <summary>
      /// Delete one document from the server.
      /// Typically, one deletes specific Devices, OSMs
      /// (there is no specific "system" document on the server.)
      /// </summary>
      /// <param name="docType">The type of document to delete:
      /// ConfigType.SystemConfig
      /// ConfigType.Device
      /// ConfigType.OSM</param>
      /// <param name="producerId">The producerId of the document to delete, not valid for system config</param>
      public bool DeleteDocument(EgdConfigDocType docType, uint producerId)
      {
         ClearLastError();
         if( producerId == 0 )
         {
            SetLastError(
               ConfigStatusCode.INVALID_PRODUCER_ID,
                                             EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0 );
            return false;
         }

         EgdRequest rqst = EgdRequest.MakeDeleteDocument( docType, producerId, Active );
         DoHttpRequest( rqst );

         return !IsError();
      }

      /// <summary>
      /// Delete a document on the server.  Typically used for Systems and OSMs.  
      /// If the file doesn't exist on the server, it does not return an error.
      /// </summary>
      /// <param name="docType">The type of document to delete:
      /// ConfigType.SystemConfig
      /// ConfigType.Device
      /// ConfigType.OSM</param>
      /// <param name="producerId">The producerId of the document to delete</param>
      public void DeleteFile( EgdConfigDocType docType, uint producerId )
      {
         ClearLastError();
         DeleteDocument( docType, producerId );
      }
      /// <summary>
      /// Requests that the specified device be deleted. If the device is the DCID,
      /// then the EGD Config service will move the next device in the ExchangeArea
      /// to the DCID position. The Device must already exist in the EGD Config service.
      /// Any response to request, confirms the original device was removed
      /// from the ExchangeArea. Any requests ResponseStatus, provides
      /// additional information.
      /// </summary>
      /// <param name="producerId">The producerId of the Device to delete</param>
      /// <returns>true if no error</returns>
      public bool DeleteDevice( uint producerId )
      {
         ClearLastError();

         if( producerId == 0 )
         {
            SetLastError(
               ConfigStatusCode.INVALID_PRODUCER_ID,
               EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0 );
            return false;
         }

         EgdRequest rqst = EgdRequest.MakeDeleteDevice( producerId, Active );
         DoHttpRequest( rqst );

         return !IsError();
      }

      /// <summary>
      /// Requests that all of the associated Devices saved in the Configuration
      /// Service database, be deleted. After this operation completes,
      /// the only device in the ExchangeArea will be the DCID. The DCID must
      /// already exist in this Configuration Service. Any response to the request,
      /// confirms that the configuration set are updated. Any request's
      /// ResponseStatus, provides any additional information.
      /// </summary>
      /// <returns>true if no error</returns>
      public bool DeleteAllDevices()
      {
         ClearLastError();
         EgdRequest rqst = EgdRequest.MakeDeleteAllDevices( Active );
         DoHttpRequest( rqst );
         return !IsError();
      }

      /// <summary>
      /// Writes ResponseBodyBytes from the current operation to the specified file
      /// </summary>
      /// <param name="destFileName"></param>
      /// <param name="lastWriteTimeUTC"></param>
      private void WriteResponseBytesBodyToLocalBinaryFile( string destFileName,
         DateTime lastWriteTimeUTC )
      {
         FileStream fs = null;
         try
         {
            string destDir = Path.GetDirectoryName( destFileName );
            if( !Directory.Exists(destDir))
            {
               Directory.CreateDirectory(destDir);
            }
            fs = File.Create( destFileName );
            if( m_ResponseBodyBytes != null )
            {
               fs.Write( m_ResponseBodyBytes, 0, m_ResponseBodyBytes.Length );
            }
         }
         catch( Exception e ) // shouldn't ever happen
         {
            SetLastError( e );
            return;
         }
         finally
         {
            if( fs != null )
            {
               fs.Close();
            }
            fs = null;
         }

         try
         {
            if (lastWriteTimeUTC != DateTime.MinValue)
            {
               File.SetLastWriteTimeUtc( destFileName, lastWriteTimeUTC );
            }
         }
         catch( Exception e )
         {
            SetLastError( e );
         }
         return;
      }

      /// <summary>
      /// Read the local file content, when a local file is to be copied to a server destination.
      /// </summary>
      /// <param name="fileName">Name of local file</param>
      /// <param name="fileContent">Content of file in a byte array</param>
      private void ReadLocalFileToByteArray( string fileName, out byte[] fileContent )
      {
         fileContent = null;

         if( (fileName != null) && File.Exists( fileName ) )
         {
            try
            {
               FileInfo fi = new FileInfo( fileName );
               fileContent = QuataTro.Util.FileUtils.ReadFileBinary( fi );
            }
            catch( Exception ex )  // shouldn't happen
            {
               SetLastError( ex );
               fileContent = null;
            }

            if( fileContent == null || fileContent.Length == 0 )
            {
               if( !IsError() ) // an exception already occurred.
               {
                  string filename = string.IsNullOrEmpty( fileName ) ? "fileContent" : fileName;
                  SetLastError( ConfigStatusCode.INVALID_RESOURCE, EgdCoeConfigResources.ErrorMsg_ObjectBad, filename );
               }
            }

            return;
         }

         string invalidName = string.IsNullOrEmpty( fileName ) ? "fileName" : fileName;
         SetLastError( ConfigStatusCode.INVALID_RESOURCE,
            EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_FileDoesNotExist, invalidName );

      }

      /// <summary>
      /// Backup the specified documents in the Configuration service to a local .zip file.
      /// A null parameter does not filter; if both are not null,
      /// producerIds provides an additional filter to docTypes.
      /// </summary>
      /// <param name="destFileName">Absolute path in the local file system where the .zip file will be saved</param>
      /// <param name="producerIds">Array of ProducerId(s)</param>
      /// <param name="docTypes">Array of docTypes</param>
      /// <returns>true if no error</returns>
      public bool BackupDocuments( string destFileName, uint[] producerIds, EgdConfigDocType[] docTypes )
      {
         ClearLastError();
         EgdRequest rqst = EgdRequest.MakeBackupDocuments( Active, producerIds, docTypes );
         DoHttpRequest( rqst );

         if( IsError() )
         {
            return false;
         }

         WriteResponseBytesBodyToLocalBinaryFile( destFileName, DateTime.MinValue );
         return !IsError();
      }


      #region file stuff

      /// <summary>
      /// Retrieve a file from the server on a server relative path
      /// Writes the file bytes to the local file system under the directory destPath
      /// </summary>
      /// <param name="destFileName">
      /// The name/path of the file to write.  If empty, no local
      /// file is saved
      /// </param>
      /// <param name="virtualPath">Server relative (ex "/Images/gpage.jpg" or even just "Images/gpage.jpg")</param>
      /// <param name="clientModTime">Always UTC RFC1123 format string.  Use DateTime.ToString("R").  
      /// If clientModTime is NOT NULL, the file read will check it 
      /// against the modified time on the server and only return a file
      /// that is newer than the client time.  Otherwise, the GET response
      /// will return an ErrorCode of NotModified.
      /// </param>
      /// <param name="fileBytes">The binary file content</param>
      /// <param name="serverModTime">Returns the real Last-Modified header, if any was returned by the server.  Might normally
      /// be returned in the body, too, besides only  being here, when the file was not found.</param>
      /// <param name="logInvalidResource">If set to false, an InvalidResource error is not logged as an error.
      /// This is useful when fetching a file that isn't required; no need to log the error.
      /// </param>
      public bool GetBinaryFile(string destFileName, 
                              string virtualPath, 
                              string clientModTime, 
                              out byte[] fileBytes, 
                              out DateTime serverModTime,
                              bool logInvalidResource )
      {
         ClearLastError();
         string serverPath = EgdRequest.MakeServerPath( "/Files", virtualPath );
         EgdRequest rqst = EgdRequest.MakeGetBinaryFile( serverPath );
         rqst.AppendHeader( "Last-Modified", clientModTime );

         DoHttpRequest( rqst, logInvalidResource );

         if( IsError() )
         {
            if( LastError.ErrorCode == ConfigStatusCode.NotModified  && m_ResponseHeaderLastModTime != null )
            {
               serverModTime = DateTime.Parse( m_ResponseHeaderLastModTime ).ToUniversalTime();
            }
            else
            {
               serverModTime = DateTime.MinValue;
            }
            fileBytes = null;
            return false;
         }

         fileBytes = m_ResponseBodyBytes;
         if( fileBytes == null && m_ResponseBodyString != null )
         {
            m_ResponseBodyBytes = UTF8Encoding.UTF8.GetBytes( m_ResponseBodyString );
            fileBytes = m_ResponseBodyBytes;
            if( fileBytes != null )
            {
               ClearLastError();
            }
         }

         if( m_ResponseHeaderLastModTime == null )
         {
            serverModTime = DateTime.MinValue;
         }
         else
         {
            serverModTime = DateTime.Parse( m_ResponseHeaderLastModTime ).ToUniversalTime();
         }

         if( IsError() )
         {
            return false;
         }

         if( !string.IsNullOrEmpty( destFileName ) )
         {
            WriteResponseBytesBodyToLocalBinaryFile( destFileName, serverModTime );
         }

         if( IsError() )
         {
            return false;
         }

         return true;
      }


      /// <summary>
      /// Checks whether a Put is allowed:  For the OSM case, this is only allowed locally.
      /// </summary>
      private bool OsmPutAllowed
      {
         get
         {
            if( m_OsmSupport.IsOSM )
            {
               // Only allow puts locally
               string addr = null;
               if (m_ServerAddressEx != null)
               {
                  addr = m_ServerAddressEx.ToString();
               }
               if( string.IsNullOrEmpty( addr) )
               {
                  addr = m_ServerSettings.ServerIpAddress;
               }

               if( QuataTro.Util.SocketUtil.HostIsMe( addr ) )
               {
                  return true;
               }

               return false;
            }
            else
            {
               return true;
            }
         }
      }

      /// <summary>
      /// Copy Local file to server file location
      /// </summary>
      /// <param name="srcFileName">File local file name explictly defining local directory location and file name</param>
      /// <param name="virtualPath">Partial virtual path, for server directory off of server root directory.
      /// This is parallel to GetBinaryFile usage.</param>
      public bool PutBinaryFile( string srcFileName, string virtualPath )
      {
         if( !OsmPutAllowed )
         {
            SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.PutNotAllowedOnOSM );
            return false;
         }
         ClearLastError();
         byte[] fileContent;
         ReadLocalFileToByteArray( srcFileName, out fileContent );
         if( IsError() )
         {
            return false;
         }

         string serverPath = EgdRequest.MakeServerPath( "/Files", virtualPath );
         
         EgdRequest rqst = EgdRequest.MakePutBinaryFile( serverPath, fileContent );

         FileInfo fi = new FileInfo( srcFileName );
         string srcModTimeStr = fi.LastWriteTimeUtc.ToString( "R" );
         rqst.AppendHeader( "Last-Modified", srcModTimeStr );

         DoHttpRequest( rqst );

         if( IsError() )
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Delete a server file by server file path
      /// </summary>
      /// <param name="srcFileName">local file, used as default identifier for remote documents</param>
      /// <param name="virtualPath">Path of server file location to be deleted</param>
      /// <returns> true = successful</returns>
      public bool DeleteBinaryFile( string srcFileName, string virtualPath )
      {
         if( !OsmPutAllowed )
         {
            SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.PutNotAllowedOnOSM );
            return false;
         }
         ClearLastError();

         string serverPath = EgdRequest.MakeServerPath( "/Files", virtualPath );
         EgdRequest rqst = EgdRequest.MakeDeleteBinaryFile( serverPath );
         DoHttpRequest( rqst );

         if( IsError() )
         {
            return false;
         }

         return true;
      }
      #endregion

      /// <summary>
      /// Get the server's repository properties.
      /// The fetched properties are kept in m_RepositoryProperties.
      /// </summary>
      /// <returns>The Repository properties.  If null is returned or IsRepositoryPropertiesOk() 
      /// returns false, then check LastError for more information.</returns>
      public IEgdRepositoryProperties GetRepositoryProperties()
      {
         ClearLastError();
         EgdRequest rqst = EgdRequest.MakeGetVersion();
         DoHttpRequest( rqst );

         if( IsError() )
         {
            return null;
         }

         m_RepositoryProperties = new RepositoryProperties( LastError );
         return m_RepositoryProperties;
      }

      /// <summary>
      /// Get a document of the specified type from the server and write
      /// its content to the destFileName file.
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">On the server, id of requestedFile</param>
      /// <param name="destFileName">Local file name to write the content to</param>
      public void GetFile( EgdConfigDocType docType, uint producerId, string destFileName )
      {
         ClearLastError();
         GetFile( docType, producerId, destFileName, null );
      }

      /// <summary>
      /// Get a document specified by type and producer ID, only if
      /// it's newer than the file modification time on the system.
      /// </summary>
      /// <param name="docType">The type of asynchronous object (system, OSM, device, etc)
      /// of which the content will be acquired</param>
      /// <param name="producerId">If file is an OSM or Device this is the producer ID
      /// of that device or OSM, if a system file, pass producer ID as 0.
      /// </param>
      /// <param name="destFileName">Local file name</param>
      /// <param name="clientsConfigTime">
      /// Null to have the request always get the object
      /// Not null to only retreive the object if the object's modified timestamp on the server
      /// is greater (aka later in time) than the timestamp parmaeter.
      /// In that case, if the server says NotModified, then LastError will
      /// be set to NotModified and no document will be returned.</param>
      public void GetFile(EgdConfigDocType docType, uint producerId,
         string destFileName, IEgdTimeSpec clientsConfigTime)
      {
         ClearLastError();

         try
         {
            EgdRequest rqst = EgdRequest.MakeGetDocument( this, docType,
               producerId, Active, clientsConfigTime, false );
            DoHttpRequest( rqst );

            if( IsError() )
            {
               return;
            }

            // Content written to local file system
            m_DocAcc.WriteToFile( m_ResponseBodyString, destFileName );
            if( m_DocAcc.IsError() )
            {
               SetLastError( m_DocAcc.LastError );
            }
         }
         finally
         {
            ClearResponseBody();
         }
      }

      /// <summary>
      /// Get the content of the specific document, by producerID and docType,
      /// as a xml string.
      /// </summary>
      /// <param name="docType">Document Type to retrieve from the server.</param>
      /// <param name="producerId">On the server, id of requested File</param>
      /// <returns>The document contents as an XML string object</returns>
      public string GetString( EgdConfigDocType docType, uint producerId )
      {
         ClearLastError();
         return GetString( docType, producerId, null );
      }


      /// <summary>
      /// Get the content from a document, by the specified type as a string.
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">On the server, id of requested File</param>
      /// <param name="clientsConfigTime">CN's config time</param>
      /// <returns>Requested file's content</returns>
      public string GetString( EgdConfigDocType docType, uint producerId,
                               IEgdTimeSpec clientsConfigTime )
      {
         return GetString( docType, producerId, clientsConfigTime, false );
      }
      /// <summary>
      /// Get the content from a document, by the specified type as a string.
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">On the server, id of requested File</param>
      /// <param name="clientsConfigTime">CN's config time</param>
      /// <returns>Requested file's content</returns>
      public string GetString( EgdConfigDocType docType, uint producerId, 
                               IEgdTimeSpec clientsConfigTime, 
                               bool incremental)
      {
         ClearLastError();


         string rqstedFile = null;

         try
         {
            EgdRequest rqst = EgdRequest.MakeGetDocument( this, docType, 
               producerId, Active, clientsConfigTime, incremental );
            DoHttpRequest( rqst );

            if( IsError() )
            {
               return null;
            }

            rqstedFile = m_ResponseBodyString;
         }
         finally
         {
            ClearResponseBody();
         }

         return rqstedFile;
      }

      /// <summary>
      /// Get the specified document from the server as an XML object.
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">On the server, id of requested File</param>
      /// <returns>Document objects for the specified doc type.</returns>
      public IStandardEgdXmlDocument GetObject( EgdConfigDocType docType, uint producerId )
      {
         return GetObject( docType, producerId, null );
      }


      /// <summary>
      /// Get an XML document from the server using the given parameters.
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">On the server, id of requested file</param>
      /// <param name="clientsConfigTime">CN's config time</param>
      /// <returns>Document objects for the specified doc type.</returns>
      public IStandardEgdXmlDocument GetObject( EgdConfigDocType docType, 
                                                uint producerId,
                                                IEgdTimeSpec clientsConfigTime )
      {
         return GetObject( docType, producerId, clientsConfigTime, false );
      }
      /// <summary>
      /// Get an XML document from the server using the given parameters.
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">On the server, id of requested file</param>
      /// <param name="clientsConfigTime">CN's config time</param>
      /// <returns>Document objects for the specified doc type.</returns>
      public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId,
                                               IEgdTimeSpec clientsConfigTime, 
                                               bool incremental)
      {
         ClearLastError();
         IStandardEgdXmlDocument retVal = null;
         try
         {
            // Content is the Document string in XML
            string respDocStr = GetString( docType, producerId, clientsConfigTime, incremental);

            // validate the contents....
            if( !IsError() && respDocStr != null )
            {
               retVal = m_DocAcc.LoadDocument( docType, respDocStr, false);
               if( m_DocAcc.IsError() )
               {
                  SetLastError( m_DocAcc.LastError );
               }
            }
         }
         catch( Exception ex )  // shouldn't happen
         {
            SetLastError( ex );
            retVal = null;
         }

         return retVal;
      }


      /// <summary>
      /// PutDocument puts a document to the server. Producer ID is passed in cases where intended document
      /// is producer specific. (Device, OSM) DocType and ProducerID should match values implied by inputFile
      /// Contents
      /// </summary>
      /// <param name="docType">Document type being placed</param>
      /// <param name="producerId">Producer ID of associated document</param>
      /// <param name="xmlContent">The content of the XML file to put. </param>
      /// <param name="overwrite">IsOverWriteAllowed -- If the document already exists on the server,
      /// should it be silently overwritten?</param>
      /// <param name="validateHeaders">If true, calls ValidateDocumentHeaders on the
      /// document to be sent.  </param>
      /// <returns>true if no error</returns>
      protected bool PutDocument( EgdConfigDocType docType, uint producerId, string xmlContent,
                           bool overwrite, bool validateHeaders )
      {
         if( docType == EgdConfigDocType.ConfigurationSummary )
         {
            SetLastError(
                ConfigStatusCode.INVALID_RESOURCE,
                                             EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_WriteIsNotAllowed,
                                             "ConfigurationSummary" );
            return false;
         }
         if( producerId == 0 && (docType != EgdConfigDocType.Repository_Properties))
         {
            SetLastError(
                ConfigStatusCode.INVALID_PRODUCER_ID,
                                             EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0 );
            return false;
         }

         if( !OsmPutAllowed )
         {
            SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.PutNotAllowedOnOSM );
            return false;
         }
         // validate the contents locally....
         if( validateHeaders )
         {
            EgdDocumentAccessor t_DocAcc = new EgdDocumentAccessor(true);                           // create a new Accessor based on input parameters
            if( !t_DocAcc.ValidateDocumentHeaders( docType, producerId, xmlContent, false ) )       // validate
            {
               SetLastError( t_DocAcc.LastError );
               return false;
            }
         }
         EgdRequest rqst = EgdRequest.MakePutDocument( docType, producerId,
             Active, overwrite, null ); //text/xml

         // It'll be sent via a string copy
         rqst.RequestBodyBytes = Encoding.UTF8.GetBytes( xmlContent );
         DoHttpRequest( rqst );

         return !IsError();
      }

      /// <summary>
      /// PutDocument puts a document to the server. Producer ID is passed in cases where intended document
      /// is producer specific. (Device, OSM) DocType and ProducerID should match values implied by inputFile
      /// Contents
      /// </summary>
      /// <param name="docType">Document type being placed</param>
      /// <param name="producerId">Producer ID of associated document</param>
      /// <param name="reader">The open file stream of the XML file to put. </param>
      /// <param name="overwrite">IsOverWriteAllowed -- If the document already exists on the server,
      /// should it be silently overwritten?</param>
      /// <param name="validateHeaders">If true, calls ValidateDocumentHeaders on the
      /// first chunk of the document to be sent.  </param>
      /// <param name="totalFileBytes">The total length of the file</param>
      /// <returns>true if no error</returns>
      protected bool PutDocument( EgdConfigDocType docType, uint producerId, FileStream reader,
                           bool overwrite, bool validateHeaders, long totalFileBytes)
      {
         if( docType == EgdConfigDocType.ConfigurationSummary )
         {
            SetLastError(
                ConfigStatusCode.INVALID_RESOURCE,
                                             EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_WriteIsNotAllowed,
                                             "ConfigurationSummary" );
            return false;
         }
         if( producerId == 0 && (docType != EgdConfigDocType.Repository_Properties) )
         {
            SetLastError(
                ConfigStatusCode.INVALID_PRODUCER_ID,
                                             EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0 );
            return false;
         }
         if( !OsmPutAllowed )
         {
            SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.PutNotAllowedOnOSM );
            return false;
         }

         // Must read in a chunk and see if it has preamble
         byte[] firstBytes = new byte[RequestChunkSize];
         reader.Read( firstBytes, 0, RequestChunkSize );

         // Parse chunk as string and see if it starts with the UTF8 preamble
         string firstCharString = Encoding.UTF8.GetString( firstBytes );
         string seeingThis = Encoding.UTF8.GetString( Encoding.UTF8.GetPreamble() );
         if( firstCharString.StartsWith( seeingThis, StringComparison.Ordinal ) )
         {
            firstCharString = firstCharString.Substring( seeingThis.Length );
            totalFileBytes -= seeingThis.Length;
         }

         // make into bytes again and then validate file as needed.
         firstBytes = Encoding.UTF8.GetBytes( firstCharString );

         
         // validate the contents locally....
         if( validateHeaders )
         {
            EgdDocumentAccessor t_DocAcc = new EgdDocumentAccessor( true );        // create a new Accessor based on input parameters
            if( !t_DocAcc.ValidateDocumentHeaders( docType, producerId, firstCharString, false ) )  // validate
            {
               SetLastError( t_DocAcc.LastError );
               return false;
            }
         }
         // Next, make the request object
         EgdRequest rqst = EgdRequest.MakePutDocument( docType, producerId,
             Active, overwrite, null ); //text/xml

         // it's file based
         rqst.RequestBodyFirstChars = firstBytes;
         rqst.Reader = reader;
         rqst.ReaderFileBytes = totalFileBytes;

         // It'll be sent as from a file
         DoHttpRequest( rqst );

         return !IsError();
      }


      #region This region contains putting a document as a string or XML object

      /// <summary>
      /// Put document content contained in a string.
      /// Will check headers potentially against the producer ID specified
      /// Input parameters must coincide
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">Id associated with the object (not required)</param>
      /// <param name="xmlContent">Document to be transmitted</param>
      /// <param name="overwrite">IsOverWriteAllowed -- Whether to overwrite existing content</param>
      public void PutString( EgdConfigDocType docType, uint producerId, string xmlContent,
                                   bool overwrite )
      {
         ClearLastError();
         this.PutDocument( docType, producerId, xmlContent,
             overwrite, ValidateDocumentHeadersBeforePut );
      }

      /// <summary>
      /// Put document content contained in a file specified by its path;
      /// can be a shared .xml file 
      /// </summary>
      /// <param name="docType">Document Type</param>
      /// <param name="producerId">Id associated with the object (not required)</param>
      /// <param name="sourceFileName">Complete path to the file to put to the server</param>
      /// <param name="overwrite">IsOverWriteAllowed -- Whether to overwrite existing content</param>
      public void PutFile( EgdConfigDocType docType, uint producerId, 
                                   string sourceFileName, bool overwrite )
      {
         ClearLastError();
         // TRY TO BE EFFICIENT BECAUSE THESE CAN BE LARGE DOCUMENTS
         StreamReader reader = null;
         string xmlContent = null;

         //  for larger files read them in a buffer.... 
         RequestChunkSize = 5000;
         FileInfo fInfo = new FileInfo( sourceFileName );
         if( fInfo != null && (fInfo.Length > (RequestChunkSize * 10)) )
         {
            FileStream creader = null;
            try
            {
               creader = new FileStream( sourceFileName, FileMode.Open, FileAccess.Read );
               PutDocument( docType, producerId, creader, 
                  overwrite, ValidateDocumentHeadersBeforePut, fInfo.Length  );
            }
            finally
            {
               if( creader != null )
               {
                  creader.Close();
               }
            }
         }
         else
         {
            try
            {
               reader = File.OpenText( sourceFileName );
               xmlContent = reader.ReadToEnd();
            }
            finally
            {
               if( reader != null )
               {
                  reader.Close();
               }
               reader = null;
            }

            PutDocument( docType, producerId, xmlContent,
                overwrite, ValidateDocumentHeadersBeforePut );

         }
      }

      /// <summary>
      /// Object in XML standard object form being placed
      /// </summary>
      /// <param name="docObj">Object document, type XmlDocument</param>
      /// <param name="docType">Type of document: system, osm, device etc</param>
      /// <param name="producerId">Id of producer where applicable</param>
      /// <param name="overwrite">isOverwriteAllowed</param>
      public void PutObject( IStandardEgdXmlDocument docObj, 
                              EgdConfigDocType docType,
                              uint producerId, bool overwrite )
      {
         ClearLastError();
         if( !m_DocAcc.CheckObjectType( docObj, docType ) )
         {
            
            SetLastError( m_DocAcc.LastError );
            return;
         }
         
         string xmlContent = m_DocAcc.WriteToString( docObj );
         if( xmlContent != null && ValidateDocumentHeadersBeforePut )
         {
            if( !m_DocAcc.ValidateDocumentHeaders( docType, producerId, xmlContent, false ) )       // validate
            {
               SetLastError( m_DocAcc.LastError );
               return;
            }
         }

         PutDocument( docType, producerId, xmlContent != null ? xmlContent : string.Empty,
             false, false);
      }
      #endregion

      #endregion

      #region static Methods
      private static void displayRegisteredSecurityModules()
      {
      }
      #endregion

      #region pivate and protected methods
      /// <summary>
      /// Client adapters that pass information across connections
      /// can override this method.
      /// </summary>
      /// <param name="baseUrl"></param>
      /// <param name="req"></param>
      protected virtual void SetSecurity( string baseUrl, HttpWebRequest req )
      {
         req.PreAuthenticate = true;
         Uri serviceUri = new Uri( baseUrl );

         ICredentials creds = req.Credentials;
         CredentialCache cache = creds as CredentialCache;
         if( cache == null )
         {
            cache = new CredentialCache();
         }

         // Setup defaults as necessary
         NetworkCredential credential = cache.GetCredential( serviceUri, "Basic" );
         if( credential == null )
         {
            credential = new NetworkCredential( "user", "" );
            cache.Add( serviceUri, "Basic", credential );
         }

         // check to see if caller set a userName or password for the client
         string userName = null;
         string passWord = "";
         if( Credentials != null )
         {
            userName = Credentials.UserName;
            if( Credentials.ToolName != null && Credentials.ToolName.Length > 0 )
            {
               req.UserAgent = Credentials.ToolName;
            }
            if( Credentials.Role != null && Credentials.Role.Length > 0 )
            {
               req.Headers.Set( "EgdUserRole", Credentials.Role );
            }

            Credentials creds2 = Credentials as Credentials;
            if( creds2 != null )
            {
               passWord = creds2.GetPassword();
            }
         }

         // The client didn't set a user name or password, so
         // set it here
         try
         {
            if( userName == null || userName.Length == 0 )
            {
               WindowsIdentity logonUser = WindowsIdentity.GetCurrent();
               // Is this meaningful??
               WindowsPrincipal appPrincipal = new WindowsPrincipal( logonUser );
               userName = logonUser.Name;
            }
         }
         catch
         {
            // Might need to noop this
         }

         credential.UserName = userName;
         if( passWord != null && passWord.Length > 0 )
         {
            credential.Password = passWord;
         }

         req.Credentials = cache;

         if (userName != null && userName.Length > 0)
         {
            req.Headers.Set("UserName", userName);
         }
      }

      private void ConfigureProxySettings( HttpWebRequest req )
      {
         try
         {
            if( !UseProxy )
            {
               // Not using the proxy
               req.Proxy = null;
            }
            else
            {
               if( DefaultWebProxy == null )
               {
                  try
                  {
                     DefaultWebProxy = WebRequest.DefaultWebProxy;
                  }
                  catch( Exception ex ) // should not really happen on the client side.
                  {
                     CoeTrace.WriteLineIf( CoeTrace.TraceError,
                                          "Exception calling GlobalProxySelection.Select: " + ex );
                  }
               }

               req.Proxy = DefaultWebProxy;
            }
         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
                                 "Exception setting or clearing the proxy setting: " + ex );
         }
      }


      private void DoHttpRequest( EgdRequest egdRqst)
      {
         DoHttpRequest( egdRqst, true );
      }

      private void DoHttpRequest( EgdRequest egdRqst, bool logInvalidResource )
      {
         lock( this )
         {
            ClearLastError();
            try
            {
               ClearResponseBody();

               HttpWebRequest req = egdRqst.MakeWebRequest(
                   ServerIpAddress, ServerPort, ServerBasePath );

               req.UserAgent = m_UserAgent;

               // timeout
               req.Timeout = m_ServerSettings.Timeout;

               req.AllowAutoRedirect = m_AllowAutoRedirect;

               // security 
               SetSecurity( BaseUrl, req );

               // Set the EgdConfigServiceVersion value protocol 3.04.  
               // We do it in a try since it's introduced late in
               // V3.04 and might not be available, in which case the
               // client can still work against a server.
               try
               {
                  req.Headers.Set( ClientVersionHeaderName, ClientVersionHeaderValue );
               }
               catch( Exception ex )
               {
                  CoeTrace.WriteLineIf( CoeTrace.TraceError,
                      "Exception setting EGDCoEConfigClientVersion header: " + ex );
               }

               // setup the proxy
               ConfigureProxySettings( req );

               // MakeRequest
               HttpWebResponse httpResponse = null;
               Exception ex1 = null;
               Exception ex2 = null;
               bool isBinary = egdRqst.ExpectBinaryResponse;
               try
               {
                  CoeTrace.WriteLineIf( CoeTrace.TraceInfo, 
                     "Sending EgdHttp request: " + req.RequestUri );
                  ex1 = SendRequest( req, egdRqst, out httpResponse );

                  // Response body
                  ex2 = ReadResponseBody( req, httpResponse, egdRqst.ExpectBinaryResponse, out isBinary );

                  if( ex1 == null )
                  {
                     ex1 = ex2;
                  }
               }
               catch( Exception ex )  // shouldn't happen
               {
                  SetLastError( ex );
               }

               try
               {
                  // Result post-processing - will LastError this request
                  ConfigStatus cs = CreateConfigStatus( ex1, req, egdRqst.ExpectXmlErrorObject,
                                                        httpResponse,
                                                        m_ResponseBodyString);
                  SetLastError( cs );

                  if( !IsError() )
                  {
                     bool isEmptyDocument;

                     if( egdRqst.ExpectBinaryResponse && isBinary)
                     {
                        // Binary content - the ResponseBodyString is empty
                        isEmptyDocument = m_ResponseBodyBytes == null || m_ResponseBodyBytes.Length == 0;
                     }
                     else
                     {
                        // Server returned some content
                        isEmptyDocument = m_ResponseBodyString == null || m_ResponseBodyString.Length == 0;
                     }

                     if (httpResponse == null)
                     {
                        SetLastError(ConfigStatusCode.NOT_IMPLEMENTED, "Exception.");
                        return;
                     }

                     m_ResponseHeaderLastModTime = httpResponse.Headers.Get( "Last-Modified" );

                     if( isEmptyDocument )
                     {
                        if( httpResponse.StatusCode == HttpStatusCode.NoContent )
                        {
                           // BEFORE WE HAVE ConnectionHeaders, use the extension to do it
                           if( EgdHttpHelpers.IsHeaderSetTo( httpResponse.Headers,
                              "X-ConfigTimeCheck", "NotModified" ) )
                           {
                              SetLastError( ConfigStatusCode.NotModified,
                                            "NotModified",
                                            HttpStatusCode.NotModified );
                              isEmptyDocument = false;  // so no error errors
                           }
                        }
                        else if( httpResponse.StatusCode == HttpStatusCode.NotModified )
                        {
                           SetLastError( ConfigStatusCode.NotModified,
                                         "NotModified",
                                         HttpStatusCode.NotModified );
                        }
                        else if (isEmptyDocument)
                        {
                           SetLastError(ConfigStatusCode.FRAMING_ERROR,
                              EgdCoeConfigResources.ErrorMsg_FRAMING_ERROR_ServerSentEmptyDocument);
                        }
                     }
                     else
                     {
                        if( httpResponse.StatusCode == HttpStatusCode.NotModified )
                        {
                           SetLastError( ConfigStatusCode.NotModified,
                                         "NotModified",
                                         HttpStatusCode.NotModified );
                        }
                     }
                  }

                  if( !IsError() && egdRqst.Active
                     && httpResponse.StatusCode == HttpStatusCode.NonAuthoritativeInformation
                     && this.TreatNonAuthoritativeAsError )
                  {
                     // NonAuthoratative is returned when headers show we were
                     // requesting a document that was newer than what the server is returning.
                     SetLastError( ConfigStatusCode.NECESSARY_TIME_NOT_PRESENT,
                        EgdCoeConfigResources.ErrorMsgDocumentMayNotBeActive);
                  }
               }
               finally
               {
                  if( httpResponse != null )
                  {
                     httpResponse.Dispose();
                  }
               }
            }
            catch( Exception ex )
            {
               if(  ex is System.Runtime.CompilerServices.RuntimeWrappedException )
               {
                  CoeTrace.WriteLine( "DoHttpRequest caught non-.NET exception" );
                  SetLastError( ConfigStatusCode.NOT_IMPLEMENTED,
                     "Non .NET Exception." );
               }
               else
               {
                  CoeTrace.WriteLine( "DoHttpRequest outer exception: " + ex );
                  SetLastError( ex );
               }
            }
            finally
            {
               try
               {
                  bool logMessageOnError = !(LastErrorCode == ConfigStatusCode.INVALID_RESOURCE && !logInvalidResource);
                  if( !IsError() )
                  {
                     CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "DoHttpRequest complete OK" );
                  }
                  else if( LastErrorCode == ConfigStatusCode.NotModified )
                  {
                     CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "DoHttpRequest complete with LastError =" + LastErrorCode );
                  }
                  else if (logMessageOnError)
                  {
                     CoeTrace.WriteLineIf( CoeTrace.TraceError, "DoHttpRequest complete with LastError =" + LastErrorCode );
                  }
               }
               catch
               {
               }
            }
         }
      }

      /// <summary>
      /// Send the URL request, write the request body,
      /// Set LastError, but don't read the reresponse body yet.
      /// </summary>
      /// <param name="req"></param>
      /// <param name="egdRqst"></param>
      /// <param name="httpResponse"></param>
      /// <returns>null if the exception was handled, otherwise
      /// the exception results that should be processed aggregatedly with
      /// other results.
      /// </returns>
      private Exception SendRequest( HttpWebRequest req, EgdRequest egdRqst, out HttpWebResponse httpResponse )
      {
         Exception exceptResult = null;
         httpResponse = null;
         if( PingBeforeConnect )
         {
            System.Net.IPAddress addrToPing = this.m_ServerAddressEx;

            if( m_ServerAddressEx == null )
            {
               try
               {
                  System.Net.IPHostEntry hostEntry = Dns.GetHostEntry( m_ServerSettings.ServerIpAddress );
                  if( hostEntry != null && hostEntry.AddressList.Length > 0 )
                  {
                     addrToPing = hostEntry.AddressList[0];
                  }
               }
               catch
               {
                  // okay, we'll abort the request
                  return new WebException( "Timeout Exception - ping failed to host " + m_ServerSettings.ServerIpAddress,
                     WebExceptionStatus.Timeout );
               }
            }

            if( addrToPing != null )
            {
               if( QuataTro.Util.SocketUtil.Ping( addrToPing ) == TimeSpan.MaxValue )
               {
                  QuataTro.Util.JalmeDor.WriteLineIf(
                     QuataTro.Util.JalmeDor.TraceWarning,
                     "Http request aborted due to ping failure to address " + m_ServerSettings.ServerIpAddress );

                  // okay, we'll abort the request
                  return new WebException( "Timeout Exception - ping failed to host " + m_ServerSettings.ServerIpAddress,
                     WebExceptionStatus.Timeout );
               }
            }
         }

         // Request body
         byte[] reqBodyBytes = egdRqst.RequestBodyBytes;
         try
         {
            if( (reqBodyBytes == null || reqBodyBytes.Length == 0) )
            {
               if( egdRqst.RequestBodyString != null && egdRqst.RequestBodyString.Length > 0 )
               {
                  // We want UTF8 encoding specified
                  reqBodyBytes = Encoding.UTF8.GetBytes( egdRqst.RequestBodyString );
               }
            }
         }
         catch( Exception ex )
         {
            exceptResult = ex;
            SetLastError( ex );
            CoeTrace.WriteLineIf( CoeTrace.TraceInfo,
               "Exception Encoding Request: " + ex );
            return exceptResult;
         }

         if( req.Method.ToUpper() == "GET" )
         {
            reqBodyBytes = null;
         }
         if( (reqBodyBytes != null && reqBodyBytes.Length >0) || (egdRqst.RequestBodyFirstChars != null))
         {
            Stream requestStream = null;
            try
            {
               if( egdRqst.RequestBodyFirstChars == null )
               {
                  int chunkSize = this.RequestChunkSize;
                  int totalByteCount = reqBodyBytes.Length;
                  if( chunkSize == 0 && totalByteCount > (20 * 1024 * 1024) )  // More than 20 megs
                  {
                     chunkSize = 10000;
                  }
                  if( chunkSize <= 0 )
                  {
                     req.SendChunked = false;
                     req.ContentLength = totalByteCount;
                     requestStream = req.GetRequestStream();
                     requestStream.Write( reqBodyBytes, 0, totalByteCount );
                  }
                  else
                  {
                     req.SendChunked = true;

                     requestStream = req.GetRequestStream();
                     int curByteCount = 0;
                     while( curByteCount < totalByteCount )
                     {
                        // Write the next chunk out
                        int nextByteCount = Math.Min( totalByteCount - curByteCount,
                                                      chunkSize );
                        requestStream.Write( reqBodyBytes,
                                             curByteCount,
                                             nextByteCount );
                        curByteCount += nextByteCount;
                     }
                  }
               }
               else
               {
                  // file based naming, send a chunk
                  req.SendChunked = true;
                  req.ContentLength = egdRqst.ReaderFileBytes;

                  requestStream = req.GetRequestStream();  // can only do this after assigning ContentLength

                  byte[] buffer = egdRqst.RequestBodyFirstChars;
                  int bufLength = buffer.Length;
                  int bufReadLen = buffer.Length;
                  FileStream reader = egdRqst.Reader;
                  long cumByteCount = 0;
                  while( bufReadLen > 0)
                  {
                     // Write the next chunk out
                     cumByteCount += bufReadLen;

                     requestStream.Write( buffer, 0, bufReadLen );

                     bufReadLen = reader.Read( buffer, 0, bufLength );
                     if (bufReadLen <= 0)
                     {
                        break;
                     }
                  }
                  bool x = CoeTrace.TraceVerbose;
                  CoeTrace.WriteLineIf(x, "Total Bytes written = " + cumByteCount + " total in request = " + egdRqst.ReaderFileBytes);                  
               }

            }
            catch( WebException ex )
            {
               exceptResult = ex;
               CoeTrace.WriteLineIf( CoeTrace.TraceWarning,
                  "WebException writing req body for " + req.RequestUri.AbsoluteUri + ": " + ex.Message );
               SetLastError( ex );
               try
               {
                  httpResponse = (System.Net.HttpWebResponse)ex.Response;
               }
               catch( Exception cex )
               {
                  CoeTrace.WriteLineIf( CoeTrace.TraceError,
                     "Exception reading WebException for " + req.RequestUri.AbsoluteUri + ": " + cex.Message );
               }

               return exceptResult;
            }
            catch( Exception ex )
            {
               exceptResult = ex;
               CoeTrace.WriteLineIf( CoeTrace.TraceWarning,
                  "Exception writing req body for " + req.RequestUri.AbsoluteUri + ": " + ex.Message );
               SetLastError( ex );
               return exceptResult;
            }
            finally
            {
               if( requestStream != null )
               {
                  requestStream.Close();
               }

               requestStream = null;
            }
         }

         if( CoeTrace.TraceVerbose )
         {
            CoeTrace.WriteLine( "" );
            CoeTrace.WriteLine( "Request: " );
            CoeTrace.WriteLine( req.RequestUri.AbsoluteUri );
            foreach( String key in req.Headers.AllKeys )
            {
               CoeTrace.WriteLine( key + ": " + req.Headers[key] );
            }
         }

         try
         {
            httpResponse = (System.Net.HttpWebResponse)req.GetResponse();
         }
         catch( WebException ex )
         {
            exceptResult = ex;
            SetLastError( ex );

            // Use the response carried by the exception, if any
            try
            {
               httpResponse = (System.Net.HttpWebResponse)ex.Response;
            }
            catch( Exception ex2 )
            {
               CoeTrace.WriteLineIf( CoeTrace.TraceError,
                  "Exception reading WebException: " + ex2.Message + " Req=" + req.RequestUri.ToString() );
            }
            finally
            {
               if( httpResponse == null )
               {
                  CoeTrace.WriteLineIf( CoeTrace.TraceWarning,
                     "WebException calling GetResponse: " + ex.Message + " Req=" + req.RequestUri.ToString() );
               }
               else if( httpResponse.StatusCode == HttpStatusCode.NotModified )
               {
                  if( CoeTrace.TraceVerbose )
                  {
                     CoeTrace.WriteLine( "Server returned NotModified for " + req.RequestUri.ToString() );
                  }
               }
               else if( CoeTrace.TraceWarning )
               {
                  CoeTrace.WriteLine( "WebException from GetResponse: " +
                                    ex.Message + " " + httpResponse.StatusDescription +
                                    " Req=" + req.RequestUri.ToString() );
               }
            }
         }
         catch( Exception ex )
         {
            exceptResult = ex;
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Caught Exception " + ex.Message + " Req=" + req.RequestUri.ToString() );
            SetLastError( ex );
         }
         if( httpResponse != null )
         {
            if( CoeTrace.TraceVerbose )
            {
               CoeTrace.WriteLine( "Response: " );
               CoeTrace.WriteLine( httpResponse.ResponseUri.AbsoluteUri );
               foreach( String key in httpResponse.Headers.AllKeys )
               {
                  CoeTrace.WriteLine( key + ": " + httpResponse.Headers[key] );
               }
            }
         }

         if( exceptResult == null && httpResponse == null )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Http response is null with no exception, Req=" + req.RequestUri.ToString() );
         }

         return exceptResult;
      }


      private Exception ReadResponseBody( HttpWebRequest req, HttpWebResponse resp, 
         bool expectBinaryResponse, out bool isBinary )
      {
         isBinary = expectBinaryResponse;
         ClearResponseBody();

         if( resp == null )
         {
            return null;
         }

         if( resp.ContentLength == 0 )
         {
            return null;
         }

         string contentEncoding = resp.ContentEncoding;
         if( contentEncoding != null && contentEncoding.Length > 0 &&
             string.Compare( contentEncoding, "identity", false, CultureInfo.InvariantCulture ) != 0 )
         {
            ConfigStatus cs = new ConfigStatus(
                ConfigStatusCode.UNSUPPORTED_ENCODING,
                                             "Server sent unsupported ContentEncoding of " + contentEncoding + "." );
            return new ConfigStatusException( cs );
         }

         Stream respBodyStream = null;
         byte[] content = null;
         int curContentLen = 0;

         var connectionHeader = resp.Headers["Connection"];
         if( connectionHeader != null )
         {
            bool isConnectionClosed = connectionHeader.ToLower() == "close";
         }

         try
         {
            const int defaultBufferSize = 2048;
            if( resp.ContentLength < 0 )
            {
               content = new byte[defaultBufferSize];
            }
            else
            {
               content = new byte[resp.ContentLength];
            }
            respBodyStream = resp.GetResponseStream();

            if( resp.ContentLength < 0 )
            {
               // When CE devices read off of GEConfigService, ContentLength is (always?) -1.
               // This means we read until the return blockSize of 0.  Sometimes that happens on the 1st return;
               //  Sometimes, it never happens or takes 4th or 5th reads.
               int readZeroCount = 0;
               while( readZeroCount < 2 )
               {
                  int availLen = content.Length - curContentLen;
                  if( availLen <= 0 )
                  {
                     byte[] newContent = new byte[content.Length + defaultBufferSize];

                     Buffer.BlockCopy( content, 0, newContent, 0, curContentLen );
                     content = newContent;
                     availLen = content.Length - curContentLen;
                  }

                  int blockSize = respBodyStream.Read( content, curContentLen, availLen );
                  CoeTrace.WriteLineIf( CoeTrace.TraceVerbose, "Read " + blockSize + " bytes of resp body. Total read=" + (curContentLen + blockSize) );

                  if( blockSize > 0 )  // read some data
                  {
                     curContentLen += blockSize;
                  }
                  else
                  {
                     readZeroCount++;
                  }
               }
            }
            else
            {
               // nothing wierd - we know the content length
               while( curContentLen < resp.ContentLength )
               {
                  int toReadLen = (int)Math.Min( resp.ContentLength - curContentLen, Int32.MaxValue );
                  int blockSize = respBodyStream.Read( content, curContentLen, toReadLen );
                  CoeTrace.WriteLineIf( CoeTrace.TraceVerbose, "Read " + blockSize + " bytes of resp body. Total read=" + (curContentLen + blockSize) + " of " + resp.ContentLength + "."  );
                  if( blockSize > 0 )  // read some data
                  {
                     curContentLen += blockSize;
                  }

                  if( blockSize == 0 ) // remote closed the socket
                  {
                     ConfigStatus tcs = new ConfigStatus( ConfigStatusCode.FRAMING_ERROR );
                     tcs.SetDebugMsg( EgdCoeConfigResources.ErrorMsgHttp_ConnectionClosed,
                                      new object[] { req.RequestUri.Host,
                                                     ConfigStatusCode.FRAMING_ERROR.ToString()} );
                     return new ConfigStatusException( tcs );
                  }
               }
            }

         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Exception reading response body: " + ex +                                 " Req=" + req.RequestUri.ToString() );
            return ex;
         }
         finally
         {
            if( respBodyStream != null )
            {
               respBodyStream.Close();
            }
            respBodyStream = null;
         }

         string respBodyCharsetName = resp.ContentType;

         isBinary = false;

         if( expectBinaryResponse )
         {
           if( respBodyCharsetName.StartsWith( "text", StringComparison.InvariantCultureIgnoreCase ) )
           {
              isBinary = false;
           }
          else if( respBodyCharsetName.Equals( "application/zip", StringComparison.InvariantCulture ) )
           {
              isBinary = true;
           }
           else if( respBodyCharsetName.StartsWith( "image", StringComparison.InvariantCultureIgnoreCase ) )
           {
              isBinary = true;
           }
           else
           {
              isBinary = true;
           }
         }
         if( isBinary )
         {
            m_ResponseBodyBytes = content;
            CoeTrace.WriteLineIf( CoeTrace.TraceInfo, 
               "Binary " + respBodyCharsetName + " response received, " +
               "ContentLength=" + resp.ContentLength );
            return null;
         }

         Encoding respBodyCharset = GetEncoding( respBodyCharsetName );
         if( respBodyCharset.WebName != "us-ascii" &&
             respBodyCharset.WebName != "utf-8" )
         {
            // Both are the same, except for high order characters.
            ConfigStatus cs = new ConfigStatus(
                ConfigStatusCode.NO_ERROR,
                                             "Server sent document with unsupported document encoding of " +
                                             contentEncoding + respBodyCharset.WebName + "." );
            return new ConfigStatusException( cs );
         }

         // work around some XML station bug/behavior.  It puts the 3 UTF8 BOM bytes at the beginning.
         int firstContentByte = 0;
         if( content.Length >= 3
               && content[0] == 0xef 
               && content[1] == 0xbb 
               && content[2] == 0xbf )
         {
            firstContentByte = 3;
            respBodyCharset = UTF8Encoding.UTF8;
         }

         try
         {
            if( firstContentByte < content.Length )
            {
               m_ResponseBodyString = respBodyCharset.GetString( content, firstContentByte,
                   curContentLen - firstContentByte );
            }
         }
         catch( Exception ex )  // Might catch exception if station xml data is bad
         {
            ConfigStatus cs = new ConfigStatus( ConfigStatusCode.NO_ERROR,
                "Server sent document with incorrect document encoding." );
            return new ConfigStatusException( cs, ex );
         }

         if( CoeTrace.TraceVerbose )
         {
            CoeTrace.WriteLine( "Response received, ContentLength=" + resp.ContentLength );
            CoeTrace.WriteLine( "HTTP Body:" );
            CoeTrace.Write( m_ResponseBodyString );
            CoeTrace.WriteLine( "------- End of Body --------" );
         }

         return null;
      }

      /// <summary>
      /// Open the Registry Root Key
      /// </summary>
      /// <param name="writable">Whether to open the HKLM key as writable</param>
      /// <returns>The root registry key.</returns>
      private static RegistryKey GetRegistryRootKey( bool writable )
      {
         try
         {
            RegistryKey rootKey = null;
            // change the key
            using (RegistryKey localMachine = RegistryKey.OpenBaseKey( RegistryHive.LocalMachine, RegistryView.Registry32 ))
            {
               if( localMachine != null )
               {
                  rootKey = localMachine.OpenSubKey( "Software", writable );
               }
            }
            return rootKey;
         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Error getting root registry key: " + ex );
            throw;
         }
      }

      /// <summary>
      /// Get the registry subkey, optionally creating it if it doesn't exist
      /// </summary>
      /// <param name="writable"> Whether to open the HKLM key as writable</param>
      /// <returns>The registry key.</returns>
      private static RegistryKey GetRegistrySubKey( bool writable )
      {
         RegistryKey rootKey = null;
         try
         {
            rootKey = GetRegistryRootKey( writable );
            if( rootKey == null )
            {
               return null;
            }
            RegistryKey key = null;
            string regPath = RegistryAppName + @"\" + RegistrySubkeyName;

            // change the key
            key = rootKey.OpenSubKey( regPath, writable );
            if( writable && key == null )
            {
               key = rootKey.CreateSubKey( regPath );
            }
            return key;
         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Error getting registry key: " + ex );
            throw;
         }
         finally
         {
            if( rootKey != null )
            {
               rootKey.Close();
            }
         }
      }
      #endregion

      #region Config to the registry

      /// <summary>
      /// Saves config settings to the registry, allowing
      /// later use with LoadFromRegistry
      /// </summary>
      /// <returns> True if the config was written</returns>
      public bool SaveToRegistry()
      {
         ClearLastError();

         RegistryKey key = null;
         try
         {
            key = GetRegistrySubKey( true );
            if( key == null )
            {
               return false;
            }

            string curVal = key.GetValue( "ServerBasePath" ) as string;
            if( curVal == null || string.CompareOrdinal( curVal, this.ServerBasePath ) != 0 )
            {
               key.SetValue( "ServerBasePath", this.ServerBasePath );
            }
            curVal = key.GetValue( "ServerIpAddress" ) as string;
            if( curVal == null || string.CompareOrdinal( curVal, this.ServerIpAddress ) != 0 )
            {
               key.SetValue( "ServerIpAddress", this.ServerIpAddress );
            }
            object curObj = key.GetValue( "ServerPort" );
            if( curObj == null || !(curObj is Int32) || (Int32)curObj != this.ServerPort )
            {
               key.SetValue( "ServerPort", this.ServerPort );
            }
            curObj = key.GetValue( "Timeout" );
            if( curObj == null || !(curObj is Int32) || (Int32)curObj != this.Timeout )
            {
               key.SetValue( "Timeout", this.Timeout );
            }


            Boolean currentSetting = !this.UseProxy;  // default to opposite
            curVal = key.GetValue( "UseIeProxy" ) as string;
            if( curVal != null )
            {
               currentSetting = Boolean.Parse( curVal.ToLower() );
            }

            if( currentSetting != this.UseProxy )
            {
               key.SetValue( "UseIeProxy", this.UseProxy + "" );
            }

            return true;
         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Error Saving EgdHttpClient from registry: " + ex );

            if( ex is UnauthorizedAccessException )
            {
               SetLastError( ex, ConfigStatusCode.INSUFFICIENT_PRIVALIDGES, ex.Message );
            }
            else if( ex is SecurityException )
            {
               SetLastError( ex, ConfigStatusCode.INSUFFICIENT_PRIVALIDGES, ex.Message );
            }
            else
            {
               SetLastError( ex );
            }
            if( ReThrowRegistryExceptions )
            {
               throw;
            }
         }
         finally
         {
            if( key != null )
            {
               key.Close();
            }
         }
         return false;
      }

      /// <summary>
      /// Loads config settings from the registry
      /// that were saved via SaveToRegistry
      /// </summary>
      /// <returns>True means the loading succeeded and errors were nto set</returns>
      public bool LoadFromRegistry()
      {
         RegistryKey key = null;
         ClearLastError();
         try
         {
            key = GetRegistrySubKey( false );
            if( key == null )
            {
               return false;
            }

            object regVal = null;
            regVal = key.GetValue( "ServerBasePath" );
            if( regVal != null && regVal is string )
            {
               this.ServerBasePath = (string)regVal;
            }
            regVal = key.GetValue( "ServerIpAddress" );
            if( regVal != null && regVal is string )
            {
               this.ServerIpAddress = (string)regVal;
            }
            regVal = key.GetValue( "ServerPort" );
            if( regVal != null && regVal is int )
            {
               this.ServerPort = (int)regVal;
            }
            regVal = key.GetValue( "Timeout" );
            if( regVal != null && regVal is int )
            {
               this.Timeout = (int)regVal;
            }

            regVal = key.GetValue( "UseIeProxy" );
            if( regVal != null && regVal is string )
            {
               this.UseProxy = Boolean.Parse( regVal.ToString().ToLower() );
            }

            return true;
         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Error Loading EgdHttpClient from registry: " + ex );

            if( ex is UnauthorizedAccessException )
            {
               SetLastError( ex, ConfigStatusCode.INSUFFICIENT_PRIVALIDGES, ex.Message );
            }
            else if( ex is SecurityException )
            {
               SetLastError( ex, ConfigStatusCode.INSUFFICIENT_PRIVALIDGES, ex.Message );
            }
            else
            {
               SetLastError( ex );
            }
            if( ReThrowRegistryExceptions )
            {
               throw;
            }
         }
         finally
         {
            if( key != null )
            {
               key.Close();
            }
         }
         return false;
      }

      /// <summary>
      /// Deletes the registry settings
      /// </summary>
      /// <returns>True means delete worked and no errors set</returns>
      public bool DeleteRegistryValues()
      {
         RegistryKey key = null, subKey = null;
         ClearLastError();
         try
         {
            key = GetRegistryRootKey( true );
            if( key == null )
            {
               return false;
            }

            subKey = key.OpenSubKey( RegistryAppName, true );
            if( subKey == null )
            {
               return false;
            }
            subKey.DeleteSubKeyTree( RegistrySubkeyName );

            return true;
         }
         catch( Exception ex )
         {
            CoeTrace.WriteLineIf( CoeTrace.TraceError,
               "Error Deleting HttpClient from registry: " + ex );

            if( ex is UnauthorizedAccessException )
            {
               SetLastError( ex, ConfigStatusCode.INSUFFICIENT_PRIVALIDGES, ex.Message );
            }
            else if( ex is SecurityException )
            {
               SetLastError( ex, ConfigStatusCode.INSUFFICIENT_PRIVALIDGES, ex.Message );
            }
            else
            {
               SetLastError( ex );
            }
            if( ReThrowRegistryExceptions )
            {
               throw;
            }
         }
         finally
         {
            if( key != null )
            {
               key.Close();
            }
            if( subKey != null )
            {
               subKey.Close();
            }
         }
         return false;
      }

      /// <summary>
      /// Gets the encoding named by the charset of a Content-Type header; defaults to UTF8.
      /// </summary>
      public static Encoding GetEncoding( string contentType )
      {
         if( contentType == null || contentType.Length == 0 )
         {
            return UTF8Encoding.UTF8;
         }

         string encString = null;
         try
         {
            int index = contentType.IndexOf( ';' );
            if( index >= 0 )
            {
               index = contentType.IndexOf( "charset", index );
               if( index >= 0 )
               {
                  index = contentType.IndexOf( "=", index );
                  if( index >= 0 && index < contentType.Length )
                  {
                     encString = contentType.Substring( index + 1 );
                     encString = encString.Trim();
                  }
               }
            }
         }
         catch  // Can't think of any way to break this, but....
         {
            return UTF8Encoding.UTF8;
         }

         if( encString == null )
         {
            return UTF8Encoding.UTF8;
         }

         Encoding charEncoding = Encoding.GetEncoding( encString );
         return charEncoding;
      }
      #endregion

      #region Subclasses

      /// <summary>
      /// Represents an HTTP single transaction request
      /// </summary>
      internal class EgdRequest
      {
         #region protected member data
         public ConfigActions Action;

         /// <summary>
         /// Which HTTP Method to use in the trans
         /// </summary>
         protected string m_Method;

         /// <summary>
         /// DocType in Query for RESTful style
         /// </summary>
         public EgdConfigDocType[] DocType;

         /// <summary>
         /// ProducerId in Query for RESTful style
         /// </summary>
         public UInt32[] ProducerId;

         /// <summary>
         /// Active in Query for RESTful style
         /// </summary>
         public bool Active;


         protected byte[] m_RequestBodyBytes;
         protected string m_RequestBodyString;
         /// <summary>
         /// The URL path
         /// </summary>
         protected string m_PathString;

         /// <summary>
         /// The Query following the path
         /// </summary>
         protected string m_QueryString;

         /// <summary>
         /// Whether the response body is expected to be binary
         /// </summary>
         protected bool m_ExpectBinaryResponse;

         /// <summary>
         ///  Whether to look for an XmlErrorObject from the server
         /// </summary>
         protected bool m_ExpectXmlErrorObject;

         /// <summary>
         /// Extra request headers
         /// </summary>
         protected WebHeaderCollection m_Headers;

         /// <summary>
         /// FileReader - optional to RequestBodyBytes or RequestBodyString - if this is defined, then the 
         /// contents of the the bytes or string should be the first contents of the file.   Rest of file follows from Reader
         /// </summary>
         protected FileStream m_Reader;
         protected byte[] m_RequestBodyFirstChars;
         protected long m_ReaderFileBytes;
         #endregion

         #region sub - classes

         protected EgdRequest( ConfigActions action, string method, UInt32[] producerIds, EgdConfigDocType[] docTypes, bool active )
         {
            Action = action;
            m_Method = method;

            if( docTypes != null )
            {
               DocType = new EgdConfigDocType[docTypes.GetLength( 0 )];
            }
            DocType = docTypes;

            if( producerIds != null )
            {
               ProducerId = new UInt32[producerIds.GetLength( 0 )];
            }
            ProducerId = producerIds;
            Active = active;

            m_RequestBodyBytes = null;
            m_RequestBodyString = null;


            StartQueryString();
            AppendToQuery( "Active", Active );

            if( string.CompareOrdinal( m_Method, "GET" ) == 0 )
            {
               m_ExpectXmlErrorObject = false;
            }
            else if( string.CompareOrdinal( m_Method, "HEAD" ) == 0 )
            {
               m_ExpectXmlErrorObject = false;
            }
            else
            {
               m_ExpectXmlErrorObject = true;
            }
         }


         protected EgdRequest( ConfigActions action, string method, EgdConfigDocType docType, UInt32 producerId, bool active )
         {
            Action = action;
            m_Method = method;
            DocType = new EgdConfigDocType[] { docType };
            ProducerId = new uint[] { producerId };
            Active = active;

            m_RequestBodyBytes = null;
            m_RequestBodyString = null;


            StartQueryString();
            AppendToQuery( "Active", Active );


            if( string.CompareOrdinal( m_Method, "GET" ) == 0 )
            {
               m_ExpectXmlErrorObject = false;
            }
            else if( string.CompareOrdinal( m_Method, "HEAD" ) == 0 )
            {
               m_ExpectXmlErrorObject = false;
            }
            else
            {
               m_ExpectXmlErrorObject = true;
            }
         }

         protected EgdRequest( ConfigActions action, string method, UInt32 producerId,  bool active )
            : this( action, method, EgdConfigDocType.Unknown, producerId, active )
         {
         }

         protected EgdRequest( ConfigActions action, string method, bool active )
            : this( action, method, EgdConfigDocType.Unknown, 0, active )
         {
         }
         protected EgdRequest( ConfigActions action, string method )
         {
            Action = action;
            m_Method = method;

            m_RequestBodyBytes = null;
            m_RequestBodyString = null;

            StartQueryString();
         }

         public bool ExpectXmlErrorObject
         {
            get
            {
               return m_ExpectXmlErrorObject;
            }
         }
         /// <summary>
         /// Request method GET, POST, etc
         /// </summary>
         public string Method
         {
            get
            {
               return m_Method;
            }
         }

         /// <summary>
         /// URL path, not including the (optional) parameters
         /// that follow it.
         /// </summary>
         internal string Path
         {
            get
            {
               if( m_PathString == null )
               {
                  return string.Empty;
               }
               return m_PathString;
            }
         }

         /// <summary>
         /// The body for a POST.  If null or empty, the PUT
         /// is very short
         /// </summary>
         public byte[] RequestBodyBytes
         {
            get
            {
               return m_RequestBodyBytes;
            }
            set
            {
               m_RequestBodyString = null;
               m_RequestBodyFirstChars = null;
               m_RequestBodyBytes = value;
            }
         }

         public byte[] RequestBodyFirstChars
         {
            get
            {
               return m_RequestBodyFirstChars;
            }
            set
            {
               m_RequestBodyString = null;
               m_RequestBodyBytes = null;
               m_RequestBodyFirstChars = value;
            }
         }

         public FileStream Reader
         {
            get
            {
               return m_Reader;
            }
            set
            {
               m_Reader = value;
            }
         }

         public long ReaderFileBytes
         {
            get
            {
               return m_ReaderFileBytes;
            }
            set
            {
               m_ReaderFileBytes = value;
            }
         }

         public string RequestBodyString
         {
            get
            {
               return m_RequestBodyString;
            }
            set
            {
               m_RequestBodyBytes = null;
               m_RequestBodyString = value;
               if( value == string.Empty )
               {
                  m_RequestBodyString = null;
               }
            }
         }
         /// <summary>
         /// Whether the response body is expected to be binary
         /// </summary>
         public bool ExpectBinaryResponse
         {
            get
            {
               return m_ExpectBinaryResponse;
            }
         }
         public void AppendHeader( string hdrName, string hdrValue )
         {
            m_Headers.Add( hdrName, hdrValue );
         }

         public static EgdRequest MakeGetVersion()
         {
            EgdRequest rqst = new EgdRequest( ConfigActions.GetVersion, "GET" );
            rqst.m_ExpectXmlErrorObject = true;
            return rqst;
         }

         /// <summary>
         /// Create a GET request to fetch the document using
         /// RESTful-ish style arguments.
         /// </summary>
         /// <param name="httpClient">The http client to which the GET request
         /// will be authored.</param>
         /// <param name="docType">THe type of document being requested</param>
         /// <param name="producerId">The producer ID of that document</param>
         /// <param name="active">Whether the active configuration is fetched</param>
         /// 
         /// <param name="clientsConfigTime"> Null if the request should always get the object</param>
         /// Not null to only retreive the object if the object's modified timestamp on the server
         /// is greater (aka later in time) than the timestamp parmaeter.
         /// Also, know what protocl 3.04 says about connection-headers before sending this.
         /// 
         /// <param name="incremental">time spec is the base time to incremental data.</param>
         /// <returns>The GET requst.</returns>
         public static EgdRequest MakeGetDocument( EgdHttpClient httpClient, EgdConfigDocType docType, UInt32 producerId,
                                                     bool active,
                                                     IEgdTimeSpec clientsConfigTime,
                                                     bool incremental)
         {
            if (docType == EgdConfigDocType.ConfigurationSummary)
            {
               producerId = 0;
            }
            ConfigActions rqstAction = incremental ? ConfigActions.GetDocIncremental : ConfigActions.GetDoc;
            EgdRequest rqst = new EgdRequest( rqstAction, "GET", docType, producerId, active );

            if( clientsConfigTime == null || 
               (clientsConfigTime.Seconds == 0
               && clientsConfigTime.Nanoseconds == 0))
            {
               return rqst;
            }

            rqst.AppendToQuery( "ConfigTimeSecs", clientsConfigTime.Seconds );
            rqst.AppendToQuery( "ConfigTimeNSecs", clientsConfigTime.Nanoseconds );

            string clientStr = string.Format( "\"ConfigTime:{0},{1}\"", clientsConfigTime.Seconds, clientsConfigTime.Nanoseconds );

            rqst.m_Headers = new WebHeaderCollection();

            if( httpClient.m_UseExtensionForNotModifiedConfigTime )
            {
               rqst.m_Headers.Set( "If-Match", clientStr);
               rqst.m_Headers.Set( "X-ConfigTime", "Prefer204" );
            }

            return rqst;
         }

         /// <summary>
         /// Transmit a document to the specified path.
         /// </summary>
         /// <param name="docType">The type of document.</param>
         /// <param name="producerId">The document producer ID (or 0 for the SCID)</param>
         /// <param name="active"></param>
         /// <param name="overwrite">Whether existing content may be overwritten</param>
         /// <param name="xmlContent">The document content, which includes the
         /// document header, which should be consistent with the type/pid
         /// over the wire</param>
         /// <returns>The create PUT request</returns>
         public static EgdRequest MakePutDocument( EgdConfigDocType docType, UInt32 producerId,
             bool active, bool overwrite, string xmlContent )
         {
            EgdRequest rqst = new EgdRequest( ConfigActions.PostDoc, "POST", docType, producerId, active );
            rqst.AppendToQuery( "Overwrite", overwrite );

            rqst.RequestBodyString = xmlContent;
            rqst.m_Headers = new WebHeaderCollection();

            rqst.m_Headers.Set( "Content-Type", "text/xml" );
            return rqst;
         }
         /// <summary>
         /// Create a DELETE /Doc request the specifies the producer ID
         /// and document type to be deleted.  The combination of the PID
         /// and document type reference the proper document in the DB.
         /// </summary>
         /// <param name="docType">The document type to delete</param>
         /// <param name="producerId">The producer ID of the document to delete</param>
         /// <param name="active">Ignored for device delete.</param>
         /// <returns>The DELETE request</returns>
         public static EgdRequest MakeDeleteDocument( EgdConfigDocType docType, UInt32 producerId,
             bool active )
         {
            EgdRequest rqst = new EgdRequest( ConfigActions.DeleteDoc, "DELETE", docType, producerId, active );
            return rqst;
         }

         /// <summary>
         /// Create a DELETE /Devices request to delete anything with the specified
         /// PID.  This removes any configuration documents that need to be deleted
         /// with a device when it's put into service and begins running with a new
         /// configuration instance.
         /// </summary>
         /// <param name="producerId">Specifies the device PID to delete</param>
         /// <param name="active"> Must be true</param>
         /// <returns>A DELETE request</returns>
         public static EgdRequest MakeDeleteDevice( UInt32 producerId,
             bool active )
         {
            EgdRequest rqst = new EgdRequest( ConfigActions.DeleteDevice, "DELETE", producerId, active );
            return rqst;
         }

         /// <summary>
         /// Create a DELETE all devices request that removes all of the devices
         /// from the data repository.
         /// </summary>
         /// <param name="active">Must be true</param>
         /// <returns>a DELETE request</returns>
         public static EgdRequest MakeDeleteAllDevices( bool active )
         {
            EgdRequest rqst = new EgdRequest( ConfigActions.DeleteAllDevices, "DELETE", active );
            return rqst;
         }

         /// <summary>
         /// Create a GET /Backup request to get a zip file of the configuration contents
         /// by specifying arrays of PIDs and document types.  Use null to include all PIDs
         /// for the specified type(s), and/or all document types for the specified PIDs.
         /// </summary>
         /// <param name="active">Active vs. NewConfig</param>
         /// <param name="producerIds">List of PIDs to include</param>
         /// <param name="docTypes">List of config types to include</param>
         /// <returns>The make backup documents EgdRequest</returns>
         public static EgdRequest MakeBackupDocuments( bool active, UInt32[] producerIds, EgdConfigDocType[] docTypes)
         {
            EgdRequest req = new EgdRequest( ConfigActions.BackupDocs, "GET", producerIds,
                                               docTypes, active);
            req.m_ExpectBinaryResponse = true;
            req.m_Headers = new WebHeaderCollection();
            req.m_Headers.Set( "Accept", "application/zip" );
            return req;
         }
         /// <summary>
         /// Create a POST RestoreDocuments request that sends zipped
         /// configuration content to the server.
         /// </summary>
         /// <param name="active">contents sent to active or newConfig</param>
         /// <param name="zippedContent">The zipped content</param>
         /// <returns>constructed Http request for RestoreDocuments</returns>
         public static EgdRequest MakeRestoreDocuments( bool active, byte[] zippedContent)
         {
            EgdRequest req = new EgdRequest( ConfigActions.RestoreDocs, "POST", active);
            req.RequestBodyBytes = zippedContent;
            req.m_Headers = new WebHeaderCollection();
            req.m_Headers.Set( "Content-Type", "application/zip" );
            return req;
         }
         /// <summary>
         /// Create a GET request for a file with the given virtual path.
         /// </summary>
         /// <param name="virtualPath">The virtual path to GET</param>
         /// <returns>The GET request</returns>
         public static EgdRequest MakeGetBinaryFile( string virtualPath )
         {
             EgdRequest rqst = new EgdRequest(ConfigActions.GetDoc, "GET" );
             // files have not pid or doctype
             rqst.m_PathString = virtualPath;

             // treat the response as a possible binary response
             rqst.m_ExpectBinaryResponse = true;

             rqst.m_Headers = new WebHeaderCollection();

             return rqst;
         }


         /// <summary>
         /// Create a POST /Files/FILE request to update a
         /// file at a specific virtual path, including all
         /// directories between the root /Files/ and the file
         /// name.
         /// </summary>
         /// <param name="virtualPath">The virtual path, like /Files/Images/gpage.jpg</param>
         /// <param name="fileContent">The file contents</param>
         /// <returns></returns>
         public static EgdRequest MakePutBinaryFile(string virtualPath, byte[] fileContent)
         {
             EgdRequest rqst = new EgdRequest(ConfigActions.PostDoc, "POST");
             rqst.m_PathString = virtualPath;

             rqst.RequestBodyBytes = fileContent;

             rqst.m_Headers = new WebHeaderCollection();
             rqst.m_Headers.Set("Content-Type", "image");
             return rqst;
         }

         /// <summary>
         /// Make a DELETE /Files/path   request to delete a file
         /// specified at a given virtual path location
         /// ;Does not requre a last-modified date.
         /// </summary>
         /// <param name="virtualPath">The server-relative path to delete</param>
         /// <returns></returns>
         public static EgdRequest MakeDeleteBinaryFile(string virtualPath)
         {
             EgdRequest rqst = new EgdRequest(ConfigActions.DeleteDoc, "Delete");
             rqst.m_PathString = virtualPath;

             rqst.m_Headers = new WebHeaderCollection();
             rqst.m_Headers.Set("Content-Type", "image");
             return rqst;
         }


         #region Private and internal methods for building URLs
         protected void StartQueryString()
         {
            m_QueryString = null;
            if( Action != ConfigActions._Invalid)
            {
               AppendToQuery( "Action", Action);
            }

            if( this.ProducerId != null )
            {
               if( this.ProducerId.GetLength( 0 ) == 1 )
               {
                  AppendToQuery( "ProducerID", this.ProducerId[0] );
               }
               else
               {
                  string idList = ProducerId[0].ToString( "d" );
                  for( int index = 1; index < ProducerId.GetLength( 0 ); index++ )
                  {
                     idList += ";" + ProducerId[index].ToString( "d" );
                  }
                  AppendToQuery( "ProducerIDs", idList );
               }
            }

            if( this.DocType != null )
            {
               if( this.DocType.GetLength( 0 ) == 1 )
               {
                  AppendToQuery( "Type", this.DocType[0] );
               }
               else
               {
                  string docTypeList = DocType[0].ToString();
                  for( int index = 1; index < DocType.GetLength( 0 ); index++ )
                  {
                     docTypeList += ";" + DocType[index].ToString();
                  }
                  AppendToQuery( "DocTypes", docTypeList );
               }
            }
         }

         protected void AppendToQuery( string name, bool val )
         {
            if( m_QueryString == null )
            {
               m_QueryString = "?" + name + "=" + val.ToString().ToLower();
            }
            else
            {
               m_QueryString += "&" + name + "=" + val.ToString().ToLower();
            }
         }
         protected void AppendToQuery( string name, object val )
         {
            if( m_QueryString == null )
            {
               m_QueryString = "?" + name + "=" + val;
            }
            else
            {
               m_QueryString += "&" + name + "=" + val;
            }
         }

         internal static string MakeServerPath( string basePath, string urlPath )
         {
            if( string.IsNullOrEmpty( urlPath ) )
            {
               return basePath;
            }

            if( urlPath[0] == '/' ) // absolute path
            {
               return urlPath;
            }
            else
            {
               if( basePath[basePath.Length - 1] == '/' )
               {
                  // slash added already
                  return basePath + urlPath;
               }
               else
               {
                  return basePath + "/" + urlPath;
               }
            }
         }


         #endregion
         /// <summary>
         /// Make the web request.  Allows the setting of some standard client-build
         /// items, then configures it to be transmittd as part of this configuration request.
         /// </summary>
         /// <param name="serverIpAddress">The server IP</param>
         /// <param name="serverPort">The server port</param>
         /// <param name="serverBasePath">The GEconfigService VRoot subdirectory</param>
         /// <returns></returns>
         public HttpWebRequest MakeWebRequest( string serverIpAddress, int serverPort, 
            string serverBasePath )
         {
            string requestUrl = "http://" +
                serverIpAddress +
                ":" +
                serverPort +
                MakeServerPath( serverBasePath, m_PathString )
                + m_QueryString;

            Uri serverUri = new Uri( requestUrl );


            HttpWebRequest retReq = (HttpWebRequest)WebRequest.Create( serverUri );

            retReq.Method = this.Method;

            if( m_Headers != null )
            {
               foreach( string key in m_Headers.AllKeys )
               {
                  if( !WebHeaderCollection.IsRestricted( key ) )
                  {
                     retReq.Headers.Set( key, m_Headers[key]);
                  }
               }
               retReq.Accept = m_Headers["Accept"];
               retReq.ContentType = m_Headers["Content-Type"];
            }

            return retReq;

         }
         #endregion
      }

#endregion
      
   }  // End of class EgdHttpClient
}
