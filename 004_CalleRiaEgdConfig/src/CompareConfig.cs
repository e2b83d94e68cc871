using System;
using QuataTro.Util;

using EgdCfgClientLibrary;
using System.Diagnostics;

namespace CalleRia.EgdConfig {
	/// <summary>
	/// The main class used by the comparison package.  This class resides in the main library so
	/// the Stand alone GUI and the client server library versions of the code can share this and 
	/// use a great deal of the same code.
	/// </summary>
	public class CompareConfig : HasLastConfigErrorBase, ICompareConfig {
		private EgdCfgClient m_Cfg = null;
		private UInt32 m_ProducerId = 0;
		private EgdProducedData m_PdDoc1 = null;
		private EgdProducedData m_PdDoc2 = null;
		private EgdConsumedData m_CdDoc1 = null;
		private EgdConsumedData m_CdDoc2 = null;
		private ICompareSignatureResult [] m_IncrementSignatureIndications = null;

		private int m_DiffCount = 0;
		private string m_XmlDifferences = string.Empty;
		private string m_HtmlDifferences = string.Empty;
		private string m_TextDifferences = string.Empty;
		private EgdDocumentDifferencesValue [] m_DifferencesRaw = new EgdDocumentDifferencesValue[0];

		private string m_File1 = string.Empty;
		private string m_File2 = string.Empty;

		private string m_DocumentDifferencesSummary = string.Empty;
		private string m_Document1Description = string.Empty;
		private string m_Document2Description = string.Empty;

		/// <summary>
		/// Timing is done with one shared timer and a start counter, so nested or repeated
		/// comparison calls on the same object report a single total duration.
		/// </summary>
		private HighPerfTimer m_Timer = new HighPerfTimer();
		private double m_TotalDocumentTime = 0;
		private int m_TimerStarted = 0;

		/// <summary>
		/// Constructor that initializes the object
		/// </summary>
		public CompareConfig() {
			// A new object starts with no error and no signature results, the same as after a
			// successful comparison with nothing found.
			ClearLastError();
			m_IncrementSignatureIndications = null;
		}

		public bool SuppressTimeInOutput {
			get { return m_SuppressTimeInOutput; }
			set { m_SuppressTimeInOutput = value; }
		}
		private bool m_SuppressTimeInOutput = false;

		public bool SuppressFilePathInOutput {
			get { return m_SuppressFilePathInOutput; }
			set { m_SuppressFilePathInOutput = value; }
		}
		private bool m_SuppressFilePathInOutput = false;

		public bool ValidateDocuments {
			get { return m_ValidateDocuments; }
			set { m_ValidateDocuments = value; }
		}
		private bool m_ValidateDocuments = false;

		public ICompareSignatureResult[] IncrementSignatureIndications {
			get {
				// Callers always get an array, empty when no producer comparison has run, never
				// null.
				if (m_IncrementSignatureIndications == null) {
					return new ICompareSignatureResult[0];
				}
				return m_IncrementSignatureIndications;
			}
		}

		private string m_Doc1Column = "Doc 1 Value";
		private string m_Doc2Column = "Doc 2 Value";

		/// <summary>
		/// Read only; returns the number of differences.
		/// </summary>
		public int Count {
			get { return m_DiffCount; }
		}


		/// <summary>
		/// Sets/Gets a description about the difference type.
		/// </summary>
		public string DocumentDifferencesSummary {
			get { return m_DocumentDifferencesSummary; }
			set { m_DocumentDifferencesSummary = value; }
		}

		/// <summary>
		/// Sets/Gets a description about the column values used for existing values in the
		/// differences
		/// </summary>
		public string Document1Description {
			get { return m_Document1Description; }
			set { m_Document1Description = value; }
		}

		/// <summary>
		/// Sets/Gets a description about the column values used for new values in the
		/// differences
		/// </summary>
		public string Document2Description {
			get { return m_Document2Description; }
			set { m_Document2Description = value; }
		}

		/// <summary>
		/// Read only property.  Returns the differences in XML format.
		/// </summary>
		public string XmlDifferences {
			get { return m_XmlDifferences; }
		}

		/// <summary>
		/// Read only property.  Returns the differences in HTML format.
		/// </summary>
		public string HtmlDifferences {
			get { return m_HtmlDifferences; }
		}

		/// <summary>
		/// Read only property.  Returns the differences in text format.
		/// </summary>
		public string TextDifferences {
			get { return m_TextDifferences; }
		}

		/// <summary>
		/// Read only property.  Returns the differences in raw value format.
		/// This format is an array of value objects that each have the group id(s), element id(s), if existing,
		/// a property ID and a description of the difference.  This is a flattened format.
		/// </summary>
		public EgdDocumentDifferencesValue [] RawDifferences {
			get { return m_DifferencesRaw; }
		}

		/// <summary>
		/// Returns the time it took to process the document using the high performance timer.
		/// The value is in seconds.
		/// </summary>
		public double TimeToProcess {
			get { return m_TotalDocumentTime; }
		}

		/// <summary>
		/// Properties for Setting/Getting the Doc 1 value printed in the HTML
		/// and Text output
		/// </summary>
		public string Doc1Column {
			get { return m_Doc1Column; }
			set { m_Doc1Column = value; }
		}

		/// <summary>
		/// Properties for Setting/Getting the Doc 2 value printed in the HTML
		/// and Text output
		/// </summary>
		public string Doc2Column {
			get { return m_Doc2Column; }
			set { m_Doc2Column = value; }
		}


		/// <summary>
		/// Init the object for anther call to compare.
		/// </summary>
		private void Init() {
			// Every public compare method calls this first, so outputs from a previous comparison
			// never survive into a failed one; a failing call leaves empty strings, an empty raw
			// array and a count of zero.
			ClearLastError();

			m_XmlDifferences = string.Empty;
			m_HtmlDifferences = string.Empty;
			m_TextDifferences = string.Empty;
			m_DifferencesRaw = new EgdDocumentDifferencesValue[0];

			m_ProducerId = 0;

			// The produced documents are not reset here; a producer compare always overwrites
			// both documents before use.
			m_IncrementSignatureIndications = null;
			m_CdDoc1 = null;
			m_CdDoc2 = null;

			m_Cfg = null;

			m_File1 = string.Empty;
			m_File2 = string.Empty;

			m_DiffCount = 0;
		}

		/// <summary>
		/// If not already started, starts the high performance timer.
		/// This routine does handle multiple calls to start the same way you are
		/// sposed to work with the .NET Trace class.
		/// </summary>
		private void StartTimer() {
			// Nested starts only bump the counter; the elapsed time is reset and the timer
			// restarted only on the outermost start. For example, two starts and one stop leave
			// the counter at 1 and the timer running.
			if (m_TimerStarted > 0) {
				m_TimerStarted++;
				return;
			}
			m_TimerStarted++;
			m_TotalDocumentTime = 0;
			m_Timer.Start();
		}

		/// <summary>
		/// If not already stopped by another call and after all the starts were stopped,
		/// stops the high performance timer.
		/// This routine does handle multiple calls to stop the same way you are
		/// supposed to work with the .NET Trace class.
		/// </summary>
		private void StopTimer() {
			// The counter never goes below zero, so an extra stop just stops the timer again and
			// rereads its duration.
			if (m_TimerStarted > 0) {
				m_TimerStarted--;
			}
			if (m_TimerStarted <= 0) {
				m_Timer.Stop();
				m_TotalDocumentTime = m_Timer.Duration;
			}
		}

		/// <summary>
		/// Get the configuration object; makes sure it exists.
		/// </summary>
		private void SetCfgClient(IEgdCfgClient client) {
			// The interface must be backed by the concrete client type, because parsing the
			// producer ID and fetching documents use members of that class.
			m_Cfg = client as EgdCfgClient;
			if (m_Cfg == null) {
				this.SetLastError(ConfigStatusCode.BadArgument, 
					EgdCoeConfigResources.ErrorMsg_ObjectBad, "IEgdCfgClient");
				throw new ConfigStatusException(LastError);
			}
		}

		/// <summary>
		/// Convert the producer ID to a number
		/// </summary>
		private void ConvertProducerId(string producerId) {
			// The ID is reset first so a failed parse never leaves the value from an earlier
			// comparison in place.
			m_ProducerId = 0;
			if (!m_Cfg.ParseProducerId(producerId, ref m_ProducerId)) {
				throw new ConfigStatusException(m_Cfg.LastError);
			}
		}

		/// <summary>
		/// Load the produced data from an xml content or a file.
		/// </summary>
		private void GetProducedData(string xmlSource, bool sourceIsFile, bool usedoc1) {
			EgdDocumentAccessor docAccessor = new EgdDocumentAccessor();
			EgdProducedData pd = docAccessor.LoadDocument(EgdConfigDocType.ProducedData, 
				xmlSource, sourceIsFile) as EgdProducedData;
			// Loader errors are checked before the null test so the caller sees the loader's own
			// status rather than the generic bad-object message.
			if (docAccessor.IsError()) {
				throw new ConfigStatusException(docAccessor.LastError);
			}
			if (pd == null) {
				this.SetLastError(ConfigStatusCode.BadArgument,
					EgdCoeConfigResources.ErrorMsg_ObjectBad, EgdConfigDocType.ProducedData.ToString());
				throw new ConfigStatusException(LastError);
			}
			// Only file sources record a path; XML text leaves the file name empty, and the
			// difference report shows it that way.
			if (usedoc1) {
				if (sourceIsFile) {
					m_File1 = xmlSource;
				}
				m_PdDoc1 = pd;
			} else {
				if (sourceIsFile) {
					m_File2 = xmlSource;
				}
				m_PdDoc2 = pd;
			}
		}

		/// <summary>
		/// Load the produced data from the server.
		/// </summary>
		private void GetProducedData(bool useDoc1) {
			// The server document is looked up by the parsed producer ID, so ConvertProducerId
			// must run before this call.
			EgdProducedData d = m_Cfg.GetObject(EgdConfigDocType.ProducedData, m_ProducerId) as EgdProducedData;
			if (m_Cfg.IsError()) {
				throw new ConfigStatusException(m_Cfg.LastError);
			}
			if (d == null) {
				this.SetLastError(ConfigStatusCode.BadArgument, "Cannot get the document from the server.");
				throw new ConfigStatusException(LastError);
			}
			if (useDoc1) {
				m_PdDoc1 = d;
			} else {
				m_PdDoc2 = d;
			}
		}

		/// <summary>
		/// Load the consumed data either from a memory string or a file.
		/// </summary>
		private void GetConsumerData(string xmlSource, bool sourceIsFile, bool usedoc1) {
			EgdDocumentAccessor docAccessor = new EgdDocumentAccessor();
			EgdConsumedData pd = docAccessor.LoadDocument(EgdConfigDocType.ConsumedData, 
				xmlSource, sourceIsFile) as EgdConsumedData;
			if (docAccessor.IsError()) {
				throw new ConfigStatusException(docAccessor.LastError);
			}
			if (pd == null) {
				this.SetLastError(ConfigStatusCode.BadArgument,
					EgdCoeConfigResources.ErrorMsg_ObjectBad, EgdConfigDocType.ConsumedData.ToString());
				throw new ConfigStatusException(LastError);
			}
			if (usedoc1) {
				if (sourceIsFile) {
					m_File1 = xmlSource;
				}
				m_CdDoc1 = pd;
			} else {
				if (sourceIsFile) {
					m_File2 = xmlSource;
				}
				m_CdDoc2 = pd;
			}
		}

		/// <summary>
		/// Load teh consumed data from the server.
		/// </summary>
		private void GetConsumerData(bool useDoc1) {
			// Consumer documents are looked up on the server by the same producer ID as producer
			// documents.
			EgdConsumedData d = m_Cfg.GetObject(EgdConfigDocType.ConsumedData, m_ProducerId) as EgdConsumedData;
			if (m_Cfg.IsError()) {
				throw new ConfigStatusException(m_Cfg.LastError);
			}
			if (d == null) {
				this.SetLastError(ConfigStatusCode.BadArgument, "Cannot get the document from the server.");
				throw new ConfigStatusException(LastError);
			}
			if (useDoc1) {
				m_CdDoc1 = d;
			} else {
				m_CdDoc2 = d;
			}
		}

		/// <summary>
		/// Make sure the type is correct.
		/// </summary>
		private void CheckDocTypes(EgdConfigDocType docType) {
			// Only producer and consumer documents can be compared; any other type fails before
			// any document is loaded.
			if ((docType != EgdConfigDocType.ConsumedData) && (docType != EgdConfigDocType.ProducedData)) {
				this.SetLastError(ConfigStatusCode.BadArgument, 
					EgdCoeConfigResources.ErrorMsg_DiffBadDocType, docType.ToString());
				throw new ConfigStatusException(LastError);
			}
		}

		/// <summary>
		/// Compare the produced data documents.
		/// </summary>
		private void ProcessProducerDifferences() {
			IEgdValidationResult [] valResults;
			if (ValidateDocuments) {
				valResults = m_PdDoc1.Validate();
				// Any validation result at all stops the compare, so warnings block it as much as
				// errors.
				if (valResults.GetLength(0) > 0) {	
					SetLastError(ConfigStatusCode.SchemaValidationError,
					  EgdCoeConfigResources.ErrorMsg_DiffValidationErrors, m_File1);
					throw new ConfigStatusException(LastError);
				}

				valResults = m_PdDoc2.Validate();
				if (valResults.GetLength(0) > 0) {
					SetLastError(ConfigStatusCode.SchemaValidationError,
						EgdCoeConfigResources.ErrorMsg_DiffValidationErrors, "Client");
					throw new ConfigStatusException(LastError);
				}
			}

			// Both documents are sorted in place before diffing, so passed-in objects are modified
			// by a comparison.
			m_PdDoc1.SortDocument();
			m_PdDoc2.SortDocument();

			m_IncrementSignatureIndications = null;

			// Only producer comparisons fill the signature indications; they are cleared first so
			// a failure inside GetDifferences does not leave older results.
			EgdDocumentDifferencesCollection docDifferences = 
				m_PdDoc1.GetDifferences(m_PdDoc2, out m_IncrementSignatureIndications);
			
			docDifferences.DocType = EgdConfigDocType.ProducedData;
			docDifferences.DifferencesDescription = DocumentDifferencesSummary;
			docDifferences.Document2Description = Document2Description;
			docDifferences.Document1Description = Document1Description;
			docDifferences.File1 = m_File1;
			docDifferences.File2 = m_File2;

			docDifferences.SuppressTimeInOutput = SuppressTimeInOutput;
			docDifferences.SuppressFilePathInOutput = SuppressFilePathInOutput;
			docDifferences.Doc1Column = Doc1Column;
			docDifferences.Doc2Column = Doc2Column;

			// All four output forms come from the same difference collection after every setting
			// is applied, so they always agree with Count.
			m_DiffCount = docDifferences.Count;
			m_XmlDifferences = docDifferences.WriteToXmlString();
			m_HtmlDifferences = docDifferences.WriteToHtmlString();
			m_TextDifferences = docDifferences.WriteToTextString();
			m_DifferencesRaw = docDifferences.Differences();
		}

		/// <summary>
		/// Compare the consumed data documents.
		/// </summary>
		private void ProcessConsumerDifferences() {
			// A missing document ends this quietly, leaving the empty outputs from Init and
			// reporting no error.
			if ((m_CdDoc1 == null) || (m_CdDoc2 == null)) return;

			IEgdValidationResult [] valResults;
			if (ValidateDocuments) {
				valResults = m_CdDoc1.Validate();
				if (valResults.GetLength(0) > 0) {
					SetLastError(ConfigStatusCode.SchemaValidationError,
					  EgdCoeConfigResources.ErrorMsg_DiffValidationErrors, m_File1);
					throw new ConfigStatusException(LastError);
				}
				valResults = m_CdDoc2.Validate();
				if (valResults.GetLength(0) > 0) {
					SetLastError(ConfigStatusCode.SchemaValidationError,
						EgdCoeConfigResources.ErrorMsg_DiffValidationErrors, m_File2);
					throw new ConfigStatusException(LastError);
				}
			}

			m_CdDoc1.SortDocument();
			m_CdDoc2.SortDocument();

			EgdDocumentDifferencesCollection docDifferences = m_CdDoc1.GetDifferences(m_CdDoc2);
			
			docDifferences.DocType = EgdConfigDocType.ConsumedData;
			docDifferences.DifferencesDescription = DocumentDifferencesSummary;
			docDifferences.Document2Description = Document2Description;
			docDifferences.Document1Description = Document1Description;
			docDifferences.File1 = m_File1;
			docDifferences.File2 = m_File2;

			docDifferences.SuppressTimeInOutput = SuppressTimeInOutput;
			docDifferences.SuppressFilePathInOutput = SuppressFilePathInOutput;
			docDifferences.Doc1Column = Doc1Column;
			docDifferences.Doc2Column = Doc2Column;

			m_DiffCount = docDifferences.Count;
			m_XmlDifferences = docDifferences.WriteToXmlString();
			m_HtmlDifferences = docDifferences.WriteToHtmlString();
			m_TextDifferences = docDifferences.WriteToTextString();
			m_DifferencesRaw = docDifferences.Differences();
		}

		/// <summary>
		/// Make sure the passed in type object is a valid type.
		/// </summary>
		private void CheckStandardDocType(bool useDoc1, IStandardEgdXmlDocument docObj) {
			if (docObj is EgdProducedData) {
				if (useDoc1) {
					m_PdDoc1 = (EgdProducedData) docObj;
				} else {
					m_PdDoc2 = (EgdProducedData) docObj;
				}
			} else if (docObj is EgdConsumedData) {
				if (useDoc1) {
					m_CdDoc1 = (EgdConsumedData) docObj;
				} else {
					m_CdDoc2 = (EgdConsumedData) docObj;
				}
			} else {
				// A null document object throws here from ToString, and that exception is recorded
				// as the last error by the calling method.
				SetLastError(ConfigStatusCode.BadArgument, EgdCoeConfigResources.ErrorMsg_ObjectBad, docObj.ToString());
				throw new ConfigStatusException(LastError);
			}
		}

		/// <summary>
		/// Check that it is the same type.
		/// </summary>
		private void CheckTypesMatch(IStandardEgdXmlDocument docObj, EgdConfigDocType docType) {
			// An object of neither known type passes this check and is rejected afterwards by
			// CheckStandardDocType.
			if (((docObj is EgdProducedData) && (docType != EgdConfigDocType.ProducedData)) || 
				((docObj is EgdConsumedData) && (docType != EgdConfigDocType.ConsumedData))) {
				SetLastError(ConfigStatusCode.BadArgument, EgdCoeConfigResources.ErrorMsg_ObjectBad, docObj.ToString());
				throw new ConfigStatusException(LastError);
			}
		}

		// INTERFACE METHODS

		/// <summary>
		/// Compare the two local files, which are converted to objects in this routine.  
		/// The type parameter will dictate which type of document to use for the comparisons.
		/// </summary>
		/// <param name="docType">The document type to compare.</param>
		/// <param name="file1">The local file that is the basis to compare against.</param>
		/// <param name="file2">The local file that is used to compare against for differences.</param>
		public void CompareUsingFiles(EgdConfigDocType docType, string file1, string file2) {
			// None of the public compare methods throw; all failures end up in LastError, so
			// callers must check it after every call.
			bool bIsFileSource = true;
			try {
				ClearLastError();
				StartTimer();
				Init();

				CheckDocTypes(docType);

				if (docType == EgdConfigDocType.ProducedData) {
					// do produced data comparison
					GetProducedData(file1, bIsFileSource, true);
					GetProducedData(file2, bIsFileSource, false);
					ProcessProducerDifferences();
				} else {
					// do consumer data comparison
					GetConsumerData(file1, bIsFileSource, true);
					GetConsumerData(file2, bIsFileSource, false);
					ProcessConsumerDifferences();
				}
			}
			catch (Exception e) {
				SetLastError(e);		
			}
			finally {
				// The timer is stopped in finally so TimeToProcess is set even when the comparison
				// fails.
				StopTimer();
			}
		}

		/// <summary>
		/// Compare the producer id retrieved from the passed-in configuration client with a passed-in filename.  
		/// The type parameter will dictate which type of document to use for the comparisons.
		/// </summary>
		/// <param name="client">The connected configuration server client from which to get configuratoin.</param>
		/// <param name="file1">The local file that is the basis to compare against.</param>
		/// <param name="producerId">The producer ID of the sender doc used when using a configuration client.</param>
		/// <param name="docType">The document type to compare.</param>		
		public void CompareUsingClient(IEgdCfgClient client, string file1, string producerId, EgdConfigDocType docType) {
			bool bIsFileSource = true;
			try {
				ClearLastError();
				StartTimer();
				Init();

				CheckDocTypes(docType);

				SetCfgClient(client);
				// The producer ID is parsed before any document is loaded, so a bad ID fails
				// without reading the local file.
				ConvertProducerId(producerId);

				if (docType == EgdConfigDocType.ProducedData) {
					// do produced data comparison
					GetProducedData(file1, bIsFileSource, true);
					GetProducedData(false);
					ProcessProducerDifferences();
				} else {
					// do consumer data comparison
					GetConsumerData(file1, bIsFileSource, true);
					GetConsumerData(false);
					ProcessConsumerDifferences();
				}
			}
			catch (Exception e) {
				SetLastError(e);
			}
			finally {
				StopTimer();
			}

		}

		/// <summary>
		/// Compare the producer or consumer data passed in as strings using a configuration client.  
		/// </summary>
		/// <param name="client">The connected configuration server client from which to get the reference configuration.</param>
		/// <param name="xmlContent1">The xml content of the first document to use as the basis of the comparison.</param>
		/// <param name="producerId">The producer ID of the sender doc used when using a configuration client.</param>
		/// <param name="docType">The document type to compare.</param>
		public void CompareStringUsingClient(IEgdCfgClient client, string xmlContent1, string producerId, EgdConfigDocType docType) {
			bool bIsFileSource = false;
			try {
				ClearLastError();
				StartTimer();
				Init();

				CheckDocTypes(docType);

				SetCfgClient(client);
				ConvertProducerId(producerId);

				if (docType == EgdConfigDocType.ProducedData) {
					// do produced data comparison
					GetProducedData(xmlContent1, bIsFileSource, true);
					GetProducedData(false);
					ProcessProducerDifferences();
				} else {
					// do consumer data comparison
					GetConsumerData(xmlContent1, bIsFileSource, true);
					GetConsumerData(false);
					ProcessConsumerDifferences();
				}
			}
			catch (Exception e) {
				SetLastError(e);
			}
			finally {
				StopTimer();
			}
		}


		/// <summary>
		/// Compare the producer or consumer object passed in with a producer id retrieved from a remotely connected
		/// configuration client.  The type parameter will dictate which type of document to use for the comparisons. 
		/// </summary>
		/// <param name="client">The connected configuration server client from which to get configuratoin.</param>
		/// <param name="docObj">The reference doc to compare against.</param>
		/// <param name="producerId">The producer ID of the sender doc used when using a configuration client.</param>
		/// <param name="docType">The document type to compare.</param>
		public void CompareObjectsUsingClient(IEgdCfgClient client, IStandardEgdXmlDocument docObj, string producerId, EgdConfigDocType docType) {
			try {
				ClearLastError();
				StartTimer();
				Init();

				// Here the client and producer ID are checked before the document type, unlike the
				// other client methods.
				SetCfgClient(client);
				ConvertProducerId(producerId);

				CheckDocTypes(docType);
				CheckTypesMatch(docObj, docType);

				// The passed-in object becomes document 1 and is sorted in place during the
				// comparison.
				CheckStandardDocType(true, docObj);

				if (docType == EgdConfigDocType.ProducedData) {
					// do produced data comparison
					GetProducedData(false);
					ProcessProducerDifferences();
				} else {
					// do consumer data comparison
					GetConsumerData(false);
					ProcessConsumerDifferences();
				}
			}
			catch (Exception e) {
				SetLastError(e);
			}
			finally {
				StopTimer();
			}
		}


		/// <summary>
		/// Compare the two off-the-server documents.  The type parameter will dictate which type of document to use for the comparisons. 
		/// </summary>
		/// <param name="docObj1">The reference doc to compare against.</param>
		/// <param name="docObj2">The local doc that is used to compare against for differences.</param>
		/// <param name="docType">The document type to compare.</param>
		public void CompareObjects(IStandardEgdXmlDocument docObj1, IStandardEgdXmlDocument docObj2, 
			EgdConfigDocType docType) {
			try {
				// Unlike the other compare methods this does not call ClearLastError itself, but
				// Init clears it before any checks run.
				StartTimer();
				Init();
				
				CheckDocTypes(docType);
				CheckTypesMatch(docObj1, docType);
				CheckTypesMatch(docObj2, docType);

				CheckStandardDocType(true, docObj1);
				CheckStandardDocType(false, docObj2);
				
				if (docType == EgdConfigDocType.ProducedData) {
					// do produced data comparison
					ProcessProducerDifferences();
				} else {
					// do consumer data comparison
					ProcessConsumerDifferences();
				}
			}
			catch (Exception e) {
				SetLastError(e);
			}
			finally {
				StopTimer();
			}
		}
	}
}
