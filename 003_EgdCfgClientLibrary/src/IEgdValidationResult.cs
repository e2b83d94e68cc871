using System;

namespace EgdCfgClientLibrary
{

  public interface IEgdValidationResult :  IConfigStatus
  {
    // Reasons for validation error, absence of error.  May be multiple
    // such messages in XML Document returned from server.

    // Contents of Validation Message XML document return from Server,
    // separated by comma for easy .CSV export

    string  Message     { get; }

    /// <summary>
    /// Identify which exchange and variable the message refers to.
    /// </summary>
    UInt32  ProducerId  { get; }
    UInt32  ExchangeId  { get; }
    string  VariableName { get; }

    // When false, it is a true error
    bool    IsWarning   { get; }
  }
}
