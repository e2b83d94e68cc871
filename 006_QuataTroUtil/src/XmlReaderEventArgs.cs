/*
 * Carries the details of one XML reading event: whether it is an error, its reason, a message and
 * an optional exception, plus an optional reader, parsing class name and caller-supplied handle.
 * The constructors set only the first four, or five with the handle, and the reader and parsing
 * class stay null until their setters are called. ToString builds a readable summary from
 * whichever parts are present.
 */
using System;

namespace QuataTro.Util
{
    public class XmlReaderEventArgs : EventArgs, QuataTro.Automation.IXmlReaderEventArgs
    {
        private QuataTro.Automation.IXmlTextReaderEx m_Reader;
        private string m_Message;
        private bool m_IsError;
        private QuataTro.Automation.XmlEventReason m_Reason;
        private System.Exception m_Ex;
        private string m_ParsingClass;
        /// <summary>
        /// Stored and returned unchanged; nothing in this class reads it.
        /// </summary>
        private object m_ClientHandle;

        public XmlReaderEventArgs(bool isError, Automation.XmlEventReason reason, string message, System.Exception ex)
        {
            m_IsError = isError;
            m_Reason = reason;
            m_Message = message;
            m_Ex = ex;
        }

        /// <summary>
        /// Runs the four-argument constructor first, then stores the handle.
        /// </summary>
        public XmlReaderEventArgs(bool isError, Automation.XmlEventReason reason, string message, System.Exception ex,
            object clientHandle) : this(isError, reason, message, ex)
        {
            m_ClientHandle = clientHandle;
        }

        public QuataTro.Automation.IXmlTextReaderEx Reader
        {
            set { m_Reader = value; }
            get { return m_Reader; }
        }

        public string Message
        {
            set { m_Message = value; }
            get { return m_Message; }
        }

        public QuataTro.Automation.XmlEventReason Reason
        {
            set { m_Reason = value; }
            get { return m_Reason; }
        }

        public bool IsError
        {
            set { m_IsError = value; }
            get { return m_IsError; }
        }

        public Exception Ex
        {
            set { m_Ex = value; }
            get { return m_Ex; }
        }

        public string ParsingClass
        {
            set { m_ParsingClass = value; }
            get { return m_ParsingClass; }
        }

        /// <summary>
        /// Null and empty parts are skipped, so the message "bad tag" with no parsing class or
        /// exception gives "XML Event: bad tag", while present parts each add a new line.
        /// </summary>
        public override string ToString()
        {
            string retString = "XML Event";
            if (m_Message != null && m_Message.Length > 0)
                retString = retString + ": " + m_Message;
            if (m_ParsingClass != null && m_ParsingClass.Length > 0)
                retString = retString + "\n Parsing Class: " + m_ParsingClass;
            if (m_Ex != null)
                retString = retString + "\n Exception:" + m_Ex;
            return retString;
        }

        public object ClientHandle
        {
            get { return m_ClientHandle; }
            set { m_ClientHandle = value; }
        }
    }
}
