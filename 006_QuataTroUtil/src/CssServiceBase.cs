/*
 * Adapts a Windows service so one executable can run either under the service control manager or
 * as a console program. The static Run methods drop the program name from the command line, let
 * IsAppService pick the mode and set HasConsole on every service. They then either pass the array
 * to ServiceBase.Run, or call OnStart on each service in order, wait for Enter and call OnStop in
 * the same order. HasConsole is shared state that TraceLoggingInit and WriteEventLog read to
 * choose between console output and the event log, so it must be set before they run.
 * TraceLoggingInit attaches trace listeners and TraceLoggingCleanUp detaches them, with Dispose
 * and the MaxBackupTraceFiles setter calling the cleanup.
 */
#region Using directives
using System;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;
#endregion


namespace QuataTro.Util
{
    #region Documentation
/// <summary>
/// Provides support for .NET Services.
/// </summary>
/// <remarks>
/// Has built in support for parsing startup arguments, and for writing messages to a console runtime.
/// This provides consistence with our other .NET applications.
/// </remarks>
	#endregion
    public class CssServiceBase
        : System.ServiceProcess.ServiceBase
    {
        #region Data Members

        /// <summary>
        /// Run sets this before any OnStart call; true means console mode, which adds a console
        /// trace listener and sends WriteEventLog output to standard output.
        /// </summary>
        protected bool m_HasConsole;
        /// <summary>
        /// File trace listener created by TraceLoggingInit; only while it is non-null does the
        /// MaxBackupTraceFiles setter rebuild logging.
        /// </summary>
        protected TextWriterTraceListenerWithTime m_TraceFileOut;
        TextWriterTraceListener m_ConWriter;
        /// <summary>
        /// Standard output stream opened in TraceLoggingInit and disposed in TraceLoggingCleanUp.
        /// </summary>
        System.IO.Stream m_ConWriterStream;

        #endregion

        #region Constructor
        private CssServiceBase() : this("") { }

        /// <summary>
        /// Backup count passed to the trace file stream; the setter rejects values below zero.
        /// </summary>
        private int m_MaxBackupTraceFiles=1;
        
        public CssServiceBase(string serviceName)
        {
            // A failed subscription is only traced, so construction still succeeds without the
            // last-chance handler.
            try
            {
                AppDomain.CurrentDomain.UnhandledException +=new UnhandledExceptionEventHandler(OverallHandler);
            }
            catch(Exception ex)
            {
                Trace.WriteLine("Unable to sign up for unhandled exceptions: "+ex.Message);
            }
            ServiceName=serviceName;
            // A null name is replaced, so names built from ServiceName, such as the trace switch
            // name and log file name, always have a base.
            if(ServiceName==null){ServiceName="NoName";}
            //  Allow tracing right away
            JalmeDor.Create(TraceSwitchName,"General tracing from "+ServiceName);
        } 

        /// <summary>
        /// Acts only when the runtime reports that the process is terminating and the object is an
        /// Exception; it logs just the message and swallows any logging failure.
        /// </summary>
        private void OverallHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = args.ExceptionObject as Exception;
            if (args.IsTerminating && e!=null)
            {
                try
                {
                    // Since this is the last chance to catch this exception (unhandled),
                    // write this exception out to the windows event log         
                    EventLog.WriteEntry(e.Message, System.Diagnostics.EventLogEntryType.Error);
                }
                catch{} 
            }
        }

        #endregion

        #region Properties

        public virtual string TraceSwitchName
        {
            get
            {
                // For ServiceName Foo this yields FooTraceSwitch; the constructor uses it to
                // create the tracing switch.
                return ServiceName+"TraceSwitch";
            }
        }

        public bool HasConsole
        {
            get
            {
                return m_HasConsole;
            }
            set
            {
                m_HasConsole = value;
            }
        }
        
        protected virtual String LogFilePath
        {
            get
            {

                // We need to Log in a directory we have access to.  We have no 
                // way of determining directories on a machine if we don't have
                // Windows Administrator level privileges.  Although, almost everyone
                // will be in this state at one point in their life, it should not be considered
                // safe.  Most people will be in an End-User level state.
                String baseDir = FileUtils.GetAllUsersApplicationDataPath(ServiceName);
                // When no base directory is returned, a bare name such as Foo.log is used, which
                // resolves against the current working directory.
                if (baseDir != null)
                {
                    return Path.Combine(baseDir, ServiceName + ".log");
                }
                else
                {
                    return ServiceName + ".log";
                }
            }
        }
        #endregion

        // Methods

        protected void TraceLoggingInit()
        {
            // The m_ConWriter check stops repeated calls from adding a second console listener.
            if(HasConsole && m_ConWriter==null)
            {
                m_ConWriterStream = System.Console.OpenStandardOutput();
                m_ConWriter = new TextWriterTraceListenerWithTime(System.Console.Out);
                Trace.Listeners.Add(m_ConWriter);
            }
            // The log directory is created when it is missing; a failure is sent to the trace and
            // to WriteEventLog, and initialization goes on.
            String appDir = Path.GetDirectoryName(LogFilePath);
            if(!Directory.Exists(appDir))
            {
                try
                {
                    Directory.CreateDirectory(appDir);
                }
                catch(Exception ex)
                {
                    // If we could not create the standard log
                    // directory then fall back on a CWD directory.

                    String msg = "Exception creating directory '{0}' for trace output file: {1}";
                    Trace.WriteLine(String.Format(msg,appDir,ex.ToString()));
                    WriteEventLog(String.Format(msg,appDir,ex.Message));
                    appDir = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                }
            }

            try
            {
                String logFileName = LogFilePath;
                if(logFileName != null)
                {
                    // Append mode keeps earlier trace output across restarts; MaxBackupTraceFiles
                    // is read here, which is why its setter rebuilds this listener.
                    Stream traceFileOut = new TraceFileStream(logFileName,2*1024,MaxBackupTraceFiles,
                                                     FileMode.Append);
                    m_TraceFileOut = new TextWriterTraceListenerWithTime(traceFileOut);
                    // AutoFlush sends each trace write to the file immediately.
                    Trace.AutoFlush = true; 
                    Trace.Listeners.Add(m_TraceFileOut);
                }
            }
            catch(Exception ex)
            {
                // Any failure opening the file leaves file tracing off; WriteEventLog sends the
                // report to the console or the event log, depending on HasConsole.
                WriteEventLog("Exception creating Trace output file (" + LogFilePath +
                    "): "+ex.Message);
            }
        }
        
        public int MaxBackupTraceFiles 
        {
            get{return m_MaxBackupTraceFiles;}
            set
            {
                // Zero is accepted; a negative value throws and leaves the current count
                // unchanged.
                if(value >= 0)
                {
                    m_MaxBackupTraceFiles = value;
                    if(m_TraceFileOut != null)
                    {
                        // Cleanup followed by init reopens the trace file so the new backup count
                        // takes effect; nothing is rebuilt if file logging never started.
                        TraceLoggingCleanUp();
                        TraceLoggingInit();
                    }
                }
                else
                {
                    // throw exceptions for ArgumentInvalid
                    throw new Automation.GEException(BelroBex.ArgumentInvalid, value, "MaxBackupTraceFiles");
                }
            }
        }

        protected void TraceLoggingCleanUp()
        {
            try
            {
                // Flush and Close act on every registered Trace listener, not only those this
                // class added; any exception here is ignored.
                Trace.Flush();
                Trace.Close();
                if(m_TraceFileOut!=null)
                {
                    if(Trace.Listeners.Contains(m_TraceFileOut))
                    {
                        Trace.Listeners.Remove(m_TraceFileOut);
                    }
                    m_TraceFileOut.Dispose();
                }
            }
            catch{}
            // This sits outside the try so the console stream is released even if closing the
            // listeners threw.
            if(m_ConWriterStream != null)
            {
                m_ConWriterStream.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {   
            // Traced before cleanup so the message can still reach the file listener.
            JalmeDor.WriteLineIf(JalmeDor.TraceInfo,"Disposing "+ServiceName+" service.");
            if(disposing)
            {
                TraceLoggingCleanUp();
            }
            base.Dispose(disposing);
        }

        public static void Run(CssServiceBase serviceToRun)
        {
            // Wraps one service in an array so both overloads share the same mode detection.
            CssServiceBase[] services = new CssServiceBase[] {serviceToRun};
            Run(services);
        }

        /// <summary>
        /// Returns true to run under the service control manager and false for console mode. A
        /// -console argument, matched case-insensitively, forces console mode; otherwise console
        /// mode is chosen when the current directory equals the application base. Example: working
        /// directory C:\svc with the executable in C:\svc gives false, while C:\other gives true.
        /// </summary>
        public static bool IsAppService(string [] args)
        {
            bool hasConsole = false;
            if(args!=null)
            {
                foreach(string theArg in args)
                {
                    if(String.Compare(theArg, "-console", true,
                       System.Globalization.CultureInfo.InvariantCulture)==0)
                    {
                        hasConsole = true;
                    }
                }
            }
            if(!hasConsole)
            {
                // If particular service is located in the same directory as the
                // current working directory, then it is being called from a command
                // line or script, otherwise, it is being called from an inappropriate
                // path and should be construed that it is being started by the
                // operating system.
                string currWorkDir = Environment.CurrentDirectory;
                // Appending . and calling GetFullPath brings both paths to the same form, so a
                // trailing separator on only one side does not make equal directories compare
                // unequal.
                currWorkDir = Path.Combine(currWorkDir, ".");
                currWorkDir = Path.Combine(currWorkDir, ".");
                currWorkDir = Path.GetFullPath(currWorkDir);

                string svcDir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                svcDir = Path.Combine(svcDir,".");
                svcDir = Path.GetFullPath(svcDir);

                if(String.Compare(currWorkDir, svcDir, true,
                      System.Globalization.CultureInfo.InvariantCulture)==0)
                {
                    hasConsole = true;
                }
            }
            return !hasConsole;
        }


        public static void Run(CssServiceBase [] servicesToRun)
        {
            // The first element is the program itself, so it is dropped before the arguments reach
            // IsAppService and OnStart.
            string[] cmdArgs = Environment.GetCommandLineArgs();
            string[] args = new string[cmdArgs.Length-1];

            if (cmdArgs.Length > 1)
            {
                Array.Copy(cmdArgs, 1, args, 0, args.Length);
            }

            bool appService = IsAppService(args);

            try
            {
                // Only an unnamed thread is renamed, since a thread name can be set just once; any
                // failure is ignored.
                if(String.IsNullOrEmpty(Thread.CurrentThread.Name))
                {
                    Thread.CurrentThread.Name="MainThread";
                }
            }
            catch{}

            // HasConsole is set on every service before any OnStart runs, because tracing setup
            // and WriteEventLog read it.
            for (int x=0; x<servicesToRun.Length; x++)
            {
                servicesToRun[x].HasConsole = !appService;
            }

            if (appService)
            {
                ServiceBase.Run(servicesToRun);
            }
            else
            {
                Trace.WriteLine("Running Services in Debug Mode as a console application.");
                for (int x=0; x<servicesToRun.Length; x++)
                {
                    // One-shot timer: if OnStart has not returned after 40 seconds, it prints a
                    // message and disposes the service; disposing the timer in finally cancels it
                    // once OnStart returns in time.
                    Timer svcTimer=null;
                    try
                    {
                        svcTimer =new Timer(new TimerCallback(OnStartedInConsoleMode),
                            servicesToRun[x],
                            40000, 0); //wait forty seconds
                        servicesToRun[x].OnStart(args);
                    }
                    finally
                    {
                        if (svcTimer != null)
                        {
                            svcTimer.Dispose();
                        }
                    }
                }
                // The services keep running until Enter is pressed on the console.
                Console.WriteLine("Press Enter to stop the service.");
                Console.ReadLine();

                Trace.WriteLine("Stopping Services.");
                for (int x=0; x<servicesToRun.Length; x++)
                {
                    Timer svcTimer=null;
                    try
                    {
                        // Same guard as during startup, with a 20-second limit for each OnStop.
                        svcTimer = new Timer(new TimerCallback(OnStoppedInConsoleMode),
                            servicesToRun[x],
                            20000, 0); //wait twenty seconds
                            servicesToRun[x].OnStop();
                    }
                    finally
                    {
                        if (svcTimer != null)
                        {
                            svcTimer.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread pool thread while OnStart may still be executing on the main thread;
        /// any state that is not a CssServiceBase is ignored.
        /// </summary>
        private static void OnStartedInConsoleMode(Object obj)
        {
            CssServiceBase svc = obj as CssServiceBase;
            if (svc != null)
            {
                Console.WriteLine("Service " + svc.ServiceName +
                    " did not return from the OnStart call in time.");
                svc.Dispose();
            }
        }

        private static void OnStoppedInConsoleMode(Object obj)
        {
            CssServiceBase svc = obj as CssServiceBase;
            if (svc != null)
            {
                Console.WriteLine("Service " + svc.ServiceName +
                    " did not return from the OnStop call in time.");
                svc.Dispose();
            }
        }

        /// <summary>
        /// In console mode the message goes to standard output; otherwise it goes to the service's
        /// event log, and write failures are ignored.
        /// </summary>
        protected virtual void WriteEventLog(string msg)
        {
            if (!HasConsole)
            {
                try
                {
                    EventLog.WriteEntry(msg);
                }
                catch{}
            }
            else
            {
                Console.WriteLine(msg);
            }
        }

        protected override void OnStop ()
        {
            base.OnStop();  // Since we override this function 
                            // we make sure the base class does some work too.
        }

    }
}
