/*
 * Changes the startup type of a Windows service through the service control manager, using
 * P/Invoke into advapi32. SetServiceStartup opens the local manager, opens the named service, then
 * calls ChangeServiceConfig to replace only the start type while leaving the other settings as
 * they are. Both handles are closed in reverse order of opening, in finally blocks. The method
 * returns true only when the native call reports success; a native failure is traced with its
 * Win32 error code, and any exception is swallowed so the caller just gets false.
 */
using System;
using System.Runtime.InteropServices;

namespace QuataTro.Util
{
	/// <summary>
	/// Provides interoperation to scm services
	/// </summary>
	public sealed class ServiceMonitor
	{
		#region Native interop methods
		const string ServicesActiveDatabase = "ServicesActive";
		/// <summary>
		/// Passed for the service type and error control arguments so ChangeServiceConfig keeps
		/// their current values.
		/// </summary>
		const uint ServiceNoChange = 0xffffffff;
		const int ErrorNormal = 1;

		[DllImport("advapi32.dll")]
		static extern IntPtr OpenSCManager(string lpMachineName, string lpSCDB, int scParameter);

		[DllImport("advapi32.dll")]
		static extern void CloseServiceHandle(IntPtr handle);

		[DllImport("Advapi32.dll")]
		static extern IntPtr CreateService(IntPtr handle, string lpSvcName,
			string lpDisplayName, int dwDesiredAccess, int dwServiceType,
			int dwStartType, int dwErrorControl, string lpPathName,
			string lpLoadOrderGroup, int lpdwTagId, string lpDependencies,
			string lpServiceStartName, string lpPassword);

		[DllImport("advapi32.dll")]
		static extern int StartService(IntPtr handle, int dwNumServiceArgs,
			string lpServiceArgVectors);

		[DllImport("advapi32.dll")]
		static extern int QueryServiceStatus(IntPtr handle, ref ServiceStatus lpServiceStatus);

		[DllImport("advapi32.dll")]
		static extern int ControlService(IntPtr SVHANDLE, int dwControl, ref ServiceStatus lpServiceStatus);

		[DllImport("advapi32.dll", SetLastError=true)]
		static extern IntPtr OpenService(IntPtr handle, string lpSvcName, int dwNumServiceArgs);

		[DllImport("advapi32.dll")]
		static extern int DeleteService(IntPtr handle);

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error in the failure trace report this call's
		/// error rather than a stale one.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError=true)]
		static extern int ChangeServiceConfig(IntPtr handle, uint dwServiceType,
			uint dwStartType, uint dwErrorControl, string lpBinaryPathName,
			string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies,
			string lpServiceStartName, string lpPassword, string lpDisplayName);
		#endregion

		#region Constructor
		/// <summary>
		/// Private so the class cannot be instantiated; all its public members are static.
		/// </summary>
		private ServiceMonitor()
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Change the service startup type.
		/// </summary>
		public static bool SetServiceStartup(string serviceName, ServiceStartType serviceStartType)
		{
			bool retvalue = false;
			try
			{
				// A null machine name and a null database name target the active database on the
				// local machine. AllAccess works out to 0xF0000 | 0x3F = 0xF003F.
				IntPtr sch = OpenSCManager(null, null, (int)ServiceControlManager.AllAccess);
				try
				{
					// This is the same value as ServiceAccess.AllAccess: 0xF0000 | 0x1BF =
					// 0xF01BF.
					int schSERVICE_ALL_ACCESS = 0xF01BF;
					IntPtr svc = OpenService(sch, serviceName, schSERVICE_ALL_ACCESS);
					try
					{
						// The enum values are the native start-type codes, so the cast passes them
						// straight through; for example, DemandStart becomes 3.
						uint ss = (uint)serviceStartType;
						int result = ChangeServiceConfig(svc, ServiceNoChange,
							ss, ServiceNoChange, null,
							null, IntPtr.Zero, null,
							null, null, null);

						// ChangeServiceConfig returns nonzero on success and zero on failure.
						if(result > 0)
						{
							retvalue = true;
						}
						else
						{
							// The error code is read in the same expression, before any other
							// native call can overwrite the thread's last error.
							JalmeDor.WriteLineIf(JalmeDor.TraceError,
								"Failed to change service " + serviceName + " To: " + serviceStartType.ToString() +
								" error code = " + Marshal.GetLastWin32Error());
						}
					}
					finally
					{
						// This runs even when ChangeServiceConfig or the trace throws, so the
						// service handle is released before the manager handle.
						CloseServiceHandle(svc);
					}
				}
				finally
				{
					CloseServiceHandle(sch);
				}

			}
			catch
			{
			}

			// Stays false both on a native failure and when an exception is caught above.
			return retvalue;
		}

		#endregion

		#region Enums, Structs
		public enum ServiceCommand
		{
			Stop = 0x00000001,
			Start = 0x00000002,
		}

		private enum ServiceControlManager : int
		{
			Connect = 0x0001,
			CreateService = 0x0002,
			EnumerateService = 0x0004,
			Lock = 0x0008,
			QueryLockStatus = 0x0010,
			ModifyBootConfig = 0x0020,
			StandardRightsRequired = 0xF0000,
			AllAccess = (StandardRightsRequired | Connect | CreateService |
				EnumerateService | Lock | QueryLockStatus | ModifyBootConfig)
		}

		/// <summary>
		/// Sequential layout keeps the seven ints in declaration order, so the struct can be passed
		/// by ref to QueryServiceStatus and ControlService.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
			private struct ServiceStatus
		{
			public int ServiceType;
			public int CurrentState;
			public int ControlsAccepted;
			public int Win32ExitCode;
			public int ServiceSpecificExitCode;
			public int CheckPoint;
			public int WaitHint;
		}

		/// <summary>
		/// Service startup types
		/// </summary>
		public enum ServiceStartType
		{
			/// <summary>
			/// Device driver started by the system loader. This value is valid only for driver services.
			/// </summary>
			BootStart = 0x00000000,
			/// <summary>
			/// Device driver started by the IoInitSystem function. This value is valid only for driver services.
			/// </summary>
			SystemStart = 0x00000001,
			/// <summary>
			/// Service started automatically by the service control manager during system startup.
			/// </summary>
			AutoStart = 0x00000002,
			/// <summary>
			/// Service started by a call to StartService.
			/// </summary>
			DemandStart = 0x00000003,
			/// <summary>
			/// Service cannot be started.
			/// </summary>
			Disable = 0x00000004
		}

		private enum ServiceAccess : int
		{
			QueryConfig = 0x00001,
			ChangeConfig = 0x00002,
			QueryStatus = 0x00004,
			EnumerateDependents = 0x00008,
			Start = 0x00010,
			Stop = 0x00020,
			PauseContinue = 0x00002,
			Interrogate = 0x00080,
			UserDefinedControl = 0x00100,
			StandardRightsRequired = 0xF0000,
			AllAccess = (StandardRightsRequired | QueryConfig | ChangeConfig |
				QueryStatus | EnumerateDependents | Start | Stop | PauseContinue |
				Interrogate | UserDefinedControl)
		}

		private enum ServiceType : int
		{
			KernelDriver = 0x00000001,
			FileSystemDriver = 0x00000002,
			Win32OwnProcess = 0x00000010,
			Win32ShareProcess = 0x00000020,
			InteractiveProcess = 0x00000100,
			NoChange = 0x0FFFFFFF
		}

		#endregion
	}
}
