/*
 * Stores per-exchange settings and round-trips them as XML attributes: a health timeout
 * multiplier, producer redundancy, a health flag, a primary producer name and a status-page flag.
 * Export omits each value equal to its default (0, Simplex, false, null, false). Import assigns
 * only the attributes that are present, so omitted ones keep whatever the instance already holds.
 * The static constructor registers the root element name with the XML reflection layer.
 */
using System;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class BrabeLorExchInfo : IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "BrabeLorExchInfo";
		public const string XmlConfigExtensionCode = "ExchangeInfo";
		static BrabeLorExchInfo()
		{
			//Register this Class to make Serializable
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorExchInfo), XmlElementName);
		}
		// ***************************************************************************************
		// ***************************   PRIVATE DATA MEMBERS   ***********************************

		private uint m_HealthTimeoutMultiplier;
		private EgdProducerRedundancy m_Redundancy;
		private bool m_UseVarAtOffsetZeroForHealth;
        private String m_PrimaryProducerName;
		private bool m_IsStatusPage;

		// ***************************************************************************************
		// ***********************   Contructors AND Destructor   ********************************
		public BrabeLorExchInfo()
        {
        }

		/// <summary>
		/// Chains to the full constructor with Simplex, false, null and false, the same values the
		/// export step treats as defaults and leaves out.
		/// </summary>
		public BrabeLorExchInfo(uint healthTimeoutMultiplier)
			: this(healthTimeoutMultiplier, EgdProducerRedundancy.Simplex, false, null, false)
		{
		}

        public BrabeLorExchInfo(uint healthTimeoutMultiplier, EgdProducerRedundancy redundancy,
            bool useVarAtOffsetZeroForHealth, String primaryProducerNameDotPage, bool isStatusPage)
		{
			m_Redundancy = redundancy;
			m_UseVarAtOffsetZeroForHealth = useVarAtOffsetZeroForHealth;
			m_HealthTimeoutMultiplier = healthTimeoutMultiplier;
            // Stored as given; null here means no PrimaryProd attribute is written on export.
            m_PrimaryProducerName = primaryProducerNameDotPage;
			m_IsStatusPage = isStatusPage;
		}

		public uint HealthTimeoutMultiplier
		{
			get
			{
				return m_HealthTimeoutMultiplier;
			}
			set
			{
				m_HealthTimeoutMultiplier = value;
			}
		}

		public EgdProducerRedundancy Redundancy
		{
			get
			{
				return m_Redundancy;
			}
			set
			{
				m_Redundancy = value;
			}
		}

		public bool UseVarAtOffsetZeroForHealth
		{
			get
			{
				return m_UseVarAtOffsetZeroForHealth;
			}
			set
			{
				m_UseVarAtOffsetZeroForHealth = value;
			}
		}
		
		public String PrimaryProducerName
		{
			get
			{
                return m_PrimaryProducerName;
			}
			set
			{
                m_PrimaryProducerName = value;
			}
		}

		public bool IsStatusPage
		{
			get
			{
				return m_IsStatusPage;
			}
			set
			{
				m_IsStatusPage = value;
			}
		}

		// ***************************************************************************************
		// *********************   IXmlSerializable Implementation   *****************************
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
            if (reader.HasAttribute("HealthTimeoutMultiplier"))
            {
                this.HealthTimeoutMultiplier = reader.AttrToUInt32();
            }
            if (reader.HasAttribute("Redundancy"))
            {
                // The converted value is applied only when it really is an EgdProducerRedundancy.
                // Any other result, including null, leaves Redundancy unchanged.
                object redundancyEnum = reader.AttrToObj(typeof (EgdProducerRedundancy));
                if (redundancyEnum is EgdProducerRedundancy)
                {
                    this.Redundancy = (EgdProducerRedundancy) redundancyEnum;
                }
            }
            if (reader.HasAttribute("UseZero"))
            {
                this.UseVarAtOffsetZeroForHealth = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("PrimaryProd"))
            {
                this.PrimaryProducerName = reader.AttrToString();
            }
            if (reader.HasAttribute("IsStatPage"))
            {
                IsStatusPage = reader.AttrToBoolean();
            }
		}

        public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return false;
		}

		public void ExportXmlAttributes( IXmlTextWriterEx writer )
		{
			// A multiplier of 0 is not written, so on import the attribute is absent and a new
			// instance keeps 0.
			if (this.HealthTimeoutMultiplier != 0)
			{
				writer.WriteAttr("HealthTimeoutMultiplier", this.HealthTimeoutMultiplier);
			}
			if (m_Redundancy != EgdProducerRedundancy.Simplex)
			{
				writer.WriteAttr("Redundancy", m_Redundancy);
			}
			if (m_UseVarAtOffsetZeroForHealth)
			{
				writer.WriteAttr("UseZero", m_UseVarAtOffsetZeroForHealth);
			}
			// Null is skipped but an empty string is written, so null and empty stay distinct
			// across a round trip.
			if (m_PrimaryProducerName != null)
			{
                writer.WriteAttr("PrimaryProd", m_PrimaryProducerName);
			}
			// Written as a literal true because this branch only runs when the flag is set.
			if (m_IsStatusPage)
			{
				writer.WriteAttr("IsStatPage", true);
			}
		}

        public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
	}
}
