/*
 * Holds one record of five strings: an XML element name, a context, an attribute name and two
 * values; nothing here compares or checks them, and every property can be read and replaced.
 */
using System;


namespace CalleRia.EgdConfig
{
    public class EgdDocumentDifferencesValue {
        /// <summary>
        /// Fields start as empty strings, so a default-built record reads as "" rather than null;
        /// constructor arguments and setters may still store null.
        /// </summary>
        private string m_XmlElement = string.Empty;
        private string m_Context = string.Empty;
        private string m_Attribute = string.Empty;
        private string m_Value1 = string.Empty;
        private string m_Value2 = string.Empty;

        public EgdDocumentDifferencesValue() {
        }

        public EgdDocumentDifferencesValue(string element, string context, string attribute, string val1, string val2) {
            m_XmlElement = element;
            m_Context = context;
            m_Attribute = attribute;
            m_Value1 = val1;
            m_Value2 = val2;
        }

        /// <summary>
        /// Same as the five-argument form with an empty element, for records that have no element
        /// name.
        /// </summary>
        public EgdDocumentDifferencesValue(string context, string attribute, string val1, string val2) {
            m_XmlElement = string.Empty;
            m_Context = context;
            m_Attribute = attribute;
            m_Value1 = val1;
            m_Value2 = val2;
        }

        public string XmlElement {
            get { return m_XmlElement; }
            set { m_XmlElement = value; }
        }

        public string Context {
            get { return m_Context; }
            set { m_Context = value; }
        }

        public string Attribute {
            get { return m_Attribute; }
            set { m_Attribute = value; }
        }

        public string Value1 {
            get { return m_Value1; }
            set { m_Value1 = value; }
        }

        public string Value2 {
            get { return m_Value2; }
            set { m_Value2 = value; }
        }
    }
}
