/*
 * Holds the IP address of a remote syslog server as an extensible configuration item registered as
 * an XML root element type. The address lives in an RSyslogIPAddress child element with an
 * IPAddress attribute. Import checks it after the base class declines an element, and export
 * writes it before the config extensions.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class RSyslogServerInfo : EgdCoeExtesionableBase, IXmlSerialize
    {
        public const string XmlElementName = "RSyslogServerInfo";
        public const string XmlConfigExtensionCode = "RSyslogInfo";
        #region Constructors
        /// <summary>
        /// Runs once before the type is first used, registering RSyslogServerInfo under its element
        /// name.
        /// </summary>
        static RSyslogServerInfo()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(RSyslogServerInfo), RSyslogServerInfo.XmlElementName);
        }
        public RSyslogServerInfo()
        {
            
        }
        #endregion Constructors

        #region Properties
        public string RSyslogIPAddress
        {
            get { return m_RSyslogIPAddress; }
            set { m_RSyslogIPAddress = value; }
        }
        #endregion Properties

        #region Private Member Variables
        private String m_RSyslogIPAddress;
        #endregion Private Member Variables

        #region IXmlSerialize Members
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // The base class gets the first chance at each child element; only elements it
            // declines are checked here.
            if (base.ImportXmlElement(reader))
            { return true; }

            if (reader.Name == "RSyslogIPAddress")
            {
                if (reader.HasAttribute("IPAddress"))
                {
                    m_RSyslogIPAddress = reader.AttrToString("IPAddress");
                }
                // The element counts as handled even without an IPAddress attribute, which leaves
                // the address unchanged.
                return true;
            }
            else
            {
                return false;
            }
        }
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
        }
        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // A null or empty address writes no element, so importing that output leaves the
            // address unset.
            if (!String.IsNullOrEmpty(m_RSyslogIPAddress))
            {
                writer.WriteStartElement("RSyslogIPAddress");
                writer.WriteAttr("IPAddress", m_RSyslogIPAddress);
                writer.WriteEndElement();
            }
            ExportConfigExtensions(writer);
        }
        #endregion
    }
}
