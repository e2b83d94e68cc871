/*
 * Wraps a write-only FileStream and checks before each write whether the file would grow past its
 * limit. If it would, RollOver closes the file, shifts the numbered backups up by one and reopens
 * the path empty. Reading, seeking and setting the position throw NotSupportedException, and
 * disposing the wrapper disposes the current file stream.
 */
using System;
using System.IO;

namespace QuataTro.Util
{
    /// <summary>
    /// A trace file that rolls over: once a write would take it past maxSizeKB kilobytes, the file
    /// becomes path.1 (older backups move up to path.maxBackups, the oldest is dropped) and a new
    /// file is started.
    /// </summary>
    public class TraceFileStream : Stream
    {
        private readonly string m_Path;
        private readonly long m_MaxSize;
        private readonly int m_MaxBackups;
        private FileStream m_Stream;

        public TraceFileStream(string path, int maxSizeKB, int maxBackups, FileMode mode)
        {
            m_Path = path;
            // The long literal keeps the product in 64 bits, so 2048 KB gives 2097152 bytes.
            m_MaxSize = maxSizeKB * 1024L;
            m_MaxBackups = maxBackups;
            // FileShare.ReadWrite lets other readers and writers open the file while the trace is
            // written.
            m_Stream = new FileStream(path, mode, FileAccess.Write, FileShare.ReadWrite);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // An empty file always takes the write, so a buffer larger than the limit is written
            // whole instead of rolling over on every call. With a 1024-byte limit and 1000 bytes
            // already written, a 100-byte write rolls over first.
            if (m_Stream.Length > 0 && m_Stream.Length + count > m_MaxSize)
                RollOver();
            m_Stream.Write(buffer, offset, count);
        }

        private void RollOver()
        {
            m_Stream.Close();
            // Working from the oldest backup down frees each name before it is reused. With
            // maxBackups 2, path.1 moves to path.2 and then path moves to path.1. With 0 nothing
            // is kept, and FileMode.Create below empties the file.
            for (int i = m_MaxBackups; i > 0; i--)
            {
                string older = m_Path + "." + i;
                string newer = i == 1 ? m_Path : m_Path + "." + (i - 1);
                if (File.Exists(older))
                    File.Delete(older);
                if (File.Exists(newer))
                    File.Move(newer, older);
            }
            m_Stream = new FileStream(m_Path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        }

        public override void Flush() { m_Stream.Flush(); }
        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return m_Stream.Length; } }
        public override long Position { get { return m_Stream.Position; } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
