using System;
using CalleRia.EgdConfig;

namespace QuataTro.Automation
{
    #region Delegates
    /// <summary>
    /// An ErrorReportHandler may be provided to be notified of any errors during long-running transactions.
    /// </summary>
    /// <param name="locator">An object specifying the error location. Currently it supplies the name of the current SDB record being processed, or null if the error is not associated with a record.</param>
    /// <param name="errorType">a string identifying the type of error. Additional values may be added later, but not removed.</param>
    /// <param name="error">A string describing the nature of the error.</param>
    public delegate void ErrorReportHandler(object locator, string errorType, string error);

    /// <summary>
    /// Delegate to find objects by their fully-qualified type-&gt;name paths.
    /// </summary>
    /// <param name="name">Fully-qualified type-&gt;name path of the object to find</param>
    /// <returns>the located object</returns>
    public delegate object SdbLocatableCallback(string name);
    #endregion

    #region Structures

    #region SdbNetTypes

    /// <summary>
    ///  The SdbNetTypes structure defines the contents for the net_type used in the SDB interface.
    /// </summary>
    public struct SdbNetTypes
    {
        //The net_type values are maintained by SDB; the values defined here should match those used by SDB.

        public const string SCRAMNET = "SCRAMNET";
        /// <summary>
        /// These strings must match the net_type values SDB stores; they are compared as text.
        /// </summary>
        public const string EGD = "EGD";
        public const string DLANP = "DLANP";
        public const string SRTP = "ETH_SRTP";
        public const string CSF = "CSF";
    }
    #endregion

    #region SdbDeviceTypes

    /// <summary>
    ///  The SdbDeviceTypes structure defines the contents for the device_type used in the SDB interface.
    /// </summary>
    public struct SdbDeviceTypes
    {
        //The device_type values are maintained by SDB; the values defined here should match those used by SDB.

        public const string MARKV = "MARKV";
        public const string MARKVI = "MARKVI";
        /// <summary>
        /// The trailing '#' is part of the SDB value.
        /// </summary>
        public const string MARKVINet = "MARKVI#";
        public const string WORKSTATION = "WORKSTN";
        public const string UC2000 = "UC2000";
        public const string OC2000 = "OC2000";
        public const string ALPHA = "ALPHA";
        public const string DC2000 = "DC2000";

        public const string AC2000T = "AC2000T";
        public const string AC2000G = "AC2000G";
        public const string IS2000 = "IS2000";
        public const string PCS2000 = "PCS2000";
        public const string EX2000 = "EX2000";
        public const string EX2100 = "EX2100";
        public const string LS2100 = "LS2100";
        public const string S9070 = "S9070";


        /// <summary>
        /// Converts a string value found in a .DiagnosticsConfiguration file into an SDB Device Type
        /// </summary>
        /// <param name="deviceType">device type string from a .DiagnosticsConfiguration file</param>
        /// <returns>device type for auto-parm insertion into SDB</returns>
        public static string ComponentTypeToSdbDeviceType(string deviceType)
        {
            // The comparison ignores case; any unrecognized or null type falls through to ALPHA.
            if (string.Compare(deviceType, ComponentType.ControllerVersaMaxIp.ToString(), true) == 0)
            {
                return SdbDeviceTypes.MARKVINet;
            }
            else if (string.Compare(deviceType, ComponentType.ControllerVersaMaxModular.ToString(), true) == 0)
            {
                return SdbDeviceTypes.EX2100;
            }
            else if (string.Compare(deviceType, ComponentType.ControllerVersaMax.ToString(), true) == 0)
            {
                return SdbDeviceTypes.LS2100;
            }
            else if (string.Compare(deviceType, ComponentType.Workstation.ToString(), true) == 0)
            {
                return SdbDeviceTypes.WORKSTATION;
            }
            else if (string.Compare(deviceType, ComponentType.MarkVIe.ToString(), true) == 0)
            {
                return SdbDeviceTypes.MARKVI;
            }
            else
            {
                // ALPHA is the default for every component type not listed above.
                return SdbDeviceTypes.ALPHA;
            }
        }
    }
    #endregion

    #region SdbDataTypes

    /// <summary>
    ///  The SdbDataTypes structure defines the contents for the data_type used in the SDB interface.
    /// </summary>
    public struct SdbDataTypes
    {
        public const string SDBBIT = "BIT";					//Boolean
        public const string SDBBOOL = "BOOL";				//Boolean
        public const string SDBSHORT = "SHORT";				//16 bit signed integer
        public const string SDBINT = "INT";					//16 bit signed integer
        public const string SDBWORD = "WORD";				//16 bit unsigned integer
        public const string SDBDWORD = "DWORD";				//32 bit unsigned integer  (DWORD in Alpha)
        public const string SDBLINT = "LINT";				//64 bit signed integer
        public const string SDBUINT = "UINT";				//Alpha U? values were added to differentiate between signed and unsigned interpretation of integer values
        public const string SDBLONG = "LONG";				//32 bit signed long
        public const string SDBDINT = "DINT";				//32 bit signed long
        public const string SDBUDINT = "UDINT";				//32 bit unsigned long
        public const string SDBFLOAT = "FLOAT";				//32 bit float
        public const string SDBLFLOAT = "LFLOAT";			//64 bit float (double) (LFLOAT in Alpha)
        public const string SDBREAL = "REAL";				//32 bit float
        public const string SDBTEXT = "CHR";				//8 byte unsigned character arrays(s), can also appear as CHR14 for string array
		public const string SDBBBYTE = "BBYTE";				//8 bit unsigned integer

		/// <summary>
		/// Maps an SDB data_type string to an EGD type. arrayLength is nonzero only for a CHR type
		/// with a numeric suffix other than 1; arrayLengthError flags a suffix that cannot be
		/// parsed. A null input throws at the StartsWith check.
		/// </summary>
		public static EgdDataTypes ToEgdType(string sdbDataType, out int arrayLength, out bool arrayLengthError)
		{
			arrayLength = 0;
			arrayLengthError = false;

			if ( sdbDataType==SDBBIT || sdbDataType==SDBBOOL )
			{
				return EgdDataTypes.BOOL;
			}
			if ( sdbDataType==SDBINT )
			{
				return EgdDataTypes.INT;
			}
			if ( sdbDataType==SDBFLOAT || sdbDataType==SDBREAL ) 
			{
				return EgdDataTypes.REAL;
			}
			if ( sdbDataType==SDBLFLOAT ) 
			{
				return EgdDataTypes.LREAL;
			}
			// SHORT and WORD both become INT, so WORD loses its unsigned meaning on the way in.
			if ( sdbDataType==SDBSHORT || sdbDataType==SDBWORD ) 
			{
				return EgdDataTypes.INT;
			}
			if ( sdbDataType==SDBUINT ) 
			{
				return EgdDataTypes.UINT;
			}
			if ( sdbDataType==SDBLONG || sdbDataType==SDBDWORD ) 
			{
				return EgdDataTypes.DINT;
			}
			if ( sdbDataType==SDBDINT )
			{
				return EgdDataTypes.DINT;
			}
			// LINT maps to LINT, matching FromEgdType, which maps LINT back to the SDB LINT value.
			if ( sdbDataType==SDBLINT )
			{
				return EgdDataTypes.LINT;
			}
			if ( sdbDataType==SDBUDINT ) 
			{
				return EgdDataTypes.UDINT;
			}
			// This prefix test must stay after the exact matches; for example "CHR14" gives STRING
			// with arrayLength 14.
			if (sdbDataType.StartsWith(SDBTEXT) )
			{
				if (SDBTEXT.Length != sdbDataType.Length)
				{
					string lenText = sdbDataType.Substring(SDBTEXT.Length);
					try
					{
						// int.Parse accepts a sign, so a suffix like "-3" yields a negative length
						// with no error flag.
						arrayLength = int.Parse(lenText);
						if (arrayLength == 1)
						{
							// apparently just BYTE does not generate length suffix, i.e.
							//   'byte' = CHR
							//   'byte[14] = CHR14
							// so cast CHR1 back to just CHR and always consider it a byte
							arrayLength = 0;
						}
					}
					catch
					{
						// The type is still returned as STRING when the suffix cannot be parsed.
						arrayLengthError = true;
					}
				}
				return EgdDataTypes.STRING;
			}
			if ( sdbDataType == SDBBBYTE )
			{
				return EgdDataTypes.BYTE;
			}

			// Matching is exact and case sensitive, so "bool" returns UNDEFINED.
			return EgdDataTypes.UNDEFINED;

		}

		/// <summary>
		/// Groups signed and unsigned types under WORD or DWORD; a round trip through ToEgdType can
		/// therefore change the type, for example UINT becomes WORD and comes back as INT.
		/// </summary>
		public static string FromEgdType(EgdDataTypes egdDataType)
		{
			switch (egdDataType)
			{
				case EgdDataTypes.BOOL: return SDBBOOL;
				case EgdDataTypes.REAL:  return SDBREAL; 
				case EgdDataTypes.LREAL: return SDBLFLOAT;
				case EgdDataTypes.INT: return SDBWORD; 
				case EgdDataTypes.WORD: return SDBWORD; 
				case EgdDataTypes.UINT: return SDBWORD;
				case EgdDataTypes.DWORD: return SDBDWORD;
				case EgdDataTypes.DINT: return SDBDWORD;
                case EgdDataTypes.UDINT: return SDBDWORD;
                case EgdDataTypes.LINT: return SDBLINT;
                case EgdDataTypes.BYTE: return SDBBBYTE;
                case EgdDataTypes.STRING: return SDBTEXT;
			}
			// Types with no SDB equivalent, such as SINT, DT, TIME or the ANY types, return null.
			return null;
		}

		/// <summary>
		/// Unlike FromEgdType this keeps signedness (INT, UINT, DINT, UDINT); LINT is absent and
		/// returns null.
		/// </summary>
		public static string FromGeDataType(EgdDataTypes egdDataType)
		{
			switch (egdDataType)
			{
				case EgdDataTypes.BOOL:  return SDBBOOL;
				case EgdDataTypes.REAL:  return SDBREAL; 
				case EgdDataTypes.LREAL: return SDBLFLOAT;
				case EgdDataTypes.INT:   return SDBINT; 
				case EgdDataTypes.WORD:  return SDBWORD; 
				case EgdDataTypes.UINT:  return SDBUINT;
				case EgdDataTypes.DWORD: return SDBLONG;
				case EgdDataTypes.DINT:  return SDBDINT;
				case EgdDataTypes.UDINT: return SDBUDINT;
                case EgdDataTypes.BYTE: return SDBBBYTE;
                case EgdDataTypes.STRING: return SDBTEXT;
			}
			return null;
		}

    }
    #endregion
    #endregion

    #region Interfaces
    
    #region ISdbClient
    
    /// <summary>
    /// Defines an interface to manipulate an SDB database.
    /// </summary>
    public interface ISdbClient
    {
        /// <summary>
        /// Indicates the host computer to contact to obtain SDB projection services.
        /// </summary>
        /// <remarks>
        /// If empty or null, the services are obtained from in-process objects.
        /// If a name, a DsysSdbClientHost object running on that computer is contacted.
        /// </remarks>
        string HostName { get; set; }

        /// <summary>
        /// A file system path in a .NET Framework acceptable format to the directory containing the SDB or to the local .SDB file, e.g., C:\Users\Name\AppData\Local\Vendor\Studio\ or C:\Users\Name\AppData\Local\Vendor\Studio\APPLICATION.SDB
        /// </summary>
        /// <remarks>
        /// Using an upper-case file name (e.g., APPLICATION.SDB) is highly recommended.
        /// </remarks>
        string DBpath { get; set; }

        /// <summary>
        /// The list of SDB networks represented by an array of ISdbNetwork objects.
        /// </summary>
        ISdbNetwork[] Networks { get; }

        /// <summary>
        /// The list of SDB devices represented by an array of ISdbDevice objects.
        /// </summary>
        ISdbDevice[] Devices { get; }

        /// <summary>
        /// The list of format specification sets used with the SDB.
        /// </summary>
        IFormatSpecificationSetList FormatSpecSetList { get; set; }

        /// <summary>
        /// Returns the specified device, or null if there is no such device in the current ISdbClient.
        /// </summary>
        /// <param name="name">The name of the device to look up.</param>
        ISdbDevice GetDevice(String name);

        /// <summary>
        /// Returns the EGD producer configuration information for the specified device, or null if the device does not have any corresponding EGD producer data.
        /// </summary>
        /// <param name="deviceName">Device name in the SDB for which to return producer information.</param>
        CalleRia.EgdConfig.IEgdProducedData GetEgdConfig(string deviceName);

        /// <summary>
        /// The list of SDB variables available for the specified list of parameters.
        /// </summary>
        /// <param name="netName">Network name for list to make</param>
        /// <param name="deviceName">Driving device name for list to make</param>
        /// <param name="pageName">Filter for specific page name in list to make</param>
        /// <param name="bindingDeviceName">Driving device name for list to make</param>
        /// <returns>an array of SDB variables that match the inputs</returns>
        ISdbVariable[] GetVariables(string netName, string deviceName, string pageName, string bindingDeviceName);

        /// <summary>
        /// Saves the in-memory data into the active SDB database.
        /// </summary>
        bool PackSdb();

        /// <summary>
        /// Saves the specified EGD producer data to the SDB.
        /// </summary>
        /// <param name="prodData">IEgd-type producer data to store.</param>
        /// <param name="egdProfile">EGD profile to store, or null to generate a default</param>
        /// <param name="symbols">EGD symbol table to store, or null to leave the table untouched</param>
        bool PutDevice(CalleRia.EgdConfig.IEgdProducedData prodData, CalleRia.EgdConfig.IEgdProfile egdProfile, CalleRia.EgdConfig.IEgdSymbolTableEx symbols);

        /// <summary>
        /// Saves SDB formats whose name corresponds to the scales of the specified EGD format specification set list to the SDB.
        /// </summary>
        /// <param name="fspecSetList">EGD list of format specification sets to save to the SDB formats</param>
        bool PutSystemScales(CalleRia.EgdConfig.IEgdFormatSpecificationSetList fspecSetList);

        /// <summary>
        /// Saves the specified alarm classes to the SDB.
        /// </summary>
        /// <param name="alarmClasses">EGD alarm classes to store</param>
        bool PutAlarmClasses(CalleRia.EgdConfig.IEgdAlarmClasses alarmClasses);

        /// <summary>
        /// If set True, causes methods like PutDevice and PackSdb to halt at the next opportunity. The transaction run by the method may or may not be complete.
        /// </summary>
        bool CancelTransaction { get; set; }

        /// <summary>
        /// A textual indication of the progress made in the current transaction, if any.
        /// </summary>
        string CurrentSubStep { get; }

        /// <summary>
        /// A 0-100 indication of the progress made in the current transaction, or 0 if there is no transaction in progress.
        /// </summary>
        int PercentComplete { get; }

        /// <summary>
        /// A delegate to notify when a non-fatal error occurs during transactions.
        /// </summary>
        ErrorReportHandler ErrorHandler { get; set; }

        /// <summary>
        /// Disposes of this SDB client, releasing any resources held.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Returns the EGD profile for the specified device type name, optionally narrowing by producer ID, or null if the named device type does not support EGD.
        /// </summary>
        /// <param name="devTypeName">Type of EGD device</param>
        /// <param name="producerId">If not zero, returns the profile for the specified producer ID, otherwise returns the first profile for the named device type.</param>
        /// <returns>a IEgdProfile object read from the specified database file</returns>
        CalleRia.EgdConfig.IEgdProfile GetEgdProfile(string devTypeName, uint producerId);

        /// <summary>
        /// Constructs an EGD Gui Device given the name and producer ID of a device, with optional producer data and a prior instance of the device to update.
        /// </summary>
        /// <param name="devName">Device name (also known as device tag) in the SDB for which to return a GUI device configuration</param>
        /// <param name="producerData">Optional producer data to use to obtain the producer ID and copy producer parameters to the new configuration</param>
        /// <param name="previousGuiDevice">Optional GUI device object which, if not null, is updated to the new configuration</param>
        /// <returns>IEgdGuiDevice object</returns>
        CalleRia.EgdConfig.IEgdGuiDevice GetEgdGuiDevice(string devName, CalleRia.EgdConfig.IEgdProducedData producerData, CalleRia.EgdConfig.IEgdGuiDevice previousGuiDevice);

        /// <summary>
        /// EgdGuiDeviceCollectionName is a proper name that identifies the server side collection of (one or more)EgdGuiDevice objects
        /// </summary>
        string EgdGuiDeviceCollectionName { get; set; }

        /// <summary>
        /// Satisfies a request to return the known symbols on the IONet for the associated device
        /// </summary>
        /// <param name="deviceName">device_name of the device with the SDB database</param>
        /// <param name="geSymbols">future parameter currently unused</param>
        CalleRia.EgdConfig.IEgdSymbolTable GetEgdSymbolTable(string deviceName, out CalleRia.EgdConfig.IGeSymbolTable geSymbols);

        /// <summary>
        /// Delegate to find objects by their fully-qualified type-&gt;name paths.
        /// </summary>
        SdbLocatableCallback LocatableCallback { get; set; }

        /// <summary>
        /// Saves SDB enums to the SDB.
        /// </summary>
        /// <param name="masterSymbols">EGD master symbol table with enums to store. If null or it contains no enums, the SDB enums area is purged.</param>
        bool PutSystemEnumerations(CalleRia.EgdConfig.IEgdMasterSymbolTable masterSymbols);

        /// <summary>
        /// Causes the SDB driver not to rewrite variable names into C# compatible values.
        /// </summary>
        bool LeaveSlashInVarNamesFromSdb { get; set; }

        /// <summary>
        /// Saves HmiResources objects represented by the specified IEgdHmiResources to the SDB for HMI systems and screen navigation to work
        /// </summary>
        /// <param name="hmiResources">Collection of HMI systems defined by the user</param>
        bool PutHmiResources(CalleRia.EgdConfig.IEgdHmiResources hmiResources);
    }
    #endregion

    #region ISdbNetwork

    /// <summary>
    /// Defines an interface to obtain information for a SDB network.
    /// </summary>
    public interface ISdbNetwork
    {
        /// <summary>
        /// The network name in the SDB database.
        /// </summary>
        string Name { get; set; }
        
        /// <summary>
        /// The network type in the SDB database.
        /// </summary>
        string NetType { get; set; }
    }
    #endregion

    #region ISdbDevice
    
    /// <summary>
    /// Defines an interface to obtain information for a SDB device.
    /// </summary>
    public interface ISdbDevice
    {
        /// <summary>
        /// Device tag used as the lookup key for GetDevice and GetEgdGuiDevice.
        /// </summary>
        string Name { get; set; }
        string StatusCode { get; set; }
        string ModelNumber { get; set; }
        string MajorRev { get; set; }
        string MinorRev { get; set; }
        string LanguageCode { get; set; }
        string Description { get; set; }
        string DeviceType { get; set; }	// see SdbDeviceTypes constants

        /// <summary>
        /// device's TCP/IP name (if available)
        /// </summary>
        string TcpName { get; set; }

        /// <summary>
        /// subnet or 2nd TCP/IP name (if available)
        /// </summary>
        string TcpNameAlt { get; set; }

        int DeviceNumber { get; set; }
        int DeviceNumberAlt { get; set; }
        string DeviceOwner { get; set; }
        string Resource { get; set; }
        /// <summary>
        /// is the device tag contained in the SDB valid?
        /// </summary>
        bool IsValid { get; }
    }
    #endregion

    #region ISdbVariable
   
    /// <summary>
    /// Defines an interface to obtain information about an SDB variable.
    /// </summary>
    public interface ISdbVariable
    {
        string FullName { get; set; }
        string Status { get; set; }
        string Dev_name { get; set; }
        string Net_name { get; set; }
        string Page_name { get; set; }
        string Scale_name { get; set; }
        /// <summary>
        /// Allowed values: "Enabled","Disabled","0","1"
        /// </summary>
        string AlarmEnable { get; set; }
        /// <summary>
        /// Numeric SDB fields are exposed as int and float; text fields keep the SDB column names.
        /// </summary>
        int Hop_count { get; set; }
        int Sdev_no { get; set; }
        int Snet_no { get; set; }
        string Data_type { get; set; }
        string Sig_dir { get; set; }
        string Sig_code { get; set; }
        string Sigaddr { get; set; }
        string Hsigaddr { get; set; }
        string Iodev_type { get; set; }
        string Dev_tag { get; set; }
        string Wireno { get; set; }
        string Devloc { get; set; }
        string Pnlloc { get; set; }
        string Pnlcolid { get; set; }
        string Pnl_name { get; set; }
        string Gedwgref { get; set; }
        string Sdevtype { get; set; }
        string Sdev_name { get; set; }
        string Snet_name { get; set; }
        string Sig_xref { get; set; }
        string Res_id { get; set; }
        int Sdrop_no { get; set; }
        int Smod_no { get; set; }
        int Spoint_no { get; set; }
        string Ssigaddr { get; set; }
        int Srpage_no { get; set; }
        string Sig_flag { get; set; }
        string Token { get; set; }
        string Priority { get; set; }
        float Display_hilimit { get; set; }

        float Display_lowlimit { get; set; }

        float Deadband { get; set; }

        string Alarm_class_id { get; set; }
        string Alarm_hmiscreen { get; set; }
        float Entry_hilimit { get; set; }
        float Entry_lowlimit { get; set; }
        int Sig_soe { get; set; }
        int Sig_event { get; set; }
        int Sig_alarm { get; set; }
        int Sig_hold { get; set; }
        int Sig_diag { get; set; }
        int Sig_info { get; set; }
        string List_name { get; set; }
        int List_id { get; set; }
        int Msg_class { get; set; }
        string Lang_code { get; set; }
        string DescText { get; set; }
        string FullNameWithoutPadding { get; }
        string FullNameAsDotName { get; }
        string FullNameAsDotNameWithoutDevNamePrefix { get; }
        string FullNameWithoutDevNamePrefix { get; }
    }
    #endregion

    #endregion //interfaces
}
