/*
 * Keeps a case-insensitive map from alias names to full variable names of the form
 * "Device.Variable". A second table records aliases that more than one variable claims, and both
 * tables are serialized to and from an XML document. The map is filled from symbol tables returned
 * by an IEgdRepositoryReader, on a thread the main constructor starts, from incremental per-device
 * XML files merged by AddOther, and from a two-column CSV of additional aliases. When a persist
 * path is set, each device's aliases also go to a sibling file named after the device, which
 * RemoveDeviceAliases later reads or deletes to undo that device's part. The tables are guarded by
 * the AliasSync lock, and while initial filling runs, the public AddAliases overloads and
 * RemoveDeviceAliases(string, bool) return without doing anything.
 */
using System.Collections.Generic;
using System;
using CalleRia.EgdConfig;
using System.IO;
using System.Text;
using QuataTro.Automation;
using System.Threading;


namespace QuataTro.Util
{

    public class VariableAliasDictionary : EgdCoeExtesionableBase, IStandardEgdXmlDocument, IXmlSerialize, IHasXmlHeaderInfoImport
    {

        #region Constants

        public const string XmlNamespace = "http://galdenia.com/EGD";

        /// <summary>
        /// Name of the combined dictionary file. Its name without extension, "VariableAliases", is
        /// also the stem of every per-device file, for example "VariableAliases_PLC1.xml".
        /// </summary>
        public const string VariableAliasesXmlFileName = "VariableAliases.xml";

        /// <summary>
        /// Goes between the stem and the device name in files that hold aliases from a
        /// BrabeLorSymbolTable, giving for example "VariableAliases_GeSyms_PLC1.xml". AddOther uses
        /// this marker to tell the two file kinds apart when it extracts the device name.
        /// </summary>
        public const string BrabeLorSymFileNameAppendString = "_GeSyms_";
        
        #endregion

        #region Static Methods and Properties

        public static string LocalPersistedFilePath
        {
            // Combines the current user's application data folder with the dictionary file name on
            // every read; nothing is cached.
            get { return Path.Combine(FileUtils.ApplicationDataPathForCurrentUser, VariableAliasesXmlFileName); }
            
        }

        /// <summary>
        /// Builds the dictionary for one configuration server host from a per-user cached file and
        /// the copy the server returns. A cached file that names a different server in
        /// LastServerEgdCfgServer is dropped and deleted, so aliases from two servers are never
        /// mixed. The server copy fills a missing cache. When the server copy has incremental
        /// content, those devices' aliases are replaced in the cached copy instead. The result goes
        /// back to the cache stamped with the server's file time. The result is null when no cached
        /// copy is kept and the server returns no VariableAliasDictionary.
        /// </summary>
        public static VariableAliasDictionary GetDictionaryForVariableBrowser
            (string hostAddressOfEgdCfgServer)
        {
            EgdCfgClient cln = null;
            try
            {
                cln = new EgdCfgClient(true);
                
                // Server settings are loaded from the registry first, so only the host address is
                // taken from the argument.
                cln.Server.LoadFromRegistry();
                cln.Server.ServerIpAddress = hostAddressOfEgdCfgServer;
                cln.Active = false;
                cln.MirrorServer = false;
                cln.LocalRootDirectory = FileUtils.GetCurrentUserApplicationDataPath("VariableBrowser");
                
                string fileName = VariableAliasesXmlFileName;
                VariableAliasDictionary vad = null;


                string localFilePath = Path.Combine(cln.RootFilesFolder, fileName);
                if (File.Exists(localFilePath))
                {
                    vad = new VariableAliasDictionary();
                    try
                    {
                        // A read failure is only logged. vad keeps whatever the reader filled
                        // before the exception and still goes through the server check below.
                        XmlDocReader.ReadFile(localFilePath, null, vad);
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error opening local variable alias dictionary.  Exception was: " + ex.Message);
                    }

                    // This is an ordinal, case-sensitive string comparison. A cached file with no
                    // EgdCfgServer attribute has null here and is discarded.
                    if (vad.LastServerEgdCfgServer != hostAddressOfEgdCfgServer)
                    {
                        try
                        {
                            vad = null;
                            File.Delete(localFilePath);
                        }
                        catch(Exception ex)
                        {
                            JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error removing local copy of variable alais file.  The local copy is removed when the configuration server does not match the one where the local file came from.  Exception was:  " + ex.Message);
                        }
                    }
                }

                DateTime remoteLastWriteTimeUtc;

                // remoteLastWriteTimeUtc is used below to stamp the cache file, so its
                // modification time matches the server's copy.
                IStandardEgdXmlDocument doc = cln.GetBinaryFile(fileName, true, out remoteLastWriteTimeUtc, false);

                if (doc != null)
                {
                    cln.UseServer = false;
                    // Any other document type from the server gives null here; vad is then
                    // returned as it is and the cache is not rewritten.
                    VariableAliasDictionary remoteVa = doc as VariableAliasDictionary;
                    if (remoteVa != null)
                    {
                        if (vad == null)
                        {
                            vad = remoteVa;
                        }
                        else
                        {
                            // Example: the cache holds aliases for PLC1 and PLC2, and the server
                            // copy lists PLC2 in IncrementalDevicesIncluded. Every alias whose
                            // variable starts with "PLC2." is dropped from the cache without
                            // persisting, then the server's aliases are merged, so PLC1 stays as
                            // cached.
                            if (remoteVa.HasIncrementalContent)
                            {
                                foreach (string devName in
                                    remoteVa.IncrementalDevicesIncluded)
                                {
                                    vad.RemoveDeviceAliases(devName, false);
                                }
                                // The empty device name keeps vad's incremental list unchanged.
                                // Aliases vad already maps become duplicate records instead of
                                // being overwritten.
                                vad.AddOther(remoteVa, string.Empty);
                            }
                        }

                        try
                        {
                            // The host is recorded before writing so the next call can detect a
                            // change of server.
                            vad.LastServerEgdCfgServer = hostAddressOfEgdCfgServer;
                            XmlDocWriter.WriteToFile(vad, localFilePath);
                            FileInfo fInfo = new FileInfo(localFilePath);
                            // This is set after writing, because writing the file would otherwise
                            // leave the current time as its modification time.
                            fInfo.LastWriteTimeUtc = remoteLastWriteTimeUtc;

                        }
                        catch (Exception ex)
                        {
                            JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error saving cache copy of variable alias dictionary.  " + ex.Message + " " + ex);
                        }

                    }
                }





                return vad;
            }
            finally
            {
                // Runs on every exit path, including exceptions from client setup or the fetch.
                // Exceptions other than the logged ones reach the caller.
                if (cln != null)
                {
                    cln.Dispose();

                    

                }
            }
        }
        #endregion

        
        #region fields

        /// <summary>
        /// Header version read by ImportXmlAttributes. ExportXmlAttributes resets it to this
        /// default before writing, so an imported value is never written back.
        /// </summary>
        protected string m_EgdSpecVersion = "3.04";

        /// <summary>
        /// Public lock object guarding the alias and duplicate tables, so callers can take it to
        /// group several calls. Methods here that take it and then call each other re-enter it on
        /// the same thread, which Monitor allows.
        /// </summary>
        public object AliasSync = new object();

        private IEgdRepositoryReader m_RepositoryReader;
        /// <summary>
        /// When false, BrabeLorSymbolTable input is ignored unless a caller forces it through
        /// AddAliases.
        /// </summary>
        private bool m_IncludeGeSymbols;
        /// <summary>
        /// Devices handled during initial filling. Null or empty means every node in the
        /// configuration summary.
        /// </summary>
        private string[] m_CareAboutDevs;


        
        /// <summary>
        /// Case-insensitive map from alias to full variable name. For symbol tables, CSV rows and
        /// merged files the first mapping for an alias stays; only AddAdditionalAliases(Dictionary)
        /// overrides.
        /// </summary>
        private Dictionary<string, string> m_VariablesByAliasName;

        /// <summary>
        /// Configuration summary, fetched lazily by EgdSummary.
        /// </summary>
        private IEgdConfigurationSummary m_Summary;

        /// <summary>
        /// Records for aliases claimed by more than one variable, keyed case-insensitively by alias
        /// name.
        /// </summary>
        private Dictionary<string, VariableAliasDuplicateAlias> m_DuplicateAliases;

        /// <summary>
        /// Set to the current time whenever aliases are added or removed, and written as
        /// ConfigTimeSecs and ConfigTimeNSecs.
        /// </summary>
        protected IEgdTimeSpec m_ConfigTime;

        /// <summary>
        /// Handshake flag that the filling thread sets once it holds AliasSync; the constructor
        /// spins on it.
        /// </summary>
        protected bool m_HasStarted;

        /// <summary>
        /// True while AsyncAddAliases runs. It turns the public AddAliases overloads and
        /// RemoveDeviceAliases(string, bool) into no-ops so they cannot interleave with filling.
        /// </summary>
        protected bool m_IsPerformingInitialization;

        /// <summary>
        /// Path of the combined dictionary file, or null to persist nothing. Per-device files are
        /// written to the same directory.
        /// </summary>
        protected string m_PathToPersistAfterInit = null;

        /// <summary>
        /// Device names whose aliases came from incremental files. They are serialized as the
        /// comma-separated IncDevNames attribute.
        /// </summary>
        private List<string> m_IncludedIncrementalDeviceNames = null;

        /// <summary>
        /// Upper-cased names of devices whose symbol tables were added. The list is kept only when
        /// the flag below is true, and then RemoveDeviceAliases ignores devices that are not in it.
        /// </summary>
        private List<string> m_DeviceNamesThatHaveBeenAdded;
        private bool m_UseDeviceNamesThatHaveBeenAddedList;

        /// <summary>
        /// Host the dictionary was last obtained from, round-tripped through the EgdCfgServer
        /// attribute.
        /// </summary>
        private string m_LastServerEgdCfgServer;

        #endregion
        #region Additional  Aliases Variables

        /// <summary>
        /// CSV file with the alias in the first column and the variable name in the second.
        /// </summary>
        private string m_PathToAdditionalAliasesCsv;

        /// <summary>
        /// Last table passed to AddAdditionalAliases(Dictionary). Its keys are protected from
        /// RemoveDeviceAliases; aliases read from the CSV are not recorded here.
        /// </summary>
        private Dictionary<string, string> m_AdditionalAliasesAdded;

        public string PathToAdditionalAliasesCsv
        {
            get { return m_PathToAdditionalAliasesCsv; }
            set 
            { 
                // Setting the path loads every row of the CSV straight away, because the null
                // prefix disables filtering. A path to a missing file loads nothing.
                m_PathToAdditionalAliasesCsv = value;
                string str = null;
                AddAdditionalAliases(str);
                
            }
        }


        #endregion

        #region Public Methods and Properties

        public bool IncludeGeSymbols
        {
            get { return m_IncludeGeSymbols; }
        }

        public string LastServerEgdCfgServer
        {
            get { return m_LastServerEgdCfgServer; }
            set { m_LastServerEgdCfgServer = value; }
        }

        public bool HasIncrementalContent
        {
            get
            {
                return m_IncludedIncrementalDeviceNames.Count > 0;
            }
        }

        public string[] IncrementalDevicesIncluded
        {
            get
            {
                // Returns a copy, so callers can enumerate it while AddOther or
                // ImportXmlAttributes change the underlying list.
                return m_IncludedIncrementalDeviceNames.ToArray();
            }
        }
        

        /// <summary>
        /// Same as the next constructor, with initial filling from the repository reader switched
        /// on.
        /// </summary>
        public VariableAliasDictionary(IEgdRepositoryReader repositoryReader,
            string[] careAboutDeviceNames, bool includeGeSymbols,
            string pathToPersistAfterInitializationComplete, bool useDeviceNamesThatHaveBeenAddedList)
            : this(repositoryReader, careAboutDeviceNames, includeGeSymbols, pathToPersistAfterInitializationComplete
            , useDeviceNamesThatHaveBeenAddedList, true)
        {
            
        }

        /// <summary>
        /// Stores the settings and, when performInitialAliasFilling is true, fills the tables from
        /// the repository reader on a separate thread. It returns only after that thread has taken
        /// the lock.
        /// </summary>
        public VariableAliasDictionary(IEgdRepositoryReader repositoryReader,
            string[] careAboutDeviceNames, bool includeGeSymbols,
            string pathToPersistAfterInitializationComplete, bool useDeviceNamesThatHaveBeenAddedList, bool performInitialAliasFilling)
        {
            m_IncludeGeSymbols = includeGeSymbols;
            m_PathToPersistAfterInit = pathToPersistAfterInitializationComplete;
            m_RepositoryReader = repositoryReader;
            m_CareAboutDevs = careAboutDeviceNames;
            m_UseDeviceNamesThatHaveBeenAddedList = useDeviceNamesThatHaveBeenAddedList;
            // Init must run before the thread starts, because the filling thread writes into the
            // tables Init creates.
            Init();

            if (performInitialAliasFilling)
            {
                ThreadStart ts = AsyncAddAliases;
                Thread th = new Thread(ts);
                th.Name = "Initializing aliases from repository reader";
                // A foreground thread keeps the process alive until filling and persisting finish.
                th.IsBackground = false;
                m_HasStarted = false;
                th.Start();
                // Waits until AsyncAddAliases holds AliasSync and has set
                // m_IsPerformingInitialization. After the constructor returns, a caller either
                // blocks on the lock or finds the initialization flag set. Without the wait, a
                // caller could reach the tables before filling began.
                while (!m_HasStarted)
                    System.Threading.Thread.Sleep(10);

            }
        }



        /// <summary>
        /// Empty dictionary with no repository reader and no persist path, as used for reading XML
        /// files. It never runs initial filling.
        /// </summary>
        public VariableAliasDictionary()
        {
            Init();
        }

        /// <summary>
        /// Same as the parameterless constructor, except that BrabeLorSymbolTable input is accepted
        /// by default when includeGeSymbols is true.
        /// </summary>
        public VariableAliasDictionary(bool includeGeSymbols)
        {
            m_IncludeGeSymbols = includeGeSymbols;
            Init();
        }


        private void Init()
        {
            // Config time starts at construction; ImportXmlAttributes overwrites it from the
            // file's attributes when they are present.
            m_ConfigTime = new EgdTimeSpec(DateTime.UtcNow);

            // Both tables compare keys case-insensitively, so "Level" and "LEVEL" are the same
            // alias.
            m_DuplicateAliases = new Dictionary<string, VariableAliasDuplicateAlias>(
                StringComparer.InvariantCultureIgnoreCase
                );

            m_VariablesByAliasName = new Dictionary<string, string>(
                StringComparer.InvariantCultureIgnoreCase);

            m_IncludedIncrementalDeviceNames = new List<string>();

            m_DeviceNamesThatHaveBeenAdded = new List<string>();
        }
        #endregion

        #region XmlSerializable members

        /// <summary>
        /// Registers XmlElementName as the root element name for this type with XmlReflectionUty
        /// before the type is first used.
        /// </summary>
        static VariableAliasDictionary()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(VariableAliasDictionary),
                XmlElementName);
        }

        public const string XmlElementName = "VariableAliasDictionary";




        #endregion

        #region Temporal

        /// <summary>
        /// Body of the filling thread started by the constructor. With care-about devices, each
        /// non-null name is processed. Otherwise each node in the summary is processed, with its
        /// producer id passed along so no second lookup is needed. The combined file is then
        /// written once to the persist path.
        /// </summary>
        private void AsyncAddAliases()
        {
            // The summary is fetched before the lock is taken, so the constructor keeps spinning
            // through this repository call.
            IEgdConfigurationSummary sum = this.EgdSummary;
            string toSave = m_PathToPersistAfterInit;
            
            lock (AliasSync)
            {
                try
                {
                    m_IsPerformingInitialization = true;
                    // Set only after m_IsPerformingInitialization, so the constructor's wait ends
                    // at a point where public adds and removes are already blocked.
                    m_HasStarted = true;

                    if (m_CareAboutDevs != null
                        && m_CareAboutDevs.Length > 0)
                    {
                        foreach (string device in m_CareAboutDevs)
                        {
                            if (device != null)
                            {
                                this.ProcessAliasesForDevice(device, true);
                            }
                        }
                    }
                    else if (sum != null)
                    {
                        // ToArray iterates over a snapshot of the node list.
                        foreach (IEgdNodeSummary node in sum.NodeSummaries.ToArray())
                        {
                            this.ProcessAliasesForDevice(node.Name, true, node.ProducerId);
                        }
                    }

                    // AddAliases has already written each device's file and the combined file;
                    // this writes the combined file once more after all devices.
                    if (toSave != null)
                    {
                        try
                        {
                            XmlDocWriter.WriteToFile(this, toSave);
                        }
                        catch (Exception ex)
                        {
                            JalmeDor.WriteLineIf(JalmeDor.TraceError,
                                "Failed to persist variable alias files " + toSave
                                + " Ex: " + ex);

                        }
                    }
                    

                    
                }
                finally
                {
                    // Cleared in finally so that an exception during filling does not leave the
                    // public add and remove methods disabled. The exception itself still ends the
                    // thread.
                    m_IsPerformingInitialization = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// The copy is taken under the lock and keeps case-insensitive lookup; changes to it do not
        /// reach this dictionary.
        /// </summary>
        public Dictionary<string, string> GetAliases()
        {
            lock (AliasSync)
            {
                Dictionary<string, string> copyOfAliases = new Dictionary<string,string>(m_VariablesByAliasName,
                    StringComparer.InvariantCultureIgnoreCase);
                return copyOfAliases;
            }
        }

        private void ProcessAliasesForDevice(string devName, bool isInitialConfig)
        {
            ProcessAliasesForDevice(devName, isInitialConfig, 0);
        }

        /// <summary>
        /// Adds one device's aliases from the repository. Outside initial filling, the device's
        /// previous aliases are removed first. Producer id 0 means the id is still unknown, so it
        /// is looked up in the summary; if it is still 0, nothing is added. A profile whose
        /// DeviceName matches either of the two ComponentType names gets only its
        /// BrabeLorSymbolTable. Other devices get their EgdSymbolTable, plus the
        /// BrabeLorSymbolTable when m_IncludeGeSymbols is true.
        /// </summary>
        private void ProcessAliasesForDevice(string devName, bool isInitialConfig, uint prodId)
        {
            if (!isInitialConfig)
            {
                this.RemoveDeviceAliases(devName, false);
            }
            bool isSalemDevice = false;

            if (prodId == 0)
            {
                

                // Get the producer id from the repository reader summary
                IEgdConfigurationSummary sum = this.EgdSummary;
                if (sum != null)
                {
                    IEgdNodeSummary nodeSum = sum.NodeSummaries[devName];
                    if (nodeSum != null)
                    {
                        prodId = nodeSum.ProducerId;
                    }
                }
            }
            if (prodId == 0)
            {
                return;
            }

            IEgdProfile prf = (IEgdProfile)m_RepositoryReader.GetObject(
                EgdCfgClientLibrary.EgdConfigDocType.EGDProfile, prodId);

            if (prf != null)
            {
                // Compares the profile's device name case-insensitively with the enum member
                // names.
                if (prf.DeviceName.Equals(ComponentType.GE_VersaMax_IP_Salem.ToString(),
                    StringComparison.InvariantCultureIgnoreCase)
                    ||
                    prf.DeviceName.Equals(ComponentType.GE_VersaMax_IP_NIU.ToString(),
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    isSalemDevice = true;
                }
            }
            if (isSalemDevice)
            {
                BrabeLorSymbolTable geSyms = (BrabeLorSymbolTable)m_RepositoryReader.
                    GetObject(EgdCfgClientLibrary.EgdConfigDocType.GeSymbolTable,
                    prodId);
                if (geSyms != null)
                {
                    // The third argument forces these symbols in even when m_IncludeGeSymbols is
                    // false.
                    this.AddAliases(geSyms, isInitialConfig, true);
                }
            }
            else
            {
                EgdSymbolTable symTab = (EgdSymbolTable)m_RepositoryReader.GetObject(
                    EgdCfgClientLibrary.EgdConfigDocType.SymbolTable, prodId);

                if (symTab != null)
                {
                    this.AddAliases(symTab, isInitialConfig, false);
                }
                    
                    
                if (m_IncludeGeSymbols)
                {
                    // Use a GeSymbols file if there is one
                    BrabeLorSymbolTable geSyms = (BrabeLorSymbolTable)m_RepositoryReader.
                        GetObject(EgdCfgClientLibrary.EgdConfigDocType.GeSymbolTable,
                        prodId);
                    if (geSyms != null)
                    {
                        this.AddAliases(geSyms, isInitialConfig, true);
                    }

                }
                
            }
        }





        public string PathToPersistAfterInit
        {
            get { return m_PathToPersistAfterInit; }
            set { m_PathToPersistAfterInit = value; }
        }

        

        #region Incrementals and Duplicates
        /// <summary>
        /// Merges one incremental per-device file and derives the device name from the file name.
        /// Example: "VariableAliases_GeSyms_PLC1.xml" gives "PLC1" after the marker is stripped.
        /// </summary>
        public void AddOther(string fullFileName)
        {
            string rootName = Path.GetFileNameWithoutExtension(VariableAliasesXmlFileName);
            string devName = "";
            string geSymBaseFileName = rootName + BrabeLorSymFileNameAppendString;
            string fileName = Path.GetFileNameWithoutExtension(fullFileName);
            if (fileName.StartsWith(geSymBaseFileName, StringComparison.InvariantCultureIgnoreCase))
            {
                devName = fileName.Substring(geSymBaseFileName.Length);

            }
            else
            {
                // Otherwise the name must begin with the 15-character stem plus one separator. For
                // example "VariableAliases_PLC2" gives Substring(16), which is "PLC2".
                devName = fileName.Substring(rootName.Length + 1);
            }

            // Reading into a separate instance means a failed read merges nothing and does not
            // record the device.
            VariableAliasDictionary other = new VariableAliasDictionary(m_IncludeGeSymbols);

            try
            {
                XmlDocReader.ReadFile(fullFileName, null, other);
                this.AddOther(other, devName);
                
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError,
                    "Error reading incremental variable Alias file:  "
                    + fullFileName + " Exception: " + ex.Message);

            }
        }
        /// <summary>
        /// Merges another dictionary into this one. A non-empty devName is recorded once as an
        /// incremental device. An alias that is already mapped becomes a duplicate record, and a
        /// new alias is added. Afterwards the other's duplicate records are merged: a record that
        /// exists here gains the other's parents, and otherwise the other's record object is added
        /// itself, so both dictionaries then share it.
        /// </summary>
        private void AddOther(VariableAliasDictionary other, string devName)
        {
            if (!string.IsNullOrEmpty(devName))
            {
                if (!m_IncludedIncrementalDeviceNames.Contains(devName))
                {
                    m_IncludedIncrementalDeviceNames.Add(devName);
                }
            }

            lock (AliasSync)
            {
                foreach (KeyValuePair<string, string> kvp in other.GetAliases())
                {
                    string parentVarName;
                    if (m_VariablesByAliasName.TryGetValue(kvp.Key, out parentVarName))
                    {
                        
                        // Add it as a duplicate
                        VariableAliasDuplicateAlias dupAlias;

                        if (m_DuplicateAliases.TryGetValue(kvp.Key, out dupAlias))
                        {
                            dupAlias.AddParentVariable(parentVarName);
                        }
                        else
                        {
                            // The new record combines the incoming alias, the incoming variable
                            // and the variable already mapped. The map itself keeps its current
                            // value.
                            dupAlias = new VariableAliasDuplicateAlias(
                                kvp.Key, kvp.Value, parentVarName);
                            m_DuplicateAliases.Add(dupAlias.AliasName, dupAlias);
                        }
                    }
                    else
                    {
                        m_VariablesByAliasName.Add(kvp.Key, kvp.Value);
                    }
                }
            // An alias that already has a duplicate entry here gets the other parents added to it.
            foreach (VariableAliasDuplicateAlias other_dupAlias in other.m_DuplicateAliases.Values)
            {
                VariableAliasDuplicateAlias existingDup;
                if (m_DuplicateAliases.TryGetValue(other_dupAlias.AliasName, out existingDup))
                {
                    foreach (string pVar in other_dupAlias.ParentVariables)
                        existingDup.AddParentVariable(pVar);
                }
                else
                    m_DuplicateAliases.Add(other_dupAlias.AliasName, other_dupAlias);
            }


                
            }
        }

        /// <summary>
        /// Records a name reported as belonging to more than one real variable, using aliasName as
        /// the alias, the variable and the parent. An existing record gains aliasName as a parent
        /// only if a case-insensitive check shows it is missing. This method does not take
        /// AliasSync.
        /// </summary>
        public void AddDuplicateRealVariableError(string aliasName)
        {
            VariableAliasDuplicateAlias dupAlias;
            if (m_DuplicateAliases.TryGetValue(aliasName, out dupAlias))
            {
                bool alreadyHasParent = false;
                foreach(string pName in dupAlias.ParentVariables)
                {
                    if (aliasName.Equals(pName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        alreadyHasParent = true;
                        break;
                    }
                }
                if (!alreadyHasParent)
                    dupAlias.AddParentVariable(aliasName);
            }
            else
            {
                dupAlias = new VariableAliasDuplicateAlias(aliasName, aliasName, aliasName);
                m_DuplicateAliases.Add(aliasName, dupAlias);
            }
        }


        #endregion

        #region Additional Aliases Methods

        /// <summary>
        /// Installs a caller-supplied alias table that overrides existing mappings. An alias
        /// already mapped gets a duplicate record and is then remapped. Example: with "Level"
        /// mapped to "PLC1.Tank1", adding "Level" to "PLC2.Tank9" records the duplicate and
        /// GetVarName("Level") then returns "PLC2.Tank9". Only the reference is stored, so later
        /// changes to the caller's table change which aliases RemoveDeviceAliases protects.
        /// </summary>
        public void AddAdditionalAliases(Dictionary<string, string> aliasesToAdd)
        {
            string parentVarName;
            lock (AliasSync)
            {
                m_AdditionalAliasesAdded = aliasesToAdd;// If we don't have the list of aliases added
                  // aleady some aliases can't be overridden with one of
                  // these additional aliases.

                foreach(KeyValuePair<string,string> kvp in aliasesToAdd)
                {
                    string aliasName = kvp.Key;
                    string varName = kvp.Value;

                    if (m_VariablesByAliasName.TryGetValue(aliasName, out parentVarName))
                    {
                        // Add it as a duplicate
                        this.AddDuplicateEntry(aliasName, varName, parentVarName);
                        // Then override the existing alias.
                        m_VariablesByAliasName.Remove(aliasName);
                        m_VariablesByAliasName.Add(aliasName, varName);
                    }
                    else
                    {
                        m_VariablesByAliasName.Add(aliasName, varName);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the CSV at PathToAdditionalAliasesCsv. It adds rows whose second column starts
        /// with prefix, compared case-insensitively, or every row when prefix is null or empty.
        /// Unlike the dictionary overload, an alias that is already mapped is not overridden; it
        /// only gains a duplicate record. Rows with fewer than two columns are skipped. A read
        /// error is logged and stops reading, and rows added before it stay.
        /// </summary>
        private void AddAdditionalAliases(string prefix)
        {
            // File.Exists returns false for a null path, so nothing is read until a CSV path has
            // been set.
            if (System.IO.File.Exists(PathToAdditionalAliasesCsv))
            {
                bool addAll = string.IsNullOrEmpty(prefix);
                lock (AliasSync)
                {
                    
                    try
                    {

                        using (CsvFileReader reader = new CsvFileReader())
                        {

                            reader.Open(PathToAdditionalAliasesCsv);
                            while (reader.ReadNextLine())
                            {
                                if (reader.LineValues.Length >= 2)
                                {
                                    string varName = reader.LineValues[1];
                                    if (addAll || varName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        string aliasName = reader.LineValues[0];
                                        if (JalmeDor.TraceVerbose)
                                        {
                                            JalmeDor.WriteLine(
                                                "Adding additional alias "
                                                + aliasName + " for variable "
                                                + varName
                                                + " from csv file "
                                                + this.PathToAdditionalAliasesCsv
                                                );
                                        }

                                        string parentVariable;
                                        if (m_VariablesByAliasName.TryGetValue(aliasName, out parentVariable))
                                        {
                                            this.AddDuplicateEntry(aliasName, varName, parentVariable);
                                        }
                                        else
                                        {
                                            m_VariablesByAliasName.Add(aliasName, varName);
                                        }
                                    }
                                }

                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Error when reading additional aliases " + ex.Message);
                    }
                }
            }
        }
        #endregion

        #region Add Aliases

        public void AddAliases(EgdSymbolTable geSyms)
        {
            AddAliases(geSyms, false, false);
        }

        // This takes care of a problem that was happening where Addaliases wasn't working for devices like L90-30, which
        // don't have their ge symbols reported in the configuration summaries because the engineering workbench doesn't
        // currently support exporting those ge symbols.
        public void AddAliases(EgdSymbolTable geSyms, bool addGeSymsRegardlessOfIncludeGeSymbolsFlag)
        {
            AddAliases(geSyms, false, addGeSymsRegardlessOfIncludeGeSymbolsFlag);
        }
        /// <summary>
        /// Core adder. It returns early for a public call made during initial filling, and for a
        /// BrabeLorSymbolTable when neither m_IncludeGeSymbols nor the force flag allows it. Each
        /// variable with an alias maps to "Device.Variable". With a persist path set, the device's
        /// own file and the combined file are both rewritten.
        /// </summary>
        private void AddAliases(EgdSymbolTable geSyms, bool fromInitialConfiguration, bool addGeSymsRegardlessOfIncludeGeSymbolsFlag)
        {
            if (!fromInitialConfiguration 
                && m_IsPerformingInitialization)
            {
                return;
            }
            bool isGeSymTab = geSyms is BrabeLorSymbolTable;
            if (isGeSymTab
                && !m_IncludeGeSymbols
                && !addGeSymsRegardlessOfIncludeGeSymbolsFlag)
            {
                return;
            }
            // The name is upper-cased so the device list matches the ToUpper comparisons in
            // RemoveDeviceAliases.
            string symTabName = geSyms.Name.ToUpper();

            if (m_UseDeviceNamesThatHaveBeenAddedList)
            {
                if(!m_DeviceNamesThatHaveBeenAdded.Contains(symTabName))
                    m_DeviceNamesThatHaveBeenAdded.Add(geSyms.Name.ToUpper());
            }

            // ConfigTime is stamped even if the table has no aliases.
            this.ConfigTime.SetToCurrentTime();
            string prefixWithDevName = geSyms.Name + '.';
            // Example: table "PLC1" and variable "Tank1" with alias "Level" gives the alias
            // "Level", or "PLC1.Level" when EnableAliasDevicePrefix is set; the variable is
            // "PLC1.Tank1" either way.
            string alternatePrefixWithDevName = geSyms.EnableAliasDevicePrefix ? prefixWithDevName : "";
            string toSave = m_PathToPersistAfterInit;

            lock (AliasSync)
            {
                foreach (IVariable var in geSyms)
                {
                    string aliasName = var.Alias;
                    // Variables without an alias are skipped.
                    if (!string.IsNullOrEmpty(aliasName))
                    {
                        aliasName = alternatePrefixWithDevName + aliasName;
                        string realVarName = prefixWithDevName + var.Name;
                        string parent;
                        // The first mapping for an alias stays; later claimants only go into the
                        // duplicate table.
                        if (m_VariablesByAliasName.TryGetValue(aliasName, out parent))
                        {
                            AddDuplicateEntry(aliasName, realVarName, parent);
                        }
                        else
                        {
                            m_VariablesByAliasName.Add(aliasName, realVarName);
                        }

                    }
                }

                // Rewrite the alias names to disk if a toSave fileName was provided.
                if (toSave != null)
                {
                    string dir = Path.GetDirectoryName(toSave);
                    // The separator picks the file kind: "_" gives "VariableAliases_PLC1.xml", and
                    // a BrabeLorSymbolTable gives "VariableAliases_GeSyms_PLC1.xml".
                    string sep = (isGeSymTab) ? BrabeLorSymFileNameAppendString : "_";

                    dir = Path.Combine(dir, 
                        Path.GetFileNameWithoutExtension(VariableAliasesXmlFileName)                        
                        + sep + geSyms.Name + ".xml");

                    // The new instance has no persist path, so its AddAliases call writes nothing
                    // and does not recurse. The force flag is passed on so it accepts the same
                    // tables this instance accepted.
                    VariableAliasDictionary singleVa = new VariableAliasDictionary(
                        m_IncludeGeSymbols);
                    singleVa.AddAliases(geSyms, addGeSymsRegardlessOfIncludeGeSymbolsFlag);
                    try
                    {
                        XmlDocWriter.WriteToFile(singleVa, dir);
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Error persisting single device alias file " + dir + ex.Message
                            + " " + ex);
                    }

                    try
                    {
                        // The whole combined file is rewritten after every table while the lock is
                        // held.
                        XmlDocWriter.WriteToFile(this, toSave);
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Error persisting alias file " + toSave + ex.Message
                            + " " + ex);
                    }
                }

            }

        }



        /// <summary>
        /// Adds varName as a parent of the alias's duplicate record, creating the record if it is
        /// absent. When existingVar is null or empty, the alias must already be in the map, because
        /// the indexer below throws for an unknown key.
        /// </summary>
        private void AddDuplicateEntry(string aliasName, string varName, string existingVar)
        {
            VariableAliasDuplicateAlias dupAlias;

            if (m_DuplicateAliases.TryGetValue(aliasName, out dupAlias))
            {
                dupAlias.AddParentVariable(varName);
            }
            else
            {
                if (string.IsNullOrEmpty(existingVar))
                {
                    existingVar = m_VariablesByAliasName[aliasName];
                }
                dupAlias = new VariableAliasDuplicateAlias(aliasName, varName, existingVar);
                m_DuplicateAliases.Add(aliasName, dupAlias);
            }

        }
        #endregion



        #region field Member Functions

        /// <summary>
        /// Fetches the summary with id 0 and caches it. A null result is not cached, so the next
        /// access asks the repository reader again.
        /// </summary>
        private IEgdConfigurationSummary EgdSummary
        {
            get
            {
                if (m_Summary != null)
                {
                    return m_Summary;
                }
                else
                {
                    m_Summary = (IEgdConfigurationSummary) m_RepositoryReader.GetObject(
                        EgdCfgClientLibrary.EgdConfigDocType.ConfigurationSummary, 0);
                }
                return m_Summary;
            }
        }
        /// <summary>
        /// Takes each device name from the text before the first dot of every mapped variable, then
        /// removes each device with persistence. For example, "PLC1.Tank1" gives "PLC1".
        /// </summary>
        internal void RemoveAllDeviceAliases()
        {
            lock (AliasSync)
            {
                List<string> devNames = new List<string>();

                foreach (KeyValuePair<string, string> kvp in m_VariablesByAliasName)
                {
                    int iDot = kvp.Value.IndexOf('.');
                    string devName = kvp.Value.Substring(0, iDot);
                    if (!devNames.Contains(devName))
                        devNames.Add(devName);
                }
                foreach (string devName in devNames)
                {
                    RemoveDeviceAliases(devName, true);
                }
            }
        }

        /// <summary>
        /// Used as part of incremental update
        /// </summary>
        /// <param name="devName"></param>
        /// <param name="docType"></param>
        public void RemoveDeviceAliases(string devName, EgdCfgClientLibrary.EgdConfigDocType docType)
        {
            string dir = Path.GetDirectoryName(m_PathToPersistAfterInit);

            string baseFileName = Path.GetFileNameWithoutExtension(VariableAliasesXmlFileName);
            if (docType == EgdCfgClientLibrary.EgdConfigDocType.GeSymbolTable)
            {
                // Example: GeSymbolTable with "PLC1" gives "VariableAliases_GeSyms_PLC1.xml"; any
                // other doc type gives "VariableAliases_PLC1.xml".
                dir = Path.Combine(dir,
                        baseFileName
                        + BrabeLorSymFileNameAppendString + devName + ".xml");
            }
            else
            {
                dir = Path.Combine(dir,
                        baseFileName
                        + '_' + devName + ".xml");
            }

            if (File.Exists(dir))
            {
                VariableAliasDictionary general_va = new VariableAliasDictionary(m_IncludeGeSymbols);
                try
                {
                    // A failed read is logged, and only the aliases read before the failure are
                    // removed below.
                    XmlDocReader.ReadFile(dir, null, general_va);
                }
                catch (Exception ex)
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceError,
                        "Error reading incremental variable Alias file:  "
                        + dir + " Exception: " + ex.Message);

                }
                lock (AliasSync)
                {
                    foreach (KeyValuePair<string, string> oldAliasKvp in
                        general_va.GetAliases())
                    {
                        // The alias is removed by name alone, whatever variable it currently maps
                        // to.
                        m_VariablesByAliasName.Remove(oldAliasKvp.Key);
                        VariableAliasDuplicateAlias dupAlias;
                        if (m_DuplicateAliases.TryGetValue(oldAliasKvp.Key, out dupAlias))
                        {
                            dupAlias.RemoveParentVariable(oldAliasKvp.Value);
                            if (dupAlias.IsEmpty)
                            {
                                m_DuplicateAliases.Remove(oldAliasKvp.Key);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Check if the alias is an alias
        /// that already has an alias added
        /// </summary>
        /// <param name="alias"></param>
        /// <returns></returns>
        private bool AliasIsFromOtherAliasAdd(string alias)
        {
            // Only keys of the table passed to AddAdditionalAliases(Dictionary) count; aliases
            // loaded from the CSV do not.
            bool rtn = m_AdditionalAliasesAdded != null && m_AdditionalAliasesAdded.ContainsKey(alias);
            
            return rtn;
            
        }

        
        
        /// <summary>
        /// Returns null for an unknown alias. The lookup is case-insensitive and runs under the
        /// lock.
        /// </summary>
        public string GetVarName(string alias)
        {
            string varName;
            lock (AliasSync)
            {
                m_VariablesByAliasName.TryGetValue(alias, out varName);
            }
            return varName;
        }

        /// <summary>
        /// Removes all aliases for a given device name.
        /// This is used on a device name for incremental update.
        /// </summary>
        /// <param name="devName"></param>
        public void RemoveDeviceAliases(string devName, bool persistChanges)
        {
            // Removes every alias whose variable belongs to devName, except aliases protected by
            // AliasIsFromOtherAliasAdd, and strips the device from duplicate records. With
            // persistChanges and a persist path, both per-device files are deleted and the
            // combined file is rewritten. It returns early for a device missing from the
            // added-devices list, when that list is in use, or during initial filling.
            if (m_UseDeviceNamesThatHaveBeenAddedList)
            {
                // Names are stored upper-cased, so the incoming name is upper-cased before the
                // check.
                if (!m_DeviceNamesThatHaveBeenAdded.Contains(devName.ToUpper()))
                    return;
            }
            if (m_IsPerformingInitialization)
            {
                return;
            }
            this.ConfigTime.SetToCurrentTime();
            // EnableAliasDevicePrefix changes only alias keys; values always start with the device
            // name. The trailing dot means "PLC1." matches "PLC1.Tank1" but not "PLC10.Tank1".
            string devPrefix = devName + '.'; // Always use non-expanded prefix

            // We can't enumerate through the dictionary while removing elements
            // so we need create a list of elements to remove after we are done enumerating.
            // Since the lists don't enforce unique items, we will keep track of our own
            // unique keys.

            List<KeyValuePair<string, string>> aliasesToRemove = 
                new List<KeyValuePair<string, string>>();

            string toSave = null ;
            toSave = m_PathToPersistAfterInit;
            lock (AliasSync)
            {
                foreach (KeyValuePair<string, string> kvp in m_VariablesByAliasName)
                {
                    if (kvp.Value.StartsWith(devPrefix, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Aliases from the table passed to AddAdditionalAliases(Dictionary) stay
                        // mapped even though they point at this device.
                        if(!AliasIsFromOtherAliasAdd(kvp.Key))
                            aliasesToRemove.Add(kvp);

                    }

                }

                foreach (KeyValuePair<string, string> kvp in
                    aliasesToRemove)
                {
                    m_VariablesByAliasName.Remove(kvp.Key);
                }

                // Now find any  aliases where we removed one parent variable
                // and just need to adjust the parent variable list

                List<VariableAliasDuplicateAlias> aliasesCompletelyRemoved =
                    new List<VariableAliasDuplicateAlias>();


                foreach (VariableAliasDuplicateAlias dup in m_DuplicateAliases.Values)
                {
                    foreach (string varName in dup.ParentVariables)
                    {
                        if (varName.StartsWith(devPrefix, StringComparison.InvariantCultureIgnoreCase))
                        {
                            
                            dup.RemoveParentVariable(varName);
                            
                        }
                        
                    }
                    if (dup.IsEmpty)
                    {
                        aliasesCompletelyRemoved.Add(dup);
                    }
                }
                foreach (VariableAliasDuplicateAlias dup in aliasesCompletelyRemoved)
                {
                    m_DuplicateAliases.Remove(dup.AliasName);

                    // Now see if there is another variable by this alias name that can take
                    // it's place
                    if (!m_VariablesByAliasName.ContainsKey(dup.AliasName))
                    {
                        if (dup.ParentVariables.Length > 0)
                        {
                            string remainingParent = dup.ParentVariables[0];
                            m_VariablesByAliasName.Add(dup.AliasName, remainingParent);
                        }
                    }
                }
                // Forgetting the device makes later removals for it return early until its table
                // is added again.
                if (m_UseDeviceNamesThatHaveBeenAddedList)
                {
                    m_DeviceNamesThatHaveBeenAdded.Remove(devName.ToUpper());
                }
                // Callers that merge new content straight away, such as
                // GetDictionaryForVariableBrowser, pass false and so write nothing here.
                if (persistChanges
                    && toSave != null)
                {

                    string dir = Path.GetDirectoryName(toSave);
                    string baseFileName = Path.GetFileNameWithoutExtension(VariableAliasesXmlFileName);

                    // Both file kinds are deleted, the plain one here and the GeSyms one below, so
                    // neither RemoveDeviceAliases(string, EgdConfigDocType) nor AddOther can bring
                    // back this device's old aliases.
                    dir = Path.Combine(dir,
                        baseFileName
                        + '_' + devName + ".xml");
                    try
                    {
                        if (File.Exists(dir))
                        {
                            File.Delete(dir);
                        }
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Error deleting single device alias file " + dir + ex.Message
                            + " " + ex);

                    }
                    dir = Path.Combine(Path.GetDirectoryName(toSave),
                        baseFileName + BrabeLorSymFileNameAppendString + devName + ".xml");
                    try
                    {
                        if (File.Exists(dir))
                        {
                            File.Delete(dir);
                        }
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Error deleting single device alias file " + dir + ex.Message
                            + " " + ex);

                    }
                    




                    try
                    {
                        // The combined file is rewritten only after both deletions, so it matches
                        // the state in memory.
                        XmlDocWriter.WriteToFile(this, toSave);
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Error persisting alias file " + toSave + ex.Message
                            + " " + ex);
                    }
                }


                // This gets done regardless so that the original "Additional Aliases"
                // goes back if a device is removed and added back.
                AddAdditionalAliases(devPrefix);
            }
        }




        
        /// <summary>
        /// The array is copied under the lock; it holds references to the same records, not copies.
        /// </summary>
        public IVariableAliasDuplicateAlias[] Duplicates
        {
            get 
            {
                lock (AliasSync)
                {
                    VariableAliasDuplicateAlias[] temp = new VariableAliasDuplicateAlias[m_DuplicateAliases.Count];
                    m_DuplicateAliases.Values.CopyTo(temp, 0);
                    return temp;
                }
            }
        }

        public bool HasDuplicates
        {
            get 
            {
                // Read without taking AliasSync.
                return m_DuplicateAliases.Count > 0;
            }
            
        }

        public EgdCfgClientLibrary.EgdConfigDocType DocType
        {
            // Fixed document type, used when this dictionary is handled as a standard EGD
            // document.
            get { return EgdCfgClientLibrary.EgdConfigDocType.VariableAliasDictionary; }
        }

        public string EgdSpecVersion
        {
            get { return m_EgdSpecVersion; }
        }

        public IEgdTimeSpec ConfigTime
        {
            get { return m_ConfigTime; }
        }

        public uint ProducerId
        {
            // The dictionary is not tied to a producer, which matches MustHaveProducerId returning
            // false.
            get { return 0; }
        }

        public bool MustHaveProducerId
        {
            get { return false; }
        }

        public EgdCfgClientLibrary.IEgdValidationResult[] Validate()
        {
            return null;
        }



         /// <summary>
         /// Reads the header attributes. Each parameterless AttrTo call follows a HasAttribute
         /// check for the same attribute.
         /// </summary>
         public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
            if (reader.HasAttribute("ConfigTimeSecs"))
            {
                m_ConfigTime.Seconds = reader.AttrToUInt32();
            }
            if (reader.HasAttribute("ConfigTimeNSecs"))
            {
                m_ConfigTime.Nanoseconds = reader.AttrToInt32();
            }

            if (reader.HasAttribute("IncDevNames"))
            {
                // Example: "PLC1,PLC2" appends two names. Names already in the list are not
                // de-duplicated.
                string incDevNames = reader.AttrToString();

                foreach(string name in
                    incDevNames.Split(new char[]{','}))
                {
                    m_IncludedIncrementalDeviceNames.Add(name);
                }
            }

            if (reader.HasAttribute("EgdCfgServer"))
                m_LastServerEgdCfgServer = reader.AttrToString();
        }

         /// <summary>
         /// Alias elements go straight into the map. A Duplicate element is rebuilt through
         /// AddDuplicateEntry with the alias's current mapping as the existing variable, so its
         /// Alias element must come first; ExportXmlElements writes all Alias elements before any
         /// Duplicate element.
         /// </summary>
         public override bool ImportXmlElement(IXmlTextReaderEx reader)
         {
             if (reader.Name == "Alias")
             {
                 string name = reader.AttrToString("Name");
                 string var = reader.AttrToString("Var");
                 lock (AliasSync)
                 {
                     m_VariablesByAliasName.Add(name, var);
                 }
                 return true;
             }
             else if (reader.Name == "Duplicate")
             {
                 string aliasName = reader.AttrToString("Name");
                 string newVarName = reader.AttrToString("Var");
                 lock (AliasSync)
                 {
                     string existingVarName;
                     m_VariablesByAliasName.TryGetValue(aliasName, out existingVarName);
                     this.AddDuplicateEntry(aliasName, newVarName, existingVarName);
                 }
                 return true;
             }
             return base.ImportXmlElement(reader);
         }

         /// <summary>
         /// Base attributes are written first. ConfigTimeNSecs is written only when non-zero, and
         /// ImportXmlAttributes reads it only when present.
         /// </summary>
         public override void ExportXmlAttributes(IXmlTextWriterEx writer)
         {
             base.ExportXmlAttributes(writer);
             m_EgdSpecVersion = "3.04";
             writer.WriteAttr("EGDSpecVersion", this.EgdSpecVersion);
             writer.WriteAttr("ConfigTimeSecs", this.ConfigTime.Seconds);
             if (this.ConfigTime.Nanoseconds != 0)
             {
                 writer.WriteAttr("ConfigTimeNSecs", this.ConfigTime.Nanoseconds);
             }
             writer.WriteAttr("xmlns", XmlNamespace);

             // The names are joined with commas, mirroring the comma Split in ImportXmlAttributes.
             if (m_IncludedIncrementalDeviceNames.Count > 0)
             {
                 StringBuilder sb = new StringBuilder();

                 foreach (string name in
                     m_IncludedIncrementalDeviceNames)
                 {
                     if (sb.Length > 0)
                     {
                         sb.Append(',');
                     }
                     sb.Append(name);
                 }
                 writer.WriteAttr("IncDevNames", sb.ToString());
             }

             writer.WriteAttr("EgdCfgServer", this.m_LastServerEgdCfgServer);
             
         }

         /// <summary>
         /// Writes one Alias element per map entry, then one Duplicate element per parent variable
         /// of each record, all under the lock so the two tables are written in a consistent state.
         /// </summary>
         public override void ExportXmlElements(IXmlTextWriterEx writer)
         {
             base.ExportXmlElements(writer);

             lock (AliasSync)
             {
                 foreach (KeyValuePair<string, string> kvp in
                     m_VariablesByAliasName)
                 {
                     writer.WriteStartElement("Alias");
                     writer.WriteAttr("Name", kvp.Key);
                     writer.WriteAttr("Var", kvp.Value);
                     writer.WriteEndElement();
                 }
                 foreach (VariableAliasDuplicateAlias dup in
                     m_DuplicateAliases.Values)
                 {
                     foreach (string parentVar in
                         dup.ParentVariables)
                     {
                         writer.WriteStartElement("Duplicate");
                         writer.WriteAttr("Name", dup.AliasName);
                         writer.WriteAttr("Var", parentVar);
                         writer.WriteEndElement();

                     }
                 }
             }

             

         }

         #region IHasXmlHeaderInfoImport Members

         /// <summary>
         /// Reads only the header. The first child must be XmlElementName; then its attributes are
         /// imported and this instance is returned, without alias elements. A different root name
         /// is reported and gives null, and a missing child also gives null.
         /// </summary>
         public CalleRia.EgdConfig.IStandardEgdXmlDocument ImportHeaderFromXml(QuataTro.Automation.IXmlTextReaderEx reader)
         {
             string nextNode;
             
             nextNode = reader.FirstChild();
             if (nextNode != null)
             {
                 if (nextNode != XmlElementName)
                 {
                     reader.ReportIncorrectClassType(nextNode, XmlElementName,
                         this.GetType());
                     return null;
                 }
                 else
                 {
                     this.ImportXmlAttributes(reader);
                     return this;
                     

                 }
             }
             return null;
         }
         #endregion
    }

        #endregion







}
