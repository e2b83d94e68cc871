namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;

    using EgdCfgClientLibrary;

    /// <summary>
    /// The address list of a node, which can be resolved to endpoints and ranked for the best
    /// match.
    /// </summary>
    public interface IEgdIPAddressCollection : ICollection
    {
        IEgdIPAddress this[int index] { get; }

        IEgdIPAddress Add();

        IEgdIPAddress Add(string hostName, string address);

        IEgdIPAddress Add(IEgdIPAddress egdIpAddress);

        void AddRange(IEgdIPAddress[] egdIpAddresses);

        void Clear();

        void Copy(IEgdIPAddressCollection other);

        void CopyTo(IEgdIPAddress[] array, int arrayIndex);

        void Remove(IEgdIPAddress ipAddress);

        IEgdIPAddress[] ToArray();

        void SortAddresses();

        /// <summary>
        /// Turns all the ip addresses in IpAddresses collection into the corresponding IPEndPoints.  LOCALHOST is not included.
        /// </summary>
        /// <param name="skipLocalhost"> Chose whether to skip 127.0.0.1 localhost address or not.  </param>
        /// <param name="catchExceptions"> If an exception occurs when processing an IP Address, pass it out by returning
        /// null if "catchExceptions" is false.  Otherwise catch the exception and store the string the exception in the 
        /// ReslovedString member of the array.  Therefore, if an exception occurs, the Address member of the resultant 
        /// IPEndPoint will be null and the ReslovedString member of the array will be filled with the exception 
        /// string.
        /// </param>
        /// <returns>
        /// IPEndPoint[] array</returns>
        IPEndPoint[] Resolve(bool skipLocalhost, bool catchExceptions);

        /// <summary>
        /// Turns all the ip addresses in IpAddresses collection into the corresponding IPEndPoints.
        /// </summary>
        /// <param name="skipLocalhost"> Chose whether to skip 127.0.0.1 localhost address or not.  </param>
        /// <param name="catchExceptions"> If an exception occurs when processing an IP Address, pass it out by returning
        /// null if "catchExceptions" is false.  Otherwise catch the exception and store the string the exception in the 
        /// ReslovedString member of the array.  Therefore, if an exception occurs, the Address member of the resultant 
        /// IPEndPoint will be null and the ReslovedString member of the array will be filled with the exception 
        /// string.
        /// </param>
        /// <param name="hostNameHasPriority"> If true, then first attempt to use the hostName DNS lookup.  If this 
        /// fails then use the "address" field.  If false, only try to use the "address" field.
        /// </param>
        /// <returns>
        /// IPEndPoint[] array</returns>
        IPEndPoint[] Resolve(bool skipLocalhost, bool catchExceptions, bool hostNameHasPriority);

        /// <summary>
        /// BestIndex selects the preferred entry among the addresses.
        /// </summary>
        int BestIndex { get; set; }

        IEgdIPAddress[] BestAddresses { get; }
    }
}
