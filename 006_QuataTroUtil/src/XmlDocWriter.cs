using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Writes an object as an XML document: an IXmlCustomDocument writes itself, anything else
    /// becomes the root element named by XmlReflectionUty.GetElementName (see XmlTextWriter.Export).
    /// </summary>
    public class XmlDocWriter
    {
        /// <summary>
        /// A StringWriter whose Encoding, named in the XML declaration, is chosen by the caller.
        /// </summary>
        public class StringWriterWithEncoding : StringWriter
        {
            private Encoding m_Encoding;

            public StringWriterWithEncoding(Encoding encoding)
                : base(CultureInfo.InvariantCulture)
            {
                m_Encoding = encoding;
            }

            public override Encoding Encoding
            {
                get { return m_Encoding ?? base.Encoding; }
            }
        }

        public static string WriteToString(object obj)
        {
            return WriteToString(obj, Encoding.UTF8);
        }

        public static string WriteToString(object obj, Encoding encoding)
        {
            return WriteToString(obj, encoding, true);
        }

        /// <summary>
        /// With a null encoding no XML declaration is written, so the text can be embedded in
        /// another document (the inner XML of a config extension).
        /// </summary>
        public static string WriteToString(object obj, Encoding encoding, bool indent)
        {
            return Write(obj, encoding, XmlOptions.None, indent);
        }

        public static byte[] WriteToByteArray(object obj, Encoding encoding)
        {
            return encoding.GetBytes(Write(obj, encoding, XmlOptions.None, true));
        }

        public static void WriteToFile(object obj, string filePath)
        {
            WriteToFile(obj, filePath, XmlOptions.None);
        }

        public static void WriteToFile(object obj, string filePath, XmlOptions options)
        {
            WriteToFile(obj, filePath, options, Encoding.UTF8, true);
        }

        /// <summary>
        /// The document is built before the file is opened, so a failing export leaves an existing
        /// file as it was.
        /// </summary>
        public static void WriteToFile(object obj, string filePath, XmlOptions options, Encoding encoding, bool indent)
        {
            File.WriteAllText(filePath, Write(obj, encoding, options, indent), encoding);
        }

        private static string Write(object obj, Encoding encoding, XmlOptions options, bool indent)
        {
            StringWriter output = new StringWriterWithEncoding(encoding);
            using (XmlTextWriter writer = new XmlTextWriter(output))
            {
                if (indent && options != XmlOptions.CompactCommaSeparatedFormatting)
                    writer.Formatting = Formatting.Indented;
                if (obj is IXmlCustomDocument)
                    ((IXmlCustomDocument)obj).ExportXmlDocument(writer);
                else
                {
                    if (encoding != null)
                        writer.WriteStartDocument();
                    writer.ExportObject(obj, XmlReflectionUty.GetElementName(obj.GetType()), false);
                }
            }
            if (options != XmlOptions.ExpandedFormatting)
                return output.ToString();

            StringWriter expanded = new StringWriterWithEncoding(encoding);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            using (XmlReader reader = XmlReader.Create(new StringReader(output.ToString())))
            using (XmlWriter writer = XmlWriter.Create(expanded, settings))
                writer.WriteNode(reader, true);
            return expanded.ToString();
        }

        /// <summary>
        /// Encrypts text through XmlCrypt; addSalt puts random characters in front so the same
        /// text never gives the same result. DecryptString must be given the same flag.
        /// </summary>
        public static string CryptString(string text, bool addSalt)
        {
            return new XmlCrypt().CryptToString(text, addSalt);
        }

        /// <summary>
        /// Null when the text does not decrypt; text that is not base 64 throws a FormatException.
        /// </summary>
        public static string DecryptString(string text, bool removeSalt)
        {
            return new XmlCrypt().DecryptFromString(text, removeSalt);
        }
    }
}
