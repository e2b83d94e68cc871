namespace EgdCfgClientLibrary
{
  public interface IEgdHttpClient
  {
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }

    void ClearLastError();
    bool IsError();
    bool UseProxy               { get; set; }

    /// <summary>
    /// BaseUrl is built from the IP address, port and base path.
    /// </summary>
    string ServerIpAddress      { get; set; }
    int ServerPort              { get; set; }
    string ServerBasePath       { get; set; }  // Should always be /config for this MDN config protocol.
    string BaseUrl              { get; }
    /// <summary>
    /// Read from the registry together with the other settings when LoadFromRegistry is called.
    /// </summary>
    int Timeout                 { get; set; }
    string UserAgent            { get; set; }
    bool Active                 { get; set; }

    // These 2 methods revert the client to a state as if new if load fails.
    bool SaveToRegistry();
    /// <summary>
    /// A failed load resets every setting to its default, so check the result before relying on the
    /// values.
    /// </summary>
    bool LoadFromRegistry();

    // If this is set before calling EgdCfgClient methods, any non-authoritative response from the server
    // will automatically be treated as an error, thus make life easier for client users.
    bool TreatNonAuthoritativeAsError { get; set; }

    // Will return 0 till a network trans action has occurred that returned an HTTP status.
    int LastHttpStatus { get; }
  }
}
