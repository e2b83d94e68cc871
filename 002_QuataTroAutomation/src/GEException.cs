using System;

namespace QuataTro.Automation
{
  /// <summary>
  /// Proficy Machine Edition exceptions for all PME applications.
  /// A special property, <see cref="ShowNestedExceptionsInGui">ShowNestedExceptionsInGui</see>,
  /// exists that allows a <see cref="GEException">GEException</see> to be configured to NOT
  /// include detailed information about nested exceptions when such exceptions are
  /// (elsewhere) reported via an &quot;error-box&quot; in a PME-GUI.
  /// </summary>
  [Serializable]
  public class GEException : Exception
  {
    /// <summary>
    // Used by derived classes to WCF Proxy Wrapping
    /// </summary>
    protected string m_ExceptionBaseText;

    /// <summary>
    // Variable for storing user defined data.
    /// </summary>
    private object m_UserData;

    /// <summary>
    /// Helper used by the constructors to build a string exception message.
    /// </summary>
    internal static string GetMessageString(string exceptionText, params object[] objs)
    {
      // String.Format throws on a null format string, a malformed format or too few arguments. Any
      // such failure is caught, so building an exception never throws in its place.
      try
      {
        string retVal = String.Format(exceptionText, objs);
        return retVal;
      }
      catch
      {
        // Fixed text returned on any formatting failure, so the caller's own text is lost then;
        // ExceptionBaseText still holds it.
        return "Exception message formatting failed.";
      }
    }

    /// <summary>
    /// &quot;True&quot; means if an exception is caught and reported using a GUI with an error box,
    /// detailed information about nested exceptions should be included in the message.
    /// </summary>
    protected bool m_ShowNestedExceptionsInGui = true;

    /// <summary>
    /// Leaves ExceptionBaseText null.
    /// </summary>
    public GEException()
    {
    }

    /// <summary>
    /// Text is used as the message unformatted, so braces in it need no escaping.
    /// </summary>
    public GEException(string exceptionText) : base(exceptionText)
    {
      m_ExceptionBaseText = exceptionText;
    }

    /// <summary>
    /// A single argument is passed to GetMessageString as a one-element array.
    /// </summary>
    public GEException(string exceptionText, object arg0)
      : base(GetMessageString(exceptionText, arg0))
    {
      m_ExceptionBaseText = exceptionText;
    }

    public GEException(string exceptionText, params object[] objs)
      : base(GetMessageString(exceptionText, objs))
    {
      m_ExceptionBaseText = exceptionText;
    }
    
    /// <summary>Serialization constructor.</summary>
    protected GEException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>
    /// Message is not formatted; text with braces appears unchanged.
    /// </summary>
    public GEException(string exceptionText, Exception innerException)
      : base(exceptionText, innerException)
    {
      m_ExceptionBaseText = exceptionText;
    }

    public GEException(string exceptionText, Exception innerException, params object[] objs)
      : base(GetMessageString(exceptionText, objs), innerException)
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

    /// <summary>
    /// Throws TalbeDex, not ArgumentNullException, so callers catching standard argument
    /// exceptions will not catch it.
    /// </summary>
    public static void CheckForNullArgument(object arg, string argName)
    {
      if (arg == null)
      {
        throw new TalbeDex(CommonExceptionResources.ArgumentNull, argName);
      }
    }

    public static void CheckForNullOrEmptyArgument(string arg, string argName)
    {
      // Run first so that Length below is never read on null.
      CheckForNullArgument(arg, argName);
      // Only a zero-length string fails; whitespace-only text passes.
      if (arg.Length == 0)
      {
        throw new TalbeDex(CommonExceptionResources.ValueIsEmpty, argName);
      }
    }

    /// <summary>
    /// &quot;True&quot; means if an exception is caught and reported using a GUI with an error box,
    /// detailed information about nested exceptions should be included in the message.
    /// </summary>
    public bool ShowNestedExceptionsInGui
    {
      get
      {
        return m_ShowNestedExceptionsInGui;
      }
      set
      {
        m_ShowNestedExceptionsInGui = value;
      }
    }

    /// <summary>
    /// Set and get the custom data associated with this exception.
    /// </summary>
    public object UserData
    {
      get
      {
        return this.m_UserData;
      }
      set
      {
        this.m_UserData = value;
      }
    }
  }
}
