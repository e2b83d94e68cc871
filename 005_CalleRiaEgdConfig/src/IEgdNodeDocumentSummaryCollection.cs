/*
 * Document summaries for one node, indexed by document type. Add, Update and the two single-time
 * updates each return the summary they touch, so the caller can read it without a second lookup.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;

    using EgdCfgClientLibrary;

    public interface IEgdNodeDocumentSummaryCollection : ICollection
    {
        IEgdNodeDocumentSummary this[EgdConfigDocType docType] { get; }

        IEgdNodeDocumentSummary Add(EgdConfigDocType docType, IEgdTimeSpec cfgTime, IEgdTimeSpec modTime);

        IEgdNodeDocumentSummary Update(
            EgdConfigDocType docType,
            IEgdTimeSpec cfgTime,
            IEgdTimeSpec modTime);

        /// <summary>
        /// Takes only the configuration time for docType; UpdateModifiedTime is the counterpart for
        /// the modified time.
        /// </summary>
        IEgdNodeDocumentSummary UpdateCfgTime(EgdConfigDocType docType, IEgdTimeSpec cfgTime);

        IEgdNodeDocumentSummary UpdateModifiedTime(
            EgdConfigDocType docType,
            IEgdTimeSpec modTime);

        void Clear();

        bool Contains(EgdConfigDocType docType);

        void CopyTo(IEgdNodeDocumentSummary[] array, int arrayIndex);

        void Remove(EgdConfigDocType docType);

        IEgdNodeDocumentSummary[] ToArray();

        IEgdNodeDocumentSummaryCollection DeepClone();
    }
}
