/*
 * Models one EGD GUI device (name, tool name, collection, producer ID, configuration time and IP
 * addresses) on top of the inherited UDP/IP node state. The device round-trips through XML via
 * ImportXml and ExportXml, and through one-row CSV tables via GetCsvData and CsvToObject, whose
 * column set comes from CsvColumnDescriptor. Two typed payloads, workstation historian info and
 * GUI device info, are stored inside generic config extensions that share one company string. They
 * are parsed from those extensions on import or on first access, and written back into them during
 * ExportXml. ImportXml, ExportXml and the historian setter take one shared lock around their edits
 * to the extension list.
 */
namespace CalleRia.EgdConfig
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using EgdCfgClientLibrary;
    using QuataTro.Automation;
    using QuataTro.Util;
    #endregion


    public class EgdGuiDevice
        : EgdUdpIpNode
        , IEgdGuiDevice
        , IXmlAble
    {
        public const string XmlElementName = "GuiDevice";
        /// <summary>
        /// Written as the xmlns attribute on export; import does not read it back.
        /// </summary>
        public const string XmlNamespace = "http://egd.example/EGD";
        /// <summary>
        /// Company value marking both typed extensions handled here; a match needs both this
        /// company and the extension code.
        /// </summary>
        private const string ExtensionCompany = "http://devconfig.example";
        protected string m_StartDirectory;
        /// <summary>
        /// Import overwrites this with the document's value, and ExportXmlAttributes resets it to
        /// 3.04 before writing.
        /// </summary>
        protected string m_EgdSpecVersion = "3.04";
        protected string m_AppName = null;         // May be null if unknown;
        protected string m_Collection = null;      // May be null if unknown;
        /// <summary>
        /// Always non-null; the ConfigTime setter replaces it with a copy rather than storing the
        /// caller's object.
        /// </summary>
        protected EgdTimeSpec m_ConfigTime = new EgdTimeSpec();
        /// <summary>
        /// Stays null until GeGuiDeviceInfo is first read;
        /// ExportEgdProfileDeviceInfoConfigExtension writes it only when non-null.
        /// </summary>
        protected BrabeLorGuiDeviceInfo m_GeGuiDeviceInfo;
        /// <summary>
        /// Cached column list, rebuilt by CsvColumnDescriptor when the address count changes.
        /// </summary>
        private ICsvColumnDescriptor m_CsvColumnDescriptor = null;
        /// <summary>
        /// Parsed historian payload; once parsed, the source extension is emptied or removed, and
        /// ExportXml regenerates it from this object.
        /// </summary>
        protected WorkstationDeviceHistorianInfo m_GeWorkstationHistorianInfo;

        /// <summary>
        /// Shared by ImportXml, ExportXml and the historian setter so their changes to
        /// ConfigExtensions do not interleave.
        /// </summary>
        private Object m_ImportExportCfgExtensionSync = new Object();

        // -------------------------------------------------------------------
        static EgdGuiDevice()
        {
            // Runs once before first use of the type, registering it under the GuiDevice root
            // element name.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdGuiDevice), XmlElementName);
        }   // End static constructor

        public EgdGuiDevice() { }

        // -------------------------------------------------------------------
        public string AppName
        {
            // Null marks an unknown name; callers always get a string, and HasCollection-style
            // checks must use the field.
            get { return m_AppName == null ? string.Empty : m_AppName; }
            set { m_AppName = value; }
        }

        // -------------------------------------------------------------------
        public string Collection
        {
            get { return m_Collection == null ? string.Empty : m_Collection; }
            set { m_Collection = value; }
        }

        // -------------------------------------------------------------------
        public bool HasCollection
        {
            // Distinguishes a collection never set (null) from one set to empty, which the
            // Collection getter hides.
            get { return m_Collection == null ? false : true; }
        }

        // -------------------------------------------------------------------
        public EgdConfigDocType DocType
        {
            get { return EgdConfigDocType.GuiDevice; }
        }

        // -------------------------------------------------------------------
        public string EgdSpecVersion
        {
            get { return m_EgdSpecVersion; }
        }

        // -------------------------------------------------------------------
        public IEgdTimeSpec ConfigTime
        {
            get { return m_ConfigTime; }
            // Copies seconds and nanoseconds into a new object, so later changes to the caller's
            // value do not leak in.
            set { m_ConfigTime = new EgdTimeSpec(value.Seconds, value.Nanoseconds); }
        }

        // -------------------------------------------------------------------
        public bool MustHaveProducerId
        {
            get { return true; }
        }

        // -------------------------------------------------------------------
        public IEgdValidationResult[] Validate()
        {
            // Collects results from each check in order; an empty array means nothing was
            // reported.
            ArrayList list = new ArrayList();

            ValidateMethods.EGDSpecVersion(m_EgdSpecVersion, list);
            ValidateMethods.Name(Name, "Name", "Device", list);
            ValidateMethods.Name(AppName, "ToolName", "Device", list);
            ValidateMethods.ID(m_ProducerId, false, "ProducerId", "Device", list);
            // Each address is checked against this device's producer ID.
            foreach (EgdIPAddress ipAddress in m_IPAddresses)
                ipAddress.Validate("GuiDevice.IPAddress", list, ProducerId, 0);
            
            // There must be one IP address or the file will not be usable
            if (m_IPAddresses.Count == 0)
            {
                // Format arguments fill the expected element (IPAddress), the parent element
                // (GuiDevice), the device name and the producer ID.
                string msg = EgdCoeConfigResources.ErrorMsgXML_OneItemExpected;
                list.Add(new EgdValidationResult(true,
                    string.Format(msg, "IPAddress", XmlElementName, Name, ProducerId.ToString())));
            }

            // Typed conversion so callers get an interface array, not object[].
            return (IEgdValidationResult[])list.ToArray(typeof(IEgdValidationResult));
        }   // End Validate()

        #region IXmlSerialize Members

        // -------------------------------------------------------------------
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
            // When either time attribute is absent, that part of ConfigTime keeps its previous
            // value.
            if (reader.HasAttribute("ConfigTimeSecs"))
                m_ConfigTime.Seconds = reader.AttrToUInt32();
            if (reader.HasAttribute("ConfigTimeNSecs"))
                m_ConfigTime.Nanoseconds = reader.AttrToInt32();
        }   // End ImportXmlAttributes()

        // -------------------------------------------------------------------
        public Object ImportXml(IXmlTextReaderEx reader)
        {
            ImportXmlAttributes(reader);
            string childName;
            // Walks each child element once; the name returned is the current element's name.
            for (childName = reader.FirstChild(); childName != null; childName = reader.NextChild())
            {
                if (reader.Name == "Device")
                {
                    // Name and ProducerId are read unconditionally from the Device element.
                    Name = reader.AttrToString("Name");
                    ProducerId = reader.AttrToUInt32("ProducerId");

                    // Newer documents carry AppName; older ones carry ToolName, which ExportXml
                    // still writes.
                    if (reader.HasAttribute("AppName"))   
                        AppName = reader.AttrToString();
                    else
                        AppName = reader.AttrToString("ToolName");  // Old doc style
                    
                    // Only a present attribute sets Collection, so HasCollection reflects whether
                    // the document had one.
                    if (reader.HasAttribute("EGDCollection"))
                        Collection = reader.AttrToString("EGDCollection");
                }
                else if (childName == "IPAddress")
                {
                    // Imported addresses are appended, adding to any already held by this
                    // instance.
                    EgdIPAddress ipAddr = new EgdIPAddress();
                    reader.Import(ipAddr);
                    m_IPAddresses.Add(ipAddr);
                }
                else if (childName == "NetworkName")
                {
                    /* This element is ignored */
                }
                else if (!baseImportXmlElement(reader))
                    reader.SkipUnrecognizedElement();
            }

            // Workstation historian info in the generic EGD config extensions
            //
            if (HasConfigExtensions)
            lock (m_ImportExportCfgExtensionSync)
            {
                 // Matches are gathered first and removed in a second pass, so the collection is
                 // not changed while it is being enumerated.
                 List<IEgdConfigExtension> configExtentions = new List<IEgdConfigExtension>();
                foreach (EgdCoeConfigExtension ext in ConfigExtensions)
                    if ((ext.ExtensionCode == WorkstationDeviceHistorianInfo.XmlConfigExtensionCode) && (ext.Company == ExtensionCompany))
                    {
                        // An empty payload adds nothing to the parsed info, but the extension is
                        // still removed below.
                        if (ext.InnerXml != String.Empty)
                        {
                            // Each non-empty match replaces the previous object, so with several
                            // matches the last one wins.
                            m_GeWorkstationHistorianInfo = new WorkstationDeviceHistorianInfo();
                            XmlDocReader.ReadString(ext.InnerXml, null, m_GeWorkstationHistorianInfo);
                            // Clearing the source keeps the payload in one place, the parsed
                            // object.
                            ext.InnerXml = string.Empty;
                        }
                        configExtentions.Add(ext);
                    }

                foreach (IEgdConfigExtension ext in configExtentions)
                    ConfigExtensions.Remove(ext);
            }
            // Returns the instance itself so the caller can use the result as the imported object.
            return this;
        }   // End ImportXml()

        // -------------------------------------------------------------------
        private bool baseImportXmlElement(IXmlTextReaderEx reader)
        {
            // Returns true whenever the element is a config extension, even when
            // ImportEgdConfigExtension yields null, so the caller does not skip it again.
            if (reader.Name == "EGDConfigExtension")
            {
                EgdCoeConfigExtension ext = new EgdCoeConfigExtension();
                ext.ImportXmlAttributes(reader);
                ext = ImportEgdConfigExtension(ext, reader);
                if (ext != null)
                {
                    // The collection is created lazily on the first extension seen.
                    if (m_ConfigExtensions == null)
                        m_ConfigExtensions = new EgdCoeConfigExtensionCollection();
                    // A second extension with the same code and company is dropped; the first one
                    // read is kept.
                    if (!HasConfigExtension(ext.ExtensionCode, ext.Company))
                        m_ConfigExtensions.Add(ext);
                    // The flag is cleared before the next element is handed on, so that element is
                    // processed once.
                    if (ext.m_NextExtensionIsOnSameLine)
                    {
                        ext.m_NextExtensionIsOnSameLine = false;
                        ImportXmlElement(reader);
                    }
                }
                return true;
            }
            return false;
        }   // End baseImportXmlElement()

        // -------------------------------------------------------------------
        private bool HasConfigExtension(string extensionCode, string companyName)
        {
            // Linear scan over the extensions; false when there are none.
            if (HasConfigExtensions)
                foreach (IEgdConfigExtension ext in ConfigExtensions)
                    if (ext.ExtensionCode == extensionCode && ext.Company == companyName)
                        return true;
            return false;
        }   // End HasConfigExtension()

        // -------------------------------------------------------------------
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
            // Whatever version was imported, 3.04 is written.
            m_EgdSpecVersion = "3.04";
            writer.WriteAttr("EGDSpecVersion", EgdSpecVersion);
            writer.WriteAttr("ConfigTimeSecs", ConfigTime.Seconds);
            // Nanoseconds of zero are omitted; on import, a missing attribute leaves the value
            // unchanged.
            if (ConfigTime.Nanoseconds != 0)
                writer.WriteAttr("ConfigTimeNSecs", ConfigTime.Nanoseconds);
            writer.WriteAttr("xmlns", XmlNamespace);
        }   // End ExportXmlAttributes()

        // -------------------------------------------------------------------
        public void ExportXml(IXmlTextWriterEx writer)
        {
            lock (m_ImportExportCfgExtensionSync)
            {
                // The GUI device info is pushed into its extension first, so the base export below
                // includes it.
                ExportEgdProfileDeviceInfoConfigExtension();
                base.ExportXmlAttributes(writer);
                ExportXmlAttributes(writer);

                /* Export workstation historian info into generic ConfigExtensions container */
                if (m_GeWorkstationHistorianInfo != null)
                {
                    // Any existing historian extension is removed and one fresh extension is
                    // added, which leaves exactly one entry for the current object.
                    List<IEgdConfigExtension> configExtensionsToRemove = new List<IEgdConfigExtension>();
                    foreach (IEgdConfigExtension ext in ConfigExtensions)
                    {
                        if (ext.Company == ExtensionCompany && ext.ExtensionCode == WorkstationDeviceHistorianInfo.XmlConfigExtensionCode)
                            configExtensionsToRemove.Add(ext);
                    }

                    foreach (IEgdConfigExtension ext in configExtensionsToRemove)
                        ConfigExtensions.Remove(ext);

                    IEgdConfigExtension geExt = ConfigExtensions.Add(ExtensionCompany, WorkstationDeviceHistorianInfo.XmlConfigExtensionCode);
                    // Serialized without an XML declaration (third argument false), as the
                    // extension's inner XML.
                    geExt.InnerXml = XmlDocWriter.WriteToString(m_GeWorkstationHistorianInfo, null, false);
                }
            }

            // Runs outside the lock; by now both typed payloads are already in ConfigExtensions.
            base.ExportXmlElements(writer);
            writer.WriteStartElement("Device");
            writer.WriteAttr("Name", Name);
            // Written as ToolName; ImportXml reads this name when AppName is absent.
            writer.WriteAttr("ToolName",  AppName);
            // Collection yields an empty string when none is set, so this attribute is always
            // written, and a re-import then makes HasCollection true.
            writer.WriteAttr("EGDCollection", Collection);
            writer.WriteAttr("ProducerId", ProducerId);
            writer.WriteEndElement();

            // The addresses follow Device as siblings, where ImportXml reads them.
            foreach (EgdIPAddress ipAddr in m_IPAddresses)
                writer.Export(ipAddr, "IPAddress");
        }   // End ExportXml()

        // -------------------------------------------------------------------
        public ICsvData GetCsvData(string [] columnNames)
        {
            StringCollection cols = new StringCollection();
            // A null or empty request means every column in CsvColumnDescriptor, including IP
            // columns for the current address count.
            if (columnNames == null || columnNames.Length == 0)
                cols.AddRange(CsvColumnDescriptor.AllColumnNames);
            else
                cols.AddRange(columnNames);

            // Each column gets exactly one value, making a one-row table.
            ICsvData csvData = new CsvData();
            ICsvColumn  col;

            // Device columns are added in this fixed order, whatever order the caller's names were
            // in.
            if (cols.Contains("GuiAppName"))
            {
                col = new CsvColumn("GuiAppName");
                col.ColumnValues.Add(this.AppName);
                csvData.Add(col);
            }
            if (cols.Contains("GuiCollection"))
            {
                col = new CsvColumn("GuiCollection");
                col.ColumnValues.Add(this.Collection);
                csvData.Add(col);
            }

            if (cols.Contains("GuiConfigTimeSeconds"))
            {
                col = new CsvColumn("GuiConfigTimeSeconds");
                // Uses the same text form as the XML attribute writer.
                string val = XmlWriteUty.ConvertToAttrString(this.ConfigTime.Seconds);
                col.ColumnValues.Add(val);
                csvData.Add(col);
            }
            if (cols.Contains("GuiConfigTimeNanoSeconds"))
            {
                col = new CsvColumn("GuiConfigTimeNanoSeconds");
                string val = XmlWriteUty.ConvertToAttrString(this.ConfigTime.Nanoseconds);
                col.ColumnValues.Add(val);
                csvData.Add(col);
            }
            if (cols.Contains("GuiName"))
            {
                col = new CsvColumn("GuiName");
                col.ColumnValues.Add(this.Name);
                csvData.Add(col);
            }
           
            // Address columns go into a separate table and are appended after all device columns.
            ICsvData ipAddrCSV = new CsvData();
            int ipAddrIndex = 0;
            foreach (IEgdIPAddress addr in this.IPAddresses)
            {
                // The suffix is the address's position; the second address uses ProdIPAddress1,
                // ProdHostName1, and so on.
                string colName = "ProdIPAddress" + ipAddrIndex.ToString();
                ICsvColumn  ipCol;
                if (cols.Contains(colName))
                {
                    ipCol = new CsvColumn(colName);
                    ipCol.ColumnValues.Add(addr.Address);
                    ipAddrCSV.Add(ipCol);
                }
                colName = "ProdHostName" + ipAddrIndex.ToString();
                if (cols.Contains(colName))
                {
                    ipCol = new CsvColumn(colName);
                    ipCol.ColumnValues.Add(addr.HostName);
                    ipAddrCSV.Add(ipCol);
                }
                colName = "ProdSubnetMask" + ipAddrIndex.ToString();
                if (cols.Contains(colName))
                {
                    ipCol = new CsvColumn(colName);
                    ipCol.ColumnValues.Add(addr.SubnetMask);
                    ipAddrCSV.Add(ipCol);
                }
                colName = "ProdNetworkName" + ipAddrIndex.ToString();
                if (cols.Contains(colName))
                {
                    ipCol = new CsvColumn(colName);
                    ipCol.ColumnValues.Add(addr.NetworkName);
                    ipAddrCSV.Add(ipCol);
                }

                ipAddrIndex++;
            }

            // Copies the gathered address columns into the result by name.
            foreach (string colName in ipAddrCSV.ColumnNames)
                csvData.Add(ipAddrCSV[colName]);

            return csvData;
        }   // End GetCsvData()

        // -------------------------------------------------------------------
        public Object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            // Read global items (appear only once and apply to the whole consumed node)
            //
            Object item = CsvFileUtility.ReadCsvColumnItem("GuiAppName", csvData, csvData.Index, typeof(string), errorHandler, this);
            // A cell that is missing or fails conversion gives no string, and AppName keeps its
            // current value; the same holds for each read below.
            if (item != null && item.GetType() == typeof(string))
                AppName = (string) item;
            item = CsvFileUtility.ReadCsvColumnItem("GuiCollection", csvData, csvData.Index, typeof(string), errorHandler, this);
            if (item != null && item.GetType() == typeof(string))
                Collection = (string)item;
            item = CsvFileUtility.ReadCsvColumnItem("GuiConfigTimeSeconds", csvData, csvData.Index, typeof(UInt32), errorHandler, this);
            if (item != null && item.GetType() == typeof(UInt32))
                ConfigTime.Seconds = (UInt32)item;
            item = CsvFileUtility.ReadCsvColumnItem("GuiConfigTimeNanoSeconds", csvData, csvData.Index, typeof(int), errorHandler, this);
            if (item != null && item.GetType() == typeof(int))
                ConfigTime.Nanoseconds = (int)item;
            item = CsvFileUtility.ReadCsvColumnItem("GuiName", csvData, csvData.Index, typeof(string), errorHandler, this);
            if (item != null && item.GetType() == typeof(string))
                Name = (string) item;

            // Addresses are read by index from 0 until a ProdIPAddress column yields no string;
            // with columns 0 and 2 but not 1, only the address at index 0 is read.
            int ipAddrIndex = 0;
            string ipAddrCSVColName = "ProdIPAddress" + ipAddrIndex;
            // Address columns are read at row 0, while the device columns above use csvData.Index.
            item = CsvFileUtility.ReadCsvColumnItem(ipAddrCSVColName, csvData, 0, typeof(String), errorHandler, this);
            while (item != null && item.GetType() == typeof(String))
            {
                IEgdIPAddress ipAddr = null;
                try
                {
                    ipAddr = this.IPAddresses.Add("", item as string);
                }
                catch (Exception ex)
                {
                    // With a handler, a failed Add is reported as a warning and the loop goes on
                    // to the next index; without one, the exception propagates.
                    if (errorHandler != null)
                        errorHandler(this, new CsvErrorEventArgs(
                            this, ex.Message, CsvErrorType.ErrorWarning,
                            csvData.LineNumber(0), csvData.ColumnNumber(ipAddrCSVColName),
                            ipAddrCSVColName, item.ToString())
                        );
                    else
                        throw;
                }

                // A failed Add leaves ipAddr null, so that index's host, network and subnet
                // columns are not read.
                if (ipAddr != null)
                {
                    string hostColName = "ProdHostName" + ipAddrIndex;
                    // Optional columns: only those present are read, and empty cells leave the
                    // address's value unchanged.
                    if (csvData.Contains(hostColName))
                    {
                        item = CsvFileUtility.ReadCsvColumnItem(hostColName, csvData, csvData.Index, typeof(String), errorHandler, this);
                        if (item != null && item.GetType() == typeof(String) && item.ToString() != string.Empty)
                            ipAddr.HostName = item.ToString();
                    }

                    string netNameColName = "ProdNetworkName" + ipAddrIndex;
                    if (csvData.Contains(netNameColName))
                    {
                        item = CsvFileUtility.ReadCsvColumnItem(netNameColName, csvData, csvData.Index, typeof(String), errorHandler, this);
                        if (item != null && item.GetType() == typeof(String) && item.ToString() != string.Empty)
                            ipAddr.NetworkName = item.ToString();
                    }

                    string subnetColName = "ProdSubnetMask" + ipAddrIndex;
                    if (csvData.Contains(subnetColName))
                    {
                        item = CsvFileUtility.ReadCsvColumnItem(subnetColName, csvData, csvData.Index, typeof(String), errorHandler, this);
                        if (item != null && item.GetType() == typeof(String) && item.ToString() != string.Empty)
                        {
                            // A rejected subnet mask is reported like a failed address, and the
                            // address stays in the list.
                            try
                            {
                                ipAddr.SubnetMask = item.ToString();
                            }
                            catch (Exception ex)
                            {
                                if (errorHandler != null)
                                    errorHandler(this, new CsvErrorEventArgs(
                                        this, ex.Message, CsvErrorType.ErrorWarning,
                                        csvData.LineNumber(csvData.Index), csvData.ColumnNumber(subnetColName),
                                        subnetColName, item.ToString()));
                                else
                                    throw;
                            }
                        }
                    }
                }
                
                // Moves on to the next address column pair; the loop ends on the read below.
                ipAddrIndex++;
                ipAddrCSVColName = "ProdIPAddress" + ipAddrIndex;
                item = CsvFileUtility.ReadCsvColumnItem(ipAddrCSVColName, csvData, 0, typeof(String), errorHandler, this);
            }

            return this;
        }   // End CsvToObject()

        // -------------------------------------------------------------------
        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                // Cached once built, and rebuilt when the address count no longer matches the
                // IP columns it holds.
                if (m_CsvColumnDescriptor == null
                    || m_CsvColumnDescriptor.AllColumnNames.Length != 5 + 4 * this.IPAddresses.Count)
                {
                    // Device columns come first, then four per address; with two addresses there
                    // are 5 + 8 = 13 names, the count the check above compares.
                    ArrayList colNames = new ArrayList();
                    colNames.Add("GuiName");
                    colNames.Add("GuiAppName");
                    colNames.Add("GuiCollection");
                    colNames.Add("GuiConfigTimeSeconds");
                    colNames.Add("GuiConfigTimeNanoSeconds");

                    int ipIdx;
                    for (ipIdx = 0; ipIdx < this.IPAddresses.Count; ipIdx++)
                    {
                        colNames.Add("ProdIPAddress" + ipIdx.ToString());
                        colNames.Add("ProdHostName" + ipIdx.ToString());
                        colNames.Add("ProdSubnetMask" + ipIdx.ToString());
                        colNames.Add("ProdNetworkName" + ipIdx.ToString());
                    }

                    string [] cols = new string[colNames.Count];
                    colNames.CopyTo(cols);
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("GuiName", cols);
                }
                return m_CsvColumnDescriptor;
            }
        }   // End CsvColumnDescriptor

        #endregion

        // -------------------------------------------------------------------
        public IEgdGuiDevice Clone()
        {
            // Builds a new device and copies each value field by field.
            IEgdGuiDevice guiDev = new EgdGuiDevice();
            // Extensions are copied before the historian check below, so matching entries exist on
            // both devices.
            guiDev.ConfigExtensions.Copy(ConfigExtensions);
            guiDev.AppName = AppName;
            guiDev.Collection = Collection;
            guiDev.ConfigTime.SetTime(ConfigTime);
            guiDev.Name = Name;
            guiDev.ProducerId = ProducerId;
            // Addresses are copied from the field, not through the IPAddresses property.
            guiDev.IPAddresses.Copy(m_IPAddresses);

            if (m_GeWorkstationHistorianInfo != null)
            {
                // The historian object is rebuilt from its four values only when this device holds
                // no historian extension.
                if (!HasConfigExtension(WorkstationDeviceHistorianInfo.XmlConfigExtensionCode, ExtensionCompany))
                    ((EgdGuiDevice)guiDev).GeWorkstationHistorianInfo =
                        new WorkstationDeviceHistorianInfo(
                            m_GeWorkstationHistorianInfo.Name,
                            m_GeWorkstationHistorianInfo.HasHistorian,
                            m_GeWorkstationHistorianInfo.HasRecorder,
                            m_GeWorkstationHistorianInfo.CareAboutNames);
            }

            return guiDev;
        }

        // -------------------------------------------------------------------
        public IWorkstationDeviceHistorianInfo GeWorkstationHistorianInfo
        {
            get {
                // Lazily parses the first matching extension; after that the cached object is
                // returned without looking at the extensions.
                if (m_GeWorkstationHistorianInfo == null && HasConfigExtensions)
                    foreach (IEgdConfigExtension ext in ConfigExtensions)
                        if ((ext.ExtensionCode == WorkstationDeviceHistorianInfo.XmlConfigExtensionCode) && (ext.Company == ExtensionCompany))
                        {
                            m_GeWorkstationHistorianInfo = new WorkstationDeviceHistorianInfo();
                            try
                            {
                                XmlDocReader.ReadString(ext.InnerXml, null, m_GeWorkstationHistorianInfo);
                            }
                            catch(System.Exception ex)
                            {
                                // On a parse failure the error is traced and a partly or
                                // default-filled object is kept, so the getter does not throw.
                                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for Vendor System Info.  Exeception was:  " + ex.ToString());
                            }
                            // The extension is emptied after parsing, as in ImportXml, so
                            // ExportXml writes the payload from the object.
                            ext.InnerXml = string.Empty;
                            return m_GeWorkstationHistorianInfo;
                        }
                return m_GeWorkstationHistorianInfo;
            }
            set
            {
                // Only a WorkstationDeviceHistorianInfo or null can be stored; the cast rejects
                // other implementations.
                m_GeWorkstationHistorianInfo = (WorkstationDeviceHistorianInfo)value;
                if (value == null && HasConfigExtensions)
                    lock (m_ImportExportCfgExtensionSync)
                        foreach (EgdCoeConfigExtension ext in ConfigExtensions)
                            if ((ext.ExtensionCode == WorkstationDeviceHistorianInfo.XmlConfigExtensionCode) && (ext.Company == ExtensionCompany))
                            {
                                // Removes only the first matching extension, then stops the loop
                                // before the changed collection is enumerated again.
                                ConfigExtensions.Remove(ext);
                                break;
                            }
            }
        }

        // -------------------------------------------------------------------
        public BrabeLorGuiDeviceInfo GeGuiDeviceInfo
        {
            get
            {
                // The first read creates the object even when no GuiDevInfo extension exists,
                // which makes a later export write one.
                if (m_GeGuiDeviceInfo == null)
                {
                    m_GeGuiDeviceInfo = new BrabeLorGuiDeviceInfo();
                    if (HasConfigExtensions)
                    {
                        foreach (IEgdConfigExtension ext in ConfigExtensions)
                            if (ext.Company == ExtensionCompany && ext.ExtensionCode == "GuiDevInfo")
                            {
                                try
                                {
                                    // Parse errors are traced and the partly filled object is
                                    // kept; unlike the historian payload, the extension's inner
                                    // XML is left intact.
                                    XmlDocReader.ReadString(ext.InnerXml, null, m_GeGuiDeviceInfo);
                                }
                                catch(System.Exception ex)
                                {
                                                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for symbol table description.  Exeception was:  " + ex.ToString());
                                }
                                return m_GeGuiDeviceInfo;
                            }
                    }
                }
                return m_GeGuiDeviceInfo;
            }
        }


        /// <summary>
        /// Writes the GUI device info into its GuiDevInfo extension; it does nothing when
        /// GeGuiDeviceInfo was never read or assigned.
        /// </summary>
        private void ExportEgdProfileDeviceInfoConfigExtension()
        {
            if (m_GeGuiDeviceInfo != null)
            {
                string newInner = XmlDocWriter.WriteToString(m_GeGuiDeviceInfo, null, false);

                // Reuses the first matching extension; a new one is added only when none exists,
                // so repeated exports do not duplicate it.
                IEgdConfigExtension configExt = null;
                if (HasConfigExtensions)
                    foreach(IEgdConfigExtension ext in ConfigExtensions)
                    {
                        if(ext.Company == ExtensionCompany && ext.ExtensionCode == "GuiDevInfo")
                        {
                            configExt = ext;
                            break;
                        }
                    }

                if (configExt == null)
                    configExt = ConfigExtensions.Add(ExtensionCompany, "GuiDevInfo");

                // Replaces any earlier inner XML with the current serialized form.
                configExt.InnerXml = newInner;
            }
        }
    }   // End EgdGuiDevice
}   // End namespace CalleRia.EgdConfig
