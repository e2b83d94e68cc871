using EgdCfgClientLibrary;
using System;
using System.Net;

namespace CalleRia.EgdConfig
{
   /// <summary>
   /// This is a class to help implement the IHasLastConfigError interface in any
   /// other interface or class. It is provided as a convenience for those who do
   /// not desire the use of multiple inheritance.
   /// </summary>
   public abstract class HasLastConfigErrorBase : IHasLastError
   {
      public HasLastConfigErrorBase()
      {
          // The invalid configstatus code is the starting state, so IsError reports false until an
          // error is set.
          m_LastError = new ConfigStatus(ConfigStatusCode.CSC_INVALID_CONFIGSTATUS_ERROR); // INVALID_CONFIGSTATUS_ERROR
      }

      //////// --------------------         Methods of IHasLastError           --------------------

      public IConfigStatus LastError
      {
          get
          {
              lock(m_LastErrorSync)
              {
                  // Returns a copy so a caller cannot change the stored error outside the lock.
                  return new ConfigStatus(m_LastError);
              }
          }
      }

      public EgdCfgClientLibrary.ConfigStatusCode LastErrorCode
      {
          get
          {
              lock(m_LastErrorSync)
              {
                  return m_LastError.ErrorCode;
              }
          }
      }

      public string LastErrorMsg
      {
         get
         {
            lock(m_LastErrorSync)
            {
                return m_LastError.DebugMsg;
            }
         }
      }

      //////// --------------------         Methods of IConfigCommunication           --------------------

      /// <summary>
      /// Clear the information about the last error
      /// </summary>
      public void ClearLastError ()
      {
         lock(m_LastErrorSync)
         {
             m_LastError.Clear();
         }
      }
      //////// --------------------           Helper Methtods             --------------------

    /// <summary>
    /// Format the debug message with its parameters and keep the parameters as strings
    /// </summary>
    /// <param name="debugMsg">format string of the debug message</param>
    /// <param name="msgParameters">parameters of the format string</param>
    private void SetDebugMessage(string debugMsg, params object[] msgParameters)
    {
        lock (m_LastErrorSync)
        {
            try
            {
                m_LastError.DebugMsg = string.Format(debugMsg, msgParameters);
            }
            catch (Exception ex)
            {
                // A bad format string or a parameter mismatch must not lose the error being
                // recorded, so the raw format string is kept instead.
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception formatting error paramaters: " + ex.Message);
                m_LastError.DebugMsg = debugMsg;
            }

            // A string[] is stored as it is, and a null array stays null; any other array is
            // turned into strings one element at a time.
            if (msgParameters == null || msgParameters is string[])
            {
                m_LastError.MsgParameters = (string[])msgParameters;
            }
            else
            {
                string[] parameters = new string[msgParameters.Length];
                for (int i = 0; i < msgParameters.Length; i++)
                {
                    if (msgParameters[i] == null)
                    {
                        // Null elements stay null instead of becoming empty strings, so a caller
                        // can tell a missing parameter from an empty one.
                        parameters[i] = null;
                    }
                    else
                    {
                        parameters[i] = msgParameters[i].ToString();
                    }
                }
                m_LastError.MsgParameters = parameters;
            }
        }
    }

   /// <summary>
   /// <para>
   /// Create a ConfigStatus object based on a throwned exception, HTTP request phase, expectation of the response body
   /// and the http response and response body.
   /// </para>
   /// <para>
   /// ConfigStatus's contents depend of the parameters passed.
   /// <ul>
   /// <li>if resp contains an acceptable HTTP status code the contents of the ConfigStatus object starts out simple,
   /// just contains the specified HTTP status code.</li>
   /// <li>it shall be complemented by additional information if a error encountered that had an associated exception argument
   /// was specified. In such a case related exception is also recorded.</li>
   /// <li>it shall be complemented by addition information if a error is encountered based on the content of the
   /// http response.  It shall be either an error code or a empty string. In the case of a error code this
   /// is looked up in the resource file of the application or library that is assembled from this code.</li>
   /// </ul>
   /// </para>
   /// </summary>
   /// <param name="ex"> May be null!  indicates if an exception was encountered.</param>
   /// <param name="req"> a sent WebRequest, required to be non-null </param>
   /// <param name="expectXmlErrorObject">
   /// (requestPhase) true, when we are sending a query and expect to get response with content containing XML error object
   /// false when we are sending a command or querying with Accept header not requiring XML error object
   /// </param>
   /// <param name="resp"> maybe an HTTP response may be null if none was received, maybe not HTTP response </param>
   /// <param name="httpRespBody"> maybe received HTTP response content  may be null if none was received </param>
   public static ConfigStatus CreateConfigStatus( System.Exception ex, HttpWebRequest req, bool expectXmlErrorObject, HttpWebResponse resp, string httpRespBody)
   {
       // Start from the general internal error so any path that sets nothing more specific still
       // reports a failure, and keep the exception whatever happens next.
       ConfigStatus newStatus = new ConfigStatus(ConfigStatusCode.InternalError);
       newStatus.RelatedException = ex;

       if (resp != null)
       {
           newStatus.HttpStatusCode = (int)resp.StatusCode;
           // Any 2xx code counts as success. Clear() drops the related exception and any message,
           // so the HTTP code is written again right after clearing.
           if (newStatus.HttpStatusCode>= 200 && newStatus.HttpStatusCode<300)
           {
               // if we got 200 - something, response is fine
               newStatus.Clear();
               newStatus.HttpStatusCode = (int)resp.StatusCode;
               // => we don't know what exception abount communications failure to report
               newStatus.ErrorCode = ConfigStatusCode.CSC_INTERNAL_NO_ERROR;
               // A success with no XML error object expected needs no look at the body, the
               // exception or the web status, so it returns here.
               if (!expectXmlErrorObject)
               {   // no need to parse the contents, this is success
                   return newStatus;
               }
           } // the targeted IPLT returns some other success codes, but we don't use them
           else if ((resp.StatusCode == HttpStatusCode.NotModified) ||  // 304 special success code, targeted IPLT does not use for now
                    (resp.StatusCode == HttpStatusCode.NoContent) )  // 204 special success code, IPLT uses it to cancel actions
           { // HTTP communications succeeded
              // A 204 or 304 is not in the 2xx range checked above, so it is mapped to a cancelled
              // action instead of success.
              newStatus.ErrorCode = ConfigStatusCode.CSC_TO_RESEND_ACTION_CANCELLED;
           }
           // if some HTTP response was received, parsing of the content can be attempted
       }

       // The body is only treated as an XML error object when the content type says XML; any other
       // body is only noted in the message at the end.
       bool parseResponseContent = false;
       if (resp != null)
       {
           // contents can be parse when received with content of XML type
           string cType = resp.ContentType.ToLower(System.Globalization.CultureInfo.InvariantCulture);
           // The content type was lowered with the invariant culture, so a prefix test in lower
           // case is enough; a charset suffix such as "; charset=utf-8" still matches.
           if (cType.StartsWith("text/xml")||
               cType.StartsWith("xml")) // for sure capital XML shall not be here
           {
               parseResponseContent = true;
           }
       }

       if (parseResponseContent)
       {
           // A successful parse takes the error code from the device reply. Only when it gives no
           // message is the code name used as the message, and the checks below then still run.
           if (newStatus.ParseXml(httpRespBody))
           {  // xml parsed as error object has been report, use it's error code and dbg message
               if (newStatus.DebugMsg != null && newStatus.DebugMsg.Length > 0)
               {
                   return newStatus;
               }
               // no debug message, take generic one from error number
               newStatus.DebugMsg = newStatus.ErrorCode.ToString();
           }
           else
           {
            /// XML was expected and content was received, however we did not receive a valid error response
               if (expectXmlErrorObject)
               {
                   // A null body is not reported as invalid XML; it falls through to the exception
                   // and HTTP status handling instead.
                   if (httpRespBody != null)
                   {
                       newStatus.ErrorCode = ConfigStatusCode.XML_PARSE_ERROR;
                       newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_ExceptionReadingXmlString, "");
                       return newStatus;
                   }
               }
           }
       }

       //  In this phase, the status is most probably or InternalError or General OK.
       // Handling only exceptions that are actually caused by failures to communicate.
       // Mostly we want to capture and report various HttpWebExceptions.

         // Throw new exceptions with logging these cases
         // or report the cases when exception not thrown, but the program seemingly wants to try again
         // and problem requires admin support
       string name = ex == null ? "" : ex.Message;
       // req must be non-null here; the host is put into every connection failure message.
       string host = req.RequestUri.Host;
       // Success is the default, so an exception that is not a WebException, or no exception at
       // all, goes to the default branch below.
       WebExceptionStatus webExcStatus = WebExceptionStatus.Success; // to be ready, "default" can be changed below
       WebException webEx = ex as WebException;
       if (webEx != null)
       { // WEB exceptions states are used now instead of http resp
         // when received WEB exceptions they have priority
           webExcStatus = webEx.Status;           // set an error code
       }

        // Find out whether there was any exception about communications

            // Throw new exceptions with logging these cases
            // or report the cases when exception not thrown, but the program seemingly wants to try again
            // and problem requires admin support
            switch( webExcStatus)
            {
                  case WebExceptionStatus.ConnectFailure :
                      newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsgHttp_ConnectFailure, host, name);
                      newStatus.ErrorCode = ConfigStatusCode.NotConnected;
                      break;
                  case WebExceptionStatus.ConnectionClosed :
                  case WebExceptionStatus.KeepAliveFailure: // as if connection was closed
                      newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsgHttp_ConnectionClosed, host, name);
                      newStatus.ErrorCode = ConfigStatusCode.NotConnected;
                      break;
                  case WebExceptionStatus.NameResolutionFailure :
                      newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsgHttp_NameResolutionFailure, host, name);
                      newStatus.ErrorCode = ConfigStatusCode.NameResolutionFailure;
                      break;
                  case WebExceptionStatus.SendFailure :
                      newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsgHttp_SendFailure, host, name);
                      newStatus.ErrorCode = ConfigStatusCode.SendFailure;
                      break;
                  case WebExceptionStatus.ReceiveFailure :
                      newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsgHttp_ReceiveFailure, host, name);
                      newStatus.ErrorCode = ConfigStatusCode.ReceiveFailure;
                      break;
                  case WebExceptionStatus.Timeout :
                      // A timeout reuses the receive failure message text but keeps its own
                      // timeout code.
                      newStatus.SetDebugMsg(EgdCoeConfigResources.ErrorMsgHttp_ReceiveFailure, host, name);
                      newStatus.ErrorCode = ConfigStatusCode.Timeout;
                      break;
                  case WebExceptionStatus.Success :
                      // success, but no response is included otherwise it would get unexpected content error
                      // for now not handling also WebExceptionStatus.MessageLengthLimitExceeded - not expected it can occur in our cases and is not supported by .NET4
                  default:// not handling here as type of exception that impacts senduing of requests, if it happened
                      // With no mapped web status, the HTTP status description, or the status code
                      // name when there is none, is appended to any message already set.
                      if (resp!=null)
                      {
                         if (resp.StatusDescription != null && resp.StatusDescription.Length > 0)
                         {
                            newStatus.DebugMsg += resp.StatusDescription;
                         }
                         else
                         {
                            newStatus.DebugMsg += resp.StatusCode.ToString();
                         }
                      }
                      break;
            }// else other possible exceptions are reported as various type of internal errors

            // if we don't have some other debug message that above, use name of the above exception
            if (newStatus.DebugMsg == null || newStatus.DebugMsg.Length == 0)
            {
               // name is an empty string when ex is null, so DebugMsg is never left null after
               // this point.
               newStatus.DebugMsg =  name; // to have a string even in ex==null case
            } // else some more detailled dbg message reports, if possible

            // Errors with resp may define more specific three above errors
            if (newStatus.ErrorCode == ConfigStatusCode.InternalError && resp != null)
            {
                // Only a status still at the general internal error is refined from the HTTP code,
                // so a code set from the XML reply or the web exception status above is kept.
                switch(resp.StatusCode)
                {
                   case HttpStatusCode.Unauthorized : // 401
                   case HttpStatusCode.PaymentRequired : // 402
                       // 401 and 402 keep the general internal error code on purpose; only their
                       // message comes from the response.
                       break;
                   case HttpStatusCode.NotFound :  // 404
                       newStatus.ErrorCode = ConfigStatusCode.CSC_RESOURCE_NOT_FOUND;
                       break;
                   case HttpStatusCode.BadRequest :  // 400
                       newStatus.ErrorCode = ConfigStatusCode.CSC_RESOURCE_BAD_REQUEST;
                       break;
                   case HttpStatusCode.NotImplemented :  // 501
                       newStatus.ErrorCode = ConfigStatusCode.CSC_RESOURCE_METHOD_NOT_SUPPORTED;
                       break;
                   case HttpStatusCode.Forbidden  :  // access denied
                       newStatus.ErrorCode = ConfigStatusCode.CSC_RESOURCE_NO_ACCESS;
                       break;
                }
            }

             // invalid response adjusts interpretation
            if ( resp != null && (! parseResponseContent) &&  httpRespBody != null && httpRespBody.Length > 0)
            {
                // A non-empty body that was not XML adds a note to whatever message was built,
                // because its content was not looked at.
                newStatus.DebugMsg = newStatus.DebugMsg + " " + EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_HttpContentNotXml;
            }

       return newStatus;
   }

    /// <summary>
    /// Receive an exception, but pass any ConfigStatusException directly.  This enables us to support
    /// the common case of a method returning a IHasLastConfigError, but throwing an exception to
    /// present unusual conditions.
    /// </summary>
    /// <param name="ex"></param>
    protected void SetLastError(Exception ex)
   {
       // capture the error conditions without exceptions
       // preserve ConfigStatus Errors directly.
       if (ex is ConfigStatusException)
        {
            // A ConfigStatusException already carries a full status, which is copied as it is
            // instead of being wrapped as an internal error.
            SetLastError(((ConfigStatusException)ex).ConfigStatus);
            return;
        }
        lock(m_LastErrorSync)
        {
            // The parameters are cleared so parameters from an earlier error are not paired with
            // this new message.
            m_LastError.ErrorCode = ConfigStatusCode.InternalError;
            m_LastError.DebugMsg = ex.GetType().Name + " - " + ex.Message;
            m_LastError.MsgParameters = null;
            m_LastError.RelatedException = ex;
        }
    }

    /// <summary>
    /// Receive an exception and a configuration error code
    /// </summary>
    /// <param name="ex">Exception that triggered this action</param>
    /// <param name="code">configStatus error and general code</param>
    protected void SetLastError(Exception ex, ConfigStatusCode code)
    {
        SetLastError(ex, code, null);
    }

    /// <summary>
    /// Receive an exception, a configuration error code and an optional override of the exception message.
    /// </summary>
    /// <param name="ex">Exception that triggered this action</param>
    /// <param name="code">Configuration status error and general code </param>
    /// <param name="debugMsg">Override debug message from the exception</param>
    protected void SetLastError(Exception ex, ConfigStatusCode code, string debugMsg)
    {
        // Fills in everything from the exception first, then overrides the code and, if one is
        // given, the message. This takes the lock twice, so other threads can briefly see the
        // middle state.
        SetLastError(ex);
        lock(m_LastErrorSync)
        {
            m_LastError.ErrorCode = code;
            if (debugMsg != null)
            {
                m_LastError.DebugMsg = debugMsg;
            }
        }
    }

    /// <summary>
    /// Receive an exception, but pass any ConfigStatusException directly.
    /// This version is used when no configuration status error was retrieved, to format
    /// an appropriate debug message.
    /// </summary>
    /// <param name="ex">
    /// If a ConfigStatusException is passed directly without further change.
    /// other exceptions are used as related exception
    /// </param>
    /// <param name="debugMsg">debug message, if the argument ex is of another type than ConfigStatusException</param>
    /// <param name="msgParameters">These are used to format the debug message</param>
    protected void SetLastError(Exception ex, string debugMsg, params object[] msgParameters)
    {
        if (ex is ConfigStatusException)
        {
            SetLastError(((ConfigStatusException)ex).ConfigStatus);
            return;
        }
        lock (m_LastErrorSync)
        {
            m_LastError.ErrorCode = ConfigStatusCode.InternalError;
            // The exception type and message become part of the format string, so braces in
            // ex.Message can make string.Format fail. SetDebugMessage then falls back to the
            // unformatted text.
            SetDebugMessage(debugMsg + " " + ex.GetType().Name + " - " + ex.Message, msgParameters);
            m_LastError.RelatedException = ex;
        }
    }

    protected void SetLastError (ConfigStatusCode code, string debugMsg)
    {
        lock(m_LastErrorSync)
        {
            m_LastError.ErrorCode = code;
            m_LastError.DebugMsg = debugMsg;
            m_LastError.MsgParameters = null;
        }
    }

    /// <summary>
    /// Receive a configuration error code and a message format string, and parameters
    /// </summary>
    /// <param name="code"></param>
    /// <param name="debugMsg"></param>
    protected void SetLastError (ConfigStatusCode code, string debugMsg, params object[] msgParameters)
    {
        // The code and the message are set under two separate lock scopes, so a reader can briefly
        // see the new code with the old message.
        lock(m_LastErrorSync)
        {
            m_LastError.ErrorCode = code;
        }
        SetDebugMessage(debugMsg, msgParameters);
    }

    /// <summary>
    ///  Receive an ICondigStatus structure as content without further processing
    /// </summary>
    /// <param name="err"></param>
    protected void SetLastError(IConfigStatus err)
    {
        lock(m_LastErrorSync)
        {
            // Copies the content into the object this instance owns, so later changes to err do
            // not reach LastError.
            m_LastError.Copy(err);
        }
    }

    /// <summary>
    ///  Receive ICondigStatus content - set HTTP status code only
    /// </summary>
    /// <param name="httpStatus"></param>
    protected void SetLastErrorHttpStatus(HttpStatusCode httpStatus)
    {
        lock (m_LastErrorSync)
        {
            m_LastError.HttpStatusCode = (int)httpStatus;
        }
    }

    private ConfigStatus m_LastError;
    /// <summary>
    /// Every read and write of m_LastError takes this lock. The lock is re-entrant on the same
    /// thread, which SetDebugMessage relies on when called from a locked section.
    /// </summary>
    private object m_LastErrorSync = new object();

    public bool IsError()
    {
        lock (m_LastErrorSync)
        {
            // Any code other than the starting invalid code counts as an error, including a code
            // set by CreateConfigStatus for success. ClearLastError only counts if Clear() puts
            // that code back.
            return (m_LastError.ErrorCode != ConfigStatusCode.CSC_INVALID_CONFIGSTATUS_ERROR);
        }
    }

   }
}
