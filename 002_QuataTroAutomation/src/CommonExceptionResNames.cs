/*
 * Lists common exception kinds as an enum with no explicit values, so members are numbered from
 * zero in declaration order and reordering them renumbers every later member.
 */
namespace QuataTro.Automation
{
    public enum CommonExceptionResNames
    {
        /// <summary>
        /// As member zero, ArgumentNull is also the enum's default value.
        /// </summary>
        ArgumentNull,

        CanNotOpenSerialPort,

        FileReadError,

        FileWriteError,

        InvalidFormat,

        InvalidFormat2,

        IPAddressInvalid,

        OutOfBoolRange,

        OutOfRange,

        Undefined,

        UndefinedDataType,

        ValueIsEmpty,

        XmlAttributeParseException,

        XmlIncorrectClassType,

        XmlIncorrectClassTypeRootElement,

        XmlMissingAttribute,

        XmlParseException,

        XmlUnknownArrayElementType,

        XmlUnrecognizedElement,

        XmlValidateException,
    }


}
