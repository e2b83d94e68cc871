/*
 * Exposes one read-only ILiveConnection for a workstation device's diagnostics.
 */
namespace QuataTro.Automation
{
	public interface IWorkstationDeviceConnection
	{
		ILiveConnection DiagnosticLiveConnection { get; }
	}
}
