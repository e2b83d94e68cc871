/*
 * Keeps a master symbol table's alarm classes, HMI resources, plant areas, sounds, alarm state
 * definitions, logon security, syslog server, system info and alarm symbols-and-features as live
 * objects, and moves them to and from named config extensions of the base table. On import, the
 * base reads first, then each recognised extension's inner XML is parsed into its object (logon
 * security and syslog are decrypted first), emptied and removed from the list, and system alarm
 * symbols are initialised last. On export, extensions with those codes are dropped and rebuilt
 * from the current objects before the base writes, so repeated round trips don't pile up copies.
 * Both paths share one lock object around extension handling, and two caches memoize per
 * format-spec name whether its set varies in precision or has enumerations.
 */
namespace CalleRia.EgdConfig
{
  using System;
  using System.Collections;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Diagnostics;

  using EgdCfgClientLibrary;
  using QuataTro;
  using QuataTro.Automation;
  using QuataTro.Util;
  using ICSharpCode.SharpZipLib.Zip;

  /// <summary>
  /// Used to store symbols shared by the master and device symbol tables.
  /// </summary>
  [DebuggerDisplay("EgdMasterSymbolTable Name={Name} CfgSecs={ConfigTime.Seconds}")]
  public class EgdMasterSymbolTable : EgdSymbolTableBase, IEgdMasterSymbolTable
  {
    /// <summary>
    /// XML element name
    /// </summary>
    public const string XmlElementName = "MasterEgdSymbolTable";

    /// <summary>
    /// Master symbols and features which are used to auto-generate associated device symbols
    /// </summary>
    protected IEgdAlarmClasses m_AlarmClasses = null;
    /// <summary>
    /// The master HMI resources; import reads into this object in place, so references handed out
    /// earlier stay current.
    /// </summary>
    protected IEgdHmiResources m_HmiResources = null;
    /// <summary>
    /// Not created by the constructor: it stays null until import finds a non-empty SystemInfo
    /// extension or GeSystemInfo creates it. Whether it is null decides if alarm system symbols are
    /// built and if a SystemInfo extension is exported.
    /// </summary>
    protected BrabeLorSystemInfo m_SysInfo = null;
    protected IEgdPlantAreas m_EgdPlantAreas = null;
    protected EgdSoundListContainer m_SoundListContainer = null;
    protected IEgdAlarmStateDefinitionsList m_AlarmStateDefinitionsList = null;
    /// <summary>
    /// Written to its extension in encrypted form and decrypted on import.
    /// </summary>
    protected LogonSecurityPcode m_UsersAndRoles = null;
    /// <summary>
    /// Like m_UsersAndRoles, its extension text is stored encrypted.
    /// </summary>
    protected RSyslogServerInfo m_RSyslogServer = null;
    protected IAlarmSymbolsAndFeatures m_AlarmSymbolsAndFeatures = null;
    /// <summary>
    /// Memoized results of FormatSpecHasPrecision keyed by format spec name. ConcurrentDictionary
    /// lets callers read and fill it without taking a lock.
    /// </summary>
    private ConcurrentDictionary<string, bool> _FormatSpecHasPrec = null;
    /// <summary>
    /// Memoized results of FormatSpecHasEnums, keyed the same way.
    /// </summary>
    private ConcurrentDictionary<string, bool> _FormatSpecHasEnums = null;
    /// <summary>
    /// Guards the add and remove of config extensions during ImportXml and ExportXml.
    /// </summary>
    private object m_ImportExportCfgExtensionSync = new Object();

    static EgdMasterSymbolTable()
    {
      // Registers the root element so that the XML reader can build this type from a document.
      XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdMasterSymbolTable), XmlElementName);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public EgdMasterSymbolTable()
    {
      // Set field name prefix used when writing CSV files.
      m_FormatSpecificationSets.CsvColumnDescriptorNamePrefix = "Master";

      // Non-null defaults let ExportXml read Count and the other members without null checks.
      m_AlarmClasses = new EgdAlarmClasses();
      m_HmiResources = new EgdHmiResources();
      m_EgdPlantAreas = new EgdPlantAreas();
      m_SoundListContainer = new EgdSoundListContainer();
      m_AlarmStateDefinitionsList = new EgdAlarmStateDefinitionsList();

      m_UsersAndRoles = new LogonSecurityPcode();
      m_RSyslogServer = new RSyslogServerInfo();
      m_AlarmSymbolsAndFeatures = new EgdAlarmSymbolsAndFeatures();

      // InvariantCulture comparison is case-sensitive, so "Temp" and "temp" are cached as separate
      // entries.
      this._FormatSpecHasPrec = new ConcurrentDictionary<string, bool>(StringComparer.InvariantCulture);
      this._FormatSpecHasEnums = new ConcurrentDictionary<string, bool>(StringComparer.InvariantCulture);
    }

    /// <summary>
    /// Clone a symbol table.
    /// </summary>
    /// <returns></returns>
    public IEgdMasterSymbolTable Clone()
    {
      // Starts from a fully constructed table so every field begins at its default before Copy
      // runs.
      EgdMasterSymbolTable st = new EgdMasterSymbolTable();
      st.Copy(this);
      return st;
    }

    /// <summary>
    /// The master alarm classes available to define UIAlarms symbols
    /// </summary>
    public IEgdAlarmClasses AlarmClasses
    {
      // Import reads into this object in place, so a reference taken from here stays valid after
      // ImportXml.
      get { return m_AlarmClasses; }
    }

    /// <summary>
    /// Master alarm symbols and features; import reads into this object in place rather than
    /// replacing it.
    /// </summary>
    public IAlarmSymbolsAndFeatures AlarmSymbolsFeatures
    {
      get { return m_AlarmSymbolsAndFeatures; }
    }

    /// <summary>
    /// The master HMI resources
    /// </summary>
    public IEgdHmiResources HmiResources
    {
      get { return m_HmiResources; }
    }

    /// <summary>
    /// The master plant areas
    /// </summary>
    public IEgdPlantAreas PlantAreas
    {
      // ImportXml replaces this object when a MasterPlantAreas extension has content, so a
      // reference taken earlier won't show the imported areas.
      get { return m_EgdPlantAreas; }
    }

    public IEgdSoundListContainer SoundListContainer
    {
      // Replaced by a new object when a MasterSoundDefinitions extension with content is imported.
      get { return m_SoundListContainer; }
    }
    

    /// <summary>
    /// The master alarm class definitions available to define UIAlarms symbols
    /// </summary>
    public IEgdAlarmStateDefinitionsList AlarmStateDefinitionList
    {
      // Replaced by a new object when a MasterAlarmStateDefinitionsList extension with content is
      // imported.
      get { return m_AlarmStateDefinitionsList; }
    }

    /// <summary>
    /// When this symbol table is written as XML, this attribute is written as the root element.
    /// </summary>
    public override EgdConfigDocType DocType
    {
      get { return EgdConfigDocType.MasterSymbolTable; }
    }

    /// <summary>
    /// The master /bin/viewprojectusers.xml and rolesAndAcl.xml information for logon security
    /// </summary>
    public LogonSecurityPcode UsersAndRoles
    {
      get { return this.m_UsersAndRoles; }
    }

    /// <summary>
    /// The master RSyslog server
    /// </summary>
    public RSyslogServerInfo RSyslogInfo
    {
      get { return this.m_RSyslogServer; }
    }

    /// <summary>
    /// Import the header information (all attributes) from an XmlElement
    /// </summary>
    /// <param name="reader"></param>
    /// <returns>the element name or NULL is incorrect element</returns>
    public IStandardEgdXmlDocument ImportHeaderFromXml(IXmlTextReaderEx reader)
    {
      // Only the root element's name and attributes are read here. If the root is another element,
      // the mismatch is reported and null is returned, and a missing first element also yields
      // null.
      string firstElementName = reader.FirstChild();
      if (firstElementName != null)
      {
        if (firstElementName != XmlElementName)
        {
          reader.ReportIncorrectClassType(firstElementName, XmlElementName, GetType());
          return null;
        }

        // This is the element we are reading, process the XmlAttributes
        this.ImportXmlAttributes(reader);

        return (this);
      }

      return null;  // Header read failed
    }

    /// <summary>
    /// Import any extended data for this object type.  Do not import standard XML attributes.
    /// </summary>
    /// <param name="reader"></param>
    public override object ImportXml(IXmlTextReaderEx reader)
    {
      // The base import runs first, and the extension handling below works on whatever
      // ConfigExtensions holds afterwards.
      base.ImportXml(reader);
      if (this.HasConfigExtensions)
      {
        lock(m_ImportExportCfgExtensionSync)
        {
          // One handler serves every inner read below; it clears the error flag on OK events from
          // reading a standalone string.
          XmlReaderEventHandler eventHandler = new XmlReaderEventHandler(OnCfgExtensionReaderEvent);
          // Removing from ConfigExtensions inside the foreach would change the collection being
          // enumerated, so matches are gathered here and removed after the loop.
          List<IEgdConfigExtension> removalList = new List<IEgdConfigExtension>();

          foreach (IEgdConfigExtension cfgExt in this.ConfigExtensions)
          {
            // Each branch needs both the extension code and the GE config namespace. An extension
            // with a known code but another company is left in the list untouched.
            if ((cfgExt.ExtensionCode == "MasterAlarms") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              // An empty extension is not parsed, but it is still removed below, so the current
              // object keeps its contents.
              if (cfgExt.InnerXml != "")
              {
                // Assign base type to m_AlarmClasses as reading clears collection; need to keep reference to list.
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, (IXmlSerializable)m_AlarmClasses);
              }

              cfgExt.InnerXml = "";
              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "MasterHmiResources") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                // Conversion from or to interface is ONLY allowed in this direction.
                // (e.g. m_HmiResources = (EgdHmiResources)m_HmiResources is NOT allowed as it circumvents use of a factory to create the object.)
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, (IXmlSerializable)m_HmiResources);
              }

              cfgExt.InnerXml = "";
              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "MasterPlantAreas") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                // A fresh object replaces the current one before reading, so imported areas are
                // not merged with earlier ones.
                this.m_EgdPlantAreas = new EgdPlantAreas();
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, (IXmlSerializable)this.m_EgdPlantAreas);
                cfgExt.InnerXml = "";
              }

              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "MasterSoundDefinitions") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                this.m_SoundListContainer = new EgdSoundListContainer();
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, m_SoundListContainer);
                cfgExt.InnerXml = "";
              }

              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "SystemInfo") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                // The system info is named after this table's current m_Name.
                this.m_SysInfo = new BrabeLorSystemInfo(this.m_Name);
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, m_SysInfo);
                cfgExt.InnerXml = "";
              }

              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "MasterAlarmStateDefinitionsList") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                this.m_AlarmStateDefinitionsList = new EgdAlarmStateDefinitionsList();
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, (IXmlSerializable)this.m_AlarmStateDefinitionsList);
                cfgExt.InnerXml = "";
              }

              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "MasterLogonSecurity") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                // Decrypted with the same false flag that ExportXml passes to CryptString, so an
                // exported table reads back.
                string decryptedXml = XmlDocWriter.DecryptString(cfgExt.InnerXml, false);
                this.m_UsersAndRoles = new LogonSecurityPcode();
                XmlDocReader.ReadString(decryptedXml, eventHandler, m_UsersAndRoles);
                cfgExt.InnerXml = "";
              }

              removalList.Add(cfgExt);
            }
            else if ((cfgExt.ExtensionCode == "RSyslogInfo") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                string decryptedXml = XmlDocWriter.DecryptString(cfgExt.InnerXml, false);  // RSyslogServerInfo is ALWAYS encrypted
                this.m_RSyslogServer = new RSyslogServerInfo();
                XmlDocReader.ReadString(decryptedXml, eventHandler, m_RSyslogServer);
                cfgExt.InnerXml = "";
              }

              removalList.Add(cfgExt);
            }

            // A separate if rather than part of the else-if chain. Because the codes differ, at
            // most one branch still matches a given extension, and this object is read in place.
            if ((cfgExt.ExtensionCode == "AlarmSymbolsAndFeatures") && (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace))
            {
              if (cfgExt.InnerXml != "")
              {
                XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, (IXmlSerializable)this.m_AlarmSymbolsAndFeatures);
              }

              cfgExt.InnerXml = "";
              removalList.Add(cfgExt);
            }
          }
            
          // Removal happens only after enumeration has finished.
          foreach (IEgdConfigExtension cfgExt in removalList)
          {
            this.ConfigExtensions.Remove(cfgExt);
          }

          // Runs after the whole loop, so alarm classes and plant areas are already imported
          // whatever their order in the list. The cast needs m_AlarmClasses to be an
          // EgdAlarmClasses, or it throws InvalidCastException.
          if (this.m_SysInfo != null)
          {
            this.m_SysInfo.InitAlarmSystemSymbols(((EgdAlarmClasses)this.m_AlarmClasses).ConfiguredPriorities, this.PlantAreas);
          }
        }
      }

      return this;
    }
    /// <summary>
    /// Delegates to the system info, using the configured alarm priorities. When no system info
    /// exists, an empty dictionary is returned, so callers can iterate without a null check.
    /// </summary>
    public Dictionary<string, EgdSymbol> AddAlarmSymbolsForDevices(List<string> deviceNames)
    {
      Dictionary<string, EgdSymbol> dict;
      if (this.m_SysInfo != null)
        dict = this.m_SysInfo.AddAlarmSystemSymbolsForDevices(deviceNames, ((EgdAlarmClasses)this.m_AlarmClasses).ConfiguredPriorities);
      else
        dict = new Dictionary<string, EgdSymbol>();
      return dict;
    }

    /// <summary>
    /// Mirrors AddAlarmSymbolsForDevices: with m_SysInfo null, a list such as ["D1"] yields an
    /// empty dictionary.
    /// </summary>
    public Dictionary<string, EgdSymbol> RemoveAlarmSymbolsForDevices(List<string> deviceNames)
    {
      Dictionary<string, EgdSymbol> dict;
      if (this.m_SysInfo != null)
        dict = this.m_SysInfo.RemoveAlarmSymbolsForDevices(deviceNames);
      else
        dict = new Dictionary<string, EgdSymbol>();
      return dict;
    }

    /// <summary>
    /// Unlike the call at the end of ImportXml, this passes null instead of the plant areas.
    /// </summary>
    public void InitAlarmSymbols()
    {
      if (this.m_SysInfo != null)
      {
        this.m_SysInfo.InitAlarmSystemSymbols(((EgdAlarmClasses)this.m_AlarmClasses).ConfiguredPriorities, null);
      }
    }
    
    /// <summary>
    /// Get system information from the master symbol table
    /// </summary>
    public BrabeLorSystemInfo GeSystemInfo
    {
      // Lazy creation: an existing m_SysInfo is returned as is. Otherwise a new one is made and
      // filled from the first matching SystemInfo extension still in the list, which happens when
      // ImportXml has not consumed it. Once created here it is non-null, so the next ExportXml
      // writes a SystemInfo extension even if none was present.
      get
      {
        if (this.m_SysInfo == null)
        {
          this.m_SysInfo = new BrabeLorSystemInfo(this.m_Name);
          if (this.HasConfigExtensions)
          {
            foreach (IEgdConfigExtension cfgExt in this.ConfigExtensions)
            {
              if ((cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace) &&
                  (cfgExt.ExtensionCode == "SystemInfo"))
              {
                try
                {
                  XmlReaderEventHandler eventHandler = new XmlReaderEventHandler(OnCfgExtensionReaderEvent);

                  XmlDocReader.ReadString(cfgExt.InnerXml, eventHandler, m_SysInfo);
                }
                catch (Exception ex)
                {
                  // A parse failure is traced and swallowed, and the possibly partly filled object
                  // is kept and returned.
                  CoeTrace.WriteLineIf(CoeTrace.TraceError,
                    "Error reading config extension for GE System Info.  Exeception was:  " + ex.ToString());
                }
                // Only the first matching extension is read; later ones are ignored.
                return this.m_SysInfo;
              }
            }
          }
        }
        return this.m_SysInfo;
      }
    }

    private void OnCfgExtensionReaderEvent(object obj, IXmlReaderEventArgs args)
    {
      // Other reasons leave the event arguments unchanged.
      if (args.Reason == XmlEventReason.OK)
      {
        // No error occurred, but XmlTextReader will try to read next node for this element.  Because readString is used,
        // this causes it to increment after the last node in the XmlDocument and an exception is generated.
        args.IsError = false;
      }
    }

    /// <summary>
    /// Export any extended information for this symboltable.  This call is does NOT include
    /// any of the standard XML attributes.
    /// </summary>
    /// <param name="writer"></param>
    public override void ExportXml(IXmlTextWriterEx writer)
    {
      // Held around the whole rebuild of the extensions, but not around base.ExportXml.
      lock (m_ImportExportCfgExtensionSync)
      { 
        if (this.HasConfigExtensions)
        {
          // Remove the elements this class creates on export so they don't get duplicated
          ArrayList al = new ArrayList();
          foreach (IEgdConfigExtension cfgExt in this.ConfigExtensions)
          {
            // Only GE config namespace extensions are candidates; extensions from other companies
            // pass through to the base export unchanged.
            if (cfgExt.Company == EgdSymbolTableBase.GeEgdConfigNameSpace)
            {
              if ((cfgExt.ExtensionCode == "MasterAlarms") ||
                  (cfgExt.ExtensionCode == "MasterHmiResources") ||
                  (cfgExt.ExtensionCode == "MasterPlantAreas") ||
                  (cfgExt.ExtensionCode == "MasterSoundDefinitions") ||
                  (cfgExt.ExtensionCode == "SystemInfo") ||
                  (cfgExt.ExtensionCode == "MasterAlarmStateDefinitionsList") ||
                  (cfgExt.ExtensionCode == "MasterLogonSecurity") ||
                  (cfgExt.ExtensionCode == "RSyslogInfo") ||
                  (cfgExt.ExtensionCode == "AlarmSymbolsAndFeatures"))
              {
                al.Add(cfgExt);
              }
            }
          }
          foreach (IEgdConfigExtension cfgExt in al)
          {
            this.ConfigExtensions.Remove(cfgExt);
          }
        }

        // Each extension is written only when its object has content. With zero alarm classes, no
        // MasterAlarms extension is written, and on the next import the constructor's empty
        // default stays in place.
        if (m_AlarmClasses.Count > 0)
        {
          IEgdConfigExtension AlarmsCfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "MasterAlarms");
          AlarmsCfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_AlarmClasses, null, false);
        }

        if (m_HmiResources.Count > 0)
        {
          IEgdConfigExtension HmiResourcesCfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "MasterHmiResources");
          HmiResourcesCfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_HmiResources, null, false);
        }

        if (m_EgdPlantAreas.Areas.Count > 0)
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "MasterPlantAreas");
          cfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_EgdPlantAreas, null, false);
        }

        if (m_SoundListContainer.SoundList.Count > 0)
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "MasterSoundDefinitions");
          cfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_SoundListContainer, null, false);
        }

        // Written whenever the object exists, including one created lazily by GeSystemInfo.
        if (this.m_SysInfo != null)
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "SystemInfo");
          cfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_SysInfo, null, false);
        }

        if (m_AlarmStateDefinitionsList.Count > 0)
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "MasterAlarmStateDefinitionsList");
          cfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_AlarmStateDefinitionsList, null, false);
        }

        // Written if there is any role or user, or if service accounts are allowed; the XML is
        // encrypted before it is stored.
        if ((this.m_UsersAndRoles.Roles.Count > 0) || (this.m_UsersAndRoles.Users.Count > 0) || (this.m_UsersAndRoles.AllowServiceAccounts == true))
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "MasterLogonSecurity");
          string rawXml = XmlDocWriter.WriteToString(this.m_UsersAndRoles, null, false);
          cfgExt.InnerXml = XmlDocWriter.CryptString(rawXml, false);
        }

        // A syslog server counts as configured only when its address differs from the empty
        // string; its XML is then encrypted like the logon security.
        if (this.m_RSyslogServer.RSyslogIPAddress != string.Empty)
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "RSyslogInfo");
          string rawXml = XmlDocWriter.WriteToString(this.m_RSyslogServer, null, false);
          cfgExt.InnerXml = XmlDocWriter.CryptString(rawXml, false);
        }

        // Nothing in this class sets this field to null after construction, so this extension is
        // normally written on every export.
        if(this.m_AlarmSymbolsAndFeatures != null)
        {
          IEgdConfigExtension cfgExt = this.ConfigExtensions.Add(EgdSymbolTableBase.GeEgdConfigNameSpace, "AlarmSymbolsAndFeatures");
          cfgExt.InnerXml = XmlDocWriter.WriteToString(this.m_AlarmSymbolsAndFeatures, null, false);
        }
      }


      // Called last, so the base export sees the rebuilt ConfigExtensions.
      base.ExportXml(writer);
    }

    /// <summary>
    /// True when another specification in the same set has a different precision than the named
    /// one. For a set A(2), B(2), C(0), asking for A finds C and caches true; if all are 2, false
    /// is cached. Null or empty names return false, and unknown names return false without caching,
    /// so they are looked up again each time.
    /// </summary>
    public bool FormatSpecHasPrecision(string formatSpecName)
    {
      if (string.IsNullOrEmpty(formatSpecName))
        return false;
      bool returnVal;
      if (this._FormatSpecHasPrec.TryGetValue(formatSpecName, out returnVal))
        return returnVal;
      else
      {
        IEgdFormatSpecification egdFormat = this.FormatSpecificationSets.GetFormatSpecification(formatSpecName);
        IEgdFormatSpecificationSet versionFormat;
        if (egdFormat != null)
        {
          int egdPrec = egdFormat.Precision;
          versionFormat = egdFormat.FormatSpecificationSet;
          foreach (IEgdFormatSpecification item in versionFormat)
          {
            // Reference comparison skips the named specification itself rather than comparing
            // names.
            if (!object.ReferenceEquals(item, egdFormat))
            {
              if (item.Precision != egdPrec)
              {
                this._FormatSpecHasPrec[formatSpecName] = true;
                return true;
              }
            }
          }
          this._FormatSpecHasPrec[formatSpecName] = false;
        }
        // Reached both after caching false and when the name is not found, which is not cached.
        return false;
      }
    }

    /// <summary>
    /// Determines if the specified format specification (or a symbol in the specification set) has enumerations defined.
    /// </summary>
    /// <param name="formatSpecName">The name of the format specification to look for.</param>
    /// <returns>TRUE if the specification has enumerations defined OR if a symbol in that specification has one or more
    /// enumerations defined.
    /// </returns>
    public bool FormatSpecHasEnums(string formatSpecName)
    {
      // Same pattern as FormatSpecHasPrecision: null, empty and unknown names return false, and
      // unknown names are not cached.
      if (string.IsNullOrEmpty(formatSpecName))
        return false;
      bool returnVal;
      if (this._FormatSpecHasEnums.TryGetValue(formatSpecName, out returnVal))
        return returnVal;
      else
      {
        IEgdFormatSpecification egdFormat = this.FormatSpecificationSets.GetFormatSpecification(formatSpecName);
        IEgdFormatSpecificationSet versionFormat;
        if (egdFormat != null)
        {
          // The spec's own enumerations are checked first, so the set is scanned only when it has
          // none.
          if (egdFormat.HasEnumerations)
          {
            this._FormatSpecHasEnums[formatSpecName] = true;
            return true;
          }
          versionFormat = egdFormat.FormatSpecificationSet;
          // For a set A (no enums), B (enums), asking for A scans the set, finds B and caches
          // true.
          foreach (IEgdFormatSpecification item in versionFormat)
          {
            if (!object.ReferenceEquals(item, egdFormat))
            {
              if (item.HasEnumerations)
              {
                this._FormatSpecHasEnums[formatSpecName] = true;
                return true;
              }
            }
          }
          this._FormatSpecHasEnums[formatSpecName] = false;
        }
        // Reached after caching false, or when the name is unknown and nothing was cached.
        return false;
      }
    }
  }
}
