/*
 * Extends the reader with lookup by device name, a choice of local copy, and whole-repository
 * operations against the EGD configuration server. The server operations take an error context and
 * a progress reporter and return a bool, and ConnectionToEgdCfgServerFailed lets callers subscribe
 * to server connection failures through EgdServerPutGetErrorHandler.
 */
namespace CalleRia.EgdConfig
{
    using System;

    using EgdCfgClientLibrary;
    using QuataTro.Automation;

    public interface IEgdRepositoryReaderEx : IEgdRepositoryReader, IHasLastError, IEgdRepositoryReaderWithPrivateFormatSpecSets
    {
        IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, string deviceName);        
        IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, string deviceName, bool localCopy);
        IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId, bool localCopy);
        
        event EgdServerPutGetErrorHandler ConnectionToEgdCfgServerFailed;

        bool EqualizeEgdCfgServer(object errorContext, IProgress progress);

        bool PutAllDocumentsToCfgServer(object errorContext, bool deleteAllDevicesInServerFirst, IProgress progress);

        bool MasterSymboltableAbsentFromEgdCfgServer { get; }
        IEgdConfigurationSummary GetServerSummary(bool forceGetFromServer);
    }
}
