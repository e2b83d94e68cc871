using QuataTro.Automation;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Callback to allow the OpcEgdRepository to get a handle to IOPCEgdOperations
    /// after a successful Client-Server Connection is made.
    /// </summary>
    /// <param name="server">The OpcClientServer object.</param>
    /// <param name="newIncludeChildrenVal">The appl-provided new setting for the includeChild flag.</param>
    /// <param name="plantArea">The new plant area into which to set the includeChildern flag.</param>
    public delegate void PlantAreaIncludeChildrenSetHandler(
        OpcClientServer server,
        bool newIncludeChildrenVal,
        string plantArea);
}
