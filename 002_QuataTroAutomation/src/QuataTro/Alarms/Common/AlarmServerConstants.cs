namespace QuataTro.Alarms.Common
{
    /// <summary>
    /// Constitutes the different modes in which the Alarm Client can operate.
    /// </summary>
    public enum AlarmViewerDisplayMode
    {
        SingleFile = 0,
        LiveAlarm,
        LiveAlarmSummary,
        HistoricalAlarm,
        OpcAeAlarm,
    };
    /// <summary>
    /// The Alarm Command Codes are a 1 byte value passed between the AlarmClient and AlarmServer
    /// to indicate the type of command the AlarmClient is sending to the Alarm Server.
    /// These are passed via an Event over the named pipe between AlarmClient and AlarmServer.
    /// </summary>
    public enum CommandCodes : int
    {
        Lock = 1,
        Unlock = 2,
        Acknowledge = 3,
        Unacknowledge = 4,
        AcknowledgeAll =5,
        Reset =6,         
        ResetAll =7,
		Silence	= 8,
		Unsilence = 9,
        /// <summary>
        /// This has no explicit value and takes 10 from the member before it. Its position must
        /// stay right after Unsilence.
        /// </summary>
        SilenceAll,
        
        Override = 11,
        RemoveOverride = 12,

        AlarmHornSilence = 13,

        RequestSystemInfo = 14,
        SetAlarmFilter = 15,

        ClientProtocolLevelNotification = 16,
        undefined = 17,

        DeviceConnectionsStatusRequest = 18,
        Delete = 19,
        OutOfService = 20,
        InService = 21,
        TimedShelve = 22,
        Unshelve = 23,
        UserComment = 24,
        ClientAutoResetConfigNotification = 25,
        FilterAppliedChanged = 26,
        OneShotShelve = 27,
        AlarmAttributes = 28,
        Respond = 29,

        Ping = 99,
        
        Dump = 255
    };

    /// <summary>
    /// The Reason Code is passed by the AlarmServer to the Alarm Client when an
    /// alarm is transmitted in a data frame to the AlarmClient.
    /// </summary>
    public enum ReasonCodes : int
    {
        /// <summary>
        /// Members without a value count up from 1, so Locked is 2 and Heartbeat is 12. Values 13
        /// and 14 are unused, and Deleted restarts the count at 15.
        /// </summary>
        StateTransition = 1,
        Locked,
        Unlocked,
        Acknowledged,
        Unacknowledged,
        Reset,
        Dump, 
        Silenced,
        Unsilenced, 
        Overridden,
        OverrideRemoved,
        Heartbeat,
        Deleted = 15,
        Refresh,
        OutOfService,
        InService,
        TimeShelved,
        Unshelved,
        BadQuality,
        UserComment,
        FilterAppliedChanged,
        OneShotShelve,
        AlarmAttributes,
		/// <summary>
		/// The explicit 26 matches the sequence count, since AlarmAttributes is 25.
		/// </summary>
		SeverityOrPriority = 26,

        /// <summary>
        /// QueEmpty and undefined are outside the sequence. Inserting members before Deleted would
        /// shift the later values.
        /// </summary>
        QueEmpty = 255,
        undefined = 99 // added because there are valid reason codes that could be sent that aren't defined.
    };

    /// <summary>
    /// The included Alarm Protocols
    /// </summary>
    public enum AlarmProtocols
    {
        SDI,
        ALM,
        ARCNET,
        Other
    }

    public enum AlarmProtocolVersions
    {
        /// <summary>
        /// AlarmServerStatusClientMessageProtocolVersion and AlarmCommandLevel0ProtocolVersion
        /// share the value 9. Converting 9 back to this enum cannot tell them apart.
        /// </summary>
        AlarmClientMessageProtocolVersion = 15,
        //Versions > 4, only valid for a message VERSION > 1
        AlarmServerStatusClientMessageProtocolVersion = 9,
        AlarmCommandLevel0ProtocolVersion = 9
        //These versions included in headers for all messages 

    }

    public enum AlarmServerClientCapabilityLevels
    {
        BooleanAlarmCapabilityLevel = 0,
        BooleanPlusAnalogAlarmCapability = 1,
        BooleanPlusAnalogPlusFFAlarmCapability = 2,
        BooleanPlusAnalogPlusFFPlusOutOfServiceAlarmCapability = 3,
        BooleanPlusAnalogPlusFFPlusOutOfServicePlusShelvingAlarmCapability = 4,
    }

    /// <summary>
    /// Controller service level responds to a version 4 of the Alarm Protocol which means the alarm server can
    /// be queried via the ProtocolCapability Response message.
    /// </summary>
    public enum ControllerAlarmCapabilityLevels
    {
        AlarmBaseCapabilityLevel = 0,
        AlarmLevel1Capability = 1,
        AlarmLevel2Capability = 2,
        AlarmLevel3Capability = 3,
    }

    public enum AlarmServerMonitorConnectionType
    {
        None = 0,
        NetworkMonitor,
        ControlSystemHealth,
    }

    /// <summary>
    /// The Alarm Method used during SDI Controller Polling
    /// </summary>
    /// <remarks>
    /// Specified in the each .set file in the LDB.
    /// </remarks>
    public enum ComparisonTypes
    { 
        LessThan=0,
        LessThanOrEqualTo,
        EqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        NotEqual,
    }
    /// <summary>
    /// The Evaluation Method used during SDI Controller Polling.
    /// </summary>
    /// <remarks>
    /// Specified in the each .set file in the LDB.
    /// </remarks>
    public enum EvaluationTypes
    {
        /// <summary>
        /// Unlike ComparisonTypes, this enum reserves 0 for Unused, so LessThan is 1 here but 0
        /// there. The two must not be cast into each other.
        /// </summary>
        Unused=0,
        LessThan,
        LessThanOrEqualTo,
        EqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        Dynamic,
    };

    public enum AlarmEventTypes
    {
        Ping=0,

        /// <summary>
        /// The Description text is the label shown for each type. DiagnosticAlarm and the members
        /// after it count up from 1, so they run 2 to 8.
        /// </summary>
        [System.ComponentModel.Description("Alarm")]
        ProcessAlarm=1,

        [System.ComponentModel.Description("Diagnostic")]
        DiagnosticAlarm,

        [System.ComponentModel.Description("Event")]
        Event,

        [System.ComponentModel.Description("Soe")]
        Soe,

        [System.ComponentModel.Description("Hold")]
        Hold,

        [System.ComponentModel.Description("Scanner")]
        AlarmScanner,

        [System.ComponentModel.Description("SetFilter")]
        SetAlarmFilter,

        [System.ComponentModel.Description("UserComment")]
        UserComment,

        [System.ComponentModel.Description("Undefined")]
        undefined = 99
    };

    /// <summary>
    /// The alarm events message codes (system generated messages such as system alarms, etc)
    /// </summary>
    public enum AlarmEventMessageTypes
    {
        /// <summary>
        /// This starts at 1, so DeviceConnectionsStatusReply is 20. The order is part of the
        /// message format.
        /// </summary>
        ProcessAlarmReport = 1,
        ProcessQueueDump,
        HoldAlarmReport,
        HoldQueueDump,
        DiagnosticAlarmReport,
        DiagnosticQueueDump,
        EventReport,
        SoeReport,
        Ping,
        SystemInfo,
        AlarmScannerReport,
        AlarmScannerQueueDump,
        Undefined,
        DeviceOfflineNotification,
        AlarmInfoChange,
        RemoveDeviceRequest,
        CommandProtocolLevelNotification,
        ProtocolLevelRequestResponse,
        DeviceConnectionsStatusReport,
        DeviceConnectionsStatusReply,
    };

    /// <summary>
    /// The Alarm Event Queue Types.
    /// </summary>
    public enum AlarmEventQueueTypes
    {
        ProcessAlarmQueue=0,
        DiagnosticAlarmQueue,
        EventQueue,
        SoeQueue,
        HoldQueue,
        AlarmScannerQueue,
        undefined
    };

    public enum DefaultAlarmEventClasses
    {
        Alarm=0,
        Hold,
        Diag,
        Event,
        SOE,
        Trip,
        Sys,
        OpSet,
        Netwk,
        TgOut,
        Logon,
        ControlSystemHealth,
        NTP,
        ControllerHealth,
        PcHealth
    };

    /// <summary>
    /// Alarm System Alarm Conditions and IDs.  These ID numbers are specified in the SysInfoIndex enum table.
    /// When a system condition causes an alarm to be raised, the system sends an alarm event message of type
    /// AlarmEventMessageTypes.SystemInfo.  As part of the payload contained in the AlarmEventMessageTypes.SystemInfo
    /// message is the Message ID number indicating which alarm the AlarmClient need to interpret.  It should be noted
    /// that the alarm class text displayed corresponds to the alarm class it is configured to display.  The MessageID for the system
    /// alarm is used to look up the alarm class at startup, (done when reading the Class.pro file) and then stored in memory, so that it can
    /// be sent to the AlarmClient via the AlarmEventMessageTypes.SystemInfo message.  The AlarmClient upon receipt of the AlarmEventMessageTypes.SystemInfo
    /// message will use the MessageID to find the corresponding SysAlarmInfoStruct entry in its SysAlarmInfoStruct[] array which acts as an internal 
    /// lookup table for the AlarmClient module.
    /// 
    /// If new SystemAlarms defined in this ENUM table is created that does not display by default on the AlarmClient,
    /// the alarm will be indicated by a an addition to the alarm count indicator.  AND the user will have to
    /// change the alarm viewing settings to include this new SystemAlarm MessageID entry.
    /// </summary>
    public enum AlarmSystemAlarmConditions
    {
        //100
        AlarmServerStarting = 100,
        AlarmServerStopping,
        LostCamConnection,         
        LostTciConnection,         
        ErrorReadingDeviceConfiguration,   
        ErrorReadingAlarmClassInfo,        
        ErrorReadingSystemAlarmInfo,       
        AlarmScannerShutdownOnError,       
        RdsInitializationFailure,          
        RdsInitializationWarning,          
          
        //110
        LostTciConnection1,        
        LostTciConnection2,        
        LostTciConnection3,        
        LostTciConnection4,        
        LostTciConnection5,        
        LostTciConnection6,        
        LostTciConnection7,        
        LostTciConnection8,        
        LostTciConnection9,        
        LostTciConnection10,       
          
        //120
        LostNetworkMonitorConnection,          
        PrimaryTimeSourceNotResponding,        
        SecondaryTimeSourceNotResponding,      
        SiteTimeSource1NotResponding,          
        SiteTimeSource2NotResponding,          
        SdiProtocolLevelExceeded,              
        PrimaryTimeSourceIsOffline,            
        SecondaryTimeSourceIsOffline,          
        SiteTimeSource1IsOffline,              
        SiteTimeSource2IsOffline,              
          
        //130
        LostQuataTroTciConnection1,       
        LostQuataTroTciConnection2,       
        LostQuataTroTciConnection3,       
        LostQuataTroTciConnection4,       
        LostQuataTroTciConnection5,       
        LostQuataTroTciConnection6,       
        LostQuataTroTciConnection7,       
        LostQuataTroTciConnection8,       
        LostQuataTroTciConnection9,       
        LostQuataTroTciConnection10,      
          
        //140
        FaultCodeScannerShutdownOnError,
        LostControllerSdiConnection,    
        LostControllerAlmConnection,    
        ReinitializeControllerSdiConnection,

        PrintQueueLimitReached, 
        PrintQueueLimitCleared, 
        PrintJobError,		   
        PrintJobException,		 
        /// <summary>
        /// Counting from 140, this member is 148, as its comment says.
        /// </summary>
        PrintJobExceptionRequiresRestart,  //148
          
        HistoricalAlarmCriticalDiskCleanup,
        HistoricalAlarmDirectoryAccessErrorMsg,
        HistoricalAlarmDirectoryAccessClearMsg,
        HistoricalAlarmLowDiskSpaceError,   
        HistoricalAlarmWriteError,          

        FaultCodeScannerLookupError,   //154
        FFTranslationTableBeginInitialization, 
        FFTranslationTableGetFileException,    
        FFTranslationTableNullReference,       
        FFTranslationTableStandardTableIsNull, 
                                               
        FFTranslationTableUnitsTableIsNull,    //159

        QuataTroTciConnectionEstablished, 
        QuataTroTciConnectionEstablishedWithAddress,		 
        QuataTroTciConnectionLost,			
        QuataTroTciConnectionLostWithAddress,		 
        QuataTroTciConnectionUnableToResolveHostname, 
        GetFFDeviceInfoFailureFdaAddressNotFound,  
        GetFFDeviceInfoFailureNullDeviceTable, 
        GetFFDeviceInfoFailureNullFFTable, 
        MarkVLostConnectionAlarm,         
        MarkVUnitNotConfiguredInQuataTroTCI,				//169
        MarkVUnitNotConfiguredInQuataTroTCIErrorCleared,	//170
        UnitHostsFoundationFieldbusDevices,            

        VariableNameLookupTableEntryAdded,             
        VariableNameLookupTableUnableToAddEntry,       
        LostNetworkMonitorConnectionNoHostname,        
        LostUnitAlmConnection,			
		TciConnectionInvalid,
		MarkViAlarmZero,
		SoeNoConnectedVariable,						
		LookupError,
		/// <summary>
		/// The previous member is 179 by count, so the explicit 180 keeps the sequence continuous.
		/// An insertion before it would make two names share a value.
		/// </summary>
		WindFaultLookupError= 180,

        //200
        TagoutAlarm= 200,
        TagoutAlarmPlusTag,
        TagoutAlarmPlusWorkOrder,
        TagoutAlarmPlusWorkOderPlusTag,

        TagoutAlarmPlusUser,
        TagoutAlarmPlusUserPlusTag,
        TagoutAlarmPlusUserPlusWorkOrder,
        TagoutAlarmPlusUserPlusWorkOrderPlusTag,

        //1000
        NetworkMonitorStartup = 1000,
        NetworkMonitor_DeviceOffline,
        NetworkMonitor_DeviceTopologyError,
        NetworkMonitor_DeviceSnmpError,

        NetworkMonitor_IntrusionDetection,
        NetworkMonitor_PrimaryPortDisabled,
        NetworkMonitor_PrimaryPortDown,
        NetworkMonitor_PrimaryPortStateUnknown,

        NetworkMonitor_BackupPortDisabled,
        NetworkMonitor_BackupPortDown,
        NetworkMonitor_BackupPortStateUnknown,
        NetworkMonitor_SwitchoverFromPrimaryToBackup,

        NetworkMonitor_SwitchoverFromBackupToPrimary,

        NetworkMonitor_PrimaryConnectionActive,
        NetworkMonitor_BackupConnectionActive,
        NetworkMonitor_RedundantNodeNotConnectedToAnyRedundantPorts,

        NetworkMonitor_UnconfiguredTrunkPortDetected,
        NetworkMonitor_ConfiguredTrunkPortDown,
        NetworkMonitor_ConfiguredTrunkPortDisabled,
        NetworkMonitor_ConfiguredPeripheralPortDisabled,

        NetworkMonitor_ConfiguredCriticalThirdPartyPortDown,
        NetworkMonitor_ConfiguredCriticalThirdPartyPortDisabled,
		NetworkMonitor_UnknownDevice,
		NetworkMonitor_UnknownDeviceNoMacAddress,

        NetworkMonitorStopping,
        NetworkMonitor_AlarmServerAutoResetConfigMismatch,
		NetworkMonitor_ArpAttackDetection,
		NetworkMonitor_InvalidManagementAddress,	
		
        /// <summary>
        /// The members before this run from 1000 to 1028. 1029 is unused, and the logon IDs start
        /// at 1030.
        /// </summary>
        PrivilegesLogon = 1030,
        PrivilegesLogoff,
        PrivilegesLogonFailure,

        //2000
        LostControlSystemHealthAlarmConnection = 2000,
        LostControlSystemHealthAlarmConnectionNoHostName,
        ControlSystemHealthServerStartup,
        CshNtpDeviceOffline,
        CshNtpDeviceNotResponding,
        CshNtpSyncrhonizationStatusChange,
        CshNtpStratumLevelChange,

        //2100
		// Ex2100e Controller Alarms
        CshControllerHealthControllerHasDiagnostics = 2100,
        CshControllerHealthControllerHardwareAlarmActive,
        CshControllerHealthUdhEgdIsUnhealthy,
        CshControllerHealthControllerIsOffline,
        CshControllerHealthIoPackHasActiveDiagnostics,
        CshControllerHealthIoPackIsOffline,
        CshControllerHealthControllerFrameNotSynchronized,
        CshControllerHealthControllerHasForces,
        CshControllerHealthControllerNotInControllingMode,
        CshControllerHealthControllerIdleTimeTooLowError,
        CshControllerHealthControllerIdleTimeTooLowWarning,

        //2200
		// PC Health alarm messages
        CshPcHealthPercentFreePhysicalMemoryError = 2200,
        CshPcHealthPercentFreePhysicalMemoryWarning,
        CshPcHealthBatteryError,
        CshPcHealthBatteryWarning,
        CshPcHealthFanError,
        CshPcHealthFanWarning,
        CshPcHealthDiskQueueLengthError,
        CshPcHealthDiskQueueLengthWarning,
        CshPcHealthDiskPercentFreeSpaceError,
        CshPcHealthDiskPercentFreeSpaceWarning,
        CshPcHealthDiskPercentIdleTimeError,
        CshPcHealthDiskPercentIdleTimeWarning,
        CshPcHealthNetworkIoMbpsError,
        CshPcHealthNetworkIoMbpsWarning,
        CshPcHealthNetworkUtilizationError,
        CshPcHealthNetworkUtilizationWarning,
        CshPcHealthNetworkInterfaceOutputQueueLengthError,
        CshPcHealthNetworkInterfaceOutputQueueLengthWarning,
        CshPcHealthProcessorInterruptTimeError,
        CshPcHealthProcessorInterruptTimeWarning,
        CshPcHealthProcessorPercentTimeError,
        CshPcHealthProcessorPercentTimeWarning,
        CshPcHealthProcessorPercentUserTimeError,
        CshPcHealthProcessorPercentUserTimeWarning
    }

    /// <summary>
    /// Process Alarm Types for each alarmed data point
    /// </summary>
    public enum ProcessAlarmTypes
    {
        /// <summary>
        /// Boolean is 1 and analog is 2, and 3 combines them both.
        /// </summary>
        BooleanAlarm=1,
        AnalogAlarm=2,
        BooleanAnalogAlarm=3,
    }

    /// <summary>
    /// Output Formatting Selector for the "Columns" specified in the Alarm Client
    /// header which can be customized via the Alarm Client menu item, View->Output Format.
    /// The Shrink Wrap setting in the AlarmClient forces the columnn widths to conform
    /// to the widest entry (field) in that column at or starting at the current display position
    /// in the alarm datagrid.  In other words, the shrinkwrap only adjusts to fit the visible
    /// rows, and it is actively adjusted when the user scrolls vertically to another position 
    /// in the alarm history array.
    /// </summary>
    public enum AlarmPrintingFormatColumns {
        /// <summary>
        /// The member order sets the column order. The Description text is the column header where
        /// it differs from the name.
        /// </summary>
        State=0,
        Class,
        Description,
        Device,
        Timestamp,
        [System.ComponentModel.Description("Last State")]
        LastState,
        [System.ComponentModel.Description("Actor ID")]
        ActorID,
        [System.ComponentModel.Description("Plant Area")]
        PlantArea,
        Priority,
        Type,
        [System.ComponentModel.Description("Variable Name")]
        VariableName
    };
}
