/*
 * Describes one port of a network switch: its number, type, connection type, role flags,
 * description, attached node and up to two networks with their IP addresses. The whole port is
 * stored as attributes of a single XML element. ImportXmlAttributes reads each attribute only when
 * present, so a missing one leaves its field at its current value (zero, false or null on a fresh
 * instance), while ExportXmlAttributes writes all fourteen. Enum-typed fields travel as ushort
 * numbers, not names, and the port number is the key NetworkSwitchPorts uses to index and
 * deduplicate ports.
 */
using System;
using QuataTro.Automation;
using System.Diagnostics;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    [DebuggerDisplay("NetworkSwitchPort Desc={_PortDescription} PortNum={_PortNumber} PortType={_PortType} PortConnectionType={_PortConnectionType}")]
    public class NetworkSwitchPort : IXmlSerialize
    {
        public const string XmlElementName = "NetworkSwitchPort";
    
        /// <summary>
        /// Key used by NetworkSwitchPorts; it is zero on a port built with the parameterless
        /// constructor until the PortNumber attribute is read.
        /// </summary>
        ushort _PortNumber;
        NetworkSwitchPortType _PortType;
        NetworkSwitchPortConnectionType _PortConnectionType;
        bool _IsTrunkNode;
        bool _IsCriticalThirdPartyDeviceConnectionNode;
        bool _IsPeripheralDeviceConnectionNode;
        string _PortDescription;
        string _NetworkNode;
        string _Network1;
        bool _IsPrimaryNetwork;
        string _Network1IPAddress;
        string _Network2;
        string _Network2IPAddress;
        ComponentType _NetworkNodeComponentType;

        /// <summary>
        /// Leaves every field at its default; NetworkSwitchPorts.ImportXmlElement creates ports
        /// this way before filling them from attributes.
        /// </summary>
        public NetworkSwitchPort()
        {
        }

        /// <summary>
        /// Copies every argument into its field with no checks, so null strings are kept as null.
        /// </summary>
        public NetworkSwitchPort(ushort portNum, NetworkSwitchPortType portType, NetworkSwitchPortConnectionType portConnectionType, bool isTrunk, bool isCriticalThirdPartyDeviceConnectionNode, bool isPeripheralDeviceConnectionNode,
                                 string portDesc, string networkNode, string network1, bool isPrimaryNetwork, string network1IPAddress, string network2, string network2IPAddress, ComponentType networkNodeComponentType)
        {
            _PortNumber = portNum;
            _PortType = portType;
            _PortConnectionType = portConnectionType;
            _IsTrunkNode = isTrunk;
            _IsCriticalThirdPartyDeviceConnectionNode = isCriticalThirdPartyDeviceConnectionNode;
            _IsPeripheralDeviceConnectionNode = isPeripheralDeviceConnectionNode;
            _PortDescription = portDesc;
            _NetworkNode = networkNode;
            _Network1 = network1;
            _IsPrimaryNetwork = isPrimaryNetwork;
            _Network1IPAddress = network1IPAddress;
            _Network2 = network2;
            _Network2IPAddress = network2IPAddress;
            _NetworkNodeComponentType = networkNodeComponentType;
        }

        /// <summary>
        /// Plain get/set wrappers with no validation. Setting PortNumber on a port already held by
        /// NetworkSwitchPorts does not move its dictionary key.
        /// </summary>
        public ushort PortNumber { get { return _PortNumber; } set { _PortNumber = value; } }
        public NetworkSwitchPortType PortType { get { return _PortType; } set { _PortType = value; } }
        public NetworkSwitchPortConnectionType PortConnectionType { get { return _PortConnectionType; } set { _PortConnectionType = value; } }
        public bool IsTrunkNode { get { return _IsTrunkNode; } set { _IsTrunkNode = value; } }
        public bool IsCriticalThirdPartyDeviceConnectionNode { get { return _IsCriticalThirdPartyDeviceConnectionNode; } set { _IsCriticalThirdPartyDeviceConnectionNode = value; } }
        public bool IsPeripheralDeviceConnectionNode { get { return _IsPeripheralDeviceConnectionNode; } set { _IsPeripheralDeviceConnectionNode = value; } }
        public string PortDescription { get { return _PortDescription; } set { _PortDescription = value; } }
        public string NetworkNode { get { return _NetworkNode; } set { _NetworkNode = value; } }
        public string Network1 { get { return _Network1; } set { _Network1 = value; } }
        public bool IsPrimaryNetwork { get { return _IsPrimaryNetwork; } set { _IsPrimaryNetwork = value; } }
        public string Network1IPAddress { get { return _Network1IPAddress; } set { _Network1IPAddress = value; } }
        public string Network2 { get { return _Network2; } set { _Network2 = value; } }
        public string Network2IPAddress { get { return _Network2IPAddress; } set { _Network2IPAddress = value; } }
        public ComponentType NetworkNodeComponentType { get { return _NetworkNodeComponentType; } set { _NetworkNodeComponentType = value; } }

        #region IXmlSerialize Members
        /// <summary>
        /// Each attribute is optional and independent, and each value is read only after a
        /// successful HasAttribute check for that name.
        /// </summary>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("PortNumber"))
            {
                // Read as a 16-bit unsigned number, matching the ushort key type
                // NetworkSwitchPorts uses.
                _PortNumber = reader.AttrToUInt16();
            }
            if (reader.HasAttribute("PortDescription"))
            {
                _PortDescription = reader.AttrToString();
            }
            if (reader.HasAttribute("NetworkNode"))
            {
                _NetworkNode = reader.AttrToString();
            }
            // PortType arrives as the ushort number that ExportXmlAttributes writes, not as an
            // enum name.
            if (reader.HasAttribute("PortType"))
            {
                ushort portType = reader.AttrToUInt16();
                try
                {
                    _PortType = (NetworkSwitchPortType)portType;
                }
                catch
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error when reading Port Type.  The value is not one of the defined NetworkSwitchPortType enumerated values.  The value was: " + portType.ToString() +
                         " Port Desc: " + _PortDescription + " Node: " + _NetworkNode);
                }
            }
            if (reader.HasAttribute("PortConnectionType"))
            {
                ushort portConType = reader.AttrToUInt16();
                try
                {
                    _PortConnectionType = (NetworkSwitchPortConnectionType)portConType;
                }
                catch
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error when reading Port Connection Type.  The value is not one of the defined NetworkSwitchPortConnectionType enumerated values.  The value was: " + portConType.ToString()
                                + " Port Desc: " + _PortDescription + " Node: " + _NetworkNode);
                }
            }
            if (reader.HasAttribute("IsTrunkNode"))
            {
                _IsTrunkNode = reader.AttrToBoolean();
            }
            // These attribute names are shorter than the property names; import and export must
            // use identical names, or the values are lost on a round trip.
            if (reader.HasAttribute("IsCritThirdPartyDevCon"))
            {
                _IsCriticalThirdPartyDeviceConnectionNode = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("IsPeripheralDevConNode"))
            {
                _IsPeripheralDeviceConnectionNode = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("Network1"))
            {
                _Network1 = reader.AttrToString();
            }
            // IsPrimaryNetwork1 takes precedence when both attributes exist, and IsPrimaryNetwork
            // is read only when it is absent. Export writes only IsPrimaryNetwork, so a file that
            // carried IsPrimaryNetwork1 is written back under the other name.
            if (reader.HasAttribute("IsPrimaryNetwork1"))
            {
                _IsPrimaryNetwork = reader.AttrToBoolean();
            }
            else if (reader.HasAttribute("IsPrimaryNetwork"))
            {
                _IsPrimaryNetwork = reader.AttrToBoolean();
            }
            // IP addresses are kept as plain strings with no format check.
            if (reader.HasAttribute("Network1IPAddress"))
            {
                _Network1IPAddress = reader.AttrToString();
            }
            if (reader.HasAttribute("Network2"))
            {
                _Network2 = reader.AttrToString();
            }
            if (reader.HasAttribute("Network2IPAddress"))
            {
                _Network2IPAddress = reader.AttrToString();
            }
            // Same numeric convention as PortType: the component type is read as a ushort.
            if (reader.HasAttribute("NetworkNodeComponentType"))
            {
                ushort compType = reader.AttrToUInt16();
                try
                {
                    _NetworkNodeComponentType = (ComponentType)compType;
                }
                catch
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error when reading Network Node Component Type.  The value is not one of the defined ComponentType enumerated values.  The value was: " + compType.ToString() +
                         " Port Desc: " + _PortDescription + " Node: " + _NetworkNode);
                }
            }
        }
        /// <summary>
        /// A port has no child elements, so every child is reported as not handled.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return false;
        }
        /// <summary>
        /// Writes all fourteen attributes unconditionally, under the same names ImportXmlAttributes
        /// looks for, except that the primary flag always goes out as IsPrimaryNetwork.
        /// </summary>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("PortNumber", _PortNumber);
            writer.WriteAttr("PortDescription", _PortDescription);
            writer.WriteAttr("NetworkNode", _NetworkNode);
            // Enums are cast to ushort, so numbers rather than member names are stored;
            // renumbering those enums changes how existing XML is read back.
            writer.WriteAttr("PortType", (ushort)_PortType);
            writer.WriteAttr("PortConnectionType", (ushort)_PortConnectionType);
            writer.WriteAttr("IsTrunkNode", _IsTrunkNode);
            writer.WriteAttr("IsCritThirdPartyDevCon", _IsCriticalThirdPartyDeviceConnectionNode);
            writer.WriteAttr("IsPeripheralDevConNode", _IsPeripheralDeviceConnectionNode);
            writer.WriteAttr("Network1", _Network1);
            writer.WriteAttr("IsPrimaryNetwork", _IsPrimaryNetwork);
            writer.WriteAttr("Network1IPAddress", _Network1IPAddress);
            writer.WriteAttr("Network2", _Network2);
            writer.WriteAttr("Network2IPAddress", _Network2IPAddress);
            writer.WriteAttr("NetworkNodeComponentType", (ushort)_NetworkNodeComponentType);
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion IXmlSerialize Members
    }
}
