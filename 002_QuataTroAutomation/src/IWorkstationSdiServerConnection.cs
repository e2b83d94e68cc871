/*
 * Gives read-only user and host names and a settable ILogonSecurityClient used for logon.
 */
namespace QuataTro.Automation
{
	public interface IWorkstationSdiServerConnection
	{
         string UserName { get; }
         string HostName { get; }

         ILogonSecurityClient LogonClient { get; set; }
	}
}
