namespace QuataTro.Automation
{
    using System;
    using CalleRia.EgdConfig;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Diagnostics;

    /// <summary>
    /// This holds the user specific rights below.
    /// </summary>
    [ DebuggerDisplay("LogonSecurityPcodeRole Name={m_Name} LiveDataModifyPrivilege={m_LiveDataModifyPrivilege}" ) ]
    public class LogonSecurityPcodeRole : IXmlSerialize, ILogonSecurityRole
    {
        #region Public Constants...
        public const string XmlElementName = "LogonSecurityPcodeRole";
        #endregion Public Constants...

        #region Fields...
        private string m_Name;
        private bool m_LiveDataModifyPrivilege;
        private bool m_LiveDataForcePrivilege;
        private bool m_AlarmAckResetPrivilege;
        private bool m_LaunchToolboxSTPrivilege;
        private bool m_TagOutPrivilege;
        private bool m_AlarmServicePrivilege;
        private bool m_AlarmShelvingPrivilege;    
        private bool m_StartStopFeaturesPrivilege;
        /// <summary>
        /// Download is the only privilege that defaults to true, so a role made with the
        /// parameterless constructor can download and nothing else.
        /// </summary>
        private bool m_DownloadPrivilege = true;
        #endregion Fields...

        #region Interface...
        #region Construction...
        /// <summary>
        /// Constructor for the LogonSecurityPcodeRole.
        /// </summary>
        public LogonSecurityPcodeRole()
        {
        }

        /// <summary>
        /// With false this leaves every field at its default, which is the same as the
        /// parameterless constructor: only DownloadPrivilege is set.
        /// </summary>
        public LogonSecurityPcodeRole( bool initAllPrivsToTrue )
        {
            if ( initAllPrivsToTrue )
            {
                // The fields are written directly, so the dependency rules in the setters are
                // bypassed; that holds only because every privilege is set to true here.
                m_AlarmAckResetPrivilege = true;
                m_AlarmServicePrivilege = true;
                m_DownloadPrivilege = true;
                m_LaunchToolboxSTPrivilege = true;
                m_LiveDataForcePrivilege = true;
                m_LiveDataModifyPrivilege = true;
                m_TagOutPrivilege = true;
                m_AlarmShelvingPrivilege = true;
                m_StartStopFeaturesPrivilege = true;
            }
        }
        #endregion Construction...

        #region Public Properties...
        /// <summary>
        /// Returns the name of the role.
        /// </summary>
        public string Name
        {
            set
            {
                m_Name = value;
            }
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Returns the LiveDataModifyPrivilege of the role.
        /// </summary>
        public bool LiveDataModifyPrivilege
        {
            set
            {
                // Modify is the parent of Force: clearing it clears Force first, so a role never
                // keeps Force without Modify.
                if ( !value )   // if we are trying to turn this off,
                {
                    LiveDataForcePrivilege = false ;    // always turn off the quality set, too.
                }
                m_LiveDataModifyPrivilege = value;
            }
            
            get
            {
                return m_LiveDataModifyPrivilege;
            }
        }

        /// <summary>
        /// Returns the LiveDataForcePrivilege of the role.
        /// </summary>
        public bool LiveDataForcePrivilege
        {
            set
            {
                // Turning Force on is silently ignored unless Modify is already on, so callers
                // must set Modify before Force.
                if ( value )
                {
                    if ( LiveDataModifyPrivilege )  // Only turn this on if the modify privilege it turned on first.
                    {
                        m_LiveDataForcePrivilege = value;
                    }
                    else
                    {
                        m_LiveDataForcePrivilege = false ;
                    }
                }
                else
                {
                    m_LiveDataForcePrivilege = value;
                }

            }
            
            get
            {
                return m_LiveDataForcePrivilege;
            }
        }

        /// <summary>
        /// Returns the LaunchToolboxSTPrivilege of the role.
        /// </summary>
        public bool LaunchToolboxSTPrivilege
        {
            set
            {
                m_LaunchToolboxSTPrivilege = value;
            }
            
            get
            {
                return m_LaunchToolboxSTPrivilege;
            }
        }

        /// <summary>
        /// Returns the AlarmAckResetPrivilege of the role.
        /// </summary>
        public bool AlarmAckResetPrivilege
        {
            set
            {
                // AckReset is the parent of AlarmService; clearing it clears AlarmService.
                // AlarmShelving is also gated on AckReset when it is turned on, but it is not
                // cleared here, so Shelving can stay true after AckReset goes false.
                if ( !value )       //If the ACK privilege is being turned off, 
                {
                    AlarmServicePrivilege = false;  //  turn off reset privilege, too.
                }
                m_AlarmAckResetPrivilege = value;
            }
            
            get
            {
                return m_AlarmAckResetPrivilege;
            }
        }

        /// <summary>
        /// Returns the StartStopFeaturesPrivilege of the role.
        /// </summary>
        public bool StartStopFeaturesPrivilege
        {
            set
            {
                m_StartStopFeaturesPrivilege = value;
            }
            
            get
            {
                return m_StartStopFeaturesPrivilege;
            }
        }

        /// <summary>
        /// Returns the TagOutPrivilege of the role.
        /// </summary>
        public bool TagOutPrivilege
        {
            set
            {
                m_TagOutPrivilege = value;
            }
            
            get
            {
                return m_TagOutPrivilege;
            }
        }

        /// <summary>
        /// Returns the AlarmServicePrivilege of the role.
        /// </summary>
        public bool AlarmServicePrivilege
        {
            set
            {
                // Turning this on without AckReset leaves it false with no error; set
                // AlarmAckResetPrivilege first.
                if ( value )  // If we are trying to turn on
                {
                    if (AlarmAckResetPrivilege) // Only turn on if ACK privilege is also turned on.
                    {
                        m_AlarmServicePrivilege = value;
                    }
                    else // otherwise, don't allow this to be turned on.
                    {
                        m_AlarmServicePrivilege = false;
                    }
                }
                else  // if we are turning it off, just let that happen.
                {
                    m_AlarmServicePrivilege = value;
                }
            }
            
            get
            {
                return m_AlarmServicePrivilege;
            }
        }

        /// <summary>
        /// Returns the DownloadPrivilege of the role.
        /// </summary>
        public bool DownloadPrivilege
        {
            set
            {
                m_DownloadPrivilege = value;
            }
            
            get
            {
                return m_DownloadPrivilege;
            }
        }

        /// <summary>
        /// Returns the AlarmShelvingPrivilege of the role.
        /// </summary>
        public bool AlarmShelvingPrivilege
        {
            set
            {
                // Same gate as AlarmServicePrivilege: shelving can only become true while
                // AlarmAckResetPrivilege is true.
                if ( value )  // If we are trying to turn on
                {
                    if (AlarmAckResetPrivilege) // Only turn on if ACK privilege is also turned on.
                    {
                        m_AlarmShelvingPrivilege = value;
                    }
                    else // otherwise, don't allow this to be turned on.
                    {
                        m_AlarmShelvingPrivilege = false;
                    }
                }
                else  // if we are turning it off, just let that happen.
                {
                    m_AlarmShelvingPrivilege = value;
                }
            }
            
            get
            {
                return m_AlarmShelvingPrivilege;
            }
        }


        #endregion Public Properties...

        #region IXmlSerialize Members...
        /// <summary>
        /// Import all object' attributes from XML.
        /// </summary>
        /// <param name="reader">Input XML.</param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            Name = reader.AttrToString("Name");

            // The order of these reads matters because the setters apply the dependency rules.
            // AlarmAck is read before AlarmServicePrivilege and AlarmShelving, and DataMod before
            // DataForce. If a child were read first, a true child value would be dropped, because
            // its parent is still false at that point.
            if(reader.HasAttribute("AlarmAck") == true )
                this.AlarmAckResetPrivilege = reader.AttrToBoolean();
            // A missing attribute keeps the current value; for a new role that means false, except
            // Download, which stays true.
            if(reader.HasAttribute("DataMod") == true )
                this.LiveDataModifyPrivilege = reader.AttrToBoolean();
            if(reader.HasAttribute("LaunchTB") == true )
                this.LaunchToolboxSTPrivilege = reader.AttrToBoolean();
            if(reader.HasAttribute("DataForce") == true )
                this.LiveDataForcePrivilege = reader.AttrToBoolean();
            if(reader.HasAttribute("TagOut") == true )
                this.TagOutPrivilege = reader.AttrToBoolean();
            if(reader.HasAttribute("AlarmServicePrivilege") == true )
                this.AlarmServicePrivilege = reader.AttrToBoolean();
            if(reader.HasAttribute("Download") == true )
                this.DownloadPrivilege = reader.AttrToBoolean();
            if(reader.HasAttribute("AlarmShelving") == true )
                this.AlarmShelvingPrivilege = reader.AttrToBoolean();
            // Unlike the other privileges, a missing StartStopFeatures attribute grants the
            // privilege instead of leaving it at its default. Files written without this attribute
            // therefore load with start/stop allowed.
            if ( reader.HasAttribute("StartStopFeatures") )
                this.StartStopFeaturesPrivilege = reader.AttrToBoolean();
            else  //  Have not released in proper order, so cannot change the 10.0 export syntax.
                this.StartStopFeaturesPrivilege = true;

        }

        /// <summary>
        /// Import object from organized XML file.
        /// </summary>
        /// <returns>'true' if successfully.</returns>
        /// <param name="reader">Input XML.</param>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // A role has no child elements; false tells the reader the element was not handled
            // here.
            return false;
        }

        /// <summary>
        /// Export all object' attributes into XML.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// Export childs to XML file.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Attributes are written from ExportXmlElements rather than ExportXmlAttributes. The
            // names must match those read in ImportXmlAttributes for a round trip to work.
            writer.WriteAttr("Name", Name);
            writer.WriteAttr("AlarmAck", AlarmAckResetPrivilege);
            writer.WriteAttr("DataMod", LiveDataModifyPrivilege);
            writer.WriteAttr("LaunchTB", LaunchToolboxSTPrivilege);
            writer.WriteAttr("DataForce", LiveDataForcePrivilege);
            writer.WriteAttr("TagOut", TagOutPrivilege);
            writer.WriteAttr("AlarmServicePrivilege", AlarmServicePrivilege);
            writer.WriteAttr("Download", DownloadPrivilege);
            writer.WriteAttr("StartStopFeatures", StartStopFeaturesPrivilege);
            writer.WriteAttr("AlarmShelving", AlarmShelvingPrivilege);
        }
        #endregion IXmlSerialize Members...

        #region ILogonSecurityRole Members..
        /// <summary>
        /// These explicit members route through the public properties, so the dependency rules also
        /// apply to callers that use the interface.
        /// </summary>
        string ILogonSecurityRole.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        bool ILogonSecurityRole.LiveDataModifyPrivilege
        {
            get
            {
                return LiveDataModifyPrivilege;
            }
            set
            {
                LiveDataModifyPrivilege = value;
            }
        }

        bool ILogonSecurityRole.LiveDataForcePrivilege
        {
            get
            {
                return LiveDataForcePrivilege;
            }
            set
            {
                LiveDataForcePrivilege = value;
            }
        }

        bool ILogonSecurityRole.AlarmAckResetPrivilege
        {
            get
            {
                return AlarmAckResetPrivilege;
            }
            set
            {
                AlarmAckResetPrivilege = value;
            }
        }

        bool ILogonSecurityRole.LaunchToolboxSTPrivilege
        {
            get
            {
                return LaunchToolboxSTPrivilege;
            }
            set
            {
                LaunchToolboxSTPrivilege = value;
            }
        }


        bool ILogonSecurityRole.TagOutPrivilege
        {
            get
            {
                return TagOutPrivilege;
            }
            set
            {
                TagOutPrivilege = value;
            }
        }


        bool ILogonSecurityRole.AlarmServicePrivilege
        {
            get
            {
                return AlarmServicePrivilege;
            }
            set
            {
                AlarmServicePrivilege = value;
            }
        }

        bool ILogonSecurityRole.DownloadPrivilege
        {
            get
            {
                return DownloadPrivilege;
            }
            set
            {
                DownloadPrivilege = value;
            }
        }

        bool ILogonSecurityRole.AlarmShelvingPrivilege
        {
            get
            {
                return AlarmShelvingPrivilege;
            }
            set
            {
                AlarmShelvingPrivilege = value;
            }
        }

       bool ILogonSecurityRole.StartStopFeaturesPrivilege
        {
            get
            {
                return StartStopFeaturesPrivilege;
            }
            set
            {
                StartStopFeaturesPrivilege = value;
            }
        }


        #endregion ILogonSecurityRole Members..

        public override string ToString()
        {
            return string.Format( "Privileges - AlarmAck {0}, AlarmService {1}, DownLoad {2}, Launch {3}, LiveForce {4}, LiveModify {5}, Tagout {6}, Shelve {7}, StartFeatures {8}",
                m_AlarmAckResetPrivilege, m_AlarmServicePrivilege, m_DownloadPrivilege, m_LaunchToolboxSTPrivilege, m_LiveDataForcePrivilege,
                m_LiveDataModifyPrivilege, m_TagOutPrivilege, m_AlarmShelvingPrivilege, m_StartStopFeaturesPrivilege );

        }
        #endregion Interface...
    }

    /// <summary>
    /// This holds the resource names for a given user.
    /// </summary>
    public class LogonSecurityPcodeHmiResourceList : IXmlSerialize, IEnumerable
    {
        #region Public Constants...
        /// <summary>
        /// Resource names are unique ignoring case and surrounding spaces. The key and the value
        /// are the same trimmed string.
        /// </summary>
        public const string XmlElementName = "LogonSecurityPcodeHmiResourceList";
        #endregion Public Constants...


        #region Fields...
        /// <summary>
        /// Key is resource name, value is resource name.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> m_ResourcesNames;
        #endregion Fields...

        #region Interface...
        #region Construction...
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public LogonSecurityPcodeHmiResourceList() : base()
        {
            // The comparer is case-insensitive and uses the invariant culture, so "Pump1" and
            // "PUMP1" count as one resource.
            m_ResourcesNames = new Dictionary<string, string>(StringComparer.Create( System.Globalization.CultureInfo.InvariantCulture, true));
        }
        #endregion Construction...

        /// <summary>
        /// Call to add a name to the list of resources that the user will be able to access.
        /// </summary>
        /// <param name="resourceName">The name of the resource to add.</param>
        public void Add(string resourceName)
        {
            // A null name throws here. A name already present after trimming, in any case, makes
            // Dictionary.Add throw ArgumentException.
            resourceName = resourceName.Trim();
            m_ResourcesNames.Add(resourceName, resourceName);
        }

        /// <summary>
        /// Use to remove a name form the list of resources that the user will be able to access.
        /// </summary>
        /// <param name="resourceName">The name of the resource to remove.</param>
        public void Remove( string resourceName)
        {
            // Removing a name that is not in the list does nothing; a null name throws at Trim.
            resourceName = resourceName.Trim();
            if (m_ResourcesNames.ContainsKey(resourceName))
            {
                m_ResourcesNames.Remove(resourceName);
            }
        }

        /// <summary>
        /// Returns the number of names in the list.
        /// </summary>
        public int Count
        {
            get
            {
                return m_ResourcesNames.Count;
            }
        }

        /// <summary>
        /// Removes all names from the name list.
        /// </summary>
        public void Clear()
        {
            m_ResourcesNames.Clear();
        }

        #region IEnumerable Members
        /// <summary>
        /// Checks to see if a resource is in the list of resources.
        /// </summary>
        /// <param name="hmiResourceName">Name of the resource.</param>
        /// <returns>True if resource name exists in user resource list, false if it does not.</returns>
        public bool Contains(string hmiResourceName)
        {
            // Null or empty names are reported absent rather than throwing, unlike Add and Remove.
            if (string.IsNullOrEmpty(hmiResourceName)) {
                return false;
            }

            var key = hmiResourceName.Trim();
            return (m_ResourcesNames.ContainsKey(key));
        }

        /// <summary>
        /// Returns an IEnumerator that allows for foreach in C#.
        /// </summary>
        /// <returns>Returns an IEnumerator that allows for foreach in C#.</returns>
        public System.Collections.Generic.IEnumerator<string> GetEnumerator()
        {
            return m_ResourcesNames.Values.GetEnumerator();
        }

        #endregion IEnumerable Members
        #region IEnumerable Members
        /// <summary>
        /// Returns an IEnumerator that allows for foreach in C#.
        /// </summary>
        /// <returns>Returns an IEnumerator that allows for foreach in C#.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return m_ResourcesNames.Values.GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IXmlSerialize Members...
        /// <summary>
        /// Import all object' attribute from XML.
        /// </summary>
        /// <param name="reader">Input XML.</param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// Import object from organized XML file.
        /// </summary>
        /// <returns>'true' if successfully.</returns>
        /// <param name="reader">Input XML.</param>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == "HmiResources")
            {
                // Only HmiResource children are taken and other children are passed over. An empty
                // Name is skipped, but a name that repeats another, ignoring case, throws in Add.
                for (string elementName = reader.FirstChild(); elementName != null; elementName = reader.NextChild())
                {
                    if (elementName.Equals("HmiResource"))
                    {
                        string resourceName = reader.AttrToString("Name");
                        if (!string.IsNullOrEmpty(resourceName))
                        {
                            Add(resourceName);
                        }
                    }
                }
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Export all object' attributes into XML.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// Export childs to XML file.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // An empty list still writes an empty HmiResources element, which the import accepts.
            writer.WriteStartElement("HmiResources");

            foreach (string str in m_ResourcesNames.Values)
            {
                string str2 = str.Trim();
                if (!string.IsNullOrEmpty(str2))
                {
                    writer.WriteStartElement("HmiResource");
                    writer.WriteAttributeString("Name", str2);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion IXmlSerialize Members...
        #endregion Interface...
    }



    /// <summary>
    /// This holds the user below.
    /// </summary>
    public class LogonSecurityPcodeUserList : IXmlSerialize, System.Collections.ICollection
    {
        #region Public Constants...
        public const string XmlElementName = "LogonSecurityPcodeUserList";
        #endregion Public Constants...

        
        #region Fields...
        private System.Collections.Generic.Dictionary<string, LogonSecurityPcodeUser> m_Users;
        #endregion Fields...

        #region Interface...
        #region Construction...
        /// <summary>
        /// Constructor for the LogonSecurityPcodeUserList.
        /// </summary>
        public LogonSecurityPcodeUserList()
        {
            // User names are unique regardless of case; unlike resource names they are not
            // trimmed.
            m_Users = new Dictionary<string, LogonSecurityPcodeUser>(StringComparer.Create( System.Globalization.CultureInfo.InvariantCulture, true));
        }
        #endregion Construction...

        public LogonSecurityPcodeUser this[string name]
        {
            get
            {
                // Returns null for a null, empty or unknown name instead of throwing.
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                LogonSecurityPcodeUser user;
                m_Users.TryGetValue(name, out user);
                return user;
            }
        }

        /// <summary>
        /// Used to add a LogonSecurityPcodeUser to the list.
        /// </summary>
        /// <param name="userName">Name of user to add.</param>
        /// <returns>The active user LogonSecurityPcodeUser object to add to and update.</returns>
        public LogonSecurityPcodeUser Add(string userName)
        {
            LogonSecurityPcodeUser user = new LogonSecurityPcodeUser();
            user.Name = userName;
            
            // A duplicate name, ignoring case, throws ArgumentException, and a null name throws
            // ArgumentNullException.
            m_Users.Add(userName, user);
            
            return user;
        }

        /// <summary>
        /// Used to add a LogonSecurityPcodeUser to the list.
        /// </summary>
        /// <param name="user">The user LogonSecurityPcodeUser object to add to user list.</param>
        public void Add(LogonSecurityPcodeUser user)
        {
            // The key is taken from user.Name when the user is added. Renaming the user afterwards
            // leaves the old key in place, so lookups and Remove use the name it had when added.
            m_Users.Add(user.Name, user);
        }

        /// <summary>
        /// Use to remove a user from the list.
        /// </summary>
        /// <param name="user">The user to remove.</param>
        public void Remove( LogonSecurityPcodeUser user )
        {
            if (m_Users.ContainsKey(user.Name))
            {
                m_Users.Remove(user.Name);
            }
        }

        /// <summary>
        /// Use to remove a user from the list.
        /// </summary>
        /// <param name="userName">The name of the user to remove.</param>
        public void Remove(string userName)
        {
            if (m_Users.ContainsKey(userName))
            {
                m_Users.Remove(userName);
            }
        }

        /// <summary>
        /// Use to copy the users of the list into an array.
        /// </summary>
        /// <param name="array">The array this collection will be copied to.</param>
        /// <param name="idx">Index into the passed in array.</param>
        public void CopyTo( LogonSecurityPcodeUser[] array, int idx )
        {
            m_Users.Values.CopyTo( array, idx );
        }

        /// <summary>
        /// Use to get the count of users in the list.
        /// </summary>
        public int Count
        {
            get
            {
                return m_Users.Count;
            }
        }

        /// <summary>
        /// Returns an IEnumerator that allows for foreach in C#.
        /// </summary>
        /// <returns>Returns an IEnumerator that allows for foreach in C#.</returns>
        public System.Collections.Generic.IEnumerator<LogonSecurityPcodeUser> GetEnumerator()
        {
            return m_Users.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return m_Users.Values.GetEnumerator();
        }

        #region IXmlSerialize Members...
        /// <summary>
        /// Import all object' attribute from XML.
        /// </summary>
        /// <param name="reader">Input XML.</param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// Import object from organized XML file.
        /// </summary>
        /// <returns>'true' if successfully.</returns>
        /// <param name="reader">Input XML.</param>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if ( reader.Name == "LogonSecurityPcodeUser" )
            {
                LogonSecurityPcodeUser newUser = new LogonSecurityPcodeUser();

                // The user is added only after its import finishes, because its Name is the
                // dictionary key. A file with two users of the same name throws here.
                reader.Import(newUser);
                Add(newUser);
                return ( true );
            }
            return ( false );
        }

        /// <summary>
        /// Export all object' attributes into XML.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// Export childs to XML file.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            foreach (LogonSecurityPcodeUser user in m_Users.Values )
            {
                writer.Export( user, "LogonSecurityPcodeUser");
            }
        }

        #endregion IXmlSerialize Members...
        #endregion Interface...

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            // Arrays of any other element type are silently left unfilled rather than rejected.
            if ( array is LogonSecurityPcodeUser [] )
                this.CopyTo( (LogonSecurityPcodeUser []) array, index );
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                // Returns null, so callers cannot lock on SyncRoot; access has to be kept to one
                // thread or locked externally.
                return null;
            }
        }
        #endregion

        /// <summary>
        ///  Removes all users from the list.
        /// </summary>
        public void Clear()
        {
            m_Users.Clear();
        }

    }


    /// <summary>
    /// This holds the user below.
    /// </summary>
    [ DebuggerDisplay("LogonSecurityPcodeUser Name={m_Name} RoleName={m_RoleName} NumberOfResources={m_Resources.Count}" ) ]
    public class LogonSecurityPcodeUser : IXmlSerialize
    {
        #region Public Constants...
        public const string XmlElementName = "LogonSecurityPcodeUser";
        #endregion Public Constants...

        #region Fields...
        private string m_Name;
        private string m_RoleName;
        private LogonSecurityPcodeHmiResourceList m_Resources;
        #endregion Fields...

        #region Interface...
        #region Construction...
        /// <summary>
        /// Class constructor.
        /// </summary>
        public LogonSecurityPcodeUser()
        {
            m_Resources = new LogonSecurityPcodeHmiResourceList();
        }
        #endregion Construction...

        #region Interface...
        public string Name
        {
            set
            {
                m_Name = value;        
            }
            get
            {
                return m_Name;
            }
        }

        public string RoleName
        {
            set
            {
                m_RoleName = value;        
            }
            get
            {
                return m_RoleName;
            }

        }

        public LogonSecurityPcodeHmiResourceList HmiResources
        {
            get
            {
                return m_Resources;
            }
        }
        #endregion Interface...

        #region IXmlSerializable Members
        /// <summary>
        /// Import all object' attribute from XML.
        /// </summary>
        /// <param name="reader">Input XML.</param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // RoleName is left unchanged when the attribute is missing, so it stays null on a new
            // user.
            Name = reader.AttrToString("Name");
            if (reader.HasAttribute("RoleName"))
            {
                RoleName = reader.AttrToString();
            }
        }

        /// <summary>
        /// Import object from organized XML file.
        /// </summary>
        /// <returns>'true' if successfully.</returns>
        /// <param name="reader">Input XML.</param>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Only the child element named like XmlElementName is read into the existing list. Any
            // other child returns false so that the reader skips it.
            if ( reader.Name == "LogonSecurityPcodeHmiResourceList" )
            {
                reader.Import( m_Resources );
                return ( true );
            }
            return ( false );
        }

        /// <summary>
        /// Export all object' attributes into XML.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", Name);
            writer.WriteAttr("RoleName", RoleName);
        }

        /// <summary>
        /// Export childs to XML file.
        /// </summary>
        /// <param name="writer">Output XML.</param>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            writer.Export(m_Resources, "LogonSecurityPcodeHmiResourceList");
        }
        #endregion IXmlSerializable Members...
        #endregion Interface...
    }
}
