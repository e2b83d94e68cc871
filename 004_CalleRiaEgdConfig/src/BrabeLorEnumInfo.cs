/*
 * Carries one optional alternate-language description and round-trips it through the DescAlt XML
 * attribute. The static constructor registers the root element name before any instance is read.
 */
using System;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class BrabeLorEnumInfo : IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "BrabeLorEnumInfo";
		public const string XmlConfigExtensionCode = "EnumerationInfo";

		static BrabeLorEnumInfo()
		{
            //Register this Class to make Serializable
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorEnumInfo), XmlElementName);
		}

		/// <summary>
		/// Starts as an empty string, so an instance that never reads DescAlt exports nothing.
		/// </summary>
		private string m_DescriptionAlt = "";

		public BrabeLorEnumInfo()
		{}

		public BrabeLorEnumInfo(string secondLanguageDescription)
		{
			m_DescriptionAlt = secondLanguageDescription;
		}

		public string DescriptionAlt
		{
			get
			{
				return this.m_DescriptionAlt;
			}
			set
			{
				m_DescriptionAlt = value;
			}
		}

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
            if (reader.HasAttribute("DescAlt"))
            {
                m_DescriptionAlt = reader.AttrToString();
            }
		}

        public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return false;
		}

		public void ExportXmlAttributes( IXmlTextWriterEx writer )
		{
			// An empty description is omitted. On import an absent attribute leaves the field
			// unchanged, so an empty value survives a round trip.
			if (m_DescriptionAlt != "")
			{
				writer.WriteAttr("DescAlt", m_DescriptionAlt);
			}
		}

        public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
	}
}
