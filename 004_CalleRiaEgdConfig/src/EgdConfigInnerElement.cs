/*
 * Holds an XML element name and a list of name/value attributes, which ExportXmlAttributes writes
 * through the given writer in insertion order. The copy constructor and Copy build a new attribute
 * object from each source attribute rather than sharing the source's list.
 */
using System.Collections;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    public class EgdConfigInnerElement : IEgdConfigInnerElement
    {
        #region Class attributes.
        protected string m_Name;
        protected ArrayList m_Attributes;
        #endregion Class attributes.

        public EgdConfigInnerElement()
        {
        }

        public EgdConfigInnerElement(EgdConfigInnerElement other)
        {
            Copy(other);
        }

        public void Copy(EgdConfigInnerElement other)
        {
            m_Name = other.m_Name;
            // A source without attributes leaves this element's list as it was; Copy appends to
            // any existing list instead of clearing it.
            if (other.m_Attributes == null)
            {
                return;
            }
            if (m_Attributes == null)
            {
                m_Attributes = new ArrayList();
            }
            foreach (EgdConfigInnerAttribute attribute in other.m_Attributes)
            {
                m_Attributes.Add(new EgdConfigInnerAttribute(attribute));
            }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public void AddAttribute(string attributeName, string attributeValue)
        {
            // The list is created on first use, so an element that never gets an attribute keeps a
            // null list, which export and Copy treat as empty.
            if (m_Attributes == null)
            {
                m_Attributes = new ArrayList();
            }
            EgdConfigInnerAttribute attr;
            attr = new EgdConfigInnerAttribute(attributeName, attributeValue);
            m_Attributes.Add(attr);
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            if (m_Attributes != null)
            {
                foreach (EgdConfigInnerAttribute attribute in m_Attributes)
                {
                    attribute.ExportXmlAttributes(writer);
                }
            }
        }

    }
}
