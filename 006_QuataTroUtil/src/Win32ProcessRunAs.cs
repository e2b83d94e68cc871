using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.IO;

namespace QuataTro.Util
{
   /// <summary>
   /// Win32 has some functions that you can use to launch a process under
   /// a different user.  The structs, methods and enums needed for this
   /// are included in this one class.
   /// </summary>
   public class Win32ProcessRunAs
   {
      #region Win32 Declarations

      #region PInvoke Calls.

      [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
      public static extern bool LogonUser(String lpszUserName,
          String lpszDomain,
          String lpszPassword,
          LogonType dwLogonType,
          LogonProvider dwLogonProvider,
          out IntPtr phToken);

      //BOOL WINAPI DuplicateToken(
      //   __in   HANDLE ExistingTokenHandle,
      //   __in   SECURITY_IMPERSONATION_LEVEL ImpersonationLevel,
      //   __out  PHANDLE DuplicateTokenHandle
      //);
      [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
      public extern static int DuplicateToken(IntPtr hToken,
          int impersonationLevel,
          ref IntPtr hNewToken);

      //BOOL WINAPI CreateProcessAsUser(
      //  _In_opt_     HANDLE hToken,
      //  _In_opt_     LPCTSTR lpApplicationName,
      //  _Inout_opt_  LPTSTR lpCommandLine,
      //  _In_opt_     LPSECURITY_ATTRIBUTES lpProcessAttributes,
      //  _In_opt_     LPSECURITY_ATTRIBUTES lpThreadAttributes,
      //  _In_         BOOL bInheritHandles,
      //  _In_         DWORD dwCreationFlags,
      //  _In_opt_     LPVOID lpEnvironment,
      //  _In_opt_     LPCTSTR lpCurrentDirectory,
      //  _In_         LPSTARTUPINFO lpStartupInfo,
      //  _Out_        LPPROCESS_INFORMATION lpProcessInformation
      //);
      [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
      public extern static bool CreateProcessAsUser(IntPtr hToken,
          String lpApplicationName,
          String lpCommandLine,
          IntPtr lpProcessAttributes,
          IntPtr lpThreadAttributes,
          bool bInheritHandles,
          int dwCreationFlags, 
          IntPtr lpEnvironment,
          String lpCurrentDirectory,
          ref STARTUPINFO lpStartupInfo,
          out PROCESS_INFORMATION lpProcessInformation);

      // GetStartupInfo gets the information that is specified when
      // CreateProcess is called
      [DllImport("kernel32.dll", EntryPoint = "GetStartupInfoW")]
      private static extern void GetStartupInfo(
          out STARTUPINFO lpStartupInfo);

      [DllImport("kernel32.dll")]
      private static extern uint GetLastError();

      [DllImport("kernel32.dll", ExactSpelling = true, EntryPoint = "FormatMessageA", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
      private static extern UInt32 FormatMessage(uint flags,
                   IntPtr source,
                   uint messageid,
                   uint langid,
                   IntPtr message,
                   uint size,
                   IntPtr args);

      [DllImport("wtsapi32.dll", SetLastError = true)]
      private static extern bool WTSQueryUserToken(UInt32 sessionId,
               out IntPtr Token);

      [DllImport("userenv.dll", SetLastError = true)]
      private static extern bool CreateEnvironmentBlock(
              out IntPtr lpEnvironment,
              IntPtr hToken,
              bool bInherit);
      [DllImport("userenv.dll", SetLastError = true)]
      private static extern bool DestroyEnvironmentBlock
              (IntPtr lpEnvironment);
      //BOOL WINAPI CreateProcessWithLogonW(
      //  _In_         LPCWSTR lpszUsername,
      //  _In_opt_     LPCWSTR lpszDomain,
      //  _In_         LPCWSTR lpszPassword,
      //  _In_         DWORD dwLogonFlags,
      //  _In_opt_     LPCWSTR lpApplicationName,
      //  _Inout_opt_  LPWSTR lpCommandLine,
      //  _In_         DWORD dwCreationFlags,
      //  _In_opt_     LPVOID lpEnvironment,
      //  _In_opt_     LPCWSTR lpCurrentDirectory,
      //  _In_         LPSTARTUPINFOW lpStartupInfo,
      //  _Out_        LPPROCESS_INFORMATION lpProcessInformation
      //);
      [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
      public extern static bool CreateProcessWithLogonW(String lpszUsername,
          String lpszDomain,
          String lpszPassword,
          int dwLogonFlags,
          String applicationName,
          String commandLine,
          int creationFlags,
          IntPtr environment,
          String currentDirectory,
          ref STARTUPINFO sui,
          out PROCESS_INFORMATION processInfo);

      //DWORD WINAPI WaitForSingleObject(
      //   __in  HANDLE hHandle,
      //   __in  DWORD dwMilliseconds
      //);
      const uint INFINITE = 0xFFFFFFFF;
      const UInt32 WAIT_FAILED = 0xFFFFFFFF;

      [DllImport("kernel32.dll", SetLastError = true)]
      public extern static UInt32 WaitForSingleObject(
                                 IntPtr hHandle,
                                 UInt32 dwMilliseconds);

      [DllImport("kernel32", SetLastError = true)]
      public extern static bool CloseHandle(IntPtr handle);

      #endregion

      #region Flags, Structs, Enums

      /// <summary>
      /// Used to specify the type of Logon
      /// </summary>
      [Flags]
      public enum LogonType
      {
         /// <summary>Log on as Interactive user</summary>
         LOGON32_LOGON_INTERACTIVE = 2,
         /// <summary>Log on as network user</summary>
         LOGON32_LOGON_NETWORK = 3,
         /// <summary>Log on as batch user</summary>
         LOGON32_LOGON_BATCH = 4,
         /// <summary>Log on as service</summary>
         LOGON32_LOGON_SERVICE = 5,
         /// <summary>Unlock the PC</summary>
         LOGON32_LOGON_UNLOCK = 7,
         /// <summary>Allows use of clear-text passwords</summary>
         LOGON32_LOGON_NETWORK_CLEARTEXT = 8,

         LOGON32_LOGON_NEW_CREDENTIALS = 9,

         LOGON32_LOGON_TERMINAL_SESSION = 10,
      }

      /// <summary>
      /// Specifies the logon provider.
      /// </summary>
      [Flags]
      public enum LogonProvider
      {
         /// <summary>Use the standard logon provider for the system.</summary>
         LOGON32_PROVIDER_DEFAULT = 0,

         LOGON32_PROVIDER_WINNT35 = 1,

         LOGON32_PROVIDER_WINNT40 = 2,

         LOGON32_PROVIDER_WINNT50 = 3
      }

      //This structure is used by GetStartupInfo.  
      //NOTE: that the .cb ==> cbSize member must be 
      //sizeof(STARTUPINFO).

      //
      // STARTUPINFO, as defined in WinBase.h
      //
      [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
      public struct STARTUPINFO
      {
         public Int32 cb;
         public String lpReserved;
         public String lpDesktop;
         public String lpTitle;
         public Int32 dwX;
         public Int32 dwY;
         public Int32 dwXSize;
         public Int32 dwYSize;
         public Int32 dwXCountChars;
         public Int32 dwYCountChars;
         public Int32 dwFillAttribute;
         public Int32 dwFlags;
         public Int16 wShowWindow;
         public Int16 cbReserved2;
         public IntPtr lpReserved2;
         public IntPtr hStdInput;
         public IntPtr hStdOutput;
         public IntPtr hStdError;
      } ;

      public struct PROCESS_INFORMATION
      {
         public IntPtr hProcess;
         public IntPtr hThread;
         public Int32 dwProcessId;
         public Int32 dwThreadId;
      }
      #endregion

      #endregion Win32 Declarations

      public static bool CurrentUserIsAdmin
      {
         get
         {
            WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(windowsIdentity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
         }
      }

      public static bool StartProcessAsUserInSession(uint sessionId, string appPath, string cmdArgs)
      {
         try
         {
            IntPtr userToken;
            if (WTSQueryUserToken(sessionId, out userToken))
            {
               try
               {
                  IntPtr environment;
                  if (CreateEnvironmentBlock
                     (out environment, userToken, true))
                  {
                     try
                     {
                        const int CREATE_UNICODE_ENVIRONMENT = 0x00000400;
                        int CreateProcessFlags = CREATE_UNICODE_ENVIRONMENT;

                        STARTUPINFO StartupInfo = new STARTUPINFO();
                        PROCESS_INFORMATION pi;

                        string appName = Path.GetFileNameWithoutExtension(appPath);
                        bool success = CreateProcessAsUser(
                           userToken,
                           appPath,
                           appName+" " + cmdArgs,
                           IntPtr.Zero,
                           IntPtr.Zero,
                           false,
                           CreateProcessFlags,
                           environment,
                           null,
                           ref StartupInfo,
                           out pi);

                        if (!success)
                        {
                           uint result = GetLastError();
                           JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error in creating process " + appPath + " Error: " +
                              ErrorMessage((int)result));
                           return false;
                        }
                        CloseHandle(pi.hProcess);
                        CloseHandle(pi.hThread);
                     }
                     finally
                     {
                        DestroyEnvironmentBlock(environment);
                     }
                  }
                  else
                  {
                     return false;
                  }
               }
               finally
               {
                  CloseHandle(userToken);
               }
               return true;
            }
         }
         catch (Exception ex)
         {
            JalmeDor.WriteLineIf(JalmeDor.TraceError,"Start Process As user " + ex.Message);
         }
         return false;

      }

      private static string ErrorMessage(int lasterror) {
         const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
         string errormessage;
         IntPtr buffer = IntPtr.Zero;
         try {
            buffer = Marshal.AllocHGlobal(255);
            FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, (uint)lasterror, 0, buffer, 255, IntPtr.Zero);
            errormessage = Marshal.PtrToStringAnsi(buffer);
            errormessage = errormessage.Replace("\r", "");
            errormessage = errormessage.Replace("\n", "");
         } catch (Exception exc) {
            errormessage = exc.Message;
         } finally
         {
            if(buffer != IntPtr.Zero)
               Marshal.FreeHGlobal(buffer);
         }
         return errormessage;
      }


      /// <summary>
      /// Launch a process as a specified user, using CreateProcessWithLogonW,
      /// and wait for it to finish.
      /// </summary>
      public static void LaunchCommand(string strCommand, string strDomain, string strName, string strPassword)
      {
         // declare the structs that are needed to call
         // CreateProcessWithLogonW
         PROCESS_INFORMATION processInfo = new PROCESS_INFORMATION();
         STARTUPINFO sui = new STARTUPINFO();
         bool bResult = false;

         UInt32 dwError = UInt32.MaxValue;

         try
         {
            sui.cb = Marshal.SizeOf(sui);

            // setup the arguments that are passed to CreateProcessWithLogonW
            String applicationName = null;
            String lpszUsername = strName;
            String lpszDomain = strDomain;
            String lpszPassword = strPassword;
            String lpszCommandLine = strCommand;
            int dwCreationFlags = 0;

            // call CreateProcessWithLogonW, passing all of the parameters that are
            // needed to lauch the new process
            bResult = CreateProcessWithLogonW(
                            lpszUsername,
                            lpszDomain,
                            lpszPassword,
                            0,
                            applicationName,
                            lpszCommandLine,
                            dwCreationFlags,
                            IntPtr.Zero,
                            null,
                            ref sui,
                            out processInfo);

            // if unsuccessful, throw an exception with the Win32 error from
            // the system.
            if (!bResult)
            {
               throw new Exception("CreateProcessWithLogonW error #"
                                      + Marshal.GetLastWin32Error());
            }

            // wait until the process finishes
            dwError = WaitForSingleObject(processInfo.hProcess, INFINITE);

            // if there was an error while waiting, throw an exception
            if (dwError == UInt32.MaxValue)
            {
               throw new Exception("WaitForSingleObject error #"
                                       + Marshal.GetLastWin32Error());
            }
         }
         finally
         {
            // the handles that are returned in the PROCESS_INFORMATION struct in processInfo
            // must be closed.   This can be done by implmenting CloseHandle in a finall block,
            // thus guaranteeing the handles to be returned properly. 
            CloseHandle(processInfo.hProcess);
            CloseHandle(processInfo.hThread);
         }
      } // LaunchCommand

      ///<Summary>
      /// Launch a process as a specified domain, username, and password, using
      /// LogonUser and CreateProcessAsUser, and wait for it to finish.
      ///</Summary>
      ///
      /// <Param name="strCommand">Command to be executed.</Param>
      /// <Param name="strDomain">Domain of user.</Param>
      /// <Param name="strName">Name of domain user.</Param>
      /// <Param name="strPassword">Password of domain user.</Param>
      public static void LaunchCommandLogonUserFirst(string strCommand, string strDomain,
          string strName, string strPassword)
      {
         // declare the structs that are needed to call
         // LogonUser, CreateProcessAsUser
         PROCESS_INFORMATION processInfo = new PROCESS_INFORMATION();
         STARTUPINFO sui = new STARTUPINFO();
         bool bResult = false;
         IntPtr hToken = IntPtr.Zero;
         UInt32 dwError = UInt32.MaxValue;

         try
         {
            // call LogonUser to obtain a handle to an access token.
            bResult = LogonUser
               (strName,
                strDomain,
                strPassword,
                LogonType.LOGON32_LOGON_INTERACTIVE,
                LogonProvider.LOGON32_PROVIDER_DEFAULT,
                out hToken);

            // if unsuccessful, throw an exception with the Win32 error from
            // the system.
            if (!bResult)
            {
               throw new QuataTro.Automation.GEException("Logon error #"
                                           + Marshal.GetLastWin32Error());
            }

            sui.cb = Marshal.SizeOf(sui);
            sui.lpDesktop = "winsta0\\default";

            bResult = CreateProcessAsUser(
                                  hToken,
                                  null, // application name
                                  strCommand, // command line
                                  IntPtr.Zero,
                                  IntPtr.Zero,
                                  false,
                                  0,
                                  IntPtr.Zero,
                                  null, // current directory
                                  ref sui,
                                  out processInfo);

            // if unsuccessful, throw an exception
            if (!bResult)
            {
               throw new QuataTro.Automation.GEException("CreateProcessAsUser error #"
                                           + Marshal.GetLastWin32Error());
            }

            dwError = WaitForSingleObject(processInfo.hProcess, INFINITE);

            if (dwError == UInt32.MaxValue)
            {
               throw new Exception("WaitForSingleObject error #"
                                       + Marshal.GetLastWin32Error());
            }
         }
         finally
         {
            CloseHandle(hToken);
            CloseHandle(processInfo.hProcess);
            CloseHandle(processInfo.hThread);
         }
      } // LaunchCommandsLogonUserFirst
   }
}
