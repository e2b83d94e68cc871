/*
 * Read side of a repository: fetch a document by type and producer id, read repository properties,
 * compare with a server.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdRepositoryReader : IHasLastError
    {
        IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId);

        IEgdRepositoryProperties GetRepositoryProperties();

        bool CompareRepositories(out EgdNodeDiff[] nodeDiffs, IEgdCfgClientDotNet serverRepositoryReader);
    }
}
