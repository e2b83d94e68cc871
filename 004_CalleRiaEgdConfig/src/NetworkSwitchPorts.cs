/*
 * Keeps a switch's ports in a dictionary keyed by port number, so it holds at most one port per
 * number. AddPort, the XML import and the indexer all go through that key, and a repeated number
 * never replaces the port already stored. The collection is serialized as a sequence of
 * NetworkSwitchPort child elements, while SwitchGuiDevInfo is held in memory only and is neither
 * written nor read by the XML methods.
 */
using System.Collections.Generic;
using QuataTro.Automation;
using System.Collections;
using System.Diagnostics;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    [DebuggerDisplay("NetworkSwitchPorts NumberOfPortsDefined={Count}")]
    public class NetworkSwitchPorts : IXmlSerialize, IEnumerable<NetworkSwitchPort>
    {
        public const string XmlElementName = "NetworkSwitchPorts";

        private Dictionary<ushort, NetworkSwitchPort> _Ports;
        private BrabeLorGuiDeviceInfo _SwitchGuiDevInfo;

        public NetworkSwitchPorts()
        {
            _Ports = new Dictionary<ushort, NetworkSwitchPort>();
        }

        public int Count { get { return _Ports.Count; } }
        public BrabeLorGuiDeviceInfo SwitchGuiDevInfo { get { return _SwitchGuiDevInfo; } set { _SwitchGuiDevInfo = value; } }
        #region IEnumerable<NetworkSwitchPort> Members
        /// <summary>
        /// Enumerates in the dictionary's own order, not sorted by port number.
        /// </summary>
        public IEnumerator<NetworkSwitchPort> GetEnumerator()
        {
            return _Ports.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Ports.Values.GetEnumerator();
        }

        #endregion IEnumberable Members

        /// <summary>
        /// Returns null instead of throwing when no port has that number.
        /// </summary>
        public NetworkSwitchPort this[ushort portNum]
        {
            get
            {
                NetworkSwitchPort curPort;
                if (_Ports.TryGetValue(portNum, out curPort))
                {
                    return curPort;
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// If the number is already taken, the stored port is returned and all other arguments are
        /// ignored, so this call cannot change an existing port.
        /// </summary>
        public NetworkSwitchPort AddPort(ushort portNum, NetworkSwitchPortType portType, NetworkSwitchPortConnectionType portConnectionType, bool isTrunk, bool isCriticalThirdPartyDeviceConnectionNode, bool isPeripheralDeviceConnectionNode, string portDesc, string networkNode, string network1, bool isPrimaryNetwork, string network1IPAddress, string network2, string network2IpAddress, ComponentType networkNodeComponentType)
        {
            NetworkSwitchPort curPort;

            if (_Ports.TryGetValue(portNum, out curPort))
            {
                return curPort;
            }
            else
            {
                curPort = new NetworkSwitchPort(portNum, portType, portConnectionType, isTrunk, isCriticalThirdPartyDeviceConnectionNode, isPeripheralDeviceConnectionNode,
                                                portDesc, networkNode, network1, isPrimaryNetwork, network1IPAddress, network2, network2IpAddress, networkNodeComponentType);
                _Ports.Add(portNum, curPort);
                return curPort;
            }
        }

        /// <summary>
        /// When the number is taken, the given port is not stored but is still returned, so the
        /// result may not be the instance held in the collection.
        /// </summary>
        public NetworkSwitchPort AddPort(NetworkSwitchPort port)
        {
            if (!_Ports.ContainsKey(port.PortNumber))
            {
                _Ports.Add(port.PortNumber, port);
            }
            return port;
        }

        /// <summary>
        /// Numbers with no port are ignored.
        /// </summary>
        public void RemovePort(ushort portNum)
        {
            if (_Ports.ContainsKey(portNum))
            {
                _Ports.Remove(portNum);
            }
        }

        #region IXmlSerialize
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }
        /// <summary>
        /// Each NetworkSwitchPort child is built empty, filled from its attributes and kept only if
        /// its number is new. A later duplicate is dropped but still reported as handled.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == NetworkSwitchPort.XmlElementName)
            {
                NetworkSwitchPort port = new NetworkSwitchPort();
                reader.Import(port);
                if (!_Ports.ContainsKey(port.PortNumber))
                {
                    _Ports.Add(port.PortNumber, port);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each port is written as its own NetworkSwitchPort element from this method, while
        /// ExportXmlElements writes nothing.
        /// </summary>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            foreach (NetworkSwitchPort curPort in _Ports.Values)
            {
                writer.Export(curPort, NetworkSwitchPort.XmlElementName);
            }
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
        #endregion IXmlSerialize
    }
}
