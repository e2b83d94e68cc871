/*
 * Event data describing one reported error: its type, a locator, an indent level, a message, an
 * optional exception and a timestamp. The constructors cover different amounts of detail. The
 * context is never set by a constructor and must be assigned through its property afterwards.
 * Type, locator, message, exception and context stay writable, while the timestamp and indent are
 * fixed at construction.
 */
using System;

namespace QuataTro.Automation
{
  public class ErrorContextEventArgs : System.EventArgs
  {
    /// <summary>
    /// Readonly, so only constructors assign it. The constructors taking a time end with that
    /// supplied value, and the first one uses the current local time. The exception-only and
    /// Locator constructors leave it at default(DateTime).
    /// </summary>
    readonly private DateTime m_TimeStamp;
    private IErrorContext m_Context;
    private ErrorType m_ErrorType;
    private ILocatable m_Locator;
    private string m_Message;
    private Exception m_Exception;
    private uint m_Indent;

    public ErrorContextEventArgs(ErrorType type, ILocatable loc, uint indent, string message)
    {
      this.m_ErrorType = type;
      this.m_TimeStamp = System.DateTime.Now;
      this.m_Locator = loc;
      this.m_Indent = indent;
      this.m_Message = message;
      this.m_TimeStamp = System.DateTime.Now;
    }

    public ErrorContextEventArgs(ErrorType type, ILocatable loc, uint indent, DateTime time, string message)
    {
      this.m_ErrorType = type;
      this.m_TimeStamp = System.DateTime.Now;
      this.m_Locator = loc;
      this.m_Indent = indent;
      this.m_Message = message;
      this.m_TimeStamp = time;
    }

    public ErrorContextEventArgs(ErrorType type, ILocatable loc, uint indent, DateTime time, string message, Exception ex)
    {
      this.m_ErrorType = type;
      this.m_TimeStamp = System.DateTime.Now;
      this.m_Locator = loc;
      this.m_Indent = indent;
      this.m_Message = message;
      this.m_TimeStamp = time;
      this.m_Exception = ex;
    }

    /// <summary>
    /// Carries only the type, indent and exception, so the message and locator stay null.
    /// </summary>
    public ErrorContextEventArgs(ErrorType type, uint indent, Exception ex)
    {
      this.m_ErrorType = type;
      this.m_Indent = indent;
      this.m_Exception = ex;
    }

    /// <summary>
    /// The concrete Locator argument is stored in the ILocatable field, so the Locator property
    /// returns it as that interface.
    /// </summary>
    public ErrorContextEventArgs(ErrorType type, uint indent, Locator loc, string message, Exception ex)
    {
      this.m_ErrorType = type;
      this.m_Indent = indent;
      this.m_Locator = loc;
      this.m_Message = message;
      this.m_Exception = ex;
    }

    #region Properties

    public IErrorContext Context
    {
      get
      {
        return m_Context;
      }

      set
      {
        m_Context = value;
      }
    }

    public ILocatable Locator
    {
      get
      {
        return m_Locator;
      }

      set
      {
        m_Locator = value;
      }
    }

    public string Message
    {
      get
      {
        return m_Message;
      }

      set
      {
        m_Message = value;
      }
    }

    public ErrorType ErrorType
    {
      get
      {
        return m_ErrorType;
      }

      set
      {
        m_ErrorType = value;
      }
    }

    public DateTime TimeStamp
    {
      get
      {
        return m_TimeStamp;
      }
    }

    public Exception Ex
    {
      get
      {
        return m_Exception;
      }

      set
      {
        m_Exception = value;
      }
    }

    public uint Indent
    {
      get
      {
        return m_Indent;
      }
    }

    #endregion Properties
  }
}
