using System;
using System.IO;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Reads an XML document into an object: the one given, or else a new instance of the class
    /// registered for the root element (XmlReflectionUty.RegisterXmlRootElementType).
    /// </summary>
    public class XmlDocReader
    {
        public static object ReadFile(string filePath)
        {
            return ReadFile(filePath, null, null);
        }

        public static object ReadFile(string filePath, XmlReaderEventHandler eventHandler, object obj)
        {
            return Read(XmlTextReader.Create(filePath), eventHandler, obj);
        }

        public static object ReadString(string xml, XmlReaderEventHandler eventHandler, object obj)
        {
            return Read(new XmlTextReader(new StringReader(xml)), eventHandler, obj);
        }

        public static object ReadByteArray(byte[] bytes)
        {
            return Read(new XmlTextReader(new MemoryStream(bytes)), null, null);
        }

        private static object Read(XmlTextReader reader, XmlReaderEventHandler eventHandler, object obj)
        {
            if (eventHandler != null)
                reader.ReaderEvent += eventHandler;
            try
            {
                return new XmlDocReader().Read(reader, obj);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Reads the whole document, then throws the first error reported on the way that the
        /// ReaderEvent handlers left an error (IXmlReaderEventArgs.IsError).
        /// </summary>
        public object Read(IXmlTextReaderEx reader, object obj)
        {
            XmlTextReader utilReader = reader as XmlTextReader;
            if (utilReader != null)
                utilReader.FirstError = null;
            object result = Import(reader, obj);
            if (utilReader != null && utilReader.FirstError != null)
                throw utilReader.FirstError;
            return result;
        }

        /// <summary>
        /// An IXmlCustomDocument reads the document itself. Otherwise the reader moves to the root
        /// element, which is imported through ImportXml, through the IXmlSerialize attribute and
        /// element imports, or else into the object's fields by reflection. Returns what the
        /// import returns, or null for a document without a root element or whose root element
        /// names no known class (reported as an incorrect class type).
        /// </summary>
        private static object Import(IXmlTextReaderEx reader, object obj)
        {
            if (obj is IXmlCustomDocument)
                return ((IXmlCustomDocument)obj).ImportXmlDocument(reader);
            if (reader.MoveToContent() != XmlNodeType.Element)
                return null;
            if (obj == null)
            {
                Type type = XmlReflectionUty.GetXmlRootElementType(reader.Name);
                if (type == null)
                {
                    XmlParseException ex = new XmlParseException(BelroBex.XmlUnknownArrayElementType, reader, reader.Name);
                    reader.FireEvent(new XmlReaderEventArgs(true, XmlEventReason.IncorrectClassType, ex.Message, ex));
                    return null;
                }
                obj = Activator.CreateInstance(type, true);
                if (obj is IXmlCustomDocument)
                    return ((IXmlCustomDocument)obj).ImportXmlDocument(reader);
            }
            if (obj is IXmlAble)
                return reader.Import((IXmlAble)obj);
            if (obj is IXmlSerialize)
                return reader.Import((IXmlSerialize)obj);
            XmlReadUty.ReadMembers(obj, null, reader);
            return obj;
        }
    }
}
