/*
 * Reports a service name, a status string and a WorkstationStErrorLevel, all of them read-only.
 */
namespace QuataTro.Automation
{
	public interface IWorkstationServerStatus
	{
		WorkstationStErrorLevel ErrorLevel { get; }
		string Status { get; }
		string ServiceName { get; }
	}
}
