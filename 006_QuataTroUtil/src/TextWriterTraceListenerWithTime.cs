namespace QuataTro.Util
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// TextWriterTraceListenerWithTime class
    /// </summary>
    public class TextWriterTraceListenerWithTime : TextWriterTraceListener
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        public TextWriterTraceListenerWithTime()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        /// <param name="stream">stream value</param>
        public TextWriterTraceListenerWithTime(Stream stream)
            : base(stream)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        /// <param name="path">path value</param>
        public TextWriterTraceListenerWithTime(string path)
            : base(path)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        /// <param name="writer">writer value</param>
        public TextWriterTraceListenerWithTime(TextWriter writer)
            : base(writer)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        /// <param name="stream">stream value</param>
        /// <param name="name">name value</param>
        public TextWriterTraceListenerWithTime(Stream stream, string name)
            : base(stream, name)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        /// <param name="path">path value</param>
        /// <param name="name">name value</param>
        public TextWriterTraceListenerWithTime(string path, string name)
            : base(path, name)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextWriterTraceListenerWithTime"/> class.
        /// </summary>
        /// <param name="writer">writer value</param>
        /// <param name="name">name value</param>
        public TextWriterTraceListenerWithTime(TextWriter writer, string name)
            : base(writer, name)
        { }

        /// <summary>
        /// WriteLine overrides base method to add time stamp
        /// </summary>
        /// <param name="message">message value</param>
        public override void WriteLine(string message)
        {
            string finalMessage = null;
            // Every exception is swallowed so that tracing never throws into the caller. A failed
            // line is silently lost.
            try
            {
                // The format string ends with a space and "{0} {1}" adds another, so the message
                // follows the stamp after two spaces. The time is local, not UTC, with millisecond
                // precision.
                finalMessage = string.Format(
                    "{0} {1}",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff "),
                    message);

                // Only WriteLine adds the stamp. Text sent through Write goes out unstamped.
                base.WriteLine(finalMessage);
                // Flushing after every line gets each entry to the stream even if the process ends
                // abruptly. The cost is a flush per line.
                this.Flush();
            }
            catch (ObjectDisposedException)
            {
                // This can happen intermittently. Cimplicity re-logs on 
                // login and bad timing gives an object disposed exception
                // If we see this, just give up on the output.
                ;
            }
            catch (Exception)
            {
            }
        }
    }
}
