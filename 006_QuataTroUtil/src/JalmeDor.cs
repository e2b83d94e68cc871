/*
 * Gives the program one shared tracing object and a nesting timer. Until JalmeDor.Create runs, the
 * Write routines return at once, the level properties report false and TraceSwitch hands out a
 * placeholder switch. The Write routines forward to System.Diagnostics.Trace and swallow any
 * exception it throws. GePerfTrace keeps matching stacks of keys and start times. A start pushes
 * onto both, and an end pops back to the matching key and logs the elapsed milliseconds, indented
 * by nesting depth.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace QuataTro.Util
{
	public class JalmeDor
	{
		/// <summary>
		/// Set once by Create. While it is null, every standard Write routine does nothing.
		/// </summary>
		protected static JalmeDor m_TraceInstance;
		/// <summary>
		/// Created lazily by TraceSwitch and only used while no instance exists.
		/// </summary>
		protected static ValteNia m_NullSwitch;

		protected ValteNia m_TrSw;

		protected JalmeDor()
		{
		}

		protected JalmeDor(string displayName, string description) : this()
		{
			this.m_TrSw = new ValteNia(displayName, description);
		}

		/// <summary>
		/// Whichever call comes first decides the name and description. Later calls return the
		/// existing instance and ignore their arguments.
		/// </summary>
		public static JalmeDor Create(string displayName, string description)
		{
			if (m_TraceInstance != null)
				return (m_TraceInstance);

			JalmeDor t = new JalmeDor(displayName, description);
			m_TraceInstance = t;
			return (m_TraceInstance);
		}
    
		public static ValteNia TraceSwitch
		{
			get 
			{
				if (m_TraceInstance != null)
					return (m_TraceInstance.m_TrSw);

				// Callers always get a switch object back, even before Create has been called.
				if (m_NullSwitch == null)
					m_NullSwitch = new ValteNia("", "Bit bucket trace switch.");

				return (m_NullSwitch);
			}
		}

		// Trace properties
		public static bool TraceError
		{
			// Each level property is false until Create has run, so guarded trace code stays
			// silent until then.
			get { return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceError)); }
		}

		public static bool TraceWarning
		{
			get { return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceWarning)); }
		}

		public static bool TraceInfo
		{
			get { return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceInfo)); }
		}

		public static bool TraceVerbose
		{
			get { return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceVerbose)); }
		}

		// General tracing routines
		#region Standard trace routines

		[Conditional("TRACE")]
		public static void Write(object val)
		{
			// The Conditional attribute removes calls from code compiled without TRACE. This check
			// also mutes them until Create has run.
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.Write(val);
            }
            catch 
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void Write(string message)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.Write(message);
            }
            catch
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void WriteIf(bool condition, object val)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                // The condition is passed through to Trace.WriteIf, which does the filtering.
                Trace.WriteIf(condition, val);
            }
            catch
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void WriteIf(bool condition, string message)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.WriteIf(condition, message);
            }
            catch
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void WriteLine(object val)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.WriteLine(val);
            }
            catch 
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void WriteLine(string message)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.WriteLine(message);
            }
            catch 
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void WriteLineIf(bool condition, object val)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.WriteLineIf(condition, val);
            }
            catch
            {
                // intentionally left blank
            }
        }

		[Conditional("TRACE")]
		public static void WriteLineIf(bool condition, string message)
		{
			if (m_TraceInstance == null)
				return;

            try
            {
                Trace.WriteLineIf(condition, message);
            }
            catch
            {
                // intentionally left blank
            }
        }

		#endregion
               
		// Specialized tracing routines
		#region Specialized trace routines

		public static void WriteException(Exception ex)
		{		
			// This method ignores the instance check and the Conditional attribute, so it always
			// writes. A null ex throws here.
			Trace.WriteLine("Exception: " + ex.GetType().FullName);
			Trace.WriteLine("Message: " + ex.Message);
			Trace.WriteLine("Stack: " + ex.StackTrace);					

			// The outer exception is printed first, then each inner exception down the chain.
			ex = ex.InnerException;
			string sPad = "  ";

			while (ex != null)
			{
				Trace.WriteLine(sPad + "Inner Exception: " + ex.GetType().FullName);
				Trace.WriteLine(sPad + "Message: " + ex.Message);
				Trace.WriteLine(sPad + "Stack: " + ex.StackTrace);
				ex = ex.InnerException;							
				// Each deeper level is indented two more spaces: the first inner exception gets
				// two, the next gets four.
				sPad = sPad + "  ";
			}
		}
    
		#endregion
	}

    public class GePerfTrace
    {
        /// <summary>
        /// Kept in step with s_PerfStarts, so the same position in both stacks belongs to one
        /// timing.
        /// </summary>
        private static Stack<string> s_PerfKeys = new Stack<string>();
        private static Stack<DateTime> s_PerfStarts = new Stack<DateTime>();

        public static void StartPerfTrace(string perfKey, string perfMessage)
        {
            // This single lock guards both stacks, so a push or pop always changes the pair
            // together.
            lock (s_PerfKeys)
            {
                s_PerfKeys.Push(perfKey);
                s_PerfStarts.Push(DateTime.UtcNow);

                // The depth is the count after the push, so an outermost start has depth 1 and is
                // indented two spaces.
                WritePerfTrace(perfKey, perfMessage, s_PerfKeys.Count);
            }
        }

        public static void EndPerfTrace(string perfKey, string perfMessage)
        {
            DateTime dtStop = DateTime.UtcNow;
            string perfRetKey;
            DateTime dtStart;
            string msg;

            lock (s_PerfKeys)
            {
                perfRetKey = "";
                dtStart = DateTime.MinValue;

                // Unmatched inner entries are popped and dropped. If the key was never started,
                // the stack is emptied.
                while (s_PerfKeys.Count > 0)
                {
                    perfRetKey = s_PerfKeys.Pop();
                    dtStart = s_PerfStarts.Pop();
                    if (perfRetKey == perfKey)
                    {
                        break;
                    }
                }

                msg = perfMessage;

                // Without a match, the line carries only the message and no time.
                if (perfRetKey == perfKey)
                {
                    TimeSpan ts = dtStop - dtStart;

                    msg = string.Format("{0} ms ellapsed.  {1}", ts.TotalMilliseconds.ToString(), perfMessage);
                }

                // Adding one restores the depth the start line had. A start at depth 1 leaves a
                // count of 0 after the pop, which gives 1 again.
                WritePerfTrace(perfKey, msg, (s_PerfKeys.Count + 1));
            }
        }

        protected static void WritePerfTrace(string perfKey, string perfMessage, int nDepth)
        {
            string s;

            // For example, key "Load" at depth 2 with message "done" gives four spaces, then
            // "Load:  done" and a newline.
            s = string.Format("{0}{1}:  {2}{3}", new string(' ', nDepth * 2), perfKey, perfMessage, Environment.NewLine);

            // Every start and end line is appended to this file as well as to the trace output. A
            // file error is ignored.
            try
            {
                File.AppendAllText(@"C:\Temp\TBPerf.txt", s);
            }
            catch
            {
                // intentionally left blank
            }
            Trace.Write(s);
        }
    }
}
