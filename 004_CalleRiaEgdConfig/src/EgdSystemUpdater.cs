/*
 * Keeps an in-memory EGD system model in step with a configuration server.
 * ReallyRefreshNodesFromServer fetches the configuration summary and, when the summary's config
 * time changed or a forced pass is due, rebuilds the device, collection and network dictionaries
 * from each node's GUI device and profile. RefreshRequestedDetailDevices then refetches full
 * device documents through GetDevice for the producer ids on the detailed-request list whose
 * documents changed. GetDevice fills each document through GetDeviceDocument, which may try the
 * device itself before the server. RefreshNodesFromServer picks the server mode by pass number and
 * retries once when the server fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CoeTrace = EvviRen.CoeTrace;
using CoeTraceSwitch = EvviRen.CoeTraceSwitch;
using IProgressDialog = EvviRen.IProgressDialog;

using IEgdSystem = EgdCoeConfigInterfaces.IEgdSystem;
using IEgdConfigurationSummary = EgdCoeConfigInterfaces.IEgdConfigurationSummary;
using IEgdNodeSummary = EgdCoeConfigInterfaces.IEgdNodeSummary;
using IEgdNodeDocumentSummary = EgdCoeConfigInterfaces.IEgdNodeDocumentSummary;
using IEgdDevice = EgdCoeConfigInterfaces.IEgdDevice;
using IEgdDeviceInfo = EgdCoeConfigInterfaces.IEgdDeviceInfo;
using IEgdIPAddress = EgdCoeConfigInterfaces.IEgdIPAddress;
using IEgdIPAddressCollection = EgdCoeConfigInterfaces.IEgdIPAddressCollection;
using IEgdCollectionInfo = EgdCoeConfigInterfaces.IEgdCollectionInfo;
using IEgdNetworkInfo = EgdCoeConfigInterfaces.IEgdNetworkInfo;
using IEgdSymbolTable = EgdCoeConfigInterfaces.IEgdSymbolTable;
using IEgdConsumedData = EgdCoeConfigInterfaces.IEgdConsumedData;
using IEgdGuiDevice = EgdCoeConfigInterfaces.IEgdGuiDevice;
using IEgdUdpIpNode = EgdCoeConfigInterfaces.IEgdUdpIpNode;
using IEgdProducedData = EgdCoeConfigInterfaces.IEgdProducedData;
using IEgdProfile = EgdCoeConfigInterfaces.IEgdProfile;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Holds the config client, the system model and the counters that control full refreshes; the
	/// shared fields are read and written without locking.
	/// </summary>
	public class EgdSystemUpdater
	{

		/// <summary>
		/// ForcedDocumentGets counts up to this value; any lower value forces every document to be
		/// refetched until the counter catches up.
		/// </summary>
		const int MAXFORCEDDOCUMENTGETS = 2;

		// this static instance mitigates instance creation overhead:
		static EgdHttpDeviceClient m_StaticEgdDevClient;

		/// <summary>
		/// Reached through the EgdCfgClient property for document reads, so the server name is
		/// reloaded each time; the UseServer switch is set on this field directly.
		/// </summary>
		EgdCfgClient m_EgdCfgClient;
		/// <summary>
		/// Stays null if the IEgdSystem passed in is not an EgdSystem, since the cast uses "as".
		/// </summary>
		EgdSystem m_EgdSystem;

		// this class is assumed to be thread safe (for now at least)
		// so all of these data members may be read or written by multiple threads:

		// A poll doc for an up-to-date server should come through each time the
		// config changes on the server;
		// it is, however, possible to miss an update (e.g. if the server times out just as a
		// change is made)
		// so occasionally we need to get all our documents and compare them:

		bool m_GetActiveConfiguration;
		/// <summary>
		/// Starts at MAXFORCEDDOCUMENTGETS, so no forced refresh happens until a caller lowers it.
		/// Setting it to 0 forces two full passes: 0 becomes 1, 1 becomes 2, and then forcing
		/// stops.
		/// </summary>
		int m_ForcedDocumentGets;

		/// <summary>
		/// ecc is stored before es is checked, and trSw is stored without any null check.
		/// </summary>
		public EgdSystemUpdater(EgdCfgClient ecc, IEgdSystem es, CoeTraceSwitch trSw)
		{
			if (ecc == null)
			{
				throw new ArgumentNullException("ecc", "Egd Config client should not be null.");
			}
			m_EgdCfgClient = ecc;

			if (es == null)
			{
				throw new ArgumentNullException("es", "Egd System should not be null.");
			}
			m_EgdSystem = es as EgdSystem;

			m_GetActiveConfiguration = false;

			m_ForcedDocumentGets = MAXFORCEDDOCUMENTGETS;

			m_TrSw = trSw;
		}

		/// <summary>
		/// Every read reloads the server name from the registry, so a loop that touches this
		/// property many times reloads it many times.
		/// </summary>
		EgdCfgClient EgdCfgClient
		{
			get
			{
				// the servername may change occasionally:
				m_EgdCfgClient.Server.LoadFromRegistry();
				return m_EgdCfgClient;
			}
		}

		string EgdCfgClientLastErrorString
		{
			get
			{
				return GetEgdCfgClientLastErrorString(this.EgdCfgClient);
			}
		}

		/// <summary>
		/// Builds the error text from the client's LastError; call it only after IsError() reports
		/// a failure.
		/// </summary>
		static string GetEgdCfgClientLastErrorString(EgdCfgClient egdCfgClient)
		{
			return string.Format(
				EgdCoeConfigResources.EgdCfgClientLastErrorPrefix,
				egdCfgClient.LastError.DebugMsg
				);
		}
		CoeTraceSwitch m_TrSw;
		public CoeTraceSwitch TrSw
		{
			get { return m_TrSw; }
		}

		/// <summary>
		/// Returns the fetched document, or oldDoc when nothing could be fetched, so earlier
		/// content survives an outage. Server errors are appended to errors, and
		/// ed.ActiveConfiguration is overwritten with whether the active configuration was actually
		/// obtained.
		/// </summary>
		public static object GetDeviceDocument(
			EgdCfgClient egdCfgClient,
			EgdCfgClientLibrary.EgdConfigDocType docType,
			uint prodId,
			IEgdDeviceInfo devInfo,
			IStandardEgdXmlDocument oldDoc,
			string errorFormatStr,
			ArrayList errors,
			bool getActiveConfiguration,
			EgdDevice ed
			)
		{
			// init:
			bool fetchedActiveConfiguration = false;
			// Stays empty unless the device request fails; an empty string leaves
			// ed.ActiveConfigurationError unchanged.
			string fetchedActiveConfigurationError = "";
			IStandardEgdXmlDocument returnDoc = null;

			// The device is asked directly only when active configuration is wanted and this
			// device has not yet fallen back to pending; GetDevice relies on this across its
			// successive document calls.
			if (getActiveConfiguration && ed.ActiveConfiguration)
			{
				if (m_StaticEgdDevClient == null)
				{
					m_StaticEgdDevClient = new EgdHttpDeviceClient();
				}
				// The one static client is shared by every call and every instance, so Active is
				// set again on each use.
				m_StaticEgdDevClient.Active = true;
				EgdCfgClientLibrary.IConfigStatus devError;
				devError = m_StaticEgdDevClient.GetDocFromDevice(
					docType, prodId, null, devInfo, null);
				if (devError.ErrorCode == EgdCfgClientLibrary.EgdConfigError.EGD_CONFIG_SUCCESS)
				{
					returnDoc = m_StaticEgdDevClient.ReturnObject;
					fetchedActiveConfiguration = m_StaticEgdDevClient.ReturnIsActive;
				}
				else
				{
					fetchedActiveConfigurationError = devError.DebugMsg;
					CoeTrace.WriteLine("GetDocFromDevice returned " + devError.ErrorCode + ": " + devError.DebugMsg);
				}
			}

			// Also covers a device call that succeeded but returned no object, so the server is
			// always the fallback.
			if (returnDoc == null)
			{
				returnDoc = egdCfgClient.GetObject(docType, prodId);
				if (egdCfgClient.IsError())
				{
					string errStr;

					// The name slot gets "?" because only the producer id is known here; for
					// example, producer id 17 fills the second slot with 17.
					errStr = string.Format(errorFormatStr, "?", prodId);
					errStr += GetEgdCfgClientLastErrorString(egdCfgClient);
					
					errors.Add(errStr);
				}
			}

			// The trace says "Pending" for every document that came from the server, including
			// those fetched with getActiveConfiguration set.
			if (returnDoc != null && CoeTrace.TraceInfo)
			{
				string traceStr = string.Format("Got {2} {3} for device {0} ({1})",
					ed.Name, ed.ProducerId,
					fetchedActiveConfiguration ? "Active" : "Pending",
					docType);
				CoeTrace.WriteLine(traceStr);
			}
			// After one document comes back pending, ActiveConfiguration is false and every later
			// document for this device skips the device request and goes to the server.
			ed.ActiveConfiguration = fetchedActiveConfiguration;
			if (fetchedActiveConfigurationError.Length > 0)
			{
				ed.ActiveConfigurationError = fetchedActiveConfigurationError;
			}

			// A failed fetch returns oldDoc, which may itself be null when no earlier device
			// existed.
			if (returnDoc == null)
			{
				return oldDoc;
			}

			return returnDoc;
		}

		/// <summary>
		/// Returns true only when the node summary lists a document of this type; an absent type is
		/// treated as null.
		/// </summary>
		static bool DocumentExists(
			EgdCfgClientLibrary.EgdConfigDocType docType,
			IEgdNodeSummary nodeSummary
			)
		{
			IEgdNodeDocumentSummary docSummary = null;

			docSummary = nodeSummary.Documents[docType];
			if (docSummary == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a new EgdDevice rather than changing oldDev; errors are always a fresh list,
		/// empty when every fetch succeeded.
		/// </summary>
		public static IEgdDevice GetDevice(
			EgdCfgClient egdCfgClient,
			uint prodId,
			IEgdDeviceInfo devInfo,
			IEgdDevice oldDev,
			IEgdNodeSummary nodeSummary,
			out ArrayList errors,
			bool getActiveConfiguration
			)
		{
			errors = new ArrayList();

			// The name defaults to the producer id as text, for example 17 becomes "17", until a
			// GUI device supplies a real name.
			EgdDevice egdDevice = new EgdDevice();
			egdDevice.ProducerId = prodId;
			egdDevice.Name = Convert.ToString(prodId);

			// Seeds the active flag that GetDeviceDocument reads and then overwrites document by
			// document.
			egdDevice.ActiveConfiguration = getActiveConfiguration;

			// assume that if there is an oldDev then it is a detailed device,
			// so use its contents instead of replacing them in case the device is unavailable:
			if (oldDev != null)
			{
				egdDevice.Profile = oldDev.Profile;
				egdDevice.GuiDevice = oldDev.GuiDevice;
				egdDevice.SymbolTable = oldDev.SymbolTable;
				egdDevice.ProducedData = oldDev.ProducedData;
				egdDevice.ConsumedData = oldDev.ConsumedData;
			}

			// The GUI device is fetched first so the device name is set before any later error or
			// trace needs it.
			egdDevice.GuiDevice = GetDeviceDocument(
				egdCfgClient,
				EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_GUI_DEVICE,
				prodId,
				devInfo,
				egdDevice.GuiDevice,
				EgdCoeConfigResources.EmtConfigUpdateThreadGuiDeviceGetError,
				errors,
				getActiveConfiguration,
				egdDevice
				) as IEgdGuiDevice;
			// GuiDevice and Profile may stay null when the fetch fails and there was no oldDev;
			// they have no empty fallback like the three documents below.
			if (egdDevice.GuiDevice != null)
			{
				egdDevice.Name = ((IEgdUdpIpNode)egdDevice.GuiDevice).Name;
			}
			// Profile is fetched whether or not the node summary lists it, unlike the documents
			// below.
			egdDevice.Profile = GetDeviceDocument(
				egdCfgClient,
				EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_PROFILE,
				prodId,
				devInfo,
				egdDevice.Profile,
				EgdCoeConfigResources.EmtConfigUpdateThreadProfileGetError,
				errors,
				getActiveConfiguration,
				egdDevice
				) as IEgdProfile;

			// please note that the exchanging of an empty document for a null document can
			// be used to test the effect of having an oversized doc returned instead of an error

			if (DocumentExists(
				EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_SYMBOL_TABLE,
				nodeSummary))
			{
				// Fetched only when the node summary lists a symbol table; otherwise the copied
				// old table, if any, is kept.
				egdDevice.SymbolTable = GetDeviceDocument(
					egdCfgClient,
					EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_SYMBOL_TABLE,
					prodId,
					devInfo,
					egdDevice.SymbolTable,
					EgdCoeConfigResources.EmtConfigUpdateThreadSymbolTableGetError,
					errors,
					getActiveConfiguration,
					egdDevice
					) as IEgdSymbolTable;
			}

            // Replaced with an empty table when it is still null, so callers never see a null
            // symbol table.
            if (egdDevice.SymbolTable == null)
            {
                egdDevice.SymbolTable = new EgdSymbolTable();
            }
			
				// Uses the same listed-then-fetch pattern as the symbol table, with an empty
				// EgdConsumedData as the fallback.
				if (DocumentExists(
				EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_CONSUMED_DATA,
				nodeSummary))
			{
				egdDevice.ConsumedData = GetDeviceDocument(
					egdCfgClient,
					EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_CONSUMED_DATA,
					prodId,
					devInfo,
					egdDevice.ConsumedData,
					EgdCoeConfigResources.EmtConfigUpdateThreadConsumedDataGetError,
					errors,
					getActiveConfiguration,
					egdDevice
					) as IEgdConsumedData;
			}
            if (egdDevice.ConsumedData == null)
            {
                egdDevice.ConsumedData = new EgdConsumedData();
            }

			// Uses the same pattern again; only documents actually fetched or carried over from
			// oldDev are sorted.
			if (DocumentExists(
				EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_PRODUCED_DATA,
				nodeSummary))
			{
				egdDevice.ProducedData = GetDeviceDocument(
					egdCfgClient,
					EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_PRODUCED_DATA,
					prodId,
					devInfo,
					egdDevice.ProducedData,
					EgdCoeConfigResources.EmtConfigUpdateThreadProducedDataGetError,
					errors,
					getActiveConfiguration,
					egdDevice
					) as IEgdProducedData;
				// To help native code comparing stuff, we get the configrow sorted
				// better now than then.
				if (egdDevice.ProducedData != null)
				{
					// Sorts the document in place once here, so later comparisons of its rows see
					// a stable order.
					egdDevice.ProducedData.SortDocument();
				}
			}
            if (egdDevice.ProducedData == null)
            {
                egdDevice.ProducedData = new EgdProducedData();
            }

			// An error string survives only when the active configuration was requested.
			if (!getActiveConfiguration) // the error string is cleared when using a device's pending configuration.
			{
				egdDevice.ActiveConfigurationError = "";
			}

			return egdDevice;
		}

		/// <summary>
		/// Passes 0 to 2 run with the server switched off; from pass 3 on the server is used, and a
		/// failure triggers one retry.
		/// </summary>
		public ArrayList RefreshNodesFromServer(CoeTraceSwitch trSw, uint pass)
		{
			ArrayList result = null;
			if (pass < 3)
			{
				m_EgdCfgClient.UseServer = m_EgdSystem.ServerOnline = false;
				result = ReallyRefreshNodesFromServer(trSw);
			}
			else
			{
				// Sets the client switch and the system's ServerOnline flag together so they stay
				// equal.
				m_EgdCfgClient.UseServer = m_EgdSystem.ServerOnline = true;
				result = ReallyRefreshNodesFromServer(trSw);
				// ReallyRefreshNodesFromServer turns UseServer off when the summary fetch fails,
				// so a false value here means the first attempt failed and the retry runs with the
				// server off.
				if (!m_EgdCfgClient.UseServer)
				{
					// trouble on server, look again
					string errText = null;
					// Joins the first attempt's errors with CRLF for one trace line before they
					// are discarded in favour of the retry's result.
					for (int i=0; i<result.Count; i++)
					{
						errText += (result[i] + "\r\n");
					}
					CoeTrace.WriteLine(errText);
					result = ReallyRefreshNodesFromServer(trSw);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the list of error strings from this pass; an empty list means every fetch
		/// succeeded.
		/// </summary>
		public ArrayList ReallyRefreshNodesFromServer(CoeTraceSwitch trSw)
		{
			// init:
			ArrayList errors = new ArrayList();

			// Summary documents are fetched with id 1, unlike device documents, which use a
			// producer id.
			IEgdConfigurationSummary summary = this.EgdCfgClient.GetObject(
				EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_SUMMARY, 1
				) as IEgdConfigurationSummary;
			IEgdNodeSummary gatherer;
			// The node keyed 0 is taken out of the summary before any processing, so it never
			// becomes a device entry.
			if ((summary != null) && summary.NodeSummaries.Contains(0))
			{
				gatherer = summary.NodeSummaries[0];
				if (gatherer != null)
					summary.NodeSummaries.Remove(gatherer);
			}
			// On a summary failure the pass stops here, the server is marked offline, the stored
			// summary is left as it was, and the forced-get counter does not advance.
			if (this.EgdCfgClient.IsError())
			{
				string errStr = EgdCoeConfigResources.EmtConfigUpdateThreadSummaryGetError
					+ " " + this.EgdCfgClient.LastError.DebugMsg;
				errors.Add(errStr);

				m_EgdCfgClient.UseServer = m_EgdSystem.ServerOnline = false;
				
				return errors;
			}
			if ((summary != null) && !trSw.TraceError)
			{
				if (trSw.TraceVerbose)
				{
					string summaryXml = EgdDocumentAccessor.ToXml(summary);
					CoeTrace.WriteLine(summaryXml);
				}
			}
			// The previous summary is kept so the config time and per-document modified times can
			// be compared after the new one is stored.
			IEgdConfigurationSummary oldSummary = m_EgdSystem.EgdConfigurationSummary;
			// The new summary is stored even when it is null, which makes the next pass rebuild
			// everything.
			m_EgdSystem.EgdConfigurationSummary = summary;

			//
			// Update the node summaries first, then the detail nodes
			//

			if ((oldSummary == null) || (summary == null) ||
			    (!oldSummary.ConfigTime.Equals(summary.ConfigTime)) ||
			    (ForcedDocumentGets < MAXFORCEDDOCUMENTGETS))
			{
				// The list is collected fully before the dictionaries are cleared, so a node
				// skipped by an error simply drops out of the rebuilt dictionaries.
				ArrayList details = new ArrayList();
				if (summary != null)
				{
					// Iterates a copy from ToArray, so the summary's collection can change without
					// disturbing the loop.
					foreach (IEgdNodeSummary nodeSummary in summary.NodeSummaries.ToArray())
					{
						bool hasGuiDevice = true;
						bool hasEgdProfile = true;

						IEgdGuiDevice guiDevice = null;
						if (DocumentExists(
							EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_GUI_DEVICE,
							nodeSummary))
						{
							guiDevice = this.EgdCfgClient.GetObject(
								EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_GUI_DEVICE,
								nodeSummary.ProducerId
								) as IEgdGuiDevice;
							if (this.EgdCfgClient.IsError())
							{
								string errStr = string.Format(
									EgdCoeConfigResources.EmtConfigUpdateThreadGuiDeviceGetError,
									nodeSummary.Name, nodeSummary.ProducerId);
								errStr += EgdCfgClientLastErrorString;
								errors.Add(errStr);
								// A node whose GUI device fails to load is left out of this
								// rebuild entirely; its profile is not fetched.
								continue;
							}
						}
						else
						{
							// For a node without a GUI device, a placeholder is built whose name
							// comes out as the summary name when it is non-empty and otherwise the
							// producer id, for example "" with id 5 gives "5".
							hasGuiDevice = false;
							guiDevice = new EgdGuiDevice();
							if (nodeSummary.Name.Length > 0)
							{
								if (nodeSummary.Name != Convert.ToString(nodeSummary.ProducerId))
								{
									((IEgdUdpIpNode)guiDevice).Name = nodeSummary.Name;
								}
								else
								{
									((IEgdUdpIpNode)guiDevice).Name = Convert.ToString(nodeSummary.ProducerId);
								}
							}
							else
							{
								((IEgdUdpIpNode)guiDevice).Name = Convert.ToString(nodeSummary.ProducerId);
							}
							guiDevice.ProducerId = nodeSummary.ProducerId;
						}

						IEgdProfile profile = null;
						if (DocumentExists(
							EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_PROFILE,
							nodeSummary))
						{
							profile = this.EgdCfgClient.GetObject(
								EgdCfgClientLibrary.EgdConfigDocType.EGD_CONFIG_DOC_PROFILE,
								nodeSummary.ProducerId
								) as IEgdProfile;
							if (this.EgdCfgClient.IsError())
							{
								string errStr = string.Format(
									EgdCoeConfigResources.EmtConfigUpdateThreadProfileGetError,
									nodeSummary.Name, nodeSummary.ProducerId);
								errStr += EgdCfgClientLastErrorString;
								errors.Add(errStr);
								continue;
							}
						}
						else
						{
							hasEgdProfile = false;
							profile = new EgdProfile();
						}

						// The existing device info is reused when there is one, so its resolved
						// endpoints survive unless the IP addresses changed.
						EgdDeviceInfo deviceInfo = m_EgdSystem.GetDeviceInfo(
							nodeSummary.ProducerId
							) as EgdDeviceInfo;
						if (deviceInfo == null)
						{
							deviceInfo = new EgdDeviceInfo();
						}

						deviceInfo.Name = ((IEgdUdpIpNode)guiDevice).Name;
						deviceInfo.ProducerId = nodeSummary.ProducerId;
						deviceInfo.AppName = guiDevice.AppName;
						deviceInfo.Collection = guiDevice.Collection;
						// The stored address list is synchronised in place, and cached endpoints
						// are cleared only when an address was added or removed.
						if (!EquateIpAddressCollection(
							deviceInfo.IPAddresses, ((IEgdUdpIpNode)guiDevice).IPAddresses
							))
						{
							deviceInfo.ClearResolvedIPEndPoints();
						}
						deviceInfo.GuiDeviceConfigTime = ((IStandardEgdXmlDocument)guiDevice).ConfigTime;
						deviceInfo.DeviceClass = profile.DeviceClass;
						deviceInfo.DeviceType = profile.DeviceName;
						deviceInfo.ProfileConfigTime = ((IStandardEgdXmlDocument)profile).ConfigTime;

						deviceInfo.HasEgdProfile = hasEgdProfile;
						deviceInfo.HasGuiDevice = hasGuiDevice;

						details.Add(deviceInfo);
					}
				}

				// delete all entries in device, collection and network dictionaries
				// and add back in from detail list:
				m_EgdSystem.DevicesDictionaryClear();
				// When the summary is null, details is empty and all three dictionaries end up
				// empty.
				m_EgdSystem.CollectionsDictionaryClear();
				m_EgdSystem.NetworksDictionary.Clear();
				foreach (IEgdDeviceInfo deviceInfo in details)
				{
					m_EgdSystem.DevicesDictionaryAdd(
						deviceInfo.ProducerId.ToString(),
						deviceInfo
						);
					// and collections
					if (deviceInfo.Collection != null && deviceInfo.Collection != String.Empty)
					{
						// A collection is added once per distinct non-empty name, however many
						// devices share it.
						if (!m_EgdSystem.CollectionsDictionaryContains(deviceInfo.Collection))
						{
							IEgdCollectionInfo cscc = new EgdCollectionInfo(deviceInfo.Collection);
							m_EgdSystem.CollectionsDictionaryAdd(deviceInfo.Collection, cscc);
						}
					}
					// and networks
					if (deviceInfo.IPAddresses.Count > 0)
					{
					    // Likewise a network entry is added once per distinct network name found
					    // on any device address.
					    foreach (IEgdIPAddress ipA in deviceInfo.IPAddresses)
					    {
						    if (!m_EgdSystem.NetworksDictionary.Contains(ipA.NetworkName))
						    {
							    IEgdNetworkInfo nesc = new EgdNetworkInfo(ipA.NetworkName);
							    m_EgdSystem.NetworksDictionary.Add(ipA.NetworkName, nesc);
						    }
					    }
					}
				}
			}

			//
			// Update the requested detail nodes that have changed
			//
			{
				ArrayList detailErrors = new ArrayList();
				// On the first successful pass, or whenever either summary is null, the detailed
				// devices are not refreshed.
				if ((oldSummary != null) && (summary != null))
				{
					detailErrors = RefreshRequestedDetailDevices(
						oldSummary,
						summary
						);
					foreach (string subError in detailErrors)
					{
						if (subError != null)
						{
							errors.Add(subError);
						}
					}
				}
				// eventually do a full refresh of docs every now and then:
				if (ForcedDocumentGets < MAXFORCEDDOCUMENTGETS)
				{
					// Each successful pass moves the counter one step back toward
					// MAXFORCEDDOCUMENTGETS, which ends forced refreshing.
					ForcedDocumentGets++;
				}
				return errors;
			}
		}

		/// <summary>
		/// Makes dest hold the same addresses as source, matched with Matches, and returns true
		/// only if nothing had to change. For example, dest {A,B} and source {B,C}: A is removed, C
		/// is added, dest becomes {B,C}, and the result is false.
		/// </summary>
		bool EquateIpAddressCollection(
			IEgdIPAddressCollection dest, IEgdIPAddressCollection source
			)
		{
			bool equal = true;

			// remove from dest anything not needed in source

			ArrayList removeIps = new ArrayList();
			// Removals are collected first and applied after the loop, so dest is not changed
			// while it is being enumerated.
			foreach (IEgdIPAddress destIpA in dest)
			{
				bool match = false;
				foreach (IEgdIPAddress sourceIpA in source)
				{
					if (destIpA.Matches(sourceIpA))
					{
						match = true;
					}
				}
				if (!match)
				{
					equal = false;
					removeIps.Add(destIpA);
				}
			}
			foreach (IEgdIPAddress removeIpA in removeIps)
			{
				dest.Remove(removeIpA);
			}

			// add anything required from source to dest

			ArrayList addIps = new ArrayList();
			// Runs after the removals, so only addresses that are missing from the trimmed dest
			// are added.
			foreach (IEgdIPAddress sourceIpA in source)
			{
				bool match = false;
				foreach (IEgdIPAddress destIpA in dest)
				{
					if (sourceIpA.Matches(destIpA))
					{
						match = true;
					}
				}
				if (!match)
				{
					equal = false;
					addIps.Add(sourceIpA);
				}
			}
			foreach (IEgdIPAddress addIpA in addIps)
			{
				dest.Add(addIpA);
			}

			return equal;
		}

		/// <summary>
		/// Only producer ids that are on the system's detailed-request list and also in the new
		/// summary are refreshed; requested ids missing from the summary are left unchanged.
		/// </summary>
		public ArrayList RefreshRequestedDetailDevices(
			IEgdConfigurationSummary previousSummary,
			IEgdConfigurationSummary summary
			)
		{
			ArrayList errors = new ArrayList();
			// Checked with Contains once per node, so the cost grows with the length of the
			// request list.
			List<UInt32> list = m_EgdSystem.DetailedDeviceRequestListProducerIds;

			foreach (IEgdNodeSummary nodesummary in summary.NodeSummaries.ToArray()) {
				uint prodId = nodesummary.ProducerId;
				if (list.Contains(prodId))
				{
					ArrayList detailErrors = new ArrayList();
					// An existing detailed device is refetched only when its documents changed; a
					// device that is not yet detailed is always fetched in full.
					if (m_EgdSystem.DetailedDevicesDictionaryContains(prodId.ToString()))
					{
						// get any new documents:
						bool newDocs = false;
						// A node absent from the previous summary counts as having new documents.
						IEgdNodeSummary previousDocSummary = previousSummary.NodeSummaries[prodId];
						foreach (IEgdNodeDocumentSummary docSummary in nodesummary.Documents)
						{
							IEgdNodeDocumentSummary previousNodeDocSummary = (previousDocSummary == null) ? null :
								previousDocSummary.Documents[docSummary.DocType];
							// Any document that is new, has a different modified time, or falls in
							// a forced pass triggers a full refetch; a node that lists no
							// documents never does.
							if (previousNodeDocSummary == null ||
								!docSummary.DoesModifiedTimeMatch(
								previousNodeDocSummary.ModifiedTime
								) || ForcedDocumentGets < MAXFORCEDDOCUMENTGETS)
							{
								newDocs = true;
								break;
							}
						}
						if (newDocs)
						{
							IEgdDevice oldDevice = m_EgdSystem.GetDevice(prodId);
							IEgdDeviceInfo deviceInfo = m_EgdSystem.GetDeviceInfo(prodId);

							// The old device and info are read before the entry is removed, so
							// GetDevice can carry the old documents over if a fetch fails.
							m_EgdSystem.DetailedDevicesDictionaryRemove(prodId.ToString());
							IEgdDevice newDevice = GetDevice(
								this.EgdCfgClient,
								prodId,
								deviceInfo,
								oldDevice,
								nodesummary,
								out detailErrors,
								GetActiveConfiguration
								);
							m_EgdSystem.DetailedDevicesDictionaryAdd(prodId.ToString(), newDevice);
						}
					}
					else
					{
						// get all (have to) as there is no device:
						IEgdDevice oldDevice = m_EgdSystem.GetDevice(prodId);
						IEgdDeviceInfo deviceInfo = m_EgdSystem.GetDeviceInfo(prodId);

						// The old device is still looked up here, so anything the system returns
						// for this id can seed the documents.
						IEgdDevice newDevice = GetDevice(
							this.EgdCfgClient,
							prodId,
							deviceInfo,
							oldDevice,
							nodesummary,
							out detailErrors,
							GetActiveConfiguration
							);
						m_EgdSystem.DetailedDevicesDictionaryAdd(prodId.ToString(), newDevice);
					}
					// Null entries are filtered out when the device errors are merged into the
					// pass's list.
					foreach (string subError in detailErrors)
					{
						if (subError != null)
						{
							errors.Add(subError);
						}
					}
				}
			}

			return errors;
		}

		/// <summary>
		/// Read on each detail refresh and passed to GetDevice; when true, documents are requested
		/// from the device before the server.
		/// </summary>
		public bool GetActiveConfiguration
		{
			get
			{
				return m_GetActiveConfiguration;
			}
			set
			{
				m_GetActiveConfiguration = value;
			}
		}

		/// <summary>
		/// Compared with MAXFORCEDDOCUMENTGETS in both the rebuild and the detail refresh; lower it
		/// to force full refetches on the next passes.
		/// </summary>
		public int ForcedDocumentGets
		{
			get
			{
				return m_ForcedDocumentGets;
			}
			set
			{
				m_ForcedDocumentGets = value;
			}
		}
	}
}
