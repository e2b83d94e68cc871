/*
 * Read-only record of one network's settings: name, scope, description, gateway address, subnet
 * mask, media and transport. All of them are fixed in the constructor and exposed only through
 * getters, and the class has no XML support.
 */
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// 
    /// </summary>
    public class NetWorkInfo
    {
        private string m_Name;

        /// <summary>
        /// 
        /// </summary>
        public NetWorkInfo(string name, NetworkScope networkScope, string description, string gatewayIPAddress, string subnetMask, NetworkMedia media, NetworkTransport transport)
        {
            // Values are stored exactly as passed, without checks. The gateway and mask stay
            // strings and are never parsed, so malformed or null entries pass through unchanged.
            m_Name = name;
            m_Scope = networkScope;
            m_Description = description;
            m_GatewayIpAddress = gatewayIPAddress;
            m_SubnetMask = subnetMask;
            m_Media = media;
            m_Transport = transport;
        }

        /// <summary>
        /// 
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        private NetworkScope m_Scope;

        /// <summary>
        /// 
        /// </summary>
        public NetworkScope Scope
        {
            get
            {
                return m_Scope;
            }
        }

        private string m_Description;

        /// <summary>
        /// 
        /// </summary>
        public string Description
        {
            get
            {
                return m_Description;
            }
        }


        private string m_GatewayIpAddress;

        /// <summary>
        /// 
        /// </summary>
        public string GatewayIpAddress
        {
            get
            {
                return m_GatewayIpAddress;
            }
        }
        private string m_SubnetMask;

        /// <summary>
        /// 
        /// </summary>
        public string SubnetMask
        {
            get
            {
                return m_SubnetMask;
            }
        }
        private NetworkMedia m_Media;
        /// <summary>
        /// 
        /// </summary>
        public NetworkMedia Media
        {
            get
            {
                return m_Media;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        public NetworkTransport Transport
        {
            get
            {
                return m_Transport;
            }
        }
        private NetworkTransport m_Transport;
    }
}
