using System;
using System.Collections.Generic;
using System.Net;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines the interface for the object that handles command messages and responses to
    /// and from a controller. Messages are created and dispatched using this object as well.
    /// </summary>
    public interface ICommandConnection
    {
        /// <summary>
        /// Gets called when this object is connected/disconnected.
        /// </summary>
        event ConnectionEvent ConnectionEvent;

        /// <summary>
        /// Connects this object to a controller. Controller IP information must already exist and be set up prior to
        /// connection. This method blocks until the connection is opened or the method times out (<see cref="BaseTimeoutClassThroughICommandConnection.defaultConnectWaitTime"/>
        /// milliseconds). Use <see cref="Connect(int)"/> to override the
        /// timeout value.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects from the controller.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Connects this object to a controller. Controller IP information must already exist and be set up prior to
        /// connection. This method blocks until the connection is opened or the method times out (<see cref="BaseTimeoutClassThroughICommandConnection.defaultConnectWaitTime"/>
        /// milliseconds).
        /// </summary>
        /// <param name="millisecondsTimeout"> Number of milliseconds to wait for the connection</param>
        void Connect(int millisecondsTimeout);

        /// <summary>
        /// Gets or sets the receive/timeout in milliseconds inside the <see cref="ICommandConnection"/> object.
        /// </summary>
        /// <remarks>
        /// This value is the time that a 'receive' operation will wait when waiting for the requested response. If an elaborate command is being initiated this value
        /// can impact the amount of time the command will wait by being too short or too long. The caller needs to consider how long the controller needs to
        /// answer the operation being invoked.
        /// </remarks>
        int ReceiveTimeout { get; set; }

        /// <summary>
        /// Gets the type of connection. Communications may be Ethernet, Serial, or PPP.
        /// </summary>
        SdiConnectionType ConnectionType { get; }

        /// <summary>
        /// Gets whether or not the command connection is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Returns controller ID Info. Use this instead of SetNewIPAddress(...) and SetNewProxyAddress(...).
        /// </summary>
        /// <param name="frameUsec">Gets the frame rate time microseconds.</param>
        /// <param name="deviceType">Gets the name of the device.</param>
        /// <param name="platformType">Gets the name of the controller platform.</param>
        /// <param name="moduleType">Gets the type of the controller module.</param>
        /// <param name="firmwareName">Gets the name of the module firmware.</param>
        /// <returns></returns>
        ICommandReturn GetId(out uint framePeriodMicroSeconds, out string deviceName, out string platformType, out string moduleType, out string firmwareName);

        /// <summary>
        /// Gets a variable value and quality attribute.
        /// Throws an exception if the variable couldn't be retrieved (e.g. The token is bad, or comm failure)
        /// </summary>
        /// <param name="Token">Token used with NINC_GetIDList_Task(...) to get the variable.</param>
        /// <param name="Ret">Value of the variable.</param>
        /// <param name="Attrib">Attribute Info</param>
        /// <returns></returns>
        ICommandReturn GetVariableValue(uint Token, out object Value, out ushort Attributes);

        /// <summary>
        /// Queries the designated controller (DC) to determine the health of the platform.
        /// The health of the non-designated controllers isn't checked. If NetMon detects
        /// the platform is unhealthy, it will automatically attempt to either reboot the
        /// platform if there are no active primary run controllers or set the local NIF/LCNT
        /// as the designated controller.
        /// </summary>
        /// <param name="healthy">Health state of platform running on the DC.</param>
        /// <param name="reasonCode">Message reason code or warning flags (if NoWarnings it doesn't contain any valid info).</param>
        /// <returns></returns>
        ICommandReturn GetDesignatedControllerHealth(out bool healthy, out int reasonCode);

        /// <summary>
        /// Sets the designated controller (DC) to one of the three channels (R,S,T).
        /// If an invalid value is sent in, the current designated controller is used.
        /// The controller module it switching to must have been in a run-related transition
        /// or already in a run state.
        /// </summary>
        /// <param name="channel">Valid values are ChannelType.Red, ChannelType.Star, and ChannelType.Triplicate.</param>
        /// <returns></returns>
        ICommandReturn SetDesignatedController(int channel);

        /// <summary>
        /// Gets a variable value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Token">Token used with NINC_GetIDList_Task(...) to get the variable.</param>
        /// <param name="Value">Value of the variable.</param>
        /// <returns></returns>
        ICommandReturn GetVariableValue(uint Token, out object Value);

        /// <summary>
        /// Writes a value to the specified token on the connected controller.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="token">Token as specified in Vars Editor.</param>
        /// <param name="putValue">Value to set.</param>
        /// <returns></returns>
        ICommandReturn SetVariableValue(uint token, object putValue);

        /// <summary>
        /// Writes a value to the specified token on the connected controller.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="token">Token as specified in Vars Editor.</param>
        /// <param name="putValue">Value to set.</param>
        /// <param name="varName">Fully qualified variable name used for error reporting</param>
        /// <returns></returns>
        ICommandReturn SetVariableValueWithName(uint token, object putValue, string varName);

        /// <summary>
        /// Gets the 100ms update average from live data for the % idle time of the connected
        /// device.
        /// </summary>
        ICommandReturn GetIdle(out float percentIdleTime);

        /// <summary>
        /// Forces the variable behind the given token.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="token">Token of variable to force</param>
        /// <param name="forceValue">Value to place in force memory</param>
        /// <returns></returns>
        ICommandReturn ForceVariableValue(uint token, object forceValue);

        /// <summary>
        /// Forces the variable behind the given token.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="token">Token of variable to force</param>
        /// <param name="forceValue">Value to place in force memory</param>
        /// <param name="varName">Fully qualified variable name used for error reporting</param>
        /// <returns></returns>
        ICommandReturn ForceVariableValueWithName(uint token, object forceValue, string varName);

        /// <summary>
        /// Removes the force on the given token.
        /// </summary>
        /// <param name="token">Token of the variable</param>
        /// <returns></returns>
        ICommandReturn RemoveVariableForce(uint token);

        /// <summary>
        /// Removes the force on the given token.
        /// </summary>
        /// <param name="token">Token of the variable</param>
        /// <param name="varName">Fully qualified variable name used for error reporting</param>
        /// <returns></returns>
        ICommandReturn RemoveVariableForceWithName(uint token, string varName);

        /// <summary>
        /// Removes all forces on the connected controller.
        /// </summary>
        /// <returns></returns>
        ICommandReturn RemoveAllForces();

        /// <summary>
        /// Gets a list of all the variables that are forced on the connected controller.
        /// </summary>
        /// <param name="variables">Variable information of the forced variables.</param>
        /// <returns></returns>
        ICommandReturn GetForcedVariables(out ISdiVariableInfo[] variables);

        /// <summary>
        /// Removes the forces on all the variables in the given list that are forced.
        /// If a variable in the list isn't forced on the controller, this method simply ignores it.
        /// </summary>
        /// <param name="variables">Variable information of the variables to remove a force from (token is only used for each variable).</param>
        /// <returns></returns>
        ICommandReturn RemoveForces(ISdiVariableInfo[] variables);

        /// <summary>
        /// Gets Triple Modular Redundancy info about the processor that was connected to.
        /// </summary>
        /// <param name="Processor">Processor connected to.</param>
        /// <param name="isDesignated">Whether this controller is the designated controller or not.</param>
        /// <param name="redundancy">Redundancy state of the controller represented as an enumerator.</param>
        /// <returns></returns>
        ICommandReturn GetTMR(out char processor, out bool isDesignated, out ControllerRedundancy redundancy);

        /// <summary>
        /// Executes the specified system command (limited to running only SH scripts contained in /cd0/bin).
        /// Once a command is executed, it cannot be run again until it's completed.
        /// </summary>
        /// <param name="command">Name of the script to execute without the full path (not including the .sh ending).</param>
        /// <returns></returns>
        ICommandReturn ExecSystemCommand(string command, out string response);

        /// <summary>
        /// Execute the system command for tripping LLM (load line module) outputs to 0.
        /// </summary>
        /// <param name="response">Response string if any.</param>
        /// <param name="ioPackAddresses">IP addresses of the IO packs with LLMs installed that need to be connected to.</param>
        /// <param name="maxTimeoutMilliseconds">Max amount of time in milliseconds to wait for a response to come back.</param>
        /// <returns></returns>
        ICommandReturn ExecSystemTripLlmCommands(out string response, IPAddress[] ioPackAddresses, int maxTimeoutMilliseconds);

        /// <summary>
        /// Writes a local file to the target file system.
        /// THIS IS NOT THE PREFERRED WAY OF WRITING A FILE. UNLESS YOU NEED TO SET FILE PERMISSIONS EXPLICITLY ON REMOTE FILE
        /// YOU SHOULD USE DOWNLOAD(...) method to download file to the Boot or Flash file systems (not the Current Flash file system).
        /// </summary>
        /// <param name="localFileName">Name of the local file.</param>
        /// <param name="remoteFileName">Full name of the remote file including file path extension.</param>
        /// <param name="remotePermissions">Access remotePermissions of the remote file.</param>
        /// <param name="progress">Progress information of the file download as it occurs.</param>
        /// <returns></returns>
        ICommandReturn WriteFile(string localFileName, string remoteFileName, ushort remotePermissions, IProgressBar progress);

        /// <summary>
        /// Gets the Primary side Controller MAC Address. This is useful when the controller needs to be reachable, but cannot be pinged, and so,
        /// a DNS boot line can be downloaded to it.
        /// </summary>
        /// <returns></returns>
        ICommandReturn GetMacAddr(out byte[] macAddr);

        /// <summary>
        /// Reboot the target platform.
        /// </summary>
        /// <returns></returns>
        ICommandReturn Reboot();

        /// <summary>
        /// Reboot the target platform using the given reboot mode.
        /// </summary>
        ICommandReturn Reboot(RebootMode mode);

        /// <summary>
        /// Sets the value of the given totalizer.
        /// </summary>
        ICommandReturn SetTotalizer(uint totalizerNumber, int totalizerValue);

        /// <summary>
        /// Gets the values of the totalizers.
        /// </summary>
        ICommandReturn GetTotalizers(out int[] totalizerValues);

        /// <summary>
        /// Pings the connected controller.
        /// </summary>
        ICommandReturn Ping();

        /// <summary>
        /// Gets the event log, or only the errors when errorsOnly is set.
        /// </summary>
        ICommandReturn GetEventOrErrorLog(bool errorsOnly, out string logData);

        /// <summary>
        /// Gets the number of variables of each data type.
        /// </summary>
        ICommandReturn GetNumVars(out uint bools, out uint ints, out uint dints, out uint reals, out uint lreals, out uint uints, out uint duints, out uint strings);

        /// <summary>
        /// Gets the load log entries.
        /// </summary>
        ICommandReturn GetLoadLog(out ILoadLogEntry[] Revs);

        /// <summary>
        /// Gets the application revision information.
        /// </summary>
        ICommandReturn GetApplicationRevision(out IApplicationRevision rev);

        /// <summary>
        /// Gets the total bytes and free bytes on the DDR.
        /// </summary>
        /// <param name="totalBytes"></param>
        /// <param name="freeBytes"></param>
        /// <returns></returns>
        ICommandReturn GetDiskSize(out double totalBytes, out double freeBytes);

        /// <summary>
        /// Queries for whether this controller supports the specified SDI message type.
        /// </summary>
        /// <param name="msgType"></param>
        /// <returns></returns>
        bool ControllerSupportsSDIMessageType(int msgType);

        /// <summary>
        /// Gets requested section of CEL for filename CEL.log
        /// 
        /// 
        /// Sample filterType:
        ///     Output All          filter=0x01
        ///     Ouput lines 100-?   filter=0x04 startLine=100
        ///     Ouput lines 100-200 filter=0x08 startLine=100 endLine=200
        ///     Ouput Last 100 lines filter= 0x10 startLine=100
        /// 
        /// </summary>
        /// <returns>Returns a string containing the contents of the CEL.Log file</returns>
        ICommandReturn ReadCELData(CELLogFileToRead logToRead, CELFilterType filterType, uint startingTime, uint endingTime, IProgress prog, out string response);

        /// <summary>
        /// Fills in a IList object with ICardIDResponse objects, where the array consists of 1 CardIdResponse per module up to
        /// maxItemReadPerRequestIndex.
        /// </summary>
        /// <param name="requestIndex">Pass in the request index value</param>
        /// <param name="network">NetworkAddress to request this information from, traverses through the package enclosure to find the specific module</param>
        /// <param name="cardIds">List of IDs if requestIndex is greater than the maximum request index, an empty list is returned.
        ///  range 0..7  (item type 7 is a new function to request a set of card ids for modules (cards) (up to 
        ///  Return Data:
        /// * A list of zero or more ICardIDResponse objects if successful
        /// * No meaningful data is returned if there was an error and the function returns False     
        /// </param>
        /// <returns></returns>
        ICommandReturn ReadCardIDData(int requestIndex, int network, out IList<ISdiCardIDResponse> cardIds);

        /// <summary>
        /// Removes the file from the specified remote location on the target.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        ICommandReturn DeleteFile(string fileName);

        /// <summary>
        /// Reads (copies) a file from the target file system to the local file system.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="reply"></param>
        /// <param name="replyLength"></param>
        /// <returns></returns>
        ICommandReturn ReadFile(string remoteFileName, string localFileName, IProgressBar prog);

        /// <summary>
        /// Retrieves the names of all existing capture buffers on the target, on both cards.
        /// </summary>
        /// <remarks>
        /// The caller is responsible for freeing the returned array of ASCII strings.
        /// </remarks>
        ICommandReturn GetCaptureBufferList(out string[] CapBufNames);

        /// <summary>
        /// Retrieves the configuration information of the capture buffer specified on the target.
        /// </summary>
        ICommandReturn GetCaptureBufferConfig(string CapBufName, out ISdiCBufConfig CapBufConfig);

        /// <summary>
        /// Retrieves the status information of the capture buffer specified on the target.
        /// </summary>
        ICommandReturn GetCaptureBufferStatus(string capBufName, out SdiCBufStatus status);

        /// <summary>
        /// Locks the specified capture buffer.
        /// </summary>
        ICommandReturn LockCaptureBuffer(string CapBufName);

        /// <summary>
        /// Unlocks the specified capture buffer.
        /// </summary>
        ICommandReturn UnlockCaptureBuffer(string CapBufName);

        /// <summary>
        /// Retrieves the Capture Buffer data if the buffer is locked and the trigger was activated.
        /// The caller is responsible for freeing the returned ASCII string for the capture buffer datafile.
        /// </summary>
        ICommandReturn UploadCaptureBuffer(string CapBufName, out uint MajorRev, out uint MinorRev,
            out uint TrigSample, out TimeSpec TrigTime, out byte[] Data);

        /// <summary>
        ///  Build with action code Axx003 results in a call to this method to download ddr binary files.  this method first
        ///  puts the controller in Flash programming mode by calling isdiapi.FlashProgramMode() and then calls
        ///  isdiapi.Download for the 3 ddr binary files referenced in the Axx003 command.
        /// </summary>
        ICommandReturn DownloadDdrs(out int status, string[] localFileNames, string[] remoteFileNames);

        /// <summary>
        /// Returns the major revisions of the T, S, and R ddr images.  If no image is present on a platform
        /// 0 is returned.
        /// </summary>
        ICommandReturn GetDdrRevs(out uint RunningRev, out uint ActiveRev, out uint BackupRev);

        /// <summary>
        /// This command is issued to put the controller in flash programming mode (either after a forced
        /// download has downloaded but not yet properly installed, or after a non-forced download
        /// where one processor had an error).
        /// </summary>
        ICommandReturn FlashProgramMode();

        /// <summary>
        /// Returns the CRC of ALL IO modules that are configured in the System Database
        /// that also have a condoing CRC capability.  IO modules data is NOT returned.
        /// Available with SdiMsgVersion 5.2.82
        /// </summary>
        ICommandReturn GetIOModuleCRCs(out ISdiIOModuleCRC[] CRCList);

        /// <summary>
        /// Returns load revision information.
        /// </summary>
        ICommandReturn GetRevs(out ISdiRevInfo[] Revs);

        /// <summary>
        /// Gets the names of the modules that could not be identified.
        /// </summary>
        ICommandReturn GetUnidentifiedModules(out string[] modules);

        /// <summary>
        /// Gets the EGD diagnostics for the given producer and exchange.
        /// </summary>
        ICommandReturn GetEgdDiags(int producerId, int exchangeId, bool isOnIoNet, out ISdiEgdDiags[] egdDiagData);

        /// <summary>
        /// Resets the EGD diagnostic counters for the given producer and exchange.
        /// </summary>
        ICommandReturn ResetEgdDiagCounters(int producerId, int exchangeId, bool isOnIoNet);

        /// <summary>
        /// Gets or sets the IP address of the controller.
        /// </summary>
        IPAddress IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the proxy address.
        /// </summary>
        string ProxyAddress { get; set; }

        /// <summary>
        /// Sets the time on the controller.
        /// </summary>
        ICommandReturn SetTime(TimeSpec time);

        /// <summary>
        /// Gets the profiler configuration.
        /// </summary>
        ICommandReturn GetProfilerConfig(out ushort enabled, out ulong ticks);

        /// <summary>
        /// Resets the profiler.
        /// </summary>
        ICommandReturn ProfilerReset();

        /// <summary>
        /// Gets the exception that caused the connection to close, if any.
        /// </summary>
        Exception ExceptionThatCausedClose { get; }

        /// <summary>
        /// Gets the configuration state of the controller.
        /// </summary>
        ICommandReturn GetConfigState(out SysConfigState state);

        /// <summary>
        /// Gets the lock state of the controller.
        /// </summary>
        ICommandReturn GetControllerLockState(out int state);

        /// <summary>
        /// Locks the SIL controller.
        /// </summary>
        ICommandReturn LockSilController();

        /// <summary>
        /// Starts unlocking the SIL controller.
        /// </summary>
        ICommandReturn UnLockStartSilController();

        /// <summary>
        /// Executes the unlock of the SIL controller.
        /// </summary>
        ICommandReturn UnLockExecSilController();

        /// <summary>
        /// Starts branding the SIL controller.
        /// </summary>
        ICommandReturn BrandStartSilController(out ushort crc);

        /// <summary>
        /// Executes the branding of the SIL controller.
        /// </summary>
        ICommandReturn BrandExecSilController(out ushort crc);

        /// <summary>
        /// Aborts the branding of the SIL controller.
        /// </summary>
        ICommandReturn BrandAbortSilController();

        /// <summary>
        /// Gets the lock state of the IO modules.
        /// </summary>
        ICommandReturn GetIOModuleLockState(out ISdiIOLockState[] LockList);

        /// <summary>
        /// Gets the history list of SE disagreements.
        /// </summary>
        ICommandReturn GetSEHistoryDisagreementList(out ISdiDisagreementInfo[] DisagreementList);

        /// <summary>
        /// Gets the list of active SE disagreements.
        /// </summary>
        ICommandReturn GetSEActiveDisagreementList(out ISdiDisagreementInfo[] DisagreementList);

        /// <summary>
        /// Gets the history list of output disagreements.
        /// </summary>
        ICommandReturn GetOutputHistoryDisagreementList(out ISdiDisagreementInfo[] DisagreementList);

        /// <summary>
        /// Gets the list of active output disagreements.
        /// </summary>
        ICommandReturn GetOutputActiveDisagreementList(out ISdiDisagreementInfo[] DisagreementList);

        /// <summary>
        /// Downloads a file in a background thread. Once, the downloading part of the method has completed, the
        /// method returns. This method is used to make it possible to pass in a null for the IProgressBar and return
        /// right away to the calling code.
        /// </summary>
        /// <param name="downloadStyle">"ReplaceOnly" to download files without installing. This must be used if primary was not already
        /// running and must be followed by a reboot command. "ReplaceThenInstall" for combined operation (again, primary must already be running).
        /// Primary overwrites the other sides after it completes.  Use "Install" to tell others to install the downloaded files. Enum
        /// is of type SdiDownloadStyle </param>
        /// <param name="tgzFilePath">full path to file</param>
        /// <returns></returns>
        ICommandReturn DownloadAndBeginInstall(SdiDownloadStyle downloadStyle, string tgzFilePath, IProgressBar prog, out object downloadContext);

        /// <summary>
        /// Accepts a dual download.
        /// </summary>
        ICommandReturn AcceptDualDownload();

        /// <summary>
        /// Reverts a dual download.
        /// </summary>
        ICommandReturn RevertDualDownload();

        /// <summary>
        /// Returns the status of the installation.
        /// </summary>
        /// <param name="downloadContext">Download context returned by <see cref="DownloadAndBeginInstall"/></param>
        /// <param name="complete">Whether the install is complete or not.</param>
        /// <param name="status">Status of the install as an enumerator.</param>
        /// <returns></returns>
        ICommandReturn IsInstallComplete(object downloadContext, out bool complete, out int status);

        /// <summary>
        /// Immediately executes the new Parameter without the need for a subsequent Reboot.  This
        /// can be applied only when the controller is not running.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        ICommandReturn ParameterLoadExec(out int status);

        /// <summary>
        /// Improved for the initial software release that has multiple AIO modules with more than 64 memory points.  
        /// Note the original GetRevs does not return usable revision information, and may not be compatible between n.x and n.y software versions
        /// so we must also return the compatCode.
        /// </summary>
        ICommandReturn GetParameterRevs(out uint parameterRev, out int configCompatCode);

        /// <summary>
        /// Sends the user identity that the controller should link to later commands on this
        /// connection. The result comes back in ICommandReturn.OK and ErrorCode, not as an
        /// exception.
        /// </summary>
        ICommandReturn SetUserId(string userId);

        /// <summary>
        /// Tells the controller the session is ending before the connection closes. Check
        /// ICommandReturn.OK, because a failed send still leaves the local connection state to be
        /// dealt with by Disconnect.
        /// </summary>
        ICommandReturn SayBye();

        /// <summary>
        /// Gets list of messages supported by controller.
        /// </summary>
        ICommandReturn GetSupportedMessages(out IDictionary<int, MessageRevision> supportedMessages);

        /// <summary>
        /// Returns a list of IO Modules with reporting and control supported, including firmware revs and module serial number.  
        /// This list is NOT organized by network IP address, but uses an array index that starts at 0 and must be parsed.
        /// </summary>
        ICommandReturn GetIOModuleMasters(out IDictionary<int, IIOModuleMaster> masters);

        /// <summary>
        /// Returns the rev information for the given slice of data out of the manifest file.
        /// Available with SdiMsgVersion 5.2.69
        /// </summary>
        ICommandReturn GetAcfgConfig(out uint masterManifestFileRev, out uint masterManifestFilesize, out IAcfgConfigPackInfo[] packs);

        /// <summary>
        /// Does cleanup on anything the DA lib had left open.
        /// Available with SdiMsgVersion 5.2.69
        /// </summary>
        ICommandReturn DoAcfgCleanUp();

        /// <summary>
        /// Start an ACFG Download.  Turns off heartbeat protections against platform activation, and puts controllers in
        /// mode where downloading files does not cause install.
        /// </summary>
        /// <remarks>
        /// The host name list can be an empty array to indicate 'all platforms' should be affected.    There is some
        /// internal mechanism in the controller to determine device association with platform(s) which must have occurred
        /// before this function is called 'Read Data'or 'obtain network topology'.
        /// Available with SdiMsgVersion 5.2.69
        /// </remarks>
        /// <returns></returns>
        ICommandReturn StartAcfgDownload(bool downloadingCommonFiles, string[] hostnameParamOnly, string[] hostnameCfgAndParam);

        /// <summary>
        /// Sends the downloaded file for the given hostnames at installation time.
        /// </summary>
        /// Available with SdiMsgVersion 5.2.69
        ICommandReturn SendAcfgDownloadCompleted(DownloadedFileType downloadedFileType, string[] hostnames);

        /// <summary>
        /// Send command to controller to automatically execute the knowledge of changed files in the MVT, assumes the
        /// files have already been downloaded for the specific platforms involved.
        /// </summary>
        /// Available with SdiMsgVersion 5.2.69
        ICommandReturn ExecuteAcfg(out bool doesAcfgStartedSuccessfully);

        /// <summary>
        /// Returns the total flash size and free size in bytes.
        /// Available with SdiMsgVersion 5.2.96
        /// </summary>
        ICommandReturn GetFlashInfo(out double totalSize, out double freeSize, out IDiskInfo[] diskInfos);

        /// <summary>
        /// Downloads each local file to the remote name at the same index, so both arrays must have
        /// the same length and order. The status out value is valid only when the returned
        /// ICommandReturn reports OK.
        /// </summary>
        ICommandReturn Download(SdiDownloadStyle downloadStyle, bool rebootWhenDone,
                string[] localFileNames, string[] remoteFileNames,
                IProgressBar prog, out int status);

        /// <summary>
        /// Works like the simpler Download overload, but also passes initFlags to control how the
        /// controller initialises after the load runs online.
        /// </summary>
        ICommandReturn Download(SdiDownloadStyle downloadStyle, bool rebootWhenDone,
            string[] localFileNames, string[] remoteFileNames, SdiOnlineLoadExecInitFlags initFlags,
            IProgressBar prog, out int status);

        /// <summary>
        /// Works like the initFlags overload, but also passes additionalDownloadInfo, an untyped
        /// object. Its expected type depends on the implementing connection and the download style.
        /// </summary>
        ICommandReturn Download(SdiDownloadStyle downloadStyle, bool rebootWhenDone, string[] localFileNames, string[] remoteFileNames,
                                SdiOnlineLoadExecInitFlags initFlags, IProgressBar prog, object additionalDownloadInfo, out int status);

        /// <summary>
        /// Read all variables in Fieldbus network and return to caller
        /// </summary>
        /// <param name="topoFile">topology info</param>
        /// <returns>Complete response</returns>
        ICommandReturn GetFFLiveList(out FFLiveListTopology topoFile);

        /// <summary>
        /// Returns a list of alarmed blocks.
        /// </summary>
        /// <param name="alarmblockList">dictionary of the target and the list of blocks</param>
        /// <returns>Complete response</returns>
        ICommandReturn GetFFBlockAlarmDump(out Dictionary<string, string> alarmBlockList);

        /// <summary>
        /// Sends one HSE message to DestIp and Port on behalf of ClientId. MessageNumber lets the
        /// caller match the reply that RecvHse returns later. RetVal holds the controller's own
        /// result, separate from the ICommandReturn.
        /// </summary>
        ICommandReturn SendHse(uint MessageNumber, uint DestIp, ushort Port, uint ClientId,
                byte Type, byte[] Data, out int RetVal);

        /// <summary>
        /// Collects the replies for messages sent with SendHse. HseMsgsWaiting lists the messages
        /// still expected, and HseResponses returns what arrived for them.
        /// </summary>
        ICommandReturn RecvHse(HseMsgWaiting[] HseMsgsWaiting, out HseResponse[] HseResponses);

        /// <summary>
        /// Get the security state of the controller
        /// </summary>
        ICommandReturn GetSecurityState(out SecurityState securityState);

        /// <summary>
        /// Set the security state of the controller
        /// </summary>
        ICommandReturn SetSecurityState(SecurityState securityState, string oneTimePassword = null);

        /// <summary>
        /// Sets the security the client asks for on this connection. Set it before Connect, because
        /// it is read when the connection is opened.
        /// </summary>
        CommandConnectionSecurityDirective ConnectionSecurityDirective { get; set; }
        /// <summary>
        /// Reports the security state the connection actually reached. It can differ from
        /// ConnectionSecurityDirective when the controller does not support what was asked for.
        /// </summary>
        CommandConnectionSecurityState ConnectionSecurityState { get; }

        /// <summary>
        /// Returns the text of the last certificate enrolment (SCEP) error the controller recorded.
        /// Read it after a security-related command fails to learn why.
        /// </summary>
        ICommandReturn GetLastSCEPError(out string scep_ErrorMsg);

        /// <summary>
        /// Passes a raw DTM message through to the fieldbus interface and returns the raw reply
        /// bytes. This layer does not check or parse the payload.
        /// </summary>
        ICommandReturn SendRecvHilschDtmMsg(byte[] sendHilschDtmMsg, out byte[] recvHilschDtmMsg);

        /// <summary>
        /// Reads the HART configuration for one channel. The channel comes after the out parameter,
        /// unlike most methods here, so watch the argument order at the call site.
        /// </summary>
        ICommandReturn GetHartConfig(out IHartConfigACK hartConfigACK, int channel);

        /// <summary>
        /// Finds the Profinet devices reachable from the controller using DCP Identify. The
        /// returned entries are the pnDevice values the other Profinet DCP methods expect.
        /// </summary>
        ICommandReturn IdentifyProfinetDevices(out List<IProfinetDcpIdentifyInfo> identifiedDevices, out ushort status);

        /// <summary>
        /// Writes the station name held in pnDevice to that device. The status out value is the
        /// Profinet result code and can report a failure even when the ICommandReturn is OK.
        /// </summary>
        ICommandReturn SetProfinetDeviceName(IProfinetDcpIdentifyInfo pnDevice, out ushort status);

        /// <summary>
        /// Makes the device described by pnDevice flash its signal so it can be found in the plant.
        /// The device's configuration is not changed.
        /// </summary>
        ICommandReturn BlinkProfinetDevice(IProfinetDcpIdentifyInfo pnDevice, out ushort status);

        /// <summary>
        /// Writes the IP settings held in pnDevice to the device. Changing the address of a device
        /// in use breaks its existing Profinet connection.
        /// </summary>
        ICommandReturn SetProfinetDeviceIP(IProfinetDcpIdentifyInfo pnDevice, out ushort status);

        /// <summary>
        /// Resets the chosen Profinet device to factory settings, which clears its name and IP
        /// address. Run IdentifyProfinetDevices again afterwards, because earlier results no longer
        /// describe the device.
        /// </summary>
        ICommandReturn SetFactoryReSetofProfinetDevice(IProfinetDcpIdentifyInfo pnDevice, out ushort status);

        /// <summary>
        /// Reads the I&amp;M0 identification data for every submodule covered by im0Request and
        /// returns it as a list. Use the status out value to check the result.
        /// </summary>
        ICommandReturn GetProfinetIM0SubModulesTree(IProfinetSubmoduleIM0ReqData im0Request, out uint status, out List<IProfinetSubmoduleIM0Info> subModuleTree);

        /// <summary>
        /// Reads the I&amp;M0 record of the single submodule named in im0Request.
        /// GetProfinetIM0SubModulesTree reads the whole tree instead.
        /// </summary>
        ICommandReturn GetProfinetIM0SubModuleInfo(IProfinetSubmoduleIM0ReqData im0Request, out uint status, out IProfinetSubmoduleIM0Response subModuleIM0Resp);

        /// <summary>
        /// Gets the queued Profinet alarms in the queue state given by alarmQState. isPrimary shows
        /// which controller side answered.
        /// </summary>
        ICommandReturn GetProfinetAlarmDump(IProfinetAlarmQueueState alarmQState, out char isPrimary, out IProfinetAlarmDumpMessage alarmDumpMsg);

        /// <summary>
        /// Gets the Profinet alarm history, as opposed to GetProfinetAlarmDump, which gets the
        /// current queue. isPrimary shows which controller side answered.
        /// </summary>
        ICommandReturn GetProfinetAlarmHistory(out char isPrimary, out IProfinetAlarmDumpMessage alarmDumpMsg);

        /// <summary>
        /// Clears every Profinet alarm on the controller. isPrimary shows which side took the
        /// request.
        /// </summary>
        ICommandReturn ResetAllProfinetAlarms(out char isPrimary);

        /// <summary>
        /// Changes the device password. The passwords are char arrays, not strings, so the caller
        /// can clear them from memory after the call.
        /// </summary>
        ICommandReturn ChangeDevicePassword(char[] oldPwd, char[] newPwd);
    }
}
