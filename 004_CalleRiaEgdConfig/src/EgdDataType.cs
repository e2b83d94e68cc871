/*
 * Maps EGD data type values to bit sizes, type classes, .NET types, COM VarEnum codes and the
 * QuataTro DataType, and maps them back again. Every member is a stateless static method, so
 * callers may use them in any order; the BitLength overload that takes an array length builds on
 * the single-element one. Not all mappings are inverse pairs: USINT goes to VT_UI1 but VT_UI1
 * comes back as BYTE, and TIME goes to VT_DATE but comes back as DT. Unlisted or binding types
 * fall to defaults such as -1 bits, typeof(void), VT_EMPTY or UNDEFINED, while the two DataType
 * conversions wrap any failure in GEException.
 */
using System;
using System.Runtime.InteropServices;

using QuataTro.Automation;
using QuataTro.Util;
namespace CalleRia.EgdConfig
{
    public class EgdDataType
    {
        /// <summary>
        /// Return bit length of the single element for type
        /// </summary>
        /// <param name="dtype"></param>
        /// <returns></returns>
        public static int BitLength(EgdDataTypes dtype)
        {
            // The result is bytes * 8 + bits, computed as int. Only BOOL sets bits, so DINT gives
            // 4*8+0 = 32 and BOOL gives 0*8+1 = 1.
            Int16 bytes = 0;
            Int16 bits = 0;
            switch (dtype)
            {
                case EgdDataTypes.BOOL:
                    bytes = 0;
                    bits = 1;
                    break;
                case EgdDataTypes.REAL:
                    bytes = 4; 
                    break;
                case EgdDataTypes.LREAL:
                    bytes = 8;
                    break;
                case EgdDataTypes.SINT:
                    bytes = 1;
                    break;
                case EgdDataTypes.INT:
                    bytes = 2;
                    break;
                case EgdDataTypes.DINT:
                    bytes = 4;
                    break;
                case EgdDataTypes.LINT:
                    bytes = 8;
                    break;
                case EgdDataTypes.USINT:
                    bytes = 1;
                    break;
                case EgdDataTypes.UINT:
                    bytes = 2;
                    break;
                case EgdDataTypes.UDINT:
                    bytes = 4;
                    break;
                case EgdDataTypes.ULINT:
                    bytes = 8;
                    break;
                case EgdDataTypes.BYTE:
                    bytes = 1;
                    break;
                case EgdDataTypes.WORD:
                    bytes = 2;
                    break;
                case EgdDataTypes.DWORD:
                    bytes = 4;
                    break;
                case EgdDataTypes.TIME:
                    bytes = 8;
                    break;
                case EgdDataTypes.DT:
                    bytes = 8;
                    break;
                // STRING counts as one byte, so each element reports 8 bits whatever its text
                // length.
                case EgdDataTypes.STRING:
                    bytes = 1;      //  not really relevant here
                    break;
                // Any type with no case, such as the BINDING_ types and UNDEFINED, leaves bytes at
                // 0, so the result is 0*8 + -1 = -1.
                default:
                    bits = -1;
                    break;
            }
            return bytes * 8 + bits;
        }
        ///<summary>
        /// Return bit length of the specified type and number of array elements
        /// if arrayLen = 0 (means not an array)
        ///   return bit size for single element
        /// if arrayLen is >= 1 (means an array)
        ///   return bit size of a single element multiplied by arrayLen
        ///</summary>
        ///<param name="dtype"></param>
        ///<param name="arrayLen"></param>
        ///<returns></returns>
        public static int BitLength(EgdDataTypes dtype, int arrayLen)
        {
            int bitLen = BitLength(dtype);
            // A zero or negative arrayLen means a single element. INT with arrayLen 10 gives 16*10
            // = 160, and with 0 it gives 16. The -1 of an unsized type is multiplied too, so
            // arrayLen 3 gives -3, and STRING with arrayLen 20 gives 160.
            if (arrayLen > 0)
            {
                bitLen = bitLen * arrayLen;
            }
            return bitLen;
        }

        /// <summary>
        /// Returns false only for BINDING_CHAR, BINDING_LREAL, BINDING_REAL, BINDING_UINT and
        /// UNDEFINED; every other value, including STRING and BOOL, counts as bound.
        /// </summary>
        public static bool IsBoundType(EgdDataTypes dtype)
        {
            switch (dtype)
            {
                case EgdDataTypes.BINDING_CHAR:
                case EgdDataTypes.BINDING_LREAL:
                case EgdDataTypes.BINDING_REAL:
                case EgdDataTypes.BINDING_UINT:
                case EgdDataTypes.UNDEFINED:
                    return false;

                default:
                    return true;

            }
        }
        /// <summary>
        /// Only STRING, BOOL, BINDING_CHAR, TIME, DT and UNDEFINED are excluded, so BYTE, WORD,
        /// DWORD and BINDING_REAL, BINDING_LREAL and BINDING_UINT all count as numeric.
        /// </summary>
        public static bool IsNumeric(EgdDataTypes dtype)
        {
            return (dtype != EgdDataTypes.STRING) &&
                   (dtype != EgdDataTypes.BOOL) &&
                   (dtype != EgdDataTypes.BINDING_CHAR) &&
                   (dtype != EgdDataTypes.TIME) &&
                   (dtype != EgdDataTypes.DT) &&
                   (dtype != EgdDataTypes.UNDEFINED);
        }

        /// <summary>
        /// The test runs in one direction only: IsStrictlyCompatible(BINDING_REAL, REAL) is true,
        /// but IsStrictlyCompatible(REAL, BINDING_REAL) is false because REAL is neither a binding
        /// type nor an exact match.
        /// </summary>
        public static bool IsStrictlyCompatible(EgdDataTypes conType, EgdDataTypes prodType)
        {
            // binding char accepts any type
            if (conType == EgdDataTypes.BINDING_CHAR)
                return true;
            // all exact matches
            if (conType == prodType)
                return true;
            // binding_real
            if ((conType == EgdDataTypes.BINDING_REAL) || (conType == EgdDataTypes.BINDING_LREAL))
            {
                // BINDING_REAL and BINDING_LREAL accept REAL and LREAL here; a BINDING_REAL with
                // any other prodType falls through to false.
                if ((prodType == EgdDataTypes.REAL) || (prodType == EgdDataTypes.LREAL))
                    return true;
            }
            // binding uint
            if ((conType == EgdDataTypes.BINDING_UINT) || (conType == EgdDataTypes.BINDING_LREAL))
            {
                // BINDING_LREAL is tested in both branches, so it also accepts the eight signed
                // and unsigned integer types, while BINDING_UINT accepts only those integers.
                // BYTE, WORD and DWORD are not listed, so they are accepted only on an exact
                // match.
                switch (prodType)
                {
                    case EgdDataTypes.UINT:
                    case EgdDataTypes.INT:
                    case EgdDataTypes.UDINT:
                    case EgdDataTypes.DINT:
                    case EgdDataTypes.ULINT:
                    case EgdDataTypes.LINT:
                    case EgdDataTypes.USINT:
                    case EgdDataTypes.SINT:
                        return true;
                }
            }
            // all others
            return false;
        }

        /// <summary>
        /// Infers the EGD type from a runtime value. For a non-empty array only the first element
        /// decides, so an object[] holding a float and then a string maps to REAL.
        /// </summary>
        public static EgdDataTypes ConvertFromObjectValue(Object val)
        {
            System.Type dtype = typeof(void);
            // Next line will handle both if val is an array
            // or if it's simply a variable
            if (val == null)
                return EgdDataTypes.UNDEFINED;
            // An empty array fails the length test and reaches the else branch, where the array
            // type itself matches nothing and the result is UNDEFINED. A null first element leaves
            // dtype as void, which is also UNDEFINED.
            Array valAsArray = val as Array;
            if ((valAsArray != null) &&
                (valAsArray.GetLength(0) > 0))
            {
                Object firstElement = valAsArray.GetValue(0);
                if (firstElement != null)
                    dtype = firstElement.GetType();
            }
            else
            {
                dtype = val.GetType();
            }
            EgdDataTypes mydtype = EgdDataTypes.UNDEFINED;
            // Each .NET type yields one EGD type: UInt32 becomes DWORD rather than UDINT, Byte
            // becomes BYTE, UInt16 becomes UINT. SByte and any other unlisted type give UNDEFINED.
            if (dtype == typeof(Single))
                mydtype = EgdDataTypes.REAL;
            else if (dtype == typeof(Double))
                mydtype = EgdDataTypes.LREAL;
            else if (dtype == typeof(Int64))
                mydtype = EgdDataTypes.LINT;
            else if (dtype == typeof(Int16))
                mydtype = EgdDataTypes.INT;
            else if (dtype == typeof(UInt32))
                mydtype = EgdDataTypes.DWORD;
            else if (dtype == typeof(DateTime))
                mydtype = EgdDataTypes.DT;
            else if (dtype == typeof(Int32))
                mydtype = EgdDataTypes.DINT;
            else if (dtype == typeof(Byte))
                mydtype = EgdDataTypes.BYTE;
            else if (dtype == typeof(Boolean))
                mydtype = EgdDataTypes.BOOL;
            else if (dtype == typeof(String))
                mydtype = EgdDataTypes.STRING;
            else if (dtype == typeof(TimeSpan))
                mydtype = EgdDataTypes.TIME;
            else if (dtype == typeof(UInt16))
                mydtype = EgdDataTypes.UINT;
            else if (dtype == typeof(UInt64))
                mydtype = EgdDataTypes.ULINT;

            return mydtype;
        }

        /// <summary>
        /// Convert specified EGD data type to the appropriate data type in .NET
        /// </summary>
        /// <param name="type">Data type to convert from</param>
        /// <returns>System.Type that is converted to</returns>
        public static System.Type ConvertToSystemType(EgdDataTypes type)
        {
            // Values with no case, such as the BINDING_ types, keep this void default. BYTE and
            // USINT both map to byte, WORD and UINT both map to UInt16, and DWORD and UDINT both
            // map to UInt32, so a System.Type cannot be turned back into a unique EGD type.
            var retVal = typeof(void); // - default value

            switch (type)
            {
                case EgdDataTypes.UNDEFINED:
                    retVal = typeof(void);
                    break;
                case EgdDataTypes.BOOL:
                    retVal = typeof(bool);
                    break;
                case EgdDataTypes.REAL:
                    retVal = typeof(float);
                    break;
                case EgdDataTypes.LREAL:
                    retVal = typeof(double);
                    break;
                case EgdDataTypes.SINT:
                    retVal = typeof(sbyte);
                    break;
                case EgdDataTypes.INT:
                    retVal = typeof(short);
                    break;
                case EgdDataTypes.DINT:
                    retVal = typeof(Int32);
                    break;
                case EgdDataTypes.LINT:
                    retVal = typeof(Int64);
                    break;
                case EgdDataTypes.USINT:
                    retVal = typeof(byte);
                    break;
                case EgdDataTypes.UINT:
                    retVal = typeof(UInt16);
                    break;
                case EgdDataTypes.UDINT:
                    retVal = typeof(UInt32);
                    break;
                case EgdDataTypes.ULINT:
                    retVal = typeof(UInt64);
                    break;
                case EgdDataTypes.BYTE:
                    retVal = typeof(byte);
                    break;
                case EgdDataTypes.WORD:
                    retVal = typeof(UInt16);
                    break;
                case EgdDataTypes.DWORD:
                    retVal = typeof(UInt32);
                    break;
                case EgdDataTypes.TIME:
                    retVal = typeof(System.TimeSpan);
                    break;
                case EgdDataTypes.DT:
                    retVal = typeof(System.DateTime);
                    break;
                case EgdDataTypes.STRING:
                    retVal = typeof(string);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// ANY_NUM becomes BINDING_CHAR, the type that IsStrictlyCompatible lets accept any
        /// producer type.
        /// </summary>
        public static EgdDataTypes ConvertToEgdDataType(DataType quataTroDataType)
        {
            EgdDataTypes retVal;

            try
            {
                // Known TypeEnum values return straight from inside the try. Only other values
                // reach the default, which parses the DataType's text as an EgdDataTypes name,
                // ignoring case.
                switch (quataTroDataType.TypeEnum)
                {
                    case DataType.Types.ANY_NUM:
                        return EgdDataTypes.BINDING_CHAR;

                    case DataType.Types.BOOL:
                        return EgdDataTypes.BOOL;

                    case DataType.Types.BYTE:
                        return EgdDataTypes.BYTE;

                    case DataType.Types.DINT:
                        return EgdDataTypes.DINT;

                    case DataType.Types.DT:
                        return EgdDataTypes.DT;

                    case DataType.Types.DWORD:
                        return EgdDataTypes.DWORD;

                    case DataType.Types.INT:
                        return EgdDataTypes.INT;

                    case DataType.Types.LINT:
                        return EgdDataTypes.LINT;

                    case DataType.Types.LREAL:
                        return EgdDataTypes.LREAL;

                    case DataType.Types.REAL:
                        return EgdDataTypes.REAL;

                    case DataType.Types.SINT:
                        return EgdDataTypes.SINT;

                    case DataType.Types.STRING:
                        return EgdDataTypes.STRING;

                    case DataType.Types.TIME:
                        return EgdDataTypes.TIME;

                    case DataType.Types.UDINT:
                        return EgdDataTypes.UDINT;

                    case DataType.Types.UINT:
                        return EgdDataTypes.UINT;

                    case DataType.Types.ULINT:
                        return EgdDataTypes.ULINT;

                    case DataType.Types.UNDEFINED:
                        return EgdDataTypes.UNDEFINED;

                    case DataType.Types.USINT:
                        return EgdDataTypes.USINT;

                    case DataType.Types.WORD:
                        return EgdDataTypes.WORD;

                    default:
                        // this expression would parse the enum type and return the value
                        retVal = (EgdDataTypes)Enum.Parse(typeof(EgdDataTypes), quataTroDataType.ToString(), true);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the switch, including a name that Enum.Parse cannot match, is
                // rethrown as GEException. It keeps the original as the inner exception and
                // carries the type's text, or an empty string, as argument.
                throw new GEException(BelroBex.EgdDataTypeConversionFailure, ex, (string)quataTroDataType ?? "");
            }

            return retVal;
        }

        /// <summary>
        /// BINDING_CHAR becomes DataType.ANY here, whereas ConvertToEgdDataType produces
        /// BINDING_CHAR from ANY_NUM.
        /// </summary>
        public static DataType ConvertToDataType(EgdDataTypes egdDataType)
        {
            try
            {
                switch (egdDataType)
                {
                    case EgdDataTypes.UNDEFINED:
                        return DataType.UNDEFINED;

                    case EgdDataTypes.BOOL:
                        return DataType.BOOL;

                    case EgdDataTypes.REAL:
                        return DataType.REAL;

                    case EgdDataTypes.LREAL:
                        return DataType.LREAL;

                    case EgdDataTypes.SINT:
                        return DataType.SINT;

                    case EgdDataTypes.INT:
                        return DataType.INT;

                    case EgdDataTypes.DINT:
                        return DataType.DINT;

                    case EgdDataTypes.LINT:
                        return DataType.LINT;

                    case EgdDataTypes.USINT:
                        return DataType.USINT;

                    case EgdDataTypes.UINT:
                        return DataType.UINT;

                    case EgdDataTypes.UDINT:
                        return DataType.UDINT;

                    case EgdDataTypes.ULINT:
                        return DataType.ULINT;

                    case EgdDataTypes.BYTE:
                        return DataType.BYTE;

                    case EgdDataTypes.WORD:
                        return DataType.WORD;

                    case EgdDataTypes.DWORD:
                        return DataType.DWORD;

                    case EgdDataTypes.DT:
                        return DataType.DT;

                    case EgdDataTypes.TIME:
                        return DataType.TIME;

                    case EgdDataTypes.STRING:
                        return DataType.STRING;

                    case EgdDataTypes.BINDING_CHAR:
                        return DataType.ANY;

                    default:
                        // Other values, such as BINDING_REAL, go to DataType.Parse by their enum
                        // name. A parse failure is wrapped in GEException below.
                        return DataType.Parse(egdDataType.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new GEException(BelroBex.DataTypeConversionFailure, ex, "" + egdDataType);
            }
        }

        /// <summary>
        /// Convert specified EGD data type to the appropriate data type in COM
        /// </summary>
        /// <param name="dataType">Data type to convert from</param>
        /// <returns>VarEnum that is converted to</returns>
        public static VarEnum ConvertDataTypeToVarEnum(EgdDataTypes dataType)
        {
            // Several EGD types share one COM code: BYTE and USINT give VT_UI1, DWORD and UDINT
            // give VT_UI4, UINT and WORD give VT_UI2, and DT and TIME give VT_DATE.
            // ConvertVarEnumToDataType returns only one type of each pair.
            switch (dataType)
            {
                case EgdDataTypes.BOOL:
                    return VarEnum.VT_BOOL;
                case EgdDataTypes.BYTE:
                    return VarEnum.VT_UI1;
                case EgdDataTypes.DINT:
                    return VarEnum.VT_I4;
                case EgdDataTypes.DT:
                    return VarEnum.VT_DATE;
                case EgdDataTypes.DWORD:
                    return VarEnum.VT_UI4;
                case EgdDataTypes.INT:
                    return VarEnum.VT_I2;
                case EgdDataTypes.LINT:
                    return VarEnum.VT_I8;
                case EgdDataTypes.LREAL:
                    return VarEnum.VT_R8;
                case EgdDataTypes.REAL:
                    return VarEnum.VT_R4;
                case EgdDataTypes.SINT:
                    return VarEnum.VT_I1;
                case EgdDataTypes.STRING:
                    return VarEnum.VT_BSTR;
                case EgdDataTypes.TIME: 
                    return VarEnum.VT_DATE;
                case EgdDataTypes.UDINT: 
                    return VarEnum.VT_UI4;
                case EgdDataTypes.UINT:
                    return VarEnum.VT_UI2;
                case EgdDataTypes.ULINT:
                    return VarEnum.VT_UI8;
                case EgdDataTypes.USINT:
                    return VarEnum.VT_UI1;
                case EgdDataTypes.WORD:
                    return VarEnum.VT_UI2;
                case EgdDataTypes.BINDING_CHAR:
                    return (VarEnum)0x707F;
                case EgdDataTypes.BINDING_UINT:
                    return VarEnum.VT_UINT;
                case EgdDataTypes.BINDING_REAL:
                    return VarEnum.VT_R8;
                case EgdDataTypes.BINDING_LREAL:
                    return VarEnum.VT_UINT;
                // UNDEFINED and any unlisted value give VT_EMPTY.
                default:
                    return VarEnum.VT_EMPTY;
            }
        }

        /// <summary>
        /// Convert from VarEnum to EgdDataType
        /// </summary>
        /// <param name="dataType">VarEnum to convert</param>
        /// <param name="isArray">Return argument - True/false tells whether VarEnum had array bit string</param>
        /// <returns>The EgdDataType corresponding to the VarEnum</returns>
        public static EgdDataTypes ConvertVarEnumToDataType(VarEnum dataType, out bool isArray)
        {
            // See if the array bit has been set
            // If so, then this is an array.
            if ((dataType & VarEnum.VT_ARRAY) != 0)
            {
                // The array flag is recorded before the mask below clears it, because afterwards
                // it can no longer be seen.
                isArray = true;
            }
            else
            {
                isArray = false;
            }
            // mask off the high bit - only look at the type
            // For an array of BSTR, the high bits are 0x2008.
            dataType &= ~VarEnum.VT_ARRAY;
            // After masking, each COM code maps to one EGD type: VT_UI1 to BYTE, VT_UI4 to UDINT,
            // VT_UI2 to UINT and VT_DATE to DT. Other codes, including VT_EMPTY and VT_UINT, give
            // UNDEFINED, while isArray still reports the flag.
            switch (dataType)
            {
                case VarEnum.VT_BOOL:
                    return EgdDataTypes.BOOL;
                case VarEnum.VT_UI1:
                    return EgdDataTypes.BYTE;
                case VarEnum.VT_I4:
                    return EgdDataTypes.DINT;
                case VarEnum.VT_DATE:
                    return EgdDataTypes.DT;
                case VarEnum.VT_I2:
                    return EgdDataTypes.INT;
                case VarEnum.VT_I8:
                    return EgdDataTypes.LINT;
                case VarEnum.VT_R8:
                    return EgdDataTypes.LREAL;
                case VarEnum.VT_R4:
                    return EgdDataTypes.REAL;
                case VarEnum.VT_I1:
                    return EgdDataTypes.SINT;
                case VarEnum.VT_BSTR:
                    return EgdDataTypes.STRING;
                case VarEnum.VT_UI4:
                    return EgdDataTypes.UDINT;
                case VarEnum.VT_UI2:
                    return EgdDataTypes.UINT;
                case VarEnum.VT_UI8:
                    return EgdDataTypes.ULINT;

                default:
                    return EgdDataTypes.UNDEFINED;
            }
        }

    }
}
