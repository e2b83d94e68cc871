using System;
using System.Collections.Generic;
using System.Text;
using QuataTro.Automation;
using System.Resources;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// A fixed catalogue of attributes, built in the constructor. XML import only refreshes
    /// second-language descriptions and never adds or removes entries.
    /// </summary>
    public class AttributeInfos : IEnumerable<AttributeInfo>, IXmlSerialize
    {
#region Constants

        public const string XmlElementName = "AttributeInfos";

#endregion Constants

        #region Fields

        private IDictionary<string, AttributeInfo> m_AttributeInfoList;

        #endregion Fields

        #region Constructors

        public AttributeInfos()
        {
            // Keys are compared case-insensitively with the invariant culture, so "alarmactive"
            // finds "AlarmActive".
            m_AttributeInfoList = new Dictionary<string, AttributeInfo>(StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true));

            // list following properties for eim
            CreateAttribute("Description", DataType.STRING , false);
            CreateAttribute("Device_ID", DataType.STRING , false);
            CreateAttribute("Display_Lim_High", DataType.STRING, false);
            CreateAttribute("Display_Lim_High_N", DataType.LREAL, false);
            CreateAttribute("Display_Lim_Low", DataType.STRING, false);
            CreateAttribute("Display_Lim_Low_N", DataType.LREAL, false);
            CreateAttribute("EU_Label", DataType.STRING, false);
            CreateAttribute("FR_ID", DataType.STRING, false);
            CreateAttribute("Measurement_Unit_ID", DataType.STRING, false);
            CreateAttribute("Point_ID", DataType.STRING, false);
            CreateAttribute("Quality.Disable_Write", DataType.BOOL, false);
            CreateAttribute("Quality.Is_Available", DataType.BOOL, false);
            CreateAttribute("Quality.Stale_Data", DataType.BOOL,  false);
            CreateAttribute("Setpoint_High", DataType.STRING , false);
            CreateAttribute("Setpoint_High_N", DataType.LREAL, false);
            CreateAttribute("Setpoint_Low", DataType.STRING, false);
            CreateAttribute("Setpoint_Low_N", DataType.LREAL , false);
            // UNDEFINED makes this attribute take its data type from the parent symbol.
            CreateAttribute("$Raw_Value", DataType.UNDEFINED, true);
            CreateAttribute("Forced", DataType.BOOL, false);
            CreateAttribute("DisplayFormat", DataType.STRING, false);
            CreateAttribute("ItemEUInfo", DataType.STRING, false);
            CreateAttribute("ItemEUType", DataType.DINT, false);
            CreateAttribute("Format_Prec", DataType.INT, false);
            CreateAttribute("Alias", DataType.STRING, false);
            // The alarm commands ignore the parent's access and are always write-only.
            CreateAttribute("AlarmAckCmd", DataType.BOOL, true, false, Access.WriteOnly);
            CreateAttribute("AlarmResetCmd", DataType.BOOL, true, false, Access.WriteOnly);
            CreateAttribute("AlarmConfigured", DataType.BOOL, false);
            CreateAttribute("AlarmActive", DataType.BOOL, false);
            CreateAttribute("AlarmLocked", DataType.BOOL, false);
            CreateAttribute("AlarmAckNeeded", DataType.BOOL, false);
            CreateAttribute("AlarmResetNeeded", DataType.BOOL, false);
            CreateAttribute("AlarmState", DataType.STRING, false);
            CreateAttribute("AlarmText", DataType.STRING, false);
            CreateAttribute("AlarmPriority", DataType.UDINT, false);
            CreateAttribute("AlarmTimeStamp", DataType.LINT, false);
            CreateAttribute("AlarmSymbolKey", DataType.STRING, false);
            CreateAttribute("AlarmIsShelved", DataType.BOOL, false);
            CreateAttribute("AlarmIsOutOfSvc", DataType.BOOL, false);
            CreateAttribute("AlarmShelvingEnabled", DataType.BOOL, false);
            CreateAttribute("AlarmOutOfSvcEnabled", DataType.BOOL, false);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///  Returns the AttributeInfo for the provided attribute name.
        /// </summary>
        /// <param name="name">The attribute name to look for.</param>
        /// <returns>The AttributeInfo object if found.  Otherwise null.</returns>
        public AttributeInfo this[string name]
        {
            // An unknown name throws KeyNotFoundException from the dictionary, not null. Call
            // Contains first.
            get { return m_AttributeInfoList[name]; }
        }

        #endregion Properties

        #region Methods

        private void CreateAttribute(string attributeName, DataType dataType, bool readWritable, bool useParentAccess = true, Access overriddenAccess = 0)
        {
            // Resource keys cannot contain '.' or '$', so both become '_'. For example,
            // "Quality.Stale_Data" looks up "AttributeInfoDescQuality_Stale_Data" and "$Raw_Value"
            // looks up "AttributeInfoDesc_Raw_Value". A missing resource leaves the description
            // empty.
            string modifiedName = attributeName.Replace(".", "_");
            modifiedName = modifiedName.Replace("$", "_");

            string description = EgdCoeConfigResources.ResourceManager.GetString("AttributeInfoDesc" + modifiedName);
            if (readWritable)
            {
                    // useParentAccess will typically be true.  This will cause the parent's access to be used to determine whether 
                    // the attribute is actually readable and/or writeable.  If it's false, then overriddenAccess will be used
                    // to determine what is actually writeable and/or readable.  This is useful for Alarm attributes which map to
                    // separate register addresses that have different reading, writing properties (read-only vs write-only) than
                    // the overall state machine component which may indicate reading/writing.
                m_AttributeInfoList.Add(attributeName, new AttributeInfoReadWrite(attributeName, description, dataType, useParentAccess, overriddenAccess));
            }
            else
            {
                m_AttributeInfoList.Add(attributeName, new AttributeInfo(attributeName, description, dataType));
            }
        }

        /// <summary>
        /// Only DescriptionAlt is copied, and only for names present here. Unknown names in the
        /// source are skipped.
        /// </summary>
        public void RefreshSecondLanguage(AttributeInfos attributes)
        {
            AttributeInfo attrInfo;
            foreach (AttributeInfo attr in attributes)
            {
                if (m_AttributeInfoList.TryGetValue(attr.Name, out attrInfo))
                {
                    attrInfo.DescriptionAlt = attr.DescriptionAlt;
                }
            }
        }

        public string[] AttributeNames
        {
            get
            {
                // Order follows the dictionary's enumeration, which is not guaranteed to be the
                // insertion order.
                string[] result = new string[m_AttributeInfoList.Count];
                m_AttributeInfoList.Keys.CopyTo(result, 0);
                return result;
            }
        }

        public AttributeInfo[] Attributes
        {
            get
            {
                AttributeInfo[] result = new AttributeInfo[m_AttributeInfoList.Count];
                m_AttributeInfoList.Values.CopyTo(result, 0);
                return result;
            }
        }

        public bool Contains(string attrName)
        {
            return m_AttributeInfoList.ContainsKey(attrName);
        }

        #region IEnumerable<AttributeInfo> Members

        public IEnumerator<AttributeInfo> GetEnumerator()
        {
            return m_AttributeInfoList.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_AttributeInfoList.Values.GetEnumerator();
        }

        #endregion

        #region IXmlSerialzie Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // nada
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == AttributeInfo.XmlElementName)
            {
                // A throwaway instance receives the file's values. Only DescriptionAlt is copied
                // onto the matching built-in entry, so names and types from the file cannot change
                // the catalogue.
                AttributeInfo attr = new AttributeInfo("", "", null);
                reader.Import(attr);

                AttributeInfo internalAttr;
                if (m_AttributeInfoList.TryGetValue(attr.Name, out internalAttr))
                {
                    // We don't care about the DesiredType from the config file, but we do care about the Second Language description.
                    //
                    internalAttr.DescriptionAlt = attr.DescriptionAlt;
                }

                // The element counts as consumed even when its name is unknown, so unknown entries
                // are silently dropped.
                return true;
            }
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // nada
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            foreach (AttributeInfo attrInfo in m_AttributeInfoList.Values)
            {
                writer.Export(attrInfo);
            }
        }

        #endregion

        #endregion Methods
    }


    /// <summary>
    /// Stores information about a attribute which is associated with some component in the EGD tree. 
    /// </summary>
    public class AttributeInfo : IXmlSerialize
    {
        #region Constants

        public const string XmlElementName = "AttributeInfo";

        #endregion Constants

        #region Member Data

        private string m_Name;
        private string m_Description;
        private string m_DescriptionAlt;
        private DataType m_DataType;
        private bool m_UseParentDataType;

        #endregion Member Data

        #region Constructors

        /// <summary>
        /// Constructor for a AttributeInfo.
        /// </summary>
        /// <param name="name">Attribute name (required).</param>
        /// <param name="desc">Readable description of the attribute (required).</param>
        /// <param name="dataType">Specific data type of the attribute.  Using <see cref="DataType.UNDEFINED"/> means to take the 
        /// the data type from the parent.&gt;</param>
        public AttributeInfo(string name, string desc, DataType dataType)
        {
            // A parent-typed attribute keeps UNDEFINED in m_DataType, and GetDataType must be
            // given a parent for it.
            if (dataType == DataType.UNDEFINED)
            {
                m_UseParentDataType = true;
            }
            m_Name = name;
            // A null description becomes empty, so Description is never null after construction.
            m_Description = desc == null ? "" : desc;
            m_DataType = dataType;
        }

        #endregion Constructors

        #region Properties

        /// <summary>The attribute name.</summary>
        public string Name
        {
            get { return m_Name; }
            set {  m_Name = value; }
        }

        /// <summary>The attribute description.</summary>
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string DescriptionAlt
        {
            get { return m_DescriptionAlt; }
            set { m_DescriptionAlt = value; }
        }

        /// <summary> Returns the specific data type.  If the specific data type is unspecified, then the data type
        /// is taken from the parent.</summary>
        /// <param name="parent"> the parent is the instance variable that will be used to determine the data type, if the
        /// specified data type is unspecified (<see cref="DataType.UNDEFINED"/>.</param>
        /// <returns></returns>
        public DataType GetDataType(IVariable parent)
        {
            if (m_UseParentDataType)
            {
                // The parent must implement IConfigurableSymbol, otherwise the cast throws, as it
                // also does for a null parent.
                return parent.DataType;
            }
            return m_DataType;
        }

        #endregion Properties

        #region IXmlSerialize Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("Name"))
            {
                m_Name = reader.AttrToString();
            }

            if (reader.HasAttribute("DescAlt"))
            {
                m_DescriptionAlt = reader.AttrToString();
            }
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return true;
        }

        /// <summary>
        /// Only Name and DescAlt round-trip through XML. Description and data type come from
        /// resources and code.
        /// </summary>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("DescAlt", m_DescriptionAlt);
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // nada
        }

        #endregion IXmlSerialize Members
    }

    /// <summary>
    /// Stores information about a read/write attribute which is associated with some component in the EGD tree. 
    /// </summary>
    public class AttributeInfoReadWrite : AttributeInfo
    {
        #region Fields

        /// <summary>
        /// When true, the parent's access decides readability. When false, m_OverriddenAccess is
        /// used instead.
        /// </summary>
        private bool m_UseParentAccess;
        private Access m_OverriddenAccess;

        #endregion Fields

        #region constructors

        /// <summary>
        /// Constructor for a AttributeInfo.
        /// </summary>
        /// <param name="name">Attribute name (required).</param>
        /// <param name="desc">Readable description of the attribute (required).</param>
        /// <param name="dataType">Specific data type of the attribute.  Using <see cref="DataType.UNDEFINED"/> means to take the 
        /// the data type from the parent.&gt;</param>
        public AttributeInfoReadWrite(string name, string desc, DataType dataType, bool useParentAccess, Access overriddenAccess)
            : base (name, desc, dataType)
        {
            m_UseParentAccess = useParentAccess;
            m_OverriddenAccess = overriddenAccess;
        }

        #endregion

        #region Properties

        public bool UseParentAccess
        {
            get { return m_UseParentAccess; }
            set { m_UseParentAccess = value; }
        }

        public Access OverriddenAccess
        {
            get { return m_OverriddenAccess; }
            set { m_OverriddenAccess = value; }
        }

        #endregion
    }
}
