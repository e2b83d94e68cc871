namespace QuataTro.Automation
{
    /// <summary>
    /// Provides an interface for the ExceptionManager's name to get inserted into the crash report.
    /// This only matters for the crash report in the exception manager.
    /// 
    /// </summary>
    public interface ICrashReportProductName
    {
        /// <summary>
        /// Product name written into the crash report produced by the exception manager.
        /// </summary>
        string Product { get; }
    }
}
