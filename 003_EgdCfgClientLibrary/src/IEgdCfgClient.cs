namespace EgdCfgClientLibrary
{
  /// <summary>
  /// This class is the main programming interface to the EGD Configuration library for SFI and later SOAFI products.
  /// It provides operations to push and pull documents to and from a client to the server, and to locally manage documents
  /// in a local sandbox.
  /// </summary>
  public interface IEgdCfgClient
  {
    /// <summary>
    /// The values below reflect the most recent operation, so read LastError before calling
    /// anything else.
    /// </summary>
    string EGDSpecVersion { get; }
    IEgdCredentials Credentials { get; }
    IEgdHttpClient Server { get; }
    /// <summary>
    /// When false the calls below act only on the local repository under LocalRootDirectory.
    /// </summary>
    bool UseServer               { get; set; }
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }
    void ClearLastError();
    bool IsError();
    /// <summary>
    /// set/get the path to the local document repository, from the native point of view.
    /// </summary>
    string LocalRootDirectory    { get; set; }
    /// <summary>
    /// Active and MirrorServer decide whether local changes are also sent to the server.
    /// </summary>
    bool Active                  { get; set; }
    bool MirrorServer            { get; set; }

    /// <summary>
    /// Invokes the HTTP PUT protocol passing a configuration document by given type and document ID from local file.  This
    /// method calls the server, if enabled, even if InvokingClient is the server host.  This is so the server may do validation and lookup on
    /// the document.
    /// </summary>
    /// <param name="docType"></param>
    /// <param name="producerId"></param>
    /// <param name="overwrite"></param>
    void PutFile(EgdConfigDocType docType, string producerId, string sourceFileName, bool overwrite);

    /// <summary>
    /// Puts a document content into the given location.
    /// </summary>
    /// <param name="docType"></param>
    /// <param name="producerId"></param>
    /// <param name="xmlContent"></param>
    /// <param name="overwrite"></param>
    void PutString(EgdConfigDocType docType, string producerId, string xmlContent, bool overwrite);

    /// <summary>
    /// This method will obtain a document of the given type *FROM THE HOST* and store it in the given native file location.
    /// </summary>
    /// <param name="docType"></param>
    /// <param name="producerId"></param>
    /// <param name="destFileName"></param>
    void GetFile(EgdConfigDocType docType, string producerId, string destFileName);

    /// <summary>
    /// Returns the document text rather than writing it to a file; failures are reported through
    /// LastError.
    /// </summary>
    string GetString(EgdConfigDocType docType, string producerId);

    /// <summary>
    /// Delete a config file associated with the device by docType, at the client, and if connected to the server, also remotely.
    /// </summary>
    /// <param name="docType"></param>
    /// <param name="producerId"></param>
    /// <returns>bool true</returns>
    bool DeleteFile(EgdConfigDocType docType, string producerId);

    /// <summary>
    /// Deletes an entire device, as defined by the common producer id, and all configs associated.
    /// </summary>
    bool DeleteDevice(string producerId);

    /// <summary>
    /// Deletes all devices configuration.
    /// </summary>
    /// <returns></returns>
    bool DeleteAllDevices();

    /// <summary>
    /// Formats a standard summary string valid for .csv content.
    /// </summary>
    /// <returns></returns>
    string GetSummary();

    /// <summary>
    /// I think this will overload the expectation of the client state in COM-land to be destroyed.
    /// </summary>
    void Dispose();

    /// <summary>
    /// Each returns true on success and copies a single document in the direction its name gives.
    /// </summary>
    bool SyncServerToLocal(EgdConfigDocType docType, string producerId);
    bool SyncLocalToServer(EgdConfigDocType docType, string producerId);
    /// <summary>
    /// Asks the server for the version of its responder, which is why it needs a connection.
    /// </summary>
    string RetrieveResponderVersion();
  }
}
