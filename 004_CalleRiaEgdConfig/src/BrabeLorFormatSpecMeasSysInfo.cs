/*
 * Holds two measurement-system name strings and round-trips them as two XML attributes of the same
 * names. The static constructor registers the root element name with the XML reflection layer
 * before any instance is read. Import assigns each value only when its attribute is present, while
 * export writes both unconditionally.
 */
using System;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	public class BrabeLorFormatSpecMeasSysInfo : IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "BrabeLorFormatSpecMeasSysInfo";
		public  const string XmlConfigExtensionCode = "MasterFormatSpec";
		static BrabeLorFormatSpecMeasSysInfo() 
		{
			//Register this Class to make Serializable
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorFormatSpecMeasSysInfo), XmlElementName);
		}
		// ***************************************************************************************
		// ***************************   PRIVATE DATA MEMBERS   ***********************************

		protected string m_SdbMeasurementSystem1;
		/// <summary>
		/// Both fields are protected and start as null with the parameterless constructor; derived
		/// types can set them directly without the properties.
		/// </summary>
		protected string m_SdbMeasurementSystem2;

		// ***************************************************************************************
		// ***********************   Contructors AND Destructor   ********************************
		public BrabeLorFormatSpecMeasSysInfo()
		{
		}

		/// <summary>
		/// Stores both names as given, with no check for null or empty values.
		/// </summary>
		public BrabeLorFormatSpecMeasSysInfo( string measSys1, string measSys2 )
		{
			m_SdbMeasurementSystem1 = measSys1;
			m_SdbMeasurementSystem2 = measSys2;
		}

		// ***************************************************************************************
		//    PROPERTIES

		public string SdbMeasurementSystem1
		{
			get
			{
				return m_SdbMeasurementSystem1;
			}
			set
			{
				m_SdbMeasurementSystem1 = value;
			}
		}
		
		public string SdbMeasurementSystem2
		{
			get
			{
				return m_SdbMeasurementSystem2;
			}
			set
			{
				m_SdbMeasurementSystem2 = value;
			}
		}
		// ***************************************************************************************
		// *********************   IXmlSerializable Implementation   *****************************
	    public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
            if (reader.HasAttribute("SdbMeasurementSystem1"))
            {
                this.SdbMeasurementSystem1 = reader.AttrToString();
            }
            if (reader.HasAttribute("SdbMeasurementSystem2"))
            {
                this.SdbMeasurementSystem2 = reader.AttrToString();
            }
		}

        /// <summary>
        /// Returns false for every child element; this type keeps its state in attributes only.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return false;
		}

		public void ExportXmlAttributes( IXmlTextWriterEx writer )
		{
			// Uses WriteAttributeString rather than WriteAttr, and writes both attributes whatever
			// their content; the other types here skip default values instead.
			writer.WriteAttributeString( "SdbMeasurementSystem1", this.SdbMeasurementSystem1 );
			writer.WriteAttributeString( "SdbMeasurementSystem2", this.SdbMeasurementSystem2 );
		}

        public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
	}
}
