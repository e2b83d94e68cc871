/*
 * Keeps a device's settings and moves them through XML: workstation features, care-about devices,
 * revisions, product strings and, for network switches, switch settings plus an attached
 * NetworkSwitchPorts object. Scalar settings travel as attributes, while the feature list, the
 * care-about devices and the switch ports travel as child elements. Import appends to the two
 * lists, so an instance being reloaded should first be emptied with
 * ClearWorkstationFeaturesAndCareAboutDevices. The NetworkSwitchPorts object gets a back-reference
 * to this instance, both when set through the property and when imported.
 * DecodePortDescriptionsString turns the stored port-description text into a port-number-to-text
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Extra settings for a workstation or network switch, read from and written to XML attributes
    /// and child elements. Switch settings are only read or written when DeviceType is NetworkSwitch.
    /// </summary>
    public class BrabeLorGuiDeviceInfo : IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "BrabeLorGuiDeviceInfo";
		public const string XmlConfigExtensionCode = "GuiDevInfo";
		/// <summary>
		/// Registers the root element name so the XML layer can map "BrabeLorGuiDeviceInfo" to this
		/// type before any instance is read.
		/// </summary>
		static BrabeLorGuiDeviceInfo()
		{
            //Register this Class to make Serializable
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorGuiDeviceInfo), XmlElementName);
		}
		// ***************************************************************************************
		// ***************************   PRIVATE DATA MEMBERS   ***********************************

        protected bool m_HasNetworkMonitorFeature;
        protected bool m_HasControlSystemHealthFeature;

        /// <summary>
        /// Decides which attribute group import and export handle. The switch fields below stay at
        /// their defaults unless this is NetworkSwitch at the moment XML is read.
        /// </summary>
        protected ComponentType m_DeviceType;

        protected NetworkSwitchType m_NetSwitchType;
        protected ushort m_NetSwitchNoOfPorts;
        protected String m_NetSwitchSNMPCommunityName;
        protected bool m_NetSwitchStackingEnabled;
        protected String m_NetSwitchTrunkNodePorts;
        protected String m_NetSwitchPeripheralDevicePorts;
        protected String m_NetSwitchThirdPartyCriticalDevicePorts;
        /// <summary>
        /// Encoded text that DecodePortDescriptionsString parses as entries separated by ";;", each
        /// entry being a port number and a description separated by "^".
        /// </summary>
        protected String m_NetSwitchPortDescriptions;

        /// <summary>
        /// The three product strings start empty rather than null, so export writes empty
        /// attributes for them on a new instance.
        /// </summary>
        protected String m_ProductSubType = "";
        private String m_ProductVersion = "";
        private String m_Description = "";

        private TimeType m_MajorRevision;
        private TimeType m_MinorRevision;
        private TimeType m_DdrRevision;
        private DeviceRedundancy m_DevRedundancy;

        /// <summary>
        /// Created in the constructor and handed out by reference through CareAboutDevices, so
        /// callers that change the returned list change what is exported.
        /// </summary>
        private List<WorkstationCareAboutDevice> m_CareAboutDevices;

		/// <summary>
		/// An untyped list that AddFeature fills with strings. Export casts each entry to String,
		/// so anything added through Features must also be a string.
		/// </summary>
		private ArrayList m_WorkstationFeatures;

        protected ushort m_NetSwitchStackSize;
        protected ushort m_NetSwitchPortsPerSwitch;
        protected String m_NetSwitchTelnetUserName;
        protected String m_NetSwitchTelnetPassword;
        /// <summary>
        /// Whether set through the property or imported, the ports object gets SwitchGuiDevInfo
        /// pointing back at this instance.
        /// </summary>
        protected NetworkSwitchPorts _NetworkSwitchPorts;
        // ***************************************************************************************
        // ***********************   Contructors AND Destructor   ********************************
		public BrabeLorGuiDeviceInfo()
		{
            // Revisions start at TimeType(0) and redundancy at None. Both lists are created here,
            // so the add, find, clear and export methods never meet a null list.
            m_MajorRevision = new TimeType(0);
            m_MinorRevision = new TimeType(0);
            m_DdrRevision = new TimeType(0);
            m_DevRedundancy = DeviceRedundancy.None;

			m_CareAboutDevices = new List<WorkstationCareAboutDevice>();
			m_WorkstationFeatures = new ArrayList();
		}

        // ***************************************************************************************
        // *********************   PARSING WORKSTATION PORT DESCRIPTIONS   ***********************

        public static HybridDictionary DecodePortDescriptionsString(String portDescriptions)
        {
            // Parses a string such as "1^Uplink;;2^Server" into {1: "Uplink", 2: "Server"}.
            // Decoding stops at the first entry that does not split into exactly two parts, such
            // as "3^a^b" or "4^", and returns the pairs read before it. A null input, a
            // non-numeric port number or a repeated port number throws inside the try, and the
            // catch returns what was decoded so far (empty for null).
            HybridDictionary portDescList = new HybridDictionary();
            // One separator array is reused: it holds ";;" for the outer split, then is
            // overwritten with "^" for each entry once that split is done.
            string[] dataStrings = new string[] { @";;" };

            try
            {
                String[] descStringList = portDescriptions.Split(dataStrings, StringSplitOptions.RemoveEmptyEntries);

                for (int index = 0; index < descStringList.Length; index++)
                {
                    dataStrings[0] = @"^";
                    String[] resultList = descStringList[index].Split(dataStrings, StringSplitOptions.RemoveEmptyEntries);
                    if (resultList.Length == 2)
                    {
                        // int.Parse throws on text that is not a whole number, and
                        // HybridDictionary.Add throws on a key already present; the catch below
                        // handles both.
                        int key = int.Parse(resultList[0]);
                        String desc = resultList[1];
                        portDescList.Add(key, desc);
                    }
                    else
                    {
                        // we can't analyze the string, return what has been decoded so far.
                        return portDescList;
                    }
                }
            }
            catch
            {
                return portDescList;
            }
            return portDescList;
        }

        // ***************************************************************************************
        //    PROPERTIES

        public bool HasNetworkMonitorFeature
        {
            get
            {
                return m_HasNetworkMonitorFeature;
            }
            set
            {
                m_HasNetworkMonitorFeature = value;
            }
        }

        public bool HasControlSystemHealthFeature
        {
            get
            {
                return m_HasControlSystemHealthFeature;
            }
            set
            {
                m_HasControlSystemHealthFeature = value;
            }
        }

        public ComponentType DeviceType
        {
            get
            {
                return m_DeviceType;
            }
            set
            {
                m_DeviceType = value;
            }
        }

        public NetworkSwitchType NetSwitchType
        {
            get
            {
                return m_NetSwitchType;
            }
            set
            {
                m_NetSwitchType = value;
            }
        }

        public ushort NetSwitchNoOfPorts
        {
            get
            {
                return m_NetSwitchNoOfPorts;
            }
            set
            {
                m_NetSwitchNoOfPorts = value;
            }
        }

        public ushort NetSwitchStackSize
        {
            get
            {
                return m_NetSwitchStackSize;
            }
            set
            {
                m_NetSwitchStackSize = value;
            }
        }
        
        public ushort NetSwitchPortsPerSwitch
        {
            get
            {
                return m_NetSwitchPortsPerSwitch;
            }
            set
            {
                m_NetSwitchPortsPerSwitch = value;
            }
        }

        public string NetSwitchSNMPCommunityName
        {
            get
            {
                return m_NetSwitchSNMPCommunityName;
            }
            set
            {
                m_NetSwitchSNMPCommunityName = value;
            }
        }

        public string NetSwitchTelnetUserName
        {
            get
            {
                return m_NetSwitchTelnetUserName ;
            }
            set
            {
                m_NetSwitchTelnetUserName  = value;
            }
        }

        public string NetSwitchTelnetPassword
        {
            get
            {
                return m_NetSwitchTelnetPassword ;
            }
            set
            {
                m_NetSwitchTelnetPassword = value;
            }
        }

        public bool NetSwitchStackingEnabled
        {
            get
            {
                return m_NetSwitchStackingEnabled;
            }
            set
            {
                m_NetSwitchStackingEnabled = value;
            }
        }


        public string NetSwitchTrunkNodePorts
        {
            get
            {
                return m_NetSwitchTrunkNodePorts;
            }
            set
            {
                m_NetSwitchTrunkNodePorts = value;
            }
        }

        public string NetSwitchPeripheralDevicePorts
        {
            get
            {
                return m_NetSwitchPeripheralDevicePorts;
            }
            set
            {
                m_NetSwitchPeripheralDevicePorts = value;
            }
        }

        public string NetSwitchThirdPartyCriticalDevicePorts
        {
            get
            {
                return m_NetSwitchThirdPartyCriticalDevicePorts;
            }
            set
            {
                m_NetSwitchThirdPartyCriticalDevicePorts = value;
            }
        }

        public string NetSwitchPortDescriptions
        {
            get
            {
                return m_NetSwitchPortDescriptions;
            }
            set
            {
                m_NetSwitchPortDescriptions = value;
            }
        }

        public TimeType MajorRevision
        {
            get
            {
                return m_MajorRevision;
            }
            set
            {
                m_MajorRevision = value;
            }
        }

        public TimeType MinorRevision
        {
            get
            {
                return m_MinorRevision;
            }
            set
            {
                m_MinorRevision = value;
            }
        }

        public TimeType DdrRevision
        {
            get
            {
                return m_DdrRevision;
            }
            set
            {
                m_DdrRevision = value;
            }
        }

        public DeviceRedundancy Redundancy
        {
            get
            {
                return m_DevRedundancy;
            }
            set
            {
                m_DevRedundancy = value;
            }
        }

        public String ProductSubType
        {
            get
            {
                return m_ProductSubType;
            }
            set
            {
                m_ProductSubType = value;
            }
        }

        public String ProductVersion
        {
            get
            {
                return m_ProductVersion;
            }
            set
            {
                m_ProductVersion = value;
            }
        }

        public String Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

         public List< WorkstationCareAboutDevice>  CareAboutDevices
        {
            [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
            get
            {
                return m_CareAboutDevices;
            }
        }

        /// <summary>
        /// Appends without a duplicate check; when names repeat, FindCareAboutDevice returns the
        /// earliest added match.
        /// </summary>
        public void AddCareAboutDevice(WorkstationCareAboutDevice device) 
        {
            m_CareAboutDevices.Add(device);
        }

        /// <param name="name"></param>
        public WorkstationCareAboutDevice FindCareAboutDevice( string name )
  		{
            // Returns the first device whose Name equals name, ignoring case under the invariant
            // culture, or null when none matches. name must not be null because Equals is called
            // on it.
            foreach (WorkstationCareAboutDevice careAboutDevice in m_CareAboutDevices)
  			{
                if (name.Equals(careAboutDevice.Name, StringComparison.InvariantCultureIgnoreCase))
  				{
                    return careAboutDevice;
  				}
  			}
  
  			return null;
  		}	
  

  

		/// <summary>
		/// Returns the live list, not a copy, so changes made through it show up on export.
		/// </summary>
		public ArrayList Features
		{
            [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
			get
			{
				return m_WorkstationFeatures;
			}
		}

		/// <summary>
		/// Appends without checking for duplicates; adding the same name twice exports two Feature
		/// elements.
		/// </summary>
		public void AddFeature( string featureName )
		{
			m_WorkstationFeatures.Add( featureName );
		}

        public NetworkSwitchPorts NetworkSwitchPorts
        {
            get
            {
                return _NetworkSwitchPorts;
            }
            set
            {
                _NetworkSwitchPorts = value;
                // Null is accepted and only clears the field; a previously attached object keeps
                // its SwitchGuiDevInfo value.
                if (_NetworkSwitchPorts != null)
                {
                    _NetworkSwitchPorts.SwitchGuiDevInfo = this;
                }
            }
        }

        // ***************************************************************************************
        //    METHODS

		public void ClearWorkstationFeaturesAndCareAboutDevices()
		{
			// Empties both lists in place, keeping the same list objects that Features and
			// CareAboutDevices hand out. The switch ports object is left as it is.
			if ( m_WorkstationFeatures.Count > 0 )
			{
				this.m_WorkstationFeatures.RemoveRange( 0, m_WorkstationFeatures.Count );
			}
			if ( m_CareAboutDevices.Count > 0 )
			{
				this.m_CareAboutDevices.RemoveRange( 0, m_CareAboutDevices.Count );			
			}				
		}

		// ***************************************************************************************
        // *********************   IXmlSerializable Implementation   *****************************



        public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// DeviceType has to be read first. The switch attributes below are only read when it
			// is NetworkSwitch, so moving this later would drop them.
			if ( reader.HasAttribute("DeviceType") )
			{
                // A null conversion result leaves DeviceType as it was, which also decides whether
                // the switch attributes are read.
                object devEnum = reader.AttrToObj(typeof(ComponentType));
                if (devEnum != null)
                {
                    this.DeviceType = (ComponentType) devEnum;
                }
            }
            // The two feature flags are read whatever the device type.
            if (reader.HasAttribute("HasNetMon"))
            {
                m_HasNetworkMonitorFeature = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("HasCsh"))
            {
                m_HasControlSystemHealthFeature = reader.AttrToBoolean();
            }
            if (this.DeviceType == ComponentType.NetworkSwitch)
            {
                if (reader.HasAttribute("NetSwType"))
                {
                    // Only an XmlParseException is caught here. It maps an unparsable switch type
                    // to Unknown instead of failing the whole import.
                    try
                    {
                        object switchEnum = reader.AttrToObj(typeof(NetworkSwitchType));
                        if (switchEnum != null)
                        {
                            m_NetSwitchType = (NetworkSwitchType)switchEnum;
                        }
                    }
                    catch (XmlParseException)
                    {
                        m_NetSwitchType = NetworkSwitchType.Unknown;
                    }
                }
                if (reader.HasAttribute("NetSwNoOfPorts"))
                {
                    m_NetSwitchNoOfPorts = reader.AttrToUInt16();
                }
                if (reader.HasAttribute("NetSwSNMPCommunityName"))
                {
                    m_NetSwitchSNMPCommunityName = reader.AttrToString();
                }
                if (reader.HasAttribute("NetSwStackingEnabled"))
                {
                    m_NetSwitchStackingEnabled = reader.AttrToBoolean();
                }
                if (reader.HasAttribute("NetSwTrunkNodePorts"))
                {
                    m_NetSwitchTrunkNodePorts = reader.AttrToString();
                }
                if (reader.HasAttribute("NetSwitchPeripheralDevicePorts"))
                {
                    m_NetSwitchPeripheralDevicePorts = reader.AttrToString();
                }
                if (reader.HasAttribute("NetSwitchThirdPartyCriticalDevicePorts"))
                {
                    m_NetSwitchThirdPartyCriticalDevicePorts = reader.AttrToString();
                }
                if (reader.HasAttribute("NetSwitchPortDescriptions"))
                {
                    m_NetSwitchPortDescriptions = reader.AttrToString();
                }
                if (reader.HasAttribute("NetSwitchStackSize"))
                {
                    m_NetSwitchStackSize = reader.AttrToUInt16();
                }
                if (reader.HasAttribute("NetSwitchPortsPerSwitch"))
                {
                    m_NetSwitchPortsPerSwitch = reader.AttrToUInt16();
                }
                if (reader.HasAttribute("NetSwitchTelnetUserName"))
                {
                    m_NetSwitchTelnetUserName = reader.AttrToString();
                }
                if (reader.HasAttribute("NetSwitchTelnetPassword"))
                {
                    m_NetSwitchTelnetPassword = reader.AttrToString();
                }
            }
            // Revisions, redundancy and product strings are read whatever the device type.
            if (reader.HasAttribute("MajorRevision"))
            {
                this.MajorRevision = reader.AttrToTimeType();
            }
            if (reader.HasAttribute("MinorRevision"))
            {
                this.MinorRevision = reader.AttrToTimeType();
            }
            if (reader.HasAttribute("DdrRevision"))
            {
                this.DdrRevision = reader.AttrToTimeType();
            }
            if (reader.HasAttribute("Redundancy"))
            {
                // This attribute is converted to DeviceRedundancy; a null result keeps the current
                // value, which is None on a new instance.
                object devEnum = reader.AttrToObj(typeof(DeviceRedundancy));
                if (devEnum != null)
                {
                    this.m_DevRedundancy = (DeviceRedundancy)devEnum;
                }
            }
            if (reader.HasAttribute("ProdSubType"))
            {
                this.m_ProductSubType = reader.AttrToString();
            }
            if (reader.HasAttribute("ProdVer"))
            {
                this.m_ProductVersion = reader.AttrToString();
            }
            if (reader.HasAttribute("Description"))
            {
                this.m_Description = reader.AttrToString();
            }
		}

        public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// Each Feature element adds one name taken from its FeatureName attribute. Repeated
			// imports into the same instance therefore accumulate entries unless the lists are
			// cleared first.
			if ( reader.Name == "Feature" ) 
			{
                String featureName = reader.AttrToString("FeatureName");
                this.AddFeature(featureName);
                return true;
			}
            else if (reader.Name == "CareAboutDevice")
			{
                // The device is created with an empty name and UnKnown type, then filled by
                // reader.Import before it is added to the list.
                WorkstationCareAboutDevice tempCareAboutDevice = new WorkstationCareAboutDevice("",
                    WorkstationCareAboutDeviceType.UnKnown, "");
                reader.Import(tempCareAboutDevice);
                this.AddCareAboutDevice(tempCareAboutDevice);
                return true;
            }
            else if (reader.Name == "NetworkSwitchPorts")
            {
                // A new ports object replaces any existing one. The back-reference is set after
                // Import so it ends up pointing at this instance.
                _NetworkSwitchPorts = new NetworkSwitchPorts();
                reader.Import(_NetworkSwitchPorts);
                _NetworkSwitchPorts.SwitchGuiDevInfo = this;
                return true;
            }
			return true;
		}

		public void ExportXmlAttributes( IXmlTextWriterEx writer )
		{
                // Always written, so a re-import can tell whether to read the switch attributes.
                writer.WriteAttr("DeviceType", DeviceType);
                // Both feature flags are written only when true; a new instance reading XML
                // without them keeps false.
                if (m_HasNetworkMonitorFeature)
                {
                    writer.WriteAttr("HasNetMon", m_HasNetworkMonitorFeature);
                }
                if (m_HasControlSystemHealthFeature)
                {
                    writer.WriteAttr("HasCsh", m_HasControlSystemHealthFeature);
                }
                // For a switch, all twelve switch attributes are written whatever their values;
                // for any other device type, none of them are.
                if (this.DeviceType == ComponentType.NetworkSwitch)
                {
                    writer.WriteAttr("NetSwType", m_NetSwitchType);
                    writer.WriteAttr("NetSwNoOfPorts", m_NetSwitchNoOfPorts);
                    writer.WriteAttr("NetSwSNMPCommunityName", m_NetSwitchSNMPCommunityName);
                    writer.WriteAttr("NetSwStackingEnabled", m_NetSwitchStackingEnabled);
                    writer.WriteAttr("NetSwTrunkNodePorts", m_NetSwitchTrunkNodePorts);
                    writer.WriteAttr("NetSwitchPeripheralDevicePorts", m_NetSwitchPeripheralDevicePorts);
                    writer.WriteAttr("NetSwitchThirdPartyCriticalDevicePorts", m_NetSwitchThirdPartyCriticalDevicePorts);
                    writer.WriteAttr("NetSwitchPortDescriptions", m_NetSwitchPortDescriptions);                   
                    writer.WriteAttr("NetSwitchStackSize", m_NetSwitchStackSize);
                    writer.WriteAttr("NetSwitchPortsPerSwitch", m_NetSwitchPortsPerSwitch);
                    writer.WriteAttr("NetSwitchTelnetUserName", m_NetSwitchTelnetUserName);
                    writer.WriteAttr("NetSwitchTelnetPassword", m_NetSwitchTelnetPassword);
                }
                writer.WriteAttr("MajorRevision", MajorRevision );
                writer.WriteAttr("MinorRevision", MinorRevision );
                writer.WriteAttr("DdrRevision", DdrRevision );
                // None is the constructor default and is left out; import keeps the current value
                // when the attribute is absent.
                if (m_DevRedundancy != DeviceRedundancy.None)
                {
                    writer.WriteAttr("Redundancy", m_DevRedundancy);
                }
                // These three are always written; they start as empty strings, so a new instance
                // writes empty attributes.
                writer.WriteAttr("ProdSubType", m_ProductSubType);
                writer.WriteAttr("ProdVer", m_ProductVersion);
                writer.WriteAttr("Description", m_Description);

		}

        public void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// Each feature becomes its own Feature element with a FeatureName attribute, matching
			// what ImportXmlElement reads back.
			if (m_WorkstationFeatures.Count > 0)
			{
				foreach (String featureName in m_WorkstationFeatures)
				{
					writer.WriteStartElement("Feature");
					writer.WriteAttributeString("FeatureName", featureName);
					writer.WriteEndElement();
				}
			}
            if (m_CareAboutDevices.Count > 0)
            {
                // Each care-about device is wrapped in an explicitly opened and closed
                // CareAboutDevice element, and writer.Export writes its content.
                foreach (WorkstationCareAboutDevice careAboutDevice in m_CareAboutDevices)
                {
                    writer.WriteStartElement("CareAboutDevice");
                    writer.Export(careAboutDevice);
                    writer.WriteEndElement();
                }
            }
            // The ports object is written only when attached, under the NetworkSwitchPorts element
            // name that ImportXmlElement recognises.
            if (_NetworkSwitchPorts != null)
            {
                writer.Export(_NetworkSwitchPorts, "NetworkSwitchPorts");
            }
		}


	}
}
