/*
 * Carries one failed put or get against a configuration server to an EgdServerPutGetErrorHandler,
 * along with the server host name and the publishing flag given at construction; the handler
 * answers by setting Cancel or Retry.
 */
namespace CalleRia.EgdConfig
{
    public class EgdServerPutGetErrorEventArgs
    {
        protected string m_ErrorMessage;
        protected bool m_Cancel;
        protected bool m_Retry;
        protected bool m_Publishing;
        protected string m_EgdCfgServerHostName;

        /// <summary>
        /// Cancel and Retry are not assigned here, so both start false and stay false unless a
        /// handler sets them.
        /// </summary>
        public EgdServerPutGetErrorEventArgs(string errorMessage, bool publishing, string egdCfgServerHostName)
        {
            m_ErrorMessage = errorMessage;
            m_Publishing = publishing;
            m_EgdCfgServerHostName = egdCfgServerHostName;
        }

        public string ErrorMessage
        {
            set 
            {
                m_ErrorMessage = value;
            }

            get
            {
                return m_ErrorMessage;
            }
        }
        
        /// <summary>
        /// Plain read-write flag with no side effect; nothing in this class stops Cancel and Retry
        /// from both being true.
        /// </summary>
        public bool Cancel
        {
            set 
            {
                m_Cancel = value;
            }

            get
            {
                return m_Cancel;
            }
        }

        public bool Retry
        {
            set
            {
                m_Retry = value;
            }

            get
            {
                return m_Retry;
            }
        }

        /// <summary>
        /// Publishing and the host name also have setters, so a handler can change them as well as
        /// read them.
        /// </summary>
        public bool Publishing
        {
            set 
            {
                m_Publishing = value;
            }

            get
            {
                return m_Publishing;
            }
        }

        public string EgdCfgServerHostName
        {
            set
            {
                m_EgdCfgServerHostName = value;
            }

            get
            {
                return m_EgdCfgServerHostName;
            }
        }
    }
}
