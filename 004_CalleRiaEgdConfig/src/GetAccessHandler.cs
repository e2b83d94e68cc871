using System;
using QuataTro.Automation;

namespace CalleRia.EgdConfig 
{
    /// <summary>
    /// Delegate that obtains security access for all operations on this repository
    /// </summary>
    /// <param name="server">OpcClientServer security object</param>
    /// <param name="role">The role(s) determining the access</param>
    /// <returns>
    /// Returns the security access to use
    /// </returns> 
    public delegate OPC_SECURITY_ACCESS GetAccessHandler(OpcClientServer server, out ILogonSecurityRole role);
}
