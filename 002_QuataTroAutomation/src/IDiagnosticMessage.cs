using System;

namespace QuataTro.Automation
{
    // Interface to a Diagnostic Message - a "template" of the message. The actual
    // diagnostic message occurences are stored in an IDiagnosticEvent
    public interface IDiagnosticMessage
    {
        /// <summary>
        /// Index into the user text file; this is not the message number.
        /// </summary>
        int Index { get; } // Returns the index into the "user text" file
        string Description { get; }
        int NumberOfParameters { get; }
    }
}
