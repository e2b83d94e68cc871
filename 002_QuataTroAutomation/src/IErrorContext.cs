using System;

namespace QuataTro.Automation
{
    // Manages error logging, such as to the request details window, error status light, and event logging.
    public interface IErrorContext
    {        
        /// <summary>
        /// Overloads log a plain message or an exception, with an optional preface; each one adds
        /// to Errors or Warnings according to type.
        /// </summary>
        void ReportError( ILocatable loc, ErrorType type, string message );
        void ReportError( ILocatable loc, ErrorType type, Exception exception, string prefaceMessage );
        void ReportError( ILocatable loc, ErrorType type, Exception exception );

        /// <summary>
        /// HasError and HasWarning are true when Errors or Warnings are above zero.
        /// </summary>
        bool HasError { get; } // Property: True if there are any error entries.
        int Errors { get; } // Returns the number of Error entries in the context.
        bool HasWarning { get; } // Property: True if there are any warning entries.
        int Warnings { get; } // Returns the number of Warning entries in the context.

        event ErrorContextEventHandler ErrorEvent;
        /// <summary>
        /// Items returns a copy, so changing the returned array does not change the log.
        /// </summary>
        IErrorContextItem[] Items { get; } // Returns copy of the items currently in the error context.
        void Clear(); // Clears the log.
        /// <summary>
        /// Merge adds the other context's entries to this one.
        /// </summary>
        void Merge( IErrorContext context ); // Merges the errors from another context into this one.
        // Indents the logging text by the specified value. The error log is modified according to the current value of Indentation.
        uint Indent { get; set; } // Indents the reported messages by the specified amount
    }

    // A single entry in an error context log
    public interface IErrorContextItem
    {
        // Properties
        ILocatable Location { get; }
        /// <summary>
        /// Each entry keeps its type, message, time and exception.
        /// </summary>
        ErrorType Type { get; }
        string Message { get; }
        DateTime Time { get; }
        Exception Exception { get; }
    }
}
