using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Net;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{

    /// <summary>
    /// Per-device state for the configuration tool: identity, class, addresses and their
    /// resolution, liveness, and device and per-exchange warnings.
    /// </summary>
    public class EgdDeviceInfo : IEgdDeviceInfo, IEgdDeviceIPInfo, IEgdUdpIpNode
    {
        private string                  m_Name;
        private uint                    m_ProducerId;
        private string                  m_ProducerIdAsIpAddress;
        private string                  m_DeviceType;
        private uint                    m_EgdClass;
        private string                  m_Collection;
        private string                  m_AppName;
        private EgdIPAddressCollection  m_IPAddresses;
        private IPEndPoint[]            m_ResolvedIPEndPoints;
        private int                     m_BestIPEndPointIndex;
        private IEgdTimeSpec            m_ProfileConfigTime;       // EGD Profile, Constructed by CommsEGD.lbeCommsEGDConfig.SetStatus, updated by CommsEgdConfigProxy.ClientResendAllDeviceProfiles
        private IEgdTimeSpec            m_GuiDeviceConfigTime;     // GUI Device, Constructed by CommsEGD.lbeCommsEGDConfig.SetStatus, updated by CommsEgdConfigProxy.ClientUpdateGuiDeviceConfigTime
        private bool                    m_IsAlive;
        private StringCollection        m_DeviceWarnings;
        private IDictionary             m_ExchangeWarnings;            // keyed by EGD Profile.Device.ExchangeID
        private bool                    m_InitialStatusUpdateNotAvailable;
        private bool                    m_ServerDeviceDisconnect;
        private bool                    m_HasGuiDevice;
        private bool                    m_HasEgdProfile;
        private bool                    m_IsLegacyClassicDevice;

        public EgdDeviceInfo()
        {
            m_Name                             = null;
            m_ProducerId                       = 0;
            m_DeviceType                       = null;
            m_EgdClass                         = 0;
            m_ProfileConfigTime                = null;
            m_Collection                       = null;
            m_AppName                          = null;
            m_GuiDeviceConfigTime              = null;
            m_IPAddresses                      = new EgdIPAddressCollection();
            m_ResolvedIPEndPoints              = null;
            m_BestIPEndPointIndex              = -1;
            m_IsAlive                          = false;
            m_DeviceWarnings                   = new StringCollection();
            m_ExchangeWarnings                 = new HybridDictionary(true);  // aka Hashtable, case insensitive
            m_InitialStatusUpdateNotAvailable  = true;                        // Default is true
            m_ServerDeviceDisconnect           = false;
            m_IsLegacyClassicDevice            = false;                       // Default is false
        }

        public IEgdTimeSpec ProfileConfigTime
        {
            get { return m_ProfileConfigTime; }
            set { m_ProfileConfigTime = value; }
        }

        public IEgdTimeSpec GuiDeviceConfigTime
        {
            get { return m_GuiDeviceConfigTime; }
            set { m_GuiDeviceConfigTime = value; }
        }

        /// <summary>
        /// Format a tool tip to display device warnings and exchange warnings.
        /// If HasWarning == true, this function is guaranteed to return a non-empty string.
        /// If the HasWarning property is true then we are guaranteed that the .DeviceWarnings or .ExchangeWarnings exist.
        /// Call the HasWarning property before calling this function.
        /// The format of the message is:
        /// 
        ///     ""device warning"
        ///         "      ResolvedIP:=xxx.xxx.xxx.xxx""                                   -- only for device warning
        ///     [""exchange warning""]
        ///
        /// Example of "2 device warnings and no exchange warning message:
        /// 
        ///     Device Warnings
        ///          Corrupted EGD packets are being received, but there is no egd identifier signature. (a later EGD occurrence may contain correct data).
        ///          Highest frequency exchange missed test timeout interval - 212 ms when 200 ms is required.
        ///              ResolvedIP:=xxx.xxx.xxx.xxx
        /// 
        /// Example of 2 exchange warnings and no device warning:
        /// 
        ///     Exchange Warnings
        ///          Exchange 123.1 - Profiled as MultipleBlock publisher but received smaller unicast packet.
        ///          Exchange 123.2 - Profiled as MultipleBlock publisher but received larger software multicast packet. Software multicast packets may be lost.
        /// 
        /// </summary>
        /// <returns></returns>
        public string FormattedDeviceToolTip()
        {
            // Sections are appended in a fixed order: offline or warnings or initial status, then
            // invalid configuration. The result is empty only for a live device with no warnings,
            // initial status available or class 1 or less, and both files present.
            StringBuilder msgBuilder = new StringBuilder();

            // Offline takes priority, so warnings are never listed while the device is not alive.
            if (!IsAlive)
            {
                msgBuilder.Append(string.Format(EgdCoeConfigResources.EmtToolTip_DeviceName, Name));
                msgBuilder.Append("\n");

                msgBuilder.Append("  " + EgdCoeConfigResources.EmtToolTip_Offline);
                msgBuilder.Append("\n      ");
                msgBuilder.Append(ResolvedIPStatus());
            }
            else
            {
                if (HasWarning)
                {
                    msgBuilder.Append(string.Format(EgdCoeConfigResources.EmtToolTip_DeviceName, Name));

                    // Prefix each device warning with "\n".
                    for (int i = 0; i < DeviceWarnings.Count; ++i)
                    {
                        msgBuilder.Append("\n" + DeviceWarnings[i]);
                    }

                    if (DeviceWarnings.Count > 0)
                    {
                        // The resolved address line follows device warnings only; exchange
                        // warnings alone do not add it.
                        msgBuilder.Append("\n      " + ResolvedIPStatus());
                    }

                    StringCollection exchangeWarnings = ExchangeWarnings();

                    // Prefix each exchange warning with "\n".
                    for (int i = 0; i < exchangeWarnings.Count; ++i)
                    {
                        msgBuilder.Append("\n" + exchangeWarnings[i]);
                    }
                }
                else
                {
                    // A class 1 or lower device never shows this message, even while its initial
                    // status is still not available.
                    if (InitialStatusUpdateNotAvailable && (DeviceClass > 1))
                    {
                        msgBuilder.Append(string.Format(EgdCoeConfigResources.EmtToolTip_DeviceName, Name));
                        msgBuilder.Append("\n");
                        msgBuilder.Append(EgdCoeConfigResources.EmtToolTip_InitialStatusUpdateNotAvailable);
                    }
                }
            }

            // This check runs for every branch above, so an offline or warned device can also show
            // the invalid configuration lines.
            if (!HasEgdProfile || !HasGuiDevice)
            {
                // Tool tip message begins with one of the following prefixes (in priority order)
                //    Device Name
                //    "\n" + "Offline" 
                //     nothing

                if (msgBuilder.Length == 0)
                {
                    msgBuilder.Append(string.Format(EgdCoeConfigResources.EmtToolTip_DeviceName, Name));
                }

                msgBuilder.Append("\n  ");
                msgBuilder.Append(EgdCoeConfigResources.EmtToolTip_InvalidConfiguration);

                if (!HasGuiDevice)
                {
                    msgBuilder.Append("\n      ");
                    msgBuilder.Append(string.Format(EgdCoeConfigResources.EmtToolTip_FileDoesNotExist, "GuiDevice.xml"));
                }

                if (!HasEgdProfile)
                {
                    msgBuilder.Append("\n      ");
                    msgBuilder.Append(string.Format(EgdCoeConfigResources.EmtToolTip_FileDoesNotExist, "EGDProfile.xml"));
                }
            }

            return msgBuilder.ToString();
        }

        /// <summary>
        /// Reading ResolvedIPEndPoints here is only done after IPEndPointsResolved, so building a
        /// tool tip never starts a resolve.
        /// </summary>
        private string ResolvedIPStatus()
        {
            IEgdDeviceIPInfo egdInfo = this;
            if (egdInfo.IPEndPointsResolved)
            {
                // By this point, the IPEndPoints should have been resolved.
                int resolvedCount = egdInfo.ResolvedIPEndPoints.Length;
                if (resolvedCount > 0)
                {
                    IPEndPoint bestEndPoint = egdInfo.BestIPEndPoint;

                    if (bestEndPoint != null)
                    {
                        return string.Format(EgdCoeConfigResources.EmtToolTip_ResolvedIPAddress, bestEndPoint.Address.ToString());
                    }

                    // Endpoints exist but no best endpoint was found.
                    return EgdCoeConfigResources.EmtToolTip_NoResolvedIPAddress;
                }
                else
                {
                    // We have tried to resolve the device's IP addresses, but there were none.
                    // This can happen in cases when no GuiDevice.xml file has been created yet
                    // (for example when the user hasn't bothered to run the Time Synchronization Server 
                    // or used Configure Host Computer to create it).  If we don't have any IP 
                    // Addresses on record for this device, we can't possibly resolve them.

                    return EgdCoeConfigResources.EmtToolTip_NoResolvedIPAddress;
                }
            }

            // We have not yet tried to resolve the device's IP address.
            return EgdCoeConfigResources.ToolTip_NoResolvedIPAddressYet;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public uint ProducerId
        {
            get
            {
                return m_ProducerId;
            }
            set
            {
                m_ProducerId = value;
                // The string form is cached here, so ProducerIdAsIpAddress stays null until
                // ProducerId is first set.
                m_ProducerIdAsIpAddress = IPAddressEx.IpAddressToNetworkOrderString(m_ProducerId);
            }
        }

        public string ProducerIdAsIpAddress
        {
            get
            {
                return m_ProducerIdAsIpAddress;
            }
        }

        public string DeviceType
        {
            get { return m_DeviceType; }
            set 
            { 
                // A null type keeps the previous legacy flag rather than clearing it.
                m_DeviceType = value;
                if (m_DeviceType != null)
                {
                    // Uppercase and trim so that, for example, " markvi " matches.
                    string upperDevice = m_DeviceType.ToUpper().Trim();
                    if (string.CompareOrdinal(upperDevice, "MARKVI") == 0)
                    {
                        m_IsLegacyClassicDevice = true;
                    }
                    else if (string.CompareOrdinal(upperDevice, "UC2000") == 0)
                    {
                        m_IsLegacyClassicDevice = true;
                    }
                    else if (string.CompareOrdinal(upperDevice, "ICN SERVICE") == 0)
                    {
                        m_IsLegacyClassicDevice = true;
                    }
                    else
                    {
                        m_IsLegacyClassicDevice = false;
                    }
                }
            }
        }

        public bool IsLegacyClassicDevice
        {
            get { return m_IsLegacyClassicDevice; }
        }

        public uint DeviceClass
        {
            get { return m_EgdClass; }
            set 
            { 
                m_EgdClass = value;
            }
        }

        public string Collection
        {
            get { return m_Collection; }
            set { m_Collection = value; }
        }

        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }

        public IEgdIPAddressCollection IPAddresses
        {
            get { return m_IPAddresses; }
        }

        public IPEndPoint[] ResolvedIPEndPoints
        {
            get
            {
                // Resolves lazily on first read and caches the array, including an empty one;
                // ClearResolvedIPEndPoints forces a new resolve.
                if (m_ResolvedIPEndPoints == null)
                {
                    // This will set m_ResolvedIPEndPoints.
                    m_ResolvedIPEndPoints = IPAddresses.Resolve(true, true, false);
                }

                return m_ResolvedIPEndPoints;
            }
        }

        public bool IPEndPointsResolved
        {
            get { return (m_ResolvedIPEndPoints != null); }
        }

        public void ClearResolvedIPEndPoints()
        {
            // Both are reset together so an old index never points into a newly resolved array.
            m_BestIPEndPointIndex = -1;
            m_ResolvedIPEndPoints = null;
        }

        /// <summary>
        /// When communicating with a device that has dual-homed NICs on two different subnets, we have 
        /// multiple choices as to which new TCP/IP connection to select *after* the current TCP/IP connection is lost.
        /// TCP/IP connections are usually broken when the device or network is disconnected or rebooted.
        /// We usually stay with the very same TCP/IP connection as long as it isn't lost.
        /// We keep an index into ResolvedIPEndPoints to figure out which TCP/IP address and port was the most recently 
        /// successfully connected. But this index is set to -1 when we connect to different devices or GuiDevice.xml is refreshed.
        /// </summary>
        public int BestIPEndPointIndex
        {
            get
            {
                // By this point, the IPAddresses have been resolved.
                if (m_BestIPEndPointIndex < 0)
                {
                    // The caller is using this function to determine which IP address and port to try,
                    // so return index to the first one.
                    return 0;
                }

                return m_BestIPEndPointIndex;
            }
            set
            {
                m_BestIPEndPointIndex = value;
            }
        }

        public IPEndPoint BestIPEndPoint
        {
            get
            {
                int i = BestIPEndPointIndex;

                // This read resolves the addresses if they have not been resolved yet.
                IPEndPoint[] endPoints = ResolvedIPEndPoints;

                // because the index is supposed to be stored with GuiDevice.xml information, don't
                // replace it if set unless it's larger than an array index.

                if (i < 0)              // Special case also for default
                {
                    i = 0;
                }
                else if (i >= endPoints.Length)
                {
                    i = 0;
                }

                if (endPoints.Length == 0)
                {
                    // This can happen in cases when no GuiDevice.xml file has been created yet
                    // (for example when the user hasn't bothered to run the Time Synchronization Server 
                    // or used Configure Host Computer to create it).  If we don't have any IP 
                    // Addresses on record for this device, we can't possibly resolve them, we don't
                    // even have a hostname to resolve.
                    return null;
                }

                return endPoints[i];
            }
        }

        public string NetworkResolvedIPAddress
        {
            get
            {
                IPEndPoint endPoint = BestIPEndPoint;
                if (endPoint != null)
                {
                    return endPoint.Address.ToString();
                }
                // No endpoint gives an empty string rather than null.
                return "";
            }
        }

        /// <summary>
        /// Get the device's network IP addresses (as strings) separated by semi-colons.
        /// </summary>
        public string NetworkIPAddresses
        {
            get
            {
                // Starts as null, so with no addresses the result is null rather than an empty
                // string.
                string addresses = null;

                for (int i = 0; i < m_IPAddresses.Count; ++i)
                {
                    if (i > 0)
                    {
                        addresses += ";  ";
                    }
                    
                    addresses += m_IPAddresses[i].Address;
                }

                return addresses;
            }
        }

        /// <summary>
        /// Get the device's network host names separated by semi-colon.
        /// </summary>
        public string NetworkHostNames
        {
            get
            {
                // Starts as null, so with no addresses the result is null rather than an empty
                // string.
                string names = null;

                for (int i = 0; i < m_IPAddresses.Count; ++i)
                {
                    if (i > 0)
                    {
                        names += ";  ";
                    }
                    
                    names += m_IPAddresses[i].HostName;
                }

                return names;
            }
        }

        /// <summary>
        /// Get a list of the network names for all NICs connected to the device.
        /// </summary>
        public StringCollection NetworkNames
        {
            get
            {
                // Case-insensitive keys drop names that differ only by case; the first spelling
                // seen is kept. The order of the result follows the hash table, not the address
                // list.
                Hashtable networkNameTable = CollectionsUtil.CreateCaseInsensitiveHashtable();
                StringCollection networkNameList = new StringCollection();

                foreach (IEgdIPAddress ipAddress in IPAddresses)
                {
                    if (!(networkNameTable.ContainsKey(ipAddress.NetworkName)))
                    {
                        networkNameTable.Add(ipAddress.NetworkName, ipAddress.NetworkName);
                    }
                }

                string[] networkNames = new string[networkNameTable.Count];
                networkNameTable.Keys.CopyTo(networkNames, 0);
                networkNameList.AddRange(networkNames);

                return networkNameList;
            }
        }

        public bool IsAlive
        {
            get { return m_IsAlive; }
            set { m_IsAlive = value; }
        }

        /// <summary>
        // Do not update the device color for this ovation class device 
        // because there is no initial DeviceStatusUpdateDatagram available for this ovation class device.
        // In this case the ovation initial status is not available, and we are not going
        // to indicate that with a red device color.
        // See defect 60176
        // Only matters for Ovation Style status configration (ndd egd driver version), class >1 devices
        ///    Condition                                                  m_lblDeviceStatus.ForeColor (no warning)  m_lblDeviceStatus.ForeColor (warning or offline)
        ///    Standalone                                                 gray
        ///    Legacy Classic                                             gray (class 1 only)
        ///    Ovation Background_Poll empty or FALSE                     gray
        ///    Ovation Background_Poll TRUE (-m_pSrvr), and heartbeat     blue
        ///    Ovation Background_Poll TRUE (-m_pSrvr), without heartbeat red
        /// </summary>
        public bool InitialStatusUpdateNotAvailable
        {
            get { return m_InitialStatusUpdateNotAvailable; }
            set { m_InitialStatusUpdateNotAvailable = value; }
        }

        public bool ServerDeviceDisconnect
        {
            get { return m_ServerDeviceDisconnect; }
            set { m_ServerDeviceDisconnect = value; }
        }

        public bool HasGuiDevice
        {
            get { return m_HasGuiDevice; }
            set { m_HasGuiDevice = value; }
        }

        public bool HasEgdProfile
        {
            get { return m_HasEgdProfile; }
            set { m_HasEgdProfile = value; }
        }

        public bool HasWarning
        {
            // True if any device warning exists or any exchange key is present, even one holding
            // an empty collection.
            get { return (m_DeviceWarnings.Count > 0) || this.GetHasAnyExchangeWarnings(); }
        }

        public StringCollection DeviceWarnings
        {
            get { return m_DeviceWarnings; }
            set { m_DeviceWarnings = value; }
        }

        public void Update(IEgdDeviceInfo other)
        {
            m_Name = other.Name;
            ProducerId = other.ProducerId;
            DeviceType = other.DeviceType;
            m_EgdClass = other.DeviceClass;
            // Both time specs must already be set; the constructor leaves them null, so calling
            // Update before they are assigned fails here.
            m_ProfileConfigTime.SetTime(other.ProfileConfigTime);
            m_Collection = other.Collection;
            m_AppName = other.AppName;
            m_GuiDeviceConfigTime.SetTime(other.GuiDeviceConfigTime);

            // If the new IPs are different than the previous list of IPs,
            // then assume we are working on a new device.

            if ( ! m_IPAddresses.Equals( other.IPAddresses) )
            {
                m_IPAddresses = new EgdIPAddressCollection();
                m_IPAddresses.Copy(other.IPAddresses);
                ClearResolvedIPEndPoints();
            }
        }

        /// <summary>
        /// Tells whether the exchange has any warnings. If this function returns true, then the EgdDeviceInfo.GetExchangeWarnings function will return a non-empty string collection.
        /// </summary>
        public bool GetHasExchangeWarnings(uint producerId, uint exchangeId)
        {
            this.GetExchangeWarnings(producerId, exchangeId);
            return (this.GetExchangeWarnings(producerId, exchangeId).Count > 0);
        }

        public bool GetHasAnyExchangeWarnings()
        {
            return (m_ExchangeWarnings.Values.Count > 0);
        }

        public StringCollection GetExchangeWarnings(uint producerId, uint exchangeId)
        {
            // Key format is "producer.exchange", for example producer 123 and exchange 1 give
            // "123.1".
            string key = producerId.ToString() + '.' + exchangeId.ToString();
            StringCollection exchangeWarnings = m_ExchangeWarnings[key] as StringCollection;
            if (exchangeWarnings == null)
            {
                // A missing key returns a new empty collection that is not stored, so adding to it
                // does not record a warning.
                exchangeWarnings = new StringCollection();
            }
            return exchangeWarnings;
        }

        public StringCollection ExchangeWarnings()
        {
            StringCollection exchangeWarnings = new StringCollection();
            // Warnings from all exchanges are flattened into one list, in dictionary order.
            foreach (StringCollection warningsCollection in m_ExchangeWarnings.Values)
            {
                for (int i = 0; i < warningsCollection.Count; i++)
                {
                    exchangeWarnings.Add(warningsCollection[i]);
                }
            }
            return exchangeWarnings;
        }

        public void AddExchangeWarnings(uint producerId, uint exchangeId, StringCollection exchangeWarnings)
        {
            string key = producerId.ToString() + '.' + exchangeId.ToString();
            if (m_ExchangeWarnings.Contains(key))
            {
                // Following the add algorithm, remove this exchange warning, it will be inserted later.
                m_ExchangeWarnings.Remove(key);
            }
            // The caller's collection is stored as is and replaces any earlier list for that
            // exchange.
            m_ExchangeWarnings[key] = exchangeWarnings;
        }

        public void RemoveExchangeWarnings(uint producerId, uint exchangeId)
        {
            string key = producerId.ToString() + '.' + exchangeId.ToString();
            if (m_ExchangeWarnings.Contains(key))
            {
                m_ExchangeWarnings.Remove(key);
            }
        }

        public void RemoveAllExchangeWarnings()
        {
            if (m_ExchangeWarnings != null)
            {
                m_ExchangeWarnings.Clear();
            }
        }

        /// <summary>
        /// Remove the last occurence of the "exchange warning".
        /// </summary>
        /// <param name="warning"></param>
        /// <returns>True if any "warning" is removed.</returns>
        public bool RemoveLastOccurrence(uint producerId, uint exchangeId, string warning)
        {
            bool removed = false;
            string key = producerId.ToString() + '.' + exchangeId.ToString();
            if (m_ExchangeWarnings.Contains(key))
            {
                StringCollection warningsCollection = m_ExchangeWarnings[key] as StringCollection;

                if (warningsCollection != null)
                {
                    for (int i = warningsCollection.Count - 1; i >= 0; i--)
                    {
                        // Ordinal-insensitive culture comparison through CompareTo; the search
                        // runs from the end so only the last match is removed.
                        if (warningsCollection[i].CompareTo(warning) == 0)
                        {
                            warningsCollection.RemoveAt(i);
                            if (warningsCollection.Count == 0)
                            {
                                // An exchange whose last warning is removed loses its key, so
                                // HasWarning can become false.
                                RemoveExchangeWarnings(producerId, exchangeId);
                            }
                            removed = true;
                            // Stop the backward search after the last occurrence has been removed.
                            i = 0;
                        }
                    }
                }
            }
            return removed;
        }
    }
}
