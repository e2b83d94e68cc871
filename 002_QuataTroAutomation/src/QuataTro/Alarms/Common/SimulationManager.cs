namespace QuataTro.Alarms.Common
{

	/// <summary>
	/// Specifies the roll-up status of all devices in the simulation,
	/// which can be running, booted and idled (but not yet running), or
	/// stopped.
	/// </summary>
	public enum EmulationState
	{
		/// <summary>
		/// Running is 0 and Stopped is 2; the booted-idle state in the summary has no member here.
		/// </summary>
		Stopped = 2,
		Running = 0
	}
}

namespace QuataTro.Automation
{
	/// <summary>
	/// This enum defines what the simulation device does when a particular command is issued.
	/// </summary>
	public enum SimulationManagerCommandState
	{
		AllStart	= 0,	// Starts all for simulation non-VCP devices in the command set
		AllStop		= 1,	// Stops all for simulation non-VCP devices in the command set
		AllReset	= 2,	// Restarts all for simulation non-VCP devices in the command set

		/// <summary>
		/// Commands 3 to 5 act on drivers; 0 to 2 act on devices as a whole.
		/// </summary>
		HaltDrivers		= 3,	// Puts all Touch-Simulation device into simulation mode, but does not start drivers
		LoadAndRun		= 4,	// Only loads and runs drivers.  Will NOT work if simulation is already loaded or current environment is not in simulation
		DriversFinished = 5,	// All drivers associated with this object are starting or done

		/// <summary>
		/// Commands 6 to 9 are download steps sent to every RCD; their numbers are sent as they
		/// stand.
		/// </summary>
		SimpleDownloadInit		= 6,	// Send initialization command to all RCDs
		SimpleDownloadProtocol  = 7,	// Send protocol command to all RCDs
		SimpleDownloadParameter = 8,	// Send parameter command to all RCDs
		SimpleDownloadDProtocol = 9,	// Send Driver Protocol command to all RCDs

		UploadParametersSDI		= 10,	// Upload parameters from the factory section
		UploadParametersIsNodes	= 11,	// Upload parameters from the touch-simulation panel

		/// <summary>
		/// Lets input variables exist without loading drivers.
		/// </summary>
		GenerateAllInputVariable = 12	// Generates all input variables for all RCDs. This simulates the drivers do not need to be loaded in order to get the Large tags.
	}
}
