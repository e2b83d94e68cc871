/*
 * Declares how two EGD configuration documents are compared: both from files, or a file or XML
 * string checked against the document fetched through a client by producer ID and type. Results
 * are read back afterwards from the difference, count and signature members, and failures from the
 * shared error members.
 */
namespace EgdCfgClientLibrary
{
  public interface ICompareConfig
  {
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }
    void ClearLastError();
    bool IsError();

    string DocumentDifferencesSummary { get; set; }
    bool ValidateDocuments { get; set; }
    string Document1Description { get; set; }
    string Document2Description { get; set; }
    string Doc1Column { get; set; }
    string Doc2Column { get; set; }

    string XmlDifferences { get; }
    string HtmlDifferences { get; }
    int Count { get; }
    ICompareSignatureResult[] IncrementSignatureIndications { get; }

    void CompareUsingFiles(EgdConfigDocType docType, string file1, string file2);
    void CompareUsingClient(IEgdCfgClient client, string file1, string producerId, EgdConfigDocType docType);
    void CompareStringUsingClient(IEgdCfgClient client, string xmlContent1, string producerId, EgdConfigDocType docType);
  }
}
