/*
 * Holds one device's time-sync flag and four routing flags, compares two instances flag by flag,
 * and round-trips the flags through XML attributes. The static constructor registers the root
 * element name with the XML reflection layer before any instance is read. On import, the general
 * EnableRouting attribute is copied into the three per-kind flags first. The per-kind attributes
 * are read after it, so they can override that value. Export always writes every routing
 * attribute, so a file written here carries explicit per-kind values.
 */
using System;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class BrabeLorEgdProfileDeviceInfo : IXmlSerialize, IXmlSerializable
	{
        public const string XmlElementName = "BrabeLorEgdProfileDeviceInfo";
        public const string XmlConfigExtensionCode = "EgdProfDevInfo";
		static BrabeLorEgdProfileDeviceInfo()
		{
            //Register this Class to make Serializable
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorEgdProfileDeviceInfo), XmlElementName);
		}

		// ***********************   Contructors AND Destructor   ********************************
		public BrabeLorEgdProfileDeviceInfo(bool timeSyncValidBitNotSupport)
			: this()
		{
			// This overload turns all routing off; only the time-sync flag comes from the caller.
			this.m_TimeSyncValidBitNotSupport = timeSyncValidBitNotSupport;
            m_EnableRouting = false;
            _UnicastRouting = false;
            _BroadcastRouting = false;
            _MulticastRouting = false;
		}

        /// <summary>
        /// The parameter order is unicast, multicast, broadcast, while the body assigns fields in a
        /// different order; callers passing positional arguments must follow the parameter list,
        /// not the field order.
        /// </summary>
        public BrabeLorEgdProfileDeviceInfo(bool timeSyncValidBitNotSupport, bool enableRouting, bool enableUnicastRouting, bool enableMulticastRouting, bool enableBroadcastRouting):this()
        {
            this.m_TimeSyncValidBitNotSupport = timeSyncValidBitNotSupport;
            m_EnableRouting = enableRouting;
            _UnicastRouting = enableUnicastRouting;
            _BroadcastRouting = enableBroadcastRouting;
            _MulticastRouting = enableMulticastRouting;
        }

		public BrabeLorEgdProfileDeviceInfo()
		{}

		public bool TimeSyncValidBitNotSupport
		{
			get
			{
				return m_TimeSyncValidBitNotSupport;
			}
			set
			{
				m_TimeSyncValidBitNotSupport = value;
			}
		}

        public bool EnableRouting
        {
            get { return m_EnableRouting; }
            set { m_EnableRouting = value; }
        }

        public bool EnableUnicastRouting
        {
            get { return _UnicastRouting; }
            set { _UnicastRouting = value; }
        }

        public bool EnableMulticastRouting
        {
            get { return _MulticastRouting; }
            set { _MulticastRouting = value; }
        }

        public bool EnableBroadcastRouting
        {
            get { return _BroadcastRouting; }
            set { _BroadcastRouting = value; }
        }

        /// <param name="other"></param>
        public bool EqualToOther(BrabeLorEgdProfileDeviceInfo other)
		{
			// A null other counts as unequal. Otherwise all five flags must match, and the first
			// difference returns false without checking the rest.
			if (other != null)
			{
                if (this.EnableRouting != other.EnableRouting)
				{
					return false;
				}
                if (this.EnableUnicastRouting != other.EnableUnicastRouting)
                {
                    return false;
                }
                if (this.EnableMulticastRouting != other.EnableMulticastRouting)
                {
                    return false;
                }
                if (this.EnableBroadcastRouting != other.EnableBroadcastRouting)
                {
                    return false;
                }
                if (this.TimeSyncValidBitNotSupport != other.TimeSyncValidBitNotSupport)
                {
                    return false;
                }
                return true;
            }
			return false;
        }

        /// <summary>
        /// Defaults to false and is only exported when true, so an absent TsyncNoSupport attribute
        /// leaves a new instance at false.
        /// </summary>
        private bool m_TimeSyncValidBitNotSupport;
		private bool m_EnableRouting;
        private bool _UnicastRouting;
        private bool _BroadcastRouting;
        private bool _MulticastRouting;


        // ***************************************************************************************
        // *********************   IXmlSerializable Implementation   *****************************
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
            if (reader.HasAttribute("TsyncNoSupport"))
            {
                this.TimeSyncValidBitNotSupport = reader.AttrToBoolean();
            }
            // EnableRouting acts as a master value copied to all three per-kind flags. The
            // per-kind checks run afterwards. For example, EnableRouting="true" with
            // EnableMulticastRouting="false" gives unicast true, broadcast true and multicast
            // false. Moving this block below them would let the master value overwrite the
            // specific ones.
            if (reader.HasAttribute("EnableRouting"))
			{
				this.EnableRouting = reader.AttrToBoolean();
                this.EnableUnicastRouting = this.EnableRouting;
                this.EnableBroadcastRouting = this.EnableRouting;
                this.EnableMulticastRouting = this.EnableRouting;
			}
            if (reader.HasAttribute("EnableUnicastRouting"))
            {
                this.EnableUnicastRouting = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("EnableMulticastRouting"))
            {
                this.EnableMulticastRouting = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("EnableBroadcastRouting"))
            {
                this.EnableBroadcastRouting = reader.AttrToBoolean();
            }
		}

        /// <summary>
        /// Returns false for every child element; this type keeps all of its state in attributes.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return false;
		}

		public void ExportXmlAttributes( IXmlTextWriterEx writer )
		{
			// Only written when true, matching the false default that import keeps when the
			// attribute is absent.
			if (this.TimeSyncValidBitNotSupport)
			{
				writer.WriteAttr("TsyncNoSupport", TimeSyncValidBitNotSupport);
			}
			// All four routing attributes are always written. On re-import the per-kind values
			// then override the master one, so the flags come back exactly as exported.
			writer.WriteAttr("EnableRouting", this.EnableRouting);
            writer.WriteAttr("EnableUnicastRouting", this.EnableUnicastRouting);
            writer.WriteAttr("EnableMulticastRouting", this.EnableMulticastRouting);
            writer.WriteAttr("EnableBroadcastRouting", this.EnableBroadcastRouting);
		}

        public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
	}
}
