using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using QuataTro.Util;
using CalleRia.EgdConfig;

using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig {
	/// <summary>
	/// A <c>BindConfig</c> object is used for binding a *.egd configuration against a Server. 
	/// This differs from a generic *.egd document binder, in that the binding used is aimed towards the operations a client would do before actually configuring a consumer using the *.egd file.
	/// </summary>
	public class BindConfig : HasLastConfigErrorBase, IBindConfig {

		private IEgdConsumedData	m_Cd = null;
		private IEgdProfile			m_ConsumerProfile = null;
		private uint				m_Modifications = 0;

		private bool				m_ValidateObjectFromRepository = true;
		private	IEgdRepositoryReader m_Cfg = null;
		private ArrayList			m_ErrorList = new ArrayList();

		private Hashtable			m_DocumentCache  = new Hashtable();

		private double				m_TotalDocumentTime = 0;
		private QuataTro.Util.HighPerfTimer m_Timer = new QuataTro.Util.HighPerfTimer();
		private int					m_TimerStarted = 0;

		private string				m_XMLNewConsumedData = null;	// Cached XML Version of m_Cd.
		private bool				m_BindAllVars = false;
		private bool				m_FlexibleExchanges = true;
		private bool				m_WarnForDataTypeChange = false;
		private bool				_ImplicityTypeCastWordsAndDwords = false;
		private bool				m_IncludeEmptyUnconsumedExchanges = false;
		/// <summary>
		/// Gets or sets whether or not to bind to files on the server that have "Local" appended to their name when they are retrieved from a server.
		/// </summary>
		public bool UseLocal { get; set; }
		/// <summary>
		/// Constructor
		/// </summary>
		public BindConfig() {
			ClearLastError();
		}

		/// <summary>
		/// The timer nests: only the outermost start resets the total and starts timing, and only
		/// the last matching stop records the duration.
		/// </summary>
		private void StartTimer() {
			if (m_TimerStarted > 0) {
				m_TimerStarted += 1;
			}
			else {
				m_TimerStarted += 1;

				m_TotalDocumentTime = 0.0;
				m_Timer.Start();
			}
		}

		private void StopTimer() {
			if (m_TimerStarted > 0) {
				m_TimerStarted -= 1;
			}

			// A stop without a matching start still stops the timer and records its duration.
			if (m_TimerStarted <= 0) {
				m_Timer.Stop();

				m_TotalDocumentTime = m_Timer.Duration;
			}
		}


		/// <summary>
		/// If true, only objects are presented fully validated from the repository (only matters for EGD documents).  Otherwise, bad objects may be retrieved and then deemed on the client side as not valid. 
		/// </summary>
		public bool ValidateObjectFromRepository {
			//
			// Accessors
			//
			get { return m_ValidateObjectFromRepository; }
			set { m_ValidateObjectFromRepository = value; }
		}

		/// <summary>
		/// Gets the time it took to <c>Bind</c> the EGD document.
		/// </summary>
		public double TimeToProcess { get { return m_TotalDocumentTime; } }

		/// <summary>
		/// Gets the number of errors found in validating the document.  Does not include validation warnings.
		/// </summary>
		public int ValidationErrorQty {
			get {
				// Counts only non-warnings; m_ErrorList is created with the object, so the null
				// check is only defensive.
				if (m_ErrorList == null)
					return 0;

				int Ct = 0;

				foreach(IEgdValidationResult vr in m_ErrorList) {
					if (!vr.IsWarning)
						Ct ++;
				}

				return Ct;
			}
		}


		/// <summary>
		/// Gets the number of warnings found in validating the document.
		/// </summary>
		public int ValidationWarningQty {
			get {
				if (m_ErrorList == null)
					return 0;

				int Ct = 0;

				foreach(IEgdValidationResult vr in m_ErrorList) {
					if (vr.IsWarning)
						Ct ++;
				}

				return Ct;
			}
		}


		/// <summary>
		/// Returns an array of result strings from validating the EGD document.
		/// This contains both errors and warnings.
		/// </summary>
		public string[] ValidationResults() {
			int sz = m_ErrorList.Count;

			if (sz > 0) {
				string[] err = new string[sz];
				int i=0;
				foreach(IEgdValidationResult vr in m_ErrorList) {
					if (vr.IsWarning)
						err[i++] = "Warning : " + vr.Message;
					else
						err[i++] = "Error : " + vr.Message;
				}
				return err;
			}

			return new string[0];
		}




		/// <summary>
		/// Gets an array of validation objects (including errors and warnings) from the last call to Validate on the config object.
		/// </summary>
		public IEgdValidationResult[] ValidationObjErrors {
			get { return (IEgdValidationResult[]) m_ErrorList.ToArray(typeof(IEgdValidationResult)); }
		}


		/// <summary>
		/// Gets the <see cref="IEgdConsumedData"/> object that was input to the BindConfig process.
		/// </summary>
		public IEgdConsumedData ConsumedDocObject {
			get { return m_Cd; }
		}

		/// <summary>
		/// Gets an XML string representation of the consumed EGD document.
		/// </summary>
		public string ConsumedDocXMLString {
			get {
				// The XML is built once and cached; each bind entry point clears the cache. A
				// failed conversion returns an empty string and is retried on the next call.
				if (m_XMLNewConsumedData != null)
					return m_XMLNewConsumedData;

				if (m_Cd == null)
					return String.Empty;

				try {
					m_XMLNewConsumedData = EgdDocumentAccessor.ToXml(m_Cd);
				}
				catch(Exception e) {
					CoeTrace.WriteLineIf(CoeTrace.TraceWarning, "Caught Exception creating XML from Consumed Data object: " + e);
					return String.Empty;
				}

				return m_XMLNewConsumedData;
			}
		}


		/// <summary>
		/// Gets/sets whether or not to bind all the available variables in the producers.  With this set to true, the resulting consumed data may not necessarily be valid!
		/// </summary>
		public bool BindAllVars {
			get { return m_BindAllVars; }
			set { m_BindAllVars = value; }
		}


		/// <summary>
		/// Gets/Sets whether or not to include empty exchanges when BindAllVars is true.  Default is false.  If BindAllVars is false, this is ignored.
		/// It is possible to create EGD SPECs that have no variables in an exchange; these are what would be added.
		/// </summary>
		public bool IncludeEmptyUnconsumedExchanges {
			get { return m_IncludeEmptyUnconsumedExchanges; }
			set { m_IncludeEmptyUnconsumedExchanges = value; }
		}

		/// <summary>
		/// Gets/sets whether or not the <see  cref="ImplicityTypeCastWordsAndDwords"/> usage warns/errors or not.  
		/// If true, specifing the oppsite of the implicitly type-cast data type produces a warning, not an error.
		/// </summary>
		public bool WarnForDataTypeChange {
			get { return m_WarnForDataTypeChange; }
			set { m_WarnForDataTypeChange = value; }
		}


		/// <summary>
		/// Gets/Sets whether or not to allow Words and DWords in the specification and the document to be treated in a synamic way.
		///
		/// If producer variable is Word and the consumer variable is UInt16 - this type conversion is always legal.  Normally these would be reported as an error!
		/// If producer variable is Word and the consumer variable is Int16 - this type conversion can be enabled by setting this flag to true -- but a warning may be triggered.
		/// 
		/// See also <see cref="WarnForDataTypeChange"/> if lower/higher warnings not desired.
		/// 
		/// Treatment is similar for DWords.
		/// </summary>
		public bool ImplicityTypeCastWordsAndDwords {
			get { return _ImplicityTypeCastWordsAndDwords; }
			set { _ImplicityTypeCastWordsAndDwords = value; }
		}

		/// <summary>
		/// Gets/sets whether or not to bind consumed variables that are not found in the specified Producer.
		/// In both cases, the variables are moved into the "UnboundVarsSection" of the resulting document.
		/// Default is true; or as many variables are laid-out in an exchange succesfully.
		/// </summary>
		public bool FlexibleExchanges {
			get { return m_FlexibleExchanges; }
			set { m_FlexibleExchanges = value; }
		}

		/// <summary>
		/// Helper to trace debugging info.
		/// </summary>
		protected void OnDocumentModified(string debugStr) {
			CoeTrace.WriteLineIf(CoeTrace.TraceInfo, debugStr);

			m_Modifications += 1;
		}


		//
		// Error Helpers
		//
		private void ClearErrors() {
			m_ErrorList.Clear();
		}

		private void AddError(IEgdValidationResult err) {
			m_ErrorList.Add(err);
		}

		private void AddErrorRange(IEgdValidationResult[] errs) {
			m_ErrorList.AddRange(errs);
		}


		//
		// Actual Binding Steps
		//

		/// <summary>
		/// Does the actual work of consuming the given ConsumedData object
		/// and placing it into the list of all ConsuedData objects
		/// </summary>
		/// <param name="cd"></param>
		private void BindDocument(IEgdConsumedData cd) {
			BindDocument(cd, 0);
		}


		/// <summary>
		/// Binds the EGD Document to the library
		/// </summary>
		/// <param name="cd">The consumed data object to bind</param>
		/// <param name="producerId">The producer to bind (0 - for all)</param>
		/// <remarks>If a producer id is specified, the "flexible exchanges" (aka BindAllVariables) and BindAllVars bits are not used at this stage</remarks>
		private void BindDocument(IEgdConsumedData cd, uint producerId) {
			// The document is kept even when null, so ConsumedDocObject reflects the last call;
			// the cache is cleared so repository results from an earlier bind are not reused.
			m_Cd = cd;

			// Start counting modifications from this point.
			m_Modifications = 0;
			ClearDocumentCache();

			if (cd == null) {
				// A null document is recorded with StatusOk, so IsError stays false for this case.
				SetLastError(ConfigStatusCode.StatusOk, EgdCoeConfigResources.ErrorMsg_ObjectBad);
				return;
			}

			//
			// Get the consumer profile
			//
			m_ConsumerProfile = (IEgdProfile) GetObject(EgdConfigDocType.EGDProfile, m_Cd.ProducerId, false, m_Cd.Consumer.Name);

			if (m_ConsumerProfile == null) {
				EgdValidationResult err = EgdValidationResult.CreateWarning(EgdCoeConfigResources.ErrorMsgBind_NoProfile, m_Cd.ProducerId, m_Cd.Consumer.Name, m_Cd.ProducerId);
				AddError(err);
			}


			//
			// Check to make sure all our stuff is not null
			//
			if (m_Cd.Consumer == null) {
				EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_ConsumerNull, cd.ProducerId);
				AddError(err);
				return;
			}

			int DebugCountOfProducers = m_Cd.Consumer.RequiredProducersCount;


			if (DebugCountOfProducers == 0) {
				EgdValidationResult err = EgdValidationResult.CreateWarning(EgdCoeConfigResources.ErrorMsgBind_NoProducers, cd.ProducerId, cd.Consumer.Name, cd.ProducerId);
				AddError(err);
			}


			//
			// Now bind those producers
			ArrayList RemoveProducers = new ArrayList();

			foreach(IEgdRequiredProducer ep in m_Cd.Consumer.RequiredProducers) {
				if (JalmeDor.TraceInfo) {
					JalmeDor.WriteLine("Binding required producer " + ep.ProducerId + " " + ep.Name);
				}

				if (producerId == 0 || ep.ProducerId == producerId) {
					EgdProducedData prodData = GetProducedData(ep.ProducerId, ep.Name);
					if (prodData != null) {
						IEgdRequiredProducer epUse = ep;

						// When binding one producer with BindAllVars, the required producer is
						// replaced by a fresh one with the same id, name and status page flag, so
						// all of its exchanges are synthesized from the producer.
						if (BindAllVars && producerId != 0) {
							// Synthesize exchanges for all variables in the producer
							cd.Consumer.RemoveRequiredProducer(ep.ProducerId);
							epUse = cd.Consumer.AddRequiredProducer(ep.ProducerId);
							epUse.Name = ep.Name;
							epUse.BindOnlyStatusPage = ep.BindOnlyStatusPage;
						}

						BindRequiredProducer(epUse, prodData);
						
						// A status-page-only producer left with no exchanges is queued and removed
						// after the loop, since the collection cannot be changed while it is being
						// enumerated.
						if (epUse.BindOnlyStatusPage && epUse.ConsumedExchangesCount == 0) {
							RemoveProducers.Add(ep);
						}
						
						// Only the first required producer with the given id and with produced
						// data is bound.
						if (producerId != 0) {
							// Only required one to be bound.
							break;
						}
					}
				}
			}


			foreach(IEgdRequiredProducer ep in RemoveProducers) {
				cd.Consumer.RemoveRequiredProducer(ep.ProducerId);
			}


			if (m_ConsumerProfile != null) {
				IEgdValidationResult[] validResults = ValidateMethods.ValidateAdheranceToProfile(m_ConsumerProfile, m_Cd);
				if (validResults.GetLength(0) > 0) {
					this.AddErrorRange(validResults);
				}
			}


			// The document's config time changes only when this bind changed something.
			if (m_Modifications != 0) {
				cd.ConfigTime.SetToCurrentTime();
			}
		}


		/// <summary>
		/// Bind a single required producer in to the template documents in memory.
		/// </summary>
		/// <param name="requiredProducer"></param>
		/// <param name="producedData"></param>
		protected void BindRequiredProducer(IEgdRequiredProducer requiredProducer, EgdProducedData producedData) {
			
			// Cleaning runs first so exchanges the producer lacks, or that cannot be heard, are
			// removed and their variables moved to the unbound section before IP addresses and
			// exchanges are bound.
			foreach(IEgdConsumedExchg ce in requiredProducer.ConsumedExchanges) {
				CleanConsumedExchange(ce, producedData);
			}

			BindProducerIpAddresses(requiredProducer, producedData);

			if (FlexibleExchanges) {
				PutUnboundVariablesOnExchanges(requiredProducer, producedData);
			}

			// Missing exchanges are added before the binding loop so they are bound in the same
			// pass; with BindOnlyStatusPage only the status page exchange is added.
			if (BindAllVars || IncludeEmptyUnconsumedExchanges) {
				//
				// We need to auto-add exchanges here if consumed == null
				//
				foreach(IEgdProducerExchange ep in producedData.Producer.Exchanges) {

					if (requiredProducer.FindExchange(ep.ExchangeId) == null) {
						// A page named "_Status" also sets the status page flag on the producer
						// exchange.
						bool isStatusPage = (ep.Page == "_Status" || ((EgdExchangeBase) ep).ExchangeInfo.IsStatusPage);

						if (!requiredProducer.BindOnlyStatusPage || isStatusPage) {
							if (isStatusPage)
								((EgdExchangeBase) ep).ExchangeInfo.IsStatusPage = true;

							IEgdConsumedExchg newCe = requiredProducer.AddExchange(ep.ExchangeId);

							if (ep.HasConfigExtensions) {
								((EgdConsumedExchg) newCe).ConfigExtensions.Copy(ep.ConfigExtensions);
							}
						}
					}
				}
			}

			//
			// Bind the exchanges / vars that we have
			//
			ArrayList removeExchangeList = new ArrayList();
			foreach(IEgdConsumedExchg ce in requiredProducer.ConsumedExchanges) {
				// Exchanges that fail to bind are removed only when BindAllVars is set; otherwise
				// they stay and their errors are kept in the list.
				if (!BindConsumedExchange(ce, producedData)) {
					if (BindAllVars)
						removeExchangeList.Add(ce);
				}
			}


			foreach(IEgdConsumedExchg ce in removeExchangeList) {
				requiredProducer.RemoveExchange(ce.ExchangeId, false);
			}
		}


		protected void CleanConsumedExchange(IEgdConsumedExchg consumedExch, EgdProducedData producedData) {
			try {
				IEgdRequiredProducer reqProd = consumedExch.Producer;

				IEgdProducerExchange prodExchange = producedData.Producer.FindExchange(consumedExch.ExchangeId);
				if (prodExchange == null) {
					EgdValidationResult err = EgdValidationResult.CreateWarning(EgdCoeConfigResources.ErrorMsgBind_ExchangeNotFound, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId);
					err.ExchangeId = consumedExch.ExchangeId;
					
					// Without flexible exchanges these removals are reported as errors rather than
					// warnings.
					if (!FlexibleExchanges)
						err.IsWarning = false;
					
					AddError(err);
					
					CoeTrace.WriteLineIf(CoeTrace.TraceInfo, err.Message + " - unbinding all variables and deleting exchange.");

					reqProd.RemoveExchange(consumedExch.ExchangeId, true);

					if (CoeTrace.TraceInfo)
						OnDocumentModified("Removed exchange " + consumedExch.ProducerId + "/" + consumedExch.ExchangeId + " that is not produced.");
					else
						OnDocumentModified(null);
					return;
				}
				else {
					//
					// Make sure at least one destination set is compatible.  If not, remove exchange.
					//
					if (m_ConsumerProfile != null) {
						IEgdProducerDestination[] dests = ValidateMethods.GetAudibleDestinations(m_Cd, m_ConsumerProfile, prodExchange);
						if (dests.Length == 0) {
							// Remove exchange.
							EgdValidationResult err = EgdValidationResult.CreateWarning(EgdCoeConfigResources.ErrorMsgBind_NoCompatibleDestinationAddress, reqProd.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId );
							err.ExchangeId = consumedExch.ExchangeId;
							
							if (!FlexibleExchanges)
								err.IsWarning = false;
							
							AddError(err);
							
							CoeTrace.WriteLineIf(CoeTrace.TraceInfo, err.Message + " - unbinding all variables and deleting exchange.");
							
							reqProd.RemoveExchange(consumedExch.ExchangeId, true);
							
							if (CoeTrace.TraceInfo)
								OnDocumentModified("Removed exchange " + consumedExch.ProducerId + "/" + consumedExch.ExchangeId + " that is not audible.");
							else
								OnDocumentModified(null);
						}
					}
				}

				// prodExchange is still set here even if the exchange was just removed as not
				// audible, so its variables are still checked.
				foreach(IEgdConsumedVar conVar in consumedExch.Vars) {
					IEgdProducerVar prodVar = prodExchange.FindVar(conVar.Name);

					if (prodVar == null) {
						EgdValidationResult err = EgdValidationResult.CreateWarning(EgdCoeConfigResources.ErrorMsgBind_VarNotFoundInExchange, m_Cd.ProducerId, conVar.Name, m_Cd.Consumer.Name, m_Cd.ProducerId, reqProd.Name, reqProd.ProducerId, consumedExch.ExchangeId );
						err.ExchangeId = consumedExch.ExchangeId;
						err.ConsumedVariable = conVar;

						if (!FlexibleExchanges)
							err.IsWarning = false;

						AddError(err);

						// Need to remove the variable and put it into the right place into UnboundVars.
						consumedExch.RemoveVar(conVar, true);

						if (CoeTrace.TraceInfo)
							OnDocumentModified(err.Message + " - Moving to unbound variables section.");
						else
							OnDocumentModified(null);
					}
				}

				// An exchange left with no variables is deleted only under flexible exchanges;
				// otherwise it is kept and only traced.
				if (consumedExch.Vars.Length == 0) {
					//
					// Just delete the whole exchange
					//
					if (FlexibleExchanges) {
						reqProd.RemoveExchange(consumedExch.ExchangeId, false);
						if (CoeTrace.TraceInfo) {
							OnDocumentModified("Deleting consumed exchange " + consumedExch.ExchangeId + " because it has no variables.");
						}
						else {
							OnDocumentModified(null);
						}
					}
					else {
						CoeTrace.WriteLineIf(CoeTrace.TraceInfo, "Consumed exchange " + consumedExch.ExchangeId + " has no variables (any that existed could not be bound and were deleted).");
					}
				}
			}
			catch(Exception ex) {
				SetLastError(ex);
			}
		}

		/// <summary>
		/// Holds where a producer variable sits: its exchange and value and health offsets; -1
		/// means not set.
		/// </summary>
		private class VarBindInfo
		{
			public bool Ok = false;
			public IEgdProducerExchange Exchange = null;
			public int ValueOffset = -1;
			public int HealthOffset = -1;

			public void Copy(IEgdProducerVar var)
			{
				Exchange	= var.Exchange;
				ValueOffset	= var.ValueOffset;
				HealthOffset= var.HealthOffset;
			}
		}



		/// <summary>
		/// Examines unbound (named) consumer variables and attempts to place them on exchanges of the producer.  Variables that are not found are reported as errors.
		/// </summary>
		/// <param name="requiredProducer"></param>
		/// <param name="producedData"></param>
		protected void PutUnboundVariablesOnExchanges(IEgdRequiredProducer requiredProducer, EgdProducedData producedData) {

			IEgdConsumedVar[] allUnboundVars = requiredProducer.UnboundVars.Vars;
			foreach(IEgdConsumedVar ecv in allUnboundVars) {
				IEgdProducerVar[] epvs = producedData.Producer.FindVar(ecv.Name);

				if (epvs == null || epvs.Length == 0) {
					EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_VarNotFound, requiredProducer.ProducerId, ecv.Name, m_Cd.Consumer.Name, m_Cd.ProducerId, requiredProducer.Name, requiredProducer.ProducerId);
					err.ExchangeId = 0;
					err.ConsumedVariable = ecv;
					AddError(err);
				}
				else {
					if (epvs.Length > 1) {
						List<EgdProducerVar> varList = new List<EgdProducerVar>();
						foreach(IEgdProducerVar ipv in epvs) {
							varList.Add((EgdProducerVar) ipv);
						}
						// When a name appears in several producer exchanges, candidates are sorted
						// by Speed before the phases below so the first suitable one wins.
						varList.Sort(new ProducedVariablesSort(ProducedVariablesSort.SortBy.Speed, false));
						epvs = varList.ToArray();
					}

					IEgdProducerVar	prodVar = null;
					IEgdConsumedExchg consumedExchg = null;
					
					//
					// Phase 1 - find an exchange already in place for one of the producer variables
					//
					for(int i=0; i<epvs.Length; i++) {
						// Phase 1 prefers an exchange the consumer already has, even if a faster
						// candidate would need a new exchange.
						prodVar = epvs[i];
						consumedExchg = requiredProducer.FindExchange(prodVar.Exchange.ExchangeId);
						
						if (consumedExchg != null)
							break;
					}

					//
					// Phase 2 - find a new exchange to add for which the producer variable(s) can be audible to the consumer
					//
					if (consumedExchg == null) {
						
						for(int i=0; i<epvs.Length; i++) {
							prodVar = epvs[i];
							consumedExchg = AddConsumedExchangeForVar(requiredProducer, prodVar);
							
							if (consumedExchg != null)
								break;
						}
					}

					//
					// Ok, now move the variable.
					//
					bool putVarOnExchangeOk = false;
					if (consumedExchg != null) {
						putVarOnExchangeOk = requiredProducer.MoveUnboundVarToExchange(ecv, consumedExchg);
					}

					// A variable that cannot be moved stays in the unbound section and is reported
					// as an error.
					if (!putVarOnExchangeOk) {
						EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_VarFoundButExchangeIsNoGood, requiredProducer.ProducerId, ecv.Name, m_Cd.Consumer.Name, m_Cd.ProducerId, requiredProducer.Name, requiredProducer.ProducerId);
						err.ExchangeId = 0;
						err.ConsumedVariable = ecv;
						AddError(err);
						continue;
					}
				}
			}
		}

		private IEgdConsumedExchg AddConsumedExchangeForVar(IEgdRequiredProducer requiredProducer, IEgdProducerVar prodVar) {
			//
			// Make sure at least one destination set is compatible.
			//
			if (m_ConsumerProfile != null) {
				IEgdProducerDestination[] dests = ValidateMethods.GetAudibleDestinations(m_Cd, m_ConsumerProfile, prodVar.Exchange);
				// With no profile, audibility is not checked and the exchange is always added.
				if (dests == null || dests.Length == 0) {
					return null;
				}
			}
			
			//
			// Just create an exchange; it will be found during another run of code that was previously called for us.
			//
			IEgdConsumedExchg newCe = requiredProducer.AddExchange(prodVar.Exchange.ExchangeId);
			if (newCe == null)
				return null;
			
			return newCe;
		}
		/// <summary>
		/// Make sure IP Addresses list is the same, or if not, change it.
		/// </summary>
		/// <param name="requiredProducer"></param>
		/// <param name="producedData"></param>
		protected void BindProducerIpAddresses(IEgdRequiredProducer requiredProducer, EgdProducedData producedData) {
			
			//
			// First check to see that requiredProducer.IPAddresses is a subset of the producer's IPAddresses
			//

			uint ReplaceCt = 0;

			IEgdIPAddress[] arrayRpAddresses = requiredProducer.IPAddresses.ToArray();
			IEgdIPAddress[] arrayPpAddresses = producedData.Producer.IPAddresses.ToArray();

			foreach(IEgdIPAddress ip in arrayRpAddresses) {
				bool matched = false;

				foreach(IEgdIPAddress ip2 in arrayPpAddresses) {
					if (ip2.Matches(ip)) {
						matched = true;
					}
				}

				if (!matched)
					ReplaceCt ++;
			}

			// The list is replaced with the producer's whenever any consumer address is unmatched
			// or the counts differ, for example two consumer addresses against three producer
			// addresses.
			if (ReplaceCt > 0 || arrayRpAddresses.Length != arrayPpAddresses.Length) {
				if (CoeTrace.TraceInfo)
					OnDocumentModified("Replacing IPAddresses of RequiredProducer " + requiredProducer.ProducerId + ".");
				else
					OnDocumentModified(null);

				requiredProducer.IPAddresses.Clear();
				requiredProducer.IPAddresses.AddRange(arrayPpAddresses);
			}
		}

		/// <summary>
		/// Binds a single ConsumedExchange.
		/// Requires updating of destinations, requires updating signature, Period, DataLength?
		/// </summary>
		protected bool BindConsumedExchange(IEgdConsumedExchg consumedExch, EgdProducedData producedData) {
			uint UnMatchedVarCount = 0;

			IEgdRequiredProducer reqProd = consumedExch.Producer;

			IEgdProducerExchange prodExchange = producedData.Producer.FindExchange(consumedExch.ExchangeId);
			if (prodExchange == null) {
				EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_ExchangeNotFound, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId);
				err.ExchangeId = consumedExch.ExchangeId;
				err.ConsumedVariable = null;
				AddError(err);
				return false;
			}

			bool DestinationsOk = true;

			this.BindAudibleDestinations(consumedExch, prodExchange);
			// Destinations are rebuilt first, so an empty list means the producer has no
			// destination this consumer can hear.
			if (consumedExch.Destinations.Length == 0) {
				DestinationsOk = false;

				// Without BindAllVars this is an error; with BindAllVars it is a warning unless
				// empty unconsumed exchanges are included, in which case nothing is reported.
				// Under either flag the exchange fails at once and is removed by the caller when
				// BindAllVars is set.
				if (!BindAllVars) {
					EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_NoCompatibleDestinationAddress, reqProd.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId);
					err.ExchangeId = consumedExch.ExchangeId;
					err.ConsumedVariable = null;
					AddError(err);
				}
				else if (!IncludeEmptyUnconsumedExchanges) {
					EgdValidationResult err = EgdValidationResult.CreateWarning(EgdCoeConfigResources.ErrorMsgBind_NoCompatibleDestinationAddress, reqProd.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId);
					err.ExchangeId = consumedExch.ExchangeId;
					err.ConsumedVariable = null;
					AddError(err);
				}

				if (BindAllVars || IncludeEmptyUnconsumedExchanges)
					return false;
			}

			// The producer was found
			// Now rebind all the variables.

			IEgdConsumedVar[] consumedVars = consumedExch.Vars;
			ArrayList varsToAdd = new ArrayList();

			for(int i=0; i<consumedVars.Length; i++) {
				IEgdConsumedVar conVar = consumedVars[i];
				//
				// Find the produced Var in the produced Exch.
				//
				IEgdProducerVar prodVar = prodExchange.FindVar(conVar.Name);

				bool rebindok = false;
				if (prodVar == null) {
					// Impossible to rebind this variable. :-(
					EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_VarNotFoundInExchange, reqProd.ProducerId, conVar.Name, m_Cd.Consumer.Name, m_Cd.ProducerId, reqProd.Name, reqProd.ProducerId, consumedExch.ExchangeId );
					err.ExchangeId = consumedExch.ExchangeId;
					err.ConsumedVariable = conVar;
					AddError(err);
				}
				else {
					// Rebind all the properties of the consumed variable
					// with the properties of the producedVariable
					rebindok = RebindVar(conVar, prodVar);

					// Add the rest of the variables if BindAllVars flag is on
					if (this.BindAllVars) {
						if (rebindok) {
							// This is only necesary to prevent us from adding duplicates!
							varsToAdd.Add(prodVar); 
						}
					}
				}

				if (!rebindok) {
					UnMatchedVarCount++;
				}
			}


			if (this.BindAllVars) {
				// Add all the producer variables that we haven't already added to the consumed exchange.
				foreach(IEgdProducerVar prv in prodExchange.Vars) {
					if (!varsToAdd.Contains(prv)) {
						IEgdConsumedVar newCv = consumedExch.AddVar(prv.Name);
						// A new variable has no type yet; it consumes the producer's.
						newCv.DType = prv.DType;
					
						bool rebindok = RebindVar(newCv, prv);
						if (!rebindok) {
							// Shouldn't really happen; but consider it a defect.
							UnMatchedVarCount++;
							Debug.Fail("Could not properly bind a consumed variable " + newCv.Name + " to its produced variable " + prv.Name + ".");
						}
					}
				}
			}

			if (consumedExch.Name != prodExchange.Name) {
				if (CoeTrace.TraceInfo)
					OnDocumentModified("Change consumedExch.Name from " + consumedExch.Name + " to " + prodExchange.Name);
				else
					OnDocumentModified(null);

				consumedExch.Name = prodExchange.Name;
			}
			if (consumedExch.Page != prodExchange.Page) {
				if (CoeTrace.TraceInfo)
					OnDocumentModified("Change consumedExch.Page from " + consumedExch.Page + " to " + prodExchange.Page);
				else
					OnDocumentModified(null);

				consumedExch.Page = prodExchange.Page;
			}

			//
			// Check ConfigTime and Signature of the two exchanges.
			// 
			this.BindExchangeSignatureAndConfigTime(consumedExch, prodExchange);


			if (consumedExch.Period.Seconds != prodExchange.Period.Seconds ||
				consumedExch.Period.Nanoseconds != prodExchange.Period.Nanoseconds) {
				string msg = String.Format("Change consumedExch.Period from {0},{1} to {2},{3}", consumedExch.Period.Seconds, consumedExch.Period.Nanoseconds, prodExchange.Period.Seconds, prodExchange.Period.Nanoseconds);

				if (CoeTrace.TraceInfo)
					OnDocumentModified(msg);
				else
					OnDocumentModified(null);

				consumedExch.Period = prodExchange.Period;
			}

			if (FlexibleExchanges) {
				// Handle DataLength of the exchange.
				uint DataLengthPrev = consumedExch.DataLength;
				// Under flexible exchanges the producer's data length is taken; a zero producer
				// length falls back to the consumer's own high-water mark.
				if (prodExchange.DataLength > 0) {
					consumedExch.DataLength = prodExchange.DataLength;

				} else {
					//
					// This should never happen, but no one can prove it ...
					//
					consumedExch.CalcHighWaterMark(true);
				}
			
				if (consumedExch.DataLength != DataLengthPrev) {
					if (CoeTrace.TraceInfo)
						OnDocumentModified("Change consumedExch.DataLength from " + DataLengthPrev + " to " + consumedExch.DataLength);
					else
						OnDocumentModified(null);
				}
			}

			//
			// Check for data length mismatch
			//
			bool SizeOk = true;
			// A zero producer length is computed before the size comparison so it is not read as
			// too small.
			if (prodExchange.DataLength == 0)
				prodExchange.CalcDataLength();

			// The producer must send at least as many bytes as the consumer reads.
			if (prodExchange.DataLength < consumedExch.DataLength) {
				SizeOk = false;
				EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_ExchangeProducedIsTooSmall, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId);
				err.ExchangeId = consumedExch.ExchangeId;
				err.ConsumedVariable = null;
				AddError(err);
			}

			if (consumedExch.HasMaxDataLength && consumedExch.DataLength > consumedExch.MaxDataLength) {
				SizeOk = false;
				EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_ExchangeExceedsConsumersMaxLength, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId);
				err.ExchangeId = consumedExch.ExchangeId;
				err.ConsumedVariable = null;
				AddError(err);
			}

			// The exchange counts as complete only when destinations, every variable and both size
			// checks pass.
			if (DestinationsOk && UnMatchedVarCount == 0) {
				// if everything is ok as far as type and size of the consumedExch, thent this exchange is "complete".
				if (SizeOk) {
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Handle checking config time and signature of the exchange.
		/// </summary>
		protected void BindExchangeSignatureAndConfigTime(IEgdConsumedExchg consumedExch, IEgdProducerExchange producedExchange) {

			IEgdRequiredProducer reqProd = consumedExch.Producer;

			SignatureCheckTypes sigtype = SignatureCheckTypes.NotApplicable;
			if (m_ConsumerProfile != null) {
				sigtype = m_ConsumerProfile.SignatureCheckMethod;
			}

			// Check signature
			bool Matches = ((consumedExch.SigMajor == producedExchange.SigMajor) && (consumedExch.SigMinor == producedExchange.SigMinor));
			bool MatchesSignature = true;

			switch(sigtype) {
				case SignatureCheckTypes.None :
				case SignatureCheckTypes.NotApplicable :
					MatchesSignature = true;
					break;

				case SignatureCheckTypes.SignatureOnly :
				case SignatureCheckTypes.SignatureAndConfigTime :
				case SignatureCheckTypes.SignatureAndConfigTimeStrict :
					// A major of zero on either side passes for SignatureOnly and SignatureAndConfigTime
					// and fails only for SignatureAndConfigTimeStrict. When both majors are non-zero but differ,
					// MatchesSignature keeps its initial true.
					if (consumedExch.SigMajor == 0 || producedExchange.SigMajor == 0) {
						MatchesSignature =	(sigtype != SignatureCheckTypes.SignatureAndConfigTimeStrict); // never ok unless ex.
					}
					else {
						if (consumedExch.SigMajor == producedExchange.SigMajor) {
							// With equal majors the consumer's minor must not exceed the
							// producer's, for example 2.3 against 2.5 passes and 2.6 against 2.5
							// fails.
							MatchesSignature = (consumedExch.SigMinor <= producedExchange.SigMinor);
						}
					}
					break;

				case SignatureCheckTypes.ConfigTimeOnly :
					MatchesSignature = true;
					break;
			}

			EgdValidationResult sigwarn = null;
			// A SignatureOnly or SignatureAndConfigTime check that fails while the signatures are equal
			// cannot occur, since equal signatures always pass those checks, so this result only
			// survives when Matches is false.
			if (!MatchesSignature || (!Matches)) {

				sigwarn = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_ExchSignatureMismatch, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId,
					consumedExch.SigMajor + "." + consumedExch.SigMinor, producedExchange.SigMajor + "." + producedExchange.SigMinor, sigtype);
				sigwarn.ExchangeId = consumedExch.ExchangeId;
				sigwarn.ConsumedVariable = null;
			}

			// sigwarn is always set when Matches is false, because the error above is created
			// whenever Matches is false; the signature is then copied from the producer and the
			// result is downgraded to a warning. The warning is passed to OnDocumentModified but
			// never added to the error list.
			if (!Matches) {
				sigwarn.IsWarning = true;
				consumedExch.SigMajor = producedExchange.SigMajor;
				consumedExch.SigMinor = producedExchange.SigMinor;
				OnDocumentModified(sigwarn.Message);
			}


			// Check ConfigTime.
			sigwarn = null;
			bool MatchesExactly = ((consumedExch.ConfigTime.Seconds == producedExchange.ConfigTime.Seconds) && (consumedExch.ConfigTime.Nanoseconds == producedExchange.ConfigTime.Nanoseconds));

			// Config time must match to the nanosecond; any difference is copied from the producer
			// and counts as a modification, and this result too only reaches OnDocumentModified.
			if (!MatchesExactly) {
				sigwarn = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_ExchConfigTimeMismatch, reqProd.ProducerId, m_Cd.Consumer.Name, m_Cd.Consumer.ProducerId, consumedExch.ExchangeId, reqProd.Name, reqProd.ProducerId,
					consumedExch.SigMajor + "." + consumedExch.SigMinor, producedExchange.SigMajor + "." + producedExchange.SigMinor, sigtype);
				sigwarn.ExchangeId = consumedExch.ExchangeId;
				sigwarn.ConsumedVariable = null;
			}

			if (!MatchesExactly) {
				sigwarn.IsWarning = true;
				consumedExch.ConfigTime = producedExchange.ConfigTime;
				OnDocumentModified(sigwarn.Message);
			}


		}

		/// <summary>
		/// Verify that the consumedExch's destinations are a subset of the produced Exchange.
		/// This method doesn't trust *any* destination data on the consumed exchange.
		/// </summary>
		protected void BindAudibleDestinations(IEgdConsumedExchg consumedExch, IEgdProducerExchange producedExchange) {
			
			//	Remove audibility destinations that are not audible.
			//  Apply all audibility destinations in the source configuration that are audible.
			
			//  Two Phases.
			//		Clean&Prune -- Removes all destinations from the consumer exchange that are not audible
			//		Add Missing -- Adds all destinations that are audible, but missing from the consumer exchange.
			
			IEgdProducerDestination[] audibleDests = ValidateMethods.GetAudibleDestinations(m_Cd, m_ConsumerProfile, producedExchange);



			// The consumer's destinations are replaced by the audible ones unless every one
			// matches and the counts are equal.
			bool OneNotFound = false;
			IEgdProducerDestination[] consDests = consumedExch.Destinations;
			foreach(IEgdProducerDestination dest in consDests) {
				bool found = false;

				foreach(IEgdProducerDestination dest2 in audibleDests) {
					if (dest2.Matches(dest)) {
						found = true;
					}
				}

				if (!found) {
					OneNotFound = true;
				}
			}

			if (OneNotFound || consDests.Length != audibleDests.Length) {
				if (CoeTrace.TraceInfo)
					OnDocumentModified("Replace list of destinations in consumed Exchange " + consumedExch.ProducerId + "/" + consumedExch.ExchangeId + ".");
				else
					OnDocumentModified(null);
				
				// List replacement logic.
				consumedExch.ClearDestinations();

				foreach(IEgdProducerDestination dest3 in audibleDests) {
					consumedExch.AddDestination(dest3);
				}
			}
		}

		private EgdDataTypes TypeCastWordsAndDwords(EgdDataTypes prodVarDataType) {
			if (prodVarDataType == EgdDataTypes.WORD)
				return EgdDataTypes.UINT;
			if (prodVarDataType == EgdDataTypes.DWORD)
				return EgdDataTypes.UDINT;

			return prodVarDataType;
		}

		/// <summary>
		/// Last edits to the field...clean up all the lousy information with the stuff that was written in the archive.
		/// You'd be suprised how much crap gets through.
		/// </summary>
		protected bool RebindVar(IEgdConsumedVar conVar, IEgdProducerVar prodVar) {
			// Save this information for later 
			IEgdRequiredProducer reqProd = conVar.RequiredProducer;
			// A variable not attached to a required producer cannot be rebound and counts as
			// unmatched.
			if (reqProd == null)
				return false;

			IEgdConsumedExchg conExch = conVar.Exchange;

			// Each consumed variable needs to have the same info as the 
			// bound producer variable.

			EgdDataTypes dtToUse = prodVar.DType;
			if (ImplicityTypeCastWordsAndDwords) {
				dtToUse = TypeCastWordsAndDwords(prodVar.DType);
			}
			if (conVar.DType != dtToUse) {
				// The type is replaced only when the defined type is strictly compatible with the
				// producer type or WarnForDataTypeChange is set; otherwise the mismatch is left
				// for ValidateVarInfo to report as an error.
				if (EgdDataType.IsStrictlyCompatible(conVar.DefinedType, prodVar.DType) || this.WarnForDataTypeChange) {

					if (CoeTrace.TraceInfo) {
						string msg = String.Format("Changing type of consumed variable {0} from {1}/{2} to {3}", conVar.Name, conVar.DType, conVar.DefinedType, prodVar.DType);
						OnDocumentModified(msg);
					}
					else {
						OnDocumentModified(null);
					}

					// Add a warning about the data type change
					if (this.WarnForDataTypeChange) {
						EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_DataTypeChanged, prodVar.ProducerId, prodVar.Name, prodVar.Exchange.ExchangeId, prodVar.Exchange.Producer.Name, prodVar.ProducerId, conVar.DataType, prodVar.DataType);
						err.ExchangeId = prodVar.Exchange.ExchangeId;
						err.ConsumedVariable = conVar;
						err.IsWarning = true;
						AddError(err);
					}

					// The producer's own type is stored, not the Word/DWord cast type, so with
					// implicit casting a consumer UInt16 against a producer Word becomes Word.
					conVar.DType = prodVar.DType;
				}
			}


			// In the spec (as we then had it) are the necessary reference points for ValueOffset and Health Offset.
			if (conExch != null) {
				if (conVar.ValueOffset != prodVar.ValueOffset) {
					if (CoeTrace.TraceInfo)
						OnDocumentModified(String.Format("Changing {0}.ValueOffset from {1} to {2}", conVar.Name, conVar.ValueOffset, prodVar.ValueOffset));
					else
						OnDocumentModified(null);

					conVar.ValueOffset = prodVar.ValueOffset;
				}
				if (conVar.HealthOffset != prodVar.HealthOffset) {
					if (CoeTrace.TraceInfo)
						OnDocumentModified(String.Format("Changing {0}.HealthOffset from {1} to {2}", conVar.Name, conVar.HealthOffset, prodVar.HealthOffset));
					else
						OnDocumentModified(null);

					conVar.HealthOffset = prodVar.HealthOffset;
				}
			}
			
			// Writable and Length are forced to the producer's only when binding all variables, so
			// in normal binding a mismatch is reported by ValidateVarInfo instead of hidden.
			if (this.BindAllVars) {
				// force the Writable, Length of an array to match - only when we will be manufacturing a config to consume this thing.
				// NOTE: DType is handled previously.
				conVar.Writable = prodVar.Writable;
				conVar.Length = prodVar.Length;
			}

			// Validate the rest of the stuff 
			bool valok = this.ValidateVarInfo(conVar, prodVar);

			return valok;
		}
		/// <summary>
		/// Validate that all the data is on both variables.
		/// </summary>
		/// <param name="conVar"></param>
		/// <param name="prodVar"></param>
		private bool ValidateVarInfo(IEgdConsumedVar conVar, IEgdProducerVar prodVar) {
			// common error messaging fields
			uint producerid = prodVar.Exchange.Producer.ProducerId;
			
			bool Ok = true;

			EgdDataTypes dtToUse = prodVar.DType;
			if (ImplicityTypeCastWordsAndDwords) {
				dtToUse = TypeCastWordsAndDwords(prodVar.DType);
			}
			

			// The cast type is used here so a Word or DWord producer checked against an unsigned
			// consumer type of the same size is not reported.
			if (!EgdDataType.IsStrictlyCompatible(conVar.DType, dtToUse)) {
				EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_DataTypeChanged, producerid, prodVar.Name, prodVar.Exchange.ExchangeId, prodVar.Exchange.Producer.Name, producerid, conVar.DataType, prodVar.DataType);
				err.ExchangeId = prodVar.Exchange.ExchangeId;
				err.ConsumedVariable = conVar;
				AddError(err);
				Ok = false;
			}

			if (conVar.Length != prodVar.Length) {
				EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_IncompatibleArrayLength, producerid, prodVar.Name, prodVar.Exchange.ExchangeId, prodVar.Exchange.Producer.Name, producerid, prodVar.Length);
				err.ExchangeId = prodVar.Exchange.ExchangeId;
				err.ConsumedVariable = conVar;
				AddError(err);
				Ok = false;
			}

			// A variable that wants health data needs a producer health offset of zero or more.
			if (conVar.Health) {
				if (prodVar.HealthOffset < 0) {
					EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_HealthOffset, producerid, prodVar.Name, prodVar.Exchange.ExchangeId, prodVar.Exchange.Producer.Name, producerid, prodVar.HealthOffset);
					err.ExchangeId = prodVar.Exchange.ExchangeId;
					err.ConsumedVariable = conVar;
					AddError(err);
					Ok = false;
				}
			}

			if (conVar.Writable) {
				if (!prodVar.Writable) {
					EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_VarNotWritable, producerid, prodVar.Name, prodVar.Exchange.ExchangeId, prodVar.Exchange.Producer.Name, producerid);
					err.ExchangeId = prodVar.Exchange.ExchangeId;
					err.ConsumedVariable = conVar;
					AddError(err);
					Ok = false;
				}
			}

			// Check for max period violation
			if (!conVar.MaxPeriod.Equals(EgdTimeSpec.MinValue)) {
				// Both periods go through ToDateTime so a longer producer period, meaning slower
				// updates, compares as greater.
				if (prodVar.Exchange.Period.ToDateTime() > conVar.MaxPeriod.ToDateTime()) {
					EgdValidationResult err = EgdValidationResult.CreateError(EgdCoeConfigResources.ErrorMsgBind_VarTooSlow, producerid, conVar.Name, conVar.ExchangeId, prodVar.Exchange.Producer.Name, producerid);
					err.ExchangeId = prodVar.Exchange.ExchangeId;
					err.ConsumedVariable = conVar;
					AddError(err);
					Ok = false;
				}
			}

			return Ok;
		}

		//
		// Cache/Transport Helpers
		//
		protected void ClearDocumentCache() {
			this.m_DocumentCache.Clear();
		}


		protected IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId, bool reportError, string deviceName) {

			// Get the document from the cache
			string key = docType + "/" + producerId;
			// Cache entries are keyed by document type and producer id only, so a lookup by device
			// name shares the slot of any earlier lookup with the same producer id.
			object cacheItem = m_DocumentCache[key];
			IStandardEgdXmlDocument doc = cacheItem as IStandardEgdXmlDocument;

			if (doc != null) {
				return doc;
			}
			else {
				if (cacheItem != null) {
					// Cached as a not found error.
					return null;
				}
			}

			if (m_Cfg is IEgdRepositoryReaderEx && deviceName != null && deviceName != String.Empty)
				doc = ((IEgdRepositoryReaderEx) m_Cfg).GetObject(docType, deviceName, this.UseLocal);
			else
				doc = m_Cfg.GetObject(docType, producerId);

			// In this process, not found is not an error.
			if ( (m_Cfg.IsError() && ((uint) (m_Cfg.LastErrorCode)) != 0x7df) || doc == null) {
				// Object was not found on the configured repository.
				// Cache this information locally as well!
				if (!reportError)
					return null;

				// A not-found result is cached as an empty string so later lookups for the same
				// type and producer return null without asking the repository again; when
				// reportError is false nothing is cached and the next call asks again.
				m_DocumentCache.Add(key, String.Empty);

				EgdValidationResult err = EgdValidationResult.CreateFromStatus(false, m_Cfg.LastError, producerId);
				this.AddError(err);
				SetLastError(m_Cfg.LastError);

				return null;
			}
			else {
				if (ValidateObjectFromRepository) {
					//
					// This will catch obvious misuses of the library.
					//
					IEgdValidationResult[] res = doc.Validate();
					if (res != null && res.Length > 0) {
						this.AddErrorRange(res);
						if (!IsError())
							SetLastError(res[0]);
					}
					res = null;
				}
				// Only documents that were found are cached, even when validation added errors, so
				// the same object is returned for the rest of this bind.
				m_DocumentCache.Add(key, doc);
				return doc;
			}
		}

		protected EgdProducedData GetProducedData(uint producerId, string deviceName) {
			EgdProducedData pd = (EgdProducedData) GetObject(EgdConfigDocType.ProducedData, producerId, true, deviceName);

			return pd;
		}












		private void ErrorCheck(IEgdConsumedData ncd) {
			// Any collected result, warning or error, sets DocumentInvalid with the first message
			// and skips the final document validation.
			if (m_ErrorList.Count > 0) {
				IEgdValidationResult firstvr = (IEgdValidationResult) m_ErrorList[0];
				SetLastError(ConfigStatusCode.DocumentInvalid, firstvr.Message);
				return;
			}

			if (ncd == null)
				return;

			IEgdValidationResult[] re = ncd.Validate();
			if (re.GetLength(0) > 0) {
					AddErrorRange(re);
					SetLastError(ConfigStatusCode.DocumentInvalid, EgdCoeConfigResources.ErrorMsgXML_ValidationError);
			}
		}





		private void BindDocFromSource(IEgdRepositoryReader client, string sourceFileName, bool IsFile) {
			EgdConsumedData cd = null;
			m_XMLNewConsumedData = null;

			m_Cfg = client;

			ClearLastError();
			ClearErrors();
			try {
				StartTimer();
				EgdDocumentAccessor da = new EgdDocumentAccessor();
				cd = (EgdConsumedData) da.LoadDocument(EgdConfigDocType.ConsumedData, sourceFileName, IsFile);
				if (da.IsError()) {
					SetLastError(da.LastError);
					return;
				}

				// The loaded document is validated before binding; any validation result aborts
				// the bind.
				IEgdValidationResult[] re = cd.Validate();
				if (re.GetLength(0) > 0) {
					this.AddErrorRange(re);
					// An earlier error code is kept rather than overwritten by the generic
					// validation message.
					if (!IsError())
						SetLastError(ConfigStatusCode.DocumentInvalid, EgdCoeConfigResources.ErrorMsgXML_ValidationError);
				}

				// If there is a validation error, abort.
				if (IsError())
					return;

				BindDocument(cd);
				this.ErrorCheck(cd);
			}
			catch(Exception eg) {
				SetLastError(eg);
			}
			finally {
				StopTimer();
			}
		}

		public void BindDocFromServer(IEgdCfgClient client, string producerId) {
			// Only the concrete EgdCfgClient can parse the producer id string.
			if (client == null || !(client is EgdCfgClient)) {
				string msg = EgdCoeConfigResources.ErrorMsg_ObjectBad;
				SetLastError(ConfigStatusCode.DocumentInvalid, string.Format(msg, "EgdCfgClient"));
				return;
			}

			uint id=0;
			((EgdCfgClient)client).ParseProducerId(producerId, ref id);

			this.BindDocFromServer(client as IEgdRepositoryReader, id);
		}

		public void BindDocFromServer(IEgdRepositoryReader client, uint producerId) {
			EgdConsumedData cd = null;
			m_XMLNewConsumedData = null;

			m_Cfg = client;

			ClearLastError();
			ClearErrors();
			try {
				StartTimer();
				cd = (EgdConsumedData) GetObject(EgdConfigDocType.ConsumedData, producerId, true, null);
				if (cd == null)
					return;

				// A document validated by the repository is not validated again here.
				if (!this.ValidateObjectFromRepository) {
					IEgdValidationResult[] re = cd.Validate();
					if (re.GetLength(0) > 0) {
						this.AddErrorRange(re);
						if (!IsError())
							SetLastError(ConfigStatusCode.DocumentInvalid, EgdCoeConfigResources.ErrorMsgXML_ValidationError);
					}
				}
				
				// If there is a validation error, abort.
				if (IsError())
					return;

				BindDocument(cd);
				this.ErrorCheck(cd);
			}
			catch(Exception eg) {
				SetLastError(eg);
			}
			finally {
				StopTimer();
			}
		}

		public void BindDocFromFile(IEgdCfgClient client, string sourceFileName) {
			if (client == null || !(client is EgdCfgClient)) {
				string msg = EgdCoeConfigResources.ErrorMsg_ObjectBad;
				SetLastError(ConfigStatusCode.DocumentInvalid, String.Format(msg, "EgdCfgClient"));
				return;
			}

			this.BindDocFromSource(client as EgdCfgClient, sourceFileName, true);
		}
		public void BindDocFromFile(IEgdRepositoryReader client, string sourceFileName) {
			this.BindDocFromSource(client, sourceFileName, true);
		}

		public void BindDocFromString(IEgdCfgClient client, string xmlSource) {
			if (client == null || !(client is EgdCfgClient)) {
				string msg = EgdCoeConfigResources.ErrorMsg_ObjectBad;
				SetLastError(ConfigStatusCode.DocumentInvalid, String.Format(msg, "EgdCfgClient"));
				return;
			}

			this.BindDocFromSource(client as EgdCfgClient, xmlSource, false);
		}

		public void BindDocFromString(IEgdRepositoryReader client, string xmlSource) {
			this.BindDocFromSource(client, xmlSource, false);
		}


		public void BindDocFromObject(IEgdRepositoryReader client, IEgdConsumedData cd) {
			this.BindDocFromObject(client, cd, 0);
		}

		public void BindDocFromObject(IEgdRepositoryReader client, IEgdConsumedData cd, uint producerId) {
			m_XMLNewConsumedData = null;

			m_Cfg = client;

			ClearLastError();
			ClearErrors();
			try {
				StartTimer();
				BindDocument(cd, producerId);
				this.ErrorCheck(cd);
			}
			catch(Exception eg) {
				SetLastError(eg);
			}
			finally {
				StopTimer();
			}
		}
	}
}
