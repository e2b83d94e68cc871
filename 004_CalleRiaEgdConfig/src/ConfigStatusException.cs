/*
 * Exception type that carries a ConfigStatus so handlers can read the status code, message and
 * HTTP status. Constructors that take a ConfigStatus keep that same instance. Constructors that
 * take an IConfigStatus store a new ConfigStatus copied from it.
 */
using System;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	public class ConfigStatusException : System.ApplicationException
	{
		private ConfigStatus m_CfgError;

		/// <summary>
		/// Keeps the caller's instance, so later changes through ConfigStatus or HttpStatus are
		/// visible to the caller. The status's RelatedException becomes the inner exception.
		/// </summary>
		public ConfigStatusException(ConfigStatus cfgErr)
            : base(cfgErr.DebugMsg, cfgErr.RelatedException)
		{
				m_CfgError = cfgErr;
		}
		public ConfigStatusException(ConfigStatus cfgErr, Exception innerException)
			: base(cfgErr.DebugMsg, innerException)
		{
				m_CfgError = cfgErr;
				// Also writes the inner exception into the caller's ConfigStatus object.
				m_CfgError.RelatedException = innerException;
		}
		public ConfigStatusException(IConfigStatus cfgErr)
			: base(cfgErr.DebugMsg)
		{
            m_CfgError = new ConfigStatus(cfgErr);
		}

        public ConfigStatusException(IConfigStatus cfgErr, System.Net.HttpStatusCode httpStatus)
            : base(cfgErr.DebugMsg)
        {
            m_CfgError = new ConfigStatus(cfgErr);
            // The given HTTP status is only a default; an HTTP code already present on the copied
            // status is kept.
            if (m_CfgError.HttpStatusCode == 0)
                m_CfgError.HttpStatusCode = (int)httpStatus;
        }
        public ConfigStatus ConfigStatus 
		{
			get { return this.m_CfgError; }
		}

        /// <summary>
        /// Reads and writes the wrapped status's integer code directly, so 0 is returned when no
        /// HTTP status was set.
        /// </summary>
        public System.Net.HttpStatusCode HttpStatus
        {
            get
            {
                System.Net.HttpStatusCode retval = (System.Net.HttpStatusCode) ConfigStatus.HttpStatusCode;
                return retval;
            }
            set
            {
                ConfigStatus.HttpStatusCode = ((int)value);
            }
        }
	}
}
