using System;
using System.Collections;
using System.IO;
using System.Text;
using QuataTro.Automation;
using QuataTro.Util;

using CalleRia.EgdConfig;

using EgdCfgClientLibrary;


namespace CalleRia.EgdConfig {
    /// <summary>
    /// Summary description for EgdDocumentAccessor.
    /// </summary>
    public class EgdDocumentAccessor : HasLastConfigErrorBase {
        /// <summary>
        /// Maps each XML root element name to the class built for it, so a reader can pick the type
        /// from the document itself. This runs once, before any instance or static member is used.
        /// EGDStatus and EGDError both decode to ConfigStatus, and BrabeLorExchangeInfo and
        /// ExchangeHighWaterMarkInfo both decode to BrabeLorExchangeInfo.
        /// </summary>
        static EgdDocumentAccessor() {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdConsumedData), "ConsumedData");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdGuiDevice), "GuiDevice");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdProfile), "EGDProfile");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdProducedData), "ProducedData");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdCoeConfigurationSummary), "ConfigurationSummary");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdUnboundVariables), "UnboundVariables");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdSymbolTable), "EgdSymbolTable");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(ConfigStatus), "EGDStatus");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(ConfigStatus), "EGDError");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorDeviceInfo), "BrabeLorDeviceInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorFormatSpecMeasSysInfo), "BrabeLorFormatSpecMeasSysInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSymInfo), "BrabeLorSymInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdAlarmClasses), "AlarmClasses");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorExchangeInfo), "BrabeLorExchangeInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorExchangeInfo), "ExchangeHighWaterMarkInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorExchInfo), "BrabeLorExchInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSymbolTable), "BrabeLorSymbolTable");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSystemInfo), "BrabeLorSystemInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorGuiDeviceInfo), "BrabeLorGuiDeviceInfo");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdSymbolTableDelta), "EgdSymbolTableDelta");
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdAlarmFeatures), "AlarmFeatures");
        }



        /// <summary>
        ///     Default constructor; errors are not caught.
        /// </summary>
        public EgdDocumentAccessor()
            : this(false) {
        }





        /// <summary>
        /// Set by CreateXmlParser and cleared by CleanUpAfterXmlParse, so it is only non-null while
        /// a parse is in progress.
        /// </summary>
        private string m_XmlSource;
        private bool m_XmlSourceIsFile;
        /// <summary>
        /// Public field as well as a property; both read and write the same flag.
        /// </summary>
        public bool m_AutoClearXmlEvents = true;
        private bool m_CatchErrors;
        /// <summary>
        /// Null means no events were recorded since the last clear. It is created lazily by
        /// OnXmlReaderEvent or CleanUpAfterXmlParse.
        /// </summary>
        private ArrayList m_XmlEvents;

        /// <summary>
        /// When catchErrors is true, load and write failures are stored as the last error instead
        /// of being rethrown.
        /// </summary>
        public EgdDocumentAccessor(bool catchErrors) {
            ClearLastError();

            CatchErrors = catchErrors;
        }





        #region AutoClearXmlEvents
        /// <summary>
        /// If true, automatically clears our xml events at the end of an XML load.  This behavior may be disabled
        /// in order to allow interrogation of the xmlevents after an xml load.
        /// </summary>
        public bool AutoClearXmlEvents {
            get {
                return m_AutoClearXmlEvents;
            }
            set {
                m_AutoClearXmlEvents = value;
            }
        }
        #endregion


        #region CatchErrors
        public bool CatchErrors {
            get { return m_CatchErrors; }
            set { m_CatchErrors = value; }
        }
        #endregion

        #region ClearXmlEvents
        /// <summary>
        /// Sets the list to null rather than leaving it empty, because CleanUpAfterXmlParse treats
        /// null as "no errors occurred".
        /// </summary>
        public void ClearXmlEvents() {
            if (m_XmlEvents == null)
                return;

            m_XmlEvents.Clear();
            m_XmlEvents = null;
        }
        #endregion

        #region XmlEvents
        /// <summary>
        /// Returns an array of xml events that occurred during the most recent XML load.  May be called at the end of an xml load to determine
        /// if any errors occurred.
        /// </summary>
        public IXmlReaderEventArgs[] XmlEvents {
            get {
                // Never returns null, so callers can enumerate the result without a check.
                if (m_XmlEvents == null) {
                    return new IXmlReaderEventArgs[0];
                }

                IXmlReaderEventArgs[] args = (IXmlReaderEventArgs[])m_XmlEvents.ToArray(typeof(IXmlReaderEventArgs));
                return args;
            }
        }
        #endregion





        /// <summary>
        /// Returns null for any document type without a case here. LoadDocument reports that as
        /// DocTypeNotSupported, and LoadHeader falls back to a full load with no target object.
        /// </summary>
        public static IStandardEgdXmlDocument CreateEmptyObject(EgdConfigDocType docType) {
            IStandardEgdXmlDocument retObj = null;

            switch (docType) {
                case EgdConfigDocType.ConsumedData:
                    retObj = new EgdConsumedData();
                    break;
                case EgdConfigDocType.GuiDevice:
                    retObj = new EgdGuiDevice();
                    break;
                case EgdConfigDocType.EGDProfile:
                    retObj = new EgdProfile();
                    break;
                case EgdConfigDocType.ProducedData:
                    retObj = new EgdProducedData();
                    break;
                case EgdConfigDocType.ConfigurationSummary:
                    retObj = new EgdCoeConfigurationSummary();
                    break;
                case EgdConfigDocType.UnboundVariables:
                    retObj = new EgdUnboundVariables();
                    break;
                case EgdConfigDocType.SymbolTable:
                    retObj = new EgdSymbolTable();
                    break;
                case EgdConfigDocType.GeSymbolTable:
                    retObj = new BrabeLorSymbolTable();
                    break;
                case EgdConfigDocType.MasterSymbolTable:
                    retObj = new EgdMasterSymbolTable();
                    break;
                case EgdConfigDocType.FFAlarmTranslationTable:
                    retObj = new FFXTranslationTable();
                    break;
                default:
                    retObj = null;
                    break;
            }

            return retObj;
        }

        /// <summary>
        /// Returns the producer ID of an object supporting IStandardEgdXmlDocument.
        /// </summary>
        /// <param name="obj">pointer to an object, typically one supporting IStandardEgdXmlDocument</param>
        /// <returns>The producer ID, or 0 if the object does not support IStandardEgdXmlDocument.</returns>
        public uint GetProducerId(object obj) {
            if (obj is IStandardEgdXmlDocument) {
                return ((IStandardEgdXmlDocument)obj).ProducerId;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Checks if the given object is of the correct document type.  Returns true if it supports IStandardEgdXmlDocument and it matches
        /// the document type.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="docType"></param>
        /// <returns></returns>
        public bool CheckObjectType(object obj, EgdConfigDocType docType) {
            ClearLastError();

            // A document of the wrong type returns false without setting a last error. Only a
            // missing interface, including a null object, records an error.
            IStandardEgdXmlDocument doc = obj as IStandardEgdXmlDocument;
            if (doc != null) {
                return doc.DocType == docType;
            }

            string actualClassName = (obj == null) ? "" : obj.GetType().FullName;
            SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsgInterfaceNotSupported, actualClassName, "IStandardEgdXmlDocument");
            return false;
        }



        /// <summary>
        /// Loads an XML configuration document of the given type.
        /// </summary>
        /// <param name="docType">Document type to load.</param>
        /// <param name="xmlSource">Either the full path and filename of a file to load, or
        ///     a string to load.</param>
        /// <param name="sourceIsFile">true = source is a file to load.  false = source is a string
        ///     containing document to load.</param>
        /// <returns>Reference to the object, or null if there was an error or there is no configuration.</returns>
        /// Note! unless CatchErrors is true, exceptions may be thrown!
        public IStandardEgdXmlDocument LoadDocument(EgdConfigDocType docType, string xmlSource, bool sourceIsFile) {
            // Builds an empty instance of the requested type so the reader fills that object
            // instead of choosing a type from the root element.
            IStandardEgdXmlDocument obj = EgdDocumentAccessor.CreateEmptyObject(docType);
            if (obj == null) {
                SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.ErrorMsgDocumentTypeNotSupported, docType);
                return null;
            }

            return LoadDocument(obj, xmlSource, sourceIsFile);
        }

        /// <summary>
        /// Passing no target lets the reader pick the class from the root element registered in the
        /// static constructor.
        /// </summary>
        public IStandardEgdXmlDocument LoadDocument(string xmlSource, bool sourceIsFile) {
            return LoadDocument(null, xmlSource, sourceIsFile);
        }

        public IStandardEgdXmlDocument LoadDocument(object objToLoad, string xmlSource, bool sourceIsFile) {
            ClearLastError();
            object decodedObj = LoadNonstandardDocument(objToLoad, xmlSource, sourceIsFile);

            IStandardEgdXmlDocument decodedStdEgdObj = decodedObj as IStandardEgdXmlDocument;

            // If the load already recorded an error, that error is kept and null is returned.
            // Otherwise a decoded object that lacks the interface is reported as a parse error.
            if (decodedStdEgdObj == null && !this.IsError()) {
                string actualClassName = (decodedObj == null) ? "" : decodedObj.GetType().FullName;
                SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsgInterfaceNotSupported, actualClassName, "IStandardEgdXmlDocument");
                return null;
            }
            return decodedStdEgdObj;
        }

        /// <summary>
        /// Returns whatever object the reader builds, standard or not. On failure it returns null
        /// and the last error is set, or, unless CatchErrors is true, the exception propagates
        /// after cleanup.
        /// </summary>
        public object LoadNonstandardDocument(object objToLoad, string xmlSource, bool sourceIsFile) {
            ClearLastError();

            // An empty source is rejected before any file check, so an empty file name is reported
            // as missing content rather than a missing file.
            if (xmlSource == null || xmlSource.Length == 0) {
                SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_NoXmlContent);
                return null;
            }

            System.Exception exception = null;

            // The xml reader is closed in the finally block, because it is not closed when an error occurs
            // and would otherwise keep the source file open until it is garbage collected.

            XmlDocReader docReader = new XmlDocReader();
            object returnObj = null;
            IXmlTextReaderEx reader = null;
            StringReader sreader = null;

            try {
                try {
                    // If the caller has specified a file as the input and the file doesn't exist, return null.
                    // Otherwise, the XML reader parser will throw an exception and there will be no way of knowing
                    // the reason from the caller.
                    if (sourceIsFile && !System.IO.File.Exists(xmlSource)) {
                        SetLastError(ConfigStatusCode.INVALID_RESOURCE, EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_FileDoesNotExist, xmlSource);
                        return null;
                    }

                    // Up to 10 attempts 250 ms apart, about 2.25 s of waiting in total, to get
                    // past a file that another process briefly holds locked.
                    const int MaxRetries = 10;
                    int attempt = 0;
                    do {
                        try {
                            attempt++;
                            reader = CreateXmlParser(xmlSource, sourceIsFile, out sreader);

                            // A null result ends the load with no retry. The finally block still
                            // closes the reader.
                            returnObj = docReader.Read(reader, objToLoad);
                            if (returnObj == null) {
                                SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_NoXmlContent);
                                return null;
                            }
                            // Forces the loop to exit after a successful read.
                            attempt = MaxRetries;
                        } catch (Exception exc) {
                            // Closes the failed attempt's reader before the next attempt, so the
                            // file handle is released before retrying.
                            CloseReaders(ref reader, ref sreader);

                            // Malformed XML fails the same way every time, so only other
                            // exceptions, such as I/O sharing errors, are retried.
                            if (exc is XmlParseException || exc.InnerException is XmlParseException) {
                                // don't retry, it won't work.
                                throw;
                            }

                            if (attempt >= MaxRetries) {
                                // really, throw it this time, we failed.
                                throw;
                            }

                            // The 250 ms wait gives the other process time to release the file
                            // before the next attempt.
                            System.Threading.Thread.Sleep(250);
                        }
                    } while (attempt < MaxRetries);
                } catch (Exception ex) {
                    // Keeps the exception so the finally block can turn it into the last error.
                    // That happens even when the exception is rethrown.
                    exception = ex;
                    if (!CatchErrors)
                        throw;
                }
            } finally {
                // Runs on every path, including the early returns, so the readers are always
                // closed and recorded events become the last error.
                CleanUpAfterXmlParse(exception, reader, sreader);
                exception = null;
            }

            if (returnObj == null && !IsError()) {
                SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_NoXmlContent);
            }

            return returnObj;
        }



        /// <summary>
        /// Loads just the header information for an egd document.
        /// </summary>
        /// <param name="xmlSource">Either the full path and filename of a file to load, or
        ///     a string to load.</param>
        /// <param name="sourceIsFile">true = source is a file to load.  false = source is a string
        ///     containing document to load.</param>
        /// <returns></returns>
        public IStandardEgdXmlDocument LoadHeader(string xmlSource, bool sourceIsFile) {
            return LoadHeader(null, xmlSource, sourceIsFile);
        }

        /// <summary>
        /// Loads just the header information for an egd document.
        /// </summary>
        /// <param name="docType">EGD configuration document type.</param>
        /// <param name="xmlSource">Either the full path and filename of a file to load, or a string to load.</param>
        /// <param name="sourceIsFile">True indicates the parameter xmlSource is a file.</param>
        /// <returns></returns>
        public IStandardEgdXmlDocument LoadHeader(EgdConfigDocType docType, string xmlSource, bool sourceIsFile) {
            IStandardEgdXmlDocument obj = EgdDocumentAccessor.CreateEmptyObject(docType);
            return LoadHeader(obj, xmlSource, sourceIsFile);
        }

        /// <summary>
        /// Reads only the header when the target supports header import. A null target, for example
        /// from an unsupported document type, falls back to a full load.
        /// </summary>
        private IStandardEgdXmlDocument LoadHeader(IStandardEgdXmlDocument objToLoad, string xmlSource, bool sourceIsFile) {
            ClearLastError();

            IHasXmlHeaderInfoImport objImport = objToLoad as IHasXmlHeaderInfoImport;
            if (objImport == null) {
                // to load the header, the document must support the IHasXmlHeaderInfoImport interface.. 
                // default to loading it all.
                return LoadDocument(objToLoad, xmlSource, sourceIsFile);
            }

            IStandardEgdXmlDocument retObj = null;

            IXmlTextReaderEx reader = null;
            StringReader sreader = null;
            System.Exception exception = null;

            // As in the full load, a failure becomes the last error in the finally block, and is
            // rethrown only when CatchErrors is false.
            try {
                const int MaxRetries = 10;
                int attempt = 0;
                do {
                    try {
                        attempt++;

                        // If the caller has specified a file as the input and the file doesn't exist, return null.
                        // Otherwise, the XML reader parser will throw an exception and there will be no way of knowing
                        // the reason from the caller.
                        if (sourceIsFile && !System.IO.File.Exists(xmlSource)) {
                            SetLastError(ConfigStatusCode.INVALID_RESOURCE, EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_FileDoesNotExist, xmlSource);
                            return null;
                        }

                        reader = CreateXmlParser(xmlSource, sourceIsFile, out sreader);

                        retObj = objImport.ImportHeaderFromXml(reader);
                        attempt = MaxRetries;
                    } catch (Exception exc) {
                        CloseReaders(ref reader, ref sreader);

                        if (exc is XmlParseException || exc.InnerException is XmlParseException) {
                            // don't retry, it won't work.
                            throw;
                        }

                        if (attempt >= MaxRetries) {
                            // really, throw it this time, we failed.
                            throw;
                        }

                        System.Threading.Thread.Sleep(250);
                    }
                } while (attempt < MaxRetries);
            } catch (Exception ex) {
                exception = ex;
                if (!CatchErrors)
                    throw;
            } finally {
                CleanUpAfterXmlParse(exception, reader, sreader);
                exception = null;
            }

            if (retObj == null && !IsError()) {
                // something went wrong.  Unless someone set last error somewhere else not accounted for,
                // set the error.
                SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.ErrorMsg_ObjectBad, objToLoad.DocType);
            }

            return retObj;
        }





        /// <summary>
        /// Formats and logs a message for an unrecognized xml element.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="errorOrWarningMessage">Receives the event message.</param>
        /// <returns>Returns true if the element has a "MustUnderstand" attribute
        /// with a "true" value.</returns>
        public static bool HandleUnrecognziedElement(IXmlTextReaderEx reader, out string errorOrWarningMessage) {
            // The message holds the element name, line, position and source, and is always traced
            // even when the element is only a warning.
            string retVal = String.Format(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_UnrecognizedElement,
                reader.Name, reader.LineNumber, reader.LinePosition, reader.SourceName);
            errorOrWarningMessage = retVal;

            CoeTrace.WriteLineIf(CoeTrace.TraceInfo, retVal);

            // An unrecognized element is only an error when it carries MustUnderstand="true". Any
            // other unknown element is a warning.
            if (reader.HasAttribute("MustUnderstand") && reader.AttrToBoolean()) {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Handler attached to every parser by CreateXmlParser. It overwrites IsError for
        /// unrecognized elements with the MustUnderstand rule.
        /// </summary>
        public void OnXmlReaderEvent(object sender, IXmlReaderEventArgs e) {
            if (e.Reason == XmlEventReason.UnrecognizedElement) {
                string dummy;
                e.IsError = HandleUnrecognziedElement(e.Reader, out dummy);
            }

            // Error events are not stored. The reader is expected to throw for them, and that
            // exception is recorded during cleanup.
            if (e.IsError) {
                // throws will occur higher in the call stack
                return;
            }

            if (m_XmlEvents == null) {
                m_XmlEvents = new ArrayList();
            }

            m_XmlEvents.Add(e);
        }


        /// <summary>
        /// Creates an XML parser to load a file or from from a string.
        /// </summary>
        /// <param name="xmlSource">If sourceIsFile is true, contains filename of file to load.  If
        ///     sourceIsFile is false, contains xml configuration to load.</param>
        /// <param name="sourceIsFile">true = source is a file to be loaded.  false = source is the configuration
        ///     file string to be loaded.</param>
        /// <param name="stringReader"></param>
        /// <returns></returns>
        protected IXmlTextReaderEx CreateXmlParser(string xmlSource, bool sourceIsFile, out StringReader stringReader) {
            stringReader = null;
            // Clears the events on every attempt, so only the events from the final attempt are
            // kept.
            ClearXmlEvents();

            m_XmlSource = xmlSource;
            m_XmlSourceIsFile = sourceIsFile;

            IXmlTextReaderEx reader;
            if (m_XmlSourceIsFile) {
                reader = XmlTextReader.Create(xmlSource);
            } else {
                // create a string reader and an xml reader.
                stringReader = new StringReader(xmlSource);
                // Unlike the file case, this StringReader is handed back through the out parameter
                // so that cleanup can close it.
                reader = new XmlTextReader(stringReader);
            }

            // All errors get handled at the end of the xml parse.
            reader.UnrecognizedElementIsError = false;

            // This is how we intercept errors.
            reader.ReaderEvent += new XmlReaderEventHandler(OnXmlReaderEvent);

            return reader;
        }

        /// <summary>
        /// Closes the readers, then turns the first exception-bearing event, or ex when no events
        /// were recorded, into the last error. An error already set is never overwritten.
        /// </summary>
        protected void CleanUpAfterXmlParse(Exception ex, IXmlTextReaderEx xmlReader, StringReader stringReader) {
            string filename = m_XmlSource;
            // Cleared before any early return, so the source of the finished parse cannot leak
            // into the next one.
            m_XmlSource = null;

            CloseReaders(ref xmlReader, ref stringReader);

            // If no errors occurred, return to caller.
            if (m_XmlEvents == null) {
                // With no events and no exception, the parse succeeded and nothing is recorded.
                if (ex == null)
                    return;

                // log in an event

                m_XmlEvents = new ArrayList();
                m_XmlEvents.Add(new XmlReaderEventArgs(true, XmlEventReason.ParseException, ex.Message, ex));
            }

            // Otherwise, determine the reason for the error and set the last error object appropriately.
            Exception exc;

            // Iterates over a copy because ClearXmlEvents may empty the list during the loop.
            IXmlReaderEventArgs[] eventArray = (IXmlReaderEventArgs[])m_XmlEvents.ToArray(typeof(IXmlReaderEventArgs));
            foreach (IXmlReaderEventArgs xmlEvent in eventArray) {
                // don't care about warnings regarding unrecognzied non-must-understand elements
                if (xmlEvent.Reason == XmlEventReason.UnrecognizedElement && !xmlEvent.IsError) {
                    CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Unrecognized element being ignored: " + xmlEvent.Message);
                    continue;
                }

                exc = xmlEvent.Ex;

                if (exc != null) {
                    ConfigStatus status = new ConfigStatus(ConfigStatusCode.XML_PARSE_ERROR);
                    status.RelatedException = exc;

                    XmlParseException xpe = exc as XmlParseException;
                    if (xpe != null) {
                        // Only XmlParseException supplies a line and position; other exceptions
                        // leave MsgParameters unset.
                        status.MsgParameters = new string[] {
                        xpe.LineNumber.ToString(),
                        xpe.LinePosition.ToString()
                    };
                    }

                    if (m_XmlSourceIsFile) {
                        // This message says "header" even when it comes from a full document load.
                        CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error loading header from file " + filename + ": " + exc);
                        status.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_ExceptionReadingXmlFile, filename, exc.Message);
                    } else {
                        CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error loading header from string: " + exc);
                        status.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_ExceptionReadingXmlString, exc.Message);
                    }

                    if (!IsError()) {
                        SetLastError(status);
                    }
                }

                // Drops the references to the reader and exception so the closed reader is not
                // kept alive by the stored event.
                xmlEvent.Reader = null;
                xmlEvent.Ex = null;

                // This runs inside the loop, so with AutoClearXmlEvents set the list is cleared
                // after the first event that is not skipped. Later entries in the copied array are
                // still visited.
                if (AutoClearXmlEvents) {
                    ClearXmlEvents();
                }
            }
        }

        /// <summary>
        /// Both references are set to null so a second call, such as the finally block after a
        /// failed attempt, does nothing.
        /// </summary>
        private static void CloseReaders(ref IXmlTextReaderEx xmlReader, ref StringReader stringReader) {
            // Close original reader and its stream
            if (xmlReader != null) {
                xmlReader.Close();
                xmlReader = null;
            }

            // Close original reader and its stream
            if (stringReader != null) {
                stringReader.Close();
                stringReader.Dispose();
                stringReader = null;
            }
        }





        /// <summary>
        /// Validates the document headers (just the headers) of the given xml string.
        /// </summary>
        /// <param name="docType">Desired document type.</param>
        /// <param name="producerId">True producer ID of your program.</param>
        /// <param name="xmlSource">Either the full path and filename of a file to load, or
        ///     a string to load.</param>
        /// <param name="sourceIsFile">true = source is a file to load.  false = source is a string
        ///     containing document to load.</param>
        /// <returns></returns>
        public bool ValidateDocumentHeaders(EgdConfigDocType docType, uint producerId, string xmlSource, bool sourceIsFile) {
            ClearLastError();
            IStandardEgdXmlDocument hdrObj = LoadHeader(docType, xmlSource, sourceIsFile);

            if (hdrObj == null) {
                if (!IsError()) {
                    SetLastError(ConfigStatusCode.DocTypeNotSupported, "Could not load XML.");
                }
                return false;
            }

            // A header that loads is then checked with the same rules as an already-loaded object.
            return ValidateDocumentHeaders(docType, producerId, hdrObj);
        }

        /// <summary>
        /// Validates the document header on an already-loaded object.
        /// </summary>
        /// <param name="docType">Desired document type.</param>
        /// <param name="producerId">(optional). Desired producer ID, or 0 if not checking for specific ID.</param>
        /// <param name="docObj">Already-loaded XML doc object to validate the header on.</param>
        /// <returns></returns>
        public bool ValidateDocumentHeaders(EgdConfigDocType docType, uint producerId, IStandardEgdXmlDocument docObj) {
            ClearLastError();
            if (docObj == null) {
                SetLastError(ConfigStatusCode.DocTypeNotSupported, "The object is null.");
                return false;
            }

            if (docObj.DocType != docType) {
                SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_DoctypeIncorrect, docObj.DocType, docType);
                return false;
            }

            // A producer ID of 0 skips this check. A mismatch only fails when the document
            // declares that it must have a producer ID. For example, expecting 5 and finding 7
            // fails only if MustHaveProducerId is true.
            if (producerId != 0 && docObj.ProducerId != producerId && docObj.MustHaveProducerId) {
                // if we're being asked to validate the producer ID, always fail if it doesn't match.
                SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID, EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID_NotAsExpected, docObj.ProducerId, producerId);
                return false;
            }

            return true;
        }



        /// <summary>
        /// Determins if the config time from the given configuration data matches the given clients config time.
        /// </summary>
        /// <param name="xmlSource">Either the full path and filename of a file to load, or a string to load.</param>
        /// <param name="sourceIsFile">true = source is a file to load.  false = source is a string containing document to load.</param>
        /// <param name="clientsConfigTime">Time obtained from SafetyDownloadData.</param>
        /// <returns>true = the config time from the passed in config exists and also matches clientsConfigTime.</returns>
        public bool DoesConfigTimeMatch(string xmlSource, bool sourceIsFile, IEgdTimeSpec clientsConfigTime) {
            // A null client time counts as a mismatch, which the existing comments call "not
            // downloading".
            if (clientsConfigTime == null) {
                // default to not downloading.
                return false;
            }

            // A zero time (0 s, 0 ns) is treated as unset and never matches, even if the
            // document's time is also zero.
            if (clientsConfigTime.Seconds == 0 && clientsConfigTime.Nanoseconds == 0) {
                return false;
            }

            // A header that fails to load gives null, and the static overload treats that as no
            // match.
            IStandardEgdXmlDocument hdrObj = LoadHeader(xmlSource, sourceIsFile);

            return DoesConfigTimeMatch(hdrObj, clientsConfigTime);
        }

        /// <summary>
        /// Determins if the config time from the given configuration data matches the given clients config time.
        /// </summary>
        /// <param name="hdrObj">Standard XML header to match against.</param>
        /// <param name="clientsConfigTime">Time to match against, from SafetyDownloadData.</param>
        /// <returns>True if these match.</returns>
        public static bool DoesConfigTimeMatch(IStandardEgdXmlDocument hdrObj, IEgdTimeSpec clientsConfigTime) {
            if (clientsConfigTime == null) {
                // default to not downloading.
                return false;
            }

            if (clientsConfigTime.Seconds == 0 && clientsConfigTime.Nanoseconds == 0) {
                return false;
            }

            if (hdrObj == null) {
                // otherwise, go ahead and download it.
                return false;
            }

            // A document with no configuration time also never matches. Both seconds and
            // nanoseconds must be equal for a match.
            if (hdrObj.ConfigTime.Seconds == 0 && hdrObj.ConfigTime.Nanoseconds == 0) {
                // default to not downloading.
                return false;
            }

            if (hdrObj.ConfigTime.Seconds != clientsConfigTime.Seconds) {
                return false;
            }

            if (hdrObj.ConfigTime.Nanoseconds != clientsConfigTime.Nanoseconds) {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Write an object to a file as xml.
        /// </summary>
        /// <param name="objToWrite">Object to write as XML.</param>
        /// <param name="fileName">Output filename.</param>
        /// <returns>true if xml written successfully</returns>
        /// Note! unless CatchErrors is true, anything thrown by called methods could fall through!
        public bool WriteToFile(object objToWrite, string fileName) {
            ClearLastError();

            // Specific handling for strings.
            if (objToWrite is string) {
                return WriteStringToFile((string)objToWrite, fileName);
            } else if (!(objToWrite is IXmlSerializable)) {
                string actualClassName = (objToWrite == null) ? "" : objToWrite.GetType().FullName;
                string msg = "Error: " + actualClassName + " does not support IXmlSerializable.";
                CoeTrace.WriteLineIf(CoeTrace.TraceError, msg);
                SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.ErrorMsgInterfaceNotSupported, actualClassName, "IXmlSerializable");
                return false;
            }

            // write using serializers

            try {
                const int MaxRetries = 10;
                int attempt = 0;
                do {
                    try {
                        attempt++;
                        // GetDirectoryName gives an empty string for a bare file name, which
                        // is the current directory and is not created.
                        string dir = Path.GetDirectoryName(fileName);
                        if (dir.Length > 0 && !Directory.Exists(dir)) {
                            Directory.CreateDirectory(dir);
                        }

                        XmlOptions options = XmlOptions.None;

                        // The file is always written with no formatting options, whatever its
                        // extension. The static WriteFile chooses options from the extension
                        // instead.
                        XmlDocWriter.WriteToFile(objToWrite, fileName, options, Encoding.UTF8, true);
                        attempt = MaxRetries;
                    } catch (Exception exc) {
                        if (exc is XmlParseException || exc.InnerException is XmlParseException) {
                            // don't retry, it won't work.
                            throw;
                        }

                        if (attempt >= MaxRetries) {
                            // really, throw it this time, we failed.
                            throw;
                        }

                        System.Threading.Thread.Sleep(250);
                    }
                } while (attempt < MaxRetries);
            } catch (Exception e) {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception writing file " + fileName + ": " + e);
                SetLastError(e, EgdCoeConfigResources.ErrorMsgExceptionWritingXmlFile, fileName);
                if (!CatchErrors)
                    throw;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Never rethrows. Failures after 10 attempts become the last error and the method returns
        /// false.
        /// </summary>
        public bool WriteStringToFile(string xmlSource, string destFileName) {
            ClearLastError();

            if (xmlSource == null || xmlSource.Length == 0) {
                SetLastError(ConfigStatusCode.XML_PARSE_ERROR, EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_NoXmlContent);
                return false;
            }

            StreamWriter sw = null;
            try {
                const int MaxRetries = 10;
                int attempt = 0;
                do {
                    try {
                        attempt++;

                        // Create the output file.
                        string dir = Path.GetDirectoryName(destFileName);
                        if (dir.Length > 0 && !Directory.Exists(dir)) {
                            Directory.CreateDirectory(dir);
                        }

                        // The false argument overwrites any existing file instead of appending.
                        // The using block closes the file before a retry opens it again.
                        using (sw = new StreamWriter(destFileName, false, Encoding.UTF8)) {
                            sw.Write(xmlSource);
                        }
                        attempt = MaxRetries;
                    } catch {
                        if (attempt >= MaxRetries) {
                            // really, rethrow this time when retries fail.
                            throw;
                        }

                        // retry writing the file.
                        System.Threading.Thread.Sleep(250);
                    }
                } while (attempt < MaxRetries);
            } catch (Exception ex) {
                SetLastError(ex, EgdCoeConfigResources.ErrorMsgCannotWriteFile, destFileName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serializes an object to an XML string.
        /// </summary>
        /// <param name="objToWrite"></param>
        /// <returns></returns>
        /// This method honors the CatchErrors flag.
        public string WriteToString(object objToWrite) {
            ClearLastError();

            if (!(objToWrite is IXmlSerializable)) {
                string actualClassName = (objToWrite == null) ? "" : objToWrite.GetType().FullName;
                string msg = "Error: " + actualClassName + " does not support IXmlSerializable.";
                CoeTrace.WriteLineIf(CoeTrace.TraceError, msg);
                SetLastError(ConfigStatusCode.DocTypeNotSupported, EgdCoeConfigResources.ErrorMsgInterfaceNotSupported, actualClassName, "IXmlSerializable");
                return null;
            }

            string xmlString = null;
            try {
                xmlString = ToXml(objToWrite);
            } catch (Exception ex) {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception writing XML string: " + ex);
                SetLastError(ex, EgdCoeConfigResources.ErrorMsgExceptionWritingXmlString);
                if (!CatchErrors)
                    throw;

                return null;
            }

            return xmlString;
        }

        /// <summary>
        /// Throws on any failure and does not touch the last error. The extension sets the output
        /// style: .cxml is compact and comma-separated, .exml is expanded (both case-insensitive),
        /// and any other extension uses no options.
        /// </summary>
        public static void WriteFile(object objToWrite, string fileName) {
            try {
                string dir = Path.GetDirectoryName(fileName);
                if (dir.Length > 0 && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                XmlOptions options = XmlOptions.None;
                string ext = Path.GetExtension(fileName);
                if (String.Compare(ext, ".cxml", true) == 0) {
                    options = XmlOptions.CompactCommaSeparatedFormatting;
                } else if (String.Compare(ext, ".exml", true) == 0) {
                    options = XmlOptions.ExpandedFormatting;
                }

                XmlDocWriter.WriteToFile(objToWrite, fileName, options, Encoding.UTF8, true);
            } catch (Exception e) {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception writing file " + fileName + ": " + e.Message);
                throw;
            }
        }



        public static string ToXml(object objToWrite) {
            string retValue = XmlDocWriter.WriteToString(objToWrite, Encoding.UTF8);
            return retValue;
        }




        #region Convenience Methods

        public IEgdConfigurationSummary LoadConfigurationSummary(string fileName) {
            // The cast throws if the loaded object lacks the interface. A failed load returns
            // null, and null passes the cast unchanged.
            IEgdConfigurationSummary retObj = (IEgdConfigurationSummary)LoadDocument(EgdConfigDocType.ConfigurationSummary, fileName, true /*file*/);
            return retObj;
        }

        public IEgdConsumedData LoadConsumedData(string fileName) {
            IEgdConsumedData retObj = (IEgdConsumedData)LoadDocument(EgdConfigDocType.ConsumedData, fileName, true /*file*/);
            return retObj;
        }

        public IEgdProducedData LoadProducedData(string fileName) {
            IEgdProducedData retObj = (IEgdProducedData)LoadDocument(EgdConfigDocType.ProducedData, fileName, true /*file*/);
            return retObj;
        }

        public IEgdUnboundVariables LoadUnboundVariables(string fileName) {
            IEgdUnboundVariables retObj = (IEgdUnboundVariables)LoadDocument(EgdConfigDocType.UnboundVariables, fileName, true /*file*/);
            return retObj;
        }

        public IEgdProfile LoadProfile(string fileName) {
            IEgdProfile retObj = (IEgdProfile)LoadDocument(EgdConfigDocType.EGDProfile, fileName, true /*file*/);
            return retObj;
        }

        public IEgdGuiDevice LoadGuiDevice(string fileName) {
            IEgdGuiDevice retObj = (IEgdGuiDevice)LoadDocument(EgdConfigDocType.GuiDevice, fileName, true /*file*/);
            return retObj;
        }

        public IEgdSymbolTable LoadSymbolTable(string fileName) {
            IEgdSymbolTable retObj = (IEgdSymbolTable)LoadDocument(EgdConfigDocType.SymbolTable, fileName, true /*file*/);
            return retObj;
        }

        public IGeSymbolTable LoadGeSymbolTable(string fileName) {
            IGeSymbolTable retObj = (IGeSymbolTable)LoadDocument(EgdConfigDocType.GeSymbolTable, fileName, true /*file*/);
            return retObj;
        }
        #endregion

    }
}
