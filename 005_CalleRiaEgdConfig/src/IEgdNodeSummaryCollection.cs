namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Can be looked up either by producer ID or by node name.
    /// </summary>
    public interface IEgdNodeSummaryCollection : ICollection
    {
        IEgdNodeSummary this[uint producerId] { get; }

        IEgdNodeSummary this[string nodeName] { get; }

        IEgdNodeSummary Add(string nodeName, uint producerId);

        /// <summary>
        /// Returns the EgdNodeSummary that matches the producerId argument
        /// </summary>
        /// <param name="producerId">Matches on EgdNodeSummary.ProducerId. If there is no match, the a new
        /// EgdNodeSummary is created with ProducerId=producerID and ConfigTime=null, and ModifiedTime=null.
        /// </param>
        /// <returns>
        /// The egd node summary.
        /// </returns>
        IEgdNodeSummary EnsureExists(uint producerId);

        /// <summary>
        /// Empties the whole summary collection.
        /// </summary>
        void Clear();

        bool Contains(string nodeName);

        bool Contains(uint producerId);

        void CopyTo(IEgdNodeSummary[] array, int arrayIndex);


        void Remove(IEgdNodeSummary nodeSummary);

        IEgdNodeSummary[] ToArray();
    }
}
