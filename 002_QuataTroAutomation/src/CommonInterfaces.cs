using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// MarshalAs LPWStr marshals szItemID as a pointer to a null-terminated UTF-16 string when the
    /// struct crosses to unmanaged code.
    /// </summary>
    public struct stringMarshaller
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string szItemID;
    }

    /// <summary>
    /// Flags with READ = 1 and WRITE = 2, so READ | WRITE = 3 selects items that are both readable
    /// and writeable.
    /// </summary>
    [Flags]
    public enum tagOPCACCESSFILTERTYPE
    {
        // this enumerated type will help determine whether an item is 
        // readable, writeable, or both.
        OPC_ACCESS_TYPE_READ = 1,	// item is readable
        OPC_ACCESS_TYPE_WRITE = 2	// item is writeable
    }

    /// <summary>
    /// Backed by short, so the underlying value is 16 bits wide when marshalled.
    /// </summary>
    public enum tagOPCBROWSEDIRECTION : short
    {
        OPC_BROWSE_UP = 1,	// Browse only up 1 level
        OPC_BROWSE_DOWN = 2,
        OPC_BROWSE_TO = 3
    }

    public enum tagOPCBROWSEFILTER : short
    {
        OPC_BROWSE_FILTER_ALL = 1, // Return all names
        OPC_BROWSE_FILTER_BRANCHES = 2, // Return only branches
        OPC_BROWSE_FILTER_ITEMS = 3
    }

    public enum tagOPCBROWSETYPE : short
    {
        OPC_BRANCH = 1,  // this node is just a "usefull" grouping of leaves or branches
        OPC_LEAF = 2,   // a tagOPCleaf that is a end node in the tree
        OPC_FLAT = 3,   // all the end nodes from the root of the tree are OPC items
        OPC_NOTIFIER = 4,	// Identifies the top of an Event Only Namespace (Flat or Hierarchal)
        OPC_EVENTSOURCE = 5,	// Identifies the tagOPCleaf of an Event Only Namespace
        OPC_CHILDREN = 6,
        OPC_SUBTYPES = 7

    }


    public enum tagOPCNAMESPACETYPE : short        // ways to organize the name space in OPC 
    {
        OPC_NS_HIERARCHIAL = 1,	// client can browse leaves and branches create custom views
        OPC_NS_FLAT = 2   // only leaves, static view of OPC items can contain '.' format, 
        // '.' has no significance to the server i.e. it is not a branch.
    }
}
namespace QuataTro.Util
{
    /// <summary>
    /// Delegate for dialog that updates status of operation when reading from Compact Flash.
    /// </summary>
    public delegate bool CompactFlashProgressDlg(long TotalRead, long TotalSize);
}
namespace QuataTro.Automation
{
    // X.509 Certificate types as defined in IEC 61850-6 (may be added to in the future)
    public enum X509CertificateType
    { User, Service, Application}

    public enum XmlFileAbleTechnique
    {
        Normal,
        Reflection,
        MsXmlSerialization,
        MsSoap
    }

    public enum UserStructureIdentifier : ushort
    {
        ChannelDiagnosis = 0x8000,
        ExtendedChannelDiagnosis = 0x8002,
        QuaifiedChannelDiagnosis = 0x8003,
        MaintenanceItem = 0x8100
    }

    /// <summary>
    /// INVALID_VALUE is 0, so a zeroed or default SysConfigState reads as invalid until set.
    /// </summary>
    public enum SysConfigState : ushort
    {
        INVALID_VALUE = 0x0000,
        CONFIG_STATE_POWER_UP = 0x0001,
        CONFIG_STATE_LOADING = 0x0002,
        CONFIG_STATE_ONLINE = 0x0003,
        CONFIG_STATE_FAILED = 0x0004,
        CONFIG_STATE_SHUTDOWN = 0x0005,
        CONFIG_STATE_STALLED = 0x0006
    }

    public enum StorageType
    {
        Firmware = 1,
        ActiveConfiguration = 2,
        BackupConfiguration = 3,
        ProductWebPages = 4,
        AutoConfiguration = 5
    }

    /// <summary>
    /// Flags on a ushort; bits may combine, e.g. Healthy | TruncatedData = 0x0005.
    /// </summary>
    [Flags]
    public enum VarHealthFlag : ushort
    {
        /// <summary>
        /// NotAvailable is 0, so HasFlag(NotAvailable) is always true; test for it by equality
        /// instead.
        /// </summary>
        NotAvailable = 0x000,
        Healthy = 0x001,
        BadDataInPDU = 0x0002,
        TruncatedData = 0x0004,
        TimedOut = 0x0008,
        BadMinorSig = 0x0010,
        BadMajorSig = 0x0020,
        InvTimestamp = 0x0040,
        BadOnExchange = 0x0080,
    }

    public delegate void XmlReaderEventHandler(object sender, IXmlReaderEventArgs e);

    public enum XmlEventReason
    {
        UnrecognizedElement = 0,
        MissingAttribute = 1,
        IncorrectDataType = 2,
        IncorrectClassType = 3,
        CaughtException = 4,
        ValidationError = 5,
        Informational = 6,
        Warning = 7,
        NotStarted = 8,
        OK = 9,
        ParseException = 10,
        RootElement = 11,
        UnreadElementName = 12,
        UnrecognizedRootAttribute = 13
    }

    public enum WorkstationStFeatureControlAction
    {
        None = 0,
        Start = 1,
        Stop = 2,
        IsRunning = 3
    }

    public enum WorkstationStErrorLevel
    {
        OK = 0,
        Warning = 1,
        Error = 2
    }

    public enum WorkstationServiceCommands
    {
        OpcUnRegisterServer = 151
    }

    public enum WorkstationServerLogTypes
    {
        NoLog = 0,
        AlarmUserLog = 1,
        AlarmDebugLog = 2,
        WorkstationServer = 3,
        AlarmDebugLogBackup = 4
    }

    /// <summary>
    /// Numbered values match the speed in megabits, e.g. TenMBit = 10; Auto, Slow and Other use the
    /// small codes 0 to 2 outside that range.
    /// </summary>
    public enum WireSpeed
    {
        Auto = 0,
        Slow = 1,
        Other = 2,
        TenMBit = 10,
        HundredMBit = 100
    }

    public delegate void VersionEventHandler(object sender, VersionEventArgs e);
    
    /// <summary>
    /// Members are implicit 0, 1, 2, so the default value is True, not Unknown.
    /// </summary>
    public enum Tristate
    {
        True,
        False,
        Unknown
    }

    public enum TypeOfProtocol
    {
        UnKnown,
        Egd,
        ModbusSlave
    }

    public enum TestMessageStatus
    {
        NoNewInfo,
        NewInfo,
        Complete
    }


    public enum TimeCodes
    {
        IRIG_B_Modulated = 0,
        IRIG_B_LevelShifted = 1,
        IRIG_A_Modulated = 2,
        IRIG_A_LevelShifted = 3,
        NASA_36_Modulated = 4,
        NASA_36_LevelShifted = 5,
        IEEE_1344_Modulated = 6,
        IEEE_1344_LevelShifted = 7,
        OnePulsePerSecond = 8,
        Flywheel = 9
    }

    public enum TimeCardTypes
    {
        None = 0,
        BC635 = 1
    }

    public enum TssFunction
    {
        NtpServer = 0,
        NtpPeer = 1,
        NtpClient = 2
    }

    public enum TssOptionStates
    {
        Disabled = 0,
        Enabled = 1
    }

    public enum TssTimeCard
    {
        TPro,
        TProM,
        TSat,
        Bc635,
        Bc637
    }

    public enum TssTimebase
    {
        UTC,
        Local
    }

    public enum TssTimecode
    {
        IrigBModulated,
        IrigBLevelShifted,
        Nasa36
    }

    public enum SingleValueCode
    {
        GetValueBefore = 1,
        GetValueAfter = 2,
        GetInterpolatedValue = 3
    }

    /// <summary>
    /// There is no value 2; a cast from 2 yields an unnamed SubmitStatus, so code checking status
    /// must not assume only the named values occur.
    /// </summary>
    public enum SubmitStatus
    {
        Cancelled = 0,
        Succeeded = 1,
        Failed = 3
    }

    /// <summary>
    /// Byte-backed, so any value must fit in 0 to 255.
    /// </summary>
    public enum SoundType : byte
    {
        WaveFile = 0,
        Tone = 1,
        Voice = 2
    }


    public delegate void ServerShutdownOccurredHandler(object sender, ServerShutdownOccurredEventArgs e);
    public delegate void SearchResultsEventHandler(object sender, SearchResultsEventArgs args);
    public delegate void UpdatedListEvent(ILiveClientList list, UpdateListEventArgs updateArgs);
    public delegate void UpdateLiveComponentStatus(ILiveComponentStatusList list, IComponentStatusList status);

    /// <summary>
    /// Only the first member is explicit; the rest follow as 1, 2 and 3, so inserting a member
    /// shifts the numbers of all later ones.
    /// </summary>
    public enum ThemeFileUpdateResults
    {
        LocalFileIsPresentAndMatchingServerFile = 0,
        LocalFileIsMissingAndMatchingEmptyServer,
        LocalFileWasUpdatedFromNewerServerFile,
        ErrorOccurredWhenAttemptingToUpdateFromServer,
    }

    public enum SecurityState : uint
    {
        /// <summary>
        /// Unknown is 100, not 0, so a zeroed or default SecurityState reads as Open rather than
        /// Unknown; explicit initialization is needed to start in the Unknown state.
        /// </summary>
        Unknown = 100, //unknown can be because of an error or not been set
        Open = 0, // readonly, unstructured
        Negotiating = 1, // read native profibus, readonly unstructured
        GETTING_CA_CERT = 2, // readonly, unstructured
        ENROLLING = 3, //readonly, unstructured
        GETTING_CA_CRL = 4,
        Authenticated = 5, // read native profibus r/w Structured
        Secure = 6 //read secure
    }

    /// <summary>
    /// Flags on an int; options combine by OR, e.g. MatchCase | IncludeNotes | DeviceScope = 0x13.
    /// New members need an unused single bit, the next being 0x800.
    /// </summary>
    [Flags]
    public enum SearchOptions
    {
        MatchCase = 0x01,
        IncludeNotes = 0x02,
        IncludeLibraries = 0x04,
        SystemScope = 0x08,
        DeviceScope = 0x10,
        CurrentLocationScope = 0x20,
        OpenComponentsScope = 0x40,
        IncludeDiagrams = 0x80,
        ForReplace = 0x100,
        TopLevel = 0x200,
        IncludeSecondLanguageNotes = 0x0400
    }

        /// <summary>
        /// InitNew is 0, so it is the value when no other bit is set; Backwards and
        /// InitNewAndSelected are single bits that can be OR'd with it.
        /// </summary>
        public enum SdiOnlineLoadExecInitFlags
    {
        InitNew = 0,
        InitAll = 1,
        Backwards = 2,
        InitNewAndSelected = 4
    } 

    /// <summary>
    /// Numeric values are explicit; keep them unchanged, since the number identifies the style
    /// wherever it is stored or compared.
    /// </summary>
    public enum SdiDownloadStyle : int
    {
        None = 0,
        Offline = 1,
        Online = 2,
        Switchback = 3,
        Firmware = 4,
        Ddr = 5,
        Flash = 6,
        Parameter = 7,
        WebDocument = 8,
        DualOnline = 9,
        AutoConfig = 10,
        OnlineIncremental = 11,
        BootLoader = 12,
        DualOnlineIncremental = 13,
        DeviceBackup = 14,
        DspParameter = 15,
        WorkstationFeature =16,
        RamFs = 17
    }
}
namespace QuataTro.Util
{
    public interface IFloatingControlComponent
    {
        System.Windows.Forms.Control GetActiveControl();
    }
}
