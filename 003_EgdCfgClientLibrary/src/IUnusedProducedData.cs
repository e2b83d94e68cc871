namespace EgdCfgClientLibrary
{
  public interface IUnusedProducedData
  {
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }
    void ClearLastError();
    bool IsError();

    /// <summary>
    /// When true, documents are validated before the report is built.
    /// </summary>
    bool ValidateDocuments { get; set; }
    string XmlUnusedContent { get; }

    string HTMLUnusedReport();

    // Filters on EGD Collection Name (<CollectionName>).  Setting this will cause the reports
    // to only include consumed variables made part of the EGD Collection name.  We assume
    // unsorted configuration documents are checked in at Repository startup.
    string EgdCollectionName { get; set; }
    /// <summary>
    /// False until EgdCollectionName has been set, and then reports are filtered by it.
    /// </summary>
    bool IsEgdCollectionNameDefined { get; }

    // Issue a report given a producer ID, for all variables, using what has been
    // installed in the local repository.  I.e., the sandbox method. Especially useful
    // for implementing consumer refactor after an incremental action triggered by
    // where used being issued first.
    void GetSingleProducerUnusedProducedData(IEgdCfgClient client, string producerId);
  }
}
