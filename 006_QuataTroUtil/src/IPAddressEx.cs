using System;
using QuataTro.Automation;
using System.Collections;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Win32;

namespace QuataTro.Util
{
	/// <summary>
	/// Adds a ton of convenience to IPAddress, including an unsigned address *property*
	/// </summary>
	public class IPAddressEx : IPAddress
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="address">32-bit IP address</param>
		public IPAddressEx(long address)
			: base (address)
		{
			
		}

		/// <summary>
		/// The constructor is fed the raw byte order as the base expects, so this only works for
		/// IPv4 addresses; IPv6 byte arrays are longer.
		/// </summary>
		public IPAddressEx(IPAddress address)
			: base (BitConverter.ToUInt32 (address.GetAddressBytes(), 0))
		{
		}

		/// <summary>
		/// Returns a 32-bit IP address in UNIT32 format
		/// </summary>
		[CLSCompliant(false)]
        public new long Address
		{
			get 
			{
				byte []bytes = base.GetAddressBytes();
				uint result = BitConverter.ToUInt32(bytes, 0);
				return result;
			}
		}	// end of AddressAsUInt32

		/// <summary>
		/// Takes a byte[] array and an offset - tries to return an IPAddress object as a result.
		/// Useful for working with unmanaged networking APIs.
		/// </summary>
		/// <param name="buff">The byte array containing the IP address</param>
		/// <param name="index">The starting byte, in step of 4 bytes subsequent to this offset, containing an IP address</param>
		/// <returns></returns>
		public static IPAddressEx Parse(byte[] buff, int index)
		{
			// Fewer than four bytes left returns null instead of throwing. A negative index is not
			// checked here.
			int numRemaining = buff.Length - index;
			if (numRemaining < 4)
				return null;
			uint netOrderAddress;
			// At offset 0 the bytes can be read in place. Otherwise they are copied, giving the
			// same result.
			if (index == 0)
			{
				netOrderAddress = BitConverter.ToUInt32(buff, 0);
				return new IPAddressEx(netOrderAddress);
			}
			byte[] addrBytes = new byte[4];
			for (int i = 0; i < 4; i++)
				addrBytes[i] = buff[i+index];
			netOrderAddress = BitConverter.ToUInt32(addrBytes, 0);
			return new IPAddressEx(netOrderAddress);
		}	// end of Parse - byte[]

		public static bool TryParse(string ipString, out IPAddressEx address)
		{
			try
			{
				address = IPAddressEx.InternalParseOrTryParse(ipString, true);
				if (address == null)
					return false;
				return true;
			}
			catch
			{
				address = null;
			}
			return false;
		}	// end of TryParse


		public new static IPAddressEx Parse(string ipString)
		{
			return IPAddressEx.InternalParseOrTryParse(ipString, false);
		}	// end of Parse

		private static IPAddressEx InternalParseOrTryParse(string ipString, bool useTryParse)
		{
			ipString = ipString.Trim();

			// Arghhhhh - network byte orders:  For dwords, spelled as a string, we read:   192.168.0.9,
			// but as a double word with the MSB (high byte) on the left (deal with endianness here)
			//  it is really:    0x0900a8c0
			//  We want to build:  A0.A1.A2.A3
			// Hence, we have to reverse the IP address between the hosts and network orders

			string []fields = ipString.Split('.');
			// Only dotted quads are rebuilt. byte.Parse throws on values over 255 even in the
			// TryParse path, and TryParse catches that and returns false.
			if (fields != null && fields.Length == 4)
			{
				byte A0 = byte.Parse(fields[0]);
				byte A1 = byte.Parse(fields[1]);
				byte A2 = byte.Parse(fields[2]);
				byte A3 = byte.Parse(fields[3]);
				ipString = string.Format("{0}.{1}.{2}.{3}", A0, A1, A2, A3);
			}

			if (ipString == string.Empty)
				ipString = "0";

			IPAddress temp;

			if (useTryParse)
			{
				if (!IPAddress.TryParse (ipString, out temp))
					return null;
			}
			else
			{
                try
                {
                    temp = IPAddress.Parse(ipString);
                }
                catch
                {
                    throw;
                }
			}

			if (temp.AddressFamily != AddressFamily.InterNetwork)
			{
				if (useTryParse)
					return null;
				throw new FormatException();
			}
			byte []bytes = temp.GetAddressBytes();
			// The same in-memory byte order as the Address property, so comparisons between
			// instances stay consistent.
			uint result = BitConverter.ToUInt32(bytes, 0);
			return new IPAddressEx(result);
		}	// end of InternalParseOrTryParse


		// A.K.A. the host order (or another terrible, ungodly, grandmaster level screwup
		public static string IpAddressToString(uint hostAddress)
		{
			string[] b = new string[4];
			b[0] = ((hostAddress >> 0) & 0xFF).ToString();
			b[1] = ((hostAddress >> 8) & 0xFF).ToString();
			b[2] = ((hostAddress >> 16) & 0xFF).ToString();
			b[3] = ((hostAddress >> 24) & 0xFF).ToString();
			// a.b.x.y is backwards 
			return b[3] + "." + b[2] + "." + b[1] + "." + b[0];
		}	// end of IpAddressToString

        public static string IpAddressToNetworkOrderString(uint hostAddress)
        {
            string[] b = new string[4];
            b[0] = ((hostAddress >> 0) & 0xFF).ToString();
            b[1] = ((hostAddress >> 8) & 0xFF).ToString();
            b[2] = ((hostAddress >> 16) & 0xFF).ToString();
            b[3] = ((hostAddress >> 24) & 0xFF).ToString();
            return b[0] + "." + b[1] + "." + b[2] + "." + b[3];
        }	// end of IpAddressToNetworkOrderString

		public static string NetworkOrderToIpAddressString(byte []bytes)
		{
			if (bytes.Length != 4)
			{
				throw new GEException (BelroBex.InvalidIpAddressFormat);
			}
			return string.Format ("{0}.{1}.{2}.{3}", bytes[0].ToString(), bytes[1].ToString(),bytes[2].ToString(),bytes[3].ToString());
		}	// end of NetworkOrderToIpAddressString

		/// <summary>
		/// Parses an IP address and translates it host-order as an unsigned, UInt32
		/// </summary>
		/// <param name="hostAddress">Address dotted-string, 1.0.0.1</param>
		/// <returns></returns>
		[CLSCompliant(false)]
        public static uint IpAddressToUint(string hostAddress)
		{
			// a.b.x.y is backwards 
			string[] fields = hostAddress.Split('.');
			uint addressUInt32 = 0;
			for (int i=0; i < fields.Length; i++)
			{
				uint val = 0;
				try
				{
					val = uint.Parse(fields[i]);
				}
				catch
				{
					throw new GEException (BelroBex.InvalidIpAddressFormat, hostAddress);
				}
				if (val > 255)
					throw new GEException (BelroBex.InvalidIpAddressFormat, hostAddress);
				addressUInt32 += val; 
				if (i < fields.Length-1)
					addressUInt32 <<= 8;
			}
			return addressUInt32;
		}	// end of IpAddressToUInt32


		public static string UintToIpAddress(uint ipAsHostOrderUint)
		{
			return string.Format ("{0}.{1}.{2}.{3}", ((ipAsHostOrderUint>>24) & 0xFF).ToString(), ((ipAsHostOrderUint>>16) & 0xFF).ToString(), ((ipAsHostOrderUint>>8) & 0xFF).ToString(), (ipAsHostOrderUint & 0xFF).ToString());
		}	// end of UintToIpAddress

		/// <summary>
		/// Takes this IP address and a subnet mask as input, produces the broadcast address.
		/// </summary>
		/// <param name="subNetMask"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
        public IPAddressEx BroadcastAddress(IPAddress subNetMask)
		{
			// The mask and the address are both in the same byte order, so the bitwise operations
			// line up octet by octet without swapping bytes.
			IPAddressEx netMaskEx = new IPAddressEx (subNetMask);
			uint subNetMaskAsUInt = (uint) netMaskEx.Address;
			subNetMaskAsUInt = ~subNetMaskAsUInt;
			long result = this.Address;
			result |= subNetMaskAsUInt;
			IPAddressEx temp = new IPAddressEx (result);
			return temp;
		}	// end of BroadcastAddress

		/// <summary>
		/// Provide a subnet mask and get the subnet that this addess corresponds to (following the mask)
		/// </summary>
		/// <param name="subNetMask"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
        public IPAddressEx SubNetAddress(IPAddress subNetMask)
		{
			IPAddressEx netMaskEx = new IPAddressEx (subNetMask);
			uint subNetMaskAsUInt = (uint) netMaskEx.Address;
			long result = this.Address;
			result &= subNetMaskAsUInt;
			IPAddressEx temp = new IPAddressEx (result);
			return temp;
		}	// end of SubNetAddress

		/// <summary>
		/// Takes two addresses and their subnet masks, returns if they can communicate with each other
		/// </summary>
		/// <param name="address1"></param>
		/// <param name="subnetMask1"></param>
		/// <param name="address2"></param>
		/// <param name="subnetMask2"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
        public static bool IPNodesCanReachEachOther (IPAddress address1, IPAddress subnetMask1, IPAddress address2, IPAddress subnetMask2)
		{
			// Both addresses are first compared under the first mask, then again under the second.
			// They reach each other only if both masked prefixes match.
			IPAddressEx addr1SubNet = new IPAddressEx (address1).SubNetAddress (subnetMask1);
			IPAddressEx addr2SubNet = new IPAddressEx (address2).SubNetAddress (subnetMask1);

			if (addr1SubNet.Address != addr2SubNet.Address)
				return false;	// subnets don't match

			// They're both on the same subnet - can they reach the gateway (if one exists)
			IPAddressEx addr1OuterNet = new IPAddressEx (address1).SubNetAddress (subnetMask2);

			IPAddressEx addr2OuterNet = new IPAddressEx (address2).SubNetAddress (subnetMask2);

			return (addr1OuterNet.Address == addr2OuterNet.Address) ? true : false;			
		}	// end of IPNodesCanReachEachOther

		public static Tristate IsAddressReachable(IPAddress address, IPAddress subnetMask, IPAddress gateway)
		{
            ManagementObjectSearcher mgtSearcher = null;
			// this network adapter configuration thing uses the word ip like it's in a string constant, but we're really only interested in it
			// IPv4 for legacy reasons.
			
			
			try
			{
				// Only adapters with IP enabled are returned. Their address and subnet properties
				// are string arrays whose entries match up by index.
				string queryText = "select * from Win32_NetworkAdapterConfiguration where ipenabled = 'true'"; 
				mgtSearcher = new ManagementObjectSearcher(queryText);
				ArrayList adapters = new ArrayList(mgtSearcher.Get());
				StringCollection ipAddresses = new StringCollection();
				StringCollection ipSubnets = new StringCollection();
				StringCollection ipGateways = new StringCollection();
				foreach (ManagementObject mgtObj in adapters)
				{
					if (mgtObj == null)
						continue;
					ipAddresses.Clear();
					ipSubnets.Clear();
					string[] adapterAddresses = (string[])mgtObj["IPAddress"];
					string[] adapterSubnets = (string[])mgtObj["IPSubnet"];
					if (adapterAddresses == null || adapterSubnets == null)
						continue;
					ipAddresses.AddRange(adapterAddresses);
					ipSubnets.AddRange(adapterSubnets);
					for (int i=0; i<ipAddresses.Count; i++)
					{
						string hasAnIP = ipAddresses[i];
						// Entries with a colon are IPv6 and are skipped. Only IPv4 pairs are
						// tested.
						if (!string.IsNullOrEmpty(hasAnIP) && !hasAnIP.Contains(":"))
						{
							IPAddress adapterIP = IPAddress.Parse(hasAnIP);
							string adapterSubnet = ipSubnets[i];
							if (!string.IsNullOrEmpty(adapterSubnet))
							{
								IPAddress adapterSubnetMask = IPAddress.Parse(adapterSubnet);
								if (IPAddressEx.IPNodesCanReachEachOther(adapterIP, adapterSubnetMask, address, subnetMask))
									return Tristate.True;
							}
						}
					}
				}
				// Reaching this point means no adapter shares a subnet with the target. If a
				// gateway was given and any adapter has a default gateway, the result is False,
				// not Unknown.
				if (gateway != null && gateway != IPAddress.None)
				{
					foreach (ManagementObject mgtObj in adapters)
					{
						if (mgtObj == null)
							continue;
						ipGateways.Clear();
						string []sa = (string[]) mgtObj["DefaultIPGateway"];
						if (sa != null)
							ipGateways.AddRange(sa);
						if (ipGateways.Count > 0)
							return Tristate.False;
					}				
				}
			}
			catch
			{
				// Any WMI or parse failure is reported as unreachable, not as Unknown.
				return Tristate.False;
			}
            finally
            {
                if (mgtSearcher != null)
                    mgtSearcher.Dispose();
            }
			// Unknown means no matching subnet was found, and either no gateway was given or no
			// adapter has one.
			return Tristate.Unknown;

		}	// end of IsAddressReachable

        public static IPAddress[] GetHostAddresses(string host)
        {
            IPAddress[] hostAddresses = null;
            List<IPAddress> ip4OrGreater = new List<IPAddress>();
            try
            {
                // Lookup failures are swallowed. The caller always gets an array, possibly empty,
                // and never null.
                hostAddresses = Dns.GetHostAddresses(host);
                foreach (IPAddress ipa in hostAddresses)
                {
                    // Drops IPv6 results, so only IPv4 addresses and any other non-IPv6 families
                    // are returned.
                    if (ipa.AddressFamily != AddressFamily.InterNetworkV6)
                        ip4OrGreater.Add(ipa);
                }
            }
            catch (Exception)
            {
            }
            if (ip4OrGreater.Count == 0)
                return new IPAddress[0];
            return ip4OrGreater.ToArray();
        }

        public static bool HostIsResolvable(string hostOrIP)
        {
            IPAddress[] ipAddresses = IPAddressEx.GetHostAddresses(hostOrIP);
            if (ipAddresses == null || ipAddresses.Length == 0)
                return false;
            return true;
        }

        public static bool IsLocalHost(string hostoripaddress)
        {
            try
            {
                string localHostName = Dns.GetHostName();
                if ( (string.Compare(localHostName, hostoripaddress, StringComparison.InvariantCultureIgnoreCase) == 0) ||
                     hostoripaddress.Equals ("LocalHost", StringComparison.InvariantCultureIgnoreCase) ||
                     hostoripaddress.Equals (IPAddress.Loopback.ToString(), StringComparison.InvariantCultureIgnoreCase) )
                    return true;

                IPAddress[] hostIpAddresses = IPAddressEx.GetHostAddresses(Dns.GetHostName());
                // Two hosts count as the same if any resolved address of one matches the text of
                // the other, or any resolved address of it.
                IPAddress[] suppliedHostIpAddresses = IPAddressEx.GetHostAddresses(hostoripaddress);
                for (int i = 0; i < hostIpAddresses.Length; i++)
                {
                    try
                    {
                        string ipA = IPAddressEx.NetworkOrderToIpAddressString(hostIpAddresses[i].GetAddressBytes());
                        if (!string.IsNullOrEmpty(ipA))
                        {
                            if (hostoripaddress.Equals(ipA, StringComparison.InvariantCultureIgnoreCase))
                                return true;
                            foreach (IPAddress ipB in suppliedHostIpAddresses)
                            {
                                string s = ipB.ToString();
                                if (!string.IsNullOrEmpty (s) && string.Compare (s, ipA, StringComparison.InvariantCultureIgnoreCase) == 0 )
                                    return true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {			// grade this "too hard, but still useful"
                if (JalmeDor.TraceError)
                    JalmeDor.WriteLine("IPAddressEx IsLocalHost failed, error : " + ex.Message);
            }
            return false;
        }

        public static bool ResolvedHostsAreTheSame(string hostoripaddress1, string hostoripaddress2)
        {
            try
            {
                IPAddress[] ip1Addresses = IPAddressEx.GetHostAddresses(hostoripaddress1);
                IPAddress[] ip2Addresses = IPAddressEx.GetHostAddresses(hostoripaddress2);
                foreach (IPAddress ip1 in ip1Addresses)
                {
                    try
                    {
                        string ipA = IPAddressEx.NetworkOrderToIpAddressString(ip1.GetAddressBytes());
                        if (!string.IsNullOrEmpty(ipA))
                        {
                            if (hostoripaddress2.Equals(ipA, StringComparison.InvariantCultureIgnoreCase))
                                return true;
                            foreach (IPAddress ip2 in ip2Addresses)
                            {
                                string s = ip2.ToString();
                                if (!string.IsNullOrEmpty(s) && string.Compare(s, ipA, StringComparison.InvariantCultureIgnoreCase) == 0)
                                    return true;
                            }
                        }
                    }
                    catch
                    { }
                }                
            }
            catch (Exception ex)
            {			// grade this "too hard, but still useful"
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "IPAddressEx ResolvedHostsAreTheSame failed, error : " + ex.Message);
            }
            return false;

        }
	} // end of class IPAddressEx
}	// end of namespace
