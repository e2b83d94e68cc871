/*
 * Defines the root XML document of the fieldbus alarm translation table, which ties together the
 * device list, standard and units tables. A static constructor registers the root element name
 * with the reflection helper, and the instance constructor creates all three tables so that import
 * always has targets. Importing reads ConfigTime and ControllerName from attributes and hands each
 * known child element to the matching table already held. Exporting writes the same attributes and
 * then the three tables in a fixed order. The EGD document members return constant values.
 */
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    public class FFXTranslationTable : IStandardEgdXmlDocument, IXmlSerialize
    {
        public const string XmlElementName = "FFXTTranslationTable";

        /// <summary>
        /// The runtime runs this once, before the type is first used, so the mapping from
        /// XmlElementName to this type is in place before any instance exists.
        /// </summary>
        static FFXTranslationTable()
        {
            QuataTro.Util.XmlReflectionUty.RegisterXmlRootElementType(typeof(FFXTranslationTable), XmlElementName);
        }




        #region--- Construction 


        public FFXTranslationTable()
        {
            // ConfigTime starts at EgdTimeSpec.MinValue and is later updated in place through
            // SetTime rather than reassigned, so it is not null on an instance built here.
            m_ConfigTime = EgdTimeSpec.MinValue;
            m_DeviceListTable = new FFXTDeviceListTable();
            m_StandardTable = new FFXTStandarTable();
            m_UnitsTable = new FFXTUnitsTable();
        }


        #endregion

        #region--- Object Data

        private FFXTDeviceListTable m_DeviceListTable = null;
        private FFXTStandarTable m_StandardTable = null;
        private FFXTUnitsTable m_UnitsTable = null;

        private IEgdTimeSpec m_ConfigTime = null;
        private string m_ControllerName = null;
        private string m_LastErrorMsg = null;

        #endregion


        #region --- Public interface

        public FFXTDeviceListTable DeviceListTable
        {
            get { return m_DeviceListTable; }
            set { m_DeviceListTable = value; }
        }

        public FFXTUnitsTable UnitsTable
        {
            get { return m_UnitsTable; }
            set { m_UnitsTable = value; }
        }

        public FFXTStandarTable  StandardTable
        {
            get { return m_StandardTable; }
            set { m_StandardTable = value; }
        }

        public string ControllerName
        {
            get { return m_ControllerName; }
            set { m_ControllerName = value; }
        }

        public string LastErrorMsg
        {
            get { return m_LastErrorMsg; }
            set { m_LastErrorMsg = value; }
        }

        #endregion

        #region --- IXmlSerializable implementation - type specific component

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("ConfigTime"))
            {
                m_ConfigTime.SetTime(reader.AttrToDateTime("ConfigTime"));
            }
            if (reader.HasAttribute("ControllerName"))
            {
                m_ControllerName = reader.AttrToString("ControllerName");
            }
        }

        /// <summary>
        /// Imports into the table objects already held rather than new ones, so two elements with
        /// the same name add to one table; unknown names return false.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTDeviceListTable.XmlElementName)
            {
                reader.Import(this.DeviceListTable);
                return true;
            }
            else if(reader.Name == FFXTStandarTable.XmlElementName )
            {
                reader.Import(this.StandardTable);
                return true;
            }
            else if(reader.Name == FFXTUnitsTable.XmlElementName)
            {
                reader.Import(this.UnitsTable);
                return true;
            }

            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("ConfigTime", m_ConfigTime.ToDateTime());
            writer.WriteAttr("ControllerName", m_ControllerName);
        }

        /// <summary>
        /// Tables are written as device list, standard, then units; import does not depend on this
        /// order because it dispatches by element name.
        /// </summary>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
            writer.Export(this.DeviceListTable, FFXTDeviceListTable.XmlElementName);
            writer.Export(this.StandardTable, FFXTStandarTable.XmlElementName);
            writer.Export(this.UnitsTable, FFXTUnitsTable.XmlElementName);
        }

        #endregion

        #region --- EGD document implementation

        public EgdCfgClientLibrary.EgdConfigDocType DocType
        {
            get { return EgdCfgClientLibrary.EgdConfigDocType.FFAlarmTranslationTable; }
        }

        public string EgdSpecVersion
        {
            get { return "3.04"; } 
        }

        public IEgdTimeSpec ConfigTime
        {
            get { return m_ConfigTime; }
        }

        /// <summary>
        /// Reports producer 0, and MustHaveProducerId being false declares that no producer ID is
        /// required.
        /// </summary>
        public uint ProducerId
        {
            get { return 0; }
        }

        public bool MustHaveProducerId
        {
            get { return false; }
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers receive no validation results for
        /// this document type.
        /// </summary>
        public EgdCfgClientLibrary.IEgdValidationResult[] Validate()
        {
            return null;
        }


        #endregion

        #region --- Config extensions

        public bool HasConfigExtensions
        {
            get { return false; }
        }

        public IEgdConfigExtensionCollection ConfigExtensions
        {
            get { return null; }
        }

        #endregion
    }
}
