/*
 * Finds produced EGD variables that no consumer reads and reports them as XML and HTML. A public
 * entry point loads the configuration summary, which is filtered to one EGD collection when a name
 * is set. It then loads one or all produced-data documents, loads every consumed-data document,
 * and passes them to GenerateUnusedDocument. That step copies each producer's variables into
 * exchanges, removes every variable that a consumer binds, and drops exchanges left empty. Run
 * state lives in the fields and is reset by Init at the start of each run, and failures end up in
 * LastError instead of reaching the caller.
 */
#region Using...

using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

using QuataTro;
using QuataTro.Util;
using QuataTro.Automation;
using CalleRia.EgdConfig;

using EgdCfgClientLibrary;

#endregion

namespace CalleRia.EgdConfig
{
	public class UnusedProducedData : HasLastConfigErrorBase, EgdCfgClientLibrary.IUnusedProducedData
	{
		#region Private Storage
		/// <summary>
		/// XML serialization of the last result, written at the end of GenerateUnusedDocument;
		/// empty after Init or a failed run.
		/// </summary>
		private string		m_XMLUnused = String.Empty;
		/// <summary>
		/// Consumed-data documents that loaded and passed validation; only these strip variables
		/// from producers.
		/// </summary>
		private ArrayList	m_Consumers = new ArrayList ();
		private string		m_CurrentVar = String.Empty;
		/// <summary>
		/// Consumers whose document could not be read or failed validation, with the first error
		/// message for each; copied into the result so the report can list them.
		/// </summary>
		private EgdWhereUsedData.ProblemConsumer[] m_ProblemConsumers;
		/// <summary>
		/// Produced-data documents to analyse: one for the single-producer run, or every producer
		/// in the summary.
		/// </summary>
		private ArrayList	m_Producers = new ArrayList ();
		/// <summary>
		/// Configuration summary, possibly narrowed to the nodes of EgdCollectionName; the node
		/// list drives which documents are fetched.
		/// </summary>
		private EgdCoeConfigurationSummary m_Summary = new EgdCoeConfigurationSummary ();

		/// <summary>
		/// Repository reader for the current run, set by SetCfgClient before any document is
		/// fetched.
		/// </summary>
		private	IEgdRepositoryReader m_Cfg;

		private	uint	m_ProducerId;
		private	EgdProducedData	m_CurrentPd;
		private	EgdWhereUsedData	m_Ud;
		private	bool		m_ValidateDocuments;
		private string	m_EgdCollectionName = String.Empty;

		private	double	m_TotalDocumentTime;
		private	HighPerfTimer	m_Timer = new HighPerfTimer();
		/// <summary>
		/// Nesting depth of StartTimer calls; only the outermost start and the matching last stop
		/// touch the timer.
		/// </summary>
		private int m_TimerStarted;
		#endregion

		#region Public Properties
		public UnusedProducedData ()
		{
			ClearLastError ();
		}

		/// <summary>
		/// Seconds or units of HighPerfTimer.Duration for the last outermost run; reset to zero
		/// only when an outermost run starts.
		/// </summary>
		public double TimeToProcess { get { return m_TotalDocumentTime; } }

		public EgdWhereUsedData RawUnusedContent { get { return m_Ud; } }

		public string XmlUnusedContent { get { return m_XMLUnused; } }

		public bool ValidateDocuments 
		{ 
			set { m_ValidateDocuments = value; }
			get { return m_ValidateDocuments; }
		}

		public string EgdCollectionName 
		{ 
			set { m_EgdCollectionName = value; }
			get { return m_EgdCollectionName; }
		}

		public bool IsEgdCollectionNameDefined 
		{ 
			// A null or empty name turns collection filtering off, so every node in the summary is
			// used.
			get { return m_EgdCollectionName != null && m_EgdCollectionName.Length  > 0; }
		}
		#endregion

		#region private methods
		/// <summary>
		/// Nested starts only raise the depth, so one measurement covers the whole outer run.
		/// Example: depth 0 becomes 1, the total is reset and the timer starts; a second call only
		/// makes it 2.
		/// </summary>
		private void StartTimer()
		{
			if( m_TimerStarted > 0 )
			{
				++m_TimerStarted;
				return;
			}
			++m_TimerStarted;
			m_TotalDocumentTime = 0;
			m_Timer.Start();
		}

		private void StopTimer()
		{
			// The depth never goes below zero. The timer is read only when the depth reaches zero,
			// so an extra stop reads it again.
			if( m_TimerStarted > 0 )
				--m_TimerStarted;
			if( m_TimerStarted <= 0 )
			{
				m_Timer.Stop();
				m_TotalDocumentTime = m_Timer.Duration;
			}
		}

		private void Init()
		{
			// Clears all per-run results so one instance can be reused. ValidateDocuments and
			// EgdCollectionName are configuration and keep their values.
			ClearLastError();
			m_XMLUnused = String.Empty;
			m_Consumers.Clear();
			m_ProblemConsumers = null;
			m_ProducerId	= 0;
			m_CurrentPd	= null;
			m_Producers.Clear();
			m_Summary = new EgdCoeConfigurationSummary();
			m_Ud		= null;
			m_CurrentVar = String.Empty;
		}

		/// <summary>
		/// Parses the text id through EgdCfgClient.ParseProducerId. On failure the id stays 0,
		/// INVALID_PRODUCER_ID is recorded with the offending text, and the throw ends the caller's
		/// run.
		/// </summary>
		private void ConvertProducerId( string txtProducerId )
		{
			m_ProducerId = 0;
			uint temp = 0;
			string internalMsg;
			bool success = EgdCfgClient.ParseProducerId( txtProducerId, ref temp, out internalMsg );
			if( success )
				m_ProducerId = temp;
			else
			{
				m_ProducerId = 0;
				const EgdCfgClientLibrary.ConfigStatusCode status = ConfigStatusCode.INVALID_PRODUCER_ID;
				String msg = EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID;
				SetLastError( status, msg, txtProducerId  );
				throw new ConfigStatusException( LastError ); 
			}
		}

		private void SetCfgClient( IEgdRepositoryReader client )
		{
			// The field is assigned before the check. A null reader records OBJECT_BAD_NULL and
			// throws, so no fetch is attempted.
			m_Cfg = client;
			if( m_Cfg == null )
			{
				const EgdCfgClientLibrary.ConfigStatusCode status = ConfigStatusCode.OBJECT_BAD_NULL;
				SetLastError( status, EgdCoeConfigResources.ErrorMsg_ObjectBad, "IEgdCfgClient"  );
				throw new ConfigStatusException( LastError ); 
			}
		}

		private void GetSummary()
		{
			// The summary is requested with id 0. A failed cast leaves m_Summary null, and then
			// the collection filter below is skipped.
			m_Summary = m_Cfg.GetObject( EgdConfigDocType.ConfigurationSummary, 0 ) as EgdCoeConfigurationSummary;
			if( m_Cfg.IsError() )
				throw new ConfigStatusException( m_Cfg.LastError );

			if (IsEgdCollectionNameDefined && m_Summary != null)
			{
				ArrayList arrayListSummaryToRemove = new ArrayList();
				foreach (IEgdNodeSummary summary in m_Summary.NodeSummaries.ToArray())
				{
					// Filter out for EGD Collection Name
					if (!summary.HasCollection || (summary.HasCollection && string.Compare(summary.Collection, m_EgdCollectionName, true) != 0 ))
					{
						arrayListSummaryToRemove.Add(summary);
					}
				}

				// Now remove the ones that don't match.
				for (int index = 0; index < arrayListSummaryToRemove.Count; ++index)
				{
					IEgdNodeSummary summaryToRemove = (IEgdNodeSummary)arrayListSummaryToRemove[index];
					m_Summary.NodeSummaries.Remove(summaryToRemove);  
				}
			}
		}

		private void GetAllConsumedDocuments()
		{
			// Cleared first, so if a fetch throws, the array stays null rather than holding a
			// previous run's list.
			m_ProblemConsumers = null;
			ArrayList problemConsumers = new ArrayList();

			IEgdNodeSummaryCollection nodeSummaries = m_Summary.NodeSummaries;
			foreach( IEgdNodeSummary summary in nodeSummaries )
			{
				// Nodes with no documents, or with no consumed-data entry, are not potential
				// consumers and are not counted.
				if( summary.HasDocuments == false ) continue;

				IEgdNodeDocumentSummary consumedSummary = summary.Documents[EgdConfigDocType.ConsumedData];
				if( consumedSummary == null ) continue;

				EgdConsumedData	cd = m_Cfg.GetObject( EgdConfigDocType.ConsumedData, summary.ProducerId ) as EgdConsumedData;
				if( m_Cfg.IsError() )
				{	// Log the error but don't abort.
					EgdWhereUsedData.ProblemConsumer pc = new EgdWhereUsedData.ProblemConsumer( summary.ProducerId );
					pc.Name = summary.Name;
					pc.ErrorMessage = m_Cfg.LastErrorMsg;
					problemConsumers.Add( pc );
					continue;
				}
				if( ValidateDocuments )
				{
					// Only the first validation message is kept. A document that fails validation
					// is excluded, so variables it consumes stay reported as unused.
					IEgdValidationResult[] results = cd.Validate();
					if( results.GetLength(0) > 0 )
					{
						EgdWhereUsedData.ProblemConsumer pc = new EgdWhereUsedData.ProblemConsumer( summary.ProducerId );
						pc.Name = summary.Name;
						pc.ErrorMessage = results[0].Message;
						problemConsumers.Add( pc );
						continue;
					}
				}
				m_Consumers.Add( cd );
			}
			m_ProblemConsumers = (EgdWhereUsedData.ProblemConsumer[])problemConsumers.ToArray( typeof(EgdWhereUsedData.ProblemConsumer) );
		}

		/// <summary>
		/// Any validation result counts as failure. The first message is recorded as INVALID_PARAM
		/// and the exception stops the run.
		/// </summary>
		private void ValidateProducedData( EgdProducedData pd )
		{
			IEgdValidationResult[] results = pd.Validate();
			if( results.GetLength(0) > 0 )
			{
				const ConfigStatusCode status = ConfigStatusCode.INVALID_PARAM;
				SetLastError( status, results[0].Message  );
				throw new ConfigStatusException( LastError );
			}
		}

		private void GetProducedDocument()
		{
			// Ensure Producer is part of the EGD Collection Name defined.
			if (IsEgdCollectionNameDefined)
			{
				// Looks the producer up in the filtered summary by id. A producer outside the
				// requested collection is rejected before its document is fetched.
				if (m_Summary.NodeSummaries[m_ProducerId] == null)
				{
					SetLastError(ConfigStatusCode.INVALID_PARAM, "The Producer Id " + m_ProducerId.ToString() + " Produced Data file not found in EgdColletionName " + EgdCollectionName);
					throw new ConfigStatusException(LastError);
				}
			}

			EgdProducedData pd = m_Cfg.GetObject( EgdConfigDocType.ProducedData, m_ProducerId ) as EgdProducedData;
			if( m_Cfg.IsError() )
			{
				// The repository's error is copied into this object's LastError and also thrown,
				// so the outer catch records it again.
				SetLastError( m_Cfg.LastError );
				throw new ConfigStatusException( m_Cfg.LastError );
			}
		
			if( ValidateDocuments && pd != null )
			{
				ValidateProducedData( pd );
			}
			// The fetched document becomes the only entry in m_Producers for
			// GenerateUnusedDocument.
			m_Producers.Add( pd );
		}

		private void GetAllProducedDocuments()
		{
			IEgdNodeSummaryCollection nodeSummaries = m_Summary.NodeSummaries;
			foreach( IEgdNodeSummary summary in nodeSummaries )
			{
				if( summary.HasDocuments == false ) continue;

				IEgdNodeDocumentSummary producedSummary = summary.Documents[EgdConfigDocType.ProducedData];
				if( producedSummary == null ) continue;

				EgdProducedData pd = m_Cfg.GetObject( EgdConfigDocType.ProducedData, summary.ProducerId ) as EgdProducedData;
				if( m_Cfg.IsError() )
				{
					// Any failure to load a produced document aborts the whole run, unlike
					// consumer failures.
					throw new ConfigStatusException( m_Cfg.LastError );
				}
				if( ValidateDocuments )
				{
					ValidateProducedData( pd );
				}
				m_Producers.Add( pd );
			}
			// An empty producer list, for example after the collection filter removed every node,
			// is reported as INVALID_PARAM.
			if( m_Producers.Count == 0 )
			{
				const ConfigStatusCode status = ConfigStatusCode.INVALID_PARAM;
				SetLastError( status, "No Produced Data files found."  );
				throw new ConfigStatusException(LastError);
			}
		}

		/// <summary>
		/// Removes from p every variable that cd binds. Whatever is left in p's exchanges after all
		/// consumers are processed is the unconsumed data.
		/// </summary>
		private void ProcessAllVariables( Producer p, EgdConsumedData cd )
		{
			// The consumer's entry for this producer lists the variables it takes. Without one,
			// this consumer uses nothing from p.
			IEgdRequiredProducer producer = cd.Consumer.FindRequiredProducer( p.ProducerId );
			if( producer == null ) return;
				
			IEgdConsumedVar[] vars = producer.ConsumedVars;
			if( vars == null ) return;

			for( int ivar = 0; ivar < vars.GetLength(0); ++ivar )
			{
				// Unbound variables and those with no positive exchange id do not count as
				// consumption.
				if( vars[ivar].ExchangeId <= 0 || vars[ivar].IsBound == false ) continue;

				// Matches by exchange id and then by variable name within that exchange. A name
				// found under a different exchange is not removed.
				ProducedExchange e = p.Exchanges.Find( vars[ivar].ExchangeId );
				if( e != null )
				{
					ProducedVar v = e.Variables.Find( vars[ivar].Name );
					if( v != null )
					{
						// Variables.TotalCount is not decremented here, so it keeps the number
						// originally produced for the report's "processed" column.
						e.Variables.Remove( v );
					}
				}
			}
		}
		private void GenerateUnusedDocument()
		{
			// A fresh result object is created for each run, and it carries the collection name
			// used for filtering.
			m_Ud = new EgdUnusedData();
			m_Ud.EgdCollectionName = this.EgdCollectionName;

			foreach( EgdProducedData pd in m_Producers )
			{
				m_CurrentPd = pd;
				Producer p		= new Producer();
				p.Name			= m_CurrentPd.Producer.Name;
				p.ProducerId	= m_CurrentPd.Producer.ProducerId;
				m_Ud.Producers.Add( p );
				// Records how many exchanges the produced document declares, even though exchanges
				// with no unused variables are removed later.
				p.Exchanges.TotalCount = pd.Producer.Exchanges.GetLength(0);

				for( int ivar = 0; ivar < m_CurrentPd.Producer.Vars.GetLength(0); ++ivar )
				{
					uint exId = m_CurrentPd.Producer.Vars[ivar].Exchange.ExchangeId;
					// A produced variable must belong to an exchange with a positive id. Otherwise
					// the whole run fails with INVALID_PARAM.
					if( exId <= 0 )
					{
						const ConfigStatusCode status = ConfigStatusCode.INVALID_PARAM;
						SetLastError( status, "Produced ExchangeId out of range."  );
						throw new ConfigStatusException(LastError);
					}
					// Exchanges are created the first time a variable refers to them, so the
					// result groups variables by exchange id in order of first appearance.
					ProducedExchange e = p.Exchanges.Find( exId );
					if( e == null )
					{
						e = new ProducedExchange();
						e.ExchangeId = exId;
						p.Exchanges.Add( e );
					}
					EgdProducerVar varold =  m_CurrentPd.Producer.Vars[ivar] as EgdProducerVar;
					ProducedVar varnew = new ProducedVar( varold.Name );
					// Works on a copy of each variable, so the removals in ProcessAllVariables
					// change only the result and not the produced document.
					varnew.Copy( varold );
					e.Variables.Add( varnew );
					// Counts every produced variable of the exchange. Example: variables A, B and
					// C on exchange 1 give TotalCount 3, and a consumer binding A and C leaves
					// Count 1.
					e.Variables.TotalCount += 1;

				}
				foreach( EgdConsumedData cd in m_Consumers )
				{
					// Skips consumers that list no requirement on this producer, since
					// ProcessAllVariables would return at once for them.
					if( cd.Consumer.FindRequiredProducer( p.ProducerId ) == null ) continue;

					ProcessAllVariables( p, cd );
				}
			}
			for( int pi = 0; pi < m_Ud.Producers.Count; ++pi )
			{
				for( int ei = 0; ei < m_Ud.Producers[pi].Exchanges.Count; ++ei )
				{
					// Drops exchanges whose variables are all consumed. Setting ei to -1 makes the
					// loop increment restart the scan at 0, because removal shifts the remaining
					// indices.
					if( m_Ud.Producers[pi].Exchanges[ei].Variables.Count == 0 )
					{
						m_Ud.Producers[pi].Exchanges.Remove( m_Ud.Producers[pi].Exchanges[ei].ExchangeId );
						ei = -1;
					}
				}
			}
			// Counts only consumers that loaded and validated; problem consumers are listed
			// separately.
			m_Ud.TotalConsumedDataDocumentsExamined = m_Consumers.Count;
			m_Ud.ProblemConsumers = m_ProblemConsumers;
			EgdDocumentAccessor a = new EgdDocumentAccessor();
			m_XMLUnused = a.WriteToString( m_Ud );
		}
		#endregion

		#region public methods
		
		/// <summary>
		/// Deprecated - use the overload instead that supplies the Repository
		/// client.
		/// </summary>
		/// <param name="client"></param>
		/// <param name="producerId"></param>
		public void GetSingleProducerUnusedProducedData( IEgdCfgClient client, string producerId )
		{
			// Accepts only the concrete EgdCfgClient. Any other client records OBJECT_BAD_INVALID
			// and returns without running anything.
			if( client == null || client is EgdCfgClient == false )
			{
				String s = EgdCoeConfigResources.ErrorMsg_ObjectBad;
				const EgdCfgClientLibrary.ConfigStatusCode status = ConfigStatusCode.OBJECT_BAD_INVALID;
				SetLastError( status, String.Format(s,"EgdCfgClient") );
				return;
			}
            try
            {
                Init();
                ConvertProducerId(producerId);
                // m_ProducerId is passed by value, so the overload's own Init resetting the field
                // does not lose the parsed id. Parse errors are caught below and stored with their
                // stack trace.
                GetSingleProducerUnusedProducedData(client as IEgdRepositoryReader, m_ProducerId);
            }
            catch (System.Exception e)
            {
                // EgdServer wants stacktrace info for troubleshooting purposes.
                SetLastError(e);
            }
		}

		/// <summary>
		/// Create document of unused Produced Data.  Check all Unconsumed
		/// ProducedData variables for whether there are Consumers consuming 
		/// the variable.
		/// 
		///		1.	Get the ProducedData document for the selected Produced Data
		///		2.	Get the ConsumedData document for all Consumers (unless
		///			Consumers are not required).
		///		3.	Check whether there is a matching Producer-ConsumedData node 
		///			for all the Consumers
		///		4.	Check every Producer variable found in the Consumed-Produced node
		///			versus the variable's exchange found in the ProducedData
		/// </summary>
		/// <param name="client"></param>
		/// <param name="producerId"></param>
		public void GetSingleProducerUnusedProducedData( IEgdRepositoryReader client, uint producerId )
		{
			try
			{
				// The timer starts before Init, so the measured time covers the whole run,
				// including the summary load.
				StartTimer();
				Init();

				SetCfgClient( client );
				m_ProducerId	= producerId;
				if( CoeTrace.TraceInfo ) CoeTrace.WriteLine( "GetSingleProducerUnusedProducedData(" + producerId + ") starting.");

				// The summary must come first: GetProducedDocument checks collection membership
				// against it, and GetAllConsumedDocuments walks its nodes.
				GetSummary();
				GetProducedDocument();
				GetAllConsumedDocuments();

				GenerateUnusedDocument();
			}
			catch( Exception e )
			{ 
				// Errors are stored, not rethrown; callers read LastError, and on failure the
				// result fields keep whatever the run had built so far.
				SetLastError( e );
			}
			finally
			{
				// Runs on both success and failure, so TimeToProcess is set either way.
				StopTimer();
			}
			if( CoeTrace.TraceInfo ) CoeTrace.WriteLine( "GetSingleProducerUnusedProducedData(" + producerId + ") complete, status=" + LastErrorCode.ToString() + " " + LastErrorMsg );
		}

		/// <summary>
		/// Deprecated - use the overload instead that supplies the Repository
		/// client.
		/// </summary>
		/// <param name="client"></param>
		public void GetAllProducersUnusedProducedData( IEgdCfgClient client )
		{
			if( client == null || client is EgdCfgClient == false )
			{
				String s = EgdCoeConfigResources.ErrorMsg_ObjectBad;
				const EgdCfgClientLibrary.ConfigStatusCode status = ConfigStatusCode.OBJECT_BAD_INVALID;
				SetLastError( status, String.Format(s,"EgdCfgClient") );
				return;
			}
			// Timing, reset and error capture all happen in the overload this calls.
			GetAllProducersUnusedProducedData( client as IEgdRepositoryReader );
		}

		/// <summary>
		/// Create document of unused Produced Data.  Check all Unconsumed
		/// ProducedData variables for whether there are Consumers consuming 
		/// the variable.
		/// 
		///		1.	Get the ProducedData document for the selected Produced Data
		///		2.	Get the ConsumedData document for all Consumers (unless
		///			Consumers are not required).
		///		3.	Check whether there is a matching Producer-ConsumedData node 
		///			for all the Consumers
		///		4.	Check every Producer variable found in the Consumed-Produced node
		///			versus the variable's exchange found in the ProducedData
		/// </summary>
		/// <param name="client"></param>
		public void GetAllProducersUnusedProducedData( IEgdRepositoryReader client )
		{
			try
			{
				StartTimer();
				Init();

				SetCfgClient( client );

				// Same order as the single-producer run, except that every producer in the summary
				// is loaded. A single fetch or validation failure among them fails the run.
				GetSummary();
				GetAllProducedDocuments();
				GetAllConsumedDocuments();

				GenerateUnusedDocument();
			}
			catch( Exception e )
			{
				SetLastError( e );
			}
			finally
			{
				StopTimer();
			}
		}

		public void WriteToHtmlFile( string fileName )
		{
			try
			{
				// The file is overwritten. With no result available the report is empty, so an
				// empty file is written. Write errors are stored in LastError.
				using( StreamWriter s = new StreamWriter( fileName ) )
				{
					string str = HTMLUnusedReport();
					s.Write( str );
				}
			}
			catch( Exception e )
			{
				SetLastError( e );
			}
		}

		public string HTMLUnusedReport()
		{
			StringBuilder b;
			StringWriter html = new StringWriter();
			// No result yet (before any run or after Init) gives an empty string, not an empty
			// HTML page.
			if( m_Ud == null ) return String.Empty;
			try
			{

				html.WriteLine( "<HTML>" );
				html.WriteLine( "<BODY>" );
				html.WriteLine( "<b><h2>Unconsumed Data Report</b></h2>" );
				// The date shown is the local time of rendering, not the time of the analysis.
				html.WriteLine( "<b><h3>Date :&nbsp{0}</b></h2>", DateTime.Now );
				html.WriteLine( "&nbsp<BR>" );
				html.WriteLine( "<b>* Warning - Data may have consumers of which the EGD server is unaware" );
				html.WriteLine( "&nbsp<BR><BR>" );
			
				// The first table lists one row per remaining exchange, showing its unconsumed
				// count next to the total it produced.
				if( m_Ud.Producers.Count > 0 )
				{
					html.WriteLine( "<TABLE width=100% BORDER=1 CELLSPACING=0>" );
					html.WriteLine( "<TR ALIGN = CENTER BGCOLOR = #aaaaaa><TD><B>Device Name.Exchange</B></TD><TD><B>Total<BR>Unconsumed<BR>Variables</b></TD><TD><b>Total<BR>Variables<BR>Processed</B></TD></TR>" );
					for( int ipd = 0; ipd < m_Ud.Producers.Count; ++ipd )
					{
						Producer p = m_Ud.Producers[ipd];
						for( int iexc = 0; iexc < p.Exchanges.Count; ++iexc )
						{
							ProducedExchange exc = p.Exchanges[iexc];
							html.WriteLine( "<TR ALIGN = left><TD>{0}.{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>",
								p.Name, exc.ExchangeId, exc.Variables.Count, exc.Variables.TotalCount );
						}
					}
					html.WriteLine( "<TR><TD colspan=3>&nbsp</TD><TR>" );

					html.WriteLine( "<TR ALIGN = CENTER BGCOLOR = #aaaaaa><TD><B>Device Name.Variable Name</B></TD><TD colspan=2><B>Location<BR>Device Name.Exchange.ByteOffset.Bit</B></TD></TR>" );
					for( int ipd = 0; ipd < m_Ud.Producers.Count; ++ipd )
					{
						Producer p = m_Ud.Producers[ipd];
						html.WriteLine( "<TR ALIGN = CENTER BGCOLOR = #cccccc><TD colspan = 3><B>{0}</B></TD></TR>", p.Name );
						for( int iexc = 0; iexc < p.Exchanges.Count; ++iexc )
						{
							ProducedExchange exc = p.Exchanges[iexc];
							ProducedVarCollection vars = exc.Variables;
							for( int ivar = 0; ivar < vars.Count; ++ivar )
							{
								ProducedVar v = vars[ivar];
								// ValueOffset is counted in bits. Example: 19 gives byte 2 and bit
								// 3, printed as "0002.3", and exchange id 5 prints as "05".
								int byteOff = v.ValueOffset / 8;
								int bitOff	= v.ValueOffset % 8;
								if( v.DType == EgdDataTypes.BOOL )
								{
									html.WriteLine( "<TR><TD>{1}.{0}</TD><TD colspan=2>{1}.{2}.{3}.{4}</TD></TR>",
										v.Name, p.Name, exc.ExchangeId.ToString("00"), byteOff.ToString("0000"), bitOff );
								}
								else
								{
									// Non-BOOL variables always show bit 0, since they start on a
									// byte boundary in this layout.
									html.WriteLine( "<TR><TD>{1}.{0}</TD><TD colspan=2>{1}.{2}.{3}.{4}</TD></TR>",
										v.Name, p.Name, exc.ExchangeId.ToString("00"),byteOff.ToString("0000"),0 );
								}
							}
						}
						// A spacer row separates producers, but none follows the last one.
						if( (ipd + 1) < m_Ud.Producers.Count )
							html.WriteLine( "<TR><TD colspan=3>&nbsp</TD></TR>" );
					}
					html.WriteLine( "</Table>" );
				}
				// This message appears when no consumer document was usable, which also covers the
				// case where every consumer was a problem consumer.
				if( m_Ud.TotalConsumedDataDocumentsExamined == 0 )
				{
					html.WriteLine( "<br/><h3>No consumers were found." );
				}

				if( m_Ud.ProblemConsumers != null && m_Ud.ProblemConsumers.Length > 0 )
				{
					html.WriteLine( "<br/>" );
					html.WriteLine( "<h3>Errors were encountered for the following potential consumers!</h3>" );
					html.WriteLine( "<Table width=100% BORDER=1 CELLSPACING=0>" );
					html.WriteLine( "<TR ALIGN = CENTER BGCOLOR = #aaaaaa><TD><B>Device Producer ID</B></TD><TD><B>Device Name</B></TD><TD><B>Error</B></TD></TR>" );
					foreach( EgdWhereUsedData.ProblemConsumer pc in m_Ud.ProblemConsumers )
					{
						html.WriteLine( "<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>", pc.ProducerId, pc.Name, pc.ErrorMessage );
					}
					html.WriteLine( "</Table>" );
				}
				html.WriteLine( "</BODY>" );
				html.WriteLine( "</HTML>" );
			}
			catch( System.Exception )
			{
			}
			finally
			{
				b = html.GetStringBuilder();
				html.Close();
			}
			return b.ToString();
		}
		#endregion
	}

	/// <summary>
	/// Configuration document that records a producer id and a list of required producers,
	/// serialized under the UnboundVariables root element.
	/// </summary>
	public class EgdUnboundVariables : EgdCoeExtesionableBase, IEgdUnboundVariables, IXmlAble
	{
		public const string XmlNamespace = "http://galdenia.com/EGD";
		public const string XmlElementName = "UnboundVariables";
		
		static EgdUnboundVariables()
		{
			// Registers the type for its root element name once per process, before first use, so
			// the XML reflection helpers can map the element to this class.
			XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdUnboundVariables), XmlElementName);
		}

        public EgdUnboundVariables()
        {
        }

		#region EGD Configuration Document properties
		public EgdConfigDocType DocType
		{
			get { return EgdConfigDocType.UnboundVariables; }
		}

		protected string m_EgdSpecVersion = "3.04";
		public string EgdSpecVersion
		{
			get { return m_EgdSpecVersion; }
		}
		#endregion
		#region Producer ID support
		protected uint m_ProducerId;
		public uint ProducerId
		{
			get { return m_ProducerId; }
			set { m_ProducerId = value; }
		}
		public bool MustHaveProducerId
		{
			get { return true; }
		}
		#endregion
		#region Time support

		public IEgdTimeSpec ConfigTime
		{
			// Returns the minimum time, so this document never appears newer than any other.
			get 
			{ 
				// This is a neverchanging document.
				return EgdTimeSpec.MinValue; 
			}
		}
		#endregion
		#region Validation

		public IEgdValidationResult[] Validate()
		{
			// No validation behavior yet exists.
			return new IEgdValidationResult[0]; 
		}
		#endregion
		#region Required Producer support
		protected ArrayList m_RequiredProducers = new ArrayList();

		/// <summary>
		/// Array of required producers.  Each producer is the source of data
		/// consumed by this consumer.  May be NULL if no producer data is required.
		/// Include the producer even if no exchanges are required.
		/// </summary>
		public IEgdRequiredProducer[] RequiredProducers
		{
			get 
			{ 
				// Each call copies the list into a new array, so callers cannot add to or remove
				// from the stored list through it.
				IEgdRequiredProducer[] arr = new EgdRequiredProducer[m_RequiredProducers.Count];
				m_RequiredProducers.CopyTo( arr );
				return arr;
			}
		}

		/// <summary>
		/// For compatibility with the way EGD Configuration documents almost all produce
		/// and consume
		/// </summary>
		/// <param name="producerId"></param>
		/// <returns></returns>
		public IEgdRequiredProducer AddRequiredProducer( uint producerId )
		{
			// The producer is created with a null first argument and appended, even if the same id
			// is already present.
			IEgdRequiredProducer required = new EgdRequiredProducer( null, producerId );
			m_RequiredProducers.Add( required );
			return required;
		}
		#endregion
		#region Import and Export Support
		#region IXmlSerializable implementation
		public object ImportXml(IXmlTextReaderEx reader)
		{
			// Reads the attributes first and then walks the child elements. RequiredProducer
			// children are appended to any producers already held; other children go to the base
			// class or are skipped.
			m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
			m_ProducerId = reader.AttrToUInt32("ProducerId");
			for (string strName = reader.FirstChild(); strName != null; strName = reader.NextChild())
			{
				if (strName == "RequiredProducer") { EgdRequiredProducer obj = new EgdRequiredProducer(null,0); reader.Import(obj); m_RequiredProducers.Add(obj); }
				else if (!ImportXmlElement(reader)) reader.SkipUnrecognizedElement();
			}
			return this;
		}

		public void ExportXml(IXmlTextWriterEx writer)
		{
			// Base attributes and all of this type's attributes are written before any child
			// element. The spec version is forced back to "3.04", so an imported version is not
			// written out again.
			base.ExportXmlAttributes(writer);
			m_EgdSpecVersion = "3.04";
			writer.WriteAttr("EGDSpecVersion", EgdSpecVersion);
			writer.WriteAttr("xmlns", XmlNamespace);
			writer.WriteAttr("ProducerId", m_ProducerId);
			foreach (EgdRequiredProducer item in m_RequiredProducers) writer.Export(item, "RequiredProducer");
			base.ExportXmlElements(writer);
		}
		#endregion IXmlSerializable implementation
		#endregion
    }


	/// <summary>
	/// Manage information about a producer process.  A producer process
	/// may have multiple singe mode instances or a single multimode 
	/// instance.  The declaration of a process being either single mode
	/// or multimode is defined by the SingleMode attribute in the 
	/// ProcessDefinitions file.
	/// </summary>
	public class ProcessContext : IDisposable
	{
		/// <summary>
		/// Chooses the form of key: one entry per process name, or one per name and producer.
		/// </summary>
		private bool m_SingleInstance;
		private int m_PID;
		private string m_ProcessName;
		private Process m_Process;
		private string m_ProducerID;

		/// <summary>
		/// Provide necessary information for maintaining the knowledge
		/// of a running process.
		/// </summary>
		/// <param name="singleInstance"></param>
		/// <param name="pid"></param>
		/// <param name="name"></param>
		/// <param name="process"></param>
		/// <param name="producerID"></param>
		public ProcessContext( bool singleInstance, int pid, string name, Process process, string producerID )
		{
			SingleInstance = singleInstance;
			PID = pid;
			ProcessName = name;
			RunningProcess = process;
			ProducerID = producerID;
		}

		/// <summary>
		/// The context owns the Process it wraps and releases it here; the ProcessContext should
		/// not be used after disposal.
		/// </summary>
		public void Dispose()  
		{  
			if( m_Process != null )
			{
				m_Process.Dispose();
			}
		}

		public bool SingleInstance 
		{
			set { m_SingleInstance = value; }
			get { return m_SingleInstance; }
		}
		public string ProcessName
		{
			// Stores the name upper-cased, so keys match regardless of case; a null name throws.
			set { m_ProcessName = value.ToUpper(); }
			get { return m_ProcessName; }
		}
		public int PID
		{
			set { m_PID = value; }
			get { return m_PID; }
		}
		public System.Diagnostics.Process RunningProcess
		{
			set { m_Process = value; }
			get { return m_Process; }
		}
		public string ProducerID
		{
			set { m_ProducerID = value; }
			get { return m_ProducerID; }
		}

		/// <summary>
		/// Single-instance processes are keyed by name alone, for example "PROC". Multimode entries
		/// append the producer id, for example "PROC:12", so one name can hold several entries.
		/// </summary>
		public string key
		{
			get 
			{
				if ( m_SingleInstance ) 
				{
					return m_ProcessName;
				}
				else
				{
					return m_ProcessName + ":" + m_ProducerID;
				}
			}
		}

		/// <summary>
		/// Returns IntPtr.Zero when no process is attached, and may also be zero for a process that
		/// has no main window.
		/// </summary>
		public IntPtr WindowHandle
		{
            // MainWindowHandle might return a zero if the process is disassociated
            // from the services.exe.  But then it is not a true GUI process in 
            // that it cannot react to Windows events.
			get { if( m_Process != null) return m_Process.MainWindowHandle; else return IntPtr.Zero; }
		}
	} // ProcessContext class

}
