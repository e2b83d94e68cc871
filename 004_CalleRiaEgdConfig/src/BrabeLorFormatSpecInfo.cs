/*
 * Holds a format specification's description, a second-language description and a group name, and
 * maps them to and from the XML attributes Desc, DescAlt and FormatSpecGroup. The static
 * constructor registers the type under its root element name before XML reading and writing use
 * it. Import and export handle only attributes; no child elements are read or written.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class BrabeLorFormatSpecInfo : IXmlSerialize
    {

        public const String XmlElementName = "BrabeLorFormatSpecInfo";
        public const String XmlConfigExtensionCode = "FormatSpecInfo";

        #region XML Serialization
        static BrabeLorFormatSpecInfo()
        {
            // A static constructor runs once, before the first instance is created.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorFormatSpecInfo), XmlElementName);
        }
        #endregion

        private	string	m_DescriptionAlt = String.Empty;
	    private	string	m_Description = String.Empty;
        /// <summary>
        /// Unlike the two descriptions, this starts as null until set or imported.
        /// </summary>
        private String m_FormatSpecificationGroupName;

        public BrabeLorFormatSpecInfo()
	    {
            m_DescriptionAlt = String.Empty;
            m_Description = String.Empty;
	    }
        public BrabeLorFormatSpecInfo(String description, String secondLanguageDescription)
	    {
		    m_Description = description;
		    m_DescriptionAlt = secondLanguageDescription;
	    }

        public String DescriptionAlt
        { get { return m_DescriptionAlt; } set { m_DescriptionAlt = value; } }

        public String Description
        { get { return m_Description; } set { m_Description = value; } }

        public String FormatSpecificationGroupName
        { get { return m_FormatSpecificationGroupName; } set { m_FormatSpecificationGroupName = value; } }

        #region IXmlSerializable Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Each field changes only when its attribute is present, so absent attributes keep the
            // constructor defaults.
            if (reader.HasAttribute ("Desc"))
            {
                m_Description = reader.AttrToString ();
            }
            if (reader.HasAttribute ("DescAlt"))
            {
                m_DescriptionAlt = reader.AttrToString ();
            }
            if (reader.HasAttribute ("FormatSpecGroup"))
            {
                m_FormatSpecificationGroupName = reader.AttrToString();
            }
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Returns false for any child element, since this type stores everything in
            // attributes.
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Empty descriptions are left out, and importing such output keeps them empty; the
            // group name is written every time.
            if (m_Description != String.Empty)
                writer.WriteAttr ("Desc", m_Description);
            if (m_DescriptionAlt != String.Empty)
                writer.WriteAttr ("DescAlt", m_DescriptionAlt);
            writer.WriteAttr ("FormatSpecGroup", m_FormatSpecificationGroupName);
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            //	This class does not need to put out any sub elements

        }

        #endregion
    }
}
