/*
 * Answers three reachability questions and caches each answer as a Tristate under its own lock:
 * can an intranet host be reached on port 80, can a share file be read whose MD5 matches a fixed
 * value, and does a public web page open. The privileged check evaluates OnGalteLor first.
 * IpHelper calls the Windows IP helper API twice per table, once to learn the buffer size and once
 * to fill it. It then walks the native rows into MIB_TCPROW_OWNER_PID or MIB_UDPROW_OWNER_PID
 * structs with their ports byte-swapped. MIB_TCPROW_OWNER_PID_XML wraps either kind of row for XML
 * import and export through IXmlSerialize. SocketBindInfoArgs carries the details of a bind that
 * threw.
 */
using QuataTro.Automation;

using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace QuataTro.Util
{
    /// <summary>
    /// The utility class provides some functions to socket.
    /// </summary>
    public class ProtectionSocketUtil
    {
        /// <summary>
        /// Check the PROT computer is on the enterprise intranet with privilege.
        /// </summary>
        // Normally true for someone having privilege
        [System.ComponentModel.Browsable(false)]
        public static bool OnGalteLorWithPrivilege
        {
            // Once the field holds True or False, the share file is never read again for the life
            // of the process. Evaluating this getter may also evaluate and cache OnGalteLor, whose
            // lock is then taken while this one is held.
            get
            {
                lock (m_OnGalteLorWithPrivilegeLock)
                {
                    if (m_OnGalteLorWithPrivilege != Tristate.Unknown)
                        return m_OnGalteLorWithPrivilege == Tristate.True;

                    // If the intranet host can't be reached, the share file is not hashed at all
                    // and False is cached at once.
                    if (OnGalteLor == false)
                    {
                        m_OnGalteLorWithPrivilege = Tristate.False;
                        return false;
                    }

                    try
                    {
                        string filePath = @"\\intranet-files.example\toolbox$\filename2.ext";
                        // A null hash and any exception thrown while reading or hashing both end
                        // in a cached False.
                        byte[] md5 = FileUtils.MD5(filePath);
                        if (md5 == null)
                        {
                            m_OnGalteLorWithPrivilege = Tristate.False;
                            return false;
                        }

                        // BitConverter.ToString renders the 16 bytes as uppercase hex pairs joined
                        // by hyphens, the same form as the literal below, so the comparison is an
                        // exact, case-sensitive string match.
                        string md5Str = BitConverter.ToString(md5);
                        if (md5Str == "8A-AD-33-3C-87-65-90-29-3F-72-B3-15-E1-62-BC-C7")
                        {
                            m_OnGalteLorWithPrivilege = Tristate.True;
                            return true;
                        }
                    }
                    catch
                    {

                    }

                    // Reached when the hash differs or an exception was swallowed; a negative
                    // result is cached just like a positive one.
                    m_OnGalteLorWithPrivilege = Tristate.False;
                    return false;
                }
            }
        }

        /// <summary>
        /// Check the PROT computer is on the enterprise intranet.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static bool OnGalteLor
        {
            // Tries a TCP connect on port 80 to the first host, and to the second only if the
            // first throws; success on either caches True. Connect blocks until it succeeds or
            // fails, and the lock is held the whole time, so concurrent callers wait for the
            // outcome and then read the cache.
            get
            {
                lock (m_OnGalteLorLock)
                {
                    if (m_OnGalteLor != Tristate.Unknown)
                        return m_OnGalteLor == Tristate.True;

                    TcpClient client = null;
                    try
                    {
                        client = new TcpClient();
                        client.Connect("intranet-web.example", 80);
                        m_OnGalteLor = Tristate.True;
                        return true;
                    }
                    catch
                    {
                        // Runs only when the first connect threw; its own finally closes client2
                        // before the outer finally closes client.
                        TcpClient client2 = null;
                        try
                        {
                            client2 = new TcpClient();
                            client2.Connect("intranet-alt.example", 80);
                            m_OnGalteLor = Tristate.True;
                            return true;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Any error from Close is swallowed, so cleanup can't replace the
                            // result already being returned.
                            try
                            {
                                if (client2 != null)
                                {
                                    client2.Close();
                                    client2 = null;
                                }
                            }
                            catch
                            { }
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the try, including the successful return, so the
                        // first client is closed in all cases.
                        try
                        {
                            if (client != null)
                            {
                                client.Close();
                                client = null;
                            }
                        }
                        catch
                        { }
                    }

                    // Both hosts failed to accept a connection.
                    m_OnGalteLor = Tristate.False;
                    return false;
                }
            }
        }

        /// <summary>
        /// Check the PROT computer is on inter web.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static bool OnInterWeb
        {
            // OpenRead completing without an exception counts as reachable. Only the WebClient is
            // disposed afterwards, and any exception caches False.
            get
            {
                lock (m_OnInterWebLock)
                {
                    if (m_OnInterWeb != Tristate.Unknown)
                        return m_OnInterWeb == Tristate.True;

                    System.Net.WebClient client = null;
                    try
                    {
                        client = new System.Net.WebClient();
                        client.OpenRead("http://www.google.com");
                        m_OnInterWeb = Tristate.True;
                        return true;
                    }
                    catch
                    {

                    }
                    finally
                    {
                        try
                        {
                            if (client != null)
                            {
                                client.Dispose();
                                client = null;
                            }
                        }
                        catch
                        { }
                    }

                    // Reached only when OpenRead threw.
                    m_OnInterWeb = Tristate.False;
                    return false;
                }
            }
        }

        /// <summary>
        /// Each cached answer starts as Unknown and is set once to True or False. Each has its own
        /// lock object, so the three probes don't block one another, apart from the privileged
        /// probe calling OnGalteLor.
        /// </summary>
        private static Tristate m_OnGalteLorWithPrivilege = Tristate.Unknown;
        private static object m_OnGalteLorWithPrivilegeLock = new object();
        private static Tristate m_OnGalteLor = Tristate.Unknown;
        private static object m_OnGalteLorLock = new object();
        private static Tristate m_OnInterWeb = Tristate.Unknown;
        private static object m_OnInterWebLock = new object();
    }

    /// <summary>
    /// The event args of the binding exception.
    /// </summary>
    public class SocketBindInfoArgs
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public SocketBindInfoArgs(Exception bindException, System.Net.IPAddress[] addressesToBeBound, int portNumber, System.Net.TransportType transportType)
        {
            // Stores the arguments as given, without checks; the address array is a reference to
            // the caller's array.
            m_BindException = bindException;
            m_AddressesToBeBound = addressesToBeBound;
            m_PortNumber = portNumber;
            m_TransportType = transportType;
        }

        /// <summary>
        /// The binding exception.
        /// </summary>
        public Exception BindException => m_BindException;

        /// <summary>
        /// The addresses to be bound.
        /// </summary>
        public System.Net.IPAddress[] AddressesToBeBound => m_AddressesToBeBound;

        /// <summary>
        /// The port number.
        /// </summary>
        public int PortNumber => m_PortNumber;

        /// <summary>
        /// The socket transport type such as TCP or UDP.
        /// </summary>
        public TransportType TransType => m_TransportType;

        private Exception m_BindException;
        private System.Net.IPAddress[] m_AddressesToBeBound;
        private int m_PortNumber;
        private TransportType m_TransportType;
    }

    /// <summary>
    /// Helper class to obtaining NetStat.
    /// </summary>
    public class IpHelper
    {
        /// <summary>
        /// Get all TCP connection.
        /// </summary>
        public static MIB_TCPROW_OWNER_PID[] GetAllTcpConnections()
        {
            // Returns null when the filling call fails; otherwise it returns one row per IPv4 TCP
            // entry, in sorted order because bOrder is true.
            MIB_TCPROW_OWNER_PID[] tableRows = null;

            int AF_INET = 2;    // IP_v4
            int capacity = 0;
            // A zero pointer and a capacity of 0 make the API write the byte count it needs into
            // capacity; this first return code is overwritten below.
            uint ret = GetExtendedTcpTable(IntPtr.Zero, ref capacity, true, AF_INET, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);
            // The buffer is unmanaged memory and is freed in the finally, which also runs on the
            // early null return.
            IntPtr buffer = Marshal.AllocHGlobal(capacity);
            try
            {
                // If the table grows between the two calls, the buffer is too small, the API
                // returns nonzero, and the method yields null instead of retrying.
                ret = GetExtendedTcpTable(buffer, ref capacity, true, AF_INET, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);
                if (ret != 0)
                    return null;

                // The native table is a 4-byte entry count followed directly by the rows, so the
                // first row starts SizeOf(uint) = 4 bytes past buffer.
                MIB_TCPTABLE_OWNER_PID tableOfRows = (MIB_TCPTABLE_OWNER_PID)Marshal.PtrToStructure(buffer, typeof(MIB_TCPTABLE_OWNER_PID));
                IntPtr rowPtr = (IntPtr)((long)buffer + Marshal.SizeOf(tableOfRows.dwNumEntries));

                tableRows = new MIB_TCPROW_OWNER_PID[tableOfRows.dwNumEntries];

                for (int i = 0; i < tableOfRows.dwNumEntries; i++)
                {
                    // Each row is six 4-byte fields in declaration order, so 24 bytes, and rowPtr
                    // advances by that size to reach the next row.
                    MIB_TCPROW_OWNER_PID tcpRow = (MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(MIB_TCPROW_OWNER_PID));
                    // Ports arrive in network byte order in the low 16 bits. On a little-endian
                    // machine, port 80 reads as bytes 00 50 00 00, which is 20480. SwapBytes turns
                    // this into 50 00 00 00, which is 80.
                    tcpRow.dwLocalPort = SwapBytes(tcpRow.dwLocalPort);
                    tcpRow.dwRemotePort = SwapBytes(tcpRow.dwRemotePort);

                    tableRows[i] = tcpRow;

                    rowPtr = (IntPtr)((long)rowPtr + Marshal.SizeOf(tcpRow));   // next entry
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }

            return tableRows;
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int pdwSize, bool bOrder, int ulAf, TCP_TABLE_CLASS TableClass, int reserved);

        /// <summary>
        /// Swaps the two bytes inside each 16-bit half of the value as BitConverter lays them out.
        /// For a port held in the low half, the high half is zero before and after the swap.
        /// </summary>
        private static uint SwapBytes(uint p)
        {
            byte[] ports = BitConverter.GetBytes(p);
            byte[] ports2 = new byte[ports.Length];

            ports2[0] = ports[1];
            ports2[1] = ports[0];
            ports2[2] = ports[3];
            ports2[3] = ports[2];

            return BitConverter.ToUInt32(ports2, 0);
        }

        /// <summary>
        /// Get all UDP connection.
        /// </summary>
        public static MIB_UDPROW_OWNER_PID[] GetAllUdpConnections()
        {
            // Follows the same two-call pattern as GetAllTcpConnections, but UDP rows are three
            // 4-byte fields (12 bytes) and only the local port is swapped. It returns null if the
            // filling call fails.
            MIB_UDPROW_OWNER_PID[] tableRows = null;

            int AF_INET = 2;    // IP_v4
            int capacity = 0;
            uint ret = GetExtendedUdpTable(IntPtr.Zero, ref capacity, true, AF_INET, UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0);
            IntPtr buffer = Marshal.AllocHGlobal(capacity);
            try
            {
                ret = GetExtendedUdpTable(buffer, ref capacity, true, AF_INET, UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0);
                if (ret != 0)
                    return null;

                MIB_UDPTABLE_OWNER_PID tableOfRows = (MIB_UDPTABLE_OWNER_PID)Marshal.PtrToStructure(buffer, typeof(MIB_UDPTABLE_OWNER_PID));
                IntPtr rowPtr = (IntPtr)((long)buffer + Marshal.SizeOf(tableOfRows.dwNumEntries));

                tableRows = new MIB_UDPROW_OWNER_PID[tableOfRows.dwNumEntries];

                for (int i = 0; i < tableOfRows.dwNumEntries; i++)
                {
                    MIB_UDPROW_OWNER_PID tcpRow = (MIB_UDPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(MIB_UDPROW_OWNER_PID));
                    tcpRow.dwLocalPort = SwapBytes(tcpRow.dwLocalPort);

                    tableRows[i] = tcpRow;

                    rowPtr = (IntPtr)((long)rowPtr + Marshal.SizeOf(tcpRow));   // next entry
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }

            return tableRows;
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedUdpTable(IntPtr pTcpTable, ref int pdwSize, bool bOrder, int ulAf, UDP_TABLE_CLASS TableClass, int reserved);
    }

    /// <summary>
    /// XmlSerializable Wrapper class of the MIB_TCPROW_OWNER_PID.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("MIB_TCPROW_OWNER_PID_XML LocalAddress={LocalAddress} LocalPort={LocalPort} RemoteAddress={RemoteAddress} RemotePort={RemotePort} State={State} OwningProcess={OwningProcessID} {TcpOwnerProcessName}")]
    public class MIB_TCPROW_OWNER_PID_XML : IXmlSerialize
    {
        /// <summary>
        /// The row constructors fill only one of m_TcpRow and m_UdpRow, chosen by m_TransportType;
        /// the other stays all zero. A default-constructed instance has transport type 0, which no
        /// TransportType member equals, so the accessors read the UDP row until TransType is
        /// imported.
        /// </summary>
        private MIB_TCPROW_OWNER_PID m_TcpRow;
        private string m_TcpRowProcessName;
        private MIB_UDPROW_OWNER_PID m_UdpRow;
        private System.Net.TransportType m_TransportType;

        /// <summary>
        /// The default constructor.
        /// </summary>
        public MIB_TCPROW_OWNER_PID_XML()
        {
        }

        /// <summary>
        /// Constructor with Tcp row.
        /// </summary>
        public MIB_TCPROW_OWNER_PID_XML(MIB_TCPROW_OWNER_PID tcpRow)
            : this()
        {
            // The process name is looked up once, here, so it is still exported after the process
            // exits; an empty string means the lookup failed.
            m_TcpRow = tcpRow;
            m_TcpRowProcessName = tcpRow.OwningProcessName;
            m_TransportType = TransportType.Tcp;
        }

        /// <summary>
        /// Constructor with Udp row.
        /// </summary>
        public MIB_TCPROW_OWNER_PID_XML(MIB_UDPROW_OWNER_PID udpRow)
            : this()
        {
            // Remote port, remote address and state stay zero for a UDP wrapper, and the
            // properties report them as empty strings.
            m_UdpRow = udpRow;
            m_TcpRowProcessName = udpRow.OwningProcessName;
            m_TransportType = TransportType.Udp;
        }

        /// <summary>
        /// The property to get mib row.
        /// </summary>
        public MIB_TCPROW_OWNER_PID InternalMibRow => m_TcpRow;

        /// <summary>
        /// Get the transport type, such as TCP or UDP.
        /// </summary>
        public TransportType TransportType => m_TransportType;

        /// <summary>
        /// The local Port.
        /// </summary>
        public uint LocalPort => m_TransportType == TransportType.Tcp ? m_TcpRow.LocalPort : m_UdpRow.LocalPort;

        /// <summary>
        /// The local address.
        /// </summary>
        public string LocalAddress => m_TransportType == TransportType.Tcp ? m_TcpRow.LocalAddress : m_UdpRow.LocalAddress;

        /// <summary>
        /// The remote port.
        /// </summary>
        public string RemotePort => m_TransportType == TransportType.Tcp ? m_TcpRow.RemotePort.ToString() : string.Empty;

        /// <summary>
        /// The remote address.
        /// </summary>
        public string RemoteAddress => m_TransportType == TransportType.Tcp ? m_TcpRow.RemoteAddress : string.Empty;

        /// <summary>
        /// The state.
        /// </summary>
        public string State => m_TransportType == TransportType.Tcp ? m_TcpRow.State.ToString() : string.Empty;

        /// <summary>
        /// The owning Pid.
        /// </summary>
        public int OwningProcessID => m_TransportType == TransportType.Tcp ? m_TcpRow.OwningProcessID : m_UdpRow.OwningProcessID;

        /// <summary>
        /// The owner process name.
        /// </summary>
        public string TcpOwnerProcessName => m_TcpRowProcessName;

        /// <summary>
        /// Import the Xml attributes.
        /// </summary>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Shared fields are written into both rows, so the values read correctly whichever
            // transport type is set, including when TransType is imported after them. Missing
            // attributes leave their fields unchanged.
            if (reader.HasAttribute("LocPort"))
            {
                m_TcpRow.dwLocalPort = reader.AttrToUInt32();
                m_UdpRow.dwLocalPort = m_TcpRow.dwLocalPort;
            }
            if (reader.HasAttribute("LocAddr"))
            {
                m_TcpRow.dwLocalAddr = reader.AttrToUInt32();
                m_UdpRow.dwLocalAddr = m_TcpRow.dwLocalAddr;
            }

            // Remote port, remote address and state exist only in the TCP row.
            if (reader.HasAttribute("RemPort"))
                m_TcpRow.dwRemotePort = reader.AttrToUInt32();
            if (reader.HasAttribute("RemAddr"))
                m_TcpRow.dwRemoteAddr = reader.AttrToUInt32();
            if (reader.HasAttribute("State"))
                m_TcpRow.dwState = reader.AttrToUInt32();

            if (reader.HasAttribute("OwnerPid"))
            {
                m_TcpRow.dwOwningPid = reader.AttrToInt32();
                m_UdpRow.dwOwningPid = m_TcpRow.dwOwningPid;
            }
            if (reader.HasAttribute("OwnerPn"))
                m_TcpRowProcessName = reader.AttrToString();
            if (reader.HasAttribute("TransType"))
            {
                string strEnum = reader.AttrToString();
                try
                {
                    // A TransType that won't parse is ignored and the previous type is kept.
                    // Enum.Parse also accepts numeric strings and alias names such as
                    // ConnectionOriented, which has the same value as Tcp.
                    m_TransportType = (TransportType)Enum.Parse(typeof(TransportType), strEnum);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Import the Xml elements.
        /// </summary>
        /// <returns>Whether the element is still to be read or not.</returns>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Returning false reports that no child element was consumed; all the state travels in
            // attributes.
            return false;
        }

        /// <summary>
        /// Export the Xml attributes.
        /// </summary>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Values are written exactly as stored: ports in the host order produced by IpHelper,
            // addresses as the network-order uint.
            if (m_TransportType == TransportType.Tcp)
                writer.WriteAttr("LocPort", m_TcpRow.dwLocalPort);
            else
                writer.WriteAttr("LocPort", m_UdpRow.dwLocalPort);

            if (m_TransportType == TransportType.Tcp)
                writer.WriteAttr("LocAddr", m_TcpRow.dwLocalAddr);
            else
                writer.WriteAttr("LocAddr", m_UdpRow.dwLocalAddr);

            // These three are always written, as zeros for a UDP wrapper, and import copies them
            // back into the TCP row unchanged.
            writer.WriteAttr("RemPort", m_TcpRow.dwRemotePort);
            writer.WriteAttr("RemAddr", m_TcpRow.dwRemoteAddr);
            writer.WriteAttr("State", m_TcpRow.dwState);

            if (m_TransportType == TransportType.Tcp)
                writer.WriteAttr("OwnerPid", m_TcpRow.dwOwningPid);
            else
                writer.WriteAttr("OwnerPid", m_UdpRow.dwOwningPid);

            writer.WriteAttr("OwnerPn", m_TcpRowProcessName);

            // The value is read back on import through Enum.Parse, so a name or number form of the
            // enum round-trips.
            writer.WriteAttr("TransType", m_TransportType);
        }

        /// <summary>
        /// Export the Xml elements.
        /// </summary>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
    }

    /// <summary>
    /// The MIB_TCPROW_OWNER_PID structure.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("MIB_TCPROW_OWNER_PID LocalAddress={LocalAddress} LocalPort={dwLocalPort} RemoteAddress={RemoteAddress} RemotePort={dwRemotePort} State={State} OwningProcess={dwOwningPid} {OwningProcessName}")]
    public struct MIB_TCPROW_OWNER_PID
    {
        /// <summary>
        /// Field order and 4-byte sizes match the native row, so Marshal.PtrToStructure maps it
        /// directly. Addresses keep network byte order, while IpHelper swaps the ports after
        /// reading.
        /// </summary>
        public uint dwState;
        public uint dwLocalAddr;
        public uint dwLocalPort;
        public uint dwRemoteAddr;
        public uint dwRemotePort;
        public int dwOwningPid;

        /// <summary>
        /// The local address.
        /// </summary>
        public string LocalAddress
        {
            get
            {
                // IPAddress(long) takes the first octet from the low byte, which matches a
                // network-order uint read on little-endian hardware. For example, the bytes 127 0
                // 0 1 give 127.0.0.1.
                System.Net.IPAddress address = new System.Net.IPAddress(dwLocalAddr);
                return address.ToString();
            }
        }

        /// <summary>
        /// The local port.
        /// </summary>
        public uint LocalPort => dwLocalPort;

        /// <summary>
        /// The remote address.
        /// </summary>
        public string RemoteAddress
        {
            get
            {
                System.Net.IPAddress address = new System.Net.IPAddress(dwRemoteAddr);
                return address.ToString();
            }
        }

        /// <summary>
        /// The remote port.
        /// </summary>
        public uint RemotePort => dwRemotePort;

        /// <summary>
        /// The owning process name.
        /// </summary>
        public string OwningProcessName
        {
            get
            {
                try
                {
                    // Looked up again on every read; a process that has exited makes
                    // GetProcessById throw, and the getter then returns an empty string.
                    System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById(dwOwningPid);
                    if (p != null)
                        return p.ProcessName;
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The owning process ID.
        /// </summary>
        public int OwningProcessID => dwOwningPid;

        /// <summary>
        /// The TCP row state.
        /// </summary>
        public TcpRowState State
        {
            get
            {
                // dwState holds the native TCP state code, cast directly to TcpRowState.
                TcpRowState state = TcpRowState.Unknown;
                try
                {
                    state = (TcpRowState)dwState;
                }
                catch
                {

                }
                return state;
            }
        }
    }

    /// <summary>
    /// The MIB_UDPROW_OWNER_PID structure.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("MIB_UDPROW_OWNER_PID LocalAddress={LocalAddress} LocalPort={dwLocalPort} OwningProcess={dwOwningPid} {OwningProcessName}")]
    public struct MIB_UDPROW_OWNER_PID
    {
        /// <summary>
        /// Three 4-byte fields in native order, 12 bytes per row, matching what
        /// GetAllUdpConnections steps over.
        /// </summary>
        public uint dwLocalAddr;
        public uint dwLocalPort;
        public int dwOwningPid;

        /// <summary>
        /// The local address.
        /// </summary>
        public string LocalAddress
        {
            get
            {
                System.Net.IPAddress address = new System.Net.IPAddress(dwLocalAddr);
                return address.ToString();
            }
        }

        /// <summary>
        /// The local port.
        /// </summary>
        public uint LocalPort => dwLocalPort;

        /// <summary>
        /// The owning process name.
        /// </summary>
        public string OwningProcessName
        {
            get
            {
                try
                {
                    System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById(dwOwningPid);
                    if (p != null)
                        return p.ProcessName;
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The owning process ID.
        /// </summary>
        public int OwningProcessID => dwOwningPid;
    }
}
