using System;
using System.Collections;


namespace QuataTro.Automation
{
    // enum specific to mark vie control target
    public enum AdlControlCmd : ushort
    {
        /// <summary>
        /// Jog and ManualMode share 4, and ChangeRotation and AutoMode share 7, so converting these
        /// values back to a name gives only one of each pair.
        /// </summary>
        EmergencyStop = 1,
        NormalStop = 2,
        Start = 3,
        Jog = 4,
		ManualMode = 4,
        RaiseSpeedSP = 5,
        LowerSpeedSP = 6,
        ChangeRotation = 7,
		AutoMode = 7,
        ToggleMode = 8,
        PrepareFlash = 9,
		FaultReset = 10,
		HardReset = 11,
		JogStop = 12,
        PrepareKeypadFlash = 13,
        RulesCalc = 14,
        PatchControl = 15,
        CaptureBuffControl = 16,
        RaiseSpeedStop = 17,
        LowerSpeedStop = 18,
        PulseTest = 20,
        CellTest = 21,
        TorqueTune = 22,
        SpeedTune = 23,
        FieldTune = 24,
        GenFieldTune = 25,
        SpinTest = 26,
        UseFile = 27,
        AbortTest = 29,
        PrepareLANFlash = 30,
        IOProgramFlash = 33,
        UploadComplete = 34,
        SimModeSet = 35,
        ExecuteFrame = 36,
        DnlVPROFirmware = 40,
        IsDownloadComplete = 41,
        /// <summary>
        /// LASTCTRLCMD takes the value after DnlVPROFirmware's successor, 42, and moves up whenever
        /// a member is appended after IsDownloadComplete.
        /// </summary>
        LASTCTRLCMD
    }

	/// <summary>
	/// Numbers are sent to the device, so existing values must not be renumbered; gaps such as 34,
	/// 39, 40 are unassigned.
	/// </summary>
	public enum AdlMemoryType : ushort
	{
		ParameterMem = 1,
		VariableMem = 2,
		ProgramFlash = 3,
		LANProgramFlash = 4,
		CaptureBuffer = 5,
		FaultList = 6,
		KeypadFlash = 7,
		KeypadText = 8,
		MirrorMem = 9,
		StatusMem = 10,
		PWAIdentity = 11,
		History = 12,
		FaultHistory = 13,		// fault history string message
		FirmwareRev = 14,
		SmartCatNo = 15,
		InactiveMirrorMem = 16,
		KeypadFonts = 17,
		KeypadParms = 18,
		TopologyMem = 19,
		IOPointMem = 20,
		BootMonRev = 21,
		BusyIPAddrs = 22,
		LANBootFlash = 23,
		LANUcsFlash = 24,
		KeypadRev = 25,
		LANRev = 26,
		CaptureBufferExt = 27,
		BootLoaderMem = 28,
		IOFirmwareFlash = 29,
		PreVoteMem = 30,
		SimulationMem = 31,
		IOCardCfgHeader = 32,
		UnidentIPAddresses = 33,
		AttentionLED = 35,	 // these three are for new 'pack header' files
		XmlConsumer = 36,	 // addresses are different than existing header file variables
		XmlInputs = 37,		 // and are managed as memories internally.  they need new memory types to support that
		XmlOutputs = 38,
		TopologyRev = 41,
		XmlRevisions = 44,
		PackFirmwareFlash = 45,
		PackBaseLoad = 48,
		PackBootLoader = 49,
		IOPackRevisions = 52,
		DestinyMacAddress = 53,
		HartConfig = 54,
		HartMessage = 55, 
		AuxFile = 56,
		ConfigProtocol=57,
		/// <summary>
		/// This value stands apart from the contiguous block and is 128.
		/// </summary>
		QCMemoryType128 = 128,
	}

    // enum specific to mark vie control targe  
    public enum AdlHeaderType : byte
    {
        Serial = 2,
        VmeNetwork = 4,
        SimpleNetwork = 5,  // could be mark vie or PWA
        RoutableNetwork = 6 // core or PWA
    }

    // Defines the usage of the AdlCommandConnection
    public enum AdlDeviceType : int
    {
        MarkVIePack = 0,
        DSP = 1,
        MarkVIVmeIO = 2
    }

    // Top level mode for how to find and connect to an ADL device
    public enum AdlMode : int
    {
        /// <summary>
        /// Values are explicit and persisted by number, so new modes must take fresh numbers rather
        /// than reuse these.
        /// </summary>
        Serial = 0, 				// DSP serial cable
        MarkVIVme = 1,				// VME VCMI or VCMI800 (single card only)
        DualPortMem = 2,			// Mark VIe One or Duplex Pack
        MarkVIPack = 3,				// SimpleNetwork Mark VIe Pack communication
        DspWithPackHdr = 4,			// command to a mark vie io target via another pack
        DualPortMemUDP = 5,			// ADL/UDP (no longer used ADL/UDP but still supported)
        MarkVISDI = 6				// ADL/SDI for running in sim environment under LDC - not defined in AdlDeviceManager
    }

	public enum AdlCommunicationProtocol
	{
		Serial,
		SDI,
		UDP
	}

    public enum AdlParmCommand : ushort
    {
        /// <summary>
        /// All save commands sit at 0x8000 and up so their high bit sets them apart from the lower
        /// control command codes.
        /// </summary>
        SaveMirrorToFlash = 32768,			// (0x8000)
        RestoreFlashToMirror = 32769,		// (0x8001)
        SaveInactiveToFlash = 32770,		// (0x8002) 
		SaveInactiveCatNumsToFlash = 32771,	// (0x8003) saves the keypad programmable symbols file to ESS
        UseInactiveMemory = 32772,			// (0x8004)
        SaveMirrorNovramToFlash = 32773,	// (0x8005)
		PrepareForUpload = 32774			// (0x8006)
    }

    /// <summary>
    /// The high level view of the commands to an ADL device.
    /// Each implementation defines how to format the commands to the ADL device.
    /// </summary>
    public interface IAdlCommandConnection : IDisposable
    {
        /// <summary>
        /// Connects to an ADL device.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects to an ADL device.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Returns the state of the connection to the server
        /// </summary>
        /// <returns>Connected=true, Disconnected=False</returns>
        bool IsConnected { get; }
		
        /// <summary>
        /// Sets the state of the suspending live data messages to a Mark VIe Pack
        /// </summary>
        /// <returns>Set=true, Clear=False</returns>
        bool LiveDataSuspended { get; set; }

        /// <summary>
        /// Observer for detecting connection events
        /// </summary>
        event ConnectionEvent ConnectionEvent;

        /// <summary>
        /// used seconds to override the lower limit default (2 sec for serial, 1 sec for net)
        /// </summary>
        int ReceiveTimeout { get; set; }

        /// <summary>
        /// Returns client testpoint interface, if supported.  Null if not supported.
        /// </summary>
        IAdlPackCommandConnection PackClient { get; }

        /// <summary>
        /// Returns DSP testpoint interface, if supported.  Null if not supported.
        /// </summary>
        IAdlDspCommandConnection DspClient { get; }

        /// <summary>
        /// Returns VME/VCMI/VPRO testpoint interface, if supported.  Null if not supported.
        /// </summary>
        IAdlVmeIoCommandConnection VmeClient { get; }

        /// <summary>
        /// Returns LiveData interface, if supported.  Null if not supported.
        /// </summary>
		IAdlLiveConnection LiveData { get; }

		/// <summary>
		/// Held as object so each implementation can store its own handle type; callers must cast
		/// it back.
		/// </summary>
		object ClientHandle { get; set;}

        // Note: not valid for Serial connections
		int SDIConnectionPoolMax { set; }

		/// <summary>
		/// Unsigned 16-bit to match the range of a network port, 0 to 65535.
		/// </summary>
		ushort SecondaryPort { get; set; }

        #region Commands

		/// <summary>Reads multiple values</summary>
		/// <param name="memType">memory type</param>
		/// <param name="addresses">uint array of adl byte addresses</param>
		/// <param name="values">uint array of returned values</param>
		ICommandReturn ReadList(AdlMemoryType memType, uint[] addresses, out uint[] values, out TimeSpec[] times);

		/// <summary>
		/// Same read as the overload above but without per-value time stamps.
		/// </summary>
		ICommandReturn ReadList(AdlMemoryType memType, uint[] addresses, out uint[] values);

		ICommandReturn WriteList(AdlMemoryType memType, uint[] addresses, uint[] values);

        /// <summary>Reads a block from memory</summary>
		ICommandReturn ReadBlock(AdlMemoryType memType, uint startAddress, uint byteLen, out byte[] byteBuffer);

		/// <summary>
		/// timeoutMs bounds the whole block transfer; progress is reported through the supplied
		/// bar.
		/// </summary>
		ICommandReturn ReadBlock(AdlMemoryType memType, uint startAddress, uint byteLen, out byte[] byteBuffer, IProgressBar progress, int timeoutMs);

		/// <summary>Writes a block to memory</summary>
		/// <param name="memType">memory type</param>
		/// <param name="startAddress">address in bytes</param>
		/// <param name="byteBuffer">bytes to write </param>
		ICommandReturn WriteBlock(AdlMemoryType memType, uint startAddress, byte[] byteBuffer, IProgressBar progress);
		
		/// <summary>
		/// Writes a block to memory. Pass in -1 milli for initial NAK wait and a default of 5000 will be used.
		/// </summary>
		/// <param name="memType">memory type</param>
		/// <param name="startAddress">address in bytes</param>
		/// <param name="byteBuffer">bytes to write </param>
		/// <param name="msInitialNackWait">Pass in -1, or a positive value</param>
		ICommandReturn WriteBlock(AdlMemoryType memType, uint startAddress, byte[] byteBuffer, IProgressBar progress, int msInitialNackWait);

        /// <summary>
        /// Sends a control command to the hardware.
        /// </summary>
        /// <param name="command">enum cmd byte</param>
        /// <param name="parameters">values based on cmd type</param>
        ICommandReturn ControlCommand(AdlControlCmd command, uint[] parameters);

        /// <summary>
        /// Attempts a read of fault history.
        /// </summary>
        /// <param name="faultHistory">array of IFaultHistoryMessage</param>
        ICommandReturn ReadFaultHistory(out IFaultHistoryMessage[] faultHistory);

        /// <summary>
        /// No-op command to simply ping the target to see if its alive
        /// called by the public ping function that limits the number of sends
        /// and presents an event to warn that the target is communications is not answering
        /// </summary>
        ICommandReturn Ping();

		/// <summary>
		/// reads the current memory size of the memory requested.
		/// </summary>
		/// <param name="memType">memory type</param>
		/// <param name="size">returned bytes</param>
		ICommandReturn ReadMemorySize(AdlMemoryType memType, out uint size);

		/// <summary>
		/// Reads the full DSP fault history in the requested order.
		/// </summary>
		ICommandReturn ReadDspFaultHistory(FaultSortOrder sortOrder, out IDspFaultHistoryMessage[] faultHistory);

		/// <summary>
		/// Reads only the entries between the two indices given.
		/// </summary>
		ICommandReturn ReadDspFaultHistory(uint startIndex, uint endIndex, out IDspFaultHistoryMessage[] faultHistory);
        #endregion
    }

	/// <summary>
	/// Repeats IDisposable even though the base interface already inherits it; this changes nothing
	/// for implementers.
	/// </summary>
	public interface IAdlDspCommandConnection : IAdlCommandConnection, IDisposable
	{
		/// <summary>
		/// When set, connecting also sends a ping so an unreachable target shows up at connect
		/// time.
		/// </summary>
		bool PingOnConnect { get; set; }

		string EndHostName { get; set; }

		/// <summary>
		/// Selects serial rather than network transport; SerialPort only matters while this is
		/// true.
		/// </summary>
		bool SerialMode { get; set; }

		int SerialPort { get; set; }

		ICommandReturn ReadTestMessage(out TestMessageStatus status, out int messageID, out ArrayList parameters);

		ICommandReturn SaveParameters(AdlParmCommand command);

		ICommandReturn SetPatch(uint index, object val);

		ICommandReturn ClearPatch(uint index);

		ICommandReturn RunRulesCalc(bool auto);

		ICommandReturn ReadSymbolInfo(AdlMemoryType memType, string[] symbols, out uint[] addresses, out uint[] dataTypes);

		ICommandReturn ReadCatalogInfo(out ICatalogInfo catInfo);

		ICommandReturn WriteCatalogInfo(ICatalogInfo catInfo);

		ICommandReturn ReadHardwareInfo(out ArrayList hardwareInfoList);

		ICommandReturn ReadRevisionInfo(out string deviceID, out string version, out DateTime dateTime);

		ICommandReturn ReadBootMonitorRevision(out string revID, out string version, out DateTime dateTime);

		ICommandReturn ReadOneItem(AdlMemoryType memType, uint address, DataType type, out object val);

		ICommandReturn WriteOneItem(AdlMemoryType memType, uint address, DataType type, object val);

		/// <summary>
		/// Adds a blocking switch to the base ControlCommand; the base overload gives no choice.
		/// </summary>
		ICommandReturn ControlCommand(AdlControlCmd command, uint[] parameters, bool blocking);

		bool UseTMSConvert { get; set; }

		/// <summary>
		/// Write-only, so callers cannot query this setting back.
		/// </summary>
		bool SupportsSDIGetConfigState { set; }
	}

	public interface IAdlLiveConnection : ILiveConnection, IDisposable
	{
		ILiveClientList AddListAdl(AdlMemoryType memType, object clientHandle);
	}

	public interface IAdlPackCommandConnection : IAdlCommandConnection, IDisposable
	{
		string PackHostName { get; set; }

		ICommandReturn UseInactiveParameters();

		ICommandReturn PrepareForUpload();

		ICommandReturn SaveParms(bool inactiveParms);

		ICommandReturn ReadCardID(int labelIndex, out ICardIDResponse cardID);

		/// <summary>
		/// complete reports whether the device has finished using the downloaded memory of the
		/// given type.
		/// </summary>
		ICommandReturn IsDownloadUseComplete(AdlMemoryType memoryType, out bool complete);

		ICommandReturn GetHartConfig(out IHartConfigACK hartConfigACK, int channel);

		ICommandReturn GetRevisions(out string[] versions);

		/// <summary>
		/// Returns card identity as separate fields instead of an ICardIDResponse.
		/// </summary>
		ICommandReturn ReadCardID(int labelIndex, out string firmwareID, out byte ioState, out byte controlState);

		string ConfigProtocol { get; }
	}

	public interface IAdlVmeIoCommandConnection : IAdlCommandConnection, IDisposable
	{
		/// <summary>
		/// Sets where commands appear to come from; the three-argument Connect uses only a
		/// destination.
		/// </summary>
		void ConfigureSourceAddress(int rack, int channel, int slot);

		void Connect(int rack, int channel, int slot);

		/// <summary>
		/// Both source and destination positions are given explicitly, bypassing
		/// ConfigureSourceAddress.
		/// </summary>
		void Connect(int srcRack, int srcChannel, int srcSlot, int destRack, int destChannel, int destSlot);

		ICommandReturn UseInactiveParameters();

		ICommandReturn PrepareForUpload();

		ICommandReturn SaveParms(bool inactiveParms);

		ICommandReturn ReadCardID(int labelIndex, out ICardIDResponse cardID);

		ICommandReturn ReadCardID(out string firmwareID, out byte ioState, out byte controlState);

		/// <summary>
		/// getFromVCMI chooses whether the identity is read from the VCMI rather than the addressed
		/// card.
		/// </summary>
		ICommandReturn ReadCardID(out string firmwareID, out byte IOState, out byte controlState, bool getFromVCMI);

		ICommandReturn IsDownloadUseComplete(AdlMemoryType memoryType, out bool complete);

		ICommandReturn WriteFlash(byte[] byteBuffer, IProgressBar progress);

		string IONetHostName { get; set; }
	}

    public interface IAdlDeviceManager
    {
        /// <summary>
        /// Returns an IAdlCommandConnection with the specified settings.
        /// </summary>
        IAdlCommandConnection GetClient(AdlMode mode);
		/// <summary>
		/// nameForDebugging is a label only and does not change which client is built.
		/// </summary>
		IAdlCommandConnection GetClient(AdlMode mode, string nameForDebugging);

		/// <summary>
		/// Picks the client by header, device and protocol rather than by a single AdlMode.
		/// </summary>
		IAdlCommandConnection GetClient(AdlHeaderType headerType, AdlDeviceType deviceType,
			AdlCommunicationProtocol protocolType, string nameForDebugging);

		/// <summary>
		/// Opens any number of connections in parallel and does not complete until all have completed.
		/// </summary>
		/// <param name="connections">successfully connected IAdlCommandConnections in original order</param>
		/// <returns>array of any exceptions that occured when calling Connect</returns>
		GEException[] ConnectMultiple(IAdlCommandConnection[] connections);
    }
}
