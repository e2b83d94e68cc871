/*
 * Fetches one EGD configuration document over HTTP from a device and keeps the reply both as XML
 * text and as a parsed object. Each public GetDocFromDevice overload resets per-request state
 * through ClearState, checks its own inputs, and then ends in GetHttpDocument. GetHttpDocument
 * tries a seed address first and then the device's best addresses until one gives a final status.
 * The repository overload first loads the profile and GUI device from the repository, and can fall
 * back to the repository's copy of the document. Callers read the outcome afterwards through
 * ReturnXml, ReturnObject, ReturnIsActive and ReturnNotModified, which all depend on the state the
 * last request left.
 */
using System;

using QuataTro.Util;
using EgdCfgClientLibrary;

using CalleRia;

namespace CalleRia.EgdConfig
{
	public class EgdHttpDeviceClient : IDisposable
	{
		/// <summary>
		/// Optional trace switch; while it is unset, TrSw falls back to the shared CoeTrace switch.
		/// </summary>
		private ValteNia	m_TrSw = null;

		/// <summary>
		/// Created on the first request by the single-address GetHttpDocument, then reused for
		/// later requests until Dispose.
		/// </summary>
		private EgdHttpClient	m_HttpClient = null;
		/// <summary>
		/// The returned document is held in one or both of two forms; each getter builds the
		/// missing form from the other and caches it.
		/// </summary>
		private string			m_ReturnXml = null;
		private IStandardEgdXmlDocument	m_ReturnObject = null;
		/// <summary>
		/// Public Active flag; ClearState copies it into m_ActiveRequested at the start of each
		/// request.
		/// </summary>
		private bool			m_Active = false;
		/// <summary>
		/// Set to true by the constructor, then replaced by Active at each ClearState; it is sent
		/// to the HTTP client and read by ReturnIsActive.
		/// </summary>
		private bool			m_ActiveRequested = false;

		/// <summary>
		/// Request parameters saved by ClearState, so the single-address GetHttpDocument can build
		/// the request without them being passed down.
		/// </summary>
		private EgdCfgClientLibrary.EgdConfigDocType	m_DocType;
		private uint					m_ProducerId;
		private EgdTimeSpec				m_ClientConfigTime;
		/// <summary>
		/// Status of the last request; it is null right after ClearState until some branch assigns
		/// it.
		/// </summary>
		private ConfigStatus			m_LastStatus;

		/// <summary>
		/// Cache for GetHostFromAddress: the last host name checked, when it was checked, and the
		/// address it resolved to. A name is resolved again only when it changes or when more than
		/// 30 seconds (m_LastHostNameRefreshTime) have passed.
		/// </summary>
		private string					m_LastHostName = null;
		private DateTime				m_LastTimeHostWasObtained = DateTime.MinValue;
		private IPAddressEx				m_LastFoundHostNameAddr = null;
		private static TimeSpan m_LastHostNameRefreshTime = new TimeSpan(0,0,0,30,0);

		public EgdHttpDeviceClient() : base()
		{
			// Starts true, so ReturnIsActive reports true before any request; the first ClearState
			// replaces it with Active, which defaults to false.
			m_ActiveRequested = true;
		}

		public ValteNia TrSw
		{
			get { return m_TrSw != null ? m_TrSw : CoeTrace.TraceSwitch; }
			set { m_TrSw = value; }
		}

		public EgdHttpClient HttpClient
		{
			get { return m_HttpClient; }
			set { m_HttpClient = value; }
		}
		public bool Active
		{
			get { return m_Active; }
			set { m_Active = value; }
		}

		//-----
		//. xml functions
		public string ReturnXml
		{
			get
			{
				// Serializes the object only when no XML text is held, so text stored by
				// GetHttpDocument is returned as received.
				if ( (m_ReturnXml == null) && (m_ReturnObject != null) )
				{
					m_ReturnXml = EgdDocumentAccessor.ToXml(m_ReturnObject);
				}
				return m_ReturnXml;
			}
		}
		public IStandardEgdXmlDocument ReturnObject
		{
			get
			{
				// Parses only non-empty XML, so an empty reply leaves ReturnObject null.
				if ( (m_ReturnObject == null) && (m_ReturnXml != null) && (m_ReturnXml.Length > 0) )
				{
					EgdDocumentAccessor di = new EgdDocumentAccessor(true);
					m_ReturnObject = di.LoadDocument(m_ReturnXml, false);
					di = null;
				}
				return m_ReturnObject;
			}
		}

		/// <summary>
		/// Drops both forms together, so neither getter can rebuild one form from a stale copy of
		/// the other.
		/// </summary>
		public void ClearReturn()
		{
			m_ReturnObject = null;
			m_ReturnXml = null;
		}

		public bool ReturnIsActive
		{
			get
			{
				// A request made with Active false never reports an active return.
				if (!m_ActiveRequested) { return false; }
				// Code 203 comes either from the device reply or from the repository overload,
				// which sets it on a fallback copy. Call this only after a request, since
				// m_LastStatus is null after ClearState.
				if (m_LastStatus.HttpStatusCode == 203)
				{
					// We get the NoLongerActive status if we didn't get an active Guidevice.
					return false;
				}
				// We have to assume it is active, 
				// because we weren't offered a NoLongerActive status.
				return true;
			}
		}

		public bool ReturnNotModified
		{
			// Reads the status error code rather than the HTTP code; like ReturnIsActive, it needs
			// a completed request.
			get { return (m_LastStatus.ErrorCode == ConfigStatusCode.NotModified ? true : false); }
		}

		//-----
		private string GetHostFromAddress(IEgdIPAddress addr)
		{
			if (addr == null) { return null; }
			if ( (addr.HostName != null)  &&  (addr.HostName.Length > 0) )
			{
				if ((addr.HostName != m_LastHostName) || ((DateTime.UtcNow - m_LastTimeHostWasObtained) > m_LastHostNameRefreshTime))
				{
					// Look up the HostName to see if it resolves.
					try
					{
						IPAddressEx hostNameIPAddr = SocketUtil.GetIpAddress(addr.HostName);
						// IPAddress.None counts as unresolved; the finally block still records the
						// attempt, and control falls through to the dotted address.
						if ((hostNameIPAddr != null) && (!hostNameIPAddr.Equals(System.Net.IPAddress.None)))
						{
							// Host Name Resolved.
							m_LastFoundHostNameAddr = hostNameIPAddr;
							return addr.HostName;
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						// Runs on success, failure and exception alike, so a failing name is not
						// looked up again for 30 seconds.
						m_LastHostName = addr.HostName;
						m_LastTimeHostWasObtained = DateTime.UtcNow;
					}
				}
				else if (m_LastFoundHostNameAddr != null)
				{
					// Once set, always use the host name 
					return addr.HostName;
				}
			}
			// We didn't use the host name, so get it from the address.
			if ( (addr.Address != null) && (addr.Address.Length > 0))
			{
				return addr.Address;
			}
			return null;
		}

		//-----
		private void ClearState(EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, EgdTimeSpec clientConfigTime)
		{
			// Clear State
			m_ReturnXml = null;
			m_ReturnObject = null;
			m_LastStatus = null;
			// Snapshot of Active for this request; changing Active afterwards does not affect a
			// request already under way.
			m_ActiveRequested = Active;
			m_DocType = docType;
			m_ProducerId = producerId;
			m_ClientConfigTime = clientConfigTime;
		}

		//-----
		public IConfigStatus GetDocFromDevice(EgdCfgClientLibrary.EgdConfigDocType docType,
			uint producerId,
			EgdTimeSpec clientConfigTime,
			int deviceClass,
			IEgdGuiDevice guiDevice,
			IEgdIPAddress seedBestAddress)
		{
			// Resets state, then hands the device class and address list to GetHttpDocument and
			// returns whatever status it leaves.
			ClearState(docType, producerId, clientConfigTime);

			if (guiDevice == null)
			{
				m_LastStatus = new ConfigStatus(ConfigStatusCode.ErrorNoConnectionPath,
					"Cannot get information from the device without a GuiDevice document");
				return m_LastStatus;
			}

			// Get the document using http
			GetHttpDocument(deviceClass, guiDevice.IPAddresses, seedBestAddress);

			return m_LastStatus;
		}
		public IConfigStatus GetDocFromDevice(EgdCfgClientLibrary.EgdConfigDocType docType,
			uint producerId,
			EgdTimeSpec clientConfigTime,
			IEgdProfile egdProfile,
			IEgdGuiDevice guiDevice,
			IEgdIPAddress seedBestAddress)
		{
			// Producer id 0 only matters for the early profile error below; the delegated call
			// runs ClearState again with the real producerId.
			ClearState(docType, 0, clientConfigTime);

			if (egdProfile == null)
			{
				m_LastStatus = new ConfigStatus(ConfigStatusCode.ErrorProfileMissing,
					"Cannot get information from the device without an EGDProfile document.");
				return m_LastStatus;
			}

			// The device class comes from the profile and is checked against the protocol minimum
			// in GetHttpDocument.
			int deviceClass = (int)(egdProfile.DeviceClass);

			return GetDocFromDevice(docType, producerId, clientConfigTime, deviceClass, guiDevice, seedBestAddress);
		}
		public IConfigStatus GetDocFromDevice(EgdCfgClientLibrary.EgdConfigDocType docType,
			uint producerId,
			EgdTimeSpec clientConfigTime,
			IEgdDeviceInfo devInfo,
			IEgdIPAddress seedBestAddress)
		{
			ClearState(docType, producerId, clientConfigTime);

			if (devInfo == null)
			{
				m_LastStatus = new ConfigStatus(ConfigStatusCode.ErrorProfileMissing,
					"Cannot get information from the device without device information.");
				return m_LastStatus;
			}

			// Get the document using http
			GetHttpDocument((int)devInfo.DeviceClass, devInfo.IPAddresses, seedBestAddress);

			return m_LastStatus;
		}
		public IConfigStatus GetDocFromDevice(EgdCfgClientLibrary.EgdConfigDocType docType,
			uint producerId,
			EgdTimeSpec clientConfigTime,
			IEgdRepositoryReader cfgRepository,
			bool getRepositoryDocUponFailure,
			IEgdIPAddress seedBestAddress)
		{
			ClearState(docType, producerId, clientConfigTime);

			// Get the EGDProfile from the Repository
			IEgdProfile egdProfile = (IEgdProfile)cfgRepository.GetObject(EgdConfigDocType.EGDProfile, producerId);
			// The repository signals failure through IsError, so LastError becomes the returned
			// status and LastErrorMsg is appended to the debug text.
			if ( cfgRepository.IsError() )
			{
				m_LastStatus = new ConfigStatus( cfgRepository.LastError);
				m_LastStatus.DebugMsg = "Cannot get information from the device without getting EGDProfile from the repository.\r\n" +
					cfgRepository.LastErrorMsg;
				return m_LastStatus;
			}

			// Get the Device Info out of the Repository
			IEgdGuiDevice egdGuiDevice = (IEgdGuiDevice)cfgRepository.GetObject(EgdConfigDocType.GuiDevice, producerId);
			if ( cfgRepository.IsError() )
			{
				m_LastStatus = new ConfigStatus( cfgRepository.LastError);
				m_LastStatus.DebugMsg = "Cannot get information from the device without getting GuiDevice from the repository.\r\n" +
					cfgRepository.LastErrorMsg;
				return m_LastStatus;
			}

			// Goes through the profile overload, which also checks the profile and the GUI device
			// before contacting the device.
			IConfigStatus status = GetDocFromDevice(docType, producerId, clientConfigTime, egdProfile, egdGuiDevice, seedBestAddress);

			// If we got the document from the device without an error, or no repository copy is wanted, just return.
			if (status.ErrorCode == ConfigStatusCode.Success || !getRepositoryDocUponFailure)
			{
				return status;
			}

			// Get the document using the repository.
			ClearState(docType, producerId, clientConfigTime);

			// Fallback: the ClearState above discards the device attempt's result before the
			// repository copy is loaded.
			m_ReturnObject = cfgRepository.GetObject(docType, producerId);
			if ( cfgRepository.IsError() )
			{
				// If the repository has no copy either, the device status is reported, while
				// m_ReturnObject keeps whatever GetObject returned.
				m_LastStatus = status as ConfigStatus;
				return status;
			}
			m_LastStatus = new ConfigStatus( cfgRepository.LastError);
			// A repository copy says nothing about the device's live state. So when Active was
			// requested, a 0 or 200 code becomes 203 and ReturnIsActive then returns false; other
			// codes pass through unchanged.
			if (m_ActiveRequested && ((m_LastStatus.HttpStatusCode == 0)
				|| (m_LastStatus.HttpStatusCode == 200)))
			{
				m_LastStatus.HttpStatusCode = 203;
			}
			return m_LastStatus;
		}

		//-----
		private void GetHttpDocument(int deviceClass, IEgdIPAddressCollection egdIpAddrs, IEgdIPAddress seedBestAddress)
		{
			// Rejects device classes below 3, except -42. Example: class 2 fails with
			// ErrorMessageFormatMismatch, while class 3 and class -42 go on.
			if (deviceClass < 3 && deviceClass != -42 )
			{
				m_LastStatus = new ConfigStatus(ConfigStatusCode.ErrorMessageFormatMismatch,
					"Device does not support the EGD configuration protocol.");
				return;
			}
			//. If we have a seed address, try it first.
			if (seedBestAddress != null)
			{
				GetHttpDocument(seedBestAddress);
				// The seed result is final for success, not-modified, inactive, producer-not-found
				// and unknown error; any other code falls through to the device's own addresses.
				if (m_LastStatus != null)
				{
					switch(m_LastStatus.ErrorCode)
					{
						case (ConfigStatusCode.Success):
						case (ConfigStatusCode.WarningElementNotActive):
						case (ConfigStatusCode.NotModified):
						case (ConfigStatusCode.ErrorEgdProducerNotFound):
						case (ConfigStatusCode.UnknownError):
							return;
					}
				}
			}

			// With no addresses, this error replaces any status the seed attempt left.
			if (egdIpAddrs == null || egdIpAddrs.Count == 0)
			{
				m_LastStatus = new ConfigStatus(ConfigStatusCode.ErrorMessageFormatMismatch,
					"Device has no useful IP Addresses for configuration transfer.");
				return;
			}

			try
			{
				// Remembered so that BestIndex is written only when a different address answered.
				int startBestAddrIdx = egdIpAddrs.BestIndex;
				IEgdIPAddress[] bestAddrs = egdIpAddrs.BestAddresses;
				for (int i = 0; i < bestAddrs.Length; ++i)
				{
					// This check only filters entries that have neither a resolving host name nor
					// a dotted address. The request itself is built from the entry's Address, port
					// and path. If every entry is skipped, the status left by the seed attempt, or
					// null, is returned.
					if (!string.IsNullOrEmpty(GetHostFromAddress(bestAddrs[i])))
					{
						GetHttpDocument(bestAddrs[i]);
						if (m_LastStatus != null)
						{
							switch(m_LastStatus.ErrorCode)
							{
								case (ConfigStatusCode.Success):
								case (ConfigStatusCode.WarningElementNotActive):
								case (ConfigStatusCode.NotModified):
								case (ConfigStatusCode.ErrorEgdProducerNotFound):
								case (ConfigStatusCode.UnknownError):
									if (startBestAddrIdx != i)
									{
										// Records the answering entry's position as the
										// collection's best index.
										egdIpAddrs.BestIndex = i;
									}
									return;
							}
							continue;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception after a successful attempt keeps the success; otherwise the status
				// becomes NotConnected and carries the exception message.
				if (m_LastStatus == null || m_LastStatus.ErrorCode != ConfigStatusCode.Success)
				{
					m_LastStatus = new ConfigStatus(ConfigStatusCode.NotConnected, 
						"Exception in GetHttpDocument : " + ex.Message);
				}
			}
		}
		private void GetHttpDocument(IEgdIPAddress deviceEgdIpAddress)
		{
			// Created lazily with a ping before connecting and a 30-second timeout given in
			// milliseconds.
			if (m_HttpClient == null)
			{
				m_HttpClient = new EgdHttpClient();
				m_HttpClient.PingBeforeConnect = true;
				m_HttpClient.Timeout = 30 * 1000; //.. 30 Seconds
			}
			EgdHttpClient client = m_HttpClient;
			if (client == null) { return; }

			// Clears the previous error so that LastError reflects only this request.
			client.ClearLastError();
			// The Active snapshot taken by ClearState goes out with each request.
			client.Active = m_ActiveRequested;

			client.ServerIpAddress = deviceEgdIpAddress.Address;
			client.ServerPort = (int)deviceEgdIpAddress.ConfigurationPort;
			client.ServerBasePath = deviceEgdIpAddress.ConfigurationAbsPath;

			JalmeDor.WriteLineIf(TrSw.TraceVerbose, "GetHttpDocument sending request for " + m_ProducerId + "/" + m_DocType + " to " + client.BaseUrl);
			// Whatever GetString returns is stored before the status is checked, so ReturnXml
			// serves it even after a failure.
			m_ReturnXml = client.GetString(m_DocType, m_ProducerId, m_ClientConfigTime);
			m_LastStatus = new ConfigStatus(client.LastError);

			// 304 (not modified) and 203 (possibly inactive) keep the status from the client,
			// so the HTTP code tells them apart.
			if (m_LastStatus.HttpStatusCode == 304)
			{
				JalmeDor.WriteLineIf(TrSw.TraceVerbose, "GetHttpDocument: " + m_ProducerId + "/" + m_DocType + " is NotModified.");
				return;
			}
			else if (m_LastStatus.HttpStatusCode == 203)
			{
				JalmeDor.WriteLineIf(TrSw.TraceVerbose, "GetHttpDocument: " + m_ProducerId + "/" + m_DocType + " may not be active.");
				return;
			}
			else if (m_LastStatus.ErrorCode != ConfigStatusCode.Success)
			{
				// Failure
				m_LastStatus = new ConfigStatus(client.LastError);
				// Appends the client message to the debug text so the caller sees why this address
				// failed.
				m_LastStatus.DebugMsg = "Unable to get document from device: " + client.LastErrorMsg;
				JalmeDor.WriteLineIf(TrSw.TraceVerbose, "GetHttpDocument: " + m_ProducerId + "/" + m_DocType + " " + client.LastErrorMsg);
				return;
			}

			// Assume Success
			m_LastStatus = new ConfigStatus(ConfigStatusCode.Success);
		}

		//-----
		#region IDisposable Members

		public void Dispose()
		{
			// Releases the HTTP client; a later request creates a new one because the field is
			// null again.
			if (m_HttpClient != null)
			{
				m_HttpClient.Dispose();
			}
			m_HttpClient = null;
		}

		#endregion
	}
}
