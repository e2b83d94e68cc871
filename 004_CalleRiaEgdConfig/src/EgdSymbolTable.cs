using System;
using System.Collections;
using System.Collections.Generic;

using EgdCfgClientLibrary;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig {
  /// <summary>
  /// Represents a set of EGD symbols that can be exchanged between another device.
  /// Each symbol in the table has a separate set of parameters that are exchanged
  /// on a cyclic basis between two device using EGD.
  /// </summary>
  /// <example>
  /// <!-- EGD symbol table XML element structure -->
  /// <EgdSymbolTable>...<EgdSymbolTable>
  /// </example>
  [System.Diagnostics.DebuggerDisplay("EgdSymbolTable ProducerId={ProducerId} Name={Name} CfgSecs={ConfigTime.Seconds}")]
  public class EgdSymbolTable : EgdSymbolTableBase, IEgdSymbolTable {

    //------------------------------------------------------------------- Construction
    static EgdSymbolTable() {
      // Registered in the static constructor so the XML layer can map the root element name to
      // this type before any instance is read.
      XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdSymbolTable), XmlElementName);
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    public EgdSymbolTable() {
      // Keys compare case-insensitively under the current culture, so "Pump1" and "PUMP1" name the
      // same symbol. Adding one after the other throws ArgumentException.
      m_Symbols = new Dictionary<string, IEgdSymbol>(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
    }

    //------------------------------------------------------------------- Configuration Methods

    public override IEgdValidationResult[] Validate() {
      // Table-level results come first, then each symbol appends its own results to the same list
      // in dictionary order.
      ArrayList vr = new ArrayList();
      vr.AddRange(base.Validate());
      //Validate symbols
      foreach (object curObj in this) {
        if (curObj != null) {
          // Every entry must be an EgdSymbol. Any other IEgdSymbol implementation throws
          // InvalidCastException here.
          EgdSymbol s = (EgdSymbol)curObj;
          s.Validate(vr);
        }
      }
      return (IEgdValidationResult[])vr.ToArray(typeof(IEgdValidationResult));
    }

    //-------------------------------------------------------------------   Properties
    public override bool MustHaveProducerId {
      get { return true; }
    }

    //-------------------------------------------------------------------   Symbols Table
    /// <summary>
    /// Read access to the IEgdSymbol objects in this table.  This is the
    /// recommended way to get a reference to an existing symbol in the
    /// table.
    /// </summary>
    /// <param name="name">The unique string identifier for the symbol</param>
    /// <returns>A reference to the requested symbol or null</returns>
    public IEgdSymbol this[string name] {
      get {
        IEgdSymbol sym;
        // Gives null for an unknown name instead of throwing. A null name still throws from the
        // dictionary.
        m_Symbols.TryGetValue(name, out sym);
        return sym;
      }
    }// this[]

    /// <summary>
    /// Factory method for Symbols
    /// </summary>
    /// <param name="name">Name string</param>
    /// <returns>A reference to the newly created symbol</returns>
    public IEgdSymbol Add(string name) {
      // Owner is set before insertion. A duplicate name throws after the symbol is built and
      // leaves the table unchanged.
      EgdSymbol newSym = new EgdSymbol(name);
      newSym.Owner = this.Device;
      m_Symbols.Add(name, newSym);
      return newSym;
    }// Add()
    public void Add(IEgdSymbol sym) {
      ((EgdSymbol)sym).Owner = this.Device;
      m_Symbols.Add(sym.Name, sym);
    }// Add()
    public void Remove(string name) {
      // Removing a name that is not present does nothing.
      if (m_Symbols.ContainsKey(name))
        m_Symbols.Remove(name);
    }

    public bool Contains(string name) {
      return m_Symbols.ContainsKey(name);
    }

    public int Count {
      get { return (m_Symbols.Count); }
    }

    public void Clear() {
      m_Symbols.Clear();
    }// Clear()

    //-------------------------------------------------------------------   Device Info
    #region Device Info

    public BrabeLorDeviceInfo GeDeviceInfo {
      get {
        //Lazy creation of GeDeviceInfo
        if (m_GeDeviceInfo == null) {
          m_GeDeviceInfo = new BrabeLorDeviceInfo();
          if (HasConfigExtensions) {
            foreach (IEgdConfigExtension ext in ConfigExtensions) {
              // Only the first ProdDevInfo extension is read, and the getter returns right after
              // it.
              if (ext.Company == "http://pdweb.salem.ge.com" && ext.ExtensionCode == "ProdDevInfo") {
                try {
                  XmlReaderEventHandler eh = new XmlReaderEventHandler(this.OnCfgExtensionReaderEvent);
                  XmlDocReader.ReadString(ext.InnerXml, eh, m_GeDeviceInfo);
                }
                catch (Exception e) {
                  // A read failure is traced, not thrown. The default or partly filled info is
                  // still cached, so later reads do not retry.
                  CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for symbol table description.  Exeception was:  " + e.ToString());
                }
                return m_GeDeviceInfo;
              }
            }//foreach
          }//if HasConfigExtensions
        }
        return m_GeDeviceInfo;
      }
    }
    private void OnCfgExtensionReaderEvent(object obj, IXmlReaderEventArgs args) {
      switch (args.Reason) {
        case XmlEventReason.UnrecognizedElement:
          //mark it as not an error, we are going to ignore extension elements we don't understand
          args.IsError = false;
          break;
        default:
          break;
      }
    }

    //Add Device Info options
    public virtual bool EnableAliasDevicePrefix {
      // Setting an option creates the device info on demand. It is written out on export only if
      // it then differs from the defaults.
      get { return this.GeDeviceInfo.EnableAliasDevicePrefix; }
      set { this.GeDeviceInfo.EnableAliasDevicePrefix = value; }
    }
    public virtual bool FFAlertsDefined {
      get { return this.GeDeviceInfo.FFAlertsDefined; }
      set { this.GeDeviceInfo.FFAlertsDefined = value; }
    }
    #endregion Device Info

    //-------------------------------------------------------------------   Enumerator

    /// <summary>
    /// Enumerator for the symbol objects in this table
    /// </summary>
    /// <returns>An instance of a symbol table enumerator</returns>
    public IEnumerator GetEnumerator() {
      // Dictionary value order is not specified. ExportXml sorts its own copy for a stable file
      // order.
      return m_Symbols.Values.GetEnumerator();
    }

    //-------------------------------------------------------------------   XML
    #region XML

    #region IStandardEgdXmlDocument Members
    public virtual IStandardEgdXmlDocument ImportHeaderFromXml(IXmlTextReaderEx reader) {
      // Reads only the header: the first Device element supplies Name and ProducerId, and the
      // method returns before any symbols are read.
      for (string tag = reader.FirstChild(); tag != null; tag = reader.NextChild()) {
        if (tag != XmlElementName) {
          // Any other top-level element is reported, and the method returns null.
          reader.ReportIncorrectClassType(tag, XmlElementName, this.GetType());
          return null;
        }

        // Import the XML attributes first
        ImportXmlAttributes(reader);

        // Import XML element header
        for (string el = reader.FirstChild(); el != null; el = reader.NextChild()) {
          if (reader.Name == "Device") {
            if (reader.HasAttribute("Name"))
              this.Name = reader.AttrToString();
            // ProducerId is read whether or not a Name attribute is present.
            this.ProducerId = reader.AttrToUInt32("ProducerId");
            return this;
          }

          // Allow the base class to handle the XML element
          if (!base.ImportXmlElement(reader))
            reader.SkipUnrecognizedElement();
        }
      }
      return this;
    }
    #endregion

    /// <summary>
    /// Read Only prop to determine if this table has unique device info to export.
    /// </summary>
    private bool HasBrabeLorDeviceInfoConfigExtension {
      get {
        BrabeLorDeviceInfo info = GeDeviceInfo;
        if (info == null)
          return false;
        //if it has information show by comparing it to a newly created version.  For some reason
        // reflection doesn't work for comparing
        string newDev = XmlDocWriter.WriteToString(new BrabeLorDeviceInfo(), null, false);
        string oldDev = XmlDocWriter.WriteToString(info, null, false);
        return (string.Compare(newDev, oldDev, false) != 0);
      }
    }

    public override object ImportXml(IXmlTextReaderEx reader) {
      // Import the XML attributes first
      ImportXmlAttributes(reader);

      // Import XML elements
      for (string el = reader.FirstChild(); el != null; el = reader.NextChild()) {
        if (reader.Name == "Device") { //Old XSD style
          if (reader.HasAttribute("Name"))
            this.Name = reader.AttrToString();
          this.ProducerId = reader.AttrToUInt32("ProducerId");

          // A subscriber to the static event can choose to load only format specs. With no
          // subscriber, the value from an earlier import is kept.
          if (ImportFormatSpecsSelect != null) {
            FormatSpecOnlyImportRequestArgs args = new FormatSpecOnlyImportRequestArgs(this);
            ImportFormatSpecsSelect(args);
            this.m_LoadFormatSpecsOnly = args.LoadFormatSpecsOnly;
          }

          for (string ell = reader.FirstChild(); ell != null; ell = reader.NextChild()) {
            // Resolve element name ambiguity when nesting elements of the same name.
            if (ell == "FormatSpecificationSetList") {
              m_FormatSpecificationSets = new EgdFormatSpecificationSetList();
              m_FormatSpecificationSets.ImportXmlAttributes(reader);
              for (string cfgEl = reader.FirstChild(); cfgEl != null; cfgEl = reader.NextChild()) {
                m_FormatSpecificationSets.ImportXmlElement(reader);
              }
            }
            else if (ell == "Symbols") {
              // Symbols are cleared even when only format specs are loaded, so the table ends up
              // empty in that mode.
              m_Symbols.Clear();
              for (string varEl = reader.FirstChild(); varEl != null; varEl = reader.NextChild()) {
                // Children are still iterated so the reader moves past the whole element.
                if (m_LoadFormatSpecsOnly) continue;
                if (varEl == "Var") {
                  EgdSymbol newSym = new EgdSymbol();
                  newSym.Owner = this.Device;
                  newSym.ImportXml(reader);
                  // A duplicate name in the file, compared case-insensitively, throws
                  // ArgumentException.
                  m_Symbols.Add(newSym.Name, newSym);
                }
              }
            }
            else {
              if (m_LoadFormatSpecsOnly) {
                // Consumes the element's children without importing them, which skips the element.
                for (string cfgEl = reader.FirstChild(); cfgEl != null; cfgEl = reader.NextChild()) {
                  //just move to next element
                }
              }
              else {
                // Allow the base class, or a derived table's own Device elements, to handle the XML element
                if (!ImportXmlElement(reader))
                  reader.SkipUnrecognizedElement();
              }
            }
          }
        }
        else {
          // Allow the base class to handle the XML element
          if (!base.ImportXmlElement(reader))
            reader.SkipUnrecognizedElement();
        }
      }
      return this;
    }

    /// <summary>
    /// Writes a derived table's own elements at the end of the Device element.
    /// </summary>
    protected virtual void ExportDeviceElements(IXmlTextWriterEx writer) {
    }

    public bool LoadFormatSpecsOnly {
      get { return m_LoadFormatSpecsOnly; }
    }


    //----------------------------------------
    //XML Specific
    //-------------------
    //Export

    private void ExportDeviceInfoConfigExtension() {
      // Written only when the info differs from the defaults. Otherwise an existing extension is
      // left as it is.
      if (this.HasBrabeLorDeviceInfoConfigExtension) {
        string newXml = XmlDocWriter.WriteToString(this.GeDeviceInfo, null, false);
        //figure out if it already exists
        IEgdConfigExtension cfgCustomize = null;
        if (this.HasConfigExtensions) {
          foreach (IEgdConfigExtension ext in this.ConfigExtensions) {
            if (ext.Company == "http://pdweb.salem.ge.com" && ext.ExtensionCode == "ProdDevInfo") {
              cfgCustomize = ext; //found it, need to overwrite
              break;
            }
          }
        }
        //if we didn't find it, create a new one
        if (cfgCustomize == null) {
          // The extension is created here so that ExportConfigExtensions at the end of ExportXml
          // writes it.
          cfgCustomize = ConfigExtensions.Add("http://pdweb.salem.ge.com", "ProdDevInfo");
        }
        //assign the xml to it
        cfgCustomize.InnerXml = newXml;
      }
    }


    public override void ExportXml(IXmlTextWriterEx writer) {
      // Must run before ExportConfigExtensions so the refreshed device info is part of the
      // extensions written.
      ExportDeviceInfoConfigExtension();
      ExportXmlAttributes(writer);

      // Export nested XML objects and elements
      writer.WriteStartElement("Device");
      writer.WriteAttr("Name", this.Name);
      writer.WriteAttr("ProducerId", this.ProducerId);

      if (this.HasFormatSpecs) {
        writer.Export(m_FormatSpecificationSets, "FormatSpecificationSetList");
      }
      if (m_Symbols.Count > 0) {
        writer.WriteStartElement("Symbols");
        IEgdSymbol[] symAr = new IEgdSymbol[m_Symbols.Count];
        m_Symbols.Values.CopyTo(symAr, 0);
        // Symbols must be comparable. Sorting makes the file order independent of dictionary
        // order.
        Array.Sort(symAr);
        foreach (IEgdSymbol symInterface in symAr) {
          EgdSymbol symbol = (EgdSymbol)symInterface;
          writer.WriteStartElement("Var");
          symbol.ExportXml(writer);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();// </Symbols> to match <Symbols> tag
      }
      ExportDeviceElements(writer);
      writer.WriteEndElement(); // Finish </Device>

      ExportConfigExtensions(writer);
    }

    #endregion XML

    #region ICsvAble
    /// <summary>
    /// Converts this object to the representation provided in the attached ICsvData container
    /// </summary>
    /// <param name="csvData">A container holding data in csv format</param>
    /// <param name="errorHandler">An event handler for processing error in conversion</param>
    /// <returns>A reference to csvData which may be the same memory or a new copy</returns>
    public override object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler) {
      base.CsvToObject(csvData, errorHandler);
      if (csvData.Contains("SymName")) {
        // Each data row starting at index 0 describes one symbol.
        csvData.Index = 0;
        // Add all of its direct symbol attributes
        while (csvData.Index < csvData.MaxDataCount) {
          string symName = ""; //At least whitespace for empty string
          object nameObj = CsvFileUtility.ReadCsvColumnItem("SymName", csvData, csvData.Index, typeof(string), errorHandler, this);
          //check the returned value
          if ((nameObj != null) && nameObj.GetType() == typeof(string)) {
            symName = (string)nameObj;
          }
          // A row with no name is reported and skipped, and the index still advances.
          if (symName.Length == 0) {
            if (errorHandler != null) {
              CsvErrorEventArgs errArgs = new CsvErrorEventArgs(this, "", CsvErrorType.InvalidRequiredDataItem, csvData.LineNumber(csvData.Index), csvData.ColumnNumber("SymName"), "SymName", symName);
              errorHandler(this, errArgs);
            }
            csvData.Index++;
            continue;
          }
          // A name seen before, compared case-insensitively, updates the existing symbol, so
          // repeated rows merge into one symbol.
          if (!this.Contains(symName)) {
            this.Add(symName);
          }
          // The symbol must implement ICsvAble. Otherwise csvAble is null and the next call
          // throws.
          ICsvAble csvAble = this[symName] as ICsvAble;
          csvAble.CsvToObject(csvData, errorHandler);
          csvData.Index++;
        }
      }//if this csvData has a SymName column
      return this;
    }

    /// <summary>
    /// Converts the object (and all its contained objects) to an ICsvData media independent container.
    /// </summary>
    /// <param name="columnNames">An array of column names that should be included, anything else is ignored in the return object.</param>
    /// <returns>A reference to a object which supports the ICsvData interface and contains all the data for this object.</returns>
    public override ICsvData GetCsvData(string[] columnNames) {
      ICsvData retVal = base.GetCsvData(columnNames);
      ICsvData containVal = null;
      foreach (IEgdSymbol entry in m_Symbols.Values) {
        ICsvAble csvSym = (ICsvAble)entry;
        // The first symbol's columns define the set. Later symbols append values only under those
        // column names. For example, three one-row symbols give each column three values.
        if (containVal == null) {
          containVal = csvSym.GetCsvData(columnNames);
        }
        else {
          ICsvData tmpContain = csvSym.GetCsvData(columnNames);
          foreach (string colNamer in containVal.ColumnNames) {
            for (int index = 0; index < tmpContain.MaxDataCount; index++) {
              containVal[colNamer].ColumnValues.Add(tmpContain[colNamer].ColumnValues[index]);
            }
          }
        }
      }
      if (containVal != null) {
        //Contained values
        foreach (string colName in containVal.ColumnNames) {
          retVal.Add(containVal[colName]);
        }
      }
      //expand any constant values not read in from this object
      {
        // Columns holding fewer values than the longest column are padded with their first value.
        // For example, a Name column with 1 value beside 3 symbol rows gets that value copied into
        // rows 1 and 2.
        int maxSize = retVal.MaxDataCount;
        for (int index = 1; index < maxSize; index++) {
          foreach (string colName in retVal.ColumnNames) {
            ICsvColumn col = retVal[colName];
            if (index >= col.ColumnValues.Count) {
              col.ColumnValues.Add(col.ColumnValues[0]);
            }
          }
        }
      }
      return retVal;
    }

    public override ICsvColumnDescriptor CsvColumnDescriptor {
      get {
        // Built once from the base descriptor plus the columns of a throwaway EgdSymbol.
        if (m_CsvColumnDescriptor == null) {
          m_CsvColumnDescriptor = base.CsvColumnDescriptor;
          IEgdSymbol sym = new EgdSymbol();
          ICsvAble symAble = (ICsvAble)sym;
          m_CsvColumnDescriptor.AddChildColumnNames(symAble.CsvColumnDescriptor.AllColumnNames);
        }
        return m_CsvColumnDescriptor;
      }
    }


    #endregion ICsvAble

    //-------------------------------------------------------------------   Cloneable Members
    #region Cloneable Members

    /// <summary>
    /// Returns a deep copy of this object
    /// </summary>
    /// <returns>A clone of this object</returns>
    public virtual IEgdSymbolTable Clone() {
      EgdSymbolTable res = new EgdSymbolTable();
      res.Copy(this);
      res.EnableAliasDevicePrefix = this.EnableAliasDevicePrefix;
      res.FFAlertsDefined = this.FFAlertsDefined;
      // Each symbol is copied into a new EgdSymbol. Add sets its Owner to the clone's Device, not
      // the source's.
      foreach (IEgdSymbol sym in this) {
        IEgdSymbol otherSym = new EgdSymbol(sym.Name);
        otherSym.Copy(sym);
        res.Add(otherSym);
      }
      return res;
    }
    protected override void Copy(EgdSymbolTableBase other) {
      base.Copy(other);
    }

    #endregion Cloneable Members

    //-------------------------------------------------------------------   Clear all references functions
    #region Clear All References
    /// <summary>
    /// Forces all member variables to be null so that all elements that were ever instantiated/imported are dropped. Can be used to free up resources sooner or prime the object for a new import.
    /// </summary>
    public void ClearAllReferences() {
      m_ConfigExtensions = null;
      // The format spec list is replaced by an empty list, not set to null.
      m_FormatSpecificationSets = new EgdFormatSpecificationSetList();
      m_Symbols.Clear();
      ClearConfigExtensionMemberReferences();
    }
    public virtual void ClearConfigExtensionMemberReferences() {
      // The next GeDeviceInfo access rebuilds the info from the config extensions.
      m_GeDeviceInfo = null;
    }
    #endregion Clear All References functions

    //-------------------------------------------------------------------   Inner Class
    /// <summary>
    /// Lightweight named component standing in for the device that owns the symbols
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("LightNamedComponent Name={Name}")]
    internal class LightNamedComponent : INamedComponent, IHmiNamedComponent {
      private string m_Name;
      internal LightNamedComponent(string name) {
        m_Name = name;
      }
      public string Name {
        get { return m_Name; }
        set { m_Name = value; }
      }
    }

    #region Properties

    // implementation of IEgdSymbolTable
    public INamedComponent Device {
      get {
        if (m_Device == null) {
          // Created on first use from the current Name. The Name setter keeps it in step
          // afterwards.
          m_Device = new LightNamedComponent(this.Name);
        }
        return m_Device;
      }
      set { m_Device = value; }
    }
    public override string Name {
      get { return base.Name; }
      set {
        // If Device does not exist yet, it is created with the old name and then renamed here.
        Device.Name = value;
        base.Name = value;
      }
    }
    #endregion Properties

    public const string XmlElementName = "EgdSymbolTable";
    //-------------------------------------------------------------------   Data Members
    protected IDictionary<string, IEgdSymbol> m_Symbols;
    protected BrabeLorDeviceInfo m_GeDeviceInfo;
    protected INamedComponent m_Device;
    protected bool m_LoadFormatSpecsOnly;

    /// <summary>
    /// Static, so one subscriber decides the mode for every table imported.
    /// </summary>
    public static event FormatSpecOnlyImportRequestHandler ImportFormatSpecsSelect;
  }// class EgdSymbolTable
}// namespace CalleRia.EgdConfig
