#region Using directives

using System;

using EgdCfgClientLibrary;
#endregion

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// This class encapsulates authentication credentials. Required for MR transactions
    /// </summary>
    public class Credentials : IEgdCredentials
    {
        private string m_UserName;
        private string m_ToolName;
        private string m_Password;
        private string m_Role;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Credentials()
        {
            m_UserName = String.Empty;
            m_ToolName = String.Empty;
            m_Password = String.Empty;
            m_Role = String.Empty;
        }

        ///<summary>
        /// Gets the user name.
        /// </summary>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }

        /// <summary>
        /// Gets the tool name.
        /// </summary>
        public string ToolName
        {
            get
            {
                return m_ToolName;
            }
            set
            {
                m_ToolName = value;
            }
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        public string Password
        {
            set
            {
                m_Password = value;
            }
        }

        /// <summary>
        /// Gets the role.
        /// </summary>
        public string Role
        {
            get
            {
                return m_Role;
            }
            set
            {
                m_Role = value;
            }
        }
        /// <summary>
        /// This internal function is used to acquire the password that was previously set.
        /// </summary>
        /// <returns>The password string.</returns>
        internal string GetPassword()
        {
            return m_Password;
        }
    }
}
