/*
 * Declares named constants with no explicit values, so the compiler numbers them from zero in
 * declaration order.
 */
namespace QuataTro.Util
{
	/// <summary>
	/// Any stored or compared numeric value depends on this order: inserting a member shifts every
	/// later one up by one, while appending after XmlValidateException leaves existing values
	/// unchanged.
	/// </summary>
	public enum CallaLixResNames
	{
		/// <summary>
		/// Being first, this member equals zero, which is also the default of any uninitialized
		/// field of this type.
		/// </summary>
		AdlBadReturnSize,
		ArgumentInvalid,
		CommByteSizeWrong,
		ConnectCannotReachPack,
		ConnectionFailed,
		DataTypeConversionFailure,
		DirectoryCreateError,
		DuplicateCsvColumnName,
		EgdDataTypeConversionFailure,
		EmailerMissingToAddress,
		EmailerSendFailed,
		ErrorInvalidZipFile,
		FileBackupCreateError,
		FileBackupDeleteError,
		FileCreateError,
		FileMoveError,
		FileOpenError,
		FileReadError,
		InvalidExceptionName,
		InvalidFlashDownloadSubstitutionString,
		InvalidFormat,
		InvalidFormat2,
		InvalidHexAsciiString,
		InvalidIpAddressFormat,
		InvalidNegativeInteger,
		InvalidSettingsCategory,
		NoDefaultForGlobalValue,
		PackNameNotSet,
		ProductNotInstalled,
		RegistryAccessErrorHKCU,
		RegistryAccessErrorHKLM,
		TempPasswordInvalidField,
		UnsupportedSettingsType,
		UserCorruptedXMLFile,
		XmlAttributeParseException,
		XmlDocVersionGreaterThanMax,
		XmlDocVersionLessThanMin,
		XmlIncorrectClassType,
		XmlIncorrectClassTypeRootElement,
		XmlMissingAttribute,
		XmlParseException,
		XmlUnknownArrayElementType,
		XmlUnrecognizedElement,
		XmlValidateException
	}
}
