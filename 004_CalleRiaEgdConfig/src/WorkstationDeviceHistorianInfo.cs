/*
 * Holds one workstation's historian and recorder flags, its name, and a case-insensitive, sorted
 * set of device names it cares about. EgdGuiDevice stores this object inside a config extension,
 * and the XML methods here define its payload. Name and the two flags are written as attributes,
 * and each name becomes a CareAbout child element. On import, the attributes are read first and
 * then each child is offered to ImportXmlElement.
 */
namespace CalleRia.EgdConfig
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using QuataTro.Automation;
    #endregion

    [ DebuggerDisplay("WorkstationDeviceHistorianInfo Name={Name} Historian={HasHistorian} Recorder={HasRecorder}") ]
    public class WorkstationDeviceHistorianInfo 
        : IWorkstationDeviceHistorianInfo, IXmlSerialize
    {
        public const string XmlElementName = "WorkstationDeviceHistorianInfo";
        /// <summary>
        /// Extension code EgdGuiDevice matches, together with its company string, to find this
        /// payload.
        /// </summary>
        public const string XmlConfigExtensionCode = "WorkstationHistorianInfos";

        private bool m_HasHistorian;
        private bool m_HasRecorder;
        /// <summary>
        /// Key and value are the same name, so the first spelling added is the one kept and
        /// returned.
        /// </summary>
        private SortedList<string, string> m_CareAboutDeviceNames;
        private string m_Name;

        // ---------------------------------------------------------------------
        public WorkstationDeviceHistorianInfo()
        {
            // Use case in-sensitive sorted list
            m_CareAboutDeviceNames = new SortedList<string, string>(
                StringComparer.Create(System.Globalization.CultureInfo.InstalledUICulture, true)
                );
        }


        // ---------------------------------------------------------------------
        public WorkstationDeviceHistorianInfo(string name, bool hasLongTermHistorian, bool hasRecorder, string[] careAboutDeviceNames)
            : this()
        {
            // Names are added through AddCareaboutDevice, so duplicates that differ only in case
            // collapse into one.
            m_Name = name;
            m_HasHistorian = hasLongTermHistorian;
            m_HasRecorder = hasRecorder;
            foreach (string careAboutName in careAboutDeviceNames)
                AddCareaboutDevice(careAboutName);
        }


        // =====================================================================
        public void AddCareaboutDevice(string name)
        {
            // Adding an existing name is ignored; with "Pump1" already present, adding "PUMP1"
            // keeps "Pump1" and the count stays at 1.
            if (!m_CareAboutDeviceNames.ContainsKey(name))
                m_CareAboutDeviceNames.Add(name, name);
        }


        // ---------------------------------------------------------------------
        public void RemoveCareaboutDevice(string name)
        {
            // Removal uses the same case-insensitive match, so "PUMP1" removes "Pump1".
            if (m_CareAboutDeviceNames.ContainsKey(name))
                m_CareAboutDeviceNames.Remove(name);
        }


        // ---------------------------------------------------------------------
        public void RemoveCareaboutDevices(string[] careAboutDeviceNames)
        {
            // A null or empty array removes nothing.
            if (careAboutDeviceNames != null && careAboutDeviceNames.Length > 0)
                foreach (string careAboutName in careAboutDeviceNames)
                    RemoveCareaboutDevice(careAboutName);
        }


        // =====================================================================
        public bool ContainsCareaboutDevice(string name)
        {
            return m_CareAboutDeviceNames.ContainsKey(name);
        }


        // =====================================================================
        public int Count { get { return m_CareAboutDeviceNames.Count; } }


        public void Clear()
        {
            m_CareAboutDeviceNames.Clear();
        }

        // =====================================================================
        public bool HasRecorder
        {
            get { return m_HasRecorder; }
            set { m_HasRecorder = value; }
        }

        // =====================================================================
        public bool HasHistorian
        {
            get { return m_HasHistorian; }
            set { m_HasHistorian = value; }
        }

        // =====================================================================
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }


        // =====================================================================
        public string[] CareAboutNames
        {
            get
            {
                // Returns a new array in the list's sorted order, so changing it does not affect
                // the set.
                string[] names = new string[m_CareAboutDeviceNames.Count];
                m_CareAboutDeviceNames.Values.CopyTo(names, 0);
                return names;
            }
        }

        // =====================================================================
        public string CommaSeparatedCareAboutNames
        {
            get
            {
                // Joins the names in sorted order with no spaces; names "A" and "b" give "A,b".
                StringBuilder sb = new StringBuilder();
                foreach (string value in m_CareAboutDeviceNames.Values)
                {
                    if (sb.Length > 0)
                        sb.Append(',');
                    sb.Append(value);
                }

                return sb.ToString();
            }
        }


        // =====================================================================
        public bool Equals(IWorkstationDeviceHistorianInfo other)
        {
            // The name comparison ignores case and uses invariant rules, while the set uses the
            // installed UI culture.
            if (!this.Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase))
                return false;

            if (this.Count != other.Count)
                return false;

            if (this.HasHistorian != other.HasHistorian)
                return false;

            if (this.HasRecorder != other.HasRecorder)
                return false;

            // With counts already equal, each name here must be found in the other set.
            bool notEqual = false;
            foreach (string name in m_CareAboutDeviceNames.Values)
            {
                if (!other.ContainsCareaboutDevice(name))
                {
                    notEqual = true;
                    break;
                }
            }

            return !notEqual;
        }


#region Xml Serialization 
        // =====================================================================
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
           // Name is always read; each flag keeps its current value when its attribute is absent.
           m_Name = reader.AttrToString("Name");
           if (reader.HasAttribute("HasRec"))
               m_HasRecorder = reader.AttrToBoolean();
           if (reader.HasAttribute("HasHist"))
               m_HasHistorian = reader.AttrToBoolean();
        }


        // =====================================================================
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Returns true only for CareAbout children, so the reader can handle or skip any other
            // element.
            if (reader.Name == "CareAbout")
            {
                string careAboutName = reader.AttrToString("Name");
                AddCareaboutDevice(careAboutName);
                return true;
            }

            return false;
        }


        // =====================================================================
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Both flags are always written, so a round trip restores them exactly.
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("HasRec", m_HasRecorder);
            writer.WriteAttr("HasHist", m_HasHistorian);
        }


        // ----------------------------------------------------------------------
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // One CareAbout element per name, in sorted order, which ImportXmlElement reads back
            // through AddCareaboutDevice.
            foreach (string name in m_CareAboutDeviceNames.Values)
            {
                writer.WriteStartElement("CareAbout");
                writer.WriteAttr("Name", name);
                writer.WriteEndElement();
            }
        }
#endregion    
    }   // End WorkstationDeviceHistorianInfo
}   // End CalleRia.EgdConfig
