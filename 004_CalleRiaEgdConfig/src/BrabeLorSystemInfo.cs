using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig {

    /// <summary>
    /// This class represents variables that are global and static 
    /// to an instance of <see cref="EgdSymbolTable"/>. This class also
    /// serves as a 'DeviceType' that the 'builtin' device system uses for
    /// accessing values that represent the current processor's system attributes.
    /// This includes variables such as the current date/time and such.
    /// </summary>
    public class BrabeLorSystemInfo : IXmlSerialize, IEgdSymbolTableEx, IBrowseListName, IBrowseDisplayNameList {

        // For the Application Loader - connecting to an EGD Configuration Server
        private bool m_EgdConfigServerUseIeProxy;            // use system proxy settings

        public string RSysLogIpAddress { get { return m_RSysLogIpAddress; } set { m_RSysLogIpAddress = value; } }
        public string CAServerIpAddress { get { return m_CAServerIpAddress; } set { m_CAServerIpAddress = value; } }
        public string CAServerFullName { get { return m_CAServerFullName; } set { m_CAServerFullName = value; } }

        /// <summary>
        /// Determines how many alarm intrinsic variables are loaded into the master symbol table.
        /// </summary>
        public static DeviceQuantity LoadAlarmIntrinsicDeviceVariablesInfoMasterSymbolTable { get; set; }

        // private fields
        private string m_MasterWorkstation = "";
        private string m_MasterWorkstationPath = "";
        private string m_EgdConfigServerHostName = "";        // "HostName" of the EGD Configuration Server
        private string m_EgdConfigServerBasePath = "/EGD";    // base path of IIS virtual directory hosting the server app
        private int m_EgdConfigServerPort = 7938;             // TCP port that the IIS server listens on
        private string m_PrimaryAlarmServer = "";
        private string m_SecondaryAlarmServer = "";
        private string m_ControlSystemHealthPrimaryWorkstation = "";
        private string m_RSysLogIpAddress = "";
        private string m_CAServerIpAddress = "";
        private string m_CAServerFullName = "";
         
        /// <summary>
        /// XML element name that the <see cref="BrabeLorSystemInfo"/> instance 
        /// will store its attributes in.
        /// </summary>
        public const string XmlElementName = "BrabeLorSystemInfo";

        public const string XmlConfigExtensionCode = "SystemInfo";

        /// <summary>
        /// Static constructor for this class
        /// </summary>
        static BrabeLorSystemInfo() {

            // register this class as an XML element object type (so that it can
            // be serialized when it is referenced within the parent datastructure.)
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSystemInfo), XmlElementName);
        }

        /// <summary>
        /// Default constructor for a system info class
        /// </summary>
        /// <param name="systemName">System Name</param>
        public BrabeLorSystemInfo(string systemName) {

            m_Networks = new Dictionary<string, NetWorkInfo>(StringComparer.Create(CultureInfo.InvariantCulture, true));
            // Symbol lookups through this table use the current culture, ignoring case, while
            // network names use the invariant culture. A name whose case folds differently under
            // some cultures can therefore match a symbol and not a network, or the reverse.
            m_SysSymbols = new ConcurrentDictionary<string, IEgdSymbol>(StringComparer.Create(CultureInfo.CurrentCulture, true));
            m_SystemName = systemName;
        }

        /// <summary>
        ///     Determines if a Common Achitecture Server ( CA Server ) IpAddress has been defined
        ///     for this AL when trying to connect to a EGD Config Server
        ///     configuration application
        /// </summary>
        /// <remarks>
        ///     All Ip Addresses are currently "Privately" referenced
        /// </remarks>
        public bool IsCAServerIPAddressDefined { get { return (string.IsNullOrEmpty(m_CAServerIpAddress) == false); } }

        /// <summary>
        ///     Determines if a Common Achitecture Server ( CA Server ) hostname has been defined
        ///     for this AL when trying to connect to a EGD Config Server
        ///     configuration application
        /// </summary>
        public bool IsCAServerHostNameDefined { get { return (string.IsNullOrEmpty(m_CAServerFullName) == false); } }

        /// <summary>
        /// EGD Configuration Server Option - Tells whether or not to use IE proxy settings when connecting to
        ///     system selection web services
        /// </summary>
        public bool EgdConfigServerUseIeProxy { get { return m_EgdConfigServerUseIeProxy; } set { m_EgdConfigServerUseIeProxy = value; } }
        /// <summary>
        /// EGD Configuration Server Option - "HostName" of the EGD Configuration Server
        /// that is associated with this <see cref="EgdSymbolTable"/>.
        /// </summary>
        public string EgdConfigServerHostName { get { return m_EgdConfigServerHostName; } set { m_EgdConfigServerHostName = value; } }

        bool m_EgdConfigServerEnabled;
        /// <summary>
        /// EGD Configuration Server option indicating if the configuration server is enabled.
        /// </summary>
        public bool EgdConfigServerEnabled { get { return m_EgdConfigServerEnabled; } set { m_EgdConfigServerEnabled = value; } }

        /// <summary>
        /// EGD Configuration Server option indicating the base path of IIS virtual directory hosting the server app.
        /// </summary>
        public string EgdConfigServerBasePath { get { return m_EgdConfigServerBasePath; } set { m_EgdConfigServerBasePath = value; } }

        /// <summary>
        /// EGD Configuration Server option indicating the port for TCP-communication to the config server
        /// </summary>
        public int EgdConfigServerPort { get { return m_EgdConfigServerPort; } set { m_EgdConfigServerPort = value; } }

        /// <summary>
        /// Primary alarm server associated with processor.
        /// </summary>
        public string PrimaryAlarmServer { get { return m_PrimaryAlarmServer; } set { m_PrimaryAlarmServer = value; } }

        /// <summary>
        /// Optional secondary alarm; when defined indicates that this processor is a 'redundant' processor.
        /// </summary>
        public string SecondaryAlarmServer { get { return m_SecondaryAlarmServer; } set { m_SecondaryAlarmServer = value; } }

        bool m_AlarmShelving;
        /// <summary>
        /// Whether alarm shelving has been enabled at the AL level
        /// </summary>
        public bool AlarmShelving { get { return m_AlarmShelving; } set { m_AlarmShelving = value; } }

        bool m_AlarmParentChildEnabled;
        /// <summary>
        /// Whether the parent-child alarm grouping functionality has been enabled at the AL level.
        /// </summary>
        public bool AlarmParentChildEnabled { get { return m_AlarmParentChildEnabled; } set { m_AlarmParentChildEnabled = value; } }

        bool m_AlarmOutOfService;
        /// <summary>
        /// Whether alarm taken out of service feature has been enabled at the AL level
        /// </summary>
        public bool AlarmOutOfService { get { return m_AlarmOutOfService; } set { m_AlarmOutOfService = value; } }

        bool m_AlarmAckCommentsEnabled;
        /// <summary>
        /// Whether alarm acknowledge comments feature has been enabled at the AL level
        /// </summary>
        public bool AlarmAckCommentsEnabled { get { return m_AlarmAckCommentsEnabled; } set { m_AlarmAckCommentsEnabled = value; } }

        bool m_AlarmResetCommentsEnabled;
        /// <summary>
        /// Whether alarm reset comments feature has been enabled at the AL level
        /// </summary>
        public bool AlarmResetCommentsEnabled { get { return m_AlarmResetCommentsEnabled; } set { m_AlarmResetCommentsEnabled = value; } }

        /// <summary>
        /// Primary control system health workstation associated with processor.
        /// </summary>
        public string ControlSystemHealthPrimaryWorkstation { get { return m_ControlSystemHealthPrimaryWorkstation; } set { m_ControlSystemHealthPrimaryWorkstation = value; } }

        /// <summary>
        /// Primary workstation
        /// </summary>
        public string MasterWorkstation { get { return m_MasterWorkstation; } set { m_MasterWorkstation = value; } }

        /// <summary>
        /// Path for the HMI project on the workstation
        /// </summary>
        public string MasterWorkstationPath { get { return m_MasterWorkstationPath; } set { m_MasterWorkstationPath = value; } }

        /// <summary>
        /// Language used for display. Could be used for tables and shared server.
        /// </summary>
        public CultureInfo PrimaryLanguage { get { return m_PrimaryLanguage; } set { m_PrimaryLanguage = value; } }
        private CultureInfo m_PrimaryLanguage;

        /// <summary>
        /// Name of system
        /// </summary>
        public string SystemName { get { return m_SystemName; } set { m_SystemName = value; } }

        /// <summary>
        /// Alternate language used for display. Could be used for tables and shared server.
        /// </summary>
        public CultureInfo AlternateLangauge { get { return m_AlternateLanguage; } set { m_AlternateLanguage = value; } }
        private CultureInfo m_AlternateLanguage;

        /// <summary>
        /// Name of customer
        /// </summary>
        public string CustomerName { get { return m_CustomerName; } set { m_CustomerName = value; } }
        private string m_CustomerName;

        /// <summary>
        /// Name of location
        /// </summary>
        public string SiteName { get { return m_SiteName; } set { m_SiteName = value; } }
        private string m_SiteName;

        // networks
        private Dictionary<string, NetWorkInfo> m_Networks;

        // system symbol table
        private ConcurrentDictionary<string, IEgdSymbol> m_SysSymbols;

        // name of the system (i.e. #SYSTEMNAME#)
        private string m_SystemName;

        private bool m_SystemSymbolsInitComplete;

        /// <summary>
        /// Adds a <see cref="NetWorkInfo"/> instance to this <see cref="EgdSymbolTable"/>.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        ///     Thrown when a calling parameter is null.
        /// </exception>
        /// <param name="netName">Network name</param>
        /// <param name="netScope">Network scope</param>
        /// <param name="description">Textual description</param>
        /// <param name="gatewayIpAddress">Gateway IP address (inclusive)</param>
        /// <param name="subnetMask">Subnet mask (inclusive)</param>
        /// <param name="media">Type of network wire</param>
        /// <param name="transport">'NetWorkInfo' data transport used advance transmission.</param>

        public void AddNetInfo(string netName, NetworkScope netScope,
            string description, string gatewayIpAddress, string
            subnetMask, NetworkMedia media, NetworkTransport transport) {

            // remove existing network if there is one
            if (m_Networks.ContainsKey(netName)) {
                m_Networks.Remove(netName);
            }

            NetWorkInfo netInfo = new NetWorkInfo(netName, netScope,
                description, gatewayIpAddress, subnetMask, media, transport);

            // The key was removed just above, so Add cannot throw for a duplicate here. A null
            // netName still throws.
            m_Networks.Add(netName, netInfo);
        }

        /// <summary>
        /// Returns an array of "NetWorkInfo" instances defined for the system
        /// processor.
        /// </summary>

        public NetWorkInfo[] Networks {
            get {
                // The array is a copy, so changing it does not alter the stored networks. Its
                // order follows the dictionary's enumeration order, not the insertion order.
                NetWorkInfo[] netArray = new NetWorkInfo[
                    m_Networks.Count];

                m_Networks.Values.CopyTo(netArray, 0);
                return netArray;
            }
        }

        /// <summary>
        /// <see cref="EgdSymbolTable"/> indexer. Returns the
        ///    <see cref="EgdSymbol"/> instance stored by variable name.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when the calling parameter is null.
        /// </exception>
        /// <param name="name">Case insensitive reference name that should uniquely
        /// identify a symbol within the symbol table.</param>
        /// <returns>Matching symbol instance or null.</returns>
        public IEgdSymbol this[string name] {
            get {
                IEgdSymbol symbol;
                // A missing name yields null rather than throwing, but a null name throws from the
                // dictionary.
                m_SysSymbols.TryGetValue(name, out symbol);
                return symbol;
            }
        }

        internal void InitAlarmSystemSymbols(List<int> configuredPriorities, IEgdPlantAreas plantAreas) {
            // Plant-area and system-wide alarm symbols are created only when the quantity setting
            // is above None. Because the setting is static, it applies
            // to every instance.
            if (LoadAlarmIntrinsicDeviceVariablesInfoMasterSymbolTable > DeviceQuantity.None) {
                if (plantAreas != null) {
                    // For each plant area, this creates 8 symbols plus 7 per configured priority.
                    // For example, 3 areas and 4 priorities give 3 × (8 + 28) = 108 symbols. The
                    // configuredPriorities list must not be null, even when plantAreas is.
                    foreach (string plantArea in plantAreas.AreaArray()) {
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalActiveU", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalAlarmsActiveUDescription, "0", false);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalActiveA", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalAlarmsActiveADescription, "0", false);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalNormalU", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalNormalUAlarmsDescription, "0", false);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalNormalA", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalNormalAAlarmsDescription, "0", false);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.SymbolKey", plantArea), EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaSymbolKeyDescription, string.Empty, false, 80);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.IncludeChildren", plantArea), EgdDataTypes.BOOL, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaIncludeChildrenDescription, "0", true);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalShelved", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalShelvedDescription, "0", false);
                        CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalOutOfSvc", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalOutOfSvcDescription, "0", false);
                        foreach (int configuredPriority in configuredPriorities) {
                            // The priority is concatenated into the format string before
                            // formatting. A priority of 2 in area "North" gives
                            // "$Alarms.North.$2.TotalActiveU".
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalActiveU", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalAlarmsActiveUForPriorityDescription, "0", false);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalActiveA", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalAlarmsActiveAForPriorityDescription, "0", false);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalNormalU", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalNormalUAlarmsForPriorityDescription, "0", false);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalNormalA", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalNormalAAlarmsForPriorityDescription, "0", false);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".SymbolKey", plantArea), EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaSymbolKeyForPriorityDescription, string.Empty, false, 80);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".IncludeChildren", plantArea), EgdDataTypes.BOOL, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaIncludeChildrenForPriorityDescription, "0", true);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalShelved", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalShelvedForPrioirtyDescription, "0", false);
                            CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalOutOfSvc", plantArea), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariablePlantAreaTotalOutOfSvcForPriorityDescription, "0", false);
                        }
                    }
                }

                // Existence of "$Alarms.TotalActiveU" stands in for the whole system-wide group.
                // If only part of that group existed, the missing entries would not be added.
                if (!m_SysSymbols.ContainsKey("$Alarms.TotalActiveU")) {
                    CreateAndAddSystemSymbol("$Alarms.TotalActiveU", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalAlarmsActiveUDescription, "0", false);
                    CreateAndAddSystemSymbol("$Alarms.TotalActiveA", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalAlarmsActiveADescription, "0", false);
                    CreateAndAddSystemSymbol("$Alarms.TotalNormalU", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalNormalUAlarmsDescription, "0", false);
                    CreateAndAddSystemSymbol("$Alarms.TotalNormalA", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalNormalAlarmsDescription, "0", false);
                    CreateAndAddSystemSymbol("$Alarms.SymbolKey", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsSymbolKeyDescription, string.Empty, false, 80);
                    CreateAndAddSystemSymbol("$Alarms.TotalShelved", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalShelvedDescription, "0", false);
                    CreateAndAddSystemSymbol("$Alarms.TotalOutOfSvc", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalOutOfSvcDescription, "0", false);
                    foreach (int configuredPriority in configuredPriorities) {
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".TotalActiveU", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalAlarmsActiveUForPriorityDescription, "0", false);
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".TotalActiveA", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalAlarmsActiveForPriorityDescription, "0", false);
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".TotalNormalU", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalNormalUAlarmsForPriorityDescription, "0", false);
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".TotalNormalA", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalNormalAlarmsForPriorityDescription, "0", false);
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".SymbolKey", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsSymbolKeyForPriorityDescription, string.Empty, false, 80);
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".TotalShelved", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalShelvedForPrioirtyDescription, "0", false);
                        CreateAndAddSystemSymbol("$Alarms.$" + configuredPriority + ".TotalOutOfSvc", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableAlarmsTotalOutOfSvcForPriorityDescription, "0", false);
                    }
                }
            }
        }

        internal Dictionary<string, EgdSymbol> AddAlarmSystemSymbolsForDevices(List<string> deviceNames, List<int> configuredPriorities) {
            Dictionary<string, EgdSymbol> symbolsAddedByDevice = new Dictionary<string, EgdSymbol>(StringComparer.InvariantCultureIgnoreCase);
            // Device alarm symbols require a higher quantity setting than plant-area ones, namely
            // above PlantAreasOnly.
            if (LoadAlarmIntrinsicDeviceVariablesInfoMasterSymbolTable > DeviceQuantity.PlantAreasOnly) {
                if (deviceNames != null) {
                    foreach (string deviceName in deviceNames) {
                        EgdSymbol symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalActiveU", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalAlarmsActiveUDescription, "0", false);
                        // CreateAndAddSystemSymbol returns an existing symbol when the name is
                        // already present. This dictionary then throws on a duplicate key if two
                        // device names differ only by case, or if the same device appears twice in
                        // the list. A device sharing a name with a plant area gets back the
                        // plant-area symbols, which include none for IncludeChildren.
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalActiveA", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalAlarmsActiveADescription, "0", false);
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalNormalU", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalNormalUAlarmsDescription, "0", false);
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalNormalA", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalNormalAAlarmsDescription, "0", false);
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.SymbolKey", deviceName), EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableDeviceSymbolKeyDescription, string.Empty, false, 80);
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalShelved", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalShelvedDescription, "0", false);
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.TotalOutOfSvc", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalOutOfSvcDescription, "0", false);
                        symbolsAddedByDevice.Add(symbol.Name, symbol);
                        foreach (int configuredPriority in configuredPriorities) {
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalActiveU", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalAlarmsActiveUForPriorityDescription, "0", false);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalActiveA", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalAlarmsActiveAForPriorityDescription, "0", false);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalNormalU", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalNormalUAlarmsForPriorityDescription, "0", false);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalNormalA", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalNormalAAlarmsForPriorityDescription, "0", false);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".SymbolKey", deviceName), EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableDeviceSymbolKeyForPriorityDescription, string.Empty, false, 80);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalShelved", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalShelvedForPrioirtyDescription, "0", false);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                            symbol = CreateAndAddSystemSymbol(String.Format("$Alarms.{0}.$" + configuredPriority + ".TotalOutOfSvc", deviceName), EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableDeviceTotalOutOfSvcForPriorityDescription, "0", false);
                            symbolsAddedByDevice.Add(symbol.Name, symbol);
                        }
                    }
                }
            }

            // The returned map holds 7 symbols per device plus 7 per priority. For example, 2
            // devices and 3 priorities give 2 × (7 + 21) = 56 entries. The map is empty when the
            // setting is too low or deviceNames is null.
            return symbolsAddedByDevice;
        }

        internal Dictionary<string, EgdSymbol> RemoveAlarmSymbolsForDevices(List<string> deviceNames) {
            Dictionary<string, EgdSymbol> symbolsRemovedByDevice = new Dictionary<string, EgdSymbol>(StringComparer.InvariantCultureIgnoreCase);

            //Pull out all of the matching symbols, then remove them
            string matchString;

            // Matching happens in one pass over a snapshot-safe enumeration of the concurrent
            // dictionary, and removal happens afterwards. This keeps removal out of the
            // enumeration.
            foreach (EgdSymbol symbol in m_SysSymbols.Values) {
                string symbolName = symbol.Name;
                //First check if this is alarm symbol
                foreach (string deviceName in deviceNames) {
                    // The trailing dot stops "Pump1" from matching symbols of "Pump10". Any symbol
                    // under the prefix is removed, including plant-area symbols whose area has the
                    // same name as a device.
                    matchString = "$Alarms." + deviceName + '.';
                    if (symbolName.StartsWith(matchString, StringComparison.InvariantCultureIgnoreCase)) {
                        // Two device names that match the same symbol, such as names differing
                        // only in case, make this Add throw on the duplicate key. The deviceNames
                        // list must not be null.
                        symbolsRemovedByDevice.Add(symbol.Name, symbol);
                    }
                }
            }

            //Remove matching symbols from the table
            foreach (EgdSymbol symbol in symbolsRemovedByDevice.Values) {
                // Removal uses the table's current-culture comparer, while matching above used the
                // invariant culture.
                m_SysSymbols.TryRemove(symbol.Name, out IEgdSymbol t);
            }

            return symbolsRemovedByDevice;
        }

        // Init system symbols - called once when importing XML elements
        private void InitSystemSymbols() {

            // This guard makes initialisation run once per instance, on the first imported child
            // element. Calling it again would not restore the date/time or project symbols if they
            // were removed later.
            if (m_SystemSymbolsInitComplete) {
                return;
            }

            m_SystemSymbolsInitComplete = true;
            // Clearing drops any alarm symbols added before the first imported child element. The
            // alarm and device init methods should therefore run after XML import, or those
            // symbols are lost.
            m_SysSymbols.Clear();

            // Site and customer names are captured as the initial value at this moment. Attributes
            // are imported before child elements, so the values read from "Site" and "Customer"
            // are already present here. Later changes to SiteName or CustomerName do not update
            // these symbols.
            CreateAndAddSystemSymbol("Site_Name", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableSiteNameDescription, m_SiteName, false);
            CreateAndAddSystemSymbol("Customer_Name", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableCustomerNameDescription, m_CustomerName, false);
            CreateAndAddSystemSymbol("MeasurementSystem", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableMeasurementSystemDescription, string.Empty, true);
            CreateAndAddSystemSymbol("UseSecondLanguage", EgdDataTypes.BOOL, EgdCoeConfigResources.SystemIntrinsicVariableUseSecondLanguageDescription, string.Empty, true);
            CreateAndAddSystemSymbol("SessionNumber", EgdDataTypes.INT, EgdCoeConfigResources.SystemIntrinsicVariableSessionNumberDescription, "-1", true);
            CreateAndAddSystemSymbol("SessionKey", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableSessionKeyDescription, string.Empty, true);

            //Store some common attributes...
            CreateAndAddSystemSymbol("$Project.Computer", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableLocalComputerDescription, string.Empty, false);

            CreateAndAddSystemSymbol("$Project.Date.AMPM", EgdDataTypes.BOOL, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateAmPmDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Day", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateDayDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.DayOfWeek", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateDayOfWeekDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.DayOfYear", EgdDataTypes.UINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateDayOfYearDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Hour", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateHourDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Hour12", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateHour12Description, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Minute", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateMinuteDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Month", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateMonthDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Second", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateSecondDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.SecondOfDay", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateSecondOfDayDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Week", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateWeekDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Date.Year", EgdDataTypes.UINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateYearDescription, "0", false);
            CreateAndAddSystemSymbol("$Project.Datetime", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateTimeDescription, "0", false);

            // 'unqualified' versions for backwards compatibility
            CreateAndAddSystemSymbol("$Local.Computer", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableLocalComputerDescription, string.Empty, false);

            CreateAndAddSystemSymbol("$Local.Date.AMPM", EgdDataTypes.BOOL, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateAmPmDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Day", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateDayDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.DayOfWeek", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateDayOfWeekDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.DayOfYear", EgdDataTypes.UINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateDayOfYearDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Hour", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateHourDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Hour12", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateHour12Description, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Minute", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateMinuteDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Month", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateMonthDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Second", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateSecondDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.SecondOfDay", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateSecondOfDayDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Week", EgdDataTypes.USINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateWeekDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Date.Year", EgdDataTypes.UINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateYearDescription, "0", false);
            CreateAndAddSystemSymbol("$Local.Datetime", EgdDataTypes.UDINT, EgdCoeConfigResources.SystemIntrinsicVariableLocalDateTimeDescription, "0", false);

            CreateAndAddSystemSymbol("$Role", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableRoleDescription, string.Empty, false);
            CreateAndAddSystemSymbol("$User", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableUserDescription, string.Empty, false);
            // The project symbol's initial value is a fixed literal, not the system name.
            CreateAndAddSystemSymbol("$Project", EgdDataTypes.STRING, EgdCoeConfigResources.SystemIntrinsicVariableProjectDescription, "GEWORKSTATIONST", false);
        }

        /// <summary>
        /// 'Family' class that represents symbols within the symbol table.
        /// </summary>
		public class MasterEgdSymbol : EgdSymbol, ISymbol {
            public MasterEgdSymbol(string name) : base(name) { }
            public new INamedComponent Device { get { return m_Device; } set { m_Device = value; } }
            /// <summary>
            /// The explicit ISymbol.Device implementation returns this class's own field rather
            /// than the base one, so callers through ISymbol see the device set on the 'new'
            /// property.
            /// </summary>
            INamedComponent ISymbol.Device => m_Device;
            INamedComponent m_Device;
        }

        private MasterEgdSymbol CreateAndAddSystemSymbol(string varName, EgdDataTypes dataType, string description, string initialValue, bool writable, int arrayLength = 0) {
            // When the name already exists, the existing symbol is returned unchanged and the new
            // type, description, initial value and writability are dropped. Repeated init calls
            // and overlapping plant-area and device names therefore never duplicate a symbol or
            // overwrite its settings. The cast assumes every entry in this table was created here
            // as a MasterEgdSymbol.
            if (m_SysSymbols.TryGetValue(varName, out IEgdSymbol symbolExists)) {
                return (MasterEgdSymbol)symbolExists;
            }

            MasterEgdSymbol systemSymbol = new MasterEgdSymbol(varName);

            // define family properties
            systemSymbol.DType = dataType;

            systemSymbol.Description = description;

            systemSymbol.GeSymbolInfo.InitialValue = initialValue;
            systemSymbol.GeSymbolInfo.IsIntrinsic = true;
            systemSymbol.GeSymbolInfo.Writable = writable;
            systemSymbol.HasChildAttributeVariables = false;
            systemSymbol.GeSymbolInfo.InitialHealthValue = true;
            systemSymbol.Length = arrayLength;

            // The indexer assignment replaces rather than throws. The TryGetValue check above is
            // not atomic with this write, so two concurrent callers can each build a symbol for
            // the same name and the last one wins.
            m_SysSymbols[systemSymbol.Name] = systemSymbol;
            return systemSymbol;
        }

        #region IXmlSerialize...

        /// <summary>
        /// Imports attributes from the <paramref name = "reader"/>
        /// into this instance's fields.
        /// </summary>
        /// <param name = "reader">
        /// <see cref="XmlTextReaderEx"/> instance positioned at the
        /// root element being serialized.
        /// </param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader) {
            if (reader.HasAttribute("PriLang")) {
                // Building the culture from the stored name throws if the name is not a culture
                // known to the system. This fails the whole import.
                m_PrimaryLanguage = new System.Globalization.CultureInfo(
                    reader.AttrToString());
            }

            if (reader.HasAttribute("AltLang")) {
                m_AlternateLanguage = new System.Globalization.CultureInfo(
                    reader.AttrToString());
            }

            if (reader.HasAttribute("Customer")) {
                m_CustomerName = reader.AttrToString();
            }

            if (reader.HasAttribute("Site")) {
                m_SiteName = reader.AttrToString();
            }

            if (reader.HasAttribute("AlarmShelving")) {
                m_AlarmShelving = reader.AttrToBoolean("AlarmShelving");
            }

            if (reader.HasAttribute("AlarmOutOfService")) {
                m_AlarmOutOfService = reader.AttrToBoolean("AlarmOutOfService");
            }

            if (reader.HasAttribute("AlarmParentChildEnabled")) {
                m_AlarmParentChildEnabled = reader.AttrToBoolean("AlarmParentChildEnabled");
            }

            if (reader.HasAttribute("AlarmAckCommentsEnabled")) {
                m_AlarmAckCommentsEnabled = reader.AttrToBoolean("AlarmAckCommentsEnabled");
            }

            if (reader.HasAttribute("AlarmResetCommentsEnabled")) {
                m_AlarmResetCommentsEnabled = reader.AttrToBoolean("AlarmResetCommentsEnabled");
            }
        }

        /// <summary>
        /// Returns true or false indicating whether the reader
        /// is positioned at a child sub element that pertains to the
        /// current element being imported.
        /// </summary>
        /// <param name = "reader">
        /// <see cref="XmlTextReaderEx"/> instance positioned at the
        /// current element being imported.
        /// </param>
        public bool ImportXmlElement(IXmlTextReaderEx reader) {

            // Symbols are initialised on the first child element, so an element with no children
            // never creates the site, date or project symbols.
            InitSystemSymbols();

            if (reader.Name == "NetWork") {

                // create and add to the table
                string name = reader.AttrToString("Name");

                // Missing or unparsable enum attributes fall back to the enum's default value,
                // that is, its zero member.
                NetworkScope scope = default(NetworkScope);
                Object obj = reader.AttrToObj("Scope", typeof(NetworkScope));
                if (obj != null) {
                    scope = (NetworkScope)obj;
                }

                string desc = ((reader.HasAttribute("Desc")) ?
                    reader.AttrToString() : "");

                string gatewayAddr = ((reader.HasAttribute("GatewayAddr"))
                    ? reader.AttrToString() : "");

                string subnetMask = ((reader.HasAttribute("SubnetMask")
                    ) ? reader.AttrToString() : "");

                NetworkMedia media = default(NetworkMedia);
                obj = reader.AttrToObj("Media", typeof(NetworkMedia));
                if (obj != null) {
                    media = (NetworkMedia)obj;
                }

                NetworkTransport transport = default(NetworkTransport);
                obj = reader.AttrToObj("Transport", typeof(NetworkTransport));
                if (obj != null) {
                    transport = (NetworkTransport)obj;
                }

                NetWorkInfo net = new NetWorkInfo(name, scope,
                    desc, gatewayAddr, subnetMask,
                    media, transport);

                // remove existing network if there is one
                if (m_Networks.ContainsKey(name)) {
                    // A later NetWork element with the same name, compared without case, replaces
                    // the earlier one.
                    m_Networks.Remove(name);
                }

                m_Networks.Add(name, net);
                return true;
            }

            if (reader.Name == "MasterWorkstationLocation") {

                if (reader.HasAttribute("Name")) {
                    m_MasterWorkstation = reader.AttrToString("Name");
                }

                if (reader.HasAttribute("Path")) {
                    m_MasterWorkstationPath = reader.AttrToString("Path");
                }

                return true;
            }

            if (reader.Name == "RedundantAlarmServer") {
                if (reader.HasAttribute("PrimaryAlarmServer")) {
                    m_PrimaryAlarmServer = reader.AttrToString("PrimaryAlarmServer");
                }

                if (reader.HasAttribute("SecondaryAlarmServer")) {
                    m_SecondaryAlarmServer = reader.AttrToString("SecondaryAlarmServer");
                }

                return true;
            }

            if (reader.Name == "ControlSystemHealth") {
                if (reader.HasAttribute("PrimaryWorkstation")) {
                    // The parameterless AttrToString reads the attribute just tested by
                    // HasAttribute. Code that reorders these calls must keep each read directly
                    // after its test.
                    m_ControlSystemHealthPrimaryWorkstation = reader.AttrToString();
                }

                return true;
            }

            if (reader.Name == "EgdConfigurationServer") {
                if (reader.HasAttribute("UseIeProxy")) {
                    m_EgdConfigServerUseIeProxy = reader.AttrToBoolean("UseIeProxy");
                }

                if (reader.HasAttribute("HostName")) {
                    m_EgdConfigServerHostName = reader.AttrToString("HostName");
                }

                if (reader.HasAttribute("Enabled")) {
                    m_EgdConfigServerEnabled = reader.AttrToBoolean("Enabled");
                }

                if (reader.HasAttribute("BasePath")) {
                    m_EgdConfigServerBasePath = reader.AttrToString("BasePath");
                }

                if (reader.HasAttribute("Port")) {
                    m_EgdConfigServerPort = reader.AttrToInt32("Port");
                }

                return true;
            }

            if (reader.Name == "SecurityServers") {
                if (reader.HasAttribute("RSysLogIpAddress")) {
                    m_RSysLogIpAddress = reader.AttrToString();
                }

                if (reader.HasAttribute("CAServerIpAddress")) {
                    m_CAServerIpAddress = reader.AttrToString();
                }

                if (reader.HasAttribute("CAServerFullName")) {
                    m_CAServerFullName = reader.AttrToString();
                }

                return true;
            }

            // Returning false tells the caller this element is not handled here.
            return false;
        }

        /// <summary>
        /// Exports this instances public fields to the
        /// <paramref name = "writer"/> as tag attributes.
        /// </summary>
        /// <param name = "writer">
        /// <see cref="XmlTextWriterEx"/> instance.
        /// </param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer) {
            writer.WriteAttr("PriLang", m_PrimaryLanguage);
            writer.WriteAttr("AltLang", m_AlternateLanguage);
            writer.WriteAttr("Customer", m_CustomerName);
            writer.WriteAttr("Site", m_SiteName);
            writer.WriteAttr("AlarmShelving", m_AlarmShelving);
            writer.WriteAttr("AlarmOutOfService", m_AlarmOutOfService);
            writer.WriteAttr("AlarmParentChildEnabled", m_AlarmParentChildEnabled);
            writer.WriteAttr("AlarmAckCommentsEnabled", m_AlarmAckCommentsEnabled);
            writer.WriteAttr("AlarmResetCommentsEnabled", m_AlarmResetCommentsEnabled);
        }

        /// <summary>
        /// Exports the contents of this instance's maintained datastructure
        /// as XML sub elements to the specified <paramref name="writer"/>.
        /// </summary>
        /// <param name = "writer">
        /// <see cref="XmlTextWriterEx"/> instance.
        /// </param>
        public void ExportXmlElements(IXmlTextWriterEx writer) {
            // iterate all networks and make children elements...
            foreach (NetWorkInfo net in m_Networks.Values) {

                writer.WriteStartElement("NetWork");

                writer.WriteAttr("Name", net.Name);

                writer.WriteAttr("Scope", net.Scope);
                writer.WriteAttr("Desc", net.Description);
                writer.WriteAttr("GatewayAddr", net.GatewayIpAddress);
                writer.WriteAttr("SubnetMask", net.SubnetMask);

                writer.WriteAttr("Media", net.Media);
                writer.WriteAttr("Transport", net.Transport);

                writer.WriteEndElement();
            }

            // The master workstation element is written only when both name and path are
            // non-empty. A name without a path is therefore dropped on the next save. A null value
            // counts as set here, because the comparison is against "" only.
            if (m_MasterWorkstation != "" && m_MasterWorkstationPath != "") {
                writer.WriteStartElement("MasterWorkstationLocation");
                writer.WriteAttr("Name", m_MasterWorkstation);
                writer.WriteAttr("Path", m_MasterWorkstationPath);
                writer.WriteEndElement();
            }

            // The server element is written only when a host name is set and the server is
            // enabled. When disabled, proxy, base path and port revert to their defaults on
            // reload.
            if (!string.IsNullOrEmpty(m_EgdConfigServerHostName) && m_EgdConfigServerEnabled) {
                writer.WriteStartElement("EgdConfigurationServer");
                writer.WriteAttr("UseIeProxy", m_EgdConfigServerUseIeProxy);
                writer.WriteAttr("HostName", m_EgdConfigServerHostName);
                writer.WriteAttr("Enabled", m_EgdConfigServerEnabled);
                writer.WriteAttr("BasePath", m_EgdConfigServerBasePath);
                writer.WriteAttr("Port", m_EgdConfigServerPort);
                writer.WriteEndElement();
            }

            // Both alarm servers must be non-empty to be saved. A primary server with no secondary
            // is not persisted.
            if (m_PrimaryAlarmServer != "" && m_SecondaryAlarmServer != "") {
                writer.WriteStartElement("RedundantAlarmServer");
                writer.WriteAttr("PrimaryAlarmServer", m_PrimaryAlarmServer);
                writer.WriteAttr("SecondaryAlarmServer", m_SecondaryAlarmServer);
                writer.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(m_ControlSystemHealthPrimaryWorkstation)) {
                writer.WriteStartElement("ControlSystemHealth");
                writer.WriteAttr("PrimaryWorkstation", m_ControlSystemHealthPrimaryWorkstation);
                writer.WriteEndElement();
            }

            // if any security server vars are set - export
            if ((!string.IsNullOrEmpty(m_RSysLogIpAddress))
                || (!string.IsNullOrEmpty(m_CAServerIpAddress))
                || (!string.IsNullOrEmpty(m_CAServerFullName))) {
                writer.WriteStartElement("SecurityServers");
                writer.WriteAttr("RSysLogIpAddress", m_RSysLogIpAddress);
                writer.WriteAttr("CAServerIpAddress", m_CAServerIpAddress);
                writer.WriteAttr("CAServerFullName", m_CAServerFullName);
                writer.WriteEndElement();
            }

        }

        #endregion IXmlSerialize...

        #region IEgdSymbolTable...

        // IEgdSymbolTable...

        public IEgdSymbolTable EgdSymbols {
            get {
                // This class exposes no nested symbol tables. Both properties always return null.
                return null;
            }
        }

        /// <summary>
        /// Returns <see cref="IGeSymbolTable"/> instance associated with this <see cref="EgdSymbolTable"/>.
        /// </summary>
        public IGeSymbolTable GeSymbols {
            get {
                return null;
            }
        }
        /// <summary>
        /// Returns true or false indicating whether a symbol with the
        /// <paramref name="name"/> exists within this instance.
        /// </summary>
        /// <param name = "name">
        /// Case insensitive reference name that should uniquely identify a
        /// symbol within the symbol table instance.
        /// </param>
        public bool Contains(string name) {
            return m_SysSymbols.ContainsKey(name);
        }

        /// <summary>
        /// Returns total number of <see cref="EgdSymbol"/> instances
        /// references by this <see cref="EgdSymbolTable"/>.
        /// </summary>
        public int Count {
            get {
                return m_SysSymbols.Count;
            }
        }

        /// <summary>
        /// Iterates all children <see cref="EgdSymbols"/> instances
        /// references by this <see cref="EgdSymbolTable"/> instance.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator() {
            return m_SysSymbols.Values.GetEnumerator();
        }

        #endregion IEgdSymbolTable...

        #region IBrowseList...

        /// <summary>
        /// Access the name of this browselist. Not supported. Always
        /// returns empty string.
        /// </summary>
        public string Name {
            get {
                // The browse-list name is always empty. Display naming goes through DisplayName,
                // which returns the system name.
                return "";
            }
        }

        string QuataTro.Automation.IBrowseListName.Name {
            get { return string.Empty; }
            set { }
        }

        public string Description {
            get { return string.Empty; }
        }

        public string DescriptionAlt {
            get { return string.Empty; }
        }

        string IBrowseDisplayNameList.DisplayName => m_SystemName;

        #endregion IBrowseList...
    }
}
