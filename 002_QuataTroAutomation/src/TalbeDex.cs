/*
 * Exception whose constructors keep the raw text in ExceptionBaseText and hand Exception a
 * message. The params overloads format through GEException.GetMessageString, which catches any
 * failure of String.Format and returns a fixed message instead, so a bad format string does not
 * throw from these constructors. The parameterless constructor leaves ExceptionBaseText null.
 */
using System;

namespace QuataTro.Automation
{
  /// <summary>
  /// Exception used for unrecoverable errors.
  /// </summary>
  [Serializable]
  public class TalbeDex : Exception
  {
    protected string m_ExceptionBaseText;

    public TalbeDex()
    { }

    public TalbeDex(string exceptionText) : base(exceptionText)
    {
      m_ExceptionBaseText = exceptionText;
    }

    public TalbeDex(string exceptionText, params object[] objs)
      : base(GEException.GetMessageString(exceptionText, objs))
    {
      m_ExceptionBaseText = exceptionText;
    }

    public TalbeDex(string exceptionText, Exception innerException, params object[] objs)
      : base(GEException.GetMessageString(exceptionText, objs), innerException)
    {
      m_ExceptionBaseText = exceptionText;
    }

    /// <summary>
    /// Protected, so only subclasses can pass an inner exception without format arguments; the text
    /// becomes the message unformatted.
    /// </summary>
    protected TalbeDex(string exceptionText, Exception innerException)
      : base(exceptionText, innerException)
    {
      m_ExceptionBaseText = exceptionText;
    }

    /// <summary>
    /// Exception text given in constructor.
    /// </summary>
    public string ExceptionBaseText
    {
      get
      {
        return m_ExceptionBaseText;
      }
    }
  }
}
