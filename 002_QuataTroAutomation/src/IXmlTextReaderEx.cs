/*
 * Declares a streaming XML reader. Its first block of members mirrors the public surface of
 * System.Xml.XmlTextReader, and it adds child navigation, typed attribute getters, problem
 * reporting and an event. Objects that implement IXmlAble or IXmlSerialize are passed to Import,
 * and those interfaces take this reader in their own import methods. ContextState, the
 * ContextHints dictionary and ParentContext live on the reader instance, so every import method
 * handed the same reader sees the same values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace QuataTro.Automation
{
    public interface IXmlTextReaderEx
    {
        int AttributeCount { get; }
        string BaseURI { get; }
        int Depth { get; }

        void NextChildDepthSkip(int numElements);

        bool EOF { get; }
        bool HasAttributes { get; }
        bool HasValue { get; }
        bool IsDefault { get; }
        bool IsEncrypted { get; }
        bool IsEmptyElement { get; }
        int LineNumber { get; }
        int LinePosition { get; }
        string Name { get; }
        string NamespaceURI { get; }
        XmlNodeType NodeType { get; }
        bool Normalization { get; set; }
        string Prefix { get; }
        char QuoteChar { get; }
        ReadState ReadState { get; }
        string Value { get; }
        WhitespaceHandling WhitespaceHandling { get; set; }
        string XmlLang { get; }
        /// <summary>
        /// This property is set-only, as it is on XmlTextReader, so the resolver cannot be read
        /// back through this interface.
        /// </summary>
        XmlResolver XmlResolver { set; }
        XmlSpace XmlSpace { get; }

        void Close();
        TextReader GetRemainder();
        string LookupNamespace(string prefix);
        void MoveToAttribute(int i);
        bool MoveToAttribute(string name);
        bool MoveToAttribute(string localName, string namespaceURI);
        bool MoveToElement();
        bool MoveToFirstAttribute();
        bool MoveToNextAttribute();
        bool ReadAttributeValue();
        /// <summary>
        /// Same shape as XmlTextReader's ReadBase64 and ReadBinHex: a buffer, an offset and a
        /// length go in, and an int comes out.
        /// </summary>
        int ReadBase64(byte[] array, int offset, int len);
        int ReadBinHex(byte[] array, int offset, int len);
        int ReadChars(char[] buffer, int index, int count);
        string ReadInnerXml();
        string ReadOuterXml();
        string ReadString();
        void ResetState();
        void ResolveEntity();
        string SourceName { get; }
        bool UnrecognizedElementIsError { get; set; }
        StreamingContextStates ContextState { get; set; }
        IDictionary ContextHints { get; }
        string FirstChild();
        string NextChild();
        string Xpath(bool absolute);
        string CurrentAttribute { get; }
        bool HasAttribute(string name);
        /// <summary>
        /// The only getter whose target type is a parameter; it returns object, so callers must
        /// cast the result.
        /// </summary>
        object AttrToObj(string name, Type destType);
        object AttrToObj(Type destType);
        /// <summary>
        /// Each typed getter comes in a pair, one taking an attribute name and one taking none.
        /// AttrToDateTime adds two overloads with an XmlDateTimeSerializationMode, like the
        /// writer's DateTime WriteAttr overloads.
        /// </summary>
        string AttrToString(string name);
        string AttrToString();
        bool AttrToBoolean(string name);
        bool AttrToBoolean();
        byte AttrToByte(string name);
        byte AttrToByte();
        char AttrToChar(string name);
        char AttrToChar();
        DateTime AttrToDateTime(string name);
        DateTime AttrToDateTime(string name, XmlDateTimeSerializationMode mode);
        DateTime AttrToDateTime();
        DateTime AttrToDateTime(XmlDateTimeSerializationMode mode);
        TimeSpan AttrToTimeSpan(string name);
        TimeSpan AttrToTimeSpan();
        TimeType AttrToTimeType(string name);
        TimeType AttrToTimeType();
        double AttrToDouble(string name);
        double AttrToDouble();
        Int16 AttrToInt16(string name);
        Int16 AttrToInt16();
        Int32 AttrToInt32(string name);
        Int32 AttrToInt32();
        Int64 AttrToInt64(string name);
        Int64 AttrToInt64();
        float AttrToSingle(string name);
        float AttrToSingle();
        UInt16 AttrToUInt16(string name);
        UInt16 AttrToUInt16();
        UInt32 AttrToUInt32(string name);
        UInt32 AttrToUInt32();
        UInt64 AttrToUInt64(string name);
        UInt64 AttrToUInt64();
        Color AttrToColor(string name);
        Color AttrToColor();
        /// <summary>
        /// Read-side counterparts of IXmlTextWriterEx.Export for the same two interfaces; both
        /// overloads return object.
        /// </summary>
        object Import(IXmlAble obj);
        object Import(IXmlSerialize obj);
        void SkipUnrecognizedElement();
        void SkipUnrecognizedElement(string parsingClass);
        /// <summary>
        /// A wrong root can be reported by a pair of Types, or by the actual and expected element
        /// names plus the parser Type.
        /// </summary>
        void ReportIncorrectClassType(Type xmlClassType, Type parserClassType);
        void ReportIncorrectClassType(string xmlRootElementName, string expectedRootElementName, Type parserClassType);
        void ReportMissingAttribute(string name);
        void ReportAttributeParseException(string name, Type destType, Exception ex);
        /// <summary>
        /// One overload carries an exception and the other a message; isFatal marks the severity in
        /// both.
        /// </summary>
        void ReportValidateError(bool isFatal, Exception ex);
        void ReportValidateError(bool isFatal, string msg);

        event XmlReaderEventHandler ReaderEvent;

        /// <summary>
        /// Takes an IXmlReaderEventArgs whose IsError, Reason and Ex describe what happened; the
        /// ReaderEvent above is typed as XmlReaderEventHandler.
        /// </summary>
        void FireEvent(IXmlReaderEventArgs args);
        object ParentContext { get; set; }
        bool Read();
        XmlNodeType MoveToContent();

        /// <summary>
        /// Because [Obsolete] carries a message, the compiler warns at each use of Version and
        /// points callers to DocVersion.
        /// </summary>
        [Obsolete("Use DocVersion or use a version attribute in the root element of your XML file.")]
        string Version { get; }

        string DocVersion { get; }
        void SkipRecognizedElement();
        void UpdateProgressBar();
    }
}
