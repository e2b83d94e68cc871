/*
 * Finds where one producer's data, or a single variable of it, is used, with the result read as
 * XML and an optional collection name filter.
 */
using System;

namespace EgdCfgClientLibrary
{
  public interface IWhereUsedProducedData
  {
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }
    void ClearLastError();
    bool IsError();

    bool ValidateDocuments { get; set; }
    string XmlWhereUsed { get; }
    string EgdCollectionName { get; set; }
    bool IsEgdCollectionNameDefined { get; }

    
    void SingleProducerWhereUsed(IEgdCfgClient client, String producerId);
    void SingleProducerSingleVariableWhereUsed(IEgdCfgClient client, String producerId, String varName);
  }
}
