using System;
using System.Net;
using System.Collections;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Enumerates all IP Addresses contained in the EGD Configuration.
    /// </summary>
    public class EgdIPAddressCollection : System.Collections.CollectionBase, IEgdIPAddressCollection
    {
        private int m_BestIndex;

        /// <summary>
        /// EGD Configuration Data
        /// </summary>
        public EgdIPAddressCollection()
            : base()
        { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public EgdIPAddressCollection(IEgdIPAddressCollection other) : this()
        {
            this.Copy(other);
        }

        /// <summary>
        /// Retrieve IP Address Data
        /// </summary>
        public IEgdIPAddress this[int index]
        {
            get { return (IEgdIPAddress)(this.List[index]); }
        }

        /// <summary>
        /// Create a new IP Address to the Configuration
        /// </summary>
        public IEgdIPAddress Add()
        {
            IEgdIPAddress newIpAddress = new EgdIPAddress();
            this.List.Add(newIpAddress);
            return newIpAddress;
        }

        /// <summary>
        /// Add a new IP Address to the Configuration
        /// </summary>
        public IEgdIPAddress Add(string hostName, string address)
        {
            IEgdIPAddress newIpAddress = new EgdIPAddress(hostName, address);
            this.List.Add(newIpAddress);
            return newIpAddress;
        }

        /// <summary>
        /// Add a new IP Address to the Configuration
        /// </summary>
        public IEgdIPAddress Add(IEgdIPAddress egdIpAddress)
        {
            // A null argument adds nothing and returns null.
            if (egdIpAddress == null) return null;
            // Stores a copy, so later changes to the argument do not reach the collection. The
            // copy is what gets returned.
            IEgdIPAddress newIpAddress = new EgdIPAddress(egdIpAddress);
            this.List.Add(newIpAddress);
            return newIpAddress;
        }

        /// <summary>
        /// Add a list of IP Address to the Configuration
        /// </summary>
        public void AddRange(IEgdIPAddress[] egdIpAddresses)
        {
            for (int i = 0; i < egdIpAddresses.Length; i++)
            {
                // Goes through the copying overload, so null elements are skipped. A null array
                // throws.
                this.Add(egdIpAddresses[i]);
            }
        }

        /// <summary>
        /// Add a new IP Address to the Configuration
        /// </summary>
        public int Add(EgdIPAddress egdIpAddress)
        {
            // Stores the given instance itself, not a copy, and returns its index.
            return this.List.Add(egdIpAddress);
        }

        /// <summary>
        /// Convert usable IP addresses into an array of IP end points.
        /// </summary>
        public IPEndPoint[] Resolve(bool skipLocalhost, bool catchExceptions)
        {
            // Host names take priority over literal addresses by default.
            return Resolve(skipLocalhost, catchExceptions, true);
        }

        /// <summary>
        /// Convert usable IP addresses into an array of IP end points.
        /// </summary>
        public IPEndPoint[] Resolve(bool skipLocalhost, bool catchExceptions, bool hostNameHasPriority)
        {
            EgdIPAddressCollection cfg = this;
            ArrayList socketAddrList = new ArrayList();

            for (int i = 0; i < cfg.Count; i++)
            {
                IPAddressEx ipAddress = null;
                try
                {
                    // DNS or IP address.
                    ipAddress = EgdIPAddressBase.GetIpAddress(cfg[i].Address, cfg[i].HostName, hostNameHasPriority);
                    if (skipLocalhost && ipAddress != null)
                    {
                        byte[] adr = ipAddress.GetAddressBytes();
                        // Drops any address whose first byte is 127, which covers the whole
                        // 127.x.x.x loopback range and not just 127.0.0.1.
                        if (adr[0] == 127) ipAddress = null;
                    }
                    // Entries that resolve to null or IPAddress.None produce no endpoint. The
                    // result can therefore be shorter than Count, and its positions need not line
                    // up with entry indexes.
                    if (ipAddress != null && !ipAddress.Equals(IPAddress.None))
                    { 
                        socketAddrList.Add(new IPEndPoint(ipAddress, (int)cfg[i].CommandPort));
                    }
                }
                catch (Exception e)
                {
                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception resolving IP Addresses: " + e);
                    // With catchExceptions set, a failing entry is traced and skipped. Otherwise
                    // the exception is rethrown with its original stack and no array is returned.
                    if (!catchExceptions) throw;
                }
            }
            IPEndPoint[] epa = new IPEndPoint[socketAddrList.Count];
            for (int i = 0; i < socketAddrList.Count; i++) epa[i] = (IPEndPoint)socketAddrList[i];
            socketAddrList = null;
            return epa;
        }

        /// <summary>
        /// Copy IP Address List
        /// </summary>
        public void Copy(IEgdIPAddressCollection other)
        {
            // Appends to the existing entries without clearing them first. A null source throws
            // here.
            foreach (IEgdIPAddress ipa in other)
            {
                EgdIPAddress ipAddress = new EgdIPAddress(ipa);
                // The static type EgdIPAddress selects Add(EgdIPAddress), so the copy made above
                // is stored as is and not copied a second time.
                this.Add(ipAddress);
            }

            // BestIndex is carried over only from the concrete collection type. Any other
            // implementation leaves it unchanged.
            if (other is EgdIPAddressCollection)
                this.BestIndex = ((EgdIPAddressCollection)other).BestIndex;
        }

        /// <summary>
        /// Copy IP Address List to an Array
        /// </summary>
        public void CopyTo(IEgdIPAddress[] array, int arrayIndex)
        {
            this.List.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Remove a specific IP Address
        /// </summary>
        public void Remove(IEgdIPAddress ipAddress)
        {
            // CollectionBase throws ArgumentException when the item is not in the list.
            this.List.Remove(ipAddress);
        }

        /// <summary>
        /// Convert IP Addresses to an Array
        /// </summary>
        public IEgdIPAddress[] ToArray()
        {
            IEgdIPAddress[] ipAddressEx = new IEgdIPAddress[this.Count];
            this.CopyTo(ipAddressEx, 0);
            return ipAddressEx;
        }

        /// <summary>
        /// Put the IP Addresses in the best order ( i.e. If one goes away, can we reconnect if we
        /// sort the IP Address before we have a problem.
        /// </summary>
        public void SortAddresses()
        {
            // Sort the array
            this.InnerList.Sort(new IpAddressesSort());
        }

        /// <summary>
        /// Find a particular IP Address
        /// </summary>
        public IEgdIPAddress FindAddress(string address)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                EgdIPAddress ipAddress = (EgdIPAddress)this.List[i];
                // The match ignores case and returns only the first matching entry.
                if (String.Compare(ipAddress.Address, address, true) == 0)
                    return ipAddress;
            }
            return null;
        }

        /// <summary>
        /// Find a particular host name
        /// </summary>
        public IEgdIPAddress FindHostName(string hostname)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                EgdIPAddress ipAddress = (EgdIPAddress)this.List[i];
                if (String.Compare(ipAddress.HostName, hostname, true) == 0)
                    return ipAddress;
            }
            return null;
        }

        /// <summary>
        /// Find the security device id.
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns></returns>
        public string FindSecurityDeviceId(string ipaddress)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                EgdIPAddress ipAddress = (EgdIPAddress)this.List[i];
                if (String.Compare(ipAddress.Address, ipaddress, true) == 0)
                    return ipAddress.GeNetworkAdapterInfo.SecurityDeviceId;
            }
            // When no entry matches, an empty string is returned rather than null.
            return "";
        }

        public bool HasSecurityIds
        {
            get
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    EgdIPAddress ipAddress = (EgdIPAddress)this.List[i];
                    if (!String.IsNullOrEmpty(ipAddress.GeNetworkAdapterInfo.SecurityDeviceId)) 
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Find a specific host and address pair
        /// </summary>
        public IEgdIPAddress FindHostandAddress(string hostandAddress)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                EgdIPAddress ipAddress = (EgdIPAddress)this.List[i];
                // The key is the host name followed directly by the address, with no separator
                // between them.
                if (String.Compare((ipAddress.HostName + ipAddress.Address), hostandAddress, true) == 0)
                    return ipAddress;
            }
            return null;
        }

        #region Differences

        /// <summary>
        /// WalkIPAddresses
        /// </summary>
        private void WalkIPAddresses(string xmlContext, string context, EgdDocumentDifferencesCollection dc, EgdIPAddressCollection obj1, EgdIPAddressCollection obj2, bool swapcontext)
        {
            for (int i = 0; i < obj1.Count; i++)
            {
                string key;
                EgdIPAddress t1 = (EgdIPAddress)obj1[i];
                EgdIPAddress t2;
                // Entries are keyed by host name when one is set, and otherwise by address.
                // GetDifferences matches entries the same way.
                if (t1.HostName.Length > 0)
                {
                    key = t1.HostName;
                    t2 = (EgdIPAddress)obj2.FindHostName(t1.HostName);
                }
                else
                {
                    key = t1.Address;
                    t2 = (EgdIPAddress)obj2.FindAddress(t1.Address);
                }
                if (t2 == null)
                {
                    // swapcontext puts "Not Found" on the first side. This is how the reverse pass
                    // reports entries that exist only in the other collection.
                    if (swapcontext)
                        dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "IPAddress", "Not Found", key));
                    else
                        dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "IPAddress", key, "Not Found"));
                }
            }

        }

        /// <summary>
        /// GetDifferences
        /// </summary>
        public void GetDifferences(string xmlContext, string context, EgdDocumentDifferencesCollection dc, IEgdIPAddressCollection obj)
        {
            EgdIPAddressCollection obj2 = (EgdIPAddressCollection)obj;

            context = context + ".IPAddress";

            if (this.Count != obj.Count)
                dc.Add(new EgdDocumentDifferencesValue("IPAddress", context, "IPAddress Count", this.Count.ToString(), obj.Count.ToString()));

            // Walking both directions reports entries that are missing from either side.
            WalkIPAddresses(xmlContext, context, dc, this, obj as EgdIPAddressCollection, false);
            WalkIPAddresses(xmlContext, context, dc, obj as EgdIPAddressCollection, this, true);

            for (int i = 0; i < this.Count; i++)
            {
                string key;
                EgdIPAddress t1 = (EgdIPAddress)this[i];
                EgdIPAddress t2;
                string lname;
                if (t1.HostName.Length > 0)
                {
                    key = t1.HostName;
                    lname = context + "[HostName='" + t1.HostName + "']";
                    t2 = (EgdIPAddress)obj2.FindHostName(t1.HostName);
                }
                else
                {
                    key = t1.Address;
                    lname = context + "[Address='" + t1.Address.ToString() + "']";
                    t2 = (EgdIPAddress)obj2.FindAddress(t1.Address);
                }
                // Field-level differences are compared only for entries present in both
                // collections.
                if (t2 != null)
                    t1.GetDifferences(xmlContext, lname, dc, t2);
            }
        }

        #endregion

        /// <summary>
        /// BestIndex (for Viewing only)
        /// </summary>
        public int BestIndex
        {
            get { return this.m_BestIndex; }
            set { this.m_BestIndex = value; }
        }

        /// <summary>
        /// BestAddresses
        /// </summary>
        public IEgdIPAddress[] BestAddresses
        {
            get
            {
                // Returns the entries rotated so the one at BestIndex comes first and the rest
                // keep their cyclic order. For example, with 3 entries and BestIndex 1 the order
                // is [1, 2, 0].
                int count = this.Count;
                // With zero or one entry there is nothing to rotate, so BestIndex is ignored.
                if (count <= 1) return this.ToArray();
                int n = this.BestIndex;
                // A BestIndex outside 0..count-1 is treated as 0, so the result is then the plain
                // list order.
                if (n < 0 || n >= count)
                    n = 0;
                IEgdIPAddress[] ipa = new IEgdIPAddress[count];
                for (int i = 0; i < count; i++)
                {
                    ipa[i] = (IEgdIPAddress)this.List[n];
                    n++;
                    if (n == count)
                        n = 0;
                }
                return ipa;
            }
        }

    }

}
