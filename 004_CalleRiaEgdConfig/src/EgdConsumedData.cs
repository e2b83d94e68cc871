/*
 * Models a consumed-data configuration document around one EgdConsumer, which holds most of the
 * content: name, producer id, config time, required producers, validation, sorting, differences
 * and CSV all go to it. The document itself keeps only the EGD spec version and two flags that add
 * namespace declarations on export. XML import reads the spec-version attribute, gives the
 * Consumer child element to the consumer, and offers other children to the base class's extension
 * handling. EgdUdpIpNode holds a name, a producer id and an IP address collection, and caches the
 * resolved endpoints until they are cleared.
 */
namespace CalleRia.EgdConfig
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Net;
    using System.Xml.Schema;
    using QuataTro.Automation;
    using QuataTro.Util;

    /// <summary>
    /// Registered by the static constructor as the type for the ConsumedData root element.
    /// </summary>
    [DebuggerDisplay("EgdConsumedData Name={Name} ProducerId={ProducerId} CfgSecs={ConfigTime.Seconds}")]
    public class EgdConsumedData
        : EgdCoeExtesionableBase
        , IEgdConsumedData
        , IStandardEgdXmlDocument
        , IHasConfigExtensions
        , IXmlAble
        , IXmlSerializable
        , IHasXmlHeaderInfoImport
        , ICsvAble
    {
        #region Static
        public const string XmlNamespace = @"http://galdenia.com/EGD";
        public const string XmlIoNetNameSpace = @"http://galdenia.com/IONetEGD";
        public const string XmlModbusNameSpace = @"http://galdenia.com/Modbus";
        public const string XmlElementName = @"ConsumedData";

        /// <summary>
        /// Public backing fields for IoNetNameSpace and ModbusNameSpace; when true, ExportXml
        /// declares the matching prefixed namespace.
        /// </summary>
        public bool m_IoNetNamespace;
        public bool m_ModbusNamespace;

        static EgdConsumedData()
        {
            // Runs once, before first use of the type, so the reflection utility can map the root
            // element name to this class.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdConsumedData), XmlElementName);
        }
        #endregion

        #region Member Data
        /// <summary>
        /// Replaced by imports and reset to "3.04" by every ExportXml call.
        /// </summary>
        protected string m_EgdSpecVersion = "3.04";
        /// <summary>
        /// Created with the object, so members that call it without a null check depend on it
        /// staying set.
        /// </summary>
        EgdConsumer m_Consumer = new EgdConsumer();
        #endregion

        #region Constructor
        public EgdConsumedData()
        {
        }

        /// <summary>
        /// Copies the header fields without recursion, then swaps in the consumer's own unbound
        /// copy in place of the new object's empty consumer.
        /// </summary>
        public IEgdConsumedData CreateUnboundCopy()
        {
            EgdConsumedData copy = new EgdConsumedData();
            copy.Copy(this, false);
            copy.m_Consumer = this.m_Consumer.CreateUnboundCopy();
            return copy;
        }

        /// <summary>
        /// The inherited single-argument Copy runs first; with recurse false the consumer is left
        /// as it was.
        /// </summary>
        public void Copy(IEgdConsumedData other, bool recurse)
        {
            Copy(other);
            this.m_EgdSpecVersion = other.EgdSpecVersion;
            this.m_IoNetNamespace = other.IoNetNameSpace;
            this.m_ModbusNamespace = other.ModbusNameSpace;
            if (recurse)
            {
                this.m_Consumer.Copy(other.Consumer, true, true, true);
            }
        }
        #endregion

        #region IEgdConsumedData Members
        public bool IoNetNameSpace
        {
            get { return m_IoNetNamespace; }
            set { m_IoNetNamespace = value; }
        }
        public bool ModbusNameSpace
        {
            get { return m_ModbusNamespace; }
            set { m_ModbusNamespace = value; }
        }
        #endregion

        #region IStandardEgdXmlDocument Members
        public EgdCfgClientLibrary.EgdConfigDocType DocType
        {
            get { return EgdCfgClientLibrary.EgdConfigDocType.ConsumedData; }
        }

        public string EgdSpecVersion
        {
            get { return m_EgdSpecVersion; }
        }
        public IEgdTimeSpec ConfigTime
        {
            get
            {
                // With no consumer the document reports the minimum time spec.
                if (this.Consumer == null) { return EgdTimeSpec.MinValue; }
                return this.Consumer.ConfigTime;
            }
        }
        public uint ProducerId
        {
            get
            {
                if (this.Consumer == null) { return 0; }
                return this.Consumer.ProducerId;
            }
            set
            {
                // With no consumer the assignment is dropped without error.
                if (this.Consumer != null) { this.Consumer.ProducerId = value; }
            }
        }
        public bool MustHaveProducerId { get { return true; } }
        public IEgdConsumer Consumer { get { return this.m_Consumer; } }
        #endregion

        #region IEgdUdpIpNode Members
        public string Name
        {
            get
            {
                if (this.Consumer == null) { return string.Empty; }
                return this.Consumer.Name;
            }
        }
        #endregion

        #region IEgdConsumer Members
        public string RequiredProducerToLoad
        {
            get { return this.m_Consumer.RequiredProducerToLoad; }
            set { this.m_Consumer.RequiredProducerToLoad = value; }
        }

        public IEgdRequiredProducer FindRequiredProducer(uint producerId)
        {
            if (m_Consumer == null) { return null; }
            return m_Consumer.FindRequiredProducer(producerId);
        }
        public IEgdRequiredProducer FindRequiredProducer(string producerName)
        {
            if (m_Consumer == null) { return null; }
            return m_Consumer.FindRequiredProducer(producerName);
        }
        public void ReplaceRequiredProducer(IEgdRequiredProducer replacement)
        {
            this.m_Consumer.ReplaceRequiredProducer(replacement);
        }
        #endregion

        #region IXmlValidate Members
        /// <summary>
        /// Spec-version findings come before consumer findings; an empty array means nothing was
        /// reported.
        /// </summary>
        public EgdCfgClientLibrary.IEgdValidationResult[] Validate()
        {
            ArrayList list = new ArrayList();
            ValidateMethods.EGDSpecVersion(m_EgdSpecVersion, list);
            m_Consumer.Validate(list, true);
            return (EgdCfgClientLibrary.IEgdValidationResult[])list.ToArray(typeof(EgdCfgClientLibrary.IEgdValidationResult));
        }
        #endregion

        #region Sort Methods
        /// <summary>
        /// Sorts the document.
        /// </summary>
        public void SortDocument()
        {
            // Sorts the producer list first, then the consumer's addresses, then for each producer
            // its addresses, its exchanges, its unbound variables and the bound variables of each
            // exchange.
            m_Consumer.SortRequiredProducers();
            m_Consumer.IPAddresses.SortAddresses();
            foreach (IEgdRequiredProducer consumedProducer in m_Consumer.RequiredProducers)
            {
                consumedProducer.IPAddresses.SortAddresses();
                consumedProducer.SortConsumedExchanges();
                consumedProducer.UnboundVars.SortVariables();
                foreach (IEgdConsumedExchg consumedExchange in consumedProducer.ConsumedExchanges)
                {
                    consumedExchange.SortBoundVariables(false);
                }
            }
        }
        #endregion

        #region GetDifferences
        /// <summary>
        /// obj must not be null; string Equals compares ordinally, so "3.04" against "3.04 " counts
        /// as a difference.
        /// </summary>
        public EgdDocumentDifferencesCollection GetDifferences(EgdConsumedData obj)
        {
            EgdDocumentDifferencesCollection differences = new EgdDocumentDifferencesCollection();
            differences.DocType = EgdCfgClientLibrary.EgdConfigDocType.ConsumedData;

            if (!this.m_EgdSpecVersion.Equals(obj.m_EgdSpecVersion))
            {
                // The element name fills both location arguments; this document's value is passed
                // before obj's.
                differences.Add(new EgdDocumentDifferencesValue(EgdConsumedData.XmlElementName,
                    EgdConsumedData.XmlElementName, "EGDSpecVersion", this.m_EgdSpecVersion,
                    obj.m_EgdSpecVersion));
            }
            // The consumer appends its own differences to the same collection, so one collection
            // covers the whole document.
            m_Consumer.GetDifferences(differences, obj.m_Consumer);
            return differences;
        }
        #endregion

        #region IXmlAble Members
        /// <summary>
        /// Expects the reader above the root: each child must be ConsumedData, or the mismatch is
        /// reported and null returned.
        /// </summary>
        public IStandardEgdXmlDocument ImportHeaderFromXml(IXmlTextReaderEx reader)
        {
            for (string cls = reader.FirstChild(); cls != null; cls = reader.NextChild())
            {
                if (cls != EgdConsumedData.XmlElementName)
                {
                    reader.ReportIncorrectClassType(cls, EgdConsumedData.XmlElementName, this.GetType());
                    return null;
                }
                this.m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");

                for (string nText = reader.FirstChild(); nText != null; nText = reader.NextChild())
                {
                    if (nText == "Consumer")
                    {
                        this.m_Consumer.ImportHeaderFromXml(reader);
                        // Returns right after the consumer header, so any elements after Consumer
                        // are not read.
                        return this;
                    }
                    else if (base.ImportXmlElement(reader))
                    {
                    }
                    else
                    {
                        reader.SkipUnrecognizedElement();
                    }
                }
            }
            // Reached when no Consumer element was found; callers get null, as on a wrong root.
            return null;
        }
        
        /// <summary>
        /// Unlike the header import, the reader is already on the ConsumedData element, so the
        /// attribute is read before walking the children.
        /// </summary>
        public object ImportXml(IXmlTextReaderEx reader)
        {
            this.m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");

            for (string nText = reader.FirstChild(); nText != null; nText = reader.NextChild())
            {
                if (nText == "Consumer")
                {
                    // A second Consumer element would import into the same consumer object.
                    this.m_Consumer.ImportXml(reader);
                }
                else if (base.ImportXmlElement(reader))
                {
                }
                else
                {
                    // Elements that are neither Consumer nor claimed by the base extension
                    // handling are skipped.
                    reader.SkipUnrecognizedElement();
                }
            }
            return this;
        }

        public void ExportXml(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
            // Overwrites the stored version on the object itself, not only in the output, so a
            // later GetDifferences sees "3.04".
            this.m_EgdSpecVersion = "3.04";
            writer.WriteAttr("EGDSpecVersion", this.EgdSpecVersion);
            // The default namespace is always written; prefixed ones depend on the flags.
            writer.WriteAttr("xmlns", XmlNamespace);
            if (IoNetNameSpace)
            {
                writer.WriteAttr("xmlns:ionet", XmlIoNetNameSpace);
            }
            if (ModbusNameSpace)
            {
                writer.WriteAttr("xmlns:modbus", XmlModbusNameSpace);
            }
            // Base attributes come first and base elements last, with the Consumer element between
            // them.
            writer.Export(m_Consumer, "Consumer");
            base.ExportXmlElements(writer);
        }
        #endregion

        #region ICsvAble
        /// <summary>
        /// Returns this after the consumer parses the data, whatever the consumer returns; returns
        /// null if the consumer cannot handle CSV.
        /// </summary>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            ICsvAble consumerCsv = this.Consumer as ICsvAble;
            if (consumerCsv != null)
            {
                consumerCsv.CsvToObject(csvData, errorHandler);
                return this;
            }
            return null;
        }

        public ICsvData GetCsvData(string[] columnNames)
        {
            ICsvAble consumerCsv = this.Consumer as ICsvAble;
            if (consumerCsv != null)
            {
                // Column names pass through unchanged; the consumer decides the row content.
                return consumerCsv.GetCsvData(columnNames);
            }
            return null;
        }

        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                ICsvAble consumerCsv = this.Consumer as ICsvAble;
                if (consumerCsv != null)
                {
                    return consumerCsv.CsvColumnDescriptor;
                }
                return null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Base node: name, producer id, and addresses resolved on demand.
    /// </summary>
    [DebuggerDisplay("EgdUdpIpNode Name={Name} ProducerId={ProducerId}")]
    public class EgdUdpIpNode : EgdCoeExtesionableBase, IEgdUdpIpNode
    {
        #region Member Data
        protected string m_Name;
        protected uint m_ProducerId;
        protected EgdIPAddressCollection m_IPAddresses = new EgdIPAddressCollection();

        /// <summary>
        /// Null until first read of either resolved property; also reset by
        /// ClearResolvedIPEndPoints.
        /// </summary>
        IPEndPoint[] m_ResolvedIPEndPoints;
        #endregion

        #region Constructor
        public EgdUdpIpNode()
        {
        }
        #endregion

        #region IEgdUdpIpNode Members
        public virtual string Name
        {
            get
            {
                // A name never set reads as empty, never null.
                if (this.m_Name == null) { return string.Empty; }
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
            }
        }
        public virtual uint ProducerId
        {
            get { return this.m_ProducerId; }
            set { this.m_ProducerId = value; }
        }
        public IEgdIPAddressCollection IPAddresses
        {
            get { return this.m_IPAddresses; }
        }
        public void SortIPAddresses()
        {
            this.m_IPAddresses.SortAddresses();
        }
        public IPEndPoint[] ResolvedIPEndPoints
        {
            get
            {
                if (this.m_ResolvedIPEndPoints == null)
                {
                    // Resolved once and cached; later changes to IPAddresses are not seen until
                    // ClearResolvedIPEndPoints is called.
                    this.m_ResolvedIPEndPoints = IPAddresses.Resolve(true, true, false); //for OPC Server, we want a secondary to get dotted addresses first.
                }
                return this.m_ResolvedIPEndPoints;
            }
        }
        /// <summary>
        /// Shares the cache and Resolve arguments with ResolvedIPEndPoints, so both return the same
        /// array, whichever runs first.
        /// </summary>
        public IPEndPoint[] ResolvedIPEndPointsDottedAddressHasPriority
        {
            get
            {
                if (this.m_ResolvedIPEndPoints == null)
                {
                    this.m_ResolvedIPEndPoints = this.IPAddresses.Resolve(true, true, false); //for OPC Server, we want a secondary to get dotted addresses first.
                }
                return this.m_ResolvedIPEndPoints;
            }
        }
        /// <summary>
        /// Lets callers check whether resolution has run without triggering it.
        /// </summary>
        public bool IPEndPointsResolved { get { return this.m_ResolvedIPEndPoints != null; } }
        public void ClearResolvedIPEndPoints() { this.m_ResolvedIPEndPoints = null; }
        #endregion
    }
}
