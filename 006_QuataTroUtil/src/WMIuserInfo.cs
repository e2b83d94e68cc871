/*
 * Reports facts about the local Windows machine and the account running this process: the number
 * and names of interactive logon sessions through WMI, whether the OS is 64-bit, the OS version
 * family, the process's session id and the current user name. The members do not depend on each
 * other and share no mutable state, so they can be called in any order. The registry root handles,
 * access masks and RegOpenKeyEx import are raw Win32 values; _pointerToRegistryKey uses reflection
 * to wrap a native key handle in a managed RegistryKey.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Management ;
using System.ServiceProcess;
using System.Security.Principal;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QuataTro.Util
{
	/// <summary>
	/// This C# class uses WMI to get the list of users logged into PC
	/// </summary>
	public class WMIuserInfo 
	{
        /// <summary>
        /// Predefined Win32 root-key handles, held as UIntPtr so they can be passed straight to the
        /// hKey parameter of RegOpenKeyEx.
        /// </summary>
        private static UIntPtr HKEY_CLASSES_ROOT = new UIntPtr(0x80000000u);
        private static UIntPtr HKEY_CURRENT_CONFIG = new UIntPtr(0x80000005u);
        private static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        private static UIntPtr HKEY_DYNDATA = new UIntPtr(0x80000006u);
        private static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        /// <summary>
        /// unchecked reinterprets the negative int -2147483644 as the uint 0x80000004, which fits
        /// the 0x8000000n pattern of the other roots.
        /// </summary>
        private static UIntPtr HKEY_PERFORMANCEDATA = new UIntPtr(unchecked((uint)-2147483644));
        private static UIntPtr HKEY_USERS = new UIntPtr(0x80000003u);

        /// <summary>
        /// Access-mask bits for the samDesired parameter; KEY_WOW64_64KEY and KEY_WOW64_32KEY pick
        /// the registry view, and KEY_WOW64_RES is both bits ORed (0x0100 | 0x0200 = 0x0300).
        /// </summary>
        private const int KEY_QUERY_VALUE = 0x0001; 
        private const int KEY_SET_VALUE = 0x0002; 
        private const int KEY_CREATE_SUB_KEY = 0x0004; 
        private const int KEY_ENUMERATE_SUB_KEYS = 0x0008; 
        private const int KEY_NOTIFY = 0x0010; 
        private const int KEY_CREATE_LINK = 0x0020; 
        private const int KEY_WOW64_32KEY = 0x0200; 
        private const int KEY_WOW64_64KEY = 0x0100; 
        private const int KEY_WOW64_RES = 0x0300; 

        // Combines the STANDARD_RIGHTS_READ, KEY_QUERY_VALUE, KEY_ENUMERATE_SUB_KEYS and KEY_NOTIFY values. 
        private const int KEY_READ = (131097); 

        /// <summary>
        /// Win32 call that returns an error code (0 on success) and puts the opened key handle in
        /// hkResult; CharSet.Auto marshals subKey as a Unicode string on NT-based Windows.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        static extern int RegOpenKeyEx(UIntPtr hKey, 
                                       string subKey,
                                       int ulOptions, 
                                       int samDesired, 
                                       out IntPtr hkResult);

        /// <summary>
        /// Three numeric view selectors: 0 for the default view, 1 for the 64-bit view and 2 for
        /// the 32-bit view.
        /// </summary>
        public enum RegistryView : int
        {
            Default = 0,
            Registry64 = 1,
            Registry32 = 2,
        }
        /// <summary>
        /// Returns the number of sessions with LogonType 2 or 10 and fills userNames with the
        /// Caption of each account linked through Win32_LoggedOnUser; any exception is logged and
        /// turned into a return of 0 with userNames null.
        /// </summary>
        public int GetNumberOfInteractiveUsers(out string[] userNames)
	    {
			ManagementClass cs = null;
			ManagementObjectSearcher logonSessionSearcher = null;
			try
			{
				cs = new ManagementClass(new ManagementPath("Win32_LogonSession"));
				//	Create the query to get all interactive sessions
				string getInteractiveSessionsQuery = "select LogonId,LogonType from Win32_LogonSession where LogonType=2 or LogonType=10";

				//	Create the object to perform the query
				logonSessionSearcher = new ManagementObjectSearcher(cs.Scope, new SelectQuery(getInteractiveSessionsQuery));

				//	Perform the query and get the resulting collection
				ManagementObjectCollection InteractiveSessions = logonSessionSearcher.Get();
				// The array is sized by the session count, but i below advances once for each
				// account returned, across all sessions.
				int numberOfSessions = InteractiveSessions.Count;

				// userNames stays null when no matching session exists, so callers must check for
				// null as well as for a count of 0.
				userNames = null;
				if (numberOfSessions > 0)
				{
					userNames = new string[numberOfSessions];

					// For each session, get the user account name attached to that session
					// Declare the associated user query
					int i = 0;
					foreach (ManagementObject InteractiveSession in InteractiveSessions)
					{
						// The LogonId of the current session is spliced into the WQL text to ask
						// for the accounts associated with that one session.
						RelatedObjectQuery accountQuery= new RelatedObjectQuery("associators of {Win32_LogonSession.LogonId='"
																				+ InteractiveSession["LogonId"] + "'}"
																				+ "WHERE AssocClass = Win32_LoggedOnUser");
						//	Create the object to run the related object query
						ManagementObjectSearcher accSearcher = null;
						try
						{
							accSearcher = new ManagementObjectSearcher(cs.Scope, accountQuery);

							// For each account query (maybe more than one) get the name attached to that LogonID
							foreach (ManagementObject AccountID in accSearcher.Get())
							{
								//	The caption property in the ManagementObject is the user name
								object tmpUserName = AccountID["Caption"];
								// A null Caption leaves that array slot null while i still
								// advances, so the array can hold null entries.
								if (tmpUserName != null)
									userNames[i] = tmpUserName.ToString();

								
								i++;
							}
						}
						finally
						{
							if( accSearcher != null)
								accSearcher.Dispose();
						}
						
					}
				}

				// The count returned is the number of sessions, not the number of names written.
				return numberOfSessions;
			}
			catch(Exception ex)
			{
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error getting list of users " + ex.Message);
				userNames=null;
				return 0;
			}
			finally
			{
				// Both WMI objects are disposed in finally, so they are released on success and on
				// error alike.
				if( cs != null )
					cs.Dispose();

				if( logonSessionSearcher != null )
					logonSessionSearcher.Dispose();
			}
	    }		//	int GetNumberOfInteractiveUsers(out string[] userNames)


		public static bool Is64OS 
		{
			get
			{
				// Reports a 64-bit OS when the ProgramFiles(x86) variable is set and points at an
				// existing directory; if it is empty or the folder is missing, the result is
				// false.
				string inProgramsX86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
				bool is64OS = false;
				if (!string.IsNullOrEmpty(inProgramsX86) && Directory.Exists(inProgramsX86))
				{
					is64OS = true;
				}

				return is64OS;
			}
		}

		public static int GetCurrentSessionIdOfThisProcess()
		{
		
			// SessionId of the current process; any exception while reading it yields 0.
			System.Diagnostics.Process currProcess = System.Diagnostics.Process.GetCurrentProcess();
			try
			{
			return currProcess.SessionId;
			}
			catch{}

			return 0;
		}


		/// <summary>
		/// Returns the current Windows identity's name, stripping the "DOMAIN\" prefix only when
		/// the domain part is "." or equals the DNS host name.
		/// </summary>
		public static string GetCurrentUser()
		{
		    string ret = string.Empty;
            // Get the current Windows identity
            using( WindowsIdentity identity = WindowsIdentity.GetCurrent() ) 
            {
                ret = identity.Name;
                int pos = ret.IndexOf("\\");
                if (pos >= 0)
                {
                    string domainName = ret.Substring(0, pos);

                    // For example, on host PC1, "PC1\bob" becomes "bob" and "CORP\bob" is returned
                    // unchanged; the host comparison is case-sensitive, so "pc1\bob" also stays as
                    // it is.
                    if (domainName.Equals(".") || domainName.Equals(System.Net.Dns.GetHostName(),StringComparison.InvariantCulture))
                        return ret.Substring(pos + 1);
                }
            }
            return ret;
		}

		public static bool IsVistaOrLater
		{
			get
			{
				OperatingSystem os = System.Environment.OSVersion;
				// Any major version above 5 counts, so 6.x and 10.x both give true.
				if (os.Version.Major > 5 )
					return true;

				return false;
		}
		}		//	public static bool IsVistaOrLater(...)

		public static bool IsXp32
		{
			get
			{
				OperatingSystem os = System.Environment.OSVersion;
				// True for version 5.1 and for 5.2 alike, and false for 5.0 or any major version
				// other than 5.
				if (os.Version.Major == 5  && os.Version.Minor >= 1)
					return true;

				return false;
		}
		}		//	public static bool IsXp32(...)




        /// <summary>
        /// Builds a RegistryKey around a raw handle by calling the non-public
        /// SafeRegistryHandle(IntPtr, bool) and RegistryKey(SafeRegistryHandle, bool) constructors
        /// through reflection; with ownsHandle true, the safe handle closes the key when it is
        /// released.
        /// </summary>
        static private RegistryKey _pointerToRegistryKey(IntPtr hKey, bool writable, bool ownsHandle)
        {
            BindingFlags privateConstructors = BindingFlags.Instance | BindingFlags.NonPublic;

            // If the runtime has no such type or constructor, GetType or GetConstructor returns
            // null and the next call throws NullReferenceException.
            Type safeRegistryHandleType = typeof(Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");

            Type[] safeRegistryHandleConstructorTypes = new Type[] {typeof(System.IntPtr), typeof(bool) };
            ConstructorInfo safeRegistryHandleConstructor = safeRegistryHandleType.GetConstructor(privateConstructors, null, safeRegistryHandleConstructorTypes, null);

            Object safeHandle = safeRegistryHandleConstructor.Invoke(new Object[] { hKey, ownsHandle});

          
            Type registryKeyType = typeof(Microsoft.Win32.RegistryKey);

            Type[] registryKeyConstructorTypes = new Type[] { safeRegistryHandleType,typeof(bool) };

            ConstructorInfo registryKeyConstructor = registryKeyType.GetConstructor(privateConstructors, null, registryKeyConstructorTypes, null);
           
            RegistryKey result = (RegistryKey)registryKeyConstructor.Invoke(new Object[] { safeHandle, writable});

            return result;
        }
	}
}	//	class
