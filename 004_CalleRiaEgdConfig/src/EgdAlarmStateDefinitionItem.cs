/*
 * Holds one alarm state definition, an alarm parameter plus a primary and a second state string,
 * and compares it by value and round-trips it through XML attributes. ExportXmlAttributes writes
 * the parameter as its enum name and ImportXmlAttributes parses that name back. The two state
 * strings pass through unchanged, and the class reads and writes no child elements.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    public class EgdAlarmStateDefinitionItem : IEgdAlarmStateDefinitionItem, IXmlSerialize
    {
        public const string XmlElementName = "AlarmStateDefinitionItem";

        public AlarmParameter AlarmParameterName { get { return m_AlarmParam; } }
        public string AlarmState { get { return m_AlarmState; } set { m_AlarmState = value; } }
        public string SecondAlarmState { get { return m_SecondAlarmState; } set { m_SecondAlarmState = value; } }

        private string m_AlarmState = "";
        private string m_SecondAlarmState = "";
        private AlarmParameter m_AlarmParam = AlarmParameter.Undefined;

        public EgdAlarmStateDefinitionItem(AlarmParameter alarmParam)
        {
            m_AlarmParam = alarmParam;
        }

        public EgdAlarmStateDefinitionItem()
        {
        }

        /// <summary>
        /// Equal only when the parameter matches and both state strings compare equal under the
        /// invariant culture. item must not be null, since its members are read directly.
        /// </summary>
        public bool Compare(IEgdAlarmStateDefinitionItem item)
        {
            if (item.AlarmParameterName != m_AlarmParam)
            { return false; }
            if (String.Compare(item.AlarmState, m_AlarmState, StringComparison.InvariantCulture) != 0)
            { return false; }
            if (String.Compare(item.SecondAlarmState, m_SecondAlarmState, StringComparison.InvariantCulture) != 0)
            { return false; }

            return true;
        }

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("AlarmParameter"))
            {
                try
                {
                    String alarmParamString = reader.AttrToString();
                    // Enum.IsDefined on a string matches member names exactly, so a numeric value
                    // or a differently cased name is rejected and the parameter keeps its current
                    // value.
                    if (Enum.IsDefined(typeof(AlarmParameter), alarmParamString))
                    {
                        m_AlarmParam = (AlarmParameter)(Enum.Parse(typeof(AlarmParameter), alarmParamString, true));
                    }
                }
                catch
                {
                    
                }
            }

            if (reader.HasAttribute("AlarmState"))
            {
                this.AlarmState = reader.AttrToString();
            }

            if (reader.HasAttribute("SecondAlarmState"))
            {
                this.SecondAlarmState = reader.AttrToString();
            }
        }
        /// <summary>
        /// Returns true for any child element without storing anything from it.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return true;
        }
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("AlarmParameter", this.AlarmParameterName.ToString());
            writer.WriteAttr("AlarmState", this.AlarmState);
            writer.WriteAttr("SecondAlarmState", this.SecondAlarmState);
        }
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
    }
}
