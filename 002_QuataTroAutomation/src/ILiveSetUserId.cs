using System.Security.Principal;

namespace QuataTro.Automation
{
    // Used in conjunction with IQuataTroPluginHost service ILogonSecurityHelper. Used in the ScadaPlugin framework
    // to serviceably construct user-less live connections to similarly formatted IEdmConnection instances.
    public interface ILiveSetUserId
    {
        /// <summary>
        /// Sets the user for the connection; the result is a command return.
        /// </summary>
        ICommandReturn SetUserId(string name);
        void SetClientRegionalSettings(ILogonSecurityClient logonClient);
    }
}
