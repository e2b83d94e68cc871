namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define ota description of a repository access in progress
    /// or completed; used in the repository access delegate
    /// argument class.
    /// </summary>
    public enum AccessStatus
    {
        /// <summary>Before the start of a repository access activity</summary>
        BeforeAccess = 0,
        /// <summary>Just before returning with a successful status</summary>
        CompletedSuccess = 1,
        /// <summary>Just before returning after HRESULTS or exception cases</summary>
        CompletedFailure = 2,
        /// <summary>During a sequence of summary scans only</summary>
        SummaryScan = 3,
    }
}
