namespace EgdCfgClientLibrary
{
  //
  // This class is a COM callable.  It is meant to be a utility supporting installation and use of configuration tools for EGD and SEG.
  // This class does not store any information in the Egd CFG Library (i.e., in the .NET assembly EgdClientConfig.dll), but rather will
  // manage the settings of EgdConfig.xxx.cfg.xml and the Windows Registry.
  // While outside the scoop of this class, this class is designed to facilitate the layout of the EGD toolchain so that it can be easily updated.
  // or moved from one location to another by changing about 4 strings.
  //
  public interface IToolSupport
  {
    /// <summary>
    /// Tool registrations live in the Windows Registry and config files, not in the library.
    /// </summary>
    IConfigStatus LastError { get; }
    ConfigStatusCode LastErrorCode { get; }

    bool IsError();
    void ClearLastError();

    // Is the Enterprise Management Tool registered.
    bool IsEMTRegistered { get; }

    // We assume the tools are in the Windows Registry.
    bool IsToolRegistered(string toolName);
    /// <summary>
    /// processName is stored with the tool and used with singleInstance to check whether the tool
    /// is already running.
    /// </summary>
    void RegisterTool(string toolName, string toolPath, bool singleInstance, string processName);
    void UnRegisterTool(string toolName);
    int GetNumberOfToolsRegistered { get; }
    string[] GetToolsRegistered();

    /// <summary>
    /// Finds the tool for the device through the client's configuration, then starts it with
    /// cmdarg.
    /// </summary>
    void LaunchToolByProducerID(IEgdCfgClient client, string cmdarg, string producerId);
    void LaunchToolByName(string toolname, string cmdarg);
    void LaunchEMT(string cmdarg);

    // Properties of Tools     
    string GetAppPath(string toolName);                       // Get the fully qualified path of the tool.
    string GetProcessName(string toolName);                   // Get the process name of the tool, 
    bool IsSingleInstance(string toolName);                   // May the tool run multiple times?
    /// <summary>
    /// Reads the action from the command line given to a consumer tool; the results are ADD,
    /// MODIFY, DELETE, UNKNOWN or NONE.
    /// </summary>
    EgdCmdArgsActionType GetActionType(string[] args);        // Cmd line args sent to cosumer tools containing producer ids, etc.
    /// <summary>
    /// Returns the producer ID found in the same command-line arguments.
    /// </summary>
    string GetProducerID(string[] args);                      // Get cmd line args added to the tool.
  }
}
