/*
 * Reports an upload's outcome as a success flag, a message and an exception.
 */
using System;

namespace QuataTro.Automation
{
   public interface IDspCapBufferReturn
   {
      bool OK { get; }
      string Message { get; }
	  Exception Exception { get; }
   }
}
