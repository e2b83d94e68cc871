namespace EgdCfgClientLibrary
{
  // Binding:
  // After validation of a consumed has occurred, validation errors are encountered, and the document
  // is put into the repository, binding to produced variables can be done. This is the Consumed document
  // is bound to the produced document, as indicated by the producer ID and exchange ID being known to exist
  // in other documents in the repository, as known by collecting the produced documents.

  public interface IBindConfig
  {
    /// <summary>
    /// Each operation records its outcome here; call ClearLastError before a new operation so an
    /// old failure is not read again.
    /// </summary>
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }
    void ClearLastError();
    bool IsError();

    int ValidationErrorQty { get; }
    int ValidationWarningQty { get; }

    // Feedback methods after validation is perfomed.
    string[]  ValidationResults();
    IEgdValidationResult[] ValidationObjErrors { get; }
    string ConsumedDocXMLString { get; }

    /// <summary>
    /// Must be set before a Bind call for it to affect that call.
    /// </summary>
    bool FlexibleExchanges        { get; set; }
    /// <summary>
    /// Consumed documents can only be bound once they have been validated and stored, so their
    /// producer and exchange IDs match produced documents already in the repository.
    /// </summary>
    void BindDocFromServer(IEgdCfgClient client, string producerId);
    void BindDocFromFile(IEgdCfgClient client, string sourceFileName);
    void BindDocFromString(IEgdCfgClient client, string xmlSource);

    bool ValidateObjectFromRepository { get; set; }
  }
}
