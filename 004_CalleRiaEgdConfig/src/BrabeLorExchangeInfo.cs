/*
 * Holds two short values and an edit-permission flag for an exchange, and round-trips them as XML
 * attributes. The static constructor registers the type under two root element names, so documents
 * using either name are read into this class. The two short values are always exported. AllowEdits
 * is written only when it differs from its default of true.
 */
using System;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class BrabeLorExchangeInfo : IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "BrabeLorExchangeInfo";
        public const string XmlElementNameObsolete = "ExchangeHighWaterMarkInfo";
        public const string XmlConfigExtensionCode = "BrabeLorProdInfo";
        public const string XmlConfigExtensionCodeObsolete = "ProdHighWaterInfo";
		static BrabeLorExchangeInfo()
		{
			//Register this Class to make Serializable
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorExchangeInfo), XmlElementName);
            // The second registration maps the ExchangeHighWaterMarkInfo element name onto the
            // same type; without it, documents using that name would no longer be read into this
            // class.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorExchangeInfo), XmlElementNameObsolete);
		}

		// ***************************************************************************************
		// ***************************   PRIVATE DATA MEMBERS   ***********************************

		private short m_BooleanHighWaterBits;
		private short m_BooleanEndOfFree;
		/// <summary>
		/// Defaults to true. That is why export writes the attribute only when it is false, and
		/// import leaves it true when the attribute is absent.
		/// </summary>
		private bool m_AllowEdits = true;

		// ***************************************************************************************
		// ***********************   Contructors AND Destructor   ********************************
		public BrabeLorExchangeInfo()
		{
		}

		// ***************************************************************************************
		//    PROPERTIES

		public short BooleanHighWaterBits
		{
			get
			{
				return m_BooleanHighWaterBits;
			}
			set
			{
				m_BooleanHighWaterBits = value;
			}
		}

		public short BooleanEndOfFree
		{
			get
			{
				return m_BooleanEndOfFree;
			}
			set
			{
				m_BooleanEndOfFree = value;
			}
		}

        public bool AllowEdits
        {
            get
            {
                return m_AllowEdits;
            }
            set
            {
                m_AllowEdits = value;
            }
        }


		// ***************************************************************************************
		// *********************   IXmlSerializable Implementation   *****************************
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
            if (reader.HasAttribute("HighWaterBooleanBits"))
            {
                // Read from the HighWaterBooleanBits attribute, whose name differs from the
                // property name; export uses the same attribute name.
                this.BooleanHighWaterBits = reader.AttrToInt16();
            }
            if (reader.HasAttribute("BooleanEndOfFree"))
            {
                this.BooleanEndOfFree = reader.AttrToInt16();
            }
            if (reader.HasAttribute("AllowEdits"))
            {
                AllowEdits = reader.AttrToBoolean();
            }
		}

        public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return false;
		}

		public void ExportXmlAttributes( IXmlTextWriterEx writer )
		{
			// Both values are written even when 0, so every exported element carries them.
			writer.WriteAttr("HighWaterBooleanBits", BooleanHighWaterBits);
			writer.WriteAttr("BooleanEndOfFree", BooleanEndOfFree);
			if (!AllowEdits)
			{
				writer.WriteAttr("AllowEdits", AllowEdits);
			}
		}

        public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
	}
}
