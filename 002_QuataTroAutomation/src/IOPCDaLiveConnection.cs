/*
 * Live connection for OPC DA that adds named client lists and a switch for DA 1.0 group updates.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IOpcDaLiveConnection : ILiveConnection, IDisposable
    {
        ILiveClientList AddLiveListOpc(string opcClientGroupName);

        bool UseOpcDA1_0GroupUpdates { get; set; }
    }
}
