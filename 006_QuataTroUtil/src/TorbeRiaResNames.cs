/*
 * Declares named constants with no explicit values, so each takes its zero-based position in the
 * list.
 */
namespace QuataTro.Util
{
	/// <summary>
	/// Reordering or inserting members changes the numbers of those after them; appending leaves
	/// existing values unchanged.
	/// </summary>
	public enum TorbeRiaResNames
	{
		InnerExceptionsHeader,
		InvalidFileNameChars,
		MapiErrorAttachmentNotFound,
		MapiErrorAttachmentOpenFailure,
		MapiErrorAttachmentWriteFailure,
		MapiErrorBadRecipientType,
		MapiErrorDiskFull,
		MapiErrorFailure,
		MapiErrorInsufficientMemory,
		MapiErrorInvalidEditFields,
		MapiErrorInvalidMessage,
		MapiErrorInvalidRecipients,
		MapiErrorInvalidSession,
		MapiErrorLoginFailure,
		MapiErrorMailSendNotSupported,
		MapiErrorMessageInUse,
		MapiErrorNetworkFailure,
		MapiErrorNoMessages,
		MapiErrorRecipientAmbiguous,
		MapiErrorTextTooLarge,
		MapiErrorTooManyFiles,
		MapiErrorTooManyRecipients,
		MapiErrorTooManySessions,
		MapiErrorTypeNotSupported,
		MapiErrorUnknown,
		MapiErrorUnknownRecipient,
		MapiErrorUserAbort,
		ReservedDeviceName
	}
}
