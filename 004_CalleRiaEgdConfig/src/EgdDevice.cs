using System;
using System.Net;				// Resolve Host Name
using QuataTro.Util;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	public partial class EgdDevice : HasLastConfigErrorBase,
		IEgdDevice,
		IEgdUdpIpNode,
		IEgdRepositoryReader,
		IEgdRepositoryProperties
	{
		private string m_SystemName;
		private IEgdProducedData m_ProducedData;
		private IEgdConsumedData m_ConsumedData;
		private IEgdGuiDevice m_GuiDevice;
		private IEgdProfile m_EgdProfile;
		private IEgdSymbolTable m_SymbolTable;
		private IGeSymbolTable m_GeSymbolTable;
		private bool m_ActiveConfiguration;
		private string m_ActiveConfigurationError;
		private EgdUdpIpNode m_NodeIpInfo;
		private IEgdProducerExchange[] m_SecondaryRedundantExchanges;
		/// <summary>
		/// GetObject calls this handler for recognised document types requested under a producer ID
		/// that is not this device's own.
		/// </summary>
		private GetObjectHandler m_GetObjectHandler;

		public EgdDevice()
		{
			m_NodeIpInfo = new EgdUdpIpNode();
			m_ActiveConfigurationError = "";
		}

		//---> property GetObjectHandler (read / write)
		/// <summary>
		/// Returns or sets the GetObjectHandler for this EgdDevice.
		/// Returns <c>null</c> if none is present.
		/// </summary>
		/// <remarks>
		/// The GetObjectHandler is invoked by <c>GetObject</c> when a document
		/// is requested for a producer ID other than this device's own.
		/// </remarks>
		public GetObjectHandler GetObjectHandler
		{
			get { return m_GetObjectHandler; }
			set { m_GetObjectHandler = value; }
		}

		//---> property IStandardEgdXmlDocument (read / write)
		/// <summary>
		/// Returns or sets one of the standard documents (EAD/EMP/IOtables/DPs) with a
		/// given DocType.
		/// </summary>
		/// <remarks>
		/// This is a convenience property. Internally it uses the strongly typed properties
		/// .ProducedData; .ConsumedData etc.
		/// </remarks>
		public IStandardEgdXmlDocument this[EgdConfigDocType docType]
		{
			get
			{
				switch (docType)
				{
					case EgdConfigDocType.EGDProfile:
						return Profile;
					case EgdConfigDocType.ProducedData:
						return ProducedData;
					case EgdConfigDocType.SymbolTable:
						return SymbolTable;
					case EgdConfigDocType.ConsumedData:
						return ConsumedData;
					case EgdConfigDocType.GuiDevice:
						return GuiDevice;
					case EgdConfigDocType.GeSymbolTable:
						return GeSymbolTable;
				}
				return null;
			}
			set
			{
				switch (docType)
				{
					case EgdConfigDocType.EGDProfile:
						// The "as" cast stores null when the value does not implement the matching
						// interface. Unrecognised doc types are ignored.
						Profile = value as IEgdProfile;
						break;
					case EgdConfigDocType.ProducedData:
						ProducedData = value as IEgdProducedData;
						break;
					case EgdConfigDocType.SymbolTable:
						SymbolTable = value as IEgdSymbolTable;
						break;
					case EgdConfigDocType.ConsumedData:
						ConsumedData = value as IEgdConsumedData;
						break;
					case EgdConfigDocType.GuiDevice:
						GuiDevice = value as IEgdGuiDevice;
						break;
					case EgdConfigDocType.GeSymbolTable:
						GeSymbolTable = value as IGeSymbolTable;
						break;
				}
			}
		}
		//---> interface method FindExchange
		/// <summary>Finds and returns an interface to the exchange associated
		/// with a given report ID.</summary>
		/// <remarks>
		/// Returns <c>null</c> if none found.
		/// </remarks>
		public IEgdExchangeBase FindExchange(uint producerId, uint exchangeId)
		{
			// This device's own producer ID is looked up in ProducedData. Any other ID is looked
			// up among the consumer's required producers.
			if (producerId == this.ProducerId)
			{
				if (ProducedData == null || ProducedData.Producer == null)
				{
					return null;
				}
				return ProducedData.Producer.FindExchange(exchangeId);
			}
			else
			{
				if (ConsumedData == null || ConsumedData.Consumer == null)
				{
					return null;
				}
				IEgdRequiredProducer reqProducer = ConsumedData.Consumer.FindRequiredProducer(producerId);
				if (reqProducer == null)
				{
					return null;
				}
				return reqProducer.FindExchange(exchangeId);
			}

		}

		/// <summary>
		/// Fills in a missing name or producer ID from the produced data first, then the consumed
		/// data, then the local host. It then copies both values into m_NodeIpInfo.
		/// </summary>
		protected void GenerateDefaultGuiDevice()
		{
			// Create a default GuiDevice that allows ProducerId and Name
			// properties to be set.
			if (m_GuiDevice == null)
			{
				m_GuiDevice = new EgdGuiDevice();
			}
			// An existing non-empty name is kept. Only an empty name is replaced.
			if (m_GuiDevice.Name.Length == 0)
			{
				// Try first to get name from Producer
				if (ProducedData != null && ProducedData.Producer != null && ProducedData.Producer.Name.Length > 0)
				{
					m_GuiDevice.Name = ProducedData.Producer.Name;
				}
				else if (ConsumedData != null && ConsumedData.Consumer != null && ConsumedData.Consumer.Name.Length > 0)
				{
					m_GuiDevice.Name = ConsumedData.Consumer.Name;
				}
				else
				{
					// Default name is host machine's name.
					m_GuiDevice.Name = Dns.GetHostName();
				}
			}
			// Zero means unset, so only a zero producer ID is replaced.
			if (m_GuiDevice.ProducerId == 0)
			{
				// Default ProducerId is the IP address as a number.
				if (ProducedData != null && ProducedData.ProducerId > 0)
				{
					m_GuiDevice.ProducerId = ProducedData.ProducerId;
				}
				else if (this.ConsumedData != null && ConsumedData.ProducerId > 0)
				{
					m_GuiDevice.ProducerId = ConsumedData.ProducerId;
				}
				else
				{
					// The local host's IP address is parsed into a numeric producer ID. If the
					// lookup or parsing fails, the ID stays 0 and the failure is only traced.
					try
					{
						String name = Dns.GetHostName();
						String ip;
						uint producerId = 0;
						IPAddressEx ipEx = SocketUtil.GetIpAddress(name);
						EgdCfgClient.ParseProducerId(ipEx.ToString(), ref producerId, out ip);
						m_GuiDevice.ProducerId = producerId;
					}
					catch (Exception ex)
					{
						CoeTrace.WriteLineIf(
							CoeTrace.TraceError,
							"Cannot set default producer ID: " + ex);
						m_GuiDevice.ProducerId = 0;
					}
				}
			}
			// The node info mirrors the GuiDevice after defaults are applied.
			m_NodeIpInfo.Name = GuiDevice.Name;
			m_NodeIpInfo.ProducerId = GuiDevice.ProducerId;
		}

		#region IEgdUdpIpNode Members
		//---> property Name
		/// <summary>
		/// A string that describes the EGD node. Not to be confused
		/// with an IP address or network name (DNS related).
		/// </summary>
		public String Name
		{
			get
			{
				if (GuiDevice == null)
				{
					// Reading Name or ProducerId when there is no GuiDevice creates a default one.
					// This may involve a DNS lookup.
					GenerateDefaultGuiDevice();
				}
				return GuiDevice.Name;
			}
			set
			{
				// Setting Name propagates the value to every document that is present, so all
				// documents report the same name.
				if (GuiDevice == null)
				{
					GenerateDefaultGuiDevice();
				}
				m_NodeIpInfo.Name = value;
				GuiDevice.Name = value;
				if (ProducedData != null && ProducedData.Producer != null)
				{
					ProducedData.Producer.Name = value;
				}
				if (ConsumedData != null && ConsumedData.Consumer != null)
				{
					ConsumedData.Consumer.Name = value;
				}
				if (SymbolTable != null)
				{
					SymbolTable.Name = value;
				}
				if (GeSymbolTable != null)
				{
					GeSymbolTable.Name = value;
				}
			}
		}
		//---> property ProducerId
		/// <summary>
		/// The numeric ID of the producer portion of the IP node.
		/// </summary>
		public uint ProducerId
		{
			get
			{
				if (GuiDevice == null)
				{
					GenerateDefaultGuiDevice();
				}
				return GuiDevice.ProducerId;
			}
			set
			{
				// Setting ProducerId propagates the value to every document that is present. Keep
				// this list in step with the Name setter.
				if (GuiDevice == null)
				{
					GenerateDefaultGuiDevice();
				}
				m_NodeIpInfo.ProducerId = value;
				GuiDevice.ProducerId = value;
				if (ProducedData != null && ProducedData.Producer != null)
				{
					ProducedData.Producer.ProducerId = value;
				}
				if (ConsumedData != null && ConsumedData.Consumer != null)
				{
					ConsumedData.Consumer.ProducerId = value;
				}
				if (SymbolTable != null)
				{
					SymbolTable.ProducerId = value;
				}
				if (GeSymbolTable != null)
				{
					GeSymbolTable.ProducerId = value;
				}
			}
		}
		//---> property Collection
		/// <summary>
		/// An application-layer string that is used to group related configured EGD nodes
		/// into one Element Collection. Returns an empty string if there is no GuiDevice.
		/// </summary>
		public String Collection
		{
			get
			{
				if (this.GuiDevice != null)
				{
					return GuiDevice.Collection;
				}
				else
				{
					return String.Empty;
				}
			}
		}
		#endregion

		#region ActiveConfiguration related properties
		//---> property Active Configuration
		/// <summary>
		/// When this property is set to true, it indicates that the configuration is being
		/// sent to the device specified in IEgdUdpIpNode interface.
		/// When setting this property to false it indicates that the configuration in the device
		/// is either the same or different from the configuration in the
		/// EgdConfiguredXML object.
		/// </summary>
		public bool ActiveConfiguration
		{
			get { return m_ActiveConfiguration; }
			set { m_ActiveConfiguration = value; }
		}

		//---> property ActiveConfigurationError
		/// <summary>
		/// In case the <see cref="ActiveConfiguration" /> is false, this property
		/// may contain a message about why the active configuration failed.
		/// If <see cref="ActiveConfiguration" /> is true,
		/// this property should be empty.
		/// </summary>
		public String ActiveConfigurationError
		{
			get { return m_ActiveConfigurationError; }
			set { m_ActiveConfigurationError = value; }
		}
		#endregion // ActiveConfiguration properties

		#region IEgdEadEmp Members
		//---> property EgdSpecVersion
		/// <summary>Returns the EGD Specification version of the GuiDevice document
		/// of this device.</summary>
		public string EgdSpecVersion
		{
			get
			{
				if (GuiDevice == null)
				{
					GenerateDefaultGuiDevice();
				}
				return GuiDevice.EgdSpecVersion;
			}
		}
		#endregion

		//---> property SystemName
		/// <summary>
		/// The system name loaded from the repository properties file.
		/// Returns an empty string if none has been loaded.
		/// </summary>
		public String SystemName
		{
			get
			{
				// m_SystemName is set only by LoadXmlFiles from RepositoryProperties.xml.
				if (m_SystemName == null)
				{
					return String.Empty;
				}
				else
				{
					return m_SystemName;
				}
			}
		}

		//---> property IdentificationString
		/// <summary>Returns the value of <c>this.Profile.DeviceName</c> if
		/// this member variable is non-null, otherwise returns an
		/// empty string.</summary>
		public string IdentificationString
		{
			get
			{
				if (Profile == null)
				{
					return String.Empty;
				}
				return Profile.DeviceName;
			}
		}

		// ********************
		// IEgdUdpIpNode members.
		// ********************

		#region IEgdUdpIpNode Members

		/// <summary>
		/// Returns a non-modifiable object containing a list of IP addresses
		/// that are valid either as an external group or as the configured interface
		/// for the producer or consumer device. This object may contain zero elements.
		/// </summary>
		public IEgdIPAddressCollection IPAddresses
		{
			get { return m_NodeIpInfo.IPAddresses; }
		}

		/// <summary>Gets the resolved IP end point(s) for
		/// this device.</summary>
		public System.Net.IPEndPoint[] ResolvedIPEndPoints
		{
			get { return m_NodeIpInfo.ResolvedIPEndPoints; }
		}

		/// <summary>Returns true if the IP end points have been resolved to actual
		/// IP addresses.</summary>
		public bool IPEndPointsResolved
		{
			get { return m_NodeIpInfo.IPEndPointsResolved; }
		}

		/// <summary>Marks the device IP information as being stale or invalid.
		/// <c>IPEndPointsResolved</c> will become false.</summary>
		public void ClearResolvedIPEndPoints()
		{
			m_NodeIpInfo.ClearResolvedIPEndPoints();
		}

		#endregion // IEgdUdpIpNode Members

		#region Data Member Properties
		/// <summary>
		/// Returns the IEgdProducedData interface that represents the structure
		/// of the producer.
		/// </summary>
		public IEgdProducedData ProducedData
		{
			get { return m_ProducedData; }
			set { m_ProducedData = value; }
		}
		/// <summary>
		/// Returns the IEgdConsumedData interface that represents the structure
		/// of the consumer.
		/// </summary>
		public IEgdConsumedData ConsumedData
		{
			get { return m_ConsumedData; }
			set { m_ConsumedData = value; }
		}
		/// <summary>
		/// Returns the IEgdGuiDevice interface that represents settings
		/// for communicating with remote EGD nodes.
		/// </summary>
		public IEgdGuiDevice GuiDevice
		{
			get { return m_GuiDevice; }
			set { m_GuiDevice = value; }
		}
		/// <summary>
		/// Returns the IEgdProfile interface that represents the structure
		/// of a module. This device profile describes parameters, variables, classes, etc.
		/// </summary>
		public IEgdProfile Profile
		{
			get { return m_EgdProfile; }
			set { m_EgdProfile = value; }
		}
		/// <summary>
		/// Returns the IEgdSymbolTable interface that represents the names of this
		/// EGD device.
		/// </summary>
		public IEgdSymbolTable SymbolTable
		{
			get { return m_SymbolTable; }
			set { m_SymbolTable = value; }
		}

		public IGeSymbolTable GeSymbolTable
		{
			get { return m_GeSymbolTable; }
			set { m_GeSymbolTable = value; }
		}

		public IEgdProducerExchange[] SecondaryRedundantExchanges
		{
			get { return m_SecondaryRedundantExchanges; }
			set { m_SecondaryRedundantExchanges = value; }
		}
		#endregion // Data Member Properties

		#region IEgdRepositoryReader Members

		/// <summary>
		/// Returns this device as the provider of the top-level repository
		/// properties.
		/// </summary>
		public IEgdRepositoryProperties GetRepositoryProperties()
		{
			return this;
		}

		/// <summary>
		/// Compares this device's configuration summary with that of serverRepositoryReader.
		/// </summary>
		public bool CompareRepositories(out EgdNodeDiff[] nodeDiffs, IEgdCfgClientDotNet serverRepositoryReader)
		{
			return EgdCfgClient.CompareRepositories(this, out nodeDiffs, serverRepositoryReader);
		}

		//---> property ConfigurationSummary
		/// <summary>
		/// Returns a view of how this repository device is configured.
		/// </summary>
		public IEgdConfigurationSummary ConfigurationSummary
		{
			get
			{
				// Only produced data, consumed data, GuiDevice and Profile are listed as
				// documents. Symbol tables are left out.
				EgdCoeConfigurationSummary s = new EgdCoeConfigurationSummary();
				s.ConfigTime.SetToCurrentTime();
				// Reading ProducerId here can create a default GuiDevice.
				IEgdNodeSummary ns = s.NodeSummaries.Add(Name, ProducerId);
				ns.Collection = Collection;
				ns.Name = Name;
				ns.ProducerId = ProducerId;
				if (this.ProducedData != null)
				{
					ns.Documents.Add(EgdConfigDocType.ProducedData,
						this.ProducedData.ConfigTime, null);
				}
				if (this.ConsumedData != null)
				{
					ns.Documents.Add(EgdConfigDocType.ConsumedData,
						this.ConsumedData.ConfigTime, null);
				}
				if (this.GuiDevice != null)
				{
					ns.Documents.Add(EgdConfigDocType.GuiDevice,
						this.GuiDevice.ConfigTime, null);
				}
				if (this.Profile != null)
				{
					ns.Documents.Add(EgdConfigDocType.EGDProfile,
						this.Profile.ConfigTime, null);
				}
				return s;
			}
		}

		//---> method GetObject
		/// <summary>
		/// Return a standard EGD xml document of DocType ConfigSummary. EAD, EMP etc.
		/// </summary>
		/// <remarks>
		/// The Configuration Summary is returned regardless of <see paramref="producerId" />.
		/// Other documents are returned when <see paramref="producerId" /> is this device's
		/// producer ID; otherwise the GetObjectHandler is asked.
		/// </remarks>
		public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId)
		{
			// The error is cleared first, so a successful call never reports a stale error.
			ClearLastError();
			if (docType == EgdConfigDocType.ConfigurationSummary)
			{
				return ConfigurationSummary;
			}
			// On a match, the stored document is returned even if it is null. In that case no
			// error is set.
			if (producerId == this.ProducerId)
			{
				switch (docType)
				{
					case EgdConfigDocType.ProducedData:
						return ProducedData;
					case EgdConfigDocType.ConsumedData:
						return ConsumedData;
					case EgdConfigDocType.GuiDevice:
						return GuiDevice;
					case EgdConfigDocType.EGDProfile:
						return Profile;
					case EgdConfigDocType.SymbolTable:
						return SymbolTable;
					case EgdConfigDocType.GeSymbolTable:
						return GeSymbolTable;
				}
			}
			// Zero is rejected for every type except Repository_Properties. Such a request, and any
			// unrecognised type under this device's own ID, falls through to DocumentDoesNotExist.
			if ((producerId == 0) && (docType != EgdConfigDocType.Repository_Properties))
			{
				SetLastError(ConfigStatusCode.GeneralInvalidArguments,
					"Producer ID cannot be zero.");
				return null;
			}
			bool isProducerIdInvalid = false;
			if (producerId != this.ProducerId)
			{
				// Check if doctype is valid arg
				switch (docType)
				{
					case EgdConfigDocType.ConfigurationSummary:
					case EgdConfigDocType.ProducedData:
					case EgdConfigDocType.ConsumedData:
					case EgdConfigDocType.EGDProfile:
					case EgdConfigDocType.SymbolTable:
					case EgdConfigDocType.GuiDevice:
					case EgdConfigDocType.GeSymbolTable:
						isProducerIdInvalid = true;
						break;
				}
			}
			if (isProducerIdInvalid)
			{
				// A null result from the handler is reported as DeviceDoesNotExist, the same as
				// having no handler.
				if (m_GetObjectHandler != null)
				{
					IStandardEgdXmlDocument doc =
						m_GetObjectHandler.Invoke(docType, producerId);
					if (doc != null)
					{
						return doc;
					}
				}
				SetLastError(
					ConfigStatusCode.DeviceDoesNotExist,
					EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID_DeviceDoesNotExist,
					producerId);
			}
			else
			{
				SetLastError(
					ConfigStatusCode.DocumentDoesNotExist,
					EgdCoeConfigResources.ErrorMsg_RESOURCE_UNAVAILABLE_DocumentDoesNotExist,
					producerId, docType);
			}
			return null;
		}
		#endregion // IEgdRepositoryReader Members

		//---> method SetObject
		/// <summary>Sets a standard EGD xml document of DocType ConfigSummary. EAD, EMP etc.</summary>
		/// <remarks>Returns <c>true</c> if the argument <c>docType</c> is recognised.
		/// Otherwise, it returns <c>false</c>.
		/// </remarks>
		public bool SetObject(EgdConfigDocType docType, IStandardEgdXmlDocument doc)
		{
			// The casts are to concrete classes. Any other implementation of a matching interface
			// is stored as null, and true is still returned.
			switch (docType)
			{
				case EgdConfigDocType.ProducedData:
					ProducedData = doc as EgdProducedData;
					break;
				case EgdConfigDocType.ConsumedData:
					ConsumedData = doc as EgdConsumedData;
					break;
				case EgdConfigDocType.GuiDevice:
					GuiDevice = doc as EgdGuiDevice;
					break;
				case EgdConfigDocType.EGDProfile:
					Profile = doc as EgdProfile;
					break;
				case EgdConfigDocType.SymbolTable:
					SymbolTable = doc as EgdSymbolTable;
					break;
				case EgdConfigDocType.GeSymbolTable:
					GeSymbolTable = doc as BrabeLorSymbolTable;
					break;
				default:
					return false;
			}
			return true;
		}

		//---> method LoadXmlFiles
		/// <summary>
		/// Initializes the exchanges from the xml files located in <c>directoryName</c>.
		/// </summary>
		public void LoadXmlFiles(string directoryName)
		{
			// Load EGD configuration documents
			string fileName;
			EgdDocumentAccessor da = new EgdDocumentAccessor(true);
			EgdConfigDocType[] rgConfigDocType = new EgdConfigDocType[] {
				                                                            EgdConfigDocType.ProducedData,
				                                                            EgdConfigDocType.ConsumedData,
				                                                            EgdConfigDocType.GuiDevice,
				                                                            EgdConfigDocType.EGDProfile,
				                                                            EgdConfigDocType.SymbolTable,
			                                                            	EgdConfigDocType.GeSymbolTable
			                                                            };
			foreach (EgdConfigDocType docType in rgConfigDocType)
			{
				// File names follow the enum name, for example "ProducedData.xml". SaveXmlFiles
				// writes the same names.
				fileName = System.IO.Path.Combine(directoryName, docType.ToString() + ".xml");
				fileName = System.IO.Path.GetFullPath(fileName);
				// Missing files are skipped, and a failed load leaves the current document in
				// place.
				if (System.IO.File.Exists(fileName))
				{
					CoeTrace.WriteLineIf(CoeTrace.TraceVerbose,
						String.Format("EgdDevice {0} is Loading {1}.", Name, fileName));
					IStandardEgdXmlDocument doc = da.LoadDocument(docType, fileName, true);
					if ((doc != null) && !da.IsError())
					{
						SetObject(docType, doc);
					}
				}
			}

			// Load Repository Properties
			ConfigStatus msg = new ConfigStatus(ConfigStatusCode.ListPropertiesNotInitiated);
			fileName = System.IO.Path.Combine(directoryName, "RepositoryProperties.xml");
			if (System.IO.File.Exists(fileName))
			{
				// The properties file only affects the system name. The other properties are not
				// taken from it.
				msg = da.LoadNonstandardDocument(msg, fileName, true) as ConfigStatus;
				if (msg != null)
				{
					RepositoryProperties rp = new RepositoryProperties(msg);
					m_SystemName = rp.SystemName;
				}
			}
		}

		//---> method SaveXmlFiles
		/// <summary>
		/// Saves the exchanges located in this object to the xml files in <c>directoryName</c>.
		/// </summary>
		public void SaveXmlFiles(string directoryName)
		{
			string fileName;
			// The ID is read once, so that GetObject takes the own-device branch for every
			// document type.
			uint producerId = ProducerId;
			EgdDocumentAccessor da = new EgdDocumentAccessor(true);
			EgdConfigDocType[] rgConfigDocType = new EgdConfigDocType[] {
				                                                            EgdConfigDocType.ProducedData,
				                                                            EgdConfigDocType.ConsumedData,
				                                                            EgdConfigDocType.GuiDevice,
				                                                            EgdConfigDocType.EGDProfile,
				                                                            EgdConfigDocType.SymbolTable,
				                                                            EgdConfigDocType.GeSymbolTable
			                                                            };
			foreach (EgdConfigDocType docType in rgConfigDocType)
			{
				fileName = System.IO.Path.Combine(directoryName, docType.ToString() + ".xml");

				// Documents that are null are not written, and any existing file with that name is
				// left as is.
				IStandardEgdXmlDocument doc = GetObject(docType, producerId);
				if (doc != null)
				{
					da.WriteToFile(doc, fileName);
				}
			}
			// Save Repository Properties file
			fileName = System.IO.Path.Combine(directoryName, "RepositoryProperties.xml");
			// The properties file is written only when a system name was loaded by LoadXmlFiles.
			if (m_SystemName != null)
			{
				IEgdRepositoryProperties props = GetRepositoryProperties();
				ConfigStatus doc = RepositoryProperties.GetAsConfigStatusMsg(props);
				if (doc != null)
				{
					da.WriteToFile(doc, fileName);
				}
			}
		}
	}
}
