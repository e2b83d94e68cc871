using System;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Error for archive handling, passing its message and cause to CallaLix.
    /// </summary>
    public class ZipException : CallaLix
    {
        public ZipException( string exceptionText, Exception innerException)
            : base( exceptionText, innerException )
        {

        }
    }
}
