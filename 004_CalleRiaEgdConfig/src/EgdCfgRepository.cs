using System;
using System.IO;
using EgdCfgClientLibrary;
using Microsoft.Win32;
using System.Text;

namespace CalleRia.EgdConfig
{

    /// <summary>
    /// EgdCfgRepository stores an EGD configurations in
    /// a file system repository.
    /// </summary>
    public class EgdCfgRepository : HasLastConfigErrorBase, IEgdRepository, IEgdRepositoryReader
    {
        #region Private Member Variables

        private string m_RepositoryRootDirectory;
        private string m_PendingDir;
        private string m_ActiveDir;
        private bool m_Active;
        private bool m_RootDirCreated;
        protected EgdDocumentAccessor m_DocAcc;
        private event RepositoryAccessedHandler m_AccessedEventHandler;
        protected RepositoryProperties m_RepositoryVersion;
        protected bool m_WorkstationIsInstalled;
        protected QuataTro.Util.VariableAliasDictionary m_VariableAliasDictionary;

        #endregion //Private Member Variables

        /// <summary>
        /// Constructor
        /// </summary>
        public EgdCfgRepository()
            : this((string)null)
        {
        }

        #region Public Properties

        private bool m_ValidateDocumentHeadersBeforePut = true;
        public bool ValidateDocumentHeadersBeforePut
        {
            get
            {
                return this.m_ValidateDocumentHeadersBeforePut;
            }
            set
            {
                this.m_ValidateDocumentHeadersBeforePut = value;
            }
        }

        /// <summary>
        /// Configuration files to be stored in this directory 
        /// must use the same schema as EgdCfgServer 
        /// </summary>
        /// <value>File system directory</value> 
        public string RepositoryDirRoot
        {
            get
            {
                return m_RepositoryRootDirectory;
            }
            set
            {
                m_RepositoryRootDirectory = value;
                m_PendingDir = Path.Combine(m_RepositoryRootDirectory, "Pending");
                m_ActiveDir = Path.Combine(m_RepositoryRootDirectory, "Active");
                m_RootDirCreated = false;

                // just in case, create the directories
                // so you don't have to do a put to create them                
                CreateRepositoryDirectories();
            }
        }

        protected string ActiveDir { get { return m_ActiveDir; } }
        protected string PendingDir { get { return m_PendingDir; } }

        public bool Active
        {
            get
            {
                return m_Active;
            }
            set
            {
                m_Active = value;
            }
        }

        public EgdDocumentAccessor DocAccessor
        {
            get
            {
                return m_DocAcc;
            }
        }
        public RepositoryProperties RepositoryProperties { get { return m_RepositoryVersion; } }

        // Bubble Up event handler
        public event RepositoryAccessedHandler RepositoryAccessed
        {
            add { m_AccessedEventHandler += value; }
            remove { m_AccessedEventHandler -= value; }
        }

        #endregion //Public Properties

        /// <summary>
        /// If this object is being used the local repository,
        /// this method handles incoming requrests for files that may not be under the control of this object,
        /// but which were requested under the same protocol or convention.
        /// This function should only be used by internal applications and will fail if this object is not operating as the local repository.
        /// </summary>
        /// <param name="path">Local path to file</param>
        /// <param name="requestedModTime">The modifitction time of the file the requester already has.</param>
        /// <param name="bytes">The bytes of the requested file, if available</param>
        /// <param name="lastModifiedTime">The modification time of the returned file</param>
        /// <returns>true if the file was located and bytes found, otherwise false.</returns>
        public bool GetArbritraryFileBytes(string path, string requestedModTime, out byte[] bytes, out DateTime lastModifiedTime)
        {
            bytes = null;
            lastModifiedTime = DateTime.MinValue;

            // Currently only equipment display is known to look for arbitrary files,  
            // And then, it is soley to look for VariableAliases.xml.

            if (!string.IsNullOrEmpty(path) && m_WorkstationIsInstalled && path.EndsWith("VariableAliases.xml")
                && !string.IsNullOrEmpty(requestedModTime))
            {
                FileInfo alFile = new FileInfo(path);
                if (alFile.Exists)
                {
                    // first check the modification time.
                    lastModifiedTime = alFile.LastWriteTimeUtc;
                    string lmt = lastModifiedTime.ToString("R");

                    if (requestedModTime.Equals(lmt))
                    {
                        return true;
                    }

                    QuataTro.Util.VariableAliasDictionary alDict = null;

                    // VariableAliases.xml base name.

                    DateTime requestedTime = DateTime.Parse(requestedModTime).ToUniversalTime();

                    string alBase = Path.GetFileNameWithoutExtension("VariableAliases.xml");
                    foreach (string name in Directory.GetFiles(Path.GetDirectoryName(path), alBase + "*"))
                    {
                        string leafName = Path.GetFileName(name);

                        // The base VariableAliases.xml only updates the modification time.

                        if (leafName.Equals("VariableAliases.xml", StringComparison.InvariantCultureIgnoreCase))
                        {
                            FileInfo faFile = new FileInfo(name);
                            lastModifiedTime = faFile.LastWriteTimeUtc;
                        }
                        else if (leafName.StartsWith(alBase, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // does this allis file match a new device

                            if (leafName.StartsWith(alBase + "_GeSyms_", StringComparison.InvariantCultureIgnoreCase)
                                    && ! m_VariableAliasDictionary.IncludeGeSymbols)
                            {
                                // skip this, it is not expected at the client.
                                continue; 
                            }
                            FileInfo faFile = new FileInfo(name);
                            if (faFile.LastWriteTimeUtc > requestedTime)
                            {
                                // add this to the new dictionary
                                if ( alDict == null)
                                {
                                    alDict = new QuataTro.Util.VariableAliasDictionary(m_VariableAliasDictionary.IncludeGeSymbols);
                                }
                                alDict.AddOther(faFile.FullName);
                            }

                            
                        }
                    }
                    if (alDict != null)
                    {
                        bytes = QuataTro.Util.XmlDocWriter.WriteToByteArray(alDict, Encoding.UTF8);
                        
                        // lastModifiedTime assigned at top and added to above loop
                        return true;
                    }
                }
            }
            return false;
        }

        #region Public Static Methods

        /// <summary>
        /// This is used on systems that belong to domains where all users do not have read access to the 
        /// documents in the collection directory.  Some systems put it in the collection directory just so
        /// everyone can get to it.  If an application is launched from a system account, it cannot access it
        /// unless it's in the repository.  In this case, the egdcfgserver must be the documents, the repositories
        /// must be used as patches for dynamic collections. This is hard to set up but should only be needed
        /// on older systems.
        /// </summary>
        /// <returns></returns>
        public static string GetDocRootFromRegistryEntry()
        {
            RegistryKey baseKey = null;
            RegistryKey subKey = null;
            try
            {
                baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                subKey = baseKey.OpenSubKey(EgdCfgServerAltRepositoryLocalMachineRegistryKeyLocation);
                if (subKey != null)
                {
                    object regVal = subKey.GetValue(null);
                    if (regVal != null)
                    {
                        return regVal.ToString();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (subKey != null)
                {
                    subKey.Close();
                }
            }
            return null;
        }

         /// <summary>
        /// *** Generally this should NOT be used unless you know what you are doing. Set this from an
        ///     application running under the account of all instances of this configuration
        /// 
        /// This is used on systems that belong to domains where all users do not have read access
        /// to the repositories or where the setting is intended to be hidden from normal users.
        /// </summary>
        /// <param name="regKey"></param>
        public static void SetDocRootToRegistry(string regKey)
        {
            RegistryKey baseKey = null;
            RegistryKey subKey = null;
            try
            {
                baseKey = Registry.LocalMachine;
                subKey = baseKey.CreateSubKey(EgdCfgServerAltRepositoryLocalMachineRegistryKeyLocation);
                if (subKey != null)
                {
                    subKey.SetValue(null, regKey);
                }
            }
            finally
            {
                if (subKey != null)
                {
                    subKey.Close();
                }
            }
        }




        #endregion //Public Static Methods

        #region Protected methods

        /// <summary>
        /// Constructor used to create a temporary "Other" repository.
        /// It is also used to use an existing repository.
        /// </summary>
        /// <param name="localRootDir">Alternate root repository directory.</param> 
        public EgdCfgRepository(string localRootDir)
        {
            // QuataTro Version need to be changed when associated with
            // new and significant release

            m_RepositoryVersion = new RepositoryProperties(System.Reflection.Assembly.GetExecutingAssembly().FullName, m_EgdSpecVersion, null);

            m_DocAcc = new EgdDocumentAccessor(true);
            this.ClearLastError();
            if (localRootDir != null)
            {
                RepositoryDirRoot = localRootDir;
            }
        }

        /// <summary>
		/// Clone constructor used to create a temporary writable
		/// repository to back up the current repository.
		/// </summary>
		/// <param name="other">Repository being cloned.</param> 
		protected EgdCfgRepository(EgdCfgRepository other)
        {
            m_RepositoryRootDirectory = other.m_RepositoryRootDirectory;
            m_PendingDir = other.m_PendingDir;
            m_ActiveDir = other.m_ActiveDir;
            m_Active = other.m_Active;
            m_RootDirCreated = other.m_RootDirCreated;
            m_DocAcc = new EgdDocumentAccessor();
            m_DocAcc.CatchErrors = other.m_DocAcc.CatchErrors;
            m_ValidateDocumentHeadersBeforePut = other.m_ValidateDocumentHeadersBeforePut;

            m_AccessedEventHandler = null;

            this.m_VariableAliasDictionary = other.m_VariableAliasDictionary;
            this.ClearLastError();
        }

        protected virtual void OnRepositoryAccess(RepositoryAccessEventArgs accessInfo)
        {
            // Call the event handler
            FireRepositoryAccessHandler(accessInfo);
        }

        protected void FireRepositoryAccessHandler(RepositoryAccessEventArgs accessInfo)
        {
            if (m_AccessedEventHandler != null)
            {
                try
                {
                    m_AccessedEventHandler(this, accessInfo);
                }
                catch (Exception ex)
                {
                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception in access event handler: " + ex);

                }
            }
        }

        private bool CreateRepositoryDirectories()
        {
            if (m_RootDirCreated)
            {
                return true;
            }

            try
            {
                if (m_RepositoryRootDirectory == null)
                {
                    SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR,
                                "Local Directory not defined.");
                    m_RootDirCreated = false;
                    return false;
                }

                if (!System.IO.Directory.Exists(m_PendingDir))
                {
                    System.IO.Directory.CreateDirectory(m_PendingDir);
                }
                if (!Directory.Exists(m_ActiveDir))
                {
                    Directory.CreateDirectory(m_ActiveDir);
                }

                m_RootDirCreated = true;
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                m_RootDirCreated = false;
            }
            return m_RootDirCreated;
        }




        /// <summary>
        /// 
        /// This is much more efficient than getting a summary
        /// basically because it doesn't involve file I/O
        /// and XML parsing.
        /// Returns
        ///   True If client's config time is greater than zero and timestamps are equal.
        ///   False If server has no configuration or producer ID specified. 
        ///   False if there is a condition that makes it impossible to tell.
        /// </summary>

        public virtual bool DoesConfigTimeMatch(EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime)
        {
            if (clientsConfigTime == null)
            {
                // Client doesn't have a configTime yet.
                return false;
            }

            if (clientsConfigTime.Seconds == 0 && clientsConfigTime.Nanoseconds == 0)
            {
                return false;
            }

            // Get the header without the full xml file.

            IStandardEgdXmlDocument obj = GetObjectHeaders(docType, producerId);

            // check compare times
            bool timesMatch = EgdDocumentAccessor.DoesConfigTimeMatch(obj, clientsConfigTime);

            return timesMatch;
        }


        /// <summary>
        /// Returns the name of the selected repository directory.
        /// </summary>
        /// <param name="producerId">Used to get a subdirectory</param>
        /// <param name="active">True for active directory.  False for pending.</param>
        /// <returns>Directory name</returns>
        public string GetDirName(uint producerId, bool active)
        {
            string rootDir = active ? m_ActiveDir : m_PendingDir;
            if (producerId == 0)
            {
                return rootDir;
            }
            string deviceDir = Path.Combine(rootDir, producerId.ToString());
            return deviceDir;
        }

        protected bool CreateDirectory(uint producerId)
        {
            string dir = GetDirName(producerId, m_Active);

            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                SetLastError(ex, EgdCoeConfigResources.ErrorMsgCouldNotCreateDirectory, dir);
                return false;
            }

            return true;

        }

        /// <summary>
        /// For the item requested, get the name of the file where it may, or must be stored.
        /// </summary>
        /// <param name="docType">The EGD operation data document type.</param>
        /// <param name="producerId">The EGD operation data document type's Producer Id.</param>
        /// <param name="active">If the document exists in the 'Active' and not in the 'Pending'</param>
        /// <returns>Path to file (which doesn't necessarily exist yet).</returns>
        protected string GetFileName(EgdConfigDocType docType, uint producerId, bool active)
        {
            string deviceDir = GetDirName(producerId, active);
            string fileName = docType.ToString() + ".xml";
            string retName = Path.Combine(deviceDir, fileName);
            return retName;
        }
        // use method instead of property in case 
        // there's more than one active repository
        protected string GetFileName(EgdConfigDocType docType, uint producerId)
        {
            return GetFileName(docType, producerId, m_Active);
        }


        /// <summary>
        /// Updates the configuration summary using info from the specified
        /// repository access event.
        /// 
        /// Assigns the last write time of the file to the ConfigurationSummaryDoc.ConfigTime field.  
        /// This leaves the code vunerable if the clock on any of the contributing nodes, or 
        /// the network repository is set to an incorrect time because the new value is added to the configuration summary
        /// and then the summary sorts ConfigTime in descending order.
        /// 
        /// </summary>
        /// <param name="accessInfo">Information about what is happening.</param>
        /// <param name="summary">The configuration summary object being built.</param>
        protected void UpdateConfigSummary(RepositoryAccessEventArgs accessInfo,
                                           EgdCoeConfigurationSummary summary)
        {
            FileInfo confInfo = null;

            if (accessInfo.AccessStatus != AccessStatus.SummaryScan)
            {
                // OnRepositoryAccess is sent once when beginning summary scan.
                // otherwise, only summary scan status passes through here.
                if ( accessInfo.AccessType == AccessType.Read)
                {
                    // The operator made an active pend request or active
                    // request for (from pending) and a read accessed on the pending doc triggered a
                    // summary change event ( aka ReadDeviceConfigFromCfgServer()).

                    // The other way we get here is when we are using getbytes so we
                    // don't end up in ReadDeviceConfigFromCfgServer().  This operation
                    // is done once to see if a new information needs to be loaded.

                    return;
                }

                if(accessInfo.AccessType == AccessType.RestoreBackup)
                {
                    // This this event occurs at the end of the restore back, and the RestoreOfAllOperationDataDocuments
                    // fires the update on all displays.  EgdClientDevice will attempt to use the same method
                    // we are creating here to update the config summary.
                    return;
                }
                
                if ( accessInfo.AccessStatus != AccessStatus.CompletedSuccess)
                {
                    // we're going to ignore attempts, successful or not, or add, or delete, or delete all
                    // and get file contents until it is complete.  We don't want to load documents
                    // and clutter up the memory while we are waiting to do lengthly operations.

                    return;
                }
            }


            try
            {
                // Get summary node
                IEgdNodeSummary nodeSummary = summary.NodeSummaries[accessInfo.ProducerId];
                if (accessInfo.AccessType == AccessType.Delete)
                {
                    if (nodeSummary != null)
                    {
                        if (accessInfo.EntireDevice)
                        {
                            summary.NodeSummaries.Remove(nodeSummary);
                        }
                        else if (nodeSummary.HasDocuments)
                        {
                            nodeSummary.Documents.Remove(accessInfo.DocType);
                        }
                        summary.ConfigTime.SetToCurrentTime();
                    }
                    // We deleted the file, there is no file time to update, its configTime, nor
                    // to review the documents inside to update other fields.

                    return;
                }

                string filePath = GetFileName(accessInfo.DocType, accessInfo.ProducerId, accessInfo.Active);
                try
                {
                    // Later File might exist. but FileInfo gets a cached value from the file system.

                    confInfo = new FileInfo(filePath);
                }
                catch (Exception ex)
                {
                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception getting file time for " + filePath + " : " + ex);
                    confInfo = null;
                }

                if (confInfo == null || !confInfo.Exists)
                {
                    // Remove document from summary
                    if (nodeSummary != null && nodeSummary.HasDocuments)
                    {
                        nodeSummary.Documents.Remove(accessInfo.DocType);
                        summary.ConfigTime.SetToCurrentTime();
                    }
                    return;
                }

                nodeSummary = summary.EnsureExists(accessInfo.ProducerId);

                // Get the most recent file modification time
                nodeSummary.Documents.UpdateModifiedTime(accessInfo.DocType,
                    new EgdTimeSpec(confInfo.LastWriteTime));
                summary.ConfigTime.SetToCurrentTime();

                // part of loading the document will detect changes
                // and add the change info to repsoitory properties,
                // unless somewhere this isn't getting set before the file is loaded.

                if (accessInfo.Document == null)
                {
                    accessInfo.Document = m_DocAcc.LoadHeader(accessInfo.DocType, filePath, true);

                    if (m_DocAcc.IsError())
                    {
                        accessInfo.Document = null;
                    }

                    if (accessInfo.Document == null)
                    {
                        // We get upset here,because we should never get here

                        if (accessInfo.AccessStatus != AccessStatus.SummaryScan && CoeTrace.TraceWarning)
                        {
                            string msg = string.Format("Could not update summary because {0} could not be loaded.", filePath);
                            CoeTrace.WriteLine(msg);
                        }
                        return;
                    }

                }

                if (accessInfo.ProducerId != 0)
                {
                    // The name and collection should already be set from the GuiDevice doc,
                    // but see if there's a better name from another doc type.
                    IEgdGuiDevice guiDevice = accessInfo.Document as IEgdGuiDevice;
                    if (guiDevice != null)
                    {
                        nodeSummary.Name = guiDevice.Name;
                        if (guiDevice.HasCollection)
                        {
                            nodeSummary.Collection = guiDevice.Collection;
                        }
                        else
                        {
                            nodeSummary.Collection = null;
                        }
                    }
                    else if (!nodeSummary.HasName)
                    {
                        // If this device has no name,
                        // then assign it the name of the producer or consumer.
                        string possibleName = null;
                        IEgdProducedData producedData = accessInfo.Document as IEgdProducedData;
                        if (producedData != null && producedData.Producer != null)
                        {
                            possibleName = producedData.Producer.Name;
                        }
                        else
                        {
                            IEgdConsumedData consumedData = accessInfo.Document as IEgdConsumedData;
                            if (consumedData != null && consumedData.Consumer != null)
                            {
                                possibleName = consumedData.Consumer.Name;
                            }
                        }
                        if (possibleName != null)
                        {
                            nodeSummary.Name = possibleName;
                        }
                    }
                    // Assert that if there is no gui display document to give us the name
                    // that a software error exists and the user needs appreciate this.
                    if (!nodeSummary.HasName && CoeTrace.TraceWarning)
                    {
                        CoeTrace.WriteLine("No device name for ProducerID " + accessInfo.ProducerId + ".");
                    }
                }

                if (accessInfo.Document.MustHaveProducerId)
                {
                    // sanity check
                    if (accessInfo.Document.ProducerId != accessInfo.ProducerId ||
                        accessInfo.ProducerId == 0)
                    {
                        string msg = string.Format("ProducerID of {0} is {1} but {2} was expected.",
                            accessInfo.DocType, accessInfo.Document.ProducerId, accessInfo.ProducerId);
                        CoeTrace.WriteLineIf(CoeTrace.TraceWarning, msg);
                    }
                }


                nodeSummary.Documents.UpdateCfgTime(accessInfo.DocType, accessInfo.Document.ConfigTime);
            }
            catch (Exception ex)
            {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception updating configuration summary: " + ex);
                // Document_ConfigurationSummary
                SetLastError(ex, EgdCoeConfigResources.ErrorMsgUpdatingDocument, EgdCoeConfigResources.Document_ConfigurationSummary, ex.Message);
            }
        }


        /// <summary>
        /// Rescans the filenames under Active or Pending directory root in the repository.
        /// </summary>
        /// <param name="active">Rescans the Active directory if true, otherwise the Pending directory.</param>
        protected EgdCoeConfigurationSummary ScanFiles(bool active)
        {
            // Start with a zero config time.
            EgdCoeConfigurationSummary summary = new EgdCoeConfigurationSummary();
            summary.ConfigTime.Seconds = 0;
            summary.ConfigTime.Nanoseconds = 0;

            RepositoryAccessEventArgs accessArgs =
                new RepositoryAccessEventArgs(AccessType.Modify, EgdConfigDocType.ConfigurationSummary, 0, active);

            try
            {
                OnRepositoryAccess(accessArgs);

                // Repository properties are not stored per device
                RepositoryAccessEventArgs scanArgs =
                    new RepositoryAccessEventArgs(AccessType.Add, EgdConfigDocType.Repository_Properties, 0, active);
                scanArgs.AccessStatus = AccessStatus.SummaryScan;
                scanArgs.Document = null;
                UpdateConfigSummary(scanArgs, summary);
                scanArgs.Document = null;

                string[] devDirs = active ? Directory.GetDirectories(m_ActiveDir) :
                                    Directory.GetDirectories(m_PendingDir);

                // The GuiDevice doc is scanned first so that it names the device.
                EgdConfigDocType[] firstDocTypes = new EgdConfigDocType[]
                {
                    EgdConfigDocType.GuiDevice,
                    EgdConfigDocType.ProducedData,
                    EgdConfigDocType.ConsumedData,
                    EgdConfigDocType.SymbolTable
                };

                foreach (string devDir in devDirs)
                {
                    uint producerId;
                    if (!uint.TryParse(Path.GetFileNameWithoutExtension(devDir), out producerId))
                    {
                        continue;
                    }

                    scanArgs.AccessStatus = AccessStatus.SummaryScan;
                    scanArgs.ProducerId = producerId;

                    foreach (EgdConfigDocType docType in firstDocTypes)
                    {
                        scanArgs.DocType = docType;
                        scanArgs.Document = null;
                        UpdateConfigSummary(scanArgs, summary);
                    }

                    foreach (EgdConfigDocType docType in Enum.GetValues(typeof(EgdConfigDocType)))
                    {
                        if (docType != EgdConfigDocType.ConfigurationSummary &&
                            Array.IndexOf(firstDocTypes, docType) < 0)
                        {
                            scanArgs.DocType = docType;
                            scanArgs.Document = null;
                            UpdateConfigSummary(scanArgs, summary);
                        }
                    }
                }
            }
            finally
            {
                accessArgs.AccessStatus = AccessStatus.CompletedSuccess;
                OnRepositoryAccess(accessArgs);
            }

            return summary;
        }

        /// <summary>
        /// Writes an XML document to the repository.
        /// Beware of multiple instances writing to the same file.
        /// </summary>
        /// <param name="docType">Type of docuement being written.</param>
        /// <param name="producerId">Producer ID of device</param>
        /// <param name="xmlSource">XML Content or top level file name containing XML content</param>
        /// <param name="sourceIsFile">True if xmlSource is a file name</param>
        /// <param name="validateHeaders">True to check internal headers for match with producerId</param>
        /// <returns>True if succeeded</returns>
        protected virtual bool PutDocument(EgdConfigDocType docType, uint producerId,
                                            string xmlSource, bool sourceIsFile, bool validateHeaders)
        {
            return PutDocument(docType, producerId, xmlSource, sourceIsFile, validateHeaders,
                false, null);
        }
        /// <summary>
        /// Writes an XML document to the repository.
        /// Beware of multiple instances writing to the same file.
        /// </summary>
        /// <param name="docType">Type of docuement being written.</param>
        /// <param name="producerId">Producer ID of device</param>
        /// <param name="xmlSource">XML Content or top level file name containing XML content</param>
        /// <param name="sourceIsFile">True if xmlSource is a file name</param>
        /// <param name="validateHeaders">True to check internal headers for match with producerId</param>
        /// <returns>True if succeeded</returns>
        protected virtual bool PutDocument(EgdConfigDocType docType, uint producerId,
                                            string xmlSource, bool sourceIsFile, bool validateHeaders,
                                            bool incremental, IEgdTimeSpec clientsConfig)
        {
            bool retVal = false;
            int retryCount = 0;
            while (!retVal && retryCount < 10)
            {
                try
                {
                    retryCount++;
                    retVal = ReallyPutDocument(docType, producerId, xmlSource, sourceIsFile,
                                                validateHeaders, incremental, clientsConfig);
                }
                catch (IOException ioe)
                {
                    if (retryCount == 10)
                    {
                        CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception writing " + docType.ToString() +
                                    " producerId " + producerId.ToString() + " "  + ioe);
                    }
                    System.Threading.Thread.Sleep(200);
                    continue;
                }
                break;
            }
            if (retryCount == 10)
            {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exceeded retry count writting file " +
                                                        docType.ToString() + " producerId " + producerId.ToString());
            }
            return retVal;
        }
        /// <summary>
        /// Writes an XML document to the repository.
        /// Beware of multiple instances writing to the same file.
        /// </summary>
        /// <param name="docType">Type of docuement being written.</param>
        /// <param name="producerId">Producer ID of device</param>
        /// <param name="xmlSource">XML Content or top level file name containing XML content</param>
        /// <param name="sourceIsFile">True if xmlSource is a file name</param>
        /// <param name="validateHeaders">True to check internal headers for match with producerId</param>
        /// <returns>True if succeeded</returns>
        protected virtual bool ReallyPutDocument(EgdConfigDocType docType, uint producerId,
                                    string xmlSource, bool sourceIsFile, bool validateHeaders,
                                    bool incremental, IEgdTimeSpec clientsConfig)
        {
            // Clear error status.
            ClearLastError();

            // Special case.  Configuration summary file may not be modified directly
            if (docType == EgdConfigDocType.ConfigurationSummary)
            {
                SetLastError(ConfigStatusCode.INVALID_RESOURCE, EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_WriteIsNotAllowed, "ConfigurationSummary");
                return false;
            }

            // Validate more params
            if (producerId == 0 && docType != EgdConfigDocType.Repository_Properties)
            {
                SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID,
                                    EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID, 0);
                return false;
            }

            if (!CreateRepositoryDirectories())
            {
                return false;
            }

            // Get full file name
            string destFileName = GetFileName(docType, producerId);
            if (incremental && clientsConfig != null)
            {
                destFileName = GetIncFileName(destFileName, clientsConfig);
            }

            // Check if file already exists
            bool fileExisted = DocumentExists(docType, producerId, Active);
            if (!fileExisted)
            {
                // Create directory for device if it's the first doc added for that device
                CreateDirectory(producerId);
            }

            if (m_WorkstationIsInstalled)
            {

                if (docType == EgdConfigDocType.GeSymbolTable || docType == EgdConfigDocType.SymbolTable)
                {
                    object oSymTab = null;
                    FileInfo existingInfo = new FileInfo(destFileName);
                    oSymTab = ReallyReallyGetDocument(docType, producerId,
                        DocumentDestination.Object, null, false, ref oSymTab,
                        destFileName, existingInfo, false);
                    // A missing or unreadable old table only means there is nothing to compare with.
                    ClearLastError();

                    EgdSymbolTable oldSymbolTable = oSymTab as EgdSymbolTable;

                    EgdSymbolTableBase newSymbolTableBase = (EgdSymbolTableBase)m_DocAcc.LoadDocument(xmlSource, sourceIsFile);

                    m_VariableAliasDictionary.RemoveDeviceAliases(newSymbolTableBase.Name, docType);

                    EgdSymbolTable newSymbolTable = newSymbolTableBase as EgdSymbolTable;
                    if ( newSymbolTable != null)
                    {
                        m_VariableAliasDictionary.AddAliases(newSymbolTable);
                    }
                    if (oldSymbolTable != null)
                    {
                        // create the dictionary and symbol table in memory that's going to be saved,
                        EgdSymbolTable newTotalSymbolTable = null;

                        // then save it as a delta

                        EgdSymbolTableDelta newSymbolTableDelta = newSymbolTableBase as EgdSymbolTableDelta;
                        if (newSymbolTableDelta != null)
                        {
                            newTotalSymbolTable = newSymbolTableDelta.MergeNewSymbolTableFromDelta(oldSymbolTable);
                            xmlSource = m_DocAcc.WriteToString(newTotalSymbolTable);
                        }
                        else
                        {
                            newTotalSymbolTable = newSymbolTableBase as EgdSymbolTable;
                        }
                        if (newTotalSymbolTable != null)
                        {
                            // add the original full set portion to the dictionary
                            if (newSymbolTable == null)
                            {
                                m_VariableAliasDictionary.AddAliases(newTotalSymbolTable);
                            }

                            if (newSymbolTableDelta == null)
                            {
                                newSymbolTableDelta = new EgdSymbolTableDelta(newTotalSymbolTable, oldSymbolTable);
                            }

                            string deltaFileName = GetIncFileName(destFileName, newSymbolTableDelta.PreviousConfigTime);

                            // determine trailing edge of  preexisting delta files for device.

                            string[] existingIncrementalFileNames = GetExistingIncrementalFileNames(destFileName);


                            bool fileAlreadyExisted = false;
                            if (existingIncrementalFileNames != null && existingIncrementalFileNames.Length >= 3)
                            {
                                // If the delta file already exists, it is overwritten.
                                // Otherwise the oldest delta file is deleted.

                                Array.Sort(existingIncrementalFileNames);

                                if (existingIncrementalFileNames[2] != deltaFileName)
                                {
                                    ReallyDeleteFile(docType,producerId, existingIncrementalFileNames[0]);
                                }
                                else
                                {
                                    // overwrite it, and change its timestamp.

                                    fileAlreadyExisted = true;
                                }
                            }

                            ReallyReallyPutDocument(docType, producerId, newSymbolTableDelta, true,
                                                deltaFileName, fileAlreadyExisted);
                        }
                    }
                }
            }


            bool retVal = ReallyReallyPutDocument(docType, producerId, xmlSource, sourceIsFile,
                                                        validateHeaders, destFileName, fileExisted);


            if (incremental && clientsConfig != null)
            {
                string[] oldOperationDataFiles = GetExistingIncrementalFileNames(GetFileName(docType, producerId));
                if (oldOperationDataFiles != null && oldOperationDataFiles.Length > 3)
                {
                    Array.Sort(oldOperationDataFiles);

                    // if there are any, delete all but the last three.
                    // probably there will only ever be one, but handle the possibility
                    // of more.
                    for (int i = 0; i < oldOperationDataFiles.Length - 3; i++)
                    {
                        ReallyDeleteFile(docType, producerId, oldOperationDataFiles[i]);
                    }
                }
            }


            return retVal;
        }

        // This method is called for delta files when we are changing a device,
        // but doesn't know if these delta files are here because of an incremental file 
        // that the client requested.
        private bool ReallyReallyPutDocument(EgdConfigDocType docType, uint producerId,
                                                            IStandardEgdXmlDocument deltaDoc,
                                                            bool validateHeaders,
                                                            string destFileName,
                                                            bool destFileAlreadyExisted)
        {

            RepositoryAccessEventArgs accessInfo =
               new RepositoryAccessEventArgs(AccessType.Add, docType, producerId, Active);

            if ( destFileAlreadyExisted )
            {
                accessInfo.AccessType = AccessType.Modify; 
            }
            OnRepositoryAccess(accessInfo);
            try
            {
                if (validateHeaders)
                {
                    // auto validate is on
                    ClearLastError();
                    if (!m_DocAcc.ValidateDocumentHeaders(docType, producerId, deltaDoc))
                    {
                        // load surfaced an error trying to validate an existing header, Surface his error too.
                        SetLastError(m_DocAcc.LastError);
                    }
                }
                if (IsError())
                {
                    return false;
                }
                
                try
                {
                    m_DocAcc.WriteToFile(deltaDoc, destFileName);
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(50);
                    m_DocAcc.WriteToFile(deltaDoc, destFileName);
                }
                if (m_DocAcc.IsError())
                {
                    SetLastError(m_DocAcc.LastError);
                }
            }
            catch (Exception ex)
            {
                SetLastError(ex, EgdCoeConfigResources.ErrorMsgCannotWriteFile, destFileName);
                return false;
            }
            finally
            {
                m_DocAcc.ClearXmlEvents();
                m_DocAcc.AutoClearXmlEvents = true;

                if (IsError())
                {
                    accessInfo.AccessStatus = AccessStatus.CompletedFailure;
                }
                else
                {
                    accessInfo.AccessStatus = AccessStatus.CompletedSuccess;
                }
                accessInfo.Document = deltaDoc;
                OnRepositoryAccess(accessInfo);
            }
            return true;
        }


        /// <summary>
        /// Writes an XML document to the file system.
        /// Beware of multiple instances writing to the same file.
        /// </summary>
        /// <param name="docType">Type of docuement being written.</param>
        /// <param name="producerId">Producer ID of device</param>
        /// <param name="xmlSource">XML Content or top level file name containing XML content</param>
        /// <param name="sourceIsFile">True if xmlSource is a file name</param>
        /// <param name="validateHeaders">True to check internal headers for match with producerId</param>
        /// <param name="destFileName">The file name</param>
        /// <param name="destFileAlreadyExisted">True if file already existed</param>
        /// <returns>True if succeeded</returns>
        private bool ReallyReallyPutDocument(EgdConfigDocType docType, uint producerId,
                                                string xmlSource, bool sourceIsFile,
                                                bool validateHeaders, string destFileName,
                                                bool destFileAlreadyExisted)
        {

            RepositoryAccessEventArgs accessInfo =
               new RepositoryAccessEventArgs(AccessType.Add, docType, producerId, Active);

            if ( destFileAlreadyExisted)
            {
                accessInfo.AccessType = AccessType.Modify; 
            }
            OnRepositoryAccess(accessInfo);

            IStandardEgdXmlDocument doc = null; // future storage from validation 

            try
            {
                // Copy the file from the source
                if (validateHeaders)
                {
                    // auto validate is on
                    ClearLastError();

                    //  This method loads the headers into memory so they can be validated
                    //  against the caller's producer ID.

                    m_DocAcc.AutoClearXmlEvents = false;
                    doc = m_DocAcc.LoadHeader(docType, xmlSource, sourceIsFile);
                    foreach ( QuataTro.Automation.IXmlReaderEventArgs args in m_DocAcc.XmlEvents )
                    {
                        string eventErr =
                            string.Format("Xml event {3} occured while loading headers for {0} of producer ID {1}: {2}", docType, producerId, args.Message, args.Reason);
                        CoeTrace.WriteLineIf(CoeTrace.TraceWarning, eventErr);
                    }

                    m_DocAcc.ClearXmlEvents();

                    if (doc == null)
                    {
                       SetLastError(m_DocAcc.LastError);
                    }
                    else if (  ! m_DocAcc.ValidateDocumentHeaders( docType, producerId, doc))
                    {
                        // load surfaced an error trying to validate an existing header, and surface his error
                        SetLastError(m_DocAcc.LastError);
                    }
                }
                if (IsError())
                {
                    return false;
                }
                if (sourceIsFile)
                {
                    // Copy the file from the source
                    FileInfo srcInfo = new FileInfo(xmlSource);
                    if (!srcInfo.Exists)
                    {
                        SetLastError(ConfigStatusCode.INVALID_RESOURCE,
                            EgdCoeConfigResources.ErrorMsg_INVALID_RESOURCE_FileDoesNotExist,
                            xmlSource);
                        return false;
                    }
                    try
                    {
                        srcInfo.CopyTo(destFileName, true);
                    }
                    catch (IOException)
                    {
                            System.Threading.Thread.Sleep(50);
                            srcInfo.CopyTo(destFileName, true);
                    }
                }
                else
                {
                    try
                    {
                        m_DocAcc.WriteStringToFile(xmlSource, destFileName);
                    }
                    catch (IOException)
                    {
                            System.Threading.Thread.Sleep(50);
                            m_DocAcc.WriteStringToFile(xmlSource, destFileName);
                    }

                    if (m_DocAcc.IsError())
                    {
                        SetLastError(m_DocAcc.LastError);
                    }
                }
            }
            catch (Exception ex)
            {
                SetLastError(ex, EgdCoeConfigResources.ErrorMsgCannotWriteFile, destFileName);
                return false;
            }
            finally
            {
                m_DocAcc.ClearXmlEvents();
                m_DocAcc.AutoClearXmlEvents = true;

                if (IsError())
                {
                    accessInfo.AccessStatus = AccessStatus.CompletedFailure;
                }
                else
                {
                    accessInfo.AccessStatus = AccessStatus.CompletedSuccess;
                }

                accessInfo.Document = doc; // copies parsed documents details to repository inventory

                OnRepositoryAccess(accessInfo);
            }
            return true;
        }

        #endregion //Protected methods

        #region IRepository interface

        public IEgdRepositoryProperties GetRepositoryProperties()
        {
            ClearLastError();
            return m_RepositoryVersion;
        }

        /// <summary>
        /// Compares this repository's configuration summary with that of serverRepositoryReader.
        /// </summary>
        public bool CompareRepositories(out EgdNodeDiff[] nodeDiffs, IEgdCfgClientDotNet serverRepositoryReader)
        {
            return EgdCfgClient.CompareRepositories(this, out nodeDiffs, serverRepositoryReader);
        }


        /// <summary>
        /// Do not lock access to a file for the entire period of time, but  use a try except exception catch 
        /// around a try until success method to retry the operation.  
        /// Make this safe to use one copy of reader for all opererations.
        /// We can't have a failed attempts by one single UI compromise the rest of the nodes
        /// The exception, was blocked by one instance of the UI interrupting the reading of operation data document file.
        /// 
        /// </summary>
        /// <param name="docType"></param>
        /// <param name="producerId"></param>
        /// <param name="destFileName"></param>
        /// <param name="headersOnly"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        protected object GetDocument(EgdConfigDocType docType, uint producerId,
                                     DocumentDestination dest, string destFileName, bool headersOnly, 
                                     EgdTimeSpec clientsConfig)
        {
            object retVal = null;
            int retryCount = 0;
            while (retVal == null && retryCount < 10)
            {
                try
                {
                    retryCount++;
                    retVal = ReallyGetDocument(docType, producerId, dest, destFileName,
                                                headersOnly, clientsConfig);
                }
                catch (IOException ioe)
                {
                    if (retryCount == 10)
                    {
                        CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception reading " +
                                        destFileName + " " + ioe);
                        SetLastError(ioe);
                        break;
                    }
                    
                    // wait a bit, the sharing violation is usually transient
                    System.Threading.Thread.Sleep(200);
                    
                    continue;
                }
                break;
            }
            if (retryCount == 10)
            {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exceeded retry count reading file " + destFileName);
            }
            return retVal;
        }
        protected object ReallyGetDocument(EgdConfigDocType docType, uint producerId,
                                            DocumentDestination dest, string destFileName, bool headersOnly,
                                            EgdTimeSpec clientsConfig)
        {
            object retObj = null;

            // Clear error status
            ClearLastError();

            if (!CreateRepositoryDirectories())
            {
                return null;
            }

            if (docType == EgdConfigDocType.ConfigurationSummary)
            {
                // Special case.  Configuration summary file is generated from the repository
                IEgdConfigurationSummary summary = GetSummary();
                if (IsError())
                {
                    return null;
                }
                try
                {
                    if (dest == DocumentDestination.File)
                    {
                        m_DocAcc.WriteToFile(summary, destFileName);
                        if (m_DocAcc.IsError())
                        {
                            SetLastError(m_DocAcc.LastError);
                        }
                        else
                        {
                            retObj = destFileName;
                        }
                    }
                    else if (dest == DocumentDestination.Object)
                    {
                        retObj = summary;
                    }
                    else if (dest == DocumentDestination.String)
                    {
                        retObj = EgdDocumentAccessor.ToXml(summary);
                    }
                    else if (dest == DocumentDestination.ByteArray)
                    {
                        string fileContent = EgdDocumentAccessor.ToXml(summary);
                        retObj = ASCIIEncoding.UTF8.GetBytes(fileContent);
                    }
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return null;
                }
                return retObj;
            }

            // Validate more params
            if (producerId == 0 && docType != EgdConfigDocType.Repository_Properties)
            {
                SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR,
                                    "Producer ID cannot be zero.");
                return null;
            }

            // Get full file name

            string fileName = GetFileName(docType, producerId);

            string incFileName = GetIncFileName(fileName, clientsConfig);
            FileInfo fileInfo = new FileInfo(incFileName ?? fileName);

            if (fileInfo == null || !fileInfo.Directory.Exists)
            {
                SetLastError(ConfigStatusCode.INVALID_PRODUCER_ID,
                                    EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID_DeviceDoesNotExist,
                                    producerId);
                return null;
            }

            if (incFileName != null && DocumentExists(incFileName))
            {
                try
                {
                    IStandardEgdXmlDocument prodDoc = (IStandardEgdXmlDocument)ReallyReallyGetDocument(docType, producerId,
                                    DocumentDestination.Object, null, true, ref retObj, fileName, fileInfo,
                                    false);
                    if (prodDoc != null)
                    {
                        uint prodSeconds = prodDoc.ConfigTime.Seconds;

                        // quit if the server hasn't created one yet.
                        if (prodSeconds <= clientsConfig.Seconds)
                        {
                            return null;
                        }

                        EgdTimeSpec incTime = null;

                        // used in a delta checking loop
                        EgdSymbolTableDelta newSymbolTableDelta = null;
                        int readLoopTry = 0;
                        while(incTime == null  ||incTime.Seconds != prodSeconds && readLoopTry < 4 )
                        {
                            // loop at most 4 times

                            readLoopTry++;

                            // constructed the known info file name
                            EgdSymbolTableDelta incrementalSTDelta = (EgdSymbolTableDelta)ReallyReallyGetDocument(docType, producerId,
                                                                DocumentDestination.Object, null, false, ref retObj, incFileName, fileInfo,
                                                                true);

                            if (incrementalSTDelta == null)
                            {
                                newSymbolTableDelta = null;
                                break;
                            }

                            incTime = new EgdTimeSpec(incrementalSTDelta.ConfigTime);

                            // the next delta file is named after the time of this one.

                            incFileName = GetIncFileName(fileName, incTime);



                            if (newSymbolTableDelta != null)
                            {
                                newSymbolTableDelta = new EgdSymbolTableDelta(newSymbolTableDelta, incrementalSTDelta);
                            }
                            else
                            {
                                newSymbolTableDelta = incrementalSTDelta;
                            }
                        }

                        // set retObj to the combined doc...
                        if ( readLoopTry == 4)
                        {
                            newSymbolTableDelta = null; // can't get at the bad doc. 
                        }
                        if (newSymbolTableDelta != null)
                        {
                            if (dest == DocumentDestination.Object)
                            {
                                return newSymbolTableDelta;
                            }

                            if (dest == DocumentDestination.String)
                            {
                                return QuataTro.Util.XmlDocWriter.WriteToString(newSymbolTableDelta);
                            }

                            if (dest == DocumentDestination.ByteArray)
                            {
                                return QuataTro.Util.XmlDocWriter.WriteToByteArray(newSymbolTableDelta, ASCIIEncoding.UTF8);
                            }
                         }
                    }
                }
                catch
                {
                    // any invalid version of the nameing convention is just ignored, and we default to correct.
                    ClearLastError();
                }
            }
            else if (incFileName != null)
            {
                // unable to locate matching incremental file.
                SetLastError(ConfigStatusCode.RESOURCE_UNAVAILABLE,
                                EgdCoeConfigResources.ErrorMsg_RESOURCE_UNAVAILABLE_DocumentDoesNotExist,
                                producerId, docType);
                return null;
            }

            fileInfo = new FileInfo(fileName);

            if (!DocumentExists(fileName))
            {
                SetLastError(ConfigStatusCode.RESOURCE_UNAVAILABLE,
                    EgdCoeConfigResources.ErrorMsg_RESOURCE_UNAVAILABLE_DocumentDoesNotExist,
                        producerId, docType);
                return null;
            }
            return ReallyReallyGetDocument(docType, producerId, dest, destFileName, headersOnly,
                    ref retObj, fileName, fileInfo, false);
        }


        /// <summary>
        /// Reads the document from the given file into the requested destination.
        /// </summary>
        /// <param name="docType"></param>
        /// <param name="producerId"></param>
        /// <param name="dest"></param>
        /// <param name="destFileName"></param>
        /// <param name="headersOnly"></param>
        /// <param name="retObj"></param>
        /// <param name="filename"></param>
        /// <param name="fileInfo"></param>
        /// <param name="fileAccessedIsIncremental"></param>
        /// <returns></returns>
        private object ReallyReallyGetDocument(EgdConfigDocType docType, uint producerId,
            DocumentDestination dest, string destFileName, bool headersOnly,
            ref object retObj, string filename, FileInfo fileInfo, bool fileAccessedIsIncremental)
        {

            RepositoryAccessEventArgs accessInfo =
                new RepositoryAccessEventArgs(AccessType.Read, docType, producerId, Active);
            StreamReader reader = null;
            Stream stream = null;
            try
            {
                OnRepositoryAccess(accessInfo);


                if (dest == DocumentDestination.File)
                {
                    // Copy the file to the ultimate destination
                    fileInfo.CopyTo(destFileName, true);

                    retObj = destFileName;
                }
                else if (dest == DocumentDestination.Object)
                {
                    // Instantiate object of the proper type
                    if (headersOnly)
                    {
                        retObj = m_DocAcc.LoadHeader(docType, filename, true);
                    }
                    else
                    {
                        if (!fileAccessedIsIncremental)
                        {
                            retObj = m_DocAcc.LoadDocument(docType, filename, true);
                        }
                        else
                        {
                            retObj = m_DocAcc.LoadDocument(new EgdSymbolTableDelta(), filename, true);
                        }
                    }
                    if (m_DocAcc.IsError())
                    {
                        SetLastError(m_DocAcc.LastError);
                    }

                    accessInfo.Document = retObj as IStandardEgdXmlDocument;
                }
                else if (dest == DocumentDestination.String)
                {
                    string content = string.Empty;

                    reader = new StreamReader(System.IO.File.OpenRead(filename), ASCIIEncoding.UTF8);
                    content = reader.ReadToEnd();
                    retObj = content;
                    if (content == null)
                    {
                        SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR, "XML string null.");
                    }
                }
                else if (dest == DocumentDestination.ByteArray)
                {
                    byte[] content = null;
                    stream = new FileStream(filename, FileMode.Open, FileAccess.Read);

                    // just in case the file is open for write, we better prepare for changes in size
                    content = new byte[fileInfo.Length];
                    stream.Read(content, 0, (int)fileInfo.Length);
                    retObj = content;
                }
            }
            // Retry exception cannot be thrown from within finally block.
            catch (Exception ex)
            {
                if (ex is IOException) // io error, its possible to retreive
                {
                    // Bubble out of here into retry loop
                    throw;
                }

                SetLastError(ex);
            }
            finally
            {
                // Don't throw exceptions from within finally blocks
                if (reader != null)
                {
                    reader.Close();
                }
                reader = null;

                if (stream != null)
                {
                    stream.Close();
                }
                stream = null;

                if (IsError())
                    accessInfo.AccessStatus = AccessStatus.CompletedFailure;
                else
                    accessInfo.AccessStatus = AccessStatus.CompletedSuccess;

                OnRepositoryAccess(accessInfo);
            }

            return retObj;
        }

        private string GetIncFileName(string filename, IEgdTimeSpec clientsConfig)
        {
            if (filename == null || clientsConfig == null)
            {
                return null;
            }
            return filename.Insert(filename.LastIndexOf('.'), '.' + clientsConfig.Seconds.ToString());
        }

        public virtual IEgdConfigurationSummary GetSummary()
        {
            ClearLastError();

            IEgdConfigurationSummary retObj = null;

            if (!CreateRepositoryDirectories())
            {
                return new EgdCoeConfigurationSummary();
            }

            try
            {
                {
                    retObj = ScanFiles(Active);
                }
            }
            catch (Exception ex)
            {
                CoeTrace.WriteLineIf(CoeTrace.TraceError, ex.Message);
                SetLastError(ex);
                return new EgdCoeConfigurationSummary();
            }

            return retObj;
        }
        public void PutObject(IStandardEgdXmlDocument docObj, EgdConfigDocType docType, uint producerId, bool overwrite)
        {
            ClearLastError();

            if (!m_DocAcc.CheckObjectType(docObj, docType))
            {
                SetLastError(m_DocAcc.LastError);
                return;
            }

            string xmlSource = m_DocAcc.WriteToString(docObj);

            if (xmlSource != null && ValidateDocumentHeadersBeforePut &&
                !m_DocAcc.ValidateDocumentHeaders(docType, producerId,
                                                    xmlSource, false))
            {
                SetLastError(m_DocAcc.LastError);
                return;
            }

            PutDocument(docType, producerId, xmlSource, false, false);
        }

        public void PutFile(EgdConfigDocType docType, uint producerId, string sourceFileName)
        {
            PutDocument(docType, producerId, sourceFileName, true, ValidateDocumentHeadersBeforePut);
        }

        public void PutString(EgdConfigDocType docType, uint producerId, string xmlContent)
        {
            if (xmlContent == null)
            {
                SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR, "XML string null.");
                return;
            }
            PutDocument(docType, producerId, xmlContent, false, ValidateDocumentHeadersBeforePut);
        }

        public void PutString(EgdConfigDocType docType, uint producerId, string xmlContent,
                                bool incremental, IEgdTimeSpec clientsConfig)
        {
            if (xmlContent == null)
            {
                SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR, "XML string null.");
                return;
            }
            PutDocument(docType, producerId, xmlContent, false, ValidateDocumentHeadersBeforePut, 
                        incremental, clientsConfig);
        }

        public bool DeviceExists(uint producerId)
        {
            ClearLastError();
            string dir = GetDirName(producerId, Active);
            if (System.IO.Directory.Exists(dir))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Use this method sparingly and consider using the DTE DeviceMonitor class instead.
        /// </summary>
        /// <param name="docType">the document type to check</param>
        /// <param name="producerId">the device to check</param>
        /// <param name="active">whether to cehck the active or pending repository</param>
        /// <returns>true if the docType of the device is found in the repository</returns>
        public bool DocumentExists(EgdConfigDocType docType, uint producerId, bool active)
        {
            ClearLastError();
            try
            {
                string fileName = GetFileName(docType, producerId, active);
                if (System.IO.File.Exists(fileName))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Low level call to check file existence in the repository.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool DocumentExists(string fileName)
        {
            ClearLastError();
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Use this method sparingly and consider using the DTE DeviceMonitor class instead.
        /// </summary>
        /// <param name="docType">the document type to check</param>
        /// <param name="producerId">the device to check</param>
        /// <returns>true if the docType of the device is found in the repository</returns>
        public bool DocumentExists(EgdConfigDocType docType, uint producerId)
        {
            return DocumentExists(docType, producerId, Active);
        }

        public void GetFile(EgdConfigDocType docType, uint producerId, string destFileName)
        {
            GetDocument(docType, producerId, DocumentDestination.File, destFileName, false, null);

        }

        public string GetString(EgdConfigDocType docType, uint producerId)
        {
            object retVal = GetDocument(docType, producerId,
                                        DocumentDestination.String, null, false, null);
            return retVal as string;
        }

        /// <summary>
        /// This method is similar to the base method but will base the incrmental file return to
        /// the requesting client.  See definition of terms in implementation: GetString(EgdConfigDocType docType, uint producerId, DateTime cachedModificationTime).
        /// This is due to the mechanism by which the Egd Configuration server works. The server will convert an Egd Configuration Server request from a consumer
        /// with Check False off into an incremental file based on the time that the client sends in the request (as obtained from a previously downloaded file
        /// from the server).   As such this method exposes the ability to provide these files to the local WST UI by base DTE requesting this method.
        /// </summary>
        /// <param name="docType">file type</param>
        /// <param name="producerId">producer Id</param>
        /// <param name="clientsConfig">the time which the client wishes to request for incremental updates</param>
        /// <returns></returns>
        public string GetString(EgdConfigDocType docType, uint producerId, EgdTimeSpec clientsConfig)
        {
            object retVal = GetDocument(docType, producerId, DocumentDestination.String, null,
                                        false, clientsConfig);
            return retVal as string;
        }

        public byte[] GetBytes(EgdConfigDocType docType, uint producerId)
        {
            object retVal = GetDocument(docType, producerId, DocumentDestination.ByteArray, null,
                                        false, null);
            return retVal as byte[];
        }

        /// <summary>
        /// See string case of this method for information on why this is here.
        /// This method is nearly an exact copy of the inherited method but permits
        /// client requests for incremental docuements.  A client that calls this method should be as,
        /// capable as one calling the string method if the only intention is to provide incremental update logic, however,
        /// it is provided because it is the path of least disruption to our Display Framework which though uses XML for the sake of
        /// providing serialized stream data retains the result as a blob in memory.
        /// </summary>
        /// <param name="docType">type of file</param>
        /// <param name="producerId">device id</param>
        /// <param name="clientsConfig">the time this client has obtained from the server or egd system overall who last time the it checked the file</param>
        /// <returns></returns>
        public byte[] GetBytes(EgdConfigDocType docType, uint producerId, EgdTimeSpec clientsConfig)
        {

            object retVal = GetDocument(docType, producerId, DocumentDestination.ByteArray, null,
                                        false, clientsConfig);
            return retVal as byte[];
        }

        public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId)
        {
            return (IStandardEgdXmlDocument)GetDocument(docType, producerId,
                                        DocumentDestination.Object, null, false, null);

        }

        public IStandardEgdXmlDocument GetObjectHeaders(EgdConfigDocType docType, uint producerId)
        {
            return (IStandardEgdXmlDocument)GetDocument(docType, producerId,
                                        DocumentDestination.Object, null, true, null);
        }

        public bool DeleteDocument(EgdConfigDocType docType, uint producerId)
        {
            return DeleteFile(docType, producerId);
        }

        public bool DeleteFile(EgdConfigDocType docType, uint producerId)
        {
            ClearLastError();

            if (docType == EgdConfigDocType.ConfigurationSummary)
            {
                // Special case.  Configuration summary file may not be modified directly
                SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR,
                                "Configuration summary is auto generated, nothing to be deleted.");
                return false;
            }

            // Validate more params
            if (producerId == 0 && docType != EgdConfigDocType.Repository_Properties)
            {
                SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR,
                                    "Producer ID cannot be zero.");
                return false;
            }

            // Get full file name
            string fileName = GetFileName(docType, producerId);

            DeleteIncrementalFiles(docType, producerId, fileName);

            // Check if device exists            
            bool alFileExist = System.IO.File.Exists(fileName);
            if (!alFileExist)
            {
                return true;
            }

            return ReallyDeleteFile(docType, producerId, fileName);
        }

        private void DeleteIncrementalFiles(EgdConfigDocType docType, uint producerId, string filename)
        {
            if (docType == EgdConfigDocType.SymbolTable ||
                docType == EgdConfigDocType.GeSymbolTable)
            {
                try
                {
                    string[] existingFiles = GetExistingIncrementalFileNames(filename);

                    if (existingFiles != null)
                    {
                        foreach (string name in existingFiles)
                        {
                            ReallyDeleteFile(docType, producerId, name);
                        }
                    }

                }
                catch
                {
                }
            }
        }

        private string[] GetExistingIncrementalFileNames(string filename)
        {
            string dirName = Path.GetDirectoryName(filename);
            string basName = Path.GetFileName(filename);

            string basWild = basName.Insert(basName.LastIndexOf('.'), ".*");

            try
            {
                string[] availableFiles = Directory.GetFiles(dirName, basWild);
                return availableFiles;
            }
            catch
            {
            }
            return null;
        }

        private bool ReallyDeleteFile(EgdConfigDocType docType, uint producerId, string filename)
        {
            RepositoryAccessEventArgs accessInfo =
                new RepositoryAccessEventArgs(AccessType.Delete, docType, producerId, Active);
            try
            {
                OnRepositoryAccess(accessInfo);
                File.Delete(filename);

                // try to delete directory if all device files have been deleted
                // Delete directory only if all files deleted, that is, if no error
                try
                {
                    // Directory name , i.e, directory's producer id number
                    string dirName = GetDirName(producerId, m_Active);

                    // Get all file names in that directory
                    string[] fileNames = Directory.GetFiles(dirName);

                    // If directory contains no files, then delete directory
                    if (fileNames.Length == 0)
                    {
                        accessInfo.EntireDevice = true;
                        Directory.Delete(dirName);
                    }
                }
                catch (Exception ex)
                {
                    accessInfo.EntireDevice = false;
                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception deleting directory: " + ex);
                }

                return true;
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                return false;
            }
            finally
            {
                if (IsError())
                    accessInfo.AccessStatus = AccessStatus.CompletedFailure;
                else
                    accessInfo.AccessStatus = AccessStatus.CompletedSuccess;
                OnRepositoryAccess(accessInfo);
            }
        }

        public bool DeleteDevice(uint producerId)
        {
            ClearLastError();

            Exception saveEx = null;
            // Validate producerId
            if (producerId == 0)
            {
                SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR,
                                    "Producer ID cannot be zero.");
                return false;
            }

            // Get directory containing device files
            string deviceDirName = GetDirName(producerId, m_Active);
            DirectoryInfo deviceDir = null;
            try
            {
                deviceDir = new DirectoryInfo(deviceDirName);
                if (!deviceDir.Exists)
                {
                    // If no directory, then no files, 
                    // so there's nothing to delete, we're done
                    return true;
                }
            }
            catch (Exception ex)
            {
                saveEx = ex;
            }

            RepositoryAccessEventArgs accessInfo =
                new RepositoryAccessEventArgs(AccessType.Delete, EgdConfigDocType.ConfigurationSummary,
                                            producerId, Active);
            try
            {
                OnRepositoryAccess(accessInfo);

                if (m_WorkstationIsInstalled && deviceDir != null)
                {
                    EgdSymbolTable symTabDoc = new EgdSymbolTable();
                    try
                    {
                        string symTabFile = Path.Combine(deviceDir.FullName, "SymbolTable.xml");
                        if (!File.Exists(symTabFile))
                        {
                            symTabFile = Path.Combine(deviceDir.FullName, "GeSymbolTable.xml");
                            symTabDoc = new BrabeLorSymbolTable();
                        }
                        if (System.IO.File.Exists(symTabFile))
                        {
                            object oaTest = QuataTro.Util.XmlDocReader.ReadFile(symTabFile,
                                        null, symTabDoc);
                            if (oaTest != null)
                            {
                                m_VariableAliasDictionary.RemoveDeviceAliases(symTabDoc.Name, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        CoeTrace.WriteLineIf(QuataTro.Util.JalmeDor.TraceError,  "Error removing variable aliases for " + deviceDir.FullName + " Exception: " + ex.Message);
                    }
                    
                }
                // Delete the directory with all files in it.
                try
                {
                    if(deviceDir != null) deviceDir.Delete(true);
                }
                catch(Exception ex)
                {
                    saveEx = ex;
                }
            }
            finally
            {
                if (saveEx != null && ! IsError())
                {
                    SetLastError(saveEx);
                }
                if (IsError())
                    accessInfo.AccessStatus = AccessStatus.CompletedFailure;
                else
                    accessInfo.AccessStatus = AccessStatus.CompletedSuccess;

                OnRepositoryAccess(accessInfo);
            }
            return !IsError();
        }

        public bool DeleteAllDevices()
        {
            ClearLastError();
            if (m_WorkstationIsInstalled)
            {
                m_VariableAliasDictionary.RemoveAllDeviceAliases();
            }
            try
            {
                string[] devDirs = Active ? Directory.GetDirectories(m_ActiveDir) :
                                    Directory.GetDirectories(m_PendingDir);
                foreach (string devDir in devDirs)
                {
                    string licFileName = Path.GetFileNameWithoutExtension(devDir);
                    uint producerId = 0;
                    try
                    {
                        producerId = uint.Parse(licFileName);
                    }
                    catch
                    {
                    }
                    if (producerId != 0 && !DeleteDevice(producerId))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Convenience method
        /// </summary>
        /// <param name="destFileName"></param>
        /// <param name="producerIds"></param>
        /// <param name="docTypes"></param>
        /// <returns></returns>
        public bool BackupDocuments(string destFileName, uint [] producerIds,
                                        EgdConfigDocType [] docTypes)
        {
            RepositoryZipArchive zfile = new RepositoryZipArchive();
            zfile.ProducerIds = producerIds;
            zfile.DocumentTypes = docTypes;
            BackupDocuments(ref zfile);
            if (!IsError())
            {
                try
                {
                    using (FileStream fs = File.Create(destFileName))
                    {
                        fs.Write(zfile.Contents, 0, (int)zfile.FileSize);
                    }
                }
                catch (Exception ex)
                {
                    SetLastError(ex, EgdCoeConfigResources.ErrorMsgCannotWriteFile, destFileName);
                }
            }
            return !IsError();
        }


        public void BackupDocuments(ref RepositoryZipArchive zipFile)
        {
            // Clear error status
            ClearLastError();

            zipFile.FileSize = 0;

            RepositoryAccessEventArgs accessInfo =
                new RepositoryAccessEventArgs(AccessType.Read, EgdConfigDocType.ConfigurationSummary, 
                                                0, Active);

            zipFile.FileName = "Backup" + (Active? "Active": "Pending") + DateTime.Now.Ticks;
            zipFile.FileName = Path.Combine(m_RepositoryRootDirectory, zipFile.FileName);

            try
            {
                OnRepositoryAccess(accessInfo);

                zipFile.BaseDirectory = Active? m_ActiveDir: m_PendingDir;
                zipFile.Archive(QuataTro.Util.FileUtils.ArchiveFolderPath.Relative);
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                zipFile.FileSize = 0;
                zipFile.Contents = null;
            }
            finally
            {
                if (zipFile.FileSize > 0 && zipFile.Contents != null)
                {
                    accessInfo.AccessStatus = AccessStatus.CompletedSuccess;
                }
                else
                {
                    if ( !IsError())
                    {
                        SetLastError(ConfigStatusCode.DOCUMENT_PROCESSING_ERROR, "Contents null.");
                    }
                    accessInfo.AccessStatus = AccessStatus.CompletedFailure;
                }
                OnRepositoryAccess(accessInfo);
            }
        }

        #endregion //IRepository interface

        #region Binary Files Supplementation

        /// <summary>
        /// This method is used to delete DTR files from the Repository
        /// </summary>
        /// <param name="fullPathToFile">A full path to the File to delete</param>
        internal void DeleteBinaryFile(string fullPathToFile)
        {
            ClearLastError();

            if (File.Exists(fullPathToFile))
            {
                try
                {
                    QuataTro.Util.FileUtils.DeleteReadonlyFile(fullPathToFile);
                }
                catch (Exception ex)
                {
                    SetLastError(ex, default(ConfigStatusCode));
                }
            }
            else
            {
                this.SetLastError(ConfigStatusCode.INVALID_RESOURCE,
                    "Binary file not found at path: " + fullPathToFile);
            }
        }
        #endregion

        #region Private Static Member Variables
        protected static string m_EgdSpecVersion = "3.04"; // Egd MicroSoft Transaction Spec -

        #endregion //Private Static Member Variables

        protected static string EgdCfgServerAltRepositoryLocalMachineRegistryKeyLocation = @"Software\GE Energy\WorkstationST\EgdConfigServerAltDocPath";

        protected enum DocumentDestination
        {
            File = 0,
            Object = 1,
            String = 2,
            ByteArray = 3
        }
    }
}
