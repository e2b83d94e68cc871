using System.IO;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// The extension to StreamReader class.
    /// </summary>
    public class StreamReaderEx : StreamReader
    {
        /// <summary>
        /// The constructor of the class.
        /// </summary>
        public StreamReaderEx(string filePath, Encoding encoding)
            : base(filePath, encoding)
        {
            m_LineNumber = 0;
        }

        /// <summary>
        /// The constructor of the class.
        /// </summary>
        /// <param name="source">The source if the base stream is NOT a FileStream. Do NOT set to 'null'.</param>
        public StreamReaderEx(Stream stream, Encoding encoding, string source)
            : base(stream, encoding)
        {
            // A non-file stream has no name of its own, so a source label is required to report
            // where text came from.
            GEException.CheckForNullOrEmptyArgument(source, "source");
            m_LineNumber = 0;
            m_Source = source;
        }

        /// <summary>
        /// Get the source(file or string).
        /// </summary>
        public string Source
        {
            get
            {
                if (BaseStream is FileStream fs)
                {
                    return fs.Name;
                }
                else
                {
                    return m_Source;
                }
            }
        }

        /// <summary>
        /// Get/Set the position.
        /// </summary>
        public uint Position
        {
            get
            {
                if (BaseStream != null)
                    return (uint)BaseStream.Position;
                return 0;
            }
            set
            {
                if (BaseStream != null)
                {
                    // The line number is recounted from the start up to the new position.
                    m_LineNumber = 0;
                    BaseStream.Position = 0;
                    for (int i = 0, b; i < value && (b = BaseStream.ReadByte()) != -1; i++)
                        if (b == '\n')
                            m_LineNumber++;
                    BaseStream.Position = value;
                    DiscardBufferedData();
                }
            }
        }

        /// <summary>
        /// Calculate the line number.
        /// </summary>
        public uint LineNumber => m_LineNumber;

        /// <summary>
        /// Read line.
        /// </summary>
        public override string ReadLine()
        {
            string line = base.ReadLine();
            if (line != null)
                m_LineNumber++;
            return line;
        }

        /// <summary>
        /// Read the next character.
        /// </summary>
        public override int Read()
        {
            int c = base.Read();
            // Only '\n' counts, so a lone '\r' line ending does not advance the line number
            // through Read.
            if (c == '\n')
                m_LineNumber++;
            return c;
        }

        protected uint m_LineNumber;
        protected string m_Source;
    }
}
