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
    /// An XmlTextReader that walks child elements (FirstChild/NextChild), reads typed attributes,
    /// imports IXmlAble and IXmlSerialize objects and reports problems through ReaderEvent.
    /// Reading goes on after a reported error; the first event that is still an error after the
    /// handlers is kept in FirstError, which XmlDocReader throws at the end of the document.
    /// Malformed XML throws an XmlParseException at once.
    /// </summary>
    public class XmlTextReader : System.Xml.XmlTextReader, IXmlTextReaderEx
    {
        /// <summary>
        /// Depth of the element whose children each open FirstChild/NextChild loop walks; -1 is
        /// the document.
        /// </summary>
        private Stack m_ParentDepths = new Stack();
        private int m_DepthSkip;
        private ArrayList m_ElementNames = new ArrayList();
        private string m_SourceName;
        private string m_CurrentAttribute;
        private string m_Version;
        private string m_DocVersion;
        private bool m_UnrecognizedElementIsError = true;
        private bool m_BlankNameSpace;
        private StreamingContextStates m_ContextState = StreamingContextStates.All;
        private Hashtable m_ContextHints;
        private object m_ParentContext;
        private XmlParseException m_FirstError;

        public event XmlReaderEventHandler ReaderEvent;

        public XmlTextReader(TextReader input)
            : base(input)
        {
        }

        public XmlTextReader(Stream input)
            : base(input)
        {
        }

        public XmlTextReader(string fileName)
            : base(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            m_SourceName = fileName;
        }

        public static new XmlTextReader Create(string fileName)
        {
            return new XmlTextReader(fileName);
        }

        #region Reading and navigation
        public override bool Read()
        {
            bool ok;
            try
            {
                ok = base.Read();
            }
            catch (XmlException ex)
            {
                throw new XmlParseException(BelroBex.XmlParseException, this, ex, ex.Message);
            }
            if (ok && NodeType == XmlNodeType.Element)
            {
                if (m_ElementNames.Count > Depth)
                    m_ElementNames.RemoveRange(Depth, m_ElementNames.Count - Depth);
                m_ElementNames.Add(Name);
                if (Depth == 0)
                    m_DocVersion = GetAttribute("Version") ?? GetAttribute("version");
            }
            else if (ok && NodeType == XmlNodeType.XmlDeclaration)
                m_Version = GetAttribute("version");
            return ok;
        }

        /// <summary>
        /// With BlankNameSpace set, the default namespace inherited from the enclosing elements is
        /// left out of the returned XML.
        /// </summary>
        public override string ReadInnerXml()
        {
            string ns = LookupNamespace(string.Empty);
            string xml;
            try
            {
                xml = base.ReadInnerXml();
            }
            catch (XmlException ex)
            {
                throw new XmlParseException(BelroBex.XmlParseException, this, ex, ex.Message);
            }
            if (m_BlankNameSpace && !string.IsNullOrEmpty(ns))
                xml = xml.Replace(" xmlns=\"" + ns + "\"", string.Empty);
            return xml;
        }

        public bool BlankNameSpace
        {
            get { return m_BlankNameSpace; }
            set { m_BlankNameSpace = value; }
        }

        /// <summary>
        /// Moves to the first child element of the current element (of the document before the
        /// root is read) and returns its name, or null when there is none.
        /// </summary>
        public string FirstChild()
        {
            MoveToElement();
            int parentDepth = Depth - 1;
            if (NodeType == XmlNodeType.Element)
            {
                if (IsEmptyElement)
                    return null;
                parentDepth = Depth;
            }
            m_ParentDepths.Push(parentDepth);
            return NextElement(parentDepth);
        }

        /// <summary>
        /// Moves past the current child, however much of it was read, to the next sibling element
        /// and returns its name, or null at the end of the parent.
        /// </summary>
        public string NextChild()
        {
            if (m_ParentDepths.Count == 0)
                return null;
            if (m_DepthSkip > 0)
            {
                m_DepthSkip--;
                m_ParentDepths.Pop();
                return null;
            }
            MoveToElement();
            return NextElement((int)m_ParentDepths.Peek());
        }

        /// <summary>
        /// Tells the reader that it already stands on the end of the parent, numElements levels up,
        /// so that many NextChild calls end their loops without reading.
        /// </summary>
        public void NextChildDepthSkip(int numElements)
        {
            m_DepthSkip = numElements;
        }

        private string NextElement(int parentDepth)
        {
            while (Read())
            {
                if (NodeType == XmlNodeType.Element && Depth == parentDepth + 1)
                    return Name;
                if (NodeType == XmlNodeType.EndElement && Depth == parentDepth)
                    break;
            }
            m_ParentDepths.Pop();
            return null;
        }

        public string Xpath(bool absolute)
        {
            int depth = NodeType == XmlNodeType.Attribute ? Depth - 1 : Depth;
            StringBuilder path = new StringBuilder();
            for (int i = 0; i <= depth && i < m_ElementNames.Count; i++)
                path.Append('/').Append(m_ElementNames[i]);
            return absolute ? path.ToString() : path.ToString().TrimStart('/');
        }

        public void SkipRecognizedElement()
        {
            // NextChild moves past the element.
        }

        public void SkipUnrecognizedElement()
        {
            SkipUnrecognizedElement(null);
        }

        /// <summary>
        /// Reports the element, as an error when UnrecognizedElementIsError is set, and leaves it
        /// for NextChild to move past.
        /// </summary>
        public void SkipUnrecognizedElement(string parsingClass)
        {
            XmlParseException ex = new XmlParseException(BelroBex.XmlUnrecognizedElement, this, parsingClass, Xpath(true));
            XmlReaderEventArgs args = new XmlReaderEventArgs(m_UnrecognizedElementIsError, XmlEventReason.UnrecognizedElement, ex.Message, ex);
            args.ParsingClass = parsingClass;
            FireEvent(args);
        }
        #endregion

        #region Imports
        public object Import(IXmlAble obj)
        {
            if (IsEncrypted)
                return ImportEncrypted(obj);
            return obj.ImportXml(this);
        }

        /// <summary>
        /// Reads the attributes, then hands each child element to ImportXmlElement; one it does
        /// not take is reported as unrecognized.
        /// </summary>
        public object Import(IXmlSerialize obj)
        {
            if (IsEncrypted)
                return ImportEncrypted(obj);
            MoveToElement();
            obj.ImportXmlAttributes(this);
            IXmlSerialize2 obj2 = obj as IXmlSerialize2;
            if (obj2 != null)
                obj2.PreImportElements(this);
            for (string name = FirstChild(); name != null; name = NextChild())
            {
                if (!obj.ImportXmlElement(this))
                    SkipUnrecognizedElement(obj.GetType().Name);
            }
            if (obj2 != null)
                obj2.PostImportElements(this);
            return obj;
        }

        /// <summary>
        /// True on an element that XmlTextWriter.Export wrote encrypted.
        /// </summary>
        public bool IsEncrypted
        {
            get { return NodeType == XmlNodeType.Element && GetAttribute(XmlTextWriter.EncryptedAttribute) == "true"; }
        }

        private object ImportEncrypted(object obj)
        {
            string xml = XmlDocWriter.DecryptString(ReadString(), true);
            XmlTextReader inner = new XmlTextReader(new StringReader(xml));
            inner.ReaderEvent += ReaderEvent;
            inner.m_UnrecognizedElementIsError = m_UnrecognizedElementIsError;
            try
            {
                inner.MoveToContent();
                return obj is IXmlAble ? inner.Import((IXmlAble)obj) : inner.Import((IXmlSerialize)obj);
            }
            finally
            {
                m_FirstError = m_FirstError ?? inner.m_FirstError;
                inner.Close();
            }
        }
        #endregion

        #region Attributes
        public string CurrentAttribute
        {
            get { return m_CurrentAttribute; }
        }

        /// <summary>
        /// Also makes name the current attribute, which the AttrTo overloads without a name read.
        /// </summary>
        public bool HasAttribute(string name)
        {
            m_CurrentAttribute = name;
            return GetAttribute(name) != null;
        }

        /// <summary>
        /// A missing attribute is reported; the result is then null (default for value types).
        /// A value that does not parse is reported the same way.
        /// </summary>
        private object AttrParse(string name, Type destType, Func<string, object> parse)
        {
            m_CurrentAttribute = name;
            string value = GetAttribute(name);
            if (value == null)
            {
                ReportMissingAttribute(name);
                return null;
            }
            try
            {
                return parse(value);
            }
            catch (Exception ex)
            {
                ReportAttributeParseException(name, destType, ex);
                return null;
            }
        }

        private T AttrTo<T>(string name)
        {
            object value = AttrParse(name, typeof(T), v => ParseValue(typeof(T), v));
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// The string forms that XmlTextWriter.WriteAttr writes.
        /// </summary>
        internal static object ParseValue(Type destType, string value)
        {
            if (destType == typeof(Color))
                return TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(value);
            if (destType == typeof(TimeType))
                return new TimeType(XmlConvert.ToUInt32(value));
            if (destType == typeof(DateTime))
                return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
            if (destType == typeof(TimeSpan))
                return XmlConvert.ToTimeSpan(value);
            return XmlReadUty.ParseString(destType, value);
        }

        public object AttrToObj(string name, Type destType) => AttrParse(name, destType, v => ParseValue(destType, v));
        public object AttrToObj(Type destType) => AttrToObj(m_CurrentAttribute, destType);

        /// <summary>
        /// A missing attribute gives null without a report.
        /// </summary>
        public string AttrToString(string name)
        {
            m_CurrentAttribute = name;
            return GetAttribute(name);
        }

        public string AttrToString() => AttrToString(m_CurrentAttribute);
        public bool AttrToBoolean(string name) => AttrTo<bool>(name);
        public bool AttrToBoolean() => AttrTo<bool>(m_CurrentAttribute);
        public byte AttrToByte(string name) => AttrTo<byte>(name);
        public byte AttrToByte() => AttrTo<byte>(m_CurrentAttribute);
        public char AttrToChar(string name) => AttrTo<char>(name);
        public char AttrToChar() => AttrTo<char>(m_CurrentAttribute);
        public DateTime AttrToDateTime(string name) => AttrTo<DateTime>(name);
        public DateTime AttrToDateTime() => AttrTo<DateTime>(m_CurrentAttribute);
        public DateTime AttrToDateTime(XmlDateTimeSerializationMode mode) => AttrToDateTime(m_CurrentAttribute, mode);

        public DateTime AttrToDateTime(string name, XmlDateTimeSerializationMode mode)
        {
            object value = AttrParse(name, typeof(DateTime), v => XmlConvert.ToDateTime(v, mode));
            return value == null ? default(DateTime) : (DateTime)value;
        }

        public TimeSpan AttrToTimeSpan(string name) => AttrTo<TimeSpan>(name);
        public TimeSpan AttrToTimeSpan() => AttrTo<TimeSpan>(m_CurrentAttribute);
        public TimeType AttrToTimeType(string name) => AttrTo<TimeType>(name);
        public TimeType AttrToTimeType() => AttrTo<TimeType>(m_CurrentAttribute);
        public double AttrToDouble(string name) => AttrTo<double>(name);
        public double AttrToDouble() => AttrTo<double>(m_CurrentAttribute);
        public short AttrToInt16(string name) => AttrTo<short>(name);
        public short AttrToInt16() => AttrTo<short>(m_CurrentAttribute);
        public int AttrToInt32(string name) => AttrTo<int>(name);
        public int AttrToInt32() => AttrTo<int>(m_CurrentAttribute);
        public long AttrToInt64(string name) => AttrTo<long>(name);
        public long AttrToInt64() => AttrTo<long>(m_CurrentAttribute);
        public float AttrToSingle(string name) => AttrTo<float>(name);
        public float AttrToSingle() => AttrTo<float>(m_CurrentAttribute);
        public ushort AttrToUInt16(string name) => AttrTo<ushort>(name);
        public ushort AttrToUInt16() => AttrTo<ushort>(m_CurrentAttribute);
        public uint AttrToUInt32(string name) => AttrTo<uint>(name);
        public uint AttrToUInt32() => AttrTo<uint>(m_CurrentAttribute);
        public ulong AttrToUInt64(string name) => AttrTo<ulong>(name);
        public ulong AttrToUInt64() => AttrTo<ulong>(m_CurrentAttribute);
        public Color AttrToColor(string name) => AttrTo<Color>(name);
        public Color AttrToColor() => AttrTo<Color>(m_CurrentAttribute);
        #endregion

        #region Events and reports
        /// <summary>
        /// Hands the event to the ReaderEvent handlers, which may clear IsError; the first event
        /// that is still an error afterwards becomes FirstError.
        /// </summary>
        public void FireEvent(IXmlReaderEventArgs args)
        {
            if (args.Reader == null)
                args.Reader = this;
            XmlReaderEventHandler handler = ReaderEvent;
            if (handler != null)
                handler(this, args);
            if (args.IsError && m_FirstError == null)
                m_FirstError = args.Ex as XmlParseException ?? new XmlParseException(BelroBex.XmlParseException, this, args.Ex, args.Message);
        }

        /// <summary>
        /// The first error reported since it was last cleared, or null.
        /// </summary>
        internal XmlParseException FirstError
        {
            get { return m_FirstError; }
            set { m_FirstError = value; }
        }

        private void ReportError(XmlEventReason reason, XmlParseException ex)
        {
            FireEvent(new XmlReaderEventArgs(true, reason, ex.Message, ex));
        }

        public void ReportIncorrectClassType(Type xmlClassType, Type parserClassType)
        {
            ReportError(XmlEventReason.IncorrectClassType,
                new XmlIncorrectClassTypeException(BelroBex.XmlIncorrectClassType, this, xmlClassType, parserClassType));
        }

        public void ReportIncorrectClassType(string xmlRootElementName, string expectedRootElementName, Type parserClassType)
        {
            ReportError(XmlEventReason.IncorrectClassType, new XmlIncorrectClassTypeException(BelroBex.XmlIncorrectClassTypeRootElement,
                this, xmlRootElementName, expectedRootElementName, parserClassType));
        }

        public void ReportMissingAttribute(string name)
        {
            ReportError(XmlEventReason.MissingAttribute, new XmlParseException(BelroBex.XmlMissingAttribute, this, name));
        }

        public void ReportAttributeParseException(string name, Type destType, Exception ex)
        {
            ReportError(XmlEventReason.IncorrectDataType, new XmlParseException(BelroBex.XmlAttributeParseException, this, ex,
                name + " (" + destType + "): " + ex.Message));
        }

        /// <summary>
        /// A non-fatal report is a warning and carries no exception.
        /// </summary>
        public void ReportValidateError(bool isFatal, Exception ex)
        {
            FireEvent(new XmlReaderEventArgs(isFatal, XmlEventReason.ValidationError, ex.Message, isFatal ? ex : null));
        }

        public void ReportValidateError(bool isFatal, string msg)
        {
            ReportValidateError(isFatal, new XmlParseException(BelroBex.XmlValidateException, this, msg));
        }
        #endregion

        #region Context
        public string SourceName
        {
            get { return m_SourceName ?? BaseURI; }
        }

        public bool UnrecognizedElementIsError
        {
            get { return m_UnrecognizedElementIsError; }
            set { m_UnrecognizedElementIsError = value; }
        }

        public StreamingContextStates ContextState
        {
            get { return m_ContextState; }
            set { m_ContextState = value; }
        }

        public IDictionary ContextHints
        {
            get { return m_ContextHints ?? (m_ContextHints = new Hashtable()); }
        }

        public object ParentContext
        {
            get { return m_ParentContext; }
            set { m_ParentContext = value; }
        }

        /// <summary>
        /// The version of the XML declaration.
        /// </summary>
        [Obsolete("Use DocVersion or use a version attribute in the root element of your XML file.")]
        public string Version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// The version attribute of the root element.
        /// </summary>
        public string DocVersion
        {
            get { return m_DocVersion; }
        }

        /// <summary>
        /// No progress bar is attached to this reader, so there is nothing to step.
        /// </summary>
        public void UpdateProgressBar()
        {
        }
        #endregion
    }
}
