/*
 * Mirrors log messages to the console of the process that launched this one, when there is such a
 * console. Attach must run first to set the shared attached flag; until then, and after a failed
 * attach, messages go only to JalmeDor.WriteLine. Detach releases the console.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuataTro.Util;

namespace QuataTro.Util.CertificateManagement {
    public static class ConsoleEx {
        public static bool Verbose = false;

        private const int ATTACH_PARENT_PROCESS = -1;
        private static bool _IsAttached;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AttachConsole(int processId);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FreeConsole();
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AllocConsole();


        [DllImport("KERNEL32.DLL", EntryPoint = "GetLastError")]
        static extern int GetLastError();

        /// <summary>
        /// The -1 argument selects the parent process's console; the result decides whether later
        /// writes also reach Console.
        /// </summary>
        public static bool Attach() {
            _IsAttached = AttachConsole(ATTACH_PARENT_PROCESS);
            return _IsAttached;
        }

        public static void WriteLine(string msg) {
            
            JalmeDor.WriteLine(msg);

            if (_IsAttached) {
                Console.WriteLine(msg);
                // Get rid of this C# error message.
                GetLastError();
            }
        }

        /// <summary>
        /// Does nothing unless Attach succeeded; the attached flag stays set afterwards.
        /// </summary>
        public static void Detach() {
            // Put back focus
            if (_IsAttached) {
                SendKeys.SendWait("{ENTER}");
                FreeConsole();
                // Get rid of this C# error message.
                GetLastError();
            }
        }

        public static void WritelineVerbose(string msg) {
            
            JalmeDor.WriteLine(msg);

            // Needs both a successful Attach and Verbose; the console copy is indented five
            // spaces, the log copy is not.
            if (_IsAttached && Verbose) {
                System.Console.WriteLine("     " + msg);
                // Get rid of this C# error message.
                GetLastError();
            }
        }
    }
}
