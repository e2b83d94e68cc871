/*
 * Validates one configuration document taken from the server, a string or a file. Error and
 * warning counts and results are read back afterwards, with failures reported through the shared
 * error members.
 */
namespace EgdCfgClientLibrary
{
  public interface IValidate
  {
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }
    void ClearLastError();
    bool IsError();

    int ValidationErrorQty    { get; }
    int ValidationWarningQty  { get; }

    // Feedback methods after validation is perfomed.
    string[]  ValidationResults();
    string    XmlValidationResults { get; }

    // Parametric validation
    void ValidateDocFromServer(IEgdCfgClient cfg, EgdConfigDocType doc, string producerID);
    void ValidateDocFromString(string xmlSource, EgdConfigDocType docType);
    void ValidateDocFromFile(EgdConfigDocType docType, string sourceFileName);
  }
}
