/*
 * Writes objects and typed values as XML on top of the framework XmlTextWriter. Every Export
 * overload funnels into ExportObject, which uses the object's own ExportXml, or the IXmlSerialize
 * attribute export followed by its element export, or else XmlWriteUty's reflective member
 * writing. The encrypted form renders the object through a separate in-memory writer first and
 * stores the encrypted text inside an element of the same name. The WriteAttr overloads format
 * each value in XmlConvert's culture-independent forms, and the object overload dispatches on the
 * runtime type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// An XmlTextWriter that exports IXmlAble and IXmlSerialize objects as elements and writes
    /// typed attributes in the forms XmlTextReader's AttrTo methods read back.
    /// </summary>
    public class XmlTextWriter : System.Xml.XmlTextWriter, IXmlTextWriterEx
    {
        /// <summary>
        /// Marks an element whose content is the encrypted XML of an exported object.
        /// </summary>
        internal const string EncryptedAttribute = "Encrypted";

        /// <summary>
        /// Set only by the file-path constructor, so FilePath is null for a writer built over a
        /// TextWriter.
        /// </summary>
        private string m_FilePath;
        /// <summary>
        /// Starts as All; within this class only the State property reads or changes it.
        /// </summary>
        private StreamingContextStates m_State = StreamingContextStates.All;
        /// <summary>
        /// Created on the first ContextHints access, so a writer never asked for hints allocates no
        /// table.
        /// </summary>
        private Hashtable m_ContextHints;
        /// <summary>
        /// Counts the ExportObject calls in progress, so an object exporting a child raises it to 2
        /// and ExportMode stays true until the outer call returns.
        /// </summary>
        private int m_ExportDepth;

        public XmlTextWriter(TextWriter output)
            : base(output)
        {
        }

        public XmlTextWriter(string filePath, Encoding encoding)
            : base(filePath, encoding)
        {
            m_FilePath = filePath;
        }

        /// <summary>
        /// Hides the inherited static Create, so calling Create on this type yields this subclass
        /// rather than a plain XmlWriter.
        /// </summary>
        public static new XmlTextWriter Create(TextWriter output)
        {
            return new XmlTextWriter(output);
        }

        public string FilePath
        {
            get { return m_FilePath; }
        }

        public StreamingContextStates State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public IDictionary ContextHints
        {
            get { return m_ContextHints ?? (m_ContextHints = new Hashtable()); }
        }

        /// <summary>
        /// True while an Export call is writing an object.
        /// </summary>
        public bool ExportMode
        {
            get { return m_ExportDepth > 0; }
        }

        /// <summary>
        /// Encryption works on whole objects only (Export with encrypt set).
        /// </summary>
        public void WriteStartElement(string localName, bool encrypt)
        {
            // Encryption is refused here; with encrypt false this is just the ordinary start
            // element.
            if (encrypt)
                throw new NotSupportedException("Only an exported object can be written encrypted.");
            WriteStartElement(localName);
        }

        #region Export
        /// <summary>
        /// The overloads without a name take the element name from the object's runtime type
        /// through XmlReflectionUty.
        /// </summary>
        public void Export(IXmlAble obj) => ExportObject(obj, XmlReflectionUty.GetElementName(obj.GetType()), false);
        public void Export(IXmlAble obj, string elementName) => ExportObject(obj, elementName, false);
        public void Export(IXmlAble obj, string elementName, bool encrypt) => ExportObject(obj, elementName, encrypt);
        public void Export(IXmlSerialize obj) => ExportObject(obj, XmlReflectionUty.GetElementName(obj.GetType()), false);
        public void Export(IXmlSerialize obj, string elementName) => ExportObject(obj, elementName, false);
        public void Export(IXmlSerialize obj, string elementName, bool encrypt) => ExportObject(obj, elementName, encrypt);

        /// <summary>
        /// Writes obj as the element elementName: through ExportXml, through the IXmlSerialize
        /// attribute and element exports, or else its fields by reflection. Encrypted, the element
        /// holds the encrypted XML of the same element as text.
        /// </summary>
        internal void ExportObject(object obj, string elementName, bool encrypt)
        {
            // The inner writer produces the complete unencrypted element, and the outer element of
            // the same name carries Encrypted="true" and the encrypted string as its text.
            if (encrypt)
            {
                StringWriter inner = new StringWriter();
                // Disposing the inner writer before reading flushes everything it buffered, and a
                // StringWriter still returns its text after it has been closed.
                using (XmlTextWriter innerWriter = new XmlTextWriter(inner))
                    innerWriter.ExportObject(obj, elementName, false);
                WriteStartElement(elementName);
                WriteAttributeString(EncryptedAttribute, "true");
                WriteString(XmlDocWriter.CryptString(inner.ToString(), true));
                WriteEndElement();
                return;
            }
            // The count is raised before any output and lowered in finally, so an exception thrown
            // by an object's export cannot leave ExportMode stuck true.
            m_ExportDepth++;
            try
            {
                WriteStartElement(elementName);
                // IXmlAble is tested first, so an object implementing both interfaces is written
                // only through ExportXml. Attributes go out before elements because attributes
                // must precede any child content.
                if (obj is IXmlAble)
                    ((IXmlAble)obj).ExportXml(this);
                else if (obj is IXmlSerialize)
                {
                    ((IXmlSerialize)obj).ExportXmlAttributes(this);
                    ((IXmlSerialize)obj).ExportXmlElements(this);
                }
                else
                    XmlWriteUty.WriteMembers(obj.GetType(), obj, this, typeof(NonSerializedAttribute), null);
                WriteEndElement();
            }
            finally
            {
                m_ExportDepth--;
            }
        }
        #endregion

        #region WriteAttr
        /// <summary>
        /// XmlConvert writes lowercase "true" or "false".
        /// </summary>
        public void WriteAttr(string localName, bool attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, byte attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, char attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        /// <summary>
        /// RoundtripKind keeps the value's Kind: UTC gets a trailing Z, Local gets its offset, and
        /// Unspecified gets neither.
        /// </summary>
        public void WriteAttr(string localName, DateTime attrVal) => WriteAttr(localName, attrVal, XmlDateTimeSerializationMode.RoundtripKind);
        public void WriteAttr(string localName, DateTime attrVal, XmlDateTimeSerializationMode mode) => WriteAttributeString(localName, XmlConvert.ToString(attrVal, mode));
        public void WriteAttr(string localName, TimeSpan attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, decimal attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        /// <summary>
        /// Special values come out as "INF", "-INF" and "NaN", which XmlConvert parses back.
        /// </summary>
        public void WriteAttr(string localName, double attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, short attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, int attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, long attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, sbyte attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, float attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, ushort attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, uint attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        public void WriteAttr(string localName, ulong attrVal) => WriteAttributeString(localName, XmlConvert.ToString(attrVal));
        /// <summary>
        /// Goes through the Color type converter with the invariant culture, so named colors are
        /// written by name and other colors as comma-separated components.
        /// </summary>
        public void WriteAttr(string localName, Color color) => WriteAttributeString(localName, TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color));

        /// <summary>
        /// A null string writes no attribute, so it reads back as null.
        /// </summary>
        public void WriteAttr(string localName, string attrVal)
        {
            if (attrVal != null)
                WriteAttributeString(localName, attrVal);
        }

        /// <summary>
        /// A null TimeType writes no attribute. Seconds is cast unchecked, so a negative value
        /// wraps; for example, -1 is written as 4294967295.
        /// </summary>
        public void WriteAttr(string localName, TimeType attrVal)
        {
            if (attrVal != null)
                WriteAttr(localName, unchecked((uint)attrVal.Seconds));
        }

        /// <summary>
        /// Enums by name, arrays of simple values as "Arr&lt;count&gt;,v1,v2…", anything else as
        /// XmlWriteUty converts it; null writes nothing.
        /// </summary>
        public void WriteAttr(string localName, object attrVal)
        {
            // Color, TimeType, DateTime and TimeSpan get their dedicated formats. Everything else,
            // null included, goes through XmlWriteUty and then the string overload, so a null
            // conversion result writes no attribute.
            if (attrVal is Color)
                WriteAttr(localName, (Color)attrVal);
            else if (attrVal is TimeType)
                WriteAttr(localName, (TimeType)attrVal);
            else if (attrVal is DateTime)
                WriteAttr(localName, (DateTime)attrVal);
            else if (attrVal is TimeSpan)
                WriteAttr(localName, (TimeSpan)attrVal);
            else
                WriteAttr(localName, XmlWriteUty.ConvertToAttrString(attrVal));
        }
        #endregion
    }
}
