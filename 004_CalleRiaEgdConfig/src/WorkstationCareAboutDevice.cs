/*
 * Describes a device a workstation tracks: its name, device type, product subtype, whether it is
 * sourced in the SDB, how much the workstation cares about it, and its primary and secondary proxy
 * names. Static helpers map a ComponentType to the matching device type by enum name and test
 * membership in the MarkVIe and MarkVI families. XML storage uses attributes only. CareAboutLevel
 * is written both as its own attribute and as the derived IsStatOnly flag, and import falls back
 * to IsStatOnly only when CareAboutLevel was not parsed.
 */
using System;
using System.Diagnostics;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    [DebuggerDisplay("WorkstationCareAboutDevice Name={Name} CareAboutLevel={CareAboutLevel}")]
    public class WorkstationCareAboutDevice : IXmlSerialize
    {
        protected string m_Name;
        protected WorkstationCareAboutDeviceType m_DeviceType;
        protected string m_ProductSubType = "";
        protected bool m_SourcedInSdb;
        protected CareAboutLevel m_CareAboutLevel;
        protected string m_PrimaryProxy;
        protected string m_SecondaryProxy;

        /// <summary>
        /// Takes every value as given. Only Name and DeviceType lack setters afterwards, though
        /// ImportXmlAttributes can still overwrite them.
        /// </summary>
        public WorkstationCareAboutDevice(string name, WorkstationCareAboutDeviceType deviceType,
                                          string productSubType, bool sourcedInSdb, CareAboutLevel careAboutLevel,
                                          string primaryProxy, string secondaryProxy)
        {
            m_Name = name;
            m_DeviceType = deviceType;
            m_ProductSubType = productSubType;
            m_SourcedInSdb = sourcedInSdb;
            m_CareAboutLevel = careAboutLevel;
            m_PrimaryProxy = primaryProxy;
            m_SecondaryProxy = secondaryProxy;
        }

        /// <summary>
        /// This convenience form starts a device as not sourced in the SDB, at CareAboutLevel.No, and with
        /// empty proxy names.
        /// </summary>
        public WorkstationCareAboutDevice(string name, WorkstationCareAboutDeviceType deviceType,
                                          string productSubType)
            : this(name, deviceType, productSubType, false, CareAboutLevel.No, "", "")
        {
        }

        /// <summary>
        /// Matches by member name, ignoring case: ComponentType.MarkVIe becomes "MarkVIe" and
        /// parses to WorkstationCareAboutDeviceType.MarkVIe. A name with no counterpart makes
        /// Enum.Parse throw, which is traced, and the result stays UnKnown.
        /// </summary>
        public static WorkstationCareAboutDeviceType ComponentTypeToDeviceType(ComponentType compType)
        {
            WorkstationCareAboutDeviceType devType = WorkstationCareAboutDeviceType.UnKnown;
            try
            {
                devType = (WorkstationCareAboutDeviceType) (Enum.Parse(typeof (WorkstationCareAboutDeviceType), compType.ToString(), true));
            }
            catch
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Component type: " + compType.ToString() + " does not have a matching WorkstationCareAboutDeviceType");
            }

            return (devType);
        }

        /// <summary>
        /// Both overloads accept the same five members, MarkVIe, MarkVIeS, MarkStat, EX2100e and
        /// LS2100e, one overload per enum.
        /// </summary>
        public static bool IsMarkVIeFamily(WorkstationCareAboutDeviceType devType)
        {
            switch (devType)
            {
                case WorkstationCareAboutDeviceType.MarkVIe:
                case WorkstationCareAboutDeviceType.MarkVIeS:
                case WorkstationCareAboutDeviceType.MarkStat:
                case WorkstationCareAboutDeviceType.EX2100e:
                case WorkstationCareAboutDeviceType.LS2100e:
                    return (true);
            }

            return (false);
        }

        public static bool IsMarkVIeFamily(ComponentType devType)
        {
            switch (devType)
            {
                case ComponentType.MarkVIe:
                case ComponentType.MarkVIeS:
                case ComponentType.MarkStat:
                case ComponentType.LS2100e:
                case ComponentType.EX2100e:
                    return (true);
            }

            return (false);
        }

        /// <summary>
        /// Both overloads match MarkVI, EX2100 and LS2100.
        /// </summary>
        public static bool IsMarkViFamily(ComponentType compType)
        {
            switch (compType)
            {
                case ComponentType.EX2100:
                case ComponentType.LS2100:
                case ComponentType.MarkVI:
                    return true;
            }

            return false;
        }

        public static bool IsMarkViFamily(WorkstationCareAboutDeviceType workstationCareAboutDeviceType)
        {
            switch (workstationCareAboutDeviceType)
            {
                case WorkstationCareAboutDeviceType.MarkVI:
                case WorkstationCareAboutDeviceType.EX2100:
                case WorkstationCareAboutDeviceType.LS2100:
                    return true;
            }

            return false;
        }

        public string Name { get { return (m_Name); } }
        public WorkstationCareAboutDeviceType DeviceType { get { return (m_DeviceType); } }
        public string ProductSubType { get { return (m_ProductSubType); } set { m_ProductSubType = value; } }
        public bool SourcedInSdb { get { return (m_SourcedInSdb); } set { m_SourcedInSdb = value; } }
        public CareAboutLevel CareAboutLevel { get { return (m_CareAboutLevel); } set { m_CareAboutLevel = value; } }
        public string PrimaryProxy { get { return (m_PrimaryProxy); } set { m_PrimaryProxy = value; } }
        public string SecondaryProxy { get { return (m_SecondaryProxy); } set { m_SecondaryProxy = value; } }

        #region IXmlSerialize Members

        /// <summary>
        /// No child elements are read; every child is reported as not handled.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return false;
        }
        /// <summary>
        /// Name goes through WriteAttributeString while the rest use WriteAttr. Enum values are
        /// passed as enums and read back with Enum.Parse, which accepts a name or a number.
        /// </summary>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttributeString("Name", m_Name);
            writer.WriteAttr("DeviceType", m_DeviceType);
            writer.WriteAttr("ProdSubType", m_ProductSubType);
            writer.WriteAttr("SourcedInSdb", m_SourcedInSdb);
            // IsStatOnly is true exactly when the level is StatusOnly. It is written alongside
            // CareAboutLevel and consulted on import only as a fallback.
            writer.WriteAttr("IsStatOnly", m_CareAboutLevel == CareAboutLevel.StatusOnly);
            writer.WriteAttr("CareAboutLevel", m_CareAboutLevel);
            writer.WriteAttr("PrimaryProxy", m_PrimaryProxy);
            writer.WriteAttr("SecondaryProxy", m_SecondaryProxy);
        }

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Name is assigned unconditionally, unlike the other attributes, which keep their
            // current values when absent.
            m_Name = reader.AttrToString("Name");

            String devTypeString = reader.AttrToString("DeviceType");
            if (!String.IsNullOrEmpty(devTypeString))
            {
                try
                {
                    // Parsed case-sensitively, unlike ComponentTypeToDeviceType, so a differently
                    // cased name falls into the catch.
                    object device = Enum.Parse(typeof (WorkstationCareAboutDeviceType), devTypeString);
                    if (device != null)
                        m_DeviceType = (WorkstationCareAboutDeviceType) device;
                }
                catch
                {
                    // Device types without a matching WorkstationCareAboutDeviceType keep the default.
                }
            }

            if (reader.HasAttribute("ProdSubType"))
            {
                m_ProductSubType = reader.AttrToString();
            }

            if (reader.HasAttribute("SourcedInSdb"))
            {
                m_SourcedInSdb = reader.AttrToBoolean();
            }

            // Set only by a successful parse. An absent, empty or unparseable CareAboutLevel
            // leaves it false, so IsStatOnly can still decide.
            bool foundCareAboutLevel = false;

            if (reader.HasAttribute("CareAboutLevel"))
            {
                String careAboutLevelString = reader.AttrToString();
                if (!String.IsNullOrEmpty(careAboutLevelString))
                {
                    try
                    {
                        object careAboutLevel = Enum.Parse(typeof (CareAboutLevel), careAboutLevelString);
                        if (careAboutLevel != null)
                        {
                            m_CareAboutLevel = (CareAboutLevel) careAboutLevel;
                            foundCareAboutLevel = true;
                        }
                    }
                    catch
                    {
                        // An unparseable level drops to StatusView, but IsStatOnly may still
                        // override it: CareAboutLevel="Bogus" with IsStatOnly="true" ends as
                        // StatusOnly, and with IsStatOnly="false" as StatusView.
                        m_CareAboutLevel = CareAboutLevel.StatusView;
                    }
                }
            }


            // IsStatOnly only ever sets StatusOnly, and a false value leaves the level as it was.
            // With no CareAboutLevel attribute, the level stays at its constructor or default
            // value.
            if (!foundCareAboutLevel && reader.HasAttribute("IsStatOnly"))
            {
                bool isStatOnly = reader.AttrToBoolean();
                if (isStatOnly)
                    m_CareAboutLevel = CareAboutLevel.StatusOnly;
            }

            // Proxy names are read only when present; an absent attribute keeps the constructor's
            // value, which is empty for the three-argument form.
            if (reader.HasAttribute("PrimaryProxy"))
            {
                m_PrimaryProxy = reader.AttrToString();
            }

            if (reader.HasAttribute("SecondaryProxy"))
            {
                m_SecondaryProxy = reader.AttrToString();
            }
        }
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion
    }
}
