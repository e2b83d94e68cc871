/*
 * Buffers another stream in memory. In read mode the constructor copies the base stream from its
 * current position to the end and rewinds. In write mode, Close first writes the buffered bytes to
 * the base stream, then closes both.
 */
using System.IO;

namespace QuataTro.Util
{
    /// <summary>
    /// Summary description for TempMemoryStream.
    /// </summary>
    public class TempMemoryStream : MemoryStream
    {
        public TempMemoryStream(Stream baseStream, bool openForWriting)
        {
            m_BaseStream = baseStream;
            m_WriteMode = openForWriting;

            if (m_WriteMode == false)
            {
                for (int i = baseStream.ReadByte(); i != -1; i = baseStream.ReadByte())
                {
                    this.WriteByte((byte)i);
                }
                this.Position = 0;
            }
        }

        /// <summary>
        /// Override Close.
        /// </summary>
        public override void Close()
        {
            // CanWrite becomes false once the memory stream is closed, so a second Close doesn't
            // write the bytes again.
            if (m_WriteMode && CanWrite)
                WriteTo(m_BaseStream);

            m_BaseStream.Close();
            base.Close();
        }

        private Stream m_BaseStream;
        private bool m_WriteMode;
    }
}
