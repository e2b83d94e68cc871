/*
 * Holds a device's descriptive text, revisions, redundancy mode and two diagnostic severities, and
 * moves them to and from XML through the custom reader and writer interfaces. The parameterless
 * constructor sets the defaults, and import overwrites a field only when its attribute is present,
 * so anything missing from the XML keeps its default. Most values are written as attributes on the
 * element itself. The two severities go into a nested OpcDeviceProperties child, which
 * ExportXmlAttributes writes and ImportXmlElement reads back. Redundancy and the severities are
 * left out of the output when they equal their defaults.
 */
using System;

using QuataTro.Automation;
using QuataTro.Util;
namespace CalleRia.EgdConfig
{
    /// <summary>
    /// BrabeLorDeviceInfo  used to store Device initialization/config info needed on the target controllers. 
    /// </summary>
    public class BrabeLorDeviceInfo :
        IXmlSerialize, IXmlSerializable
    {
        //--------------------
        // Public interface
        //--------------------
        public const string XmlElementName = "BrabeLorDeviceInfo";
        public const string XmlConfigExtensionCode = "ProdDevInfo";

        private string m_Description;
        private string m_DeviceType;
        private TimeType m_MajorRevision;
        private TimeType m_MinorRevision;
        private TimeType m_DdrRevision;
        private DeviceRedundancy m_DevRedundancy;

        protected UInt32 m_ActiveDiagnosticSeverity;
        protected UInt32 m_NormalDiagnosticSeverity;
        protected Boolean m_EnableAliasDevicePrefix;
        protected Boolean m_FFAlertsDefined;

        static BrabeLorDeviceInfo()
        {
            // Runs once, before the type is first used, and registers this class with the XML
            // reflection utility under XmlElementName.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorDeviceInfo), XmlElementName);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so every default is in place before the
        /// description is assigned.
        /// </summary>
        public BrabeLorDeviceInfo(string description)
            : this()
        {
            m_Description = description;
        }

        public BrabeLorDeviceInfo()
        {
            // Revisions start at zero and redundancy starts at Redundant. ExportXmlAttributes
            // depends on Redundant being the default, because it leaves that value out of the
            // output.
            m_MajorRevision = new TimeType(0u);
            m_MinorRevision = new TimeType(0u);
            m_DdrRevision = new TimeType(0u);
            m_DevRedundancy = DeviceRedundancy.Redundant;
            // These defaults of 2 and 1 must match the literals tested in ExportXmlAttributes. If
            // they differ, a severity equal to the old literal is not written and reads back as
            // the new default.
            m_ActiveDiagnosticSeverity = 2;
            m_NormalDiagnosticSeverity = 1;
            m_EnableAliasDevicePrefix = true;
            m_FFAlertsDefined = false;
        }

        #region Properties
        public UInt32 ActiveDiagnosticSeverity
        {
            get { return m_ActiveDiagnosticSeverity; }
            set { m_ActiveDiagnosticSeverity = value; }
        }
        public UInt32 NormalDiagnosticSeverity
        {
            get { return m_NormalDiagnosticSeverity; }
            set { m_NormalDiagnosticSeverity = value; }
        }
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string DeviceType
        {
            get { return m_DeviceType; }
            set { m_DeviceType = value; }
        }

        public TimeType MajorRevision
        {
            get { return m_MajorRevision; }
            set { m_MajorRevision = value; }
        }

        public TimeType MinorRevision
        {
            get { return m_MinorRevision; }
            set { m_MinorRevision = value; }
        }

        public TimeType DdrRevision
        {
            get { return m_DdrRevision; }
            set { m_DdrRevision = value; }
        }

        public DeviceRedundancy Redundancy
        {
            get { return m_DevRedundancy; }
            set { m_DevRedundancy = value; }
        }

        public Boolean EnableAliasDevicePrefix
        {
            get { return m_EnableAliasDevicePrefix; }
            set { m_EnableAliasDevicePrefix = value; }
        }

        public Boolean FFAlertsDefined
        {
            get { return m_FFAlertsDefined; }
            set { m_FFAlertsDefined = value; }
        }

        #endregion

        #region IXmlSerialize Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Each attribute is applied only when it is present, so an element without it keeps
            // the constructor default or whatever value was set before.
            if (reader.HasAttribute("Description"))
            {
                Description = reader.AttrToString();
            }

            if (reader.HasAttribute("DeviceType"))
            {
                DeviceType = reader.AttrToString();
            }
            if (reader.HasAttribute("MajorRevision"))
            {
                MajorRevision = reader.AttrToTimeType();
            }
            if (reader.HasAttribute("MinorRevision"))
            {
                MinorRevision = reader.AttrToTimeType();
            }
            if (reader.HasAttribute("DdrRevision"))
            {
                DdrRevision = reader.AttrToTimeType();
            }
            if (reader.HasAttribute("Redundancy"))
            {
                // If AttrToObj returns null, the cast is skipped and the current redundancy stays
                // as it is.
                Object redundancy = reader.AttrToObj(typeof(DeviceRedundancy));
                if (redundancy != null)
                {
                    m_DevRedundancy = (DeviceRedundancy)redundancy;
                }
            }
            if (reader.HasAttribute("EnableAliasDevicePrefix"))
            {
                m_EnableAliasDevicePrefix = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("FFAlertsDefined"))
            {
                m_FFAlertsDefined = reader.AttrToBoolean();
            }
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Only the OpcDeviceProperties child carries data. Each of its two severity attributes
            // is optional, and a missing one keeps the current value.
            if (reader.Name == "OpcDeviceProperties")
            {
                if (reader.HasAttribute("NormalDiagnosticSeverity"))
                {
                    m_NormalDiagnosticSeverity = reader.AttrToUInt32();
                }
                if (reader.HasAttribute("ActiveDiagnosticSeverity"))
                {
                    m_ActiveDiagnosticSeverity = reader.AttrToUInt32();
                }
                return true;
            }
            // Any other child element name also returns true, so every child counts as handled.
            return true;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Unlike Redundancy, these five attributes and the two flags below are written
            // whatever their values are.
            writer.WriteAttr("Description", Description);
            writer.WriteAttr("DeviceType", DeviceType);
            writer.WriteAttr("MajorRevision", MajorRevision);
            writer.WriteAttr("MinorRevision", MinorRevision);
            writer.WriteAttr("DdrRevision", DdrRevision);
            if (m_DevRedundancy != DeviceRedundancy.Redundant)
                // default is redundant, so don't write
                writer.WriteAttr("Redundancy", m_DevRedundancy);
            writer.WriteAttr("EnableAliasDevicePrefix", EnableAliasDevicePrefix);
            writer.WriteAttr("FFAlertsDefined", m_FFAlertsDefined);

            // The child element is written only when a severity differs from its default, and then
            // both are written. When both severities are at their defaults, nothing is written and
            // they read back as the defaults.
            if ((m_ActiveDiagnosticSeverity != 2) || (m_NormalDiagnosticSeverity != 1))
            {
                // For example, active 3 and normal 1 writes both attributes,
                // NormalDiagnosticSeverity 1 and ActiveDiagnosticSeverity 3, and ImportXmlElement
                // restores both values.
                writer.WriteStartElement("OpcDeviceProperties");
                writer.WriteAttr("NormalDiagnosticSeverity", m_NormalDiagnosticSeverity);
                writer.WriteAttr("ActiveDiagnosticSeverity", m_ActiveDiagnosticSeverity);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes nothing; the only child element is already written from ExportXmlAttributes.
        /// </summary>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion
    }
}
