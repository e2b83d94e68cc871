using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Interface of the structure returned by an ICommandConnection object
    /// after attempting an operation.
    /// </summary>
    public interface ICommandReturn
    {
        /// <summary>
        /// Gets whether the last operation on the command socket was successful or not.
        /// </summary>
        bool OK { get; }

        /// <summary>
        /// Gets the message that was returned by the last operation on the command socket.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets/Sets the exception that was thrown by the last operation on the command
        /// socket if any (sets to null after operation).
        /// </summary>
        Exception Ex { get; set; }

        /// <summary>
        /// Gets the error code that was returned by the command connection object during
        /// the last operation (7 is a retry condition).
        /// </summary>
        int ErrorCode { get; }
    }
}
