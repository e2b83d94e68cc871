/*
 * Keeps a producer's list of secondary exchange records and writes that list as repeated
 * SecondaryExchangeInfo child elements. Each record names a primary producer and an exchange id.
 * Records are added either through AddSecondaryRedundantExchange or by ImportXmlElement when the
 * reader reaches a SecondaryExchangeInfo element. They leave through ExportXmlElements or as a
 * typed copy from SecondaryExchangeInfos. The producer element has no attributes of its own, and
 * each record stores its two values as PrimaryProd and PrimaryExchId attributes.
 */
using System;
using System.Collections;

using QuataTro.Automation;
using QuataTro.Util;


namespace CalleRia.EgdConfig
{
    /// <summary>
    /// On the target controllers, we need to store some extra runtime information in the Producer block that is not part of nominal
    /// EGD protocol.  In particular, we need to store some redundancy information.
    /// </summary>
    public class BrabeLorProducerInfo : IXmlSerialize, IXmlSerializable
    {
        public const string XmlElementName = "BrabeLorProducerInfo";
        public const string XmlConfigExtensionCode = "BrabeLorProducerInfo";

        /// <summary>
        /// Holds only BrabeLorSecondaryExchangeInfo objects; SecondaryExchangeInfos copies them into
        /// a typed array, so anything else added would make CopyTo throw.
        /// </summary>
        private ArrayList m_SecondaryRedundantProductionExchanges;

        static BrabeLorProducerInfo()
        {
            // Registers under XmlConfigExtensionCode, which holds the same string as
            // XmlElementName.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorProducerInfo), XmlConfigExtensionCode);
        }

        public BrabeLorProducerInfo()
        {
            m_SecondaryRedundantProductionExchanges = new ArrayList();
        }

        /// <summary>
        /// Nothing checks for duplicates: adding the same producer and id twice stores two records,
        /// and both are exported.
        /// </summary>
        public void AddSecondaryRedundantExchange(string producerName, uint exchangeId)
        {
            BrabeLorSecondaryExchangeInfo ri = new BrabeLorSecondaryExchangeInfo();
            ri.PrimaryProducerExchangeId = exchangeId;
            ri.PrimaryProducerName = producerName;
            m_SecondaryRedundantProductionExchanges.Add(ri);
        }

        public BrabeLorSecondaryExchangeInfo[] SecondaryExchangeInfos
        {
            get
            {
                // A new array is built on each call, so callers can reorder or replace its slots
                // without changing the list. The record objects themselves are shared with the
                // list.
                BrabeLorSecondaryExchangeInfo[] si = new BrabeLorSecondaryExchangeInfo[m_SecondaryRedundantProductionExchanges.Count];
                m_SecondaryRedundantProductionExchanges.CopyTo(si);
                return si;
            }
        }

        #region IXmlSerialize Members

        /// <summary>
        /// Returns false for any other element name, so only SecondaryExchangeInfo children are
        /// claimed.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == "SecondaryExchangeInfo")
            {
                BrabeLorSecondaryExchangeInfo si = new BrabeLorSecondaryExchangeInfo();
                // The reader fills the record before it is appended, so the list keeps the order
                // the elements appear in the document.
                reader.Import(si);
                m_SecondaryRedundantProductionExchanges.Add(si);
                return true;
            }
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // no attrs
        }

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            foreach (BrabeLorSecondaryExchangeInfo si in m_SecondaryRedundantProductionExchanges)
            {
                // Uses the same element name that ImportXmlElement matches, so an exported list
                // reads back in the same order.
                writer.Export(si, "SecondaryExchangeInfo");
            }
        }

        #endregion
    }

    public class BrabeLorSecondaryExchangeInfo : IXmlSerialize, IXmlSerializable
    {
        public const string XmlElementName = "BrabeLorSecondaryExchangeInfo";
        public const string XmlConfigExtensionCode = "BrabeLorSecRedundancyInfo";

        private string m_PrimaryProducerName;
        private UInt32 m_PrimaryProducerExchangeId;

        static BrabeLorSecondaryExchangeInfo()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSecondaryExchangeInfo), XmlElementName);
        }

        public BrabeLorSecondaryExchangeInfo(string primaryProducerName, UInt32 exchangeId)
        {
            m_PrimaryProducerName = primaryProducerName;
            m_PrimaryProducerExchangeId = exchangeId;
        }

        /// <summary>
        /// The exchange id stays at 0 and the name starts empty rather than null; a record imported
        /// without attributes keeps these values.
        /// </summary>
        public BrabeLorSecondaryExchangeInfo()
        {
            m_PrimaryProducerName = "";
        }
        #region Properties

        public string PrimaryProducerName
        {
            get { return m_PrimaryProducerName; }
            set { m_PrimaryProducerName = value; }
        }

        public UInt32 PrimaryProducerExchangeId
        {
            get { return m_PrimaryProducerExchangeId; }
            set { m_PrimaryProducerExchangeId = value; }
        }
        #endregion

        #region IXmlSerializable Members
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // A record has no child elements, so it declines every element.
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // These short attribute names must match the ones tested in ImportXmlAttributes, or
            // the values will not survive a round trip.
            writer.WriteAttr("PrimaryProd", m_PrimaryProducerName);
            writer.WriteAttr("PrimaryExchId", m_PrimaryProducerExchangeId);
        }

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("PrimaryProd"))
            {
                m_PrimaryProducerName = reader.AttrToString();
            }
            if (reader.HasAttribute("PrimaryExchId"))
            {
                m_PrimaryProducerExchangeId = reader.AttrToUInt32();
            }
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
        #endregion

    }
}
