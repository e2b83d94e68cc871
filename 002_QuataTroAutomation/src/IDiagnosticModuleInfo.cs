using System;
using System.Net;

namespace QuataTro.Automation
{
    // Interface to returns attributes of a Diagnostic module, for example, Module_01A
    public interface IDiagnosticModuleInfo
    {
        /// <summary>
        /// FullName holds the type name, for example Module_01A.
        /// </summary>
        string FullName { get; } // Type name
        int NumberOfIoPacks { get; }
        IPAddress IpAddress { get; }
    }
}
