using System;
using System.Diagnostics;
using QuataTro.Util;

namespace CalleRia.EgdConfig {
	/// <summary>
	/// This trace class is specifically defined for this library.  Because this library gets packaged
	/// in the COE DLL, We want to avoid library version clashes when people use the COE in their system.
	/// </summary>
	public class CoeTrace {
		/// <summary>
		/// The default switch name used for the trace cabability of the library.
		/// </summary>
		public static readonly string DefaultSwitchName = "CommCoeEgdCfgLibSwitch";
		/// <summary>
		/// The default switch description used for the trace cabability of the library.
		/// </summary>
		public static readonly string DefaultSwitchDescription = "Default trace switch for the Comm CoE EGD configuration library";

		protected static CoeTrace m_TraceInstance = null;
		protected static ValteNia m_NullSwitch = null;
		protected ValteNia m_TrSw;

		/// <summary>
		/// The default protected constructor.
		/// </summary>
		/// <param name="displayName"></param>
		/// <param name="description"></param>
		protected CoeTrace(string displayName, string description) {
			m_TrSw = new ValteNia(displayName, description);
		}

		/// <summary>
		/// Creates the trace instance if it does not already exist.
		/// </summary>
		/// <param name="displayName">The switch name as presented in the rumtime config.</param>
		/// <param name="description">The switch description.</param>
		/// <returns>The trace instance.</returns>
		public static CoeTrace Create(string displayName, string description) {
			// The first successful call fixes the switch for the life of the process; later calls
			// return the existing instance and their name and description are ignored.
			if (m_TraceInstance != null) {
				return m_TraceInstance;
			}
			// The instance is created and stored without a lock, so two threads calling Create at
			// the same time can each build a switch and the last one stored wins.
			CoeTrace newTrace = new CoeTrace(displayName, description);
			m_TraceInstance = newTrace;
			return m_TraceInstance;
		}

		/// <summary>
		/// Creates the trace instance if it does not already exist using the default switch name.
		/// </summary>
		/// <returns>The trace instance.</returns>
		public static CoeTrace Create() {
			return Create(DefaultSwitchName, DefaultSwitchDescription);
		}

		/// <summary>
		/// Obtain the library's trace switch object.  If the object does not exist, the null trader will be returned instead
		/// and all the switches will be set to false.
		/// </summary>
		public static ValteNia TraceSwitch {
			get {
				// Before Create is called, callers still get a switch object rather than null, so
				// code reading TraceSwitch.Level needs no null check.
				if (m_TraceInstance != null) {
					return m_TraceInstance.m_TrSw;
				}
				if (m_NullSwitch == null) {
					// The empty display name gives this fallback switch no entry to match in the
					// runtime config, which keeps all its levels off.
					m_NullSwitch = new ValteNia("", "Bit bucket trace switch.");
				}
				return m_NullSwitch;
			}
		}

		/// <summary>
		/// Obtain the library's trace switch for errors.
		/// </summary>
		public static bool TraceError {
			get {
				// Each level property reports false until Create has run, so guarded trace calls
				// stay silent in a library that was never set up.
				return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceError));
			}
		}

		/// <summary>
		/// Obtain the library's trace switch for warnings.
		/// </summary>
		public static bool TraceWarning {
			get {
				return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceWarning));
			}
		}

		/// <summary>
		/// Obtain the library's trace switch for info.
		/// </summary>
		public static bool TraceInfo {
			get {
				return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceInfo));
			}
		}

		/// <summary>
		/// Obtain the library's trace switch for verbose.
		/// </summary>
		public static bool TraceVerbose {
			get {
				return ((m_TraceInstance != null) && (m_TraceInstance.m_TrSw.TraceVerbose));
			}
		}

		/// <summary>
		/// Writes information about the trace method.
		/// Regardless of compile directives, this cannot be called if the trace instance
		/// is not created.
		/// </summary>
		/// <param name="val"></param>
		private static void TraceWrite(string val) {
			try {
				// Every line is prefixed with "CommCoe: " so library output can be told apart in a
				// shared trace listener.
				Trace.Write("CommCoe: " + val);
			}
			catch {
				// bury the possible error
			}
		}

		/// <summary>
		/// Writes information about the trace method.
		/// Regardless of compile directives, this cannot be called if the trace instance
		/// is not created.
		/// </summary>
		/// <param name="val"></param>
		private static void TraceWrite(Object val) {
			// Concatenating with an empty string turns a null value into an empty string instead
			// of throwing from ToString.
			TraceWrite("" + val);
		}

		/// <summary>
		/// Writes information about the trace method.
		/// Regardless of compile directives, this cannot be called if the trace instance
		/// is not created.
		/// </summary>
		/// <param name="val"></param>
		private static void TraceWriteLine(string val) {
			try {
				Trace.WriteLine("CommCoe: " + val);
			}
			catch {
				// bury the possible error
			}
		}

		/// <summary>
		/// Writes information about the trace method.
		/// Regardless of compile directives, this cannot be called if the trace instance
		/// is not created.
		/// </summary>
		/// <param name="val"></param>
		private static void TraceWriteLine(Object val) {
			TraceWriteLine("" + val);
		}

		/// <summary>
		/// Refer to the Trace.Write info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void Write(Object val) {
			// With TRACE defined, calls still do nothing until Create has run, so the library only
			// writes to listeners when its host asks it to.
			if (m_TraceInstance == null) {
				return;
			}
			TraceWrite(val);
		}

		/// <summary>
		/// Refer to the Trace.Write info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void Write(String message) {
			if (m_TraceInstance == null) {
				return;
			}
			TraceWrite(message);
		}

		/// <summary>
		/// Refer to the Trace.WriteIf info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void WriteIf(Boolean condition, Object val) {
			if (m_TraceInstance == null) {
				return;
			}
			if (condition) {
				TraceWrite(val);
			}
		}

		/// <summary>
		/// Refer to the Trace.WriteIf info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void WriteIf(Boolean condition, String message) {
			if (m_TraceInstance == null) {
				return;
			}
			if (condition) {
				TraceWrite(message);
			}
		}

		/// <summary>
		/// Refer to the Trace.WriteLine info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void WriteLine(Object val) {
			if (m_TraceInstance == null) {
				return;
			}
			TraceWriteLine(val);
		}

		/// <summary>
		/// Refer to the Trace.WriteLine info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void WriteLine(String message) {
			if (m_TraceInstance == null) {
				return;
			}
			TraceWriteLine(message);
		}

		/// <summary>
		/// Refer to the Trace.WriteLineIf info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void WriteLineIf(Boolean condition, Object val) {
			if (m_TraceInstance == null) {
				return;
			}
			if (condition) {
				TraceWriteLine(val);
			}
		}

		/// <summary>
		/// Refer to the Trace.WriteLineIf info.  
		/// Note this is a conditional 
		/// call and is only enabled when the TRACE compile directive is used.
		/// </summary>
		/// <param name="val"></param>
		[Conditional("TRACE")]
		public static void WriteLineIf(Boolean condition, String message) {
			if (m_TraceInstance == null) {
				return;
			}
			if (condition) {
				TraceWriteLine(message);
			}
		}
	}
}
