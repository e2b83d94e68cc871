/*
 * Named codes shared across alarms, logs, configuration, health and historian data, grouped by
 * region. Most are ordinal codes, while AlarmTypes, AnalogEventStatus and BooleanEventStatus are
 * [Flags] sets of single bits meant to be ORed together. Several declare byte, short, ushort or
 * uint as their base type, which fixes the range a cast value must fall in. There is no logic
 * here, so each member's number is its whole contract: renumbering one changes what every user of
 * it sees.
 */
using System;
using System.ComponentModel;

namespace QuataTro.Automation
{
	#region Alarms

	/// <summary>
	/// Each member keeps its operator symbol in a DescriptionAttribute, so display text such as
	/// "&lt;=" for LessThanOrEqualTo comes from the attribute rather than from the member name.
	/// </summary>
	public enum AlarmConditionComparison
	{
		[Description("<")]
		LessThan = 0,
		[Description("<=")]
		LessThanOrEqualTo = 1,
		[Description("=")]
		EqualTo = 2,
		[Description(">")]
		GreaterThan = 3,
		[Description(">=")]
		GreaterThanOrEqualTo = 4,
		[Description("!=")]
		NotEqual = 5
	}

	/// <summary>
	/// Values run without gaps from 0 up to Undefined at 45; a ushort above 45 cast to this type is
	/// not a named member, and Enum.IsDefined returns false for it.
	/// </summary>
	public enum AlarmParameter : ushort
	{
		HHH = 0,
		HHH_SP = 1,
		HHH_T = 2,
		HH = 3,
		HH_SP = 4,
		HH_T = 5,
		H = 6,
		H_SP = 7,
		H_T = 8,
		L = 9,
		L_SP = 10,
		L_T = 11,
		LL = 12,
		LL_SP = 13,
		LL_T = 14,
		LLL = 15,
		LLL_SP = 16,
		LLL_T = 17,
		BQ = 18,
		DH = 19,
		DH_SP = 20,
		DH_C = 21,
		DH_T = 22,
		DH_Y = 23,
		RH = 24,
		RH_SP = 25,
		RH_T = 26,
		RH_Y = 27,
		HYST = 28,
		INH = 29,
		NORMAL = 30,
		ALARMED = 31,
		LOCKED = 32,
		OVERRIDE = 33,
		Unshelve = 34,
		BIT_BYTE = 35,
		BIT_SHORT = 36,
		BIT_INT = 37,
		BYTE_MIN = 38,
		BYTE_MAX = 39,
		BYTE_SPREAD = 40,
		SHORT_MIN = 41,
		SHORT_MAX = 42,
		SHORT_SPREAD = 43,
		INT_MIN = 44,
		Undefined = 45
	}

	/// <summary>
	/// Starts at 1, so default(AlarmReasonCode), which is 0, names no member. The same names carry
	/// other numbers in TciReasonCodes, such as Acknowledged 4 here and 7 there, so converting
	/// between them needs a member-by-member map, not a cast.
	/// </summary>
	public enum AlarmReasonCode : byte
	{
		StateTransition = 1,
		Locked = 2,
		Unlocked = 3,
		Acknowledged = 4,
		Unacknowledged = 5,
		WasReset = 6,
		Dump = 7,
		Silenced = 8,
		Unsilenced = 9,
		Overriden = 10,
		OverrideRemoved = 11,
		Deleted = 12,
		OutOfService = 13,
		InService = 14,
		Shelved = 15,
		Unshelved = 16
	}

	public enum AlarmShelving
	{
		Disabled = 0,
		Enabled = 1,
		Undefined = 2
	}

	public enum AlarmSortMethods
	{
		Option1 = 0,
		Option2 = 1
	}

	public enum AlarmSymbolShapes : byte
	{
		Triangle = 0,
		Square = 1,
		Diamond = 2,
		Circle = 3,
		Pentagon = 4,
		Star = 5,
		Yield = 6,
		HomePlate = 7,
		None = 8,
		CornerTriangle = 9
	}

	/// <summary>
	/// NoAlarms (0) is the empty set; kinds combine with |, e.g. ProcessAlarms | Events = 0x01 |
	/// 0x04 = 0x05, and one kind is tested with (value &amp; Events) != 0.
	/// </summary>
	[Flags]
	public enum AlarmTypes
	{
		NoAlarms = 0x00,
		ProcessAlarms = 0x01,
		DiagnosticAlarms = 0x02,
		Events = 0x04,
		Soes = 0x08,
		Holds = 0x10
	}

	public enum AlarmViewerLiveAlarmDisplayModes : byte
	{
		LiveStandardFilteredDisplay = 0,
		LiveDynamicPriorityDisplay = 1,
		LiveShelvedAlarmDisplay = 2,
		LiveOutOfServiceDisplay = 3
	}

	/// <summary>
	/// Bits 0x10 and 0x20 are named Spare, and 0x10000 and 0x20000 hold OutOfService and Shelved,
	/// the same positions BooleanEventStatus uses, so those two can be tested with one mask on
	/// either kind of status word.
	/// </summary>
	[Flags]
	public enum AnalogEventStatus : uint
	{
		Alarmed = 0x00000001,
		Acknowledged = 0x00000002,
		Locked = 0x00000004,
		Silenced = 0x00000008,
		Spare1 = 0x00000010,
		Spare2 = 0x00000020,
		Inhibit = 0x00000040,
		H = 0x00000080,
		HH = 0x00000100,
		HHH = 0x00000200,
		L = 0x00000400,
		LL = 0x00000800,
		LLL = 0x00001000,
		RateLimit = 0x00002000,
		DeviationLimit = 0x00004000,
		BadQuality = 0x00008000,
		OutOfService = 0x00010000,
		Shelved = 0x00020000
	}

	public enum AutoReset
	{
		Disabled = 0,
		Enabled = 1,
		Undefined = 2
	}

	/// <summary>
	/// Alarmed through Silenced (0x01 to 0x08) match AnalogEventStatus bit for bit, but from 0x10
	/// upward the bits differ, e.g. 0x80 is Inhibit here and H there, so a status word must be read
	/// with the enum of its own event kind.
	/// </summary>
	[Flags]
	public enum BooleanEventStatus : uint
	{
		Alarmed = 0x00000001,
		Acknowledged = 0x00000002,
		Locked = 0x00000004,
		Silenced = 0x00000008,
		HoldOverridden = 0x00000010,
		Value = 0x00000020,
		Direction = 0x00000040,
		Inhibit = 0x00000080,
		AlarmOrHold = 0x00000100,
		EventOrHold = 0x00000200,
		OutOfService = 0x00010000,
		Shelved = 0x00020000
	}

	public enum EventType : byte
	{
		ProcessAlarm = 0,
		Event = 1,
		SOE = 2,
		Fault = 3,
		Diagnostic = 4,
		Hold = 5
	}

	public enum FaultSortOrder : byte
	{
		Ascending = 1,
		Descending = 2,
		None = 3
	}

	#endregion

	#region Logs

	public enum CELFilterType : uint
	{
		LogRange = 0,
		Time = 1,
		TimeAndNumberOfEntries = 2,
		SequenceNumberAndNumberOfEntries = 3
	}

	public enum CELLogFileToRead : uint
	{
		CommandLog = 1,
		EventLog = 2
	}

	public enum ChangeLogEntryType
	{
		Change = 0,
		Undo = 1,
		Redo = 2,
		NonUndoable = 3
	}

	/// <summary>
	/// Info, Error and Warning have the same numbers (0, 1, 2) as in ErrorType, so a cast keeps its
	/// meaning only for those three; values 3 to 11 have no ErrorType member.
	/// </summary>
	public enum CsvErrorType
	{
		Info = 0,
		Error = 1,
		Warning = 2,
		NonFatal = 3,
		DataImport = 4,
		ErrorReadingFromColumn = 5,
		ErrorTypeInvalidColumnValue = 6,
		ErrorWarning = 7,
		InvalidRequiredDataItem = 8,
		MissingValue = 9,
		Other = 10,
		ParseError = 11
	}

	public enum ErrorType
	{
		Info = 0,
		Error = 1,
		Warning = 2
	}

	#endregion

	#region Configuration

	/// <summary>
	/// StatusView is 2; No is 3.
	/// </summary>
	public enum CareAboutLevel
	{
		Yes = 0,
		StatusOnly = 1,
		StatusView = 2,
		No = 3,
		ByProxy = 4
	}

	/// <summary>
	/// Values rise in declared order from None 0 to RebootRequired 5, with Unknown at -1, so taking
	/// the larger of two levels by number never yields Unknown unless both are Unknown.
	/// </summary>
	public enum ChangeEffectLevel
	{
		Unknown = -1,
		None = 0,
		DocumentOnly = 1,
		Elemental = 2,
		MinorChange = 3,
		MajorChange = 4,
		RebootRequired = 5
	}

	public enum ChannelPropertiesDirection
	{
		ManufactureSpecific = 0,
		Input = 1,
		Output = 2,
		InputOrOutput = 3
	}

	public enum ChannelPropertiesMaintenance
	{
		Fault = 0,
		MaintenanceRequired = 1,
		MaintenanceDemanded = 2,
		QualifiedChannelQualifier = 3
	}

	public enum ChannelPropertiesSpecifier
	{
		AllSubsequentDisappeared = 0,
		Appeared = 1,
		Disappeared = 2,
		DisappearedButOtherRemain = 3
	}

	/// <summary>
	/// Each member's value equals the bit count in its name, e.g. SixteenBit = 16, so the value can
	/// be used directly as a width; byte values such as 3 or 12 are not members.
	/// </summary>
	public enum ChannelPropertiesType : byte
	{
		ZeroBit = 0,
		OneBit = 1,
		TwoBit = 2,
		FourBit = 4,
		EightBit = 8,
		SixteenBit = 16,
		ThirtyTwoBit = 32,
		SixtyFourBit = 64
	}

	public enum CommandConnectionSecurityDirective
	{
		None = 0,
		Open = 1,
		AuthenticateOnly = 2,
		AuthenticateAndEncrypt = 3,
		EncryptOnly = 4
	}

	public enum CommandConnectionSecurityState
	{
		None = 0,
		Open = 1,
		Authenticated = 2,
		Encrypted = 3
	}

	public enum CommonBitmaps
	{
		NoIcon = 0,
		Programs = 1,
		Program = 2,
		UserBlockLinked = 3,
		UserBlockUnLinked = 4,
		FunctionBlock = 5,
		Variables = 6,
		TableDefs = 7,
		TableDef = 8,
		Libraries = 9,
		Library = 10,
		Attributes = 11,
		FunctionBlockScript = 12,
		UserBlockLinkedScript = 13,
		UserBlockUnLinkedScript = 14,
		ProgramScript = 15,
		ProgramUnlinked = 16,
		ScriptFile = 17,
		Task = 18,
		TaskExcluded = 19,
		TaskLinked = 20,
		TaskUnlinked = 21,
		TaskScript = 22,
		ProgramGroup = 23,
		UserBlockLinkedExcluded = 24,
		UserBlock = 25
	}

	public enum ComponentType
	{
		UnKnown = 0,
		System = 1,
		MarkVIe = 2,
		EX2100ST = 3,
		EX2100e = 4,
		LS2100 = 5,
		PowerConversion = 6,
		Workstation = 7,
		LibraryContainer = 8,
		Printer = 9,
		External = 10,
		Network = 11,
		TrendRecorder = 12,
		WatchWindowTool = 13,
		Report = 14,
		Group = 15,
		GenericEgd = 16,
		MarkVI = 17,
		MarkVIeS = 18,
		NetworkTimeServer = 19,
		NetworkSwitch = 20,
		BatchCommandTool = 21,
		LiveViewTool = 22,
		MarkStat = 23,
		LS2100e = 24,
		MarkV = 25,
		OpcAeServer = 26,
		EX2100 = 27,
		UC2000 = 28,
		SharedIONet = 29,
		MDLTranslator = 30,
		CCGateway = 31,
		ControllerVersaMax = 32,
		ControllerVersaMaxIp = 33,
		ControllerVersaMaxModular = 34,
		GE_VersaMax_IP_Salem = 35,
		GE_VersaMax_IP_NIU = 36
	}

	public enum ConfigurationSource
	{
		Component = 0,
		UserDefined = 1,
		Overridden = 2
	}

	public enum ConnectionType
	{
		None = 0,
		Number = 1,
		Enumeration = 2,
		Local1 = 3,
		Local2 = 4,
		Global = 5
	}

	/// <summary>
	/// Like ConnectionType but with a single Local at 3, so Global is 4 here and 5 there; a plain
	/// cast turns ConnectionType.Local2 (4) into Global.
	/// </summary>
	public enum ConnectionType2
	{
		None = 0,
		Number = 1,
		Enumeration = 2,
		Local = 3,
		Global = 4
	}

	public enum ControlConstant
	{
		False = 0,
		True = 1,
		ReadOnly = 2,
		Undefined = 3
	}

	public enum ControllerBackupOptions
	{
		Automatic = 0,
		Manual = 1,
		Disabled = 2
	}

	public enum ControllerRedundancy : uint
	{
		Simplex = 1,
		Dual = 2,
		Triple = 3
	}

	/// <summary>
	/// One bit per day from Sunday 0x01 to Saturday 0x40, so a set of days fits in one short:
	/// Monday | Friday = 0x02 | 0x20 = 0x22, and all seven give 0x7F.
	/// </summary>
	public enum DayOfWeekFlags : short
	{
		Sunday = 0x01,
		Monday = 0x02,
		Tuesday = 0x04,
		Wednesday = 0x08,
		Thursday = 0x10,
		Friday = 0x20,
		Saturday = 0x40
	}

	public enum DeadbandDefinition
	{
		EngineeringUnits = 0,
		PercentOfRange = 1,
		RemoveWorkstationOverride = 2,
		None = 3
	}

	public enum DeviceManagerApplication
	{
		GE_DeviceManagerEssentials = 0,
		Emerson_AMS = 1,
		Yokogawa_PRM_Native = 2,
		Yokogawa_PRM_DtmWorks = 3,
		Yokogawa_PRM_Native_Plus_DtmWorks = 4,
		Metso_Fieldcare = 5,
		MM_fdtContainer = 6,
		Pactware = 7,
		Other_FDT_Frame_Application = 99
	}

	public enum DeviceRedundancy : ushort
	{
		None = 0,
		Single = 1,
		Dual = 2,
		Triple = 3,
		Redundant = 4
	}

	public enum DiagnosticType
	{
		Unknown = 0,
		EGDStatus = 1,
		ControllerDiagnostics = 2,
		IONetDiagnostics = 3,
		NTPStatus = 4,
		NetworkStatus = 5,
		ConfigurationEquality = 6
	}

	public enum DownloadType
	{
		DownloadStart = 0,
		DownloadAbort = 1,
		DownloadComplete = 2
	}

	public enum DownloadedFileType
	{
		PackFiles = 0,
		CommonFiles = 1
	}

	public enum FeatureType
	{
		UnKnown = 0,
		AlarmServer = 1,
		Hmi = 2,
		HmiFileUtil = 3,
		Recorder = 4,
		Historian = 5,
		OSMInterface = 6,
		OPCServer = 7,
		OPCAEServer = 8,
		Tss = 9,
		WorkstationSTService = 10,
		EgdConfigServer = 11,
		NetworkMonitor = 12,
		Modbus = 13,
		GSM = 14,
		TCI = 15,
		AmGateway = 16,
		DeviceManagerGateway = 17,
		OpcUaServer = 18,
		ControlSystemHealth = 19
	}

	public enum FileType
	{
		BootLoad = 1,
		BaseLoad = 2,
		Firmware = 3
	}

	/// <summary>
	/// All (0x0F) is the OR of the four single-bit members, 0x01 | 0x02 | 0x04 | 0x08, so (flags
	/// &amp; Precision) != 0 holds for All.
	/// </summary>
	public enum FormatSpecGetVarSettingsFlags : ushort
	{
		None = 0x00,
		Units = 0x01,
		DisplayHighLow = 0x02,
		Precision = 0x04,
		EnumerationList = 0x08,
		All = 0x0F
	}

	public enum HmiScreenFileStatus
	{
		NotDefined = 0,
		UpToDate = 1,
		OutOfDate = 2,
		MasterButNoLocal = 3,
		LocalButNoMaster = 4,
		NoLocalAndNoMaster = 5,
		DownloadOk = 6,
		DownloadFail = 7,
		MasterUnknownAndNoLocal = 8,
		LocalButMasterUnknown = 9,
		LocalUnknownAndMasterUnknown = 10,
		MasterButLocalUnknown = 11,
		LocalUnknownAndNoMaster = 12,
		MasterUnknown = 13
	}

	public enum HowToSearch
	{
		MatchWholeWord = 0,
		BeginsWith = 1,
		EndsWith = 2,
		ExactMatch = 3,
		RegExp = 4,
		Wildcards = 5,
		Anywhere = 6,
		Address = 7
	}

	#endregion

	#region Health

	/// <summary>
	/// Each state is one bit from 0x0001 to 0x0200, so several can be ORed into one uint, e.g.
	/// STALE_DATA | TIMEOUT = 0x0002 | 0x0008 = 0x000A.
	/// </summary>
	public enum HEALTH_STATE : uint
	{
		HEALTHY = 0x0001,
		STALE_DATA = 0x0002,
		TOO_SHORT = 0x0004,
		TIMEOUT = 0x0008,
		BAD_SIG_MINOR = 0x0010,
		BAD_SIG_MAJOR = 0x0020,
		BAD_CFG_TIMESTAMP = 0x0040,
		UNEQUAL_SIG_MINOR = 0x0080,
		LONG = 0x0100,
		BAD_DATA_TIMESTAMP = 0x0200
	}

	/// <summary>
	/// Mixes two kinds of value: OK 0 and negative codes from -1 to -254, and single bits from
	/// 0x00010000 up to 0x01000000 that sit above the low 16 bits.
	/// </summary>
	public enum Health
	{
		OK = 0,
		Unhealthy = -1,
		IOTimeout = -246,
		SetToBad = -247,
		Shutdown = -254,
		ExtraData = 0x00010000,
		Interpolated = 0x00020000,
		Raw = 0x00040000,
		Calculated = 0x00080000,
		NoBound = 0x00100000,
		NoData = 0x00200000,
		DataLost = 0x00400000,
		Conversion = 0x00800000,
		Partial = 0x01000000
	}

	#endregion

	#region Historian

	public enum CompressionExtensions
	{
		None = 0,
		IncludeAdjacentPoints = 1,
		InterpolateEndpoints = 2
	}

	public enum CompressionTypes
	{
		None = 0,
		Pixelization = 1,
		EvenDistribution = 2
	}

	public enum DefaultOpcUaHistorianType
	{
		None = 0,
		Recorder = 1,
		Historian = 2
	}

	public enum HistorianCompanyLogoAlign
	{
		Left = 0,
		Right = 1
	}

	public enum HistorianQueryTables
	{
		Interpolated = 0,
		Average = 1,
		Minimum = 2,
		Maximum = 3,
		StandardDeviation = 4,
		Total = 5
	}

	public enum HistorianReportsDataTimeIntervals
	{
		Seconds = 0,
		Minutes = 1,
		Hours = 2,
		Days = 3
	}

	public enum HistorianReportsFrequencies
	{
		Hours = 0,
		Days = 1,
		Months = 2,
		Shift = 3,
		Daily = 4
	}

	public enum HistorianTypes
	{
		None = 0,
		Recorder = 1,
		PI = 2,
		Proficy = 3
	}

	public enum HistoricalQueryCode
	{
		Success = 0,
		Failure = 1
	}

	#endregion
}
