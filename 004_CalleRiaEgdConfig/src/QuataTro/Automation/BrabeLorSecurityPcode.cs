/*
 * Holds logon security settings: a user list, a role list and several flags, each read from and
 * written to XML through IXmlSerialize. LogonSecurityPcode writes its settings as attributes and
 * nests the two lists as child elements. The role list keeps roles in a name-keyed map and writes
 * each role as its own child. Most attributes whose value matches the field's initializer are left
 * out on export, and import keeps the initializer when an attribute is absent, so those defaults
 * survive a round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using CalleRia.EgdConfig;

namespace QuataTro.Automation
{
    public class LogonSecurityPcode : IXmlSerialize
    {
        public const string XmlElementName = "LogonSecurityPcode";
        public const string XmlConfigExtensionCode = "MasterLogonSecurity";

        /// <summary>
        /// Both lists are created in the constructor and never reassigned; import fills these same
        /// instances.
        /// </summary>
        private LogonSecurityPcodeUserList m_Users;
        private LogonSecurityPcodeRoleList m_Roles;

        private string m_CurrentUser;
        private string m_SystemName;
        private bool m_AllowServiceAccounts;

        /// <summary>
        /// These initializers match what export leaves out: a timeout of 10 and an empty resource
        /// string are not written, and import keeps these values when the attribute is absent.
        /// </summary>
        private int m_UserLogupTimoutInterval = 10;
        private bool m_BlockModifyIfForcedAndNoForcePriv = true;
        private string m_ServiceAccountHMIResources = "";

        public LogonSecurityPcode()
        {
            m_Users = new LogonSecurityPcodeUserList();
            m_Roles = new LogonSecurityPcodeRoleList();
        }

        public LogonSecurityPcodeRoleList Roles
        {
            get { return (m_Roles); }
        }

        public LogonSecurityPcodeUserList Users
        {
            get { return (m_Users); }
        }

        public string CurrentUser
        {
            get { return (m_CurrentUser); }
            set { m_CurrentUser = value; }
        }

        public string SystemName
        {
            get { return (m_SystemName); }
            set { m_SystemName = value; }
        }

        public int UserLogupTimoutInterval
        {
            get { return (m_UserLogupTimoutInterval); }
            set { m_UserLogupTimoutInterval = value; }
        }

        public bool BlockModifyIfForcedAndNoForcePriv
        {
            get { return (m_BlockModifyIfForcedAndNoForcePriv); }
            set { m_BlockModifyIfForcedAndNoForcePriv = value; }
        }

        public bool AllowServiceAccounts
        {
            get { return (m_AllowServiceAccounts); }
            set { m_AllowServiceAccounts = value; }
        }

        public string ServiceAccountHMIResources
        {
            get { return (m_ServiceAccountHMIResources); }
            set { m_ServiceAccountHMIResources = value; }
        }

        #region IXmlSerialize Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Each setting changes only when its attribute is present; a missing attribute keeps
            // the current value.
            if (reader.HasAttribute("CurrentUser"))
            {
                m_CurrentUser = reader.AttrToString();
            }
            if (reader.HasAttribute("SysName"))
            {
                m_SystemName = reader.AttrToString();
            }
            if (reader.HasAttribute("LogupTimeout"))
            {
                m_UserLogupTimoutInterval = reader.AttrToInt32();
            }
            if ( reader.HasAttribute( "BlockModForce" ) )
            {
                m_BlockModifyIfForcedAndNoForcePriv = reader.AttrToBoolean();
            }
            if ( reader.HasAttribute( "AllowServiceAccounts") )
            {
                m_AllowServiceAccounts = reader.AttrToBoolean();
            }
            if ( reader.HasAttribute( "ServiceAccountHMIResources" ) )
            {
                m_ServiceAccountHMIResources = reader.AttrToString();
            }
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Children are matched by element name, so the two lists may appear in either order.
            // Returning false tells the caller the element was not handled.
            if (reader.Name == "LogonSecurityPcodeUserList")
            {
                reader.Import(m_Users);
                return (true);
            }
            if (reader.Name == "LogonSecurityPcodeRoleList")
            {
                reader.Import(m_Roles);
                return (true);
            }
            return (false);
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            if( false == String.IsNullOrEmpty(m_CurrentUser) )
            {
                writer.WriteAttr("CurrentUser", m_CurrentUser);
            }
            if (false == String.IsNullOrEmpty(m_SystemName))
            {
                writer.WriteAttr("SysName", m_SystemName);
            }
            // Example: a timeout of 10 writes nothing and reads back as 10 from the initializer,
            // while 15 writes LogupTimeout as 15.
            if ( m_UserLogupTimoutInterval != 10 )
            {
                writer.WriteAttr("LogupTimeout", m_UserLogupTimoutInterval);
            }
            // Unlike the other settings, this one is always written, so a false value is explicit
            // in the XML.
            writer.WriteAttr("BlockModForce", m_BlockModifyIfForcedAndNoForcePriv );
            // Only true is written; false reads back from the field's default.
            if ( m_AllowServiceAccounts )
            {
                writer.WriteAttr("AllowServiceAccounts", m_AllowServiceAccounts);
            }
            // A whitespace-only value is not written and reads back as the empty default.
            if (false == String.IsNullOrWhiteSpace(m_ServiceAccountHMIResources) )
            {
                writer.WriteAttr("ServiceAccountHMIResources", m_ServiceAccountHMIResources );
            }
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Roles are written before users; ImportXmlElement accepts either order.
            writer.Export(m_Roles, "LogonSecurityPcodeRoleList");
            writer.Export(m_Users, "LogonSecurityPcodeUserList");
        }

        #endregion
    }

    /// <summary>
    /// Roles are keyed by name ignoring case under the invariant culture, so two names that differ
    /// only in case are one role.
    /// </summary>
    public class LogonSecurityPcodeRoleList : IXmlSerialize, System.Collections.IEnumerable
    {
        public const string XmlElementName = "LogonSecurityPcodeRoleList";

        private Dictionary<string, LogonSecurityPcodeRole> m_Roles;

        public LogonSecurityPcodeRoleList()
        {
            m_Roles = new Dictionary<string, LogonSecurityPcodeRole>(StringComparer.Create(CultureInfo.InvariantCulture, true ));
        }

        public LogonSecurityPcodeRole this[string name]
        {
            get
            {
                // A null or empty name returns null without reaching the dictionary. An unknown
                // name also yields null, because TryGetValue leaves the out value at its default.
                if (String.IsNullOrEmpty(name))
                    return (null);

                LogonSecurityPcodeRole retVal;

                m_Roles.TryGetValue(name, out retVal);
                return (retVal);
            }
        }

        public string[] RoleNames
        {
            get
            {
                // Each call returns a new array, so callers can change it without affecting the
                // list; the order follows the dictionary.
                string[] retVal = new string[m_Roles.Count];
                m_Roles.Keys.CopyTo(retVal, 0);
                return (retVal);
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a null name or on a name already present (ignoring case), and
        /// in that case no role is added.
        /// </summary>
        public LogonSecurityPcodeRole Add(string name)
        {
            LogonSecurityPcodeRole role = new LogonSecurityPcodeRole();
            role.Name = name;
            m_Roles.Add(name, role);
            return (role);
        }

        public void Add(LogonSecurityPcodeRole role)
        {
            // The role is keyed by its Name at the time of adding; renaming the role afterwards
            // does not change its key.
            m_Roles.Add(role.Name, role);
        }


        public void Remove(LogonSecurityPcodeRole role)
        {
            // Removing a name that is not present does nothing.
            if (m_Roles.ContainsKey(role.Name))
            {
                m_Roles.Remove(role.Name);
            }
        }

        public void Remove(string roleName)
        {
            if (m_Roles.ContainsKey(roleName))
            {
                m_Roles.Remove(roleName);
            }
        }

        public int Count
        {
            get { return (m_Roles.Count); }
        }
        #region IEnumerable Members

        public IEnumerator<LogonSecurityPcodeRole> GetEnumerator()
        {
            return (m_Roles.Values.GetEnumerator());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (m_Roles.Values.GetEnumerator());
        }

        #endregion

        #region IXmlSerialize Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == "LogonSecurityPcodeRole")
            {
                LogonSecurityPcodeRole role = new LogonSecurityPcodeRole();
                reader.Import(role);
                // A repeated role name in the XML makes Add throw during import.
                this.Add(role);
                return (true);
            }
            return (false);
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Roles are written in dictionary enumeration order.
            foreach (LogonSecurityPcodeRole role in m_Roles.Values)
            {
                writer.Export(role, "LogonSecurityPcodeRole");
            }
        }

        #endregion

        #region Collection Members

        public void CopyTo(Array array, int index)
        {
            // An array of any other element type is left untouched, without an error.
            if (array as LogonSecurityPcodeRole[] != null)
            {
                m_Roles.Values.CopyTo(array as LogonSecurityPcodeRole[], index);
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return (false);
            }
        }


        public object SyncRoot
        {
            get
            {
                return (null);
            }
        }

        public void Clear()
        {
            m_Roles.Clear();
        }

        #endregion
    }
}
