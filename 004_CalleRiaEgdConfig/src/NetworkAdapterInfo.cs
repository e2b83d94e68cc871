/*
 * Records how one network adapter is attached: its adapter number, the primary switch name and
 * port, an optional backup switch and port with a hardware-redundancy flag, and a security device
 * id. Values come from one of three constructors or from XML attributes, and go back out as
 * attributes only, with no child elements. Import overwrites only the attributes that are present,
 * so other fields keep their constructor values.
 */
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// 
    /// </summary>
    public class NetworkAdapterInfo : IXmlSerialize
    {
        /// <summary>
        /// 
        /// </summary>
        public const string XmlElementName = "NetworkAdapterInfo";

        /// <summary>
        /// 
        /// </summary>
        public const string XmlConfigExtensionCode = "NetworkAdapterInfo";

        /// <summary>
        /// Switch names start empty, and ports, the adapter number and the redundancy flag start at
        /// zero or false. The short and default constructors leave the backup settings at these
        /// values.
        /// </summary>
        private string m_NetworkSwitch = "";
        private ushort m_NetworkSwitchPort;
        private string m_BackupNetworkSwitch = "";
        private bool m_HardwareRedundant;
        private ushort m_BackupNetworkSwitchPort;
        private int m_NetworkAdapterNumber = 0;

        /// <summary>
        /// 
        /// </summary>
        public NetworkAdapterInfo(string networkSwitchName, ushort networkSwitchPort, int networkAdapterNumber)
        {
            m_NetworkSwitch = networkSwitchName;
            m_NetworkSwitchPort = networkSwitchPort;
            m_NetworkAdapterNumber = networkAdapterNumber;
        }

        /// <summary>
        /// 
        /// </summary>
        public NetworkAdapterInfo(string networkSwitchName, ushort networkSwitchPort, int networkAdapterNumber, bool hardwareRedundant, string backupNetworkSwitchName, ushort backupNetworkSwitchPort)
        {
            // Full form with backup settings. The redundancy flag and the backup switch values are
            // stored independently, and no check ties them together.
            m_NetworkSwitch = networkSwitchName;
            m_NetworkSwitchPort = networkSwitchPort;
            m_NetworkAdapterNumber = networkAdapterNumber;
            m_HardwareRedundant = hardwareRedundant;
            m_BackupNetworkSwitch = backupNetworkSwitchName;
            m_BackupNetworkSwitchPort = backupNetworkSwitchPort;

        }

        /// <summary>
        /// 
        /// </summary>
        public NetworkAdapterInfo()
        {
        }

        /// <summary>
        /// An empty id counts as none, and export then leaves the attribute out.
        /// </summary>
        private string m_SecurityDeviceId = "";

        /// <summary>
        /// 
        /// </summary>
        public string SecurityDeviceId
        {
            get { return m_SecurityDeviceId; }
            set { m_SecurityDeviceId = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string NetworkSwitch
        {
            get
            {
                return m_NetworkSwitch;
            }
            set
            {
                m_NetworkSwitch = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ushort NetworkSwitchPort
        {
            get
            {
                return m_NetworkSwitchPort;
            }
            set
            {
                m_NetworkSwitchPort = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string BackupNetworkSwitch
        {
            get
            {
                return m_BackupNetworkSwitch;
            }
            set
            {
                m_BackupNetworkSwitch = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ushort BackupNetworkSwitchPort
        {
            get
            {
                return m_BackupNetworkSwitchPort;
            }
            set
            {
                m_BackupNetworkSwitchPort = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool HardwareRedundant
        {
            get
            {
                return m_HardwareRedundant;
            }
            set
            {
                m_HardwareRedundant = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public int NetworkAdapterNumber
        {
            get
            {
                return m_NetworkAdapterNumber;
            }
            set
            {
                m_NetworkAdapterNumber = value;
            }
        }


        #region IXmlSerialize Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("NetworkSwitch"))
            {
                m_NetworkSwitch = reader.AttrToString();
            }
            if (reader.HasAttribute("NetworkSwitchPort"))
            {
                m_NetworkSwitchPort = reader.AttrToUInt16();
            }
            if (reader.HasAttribute("BackupNetworkSwitch"))
            {
                m_BackupNetworkSwitch = reader.AttrToString();
            }
            if (reader.HasAttribute("BackupNetworkSwitchPort"))
            {
                m_BackupNetworkSwitchPort = reader.AttrToUInt16();
            }
            if (reader.HasAttribute("HardwareRedundant"))
            {
                m_HardwareRedundant = reader.AttrToBoolean();
            }
            // The adapter number is read from the NetAdapterNum attribute rather than one named
            // after the property, and export writes the same short name.
            if (reader.HasAttribute("NetAdapterNum"))
            {
                m_NetworkAdapterNumber = reader.AttrToInt32();
            }
            if (reader.HasAttribute("SecurityDeviceId"))
            {
                SecurityDeviceId = reader.AttrToString("SecurityDeviceId");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Returns false for every element, because the adapter has no child content.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // All six switch and adapter attributes are always written, even when empty or zero,
            // so a round trip restores each of these fields.
            writer.WriteAttr("NetworkSwitch", m_NetworkSwitch);
            writer.WriteAttr("NetworkSwitchPort", m_NetworkSwitchPort);
            writer.WriteAttr("BackupNetworkSwitch", m_BackupNetworkSwitch);
            writer.WriteAttr("BackupNetworkSwitchPort", m_BackupNetworkSwitchPort);
            writer.WriteAttr("HardwareRedundant", m_HardwareRedundant);
            writer.WriteAttr("NetAdapterNum", m_NetworkAdapterNumber);
            // The security device id is the only optional attribute: an empty or null id is left
            // out, and on import its absence keeps the empty default.
            if (!string.IsNullOrEmpty(SecurityDeviceId))
            {
                writer.WriteAttr("SecurityDeviceId", SecurityDeviceId);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion
    }
}
