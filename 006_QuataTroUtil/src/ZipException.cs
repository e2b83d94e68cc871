using System;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Error for archive handling, passing its message and cause to GEException.
    /// </summary>
    public class ZipException : GEException
    {
        public ZipException( string exceptionText, Exception innerException)
            : base( exceptionText, innerException )
        {

        }
    }
}
