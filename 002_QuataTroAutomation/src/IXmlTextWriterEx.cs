/*
 * Declares the writing side that pairs with IXmlTextReaderEx. It covers element and text writing,
 * typed attribute writers, and Export overloads that accept an IXmlAble or IXmlSerialize object;
 * those are the same two types whose export methods take this writer. Export can also take an
 * element name and an encrypt flag. State and ContextHints hold serialization context, and
 * ExportMode is read-only.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace QuataTro.Automation
{
    public interface IXmlTextWriterEx
    {
        Stream BaseStream { get; }

        void Close();
        void WriteRaw(string data);

        void WriteStartElement(string localName);
        /// <summary>
        /// This encrypt flag matches the one on the three-argument Export overloads; the reader
        /// side exposes IsEncrypted.
        /// </summary>
        void WriteStartElement(string localName, bool encrypt);
        void WriteEndElement();
        void WriteString(string text);

        StreamingContextStates State { get; set; }

        /// <summary>
        /// Serialization helper dictionary
        /// </summary>
        IDictionary ContextHints { get; }

        void Export(IXmlAble obj);
        void Export(IXmlAble obj, string elementName);
        void Export(IXmlAble obj, string elementName, bool encrypt);
        void Export(IXmlSerialize obj);
        void Export(IXmlSerialize obj, string elementName);
        void Export(IXmlSerialize obj, string elementName, bool encrypt);
        void WriteAttr(string localName, bool attrVal);
        void WriteAttr(string localName, byte attrVal);
        void WriteAttr(string localName, char attrVal);
        void WriteAttr(string localName, DateTime attrVal);
        void WriteAttr(string localName, DateTime attrVal, XmlDateTimeSerializationMode mode);
        void WriteAttr(string localName, TimeSpan attrVal);
        void WriteAttr(string localName, decimal attrVal);
        void WriteAttr(string localName, double attrVal);
        void WriteAttr(string localName, Int16 attrVal);
        void WriteAttr(string localName, Int32 attrVal);
        void WriteAttr(string localName, Int64 attrVal);
        void WriteAttr(string localName, SByte attrVal);
        void WriteAttr(string localName, float attrVal);
        void WriteAttr(string localName, UInt16 attrVal);
        void WriteAttr(string localName, UInt32 attrVal);
        void WriteAttr(string localName, UInt64 attrVal);
        void WriteAttr(string localName, string attrVal);
        void WriteAttr(string localName, Color color);
        /// <summary>
        /// C# overload resolution picks the overload that exactly matches the argument's static
        /// type. For example, a short goes to Int16 and 'a' goes to char. An enum value has no
        /// matching overload and no implicit conversion to the numeric overloads, so it is boxed
        /// and bound to this object overload.
        /// </summary>
        void WriteAttr(string localName, object attrVal);
        void WriteAttr(string localName, TimeType attrVal);
        void WriteBase64(byte[] buffer, int index, int count);
        void WriteAttributeString(string localName, string value);
        string FilePath { get; }
        void WriteStartDocument();
        void WriteComment(string text);
        void Flush();
        void WriteDocType(string name, string pubid, string sysid, string subset);
        void WriteProcessingInstruction(string name, string text);
        bool ExportMode { get; }
    }
}
