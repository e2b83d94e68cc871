/*
 * Holds two 16-bit values carried as the XML attributes HighWaterBooleanBits and BooleanEndOfFree,
 * and registers itself as the root type for its element name.
 */
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class ExchangeHighWaterMarkInfo : IXmlAble, IXmlSerializable
    {
        public const string XmlElementName = "ExchangeHighWaterMarkInfo";
        public const string XmlConfigExtensionCode = "ProdHighWaterInfo";

        /// <summary>
        /// The static constructor runs once, before the type's first use.
        /// </summary>
        static ExchangeHighWaterMarkInfo()
        {
            XmlReflectionUty.RegisterXmlRootElementType( typeof( ExchangeHighWaterMarkInfo ), XmlElementName );
        }

        public short BooleanHighWaterBits
        {
            get { return m_BooleanHighWaterBits; }
            set { m_BooleanHighWaterBits = value; }
        }
        public short BooleanEndOfFree
        {
            get { return m_BooleanEndOfFree; }
            set { m_BooleanEndOfFree = value; }
        }

        /// <summary>
        /// An absent attribute keeps the earlier value, 0 on a new object; the same instance is
        /// returned.
        /// </summary>
        public object ImportXml( IXmlTextReaderEx reader )
        {
            if ( reader.HasAttribute( "HighWaterBooleanBits" ) )
            {
                m_BooleanHighWaterBits = reader.AttrToInt16();
            }

            if ( reader.HasAttribute( "BooleanEndOfFree" ) )
            {
                m_BooleanEndOfFree = reader.AttrToInt16();
            }
            return this;
        }

        public void ExportXml( IXmlTextWriterEx writer )
        {
            // Both attributes are always written, under the same names ImportXml reads.
            writer.WriteAttr( "HighWaterBooleanBits", BooleanHighWaterBits );
            writer.WriteAttr( "BooleanEndOfFree", BooleanEndOfFree );
        }

        private short m_BooleanHighWaterBits;
        private short m_BooleanEndOfFree;
    }
}
