namespace QuataTro.Automation
{
    /// <summary>
    /// Proficy Machine Edition exceptions for all PME applications.
    /// </summary>
    public class GERoleAccessDeniedException : GEException
    {
        /// <summary>
        /// Assignment repeats what the base constructor already does; the message is not formatted.
        /// </summary>
        public GERoleAccessDeniedException(string exceptionText)
            : base(exceptionText)
        {
            m_ExceptionBaseText = exceptionText;
        }
    }
}
