using System.Diagnostics.CodeAnalysis;

namespace EgdCfgClientLibrary
{
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "<Pending>")]
  public enum ConfigStatusCode
  {
    /// <summary>
    /// NO_ERROR is 32767, not 0; 0 means UNSPECIFIED_ERROR, so never test a status code against
    /// zero to mean success.
    /// </summary>
    NO_ERROR                      = 32767,
    UNSPECIFIED_ERROR             = 0,

    // HTTP error settings.
    VERSION_ERROR                 = 1,
    /// <summary>
    /// Values 1 to 17 follow the protocol's own numbering and must keep these numbers to match
    /// codes carried on the wire.
    /// </summary>
    FRAMING_ERROR                 = 2,
    INVALID_MESSAGE_TYPE          = 3,
    REFUSED_MESSAGE_TYPE          = 4,
    INVALID_PRODUCER_ID           = 5,
    INVALID_EXCHANGE_ID           = 6,
    NO_PRODUCED_EXCHANGES         = 7,
    INVALID_RESOURCE              = 8,
    RESOURCE_UNAVAILABLE          = 9,
    BUSY                          = 10,
    INVALID_SECURITY_CREDENTIALS  = 11,
    XML_PARSE_ERROR               = 12,
    COMPRESSION_NOT_SUPPORTED     = 13,
    COMPRESSION_ERROR             = 14,
    DOCUMENT_EXISTS               = 15,
    NOT_ACTIVE                    = 16,
    UNRESOLVED_HOSTNAME           = 17,

    // These are client-side specific error codes, not HTTP specific.
    VALIDATION_ERROR              = 18,
    /// <summary>
    /// 18 to 20 are client-side only but continue the protocol range, so new protocol codes can't
    /// reuse them.
    /// </summary>
    READ_ERROR                    = 19,
    WRITE_ERROR                   = 20,

    // Here the code mixes local error codes with the protocols HTTP errors.  Essentially the above HTTP error
    // codes start at 1 as indicated in the protocol, and are aligned here.  The errors below will not appear in
    // network traffic.
    InternalError                 = 2000,
    /// <summary>
    /// 2001 and 2002 are unused; the members after NotConnected count up from it, so Timeout is
    /// 2012.
    /// </summary>
    NotConnected                  = 2003,
    NotLoggedIn,
    ServerOnly,
    DeviceOnly,
    RegistryError,
    ToolRegistrationError,
    DifferencesError,
    DuplicateName,
    NameResolutionFailure,
    SendFailure,
    ReceiveFailure,
    Timeout,

    /// <summary>
    /// Fixed at 2015, leaving 2013 and 2014 free; adding members above Timeout would move the
    /// implicit values up to it.
    /// </summary>
    NotModified                   = 2015,

    // Further local codes of the configuration classes, each its own value (several meet in one
    // switch). Like the codes from 2000 up they are written to the wire as 0.
    AuthorizationRequired         = 2100,
    BadArgument,
    BadEgdAddress,
    CSC_RESOURCE_BAD_REQUEST,
    CSC_RESOURCE_METHOD_NOT_SUPPORTED,
    CSC_RESOURCE_NOT_FOUND,
    CSC_RESOURCE_NO_ACCESS,
    CSC_TO_RESEND_ACTION_CANCELLED,
    ConfigErrDuplicateExchange,
    DOCUMENT_PROCESSING_ERROR,
    DeviceDoesNotExist,
    DocTypeNotSupported,
    DocumentDoesNotExist,
    DocumentInvalid,
    DuplicateEntryCode,
    Egd_Import_Validation_Failed,
    ErrorEgdProducerNotFound,
    ErrorMessageFormatMismatch,
    ErrorNoConnectionPath,
    ErrorProfileMissing,
    ForcedError,
    GeneralInvalidArguments,
    Generic,
    INSUFFICIENT_PRIVALIDGES,
    INVALID_DATA,
    INVALID_PARAM,
    InvalidDbModifyUrl,
    InvalidHref,
    InvalidObject,
    InvalidXmlParam,
    MalformedXml,
    MissingXmlParam,
    NAMED_OBJECT_NOT_FOUND,
    NECESSARY_TIME_NOT_PRESENT,
    NOT_IMPLEMENTED,
    OBJECT_BAD,
    OBJECT_BAD_INVALID,
    OBJECT_BAD_NULL,
    Param_Type_Invalid,
    PasswordAuthenticationError,
    SchemaValidationError,
    UNSUPPORTED_ENCODING,
    UnauthorizedUser,
    UnknownError,
    UnrecognizedAttribute,
    UnrecognizedElement,
    VALID_DATA,
    VALUE_BAD,
    WarningElementNotActive,

    // Names for success. They share NO_ERROR's value: IsError() tests against
    // CSC_INVALID_CONFIGSTATUS_ERROR, Clear() sets ClearState, and ExportXml writes ClearState
    // (and the repository properties message) as the success code.
    CSC_INVALID_CONFIGSTATUS_ERROR = NO_ERROR,
    ClearState                    = NO_ERROR,
    CSC_INTERNAL_NO_ERROR         = NO_ERROR,
    StatusOk                      = NO_ERROR,
    Success                       = NO_ERROR,
    ListPropertiesNotInitiated    = NO_ERROR,
  }

  /// <summary>
  /// This interface defines a COM interface common to all the interfaces generated for the MultiDataNet HTTP configuration protocol.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "<Pending>")]
  public interface IConfigStatus
  {
    /// <summary>
    /// Stored copy of the last HTTP status code received from the comms layer indicating a failure of communications.
    /// </summary>
    int HttpStatusCode { get; }

    /// <summary>
    /// Stored copy of the last HTTP request status code indicating a success in operation,
    /// no error, but maybe with some warning for non-mature messages.
    /// </summary>
    ConfigStatusCode ErrorCode { get; }

    /// <summary>
    /// Stored copy of debugging message encoded in the document received from the device which may
    /// be useful indicating a problem with message format, parsing, or logic.
    /// Equivalent to a DESCRIPTION tag in the error document.
    /// </summary>
    string DebugMsg { get; }

    /// <summary>
    /// Stored copy of the parameters passed from the device via xml to help explain the nature of
    /// an error or warning, are CSV.
    /// </summary>
    string[] MsgParameters { get; }

    /// <summary>
    /// Parses out an document assumed to be an ERROR type document, individual tags will depend on client schema.
    /// </summary>
    /// <param name="xmlContent"></param>
    /// <returns></returns>
    bool ParseXml(string xmlContent);

    /// <summary>
    /// Returns a string which is actually XML content meant to be transmitted to another entity (server or otherwise)
    /// for the purpose of describing the nature of errors encountered.
    /// </summary>
    /// <returns></returns>
    string ToXml();
    /// <summary>
    /// Resets the stored status so IsError no longer reports the previous failure.
    /// </summary>
    void Clear();
  }
}
