namespace CalleRia.EgdConfig
{
    using System.Net;

    /// <summary>
    /// A node reached over UDP/IP, holding its addresses and their resolved endpoints.
    /// </summary>
    public interface IEgdUdpIpNode
    {
        string Name { get; set; }

        uint ProducerId { get; set; }

        IEgdIPAddressCollection IPAddresses { get; }

        /// <summary>
        /// Expensive DNS lookup.
        /// </summary>
        IPEndPoint[] ResolvedIPEndPoints { get; }

        /// <summary>
        /// True once ResolvedIPEndPoints has run, so the DNS lookup need not be repeated.
        /// </summary>
        bool IPEndPointsResolved { get; }

        /// <summary>
        /// Clears (deletes) the IPResolvedEndPoints array.  
        /// </summary>
        void ClearResolvedIPEndPoints();
    }
}
