/*
 * A writable repository adding put and delete to the read interface, keyed by document type and
 * producer id; deletes return a bool.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdRepository : IEgdRepositoryReader, IHasLastError
    {
        void PutObject(
             IStandardEgdXmlDocument docObj,
             EgdConfigDocType docType,
             uint producerId,
             bool overwrite);

        bool DeleteDocument(EgdConfigDocType docType, uint producerId);

        bool DeleteDevice(uint producerId);

        bool DeleteAllDevices();
    }
}
