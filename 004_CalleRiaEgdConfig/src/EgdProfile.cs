/*
 * Holds the EGD capabilities of one device and moves them to and from the EGDProfile XML element.
 * ImportXml reads the root attributes and then the ConfigurationSupport, DataType and config
 * extension children, and ExportXml writes them back in that layout. Clone and EqualToOther work
 * over the same set of values, and CopyValues does the field-by-field copy. The routing details
 * are not an attribute or child of their own. BrivoLinProfileDeviceInfo parses them on first use
 * from a config extension and caches the result, and CopyValues and EqualToOther read them through
 * that property.
 */
namespace CalleRia.EgdConfig
{
    #region Using Directives
    using System;
    using System.Collections;
    using EgdCfgClientLibrary;
    using QuataTro.Automation;
    using QuataTro.Util;
    #endregion


    /// <summary>
    /// The EGDProfile document of a device: what it can do with EGD. The capabilities are
    /// attributes of the root element, followed by one ConfigurationSupport element and one
    /// DataType element per data type. The routing details travel in the config extension
    /// BrabeLorEgdProfileDeviceInfo.XmlConfigExtensionCode.
    /// </summary>
    public class EgdProfile
        : EgdCoeExtesionableBase
        , IEgdProfile
        , IXmlAble
    {
        public const string XmlElementName = "EGDProfile";
        public const string XmlNamespace = EgdGuiDevice.XmlNamespace;
        /// <summary>
        /// This spec version stays until ImportXml replaces it, and ExportXml always writes it.
        /// </summary>
        protected string m_EgdSpecVersion = "3.04";
        protected EgdTimeSpec m_ConfigTime = new EgdTimeSpec();
        protected string m_DeviceName = string.Empty;
        protected uint m_ProducerId;
        protected uint m_DeviceClass;
        protected uint m_MaxExchanges;
        protected uint m_MaxString;
        protected uint m_AlignDword;
        protected uint m_AlignQword;
        protected uint m_MaxCoherentData;
        protected bool m_UnicastSupport;
        protected bool m_MulticastSupport;
        protected bool m_BroadcastSupport;
        protected bool m_MaskedWriteSupport;
        protected bool m_AlignWord;
        protected bool m_SkewSupport;
        protected bool m_DefinesConsumedExchangeLayout = true;
        protected SignatureCheckTypes m_SignatureCheckMethod;
        protected SupportedEgdDataTypesCollection m_DataTypes = new SupportedEgdDataTypesCollection();
        protected ConfigurationSupport m_ConfigurationSupport = new ConfigurationSupport();
        /// <summary>
        /// This cache is filled by BrivoLinProfileDeviceInfo or by CopyValues, and it stays null
        /// while no routing extension has been found.
        /// </summary>
        protected BrabeLorEgdProfileDeviceInfo m_ProfileDeviceInfo;

        // -------------------------------------------------------------------
        static EgdProfile()
        {
            // Registers this class with XmlReflectionUty under the root element name EGDProfile,
            // once before the type is first used.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdProfile), XmlElementName);
        }

        public EgdProfile() { }

        #region IStandardEgdXmlDocument Members

        public EgdConfigDocType DocType
        {
            get { return EgdConfigDocType.EGDProfile; }
        }

        public string EgdSpecVersion
        {
            get { return m_EgdSpecVersion; }
        }

        public IEgdTimeSpec ConfigTime
        {
            get { return m_ConfigTime; }
        }

        /// <summary>
        /// Always true, and Validate checks the producer id accordingly.
        /// </summary>
        public bool MustHaveProducerId
        {
            get { return true; }
        }

        public IEgdValidationResult[] Validate()
        {
            // Each ValidateMethods call appends its findings to list, so an empty result means
            // none of the three checks reported anything.
            ArrayList list = new ArrayList();
            ValidateMethods.EGDSpecVersion(m_EgdSpecVersion, list);
            ValidateMethods.Name(m_DeviceName, "DeviceName", XmlElementName, list);
            ValidateMethods.ID(m_ProducerId, false, "ProducerId", XmlElementName, list);
            // ToArray with an element type builds a typed array, and it throws if list holds
            // anything that is not an IEgdValidationResult.
            return (IEgdValidationResult[])list.ToArray(typeof(IEgdValidationResult));
        }

        #endregion

        #region IEgdProfile Members

        public string DeviceName
        {
            get { return m_DeviceName; }
            // A null is stored as an empty string, so the getter and ExportXml never see a null
            // name.
            set { m_DeviceName = value == null ? string.Empty : value; }
        }

        public uint ProducerId
        {
            get { return m_ProducerId; }
            set { m_ProducerId = value; }
        }

        public uint DeviceClass
        {
            get { return m_DeviceClass; }
            set { m_DeviceClass = value; }
        }

        public uint MaxExchanges
        {
            get { return m_MaxExchanges; }
            set { m_MaxExchanges = value; }
        }

        public bool UnicastSupport
        {
            get { return m_UnicastSupport; }
            set { m_UnicastSupport = value; }
        }

        public bool MulticastSupport
        {
            get { return m_MulticastSupport; }
            set { m_MulticastSupport = value; }
        }

        public bool BroadcastSupport
        {
            get { return m_BroadcastSupport; }
            set { m_BroadcastSupport = value; }
        }

        public bool MaskedWriteSupport
        {
            get { return m_MaskedWriteSupport; }
            set { m_MaskedWriteSupport = value; }
        }

        public uint MaxString
        {
            get { return m_MaxString; }
            set { m_MaxString = value; }
        }

        public bool AlignWord
        {
            get { return m_AlignWord; }
            set { m_AlignWord = value; }
        }

        public uint AlignDword
        {
            get { return m_AlignDword; }
            set { m_AlignDword = value; }
        }

        public uint AlignQword
        {
            get { return m_AlignQword; }
            set { m_AlignQword = value; }
        }

        public uint MaxCoherentData
        {
            get { return m_MaxCoherentData; }
            set { m_MaxCoherentData = value; }
        }

        public bool SkewSupport
        {
            get { return m_SkewSupport; }
            set { m_SkewSupport = value; }
        }

        public SignatureCheckTypes SignatureCheckMethod
        {
            get { return m_SignatureCheckMethod; }
            set { m_SignatureCheckMethod = value; }
        }

        public bool DefinesConsumedExchangeLayout
        {
            get { return m_DefinesConsumedExchangeLayout; }
            set { m_DefinesConsumedExchangeLayout = value; }
        }

        public ISupportedEgdDataTypesCollection DataTypeCollection
        {
            get { return m_DataTypes; }
        }

        public IConfigurationSupport ConfigurationSupport
        {
            get { return m_ConfigurationSupport; }
        }

        public IEgdProfile Clone()
        {
            EgdProfile profile = new EgdProfile();
            // Extensions, spec version and config time are copied here because CopyValues leaves
            // them out. CopyValues then copies the capability fields, the data types and the
            // routing details.
            profile.ConfigExtensions.Copy(ConfigExtensions);
            profile.m_EgdSpecVersion = m_EgdSpecVersion;
            profile.m_ConfigTime.SetTime(m_ConfigTime);
            profile.CopyValues(this);
            return profile;
        }

        /// <summary>
        /// Compares the capability fields, the four ConfigurationSupport flags, the data types and
        /// the routing details. EgdSpecVersion, ConfigTime and any other config extensions are not
        /// compared.
        /// </summary>
        public bool EqualToOther(IEgdProfile other)
        {
            if (other == null)
                return false;
            if (m_DeviceName != other.DeviceName || m_ProducerId != other.ProducerId
                || m_DeviceClass != other.DeviceClass || m_MaxExchanges != other.MaxExchanges
                || m_UnicastSupport != other.UnicastSupport || m_MulticastSupport != other.MulticastSupport
                || m_BroadcastSupport != other.BroadcastSupport || m_MaskedWriteSupport != other.MaskedWriteSupport
                || m_MaxString != other.MaxString || m_AlignWord != other.AlignWord
                || m_AlignDword != other.AlignDword || m_AlignQword != other.AlignQword
                || m_MaxCoherentData != other.MaxCoherentData || m_SkewSupport != other.SkewSupport
                || m_SignatureCheckMethod != other.SignatureCheckMethod
                || m_DefinesConsumedExchangeLayout != other.DefinesConsumedExchangeLayout)
                return false;

            IConfigurationSupport cs = other.ConfigurationSupport;
            if (m_ConfigurationSupport.SupportsZipContent != cs.SupportsZipContent
                || m_ConfigurationSupport.SupportsMultipleProducerIds != cs.SupportsMultipleProducerIds
                || m_ConfigurationSupport.AcceptsPut != cs.AcceptsPut
                || m_ConfigurationSupport.AcceptsDelete != cs.AcceptsDelete)
                return false;

            // Equal counts, plus a match by DType with the same Supported flag for every entry
            // here, make the lists equal in any order. For example, two lists each holding the
            // same two types match even when the types are listed in opposite order.
            if (m_DataTypes.Count != other.DataTypeCollection.Count)
                return false;
            foreach (ISupportedEgdDataTypes t in m_DataTypes)
            {
                ISupportedEgdDataTypes o = other.DataTypeCollection.Find(t.DType);
                if (o == null || o.Supported != t.Supported)
                    return false;
            }

            // A profile without routing details equals one with the default (all off) details.
            BrabeLorEgdProfileDeviceInfo info = BrivoLinProfileDeviceInfo ?? new BrabeLorEgdProfileDeviceInfo();
            // Routing details can only be read from another EgdProfile, so any other IEgdProfile
            // is compared as if it had the default details.
            EgdProfile otherProfile = other as EgdProfile;
            BrabeLorEgdProfileDeviceInfo otherInfo = (otherProfile == null) ? null : otherProfile.BrivoLinProfileDeviceInfo;
            return info.EqualToOther(otherInfo ?? new BrabeLorEgdProfileDeviceInfo());
        }

        #endregion

        // -------------------------------------------------------------------
        private void CopyValues(EgdProfile other)
        {
            // The fields are copied one by one, and ConfigurationSupport.Copy fills the instance
            // this profile already owns instead of sharing the other's.
            m_DeviceName = other.m_DeviceName;
            m_ProducerId = other.m_ProducerId;
            m_DeviceClass = other.m_DeviceClass;
            m_MaxExchanges = other.m_MaxExchanges;
            m_MaxString = other.m_MaxString;
            m_AlignDword = other.m_AlignDword;
            m_AlignQword = other.m_AlignQword;
            m_MaxCoherentData = other.m_MaxCoherentData;
            m_UnicastSupport = other.m_UnicastSupport;
            m_MulticastSupport = other.m_MulticastSupport;
            m_BroadcastSupport = other.m_BroadcastSupport;
            m_MaskedWriteSupport = other.m_MaskedWriteSupport;
            m_AlignWord = other.m_AlignWord;
            m_SkewSupport = other.m_SkewSupport;
            m_DefinesConsumedExchangeLayout = other.m_DefinesConsumedExchangeLayout;
            m_SignatureCheckMethod = other.m_SignatureCheckMethod;
            m_ConfigurationSupport.Copy(other.m_ConfigurationSupport);
            // Types are added to this profile's list, not swapped in, so the list must be empty
            // beforehand to end up equal, as it is for the new profile Clone builds.
            foreach (ISupportedEgdDataTypes t in other.m_DataTypes)
                m_DataTypes.Add(t.DType, t.Supported);
            // Reading the property may first parse the other profile's extension. A new instance
            // is then built from its five values, so the two profiles never share one.
            BrabeLorEgdProfileDeviceInfo info = other.BrivoLinProfileDeviceInfo;
            if (info != null)
                m_ProfileDeviceInfo = new BrabeLorEgdProfileDeviceInfo(info.TimeSyncValidBitNotSupport, info.EnableRouting,
                    info.EnableUnicastRouting, info.EnableMulticastRouting, info.EnableBroadcastRouting);
        }

        // -------------------------------------------------------------------
        /// <summary>
        /// Routing and time sync details of the device; null when the profile carries none.
        /// </summary>
        public BrabeLorEgdProfileDeviceInfo BrivoLinProfileDeviceInfo
        {
            get
            {
                // Only the first extension whose Company and ExtensionCode both match is parsed.
                // When none matches, the field stays null and the search runs again on the next
                // call.
                if (m_ProfileDeviceInfo == null && HasConfigExtensions)
                    foreach (IEgdConfigExtension ext in ConfigExtensions)
                        if (ext.Company == EgdSymbolTableBase.GeEgdConfigNameSpace
                            && ext.ExtensionCode == BrabeLorEgdProfileDeviceInfo.XmlConfigExtensionCode)
                        {
                            // The instance is cached before parsing. If ReadString throws, the
                            // error is traced, and the instance is kept with whatever values it
                            // held at that point. Later calls return it without another attempt.
                            m_ProfileDeviceInfo = new BrabeLorEgdProfileDeviceInfo();
                            try
                            {
                                XmlDocReader.ReadString(ext.InnerXml, null, m_ProfileDeviceInfo);
                            }
                            catch (System.Exception ex)
                            {
                                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for profile device info.  Exception was:  " + ex.ToString());
                            }
                            break;
                        }
                return m_ProfileDeviceInfo;
            }
        }

        #region IXmlAble Members

        // -------------------------------------------------------------------
        public Object ImportXml(IXmlTextReaderEx reader)
        {
            // EGDSpecVersion, DeviceName and ProducerId are read with no presence check. Each
            // optional attribute below leaves its field unchanged when it is absent.
            m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
            if (reader.HasAttribute("ConfigTimeSecs"))
                m_ConfigTime.Seconds = reader.AttrToUInt32();
            if (reader.HasAttribute("ConfigTimeNSecs"))
                m_ConfigTime.Nanoseconds = reader.AttrToInt32();
            // Going through the property stores a null from the reader as an empty string.
            DeviceName = reader.AttrToString("DeviceName");
            m_ProducerId = reader.AttrToUInt32("ProducerId");
            if (reader.HasAttribute("DeviceClass"))
                m_DeviceClass = reader.AttrToUInt32();
            if (reader.HasAttribute("MaxExchanges"))
                m_MaxExchanges = reader.AttrToUInt32();
            if (reader.HasAttribute("MaxString"))
                m_MaxString = reader.AttrToUInt32();
            if (reader.HasAttribute("MaxCoherentData"))
                m_MaxCoherentData = reader.AttrToUInt32();
            if (reader.HasAttribute("UnicastSupport"))
                m_UnicastSupport = reader.AttrToBoolean();
            if (reader.HasAttribute("MulticastSupport"))
                m_MulticastSupport = reader.AttrToBoolean();
            if (reader.HasAttribute("BroadcastSupport"))
                m_BroadcastSupport = reader.AttrToBoolean();
            if (reader.HasAttribute("MaskedWriteSupport"))
                m_MaskedWriteSupport = reader.AttrToBoolean();
            if (reader.HasAttribute("SkewSupport"))
                m_SkewSupport = reader.AttrToBoolean();
            if (reader.HasAttribute("AlignWord"))
                m_AlignWord = reader.AttrToBoolean();
            if (reader.HasAttribute("AlignDword"))
                m_AlignDword = reader.AttrToUInt32();
            if (reader.HasAttribute("AlignQword"))
                m_AlignQword = reader.AttrToUInt32();
            // Enum.Parse takes the name that ExportXml writes with ToString, and it throws
            // ArgumentException for a name that SignatureCheckTypes does not define.
            if (reader.HasAttribute("SignatureCheckMethod"))
                m_SignatureCheckMethod = (SignatureCheckTypes)Enum.Parse(typeof(SignatureCheckTypes), reader.AttrToString());
            // A profile without the layout attribute is taken to define the layout.
            m_DefinesConsumedExchangeLayout = reader.HasAttribute("DefinesConsumedExchangeLayout") ? reader.AttrToBoolean() : true;

            // Children may come in any order. ConfigurationSupport fills the existing instance and
            // each DataType adds a new entry. Anything else goes to ImportXmlElement, and the
            // element is skipped when that returns false.
            for (string childName = reader.FirstChild(); childName != null; childName = reader.NextChild())
            {
                if (childName == "ConfigurationSupport")
                    m_ConfigurationSupport.ImportXml(reader);
                else if (childName == "DataType")
                {
                    SupportedEgdDataTypes dataType = new SupportedEgdDataTypes();
                    dataType.ImportXml(reader);
                    m_DataTypes.Add(dataType);
                }
                else if (!ImportXmlElement(reader))
                    reader.SkipUnrecognizedElement();
            }
            return this;
        }

        // -------------------------------------------------------------------
        public void ExportXml(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("EGDSpecVersion", m_EgdSpecVersion);
            // Every capability attribute is written even at its default value, so a re-import sets
            // each field. ConfigTimeNSecs is left out when it is zero.
            writer.WriteAttr("ConfigTimeSecs", m_ConfigTime.Seconds);
            if (m_ConfigTime.Nanoseconds != 0)
                writer.WriteAttr("ConfigTimeNSecs", m_ConfigTime.Nanoseconds);
            // The namespace is written as an ordinary xmlns attribute on the root element.
            writer.WriteAttr("xmlns", XmlNamespace);
            writer.WriteAttr("DeviceName", m_DeviceName);
            writer.WriteAttr("ProducerId", m_ProducerId);
            writer.WriteAttr("DeviceClass", m_DeviceClass);
            writer.WriteAttr("MaxExchanges", m_MaxExchanges);
            writer.WriteAttr("MaxString", m_MaxString);
            writer.WriteAttr("MaxCoherentData", m_MaxCoherentData);
            writer.WriteAttr("UnicastSupport", m_UnicastSupport);
            writer.WriteAttr("MulticastSupport", m_MulticastSupport);
            writer.WriteAttr("BroadcastSupport", m_BroadcastSupport);
            writer.WriteAttr("MaskedWriteSupport", m_MaskedWriteSupport);
            writer.WriteAttr("SkewSupport", m_SkewSupport);
            writer.WriteAttr("AlignWord", m_AlignWord);
            writer.WriteAttr("AlignDword", m_AlignDword);
            writer.WriteAttr("AlignQword", m_AlignQword);
            // The value is written as the enum name so that the Enum.Parse in ImportXml can read
            // it back.
            writer.WriteAttr("SignatureCheckMethod", m_SignatureCheckMethod.ToString());
            writer.WriteAttr("DefinesConsumedExchangeLayout", m_DefinesConsumedExchangeLayout);

            m_ConfigurationSupport.ExportXml(writer);
            foreach (SupportedEgdDataTypes dataType in m_DataTypes)
                dataType.ExportXml(writer);
            // Config extensions come last. The routing details reach the output only here, as the
            // inner XML of their extension, because m_ProfileDeviceInfo itself is not written.
            ExportConfigExtensions(writer);
        }

        #endregion
    }   // End EgdProfile
}   // End namespace CalleRia.EgdConfig
