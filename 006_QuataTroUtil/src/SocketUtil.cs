using System;
using System.Net;
using System.Net.NetworkInformation;

namespace QuataTro.Util
{
    /// <summary>
    /// Socket helpers: name resolution, reachability and the class of an IPv4 address.
    /// </summary>
    public static class SocketUtil
    {
        /// <summary>
        /// An address in dotted form is parsed; otherwise the first IPv4 address the name resolves
        /// to is returned. Throws ArgumentException when the name does not resolve.
        /// </summary>
        public static IPAddressEx GetIpAddress(string hostOrIp)
        {
            IPAddressEx address;
            if (IPAddressEx.TryParse(hostOrIp, out address))
                return address;
            IPAddress[] addresses = IPAddressEx.GetHostAddresses(hostOrIp);
            if (addresses.Length == 0)
                throw new ArgumentException("Host " + hostOrIp + " cannot be resolved.", "hostOrIp");
            return new IPAddressEx(addresses[0]);
        }

        /// <summary>
        /// Round trip time of one echo request, or TimeSpan.MaxValue when there is no reply.
        /// </summary>
        public static TimeSpan Ping(IPAddress address, int timeoutMilliseconds = 1000)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    PingReply reply = ping.Send(address, timeoutMilliseconds);
                    if (reply.Status == IPStatus.Success)
                        return TimeSpan.FromMilliseconds(reply.RoundtripTime);
                }
            }
            catch (Exception)
            {
            }
            return TimeSpan.MaxValue;
        }

        public static bool HostIsMe(string hostOrIp)
        {
            return !string.IsNullOrEmpty(hostOrIp) && IPAddressEx.IsLocalHost(hostOrIp);
        }

        /// <summary>
        /// Class D, 224.0.0.0 to 239.255.255.255.
        /// </summary>
        public static bool IsMulticastAddress(IPAddress address)
        {
            if (address == null)
                return false;
            byte[] bytes = address.GetAddressBytes();
            return bytes.Length == 4 && bytes[0] >= 224 && bytes[0] <= 239;
        }

        /// <summary>
        /// True for the limited broadcast 255.255.255.255 and for the broadcast address of the
        /// subnet that address and subnetMask define.
        /// </summary>
        public static bool IsBroadcast(IPAddress destination, IPAddress address, IPAddress subnetMask)
        {
            if (destination == null)
                return false;
            if (destination.Equals(IPAddress.Broadcast))
                return true;
            if (address == null || subnetMask == null)
                return false;
            return new IPAddressEx(address).BroadcastAddress(subnetMask).Equals(destination);
        }
    }
}
