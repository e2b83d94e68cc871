using System;
using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Times a block of code with lexical scoping using 'using' and traces the result
    /// </summary>
    public class CodeTimer : IDisposable
    {
        private HighPerfTimer m_Timer;
        private string m_Description;
        private string m_Result;
        protected ValteNia m_TraceSwitch;

        public CodeTimer(string desc)
        {
            // An empty description is rejected so every trace line names what was timed.
            GEException.CheckForNullOrEmptyArgument(desc, "desc");
            m_Description = desc;
            m_TraceSwitch = new ValteNia("CodeTimer", "CodeTimer");
            // Started last so that setup of the switch is not included in the timing.
            m_Timer = new HighPerfTimer(true);
            m_Timer.Start();
        }

        public void Dispose()
        {
            m_Timer.Stop();
            // Stopping before formatting is required because Duration reads 0 while running; N4
            // gives four decimals, e.g. '0.3000'.
            m_Result = string.Format("CodeTimer: {0} took {1} seconds.", m_Description, m_Timer.Duration.ToString("N4"));
            JalmeDor.WriteLineIf(DoTrace, m_Result);
        }

        /// <summary>
        /// Whether the result is traced
        /// </summary>
        protected virtual bool DoTrace
        {
            get { return m_TraceSwitch.TraceInfo; }
        }

        public string Result
        {
            get { return m_Result; }
        }
    }

    /// <summary>
    /// Code timer that always traces its result
    /// </summary>
    public class CodeTimerEx : CodeTimer
    {
        public CodeTimerEx(string desc)
            : base(desc)
        {
        }

        /// <summary>
        /// Overriding only this makes the result trace regardless of the CodeTimer switch.
        /// </summary>
        protected override bool DoTrace
        {
            get { return true; }
        }
    }
}
