using EgdCfgClientLibrary;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig {
  /// <summary>
  /// The GE symbol table of a device (document GeSymbolTable): an EGD symbol table whose Device
  /// element also carries the recorder classes, the DSP device info and the diagnostic message
  /// definitions, written the way EgdSymbolTableDelta writes them.
  /// </summary>
  public class BrabeLorSymbolTable : EgdSymbolTable, IGeSymbolTable {
    public new const string XmlElementName = "BrabeLorSymbolTable";

    /// <summary>
    /// When true, the recorder, DSP and diagnostic sections are read past without being imported,
    /// for tables and deltas alike.
    /// </summary>
    public static bool GeSymbolTableAvoidNonDeviceAndSymbolImportsForLighterMemory = false;

    protected BrabeLorRecorderInfo m_GeRecorderInfo = new BrabeLorRecorderInfo();
    protected BrabeLorDspDeviceInfo m_GeDspDeviceInfo = new BrabeLorDspDeviceInfo();
    protected BrabeLorDiagnoticMsgDefs m_GeDiagnosticMsgDefs = new BrabeLorDiagnoticMsgDefs();

    static BrabeLorSymbolTable() {
      XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSymbolTable), XmlElementName);
    }

    public BrabeLorSymbolTable() {
    }

    public override EgdConfigDocType DocType {
      get { return EgdConfigDocType.GeSymbolTable; }
    }

    public BrabeLorRecorderInfo GeRecorderInfo {
      get { return m_GeRecorderInfo; }
      set { m_GeRecorderInfo = value; }
    }

    public BrabeLorDspDeviceInfo GeDspDeviceInfo {
      get { return m_GeDspDeviceInfo; }
      set { m_GeDspDeviceInfo = value; }
    }

    public BrabeLorDiagnoticMsgDefs GeDiagnoticMsgDefs {
      get { return m_GeDiagnosticMsgDefs; }
      set { m_GeDiagnosticMsgDefs = value; }
    }

    /// <summary>
    /// Reads the three device sections of the Device element; any other element goes to the base.
    /// </summary>
    public override bool ImportXmlElement(IXmlTextReaderEx reader) {
      string name = reader.Name;
      if (name != "GeRecorderInfo" && name != BrabeLorDspDeviceInfo.XmlElementName && name != BrabeLorDiagnoticMsgDefs.XmlElementName)
        return base.ImportXmlElement(reader);

      if (GeSymbolTableAvoidNonDeviceAndSymbolImportsForLighterMemory) {
        for (string el = reader.FirstChild(); el != null; el = reader.NextChild()) {
          // skip the child elements without importing them
        }
      }
      else if (name == "GeRecorderInfo")
        reader.Import(m_GeRecorderInfo = new BrabeLorRecorderInfo());
      else if (name == BrabeLorDspDeviceInfo.XmlElementName)
        reader.Import(m_GeDspDeviceInfo = new BrabeLorDspDeviceInfo());
      else
        reader.Import(m_GeDiagnosticMsgDefs = new BrabeLorDiagnoticMsgDefs());
      return true;
    }

    protected override void ExportDeviceElements(IXmlTextWriterEx writer) {
      if (m_GeRecorderInfo != null)
        writer.Export(m_GeRecorderInfo, "GeRecorderInfo");
      if (m_GeDspDeviceInfo != null)
        writer.Export(m_GeDspDeviceInfo, BrabeLorDspDeviceInfo.XmlElementName);
      if (m_GeDiagnosticMsgDefs != null)
        writer.Export(m_GeDiagnosticMsgDefs, BrabeLorDiagnoticMsgDefs.XmlElementName);
    }
  }
}
