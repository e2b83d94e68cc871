using System.Collections.Generic;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// DSP device information that a GE symbol table and its deltas carry. Nothing reads its
    /// values here: the attributes it was read with are kept and written back unchanged.
    /// </summary>
    public class BrabeLorDspDeviceInfo : IXmlAble
    {
        public const string XmlElementName = "BrabeLorDspDeviceInfo";

        private List<KeyValuePair<string, string>> m_Attributes = new List<KeyValuePair<string, string>>();

        public BrabeLorDspDeviceInfo()
        {
        }

        public object ImportXml(IXmlTextReaderEx reader)
        {
            m_Attributes.Clear();
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                if (reader.Name != "xmlns" && !reader.Name.StartsWith("xmlns:"))
                    m_Attributes.Add(new KeyValuePair<string, string>(reader.Name, reader.Value));
            }
            reader.MoveToElement();
            for (string el = reader.FirstChild(); el != null; el = reader.NextChild())
            {
                // child elements are not kept
            }
            return this;
        }

        public void ExportXml(IXmlTextWriterEx writer)
        {
            foreach (KeyValuePair<string, string> attr in m_Attributes)
                writer.WriteAttr(attr.Key, attr.Value);
        }
    }
}
