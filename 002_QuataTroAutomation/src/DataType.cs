using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace QuataTro.Automation
{
	/// <summary>
	/// Indicates that the Value Type is valid accross all processes and all machines. Allows DataType's properties to be safely 
	/// used between Remote Procs.  Either serialize DataType, or simply pass the Type value.
	/// </summary>
	public class DataType 
	{
        public enum FMSStandardTypes : int
        // Now located in 'client.h'
        {
            Boolean = 0x01,
            Integer8 = 0x02,
            Integer16 = 0x03,
            Integer32 = 0x04,
            Unsigned8 = 0x05,
            Unsigned16 = 0x06,
            Unsigned32 = 0x07,
            FloatingPoint = 0x08,
            VisibleString = 0x09,
            OctetString = 0x0A, /* origFMS: ASN1_OCTET_STRING  (not a valid FMS datatype at this time 9-99), this would use the OctetStringValue of the Data in FMS */
            Date = 0x0B,
            TimeOfDay = 0x0C,
            TimeDifference = 0x0D,
            BitString = 0x0E,
            TimeValue = 0x15,
        }

	  public enum Types : int
	  {
		//Note : These must remain in this order.  We are maintaining a compatible list 
		//with our previous Control App data engine.
		UNDEFINED = -1, 
		BOOL      =  1,
		INT       =  2,
		DINT      =  3,
		REAL      =  4,
		LREAL     =  5,
		UINT      =  6,
		UDINT     =  7,
		SINT      =  8,
		LINT      =  9,
		USINT     = 10,
		ULINT     = 11,
		BYTE      = 12,
		WORD      = 13,
		DWORD     = 14,
		DT        = 15,
		TIME      = 16,
		STRING    = 17,
		IPADDR    = 18,
		TOD       = 19,

		ANY_NUM   = 31,
		ANY       = 32, //Not Castable - can't assign in either direction
	  }	

		private Types m_Type;

		public Types TypeEnum
		{
			get
			{
				return m_Type;
			}
		}

	  private static Dictionary<string, int> textToCount
		 = new Dictionary<string, int>();

        public DataType(Types type)
        {
            m_Type = type;
        }

        /// <summary>
        /// A null DataType throws NullReferenceException when converted to Types.
        /// </summary>
        public static implicit operator Types(DataType value)
        {
            return value.m_Type;
        }
        public static implicit operator DataType(Types value)
        {
            return new DataType(value);
        }
        public static implicit operator DataType(int value)
        {
            return new DataType((Types)value);
        }
        /// <summary>
        /// Equality compares only the Types value, so two separate instances of the same type are
        /// equal; GetHashCode follows the same rule.
        /// </summary>
        public static bool operator ==(DataType t1, DataType t2)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(t1, null) && ReferenceEquals(t2, null))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (ReferenceEquals(t1, null) || ReferenceEquals(t2, null))
            {
                return false;
            }

            // Return true if the fields match:
            return t1.m_Type == t2.m_Type;
        }
        public static bool operator !=(DataType t1, DataType t2)
        {
            // If both are null, or both are same instance, return false.
            if (ReferenceEquals(t1, null) && ReferenceEquals(t2, null))
            {
                return false;
            }

            // If one is null, but not both, return true.
            if (ReferenceEquals(t1, null) || ReferenceEquals(t2, null))
            {
                return true;
            }

            // Return true if the fields differ:
            return !(t1.m_Type == t2.m_Type);
        }

        public override bool Equals(Object o)
        {
            if (o is DataType)
            {
                return m_Type == ((DataType)o).m_Type;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return m_Type.GetHashCode();
        }

        /// <summary>
        /// The string version uses the Enum " short strings", i.e. BOOL, REAL, etc.
        /// </summary>
        public static implicit operator string(DataType value)
        {
            return value.ToString();
        }
        /// <summary>
        /// Text that is not a type name gives UNDEFINED; Parse below throws instead, and both
        /// ignore case.
        /// </summary>
        public static implicit operator DataType(string value)
        {
            try
            {
                // Enum.Parse also accepts numbers, so "5" gives LREAL and "99" gives a DataType
                // holding 99 with no name.
                return (DataType)(Types)System.Enum.Parse(typeof(Types), value, true);
            }
            catch (ArgumentException)
            {
                return UNDEFINED;
            }
        }
        public static DataType Parse(string dtString)
        {
            // A null dtString throws NullReferenceException at ToUpper; an unknown name throws
            // ArgumentException.
            DataType dt = (DataType)(Types)System.Enum.Parse(typeof(Types), dtString.ToUpper(), /*ignoreCase:*/true);

            return dt;
        }
        public override string ToString()
        {
            return m_Type.ToString();
        }

        /// <summary>
        /// Returns a string array of valid Control App NLS Datatype names.
        /// </summary>
        /// <returns>String array of valid Control App NLS Datatype names.</returns>
        public static string[] GetNames()
        {
            // Includes UNDEFINED, ANY_NUM and ANY along with the concrete types.
            string[] names = System.Enum.GetNames(typeof(Types));
            return names;
        }

		/// <summary>
		/// Perform CAE Type to C# type conversion. Generally this is used for push to C++
		/// </summary>
		/// <returns></returns>
		public Type ConvertToSystemType()
		{
			// ANY and ANY_NUM have no case here and map to void, the same as UNDEFINED.
			Type type = typeof(void);

			switch( m_Type )
			{
				case Types.UNDEFINED:
                    type = typeof(void);
                    break;
				case Types.BOOL:	
                    type = typeof(System.Boolean);
                    break;
				case Types.REAL:	
                    type = typeof(System.Single);
                    break;
				case Types.LREAL:	
                    type = typeof(System.Double);
                    break;
				case Types.SINT:	
                    type = typeof(System.SByte);
                    break;
				case Types.INT:		
                    type = typeof(System.Int16);
                    break;
				case Types.DINT:	
                    type = typeof(System.Int32);
                    break;
				case Types.LINT:	
                    type = typeof(System.Int64);
                    break;
				case Types.USINT:	
                    type = typeof(System.Byte);
                    break;
				case Types.UINT:	
                    type = typeof(System.UInt16);
                    break;
				case Types.UDINT:	
                    type = typeof(System.UInt32);
                    break;
				case Types.ULINT:	
                    type = typeof(System.UInt64);
                    break;
				case Types.BYTE:	
                    type = typeof(System.Byte);
                    break;
				case Types.WORD:	
                    type = typeof(System.UInt16);
                    break;
				case Types.DWORD:	
                    type = typeof(System.UInt32);
                    break;
				case Types.DT:		
                    type = typeof(System.DateTime);
                    break;
				case Types.TIME:	
                    // TIME maps to TimeSpan, but ParseInvariantValue reads TIME text with
                    // XmlConvert.ToTimeSpan, so the two formats differ: "01:30:00" here, "PT1H30M"
                    // in the invariant form.
                    type = typeof(System.TimeSpan);
                    break;
				case Types.STRING:	
                    type = typeof(System.String);
                    break;
				case Types.IPADDR:	
                    // IPADDR is carried as a plain 32-bit unsigned integer, the same storage as
                    // UDINT and DWORD, which is why IsCompatible treats IPADDR and UDINT as
                    // interchangeable.
                    type = typeof(System.UInt32);
                    break;
			}
			return type;
		}

        /// <summary>
		/// Perform C# type to CAE Type conversion.
		/// </summary>
        public void ConvertFromSystemType(Type srcType)
        {
            if (srcType == null)
            {
                m_Type = Types.UNDEFINED;
                return;
            }

            switch(System.Type.GetTypeCode(srcType))
            {
                case System.TypeCode.Boolean:	
                    m_Type = Types.BOOL;		
                    break;
                // Byte maps to BYTE (hex), not USINT, so USINT -> Byte -> ConvertFromSystemType
                // comes back as BYTE; likewise WORD and DWORD come back as UINT and UDINT.
                case System.TypeCode.Byte:		
                    m_Type = Types.BYTE;		
                    break;
                case System.TypeCode.SByte:		
                    m_Type = Types.SINT;		
                    break;
                // Char has no matching control type and becomes UNDEFINED, so a round trip through
                // ConvertToSystemType gives void, not Char.
                case System.TypeCode.Char:		
                    m_Type = Types.UNDEFINED;	
                    break;
                case System.TypeCode.DateTime:	
                    m_Type = Types.DT;			
                    break;
                case System.TypeCode.Double:	
                    m_Type = Types.LREAL;		
                    break;
                case System.TypeCode.Int16:		
                    m_Type = Types.INT;			
                    break;
                case System.TypeCode.Int32:		
                    m_Type = Types.DINT;		
                    break;
                case System.TypeCode.Int64:		
                    m_Type = Types.LINT;		
                    break;
                case System.TypeCode.Single:	
                    m_Type = Types.REAL;		
                    break;
                case System.TypeCode.UInt16:	
                    m_Type = Types.UINT;		
                    break;
                case System.TypeCode.UInt32:	
                    m_Type = Types.UDINT;		
                    break;
                case System.TypeCode.UInt64:	
                    m_Type = Types.ULINT;		
                    break;
                default:
                    // TimeSpan and IPAddress have TypeCode.Object and String has its own TypeCode,
                    // so these are matched here by reference to the Type instead of in the switch
                    // above.
                    if (srcType == typeof(System.TimeSpan))
                    {
                        m_Type = Types.TIME;
                    }
                    else if (srcType == typeof(System.String))
                    {
                        m_Type = Types.STRING;
                    }
                    else if (srcType == typeof(System.Net.IPAddress))
                    {
                        m_Type = Types.IPADDR;
                    }
                    else
                    {
                        m_Type = Types.UNDEFINED;
                    }
                    break;
			}
        }

		/// <summary>
		/// The Min value returned as a locale independent string.  Use the ToLocal* methods
		/// to convert the strings to a locale dependent format.
		/// </summary>
		public string MinValue
		{
			get
			{
				switch( m_Type )
				{
					case Types.BOOL:	return bool.FalseString;
					case Types.REAL:
					case Types.ANY_NUM:
						// ANY_NUM reports the Single range although ParseValue parses ANY_NUM as
						// Double, so a parsed ANY_NUM can lie outside the range reported here.
						return System.Single.MinValue.ToString();

					// LREAL limits are ±1.6976931348623157e+308, not Double.MaxValue
					// (1.7976931348623157e+308); keep this in step with MaxValue and the AsDouble
					// properties.
					case Types.LREAL:	return (-1.6976931348623157e+308).ToString();
					case Types.SINT:
						{
							sbyte value = SByte.MinValue;
							return value.ToString();
						}
					case Types.INT:
						{
							short value = Int16.MinValue;
							return value.ToString();
						}
					case Types.DINT:	return System.Int32.MinValue.ToString();
					case Types.LINT:	return Int64.MinValue.ToString();
					case Types.USINT:
						{
							byte value = Byte.MinValue;
							return value.ToString();
						}
					case Types.UINT:
						{
							UInt16 value = UInt16.MinValue;
							return value.ToString();
						}
					case Types.UDINT:	
						{
							UInt32 value = 0;
							return value.ToString();
						}
					case Types.ULINT:	return UInt64.MinValue.ToString();
					case Types.BYTE:
						{
							byte value = Byte.MinValue;
							// BYTE, WORD and DWORD limits are written in hex ("0", "FF", "FFFF",
							// "FFFFFFFF") to match how ParseValue reads those types with
							// NumberStyles.HexNumber.
							return value.ToString("X");
						}
					case Types.WORD:
						{
							UInt16 value = UInt16.MinValue;
							return value.ToString("X");
						}
					case Types.DWORD:
						{
							UInt32 value = 0;
							return value.ToString("X");
						}
					case Types.DT:
						{
							DateTime value = DateTime.MinValue;
							// Plain ToString() uses the current culture, so these date and time
							// limits come out in local format; only the integer ones are culture
							// neutral in practice.
							return value.ToString();
						}
					case Types.TIME:
						{
							TimeSpan value = TimeSpan.MinValue;
							return value.ToString();
						}
					// IPADDR limits are given in hex, while ParseValue and ParseInvariantValue
					// read IPADDR as decimal, so the text "FFFFFFFF" from MaxValue cannot be
					// parsed back as an IPADDR.
					case Types.IPADDR: return (0u).ToString("X");
				}
				// UNDEFINED, STRING and ANY have no limits and give an empty string.
				return "";
			}
		}

		/// <summary>
		/// The Max value returned as a locale independent.  Use the ToLocal* methods
		/// to convert the strings to a locale dependent format.
		/// </summary>
		public string MaxValue
		{
			get
			{
				switch( m_Type )
				{
					case Types.BOOL:	return bool.TrueString;
					case Types.REAL:
					case Types.ANY_NUM:
						return System.Single.MaxValue.ToString();

					case Types.LREAL:	return (1.6976931348623157e+308).ToString();
					case Types.SINT:
						{
							sbyte value = SByte.MaxValue;
							return value.ToString();
						}
					case Types.INT:
						{
							short value = Int16.MaxValue;
							return value.ToString();
						}
					case Types.DINT:	return System.Int32.MaxValue.ToString();
					case Types.LINT:	return Int64.MaxValue.ToString();
					case Types.USINT:
						{
							byte value = Byte.MaxValue;
							return value.ToString();
						}
					case Types.UINT:
						{
							UInt16 value = UInt16.MaxValue;
							return value.ToString();
						}
					case Types.UDINT:	
						{
							UInt32 value = UInt32.MaxValue;
							return value.ToString();
						}
					case Types.ULINT:	return UInt64.MaxValue.ToString();
					case Types.BYTE:
						{
							byte value = Byte.MaxValue;
							return value.ToString("X");
						}
					case Types.WORD:
						{
							UInt16 value = UInt16.MaxValue;
							return value.ToString("X");
						}
					case Types.DWORD:
						{
							UInt32 value = UInt32.MaxValue;
							return value.ToString("X");
						}
					case Types.DT:
						{
							DateTime value = DateTime.MaxValue;
							return value.ToString();
						}
					case Types.TIME:
						{
							TimeSpan value = TimeSpan.MaxValue;
							return value.ToString();
						}
					case Types.IPADDR:
                        return UInt32.MaxValue.ToString("X");
				}
				return "";
			}
		}


        /// <summary>
        /// The max value as a double.
        /// </summary>
        public double MaxValueAsDouble
        {
            get
            {
                switch(m_Type)
                {
                    case Types.BOOL:	return 1.0;
                    case Types.REAL:
                    case Types.ANY_NUM:
                        return System.Single.MaxValue;
                    case Types.LREAL:	return 1.6976931348623157e+308;
                    case Types.SINT:
                        return SByte.MaxValue;
                    case Types.INT:
                        return Int16.MaxValue;
                    case Types.DINT:	return System.Int32.MaxValue;
                    case Types.LINT:	return Int64.MaxValue;
                    case Types.USINT:
                        return Byte.MaxValue;
                    case Types.UINT:
                        return UInt16.MaxValue;
                    case Types.UDINT:	
                        return UInt32.MaxValue;
                    case Types.ULINT:	return UInt64.MaxValue;
                    case Types.BYTE:
                        return Byte.MaxValue;
                    case Types.WORD:
                        return UInt16.MaxValue;
                    case Types.DWORD:
                        return UInt32.MaxValue;
                    case Types.DT:
						{
							return DateTime.MaxValue.Ticks;
						}
                    case Types.TIME:
						{
							return TimeSpan.MaxValue.Ticks;
						}
                    case Types.IPADDR:
                        return UInt32.MaxValue;
                }
                // Types without a numeric range (STRING, ANY, UNDEFINED) report 1.0 as the maximum
                // and 0 as the minimum, the same as BOOL.
                return 1.0;
            }
        }


        /// <summary>
        /// The min value as a double.
        /// </summary>
        public double MinValueAsDouble
        {
            get
            {
                switch(m_Type)
                {
                    case Types.BOOL:	return 0.0;
                    case Types.REAL:
                    case Types.ANY_NUM:
                        return System.Single.MinValue;
                    case Types.LREAL:	return -1.6976931348623157e+308;
                    case Types.SINT:
                        return SByte.MinValue;
                    case Types.INT:
                        return Int16.MinValue;
                    case Types.DINT:	return System.Int32.MinValue;
                    case Types.LINT:	return Int64.MinValue;
                    case Types.USINT:
                        return 0.0;
                    case Types.UINT:
                        return 0d;
                    case Types.UDINT:	
                        return 0d;
                    case Types.ULINT:	return 0d;
                    case Types.BYTE:
                        return 0d;
                    case Types.WORD:
                        return 0d;
                    case Types.DWORD:
                        return 0d;
                    case Types.DT:
						{
							return DateTime.MinValue.Ticks;
						}
                    case Types.TIME:
						{
							return TimeSpan.MinValue.Ticks;
						}
                    case Types.IPADDR:
                        return 0d;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Uses current locale to parse the value.  Valid strings may be exported
        /// using the ToLocalString methods.
        /// </summary>
        public object ParseValue(string sValue)
        {
            if (sValue == null)
                sValue = "";
            sValue = sValue.Trim();
            // An empty or blank numeric entry counts as zero, so clearing a numeric field gives 0
            // instead of a format error.
            if (sValue == "" && IsNumeric)
            {
                sValue = "0";
            }
            // If the locale decimal is not '.', but it occurs only 
            // as part of the LAST item, then try to remove it and
            // all trailing zeros.
            switch(m_Type)
            {
                case Types.INT:
                case Types.DINT:
                case Types.UINT:
                case Types.UDINT:
                case Types.SINT:
                case Types.LINT:
                case Types.USINT:
                case Types.ULINT:
                case Types.BYTE:
                case Types.WORD:
                case Types.DWORD:
                    {
                        // Integer text may carry a decimal part of zeros only, e.g. with a ","
                        // separator "12,000" becomes "12" and parses; "12,5" becomes "12,5", which
                        // Int32.Parse rejects with a format error.
                        string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        if (sValue.IndexOf(sep) != -1 && sValue.IndexOf(sep) == sValue.LastIndexOf(sep))
                        {
                            // TrimEnd('0') runs first, so "10," stays "10"; on "100" without a
                            // separator this branch is skipped and the zeros stay.
                            sValue = sValue.TrimEnd('0').TrimEnd(sep[0]);
                        }
                    }
                    break;
            }
            

            try
            {
                switch(m_Type)
                {
                    case Types.UNDEFINED:
                        throw new GEException(CommonExceptionResources.UndefinedDataType);
                    case Types.BOOL:
                        if (String.Compare(sValue, "True", true) == 0)
                        {
                            return true;
                        }
                        else if (String.Compare(sValue, "False", true) == 0)
                        {
                            return false;
                        }
                        else
                        {
                            // Any other BOOL text must be the number 0 or 1; "2" gives
                            // OutOfBoolRange and "-1" overflows UInt16, which the
                            // OverflowException handler also reports as OutOfBoolRange.
                            UInt16 val = UInt16.Parse(sValue);
                            if (val <= 1)
                            {
                                bool valBool = true;
                                if (val == 0)
                                {
                                    valBool = false;
                                }
                                return valBool;
                            }
                            else
                            {
                                throw new GEException(CommonExceptionResources.OutOfBoolRange);
                            }
                        }
                    case Types.REAL:
                        return Single.Parse(sValue);
                    case Types.LREAL:
                        return Double.Parse(sValue);
                    case Types.SINT:
                        return SByte.Parse(sValue);
                    case Types.INT:
                        return Int16.Parse(sValue);
                    case Types.DINT:
                        return Int32.Parse(sValue);
                    case Types.LINT:
                        return Int64.Parse(sValue);
                    case Types.USINT:
                        return Byte.Parse(sValue);
                    case Types.UINT:
                        return UInt16.Parse(sValue);
                    case Types.UDINT:
                        return UInt32.Parse(sValue);
                    case Types.ULINT:
                        return UInt64.Parse(sValue);
                    case Types.BYTE:
                        // BYTE, WORD and DWORD take hex digits without a "0x" prefix in the local
                        // format, e.g. "FF" gives 255, while ParseInvariantValue reads the same
                        // types as decimal.
                        return Byte.Parse(sValue, NumberStyles.HexNumber);
                    case Types.WORD:
                        return UInt16.Parse(sValue, NumberStyles.HexNumber);
                    case Types.DWORD:
                        return UInt32.Parse(sValue, NumberStyles.HexNumber);
                    case Types.DT:
                        return DateTime.Parse(sValue);
                    case Types.TIME:
                        return TimeSpan.Parse(sValue);
                    case Types.STRING:
                        return sValue;
                    case Types.IPADDR:
                        // IPADDR is parsed as a decimal unsigned integer, not dotted notation.
                        return UInt32.Parse(sValue);
                    case Types.ANY:
                        return sValue;
                    case Types.ANY_NUM:
                        return Double.Parse(sValue);
                    default:
                        throw new TalbeDex("An unknown DataType was encountered");
                }
            }
            catch (FormatException ex)
            {
                // Only FormatException and OverflowException are wrapped; other parse errors and
                // the GEException thrown above reach the caller unchanged.
                throw new GEException(CommonExceptionResources.InvalidFormat, ex, this.m_Type.ToString());
            }
            catch (OverflowException ex)
            {
                if (m_Type == Types.BOOL)
                    throw new GEException(CommonExceptionResources.OutOfBoolRange, ex);

                throw new GEException(CommonExceptionResources.OutOfRange, ex, this.m_Type.ToString(), MinValue, MaxValue);
            }
        }

		/// <summary>
		/// Return a string representation of a value without any unit of measure
		/// information.  This method export the string using the current locales so it cannot
		/// be used to persistantly export strings for later import on machines with a different
		/// Locale.
		/// </summary>
		/// <param name="val">Value to convert</param>
		/// <returns>String value</returns>
		public string ValueToString(object val)
		{
			if (val == null)
			{
				throw new ArgumentNullException("val","Argument val cannot be null");
			}
			
            // The output format follows the runtime type of val, not this DataType; only Byte,
            // UInt16 and UInt32 check m_Type, to write BYTE, WORD and DWORD in hex.
            TypeCode typeCode = Type.GetTypeCode(val.GetType());

			switch(typeCode)
			{
				case TypeCode.Boolean: return ((bool)val).ToString();
				case TypeCode.Single: return ((Single)val).ToString();
				case TypeCode.Double: return ((Double)val).ToString();
				case TypeCode.SByte: return ((sbyte)val).ToString();
				case TypeCode.Int16: return ((Int16)val).ToString();
				case TypeCode.Int32: return ((Int32)val).ToString();
				case TypeCode.Int64: return ((Int64)val).ToString();
				case TypeCode.Byte:
					{
						if (m_Type == Types.BYTE)
						{
							Byte newVal = (Byte)val;
							return newVal.ToString("X");
						}
						else
						{
							Byte newVal = (Byte)val;
							return newVal.ToString();
						}
					}				
				case TypeCode.UInt16:
					{
						if (m_Type == Types.WORD)
						{
							UInt16 newVal = (UInt16)val;
							return newVal.ToString("X");
						}
						else
						{
							UInt16 newVal = (UInt16)val;
							return newVal.ToString();
						}
					}
				case TypeCode.UInt32:
					{
						if (m_Type == Types.DWORD)
						{
							UInt32 newVal = (UInt32)val;
							return newVal.ToString("X");
						}
						else
						{
							UInt32 newVal = (UInt32)val;
							return newVal.ToString();
						}
					}
				case TypeCode.UInt64: return ((UInt64)val).ToString();
				case TypeCode.DateTime: return ((DateTime)val).ToString();
				case TypeCode.String: return (string)val;

        // Need to handle special cases for TimeSpan, which cannot be represented as one of the TypeCodes
        default:
          // TimeSpan has TypeCode.Object, and so does any other class or struct, so this check
          // passes for every such value and the cast below throws InvalidCastException for
          // anything that is not a TimeSpan.
          if (Type.GetTypeCode(typeof(System.TimeSpan)) == typeCode)
            return ((System.TimeSpan)val).ToString();
          else
          {
            throw new TalbeDex("An unsupported system data type was encountered");
          }
			}
		}

        //! Mar 9, 2005 : Use XmlConvert to parse all the basic Enum types.
        // Previously the DT / Time types would work --- however 
        //1)Integers could contain leading or trailing zeros --- AND
        //2)Floats could contain "trailing zeros, and InvariantCulture formatting".
        // A good example of this is to export a 1.99 string, then parse it with Locale of German.
        // It will result in a value of 199.00 (because the . [InvariantDecimal] is considered a 
        // Thousand separator) and the "trailing-zeros" are removed by standard string formatting.
        // This is consistent with how the VB code works.
        public object ParseInvariantValue(string sValue)
        {
            if (sValue == null)
                sValue = "";
            sValue = sValue.Trim();


            // We need to accept user input like: "" and -- evaluate it to false. Otherwise
            // genie throws user an error.
            if (sValue == "" && IsNumeric)
            {
                sValue = "0";
            }


            switch(m_Type)
            {
                case Types.INT:
                case Types.DINT:
                case Types.UINT:
                case Types.UDINT:
                case Types.SINT:
                case Types.LINT:
                case Types.USINT:
                case Types.ULINT:
                case Types.BYTE:
                case Types.WORD:
                case Types.DWORD:
                    {
                        // Same trailing-zero rule as in ParseValue but with the invariant "."
                        // separator, e.g. "42.00" becomes "42".
                        int indexL = sValue.IndexOf(m_InvarientDecimalSeparator);
                        if (indexL != -1)
                        {
                            int indexR = sValue.LastIndexOf(m_InvarientDecimalSeparator);
                            if (indexL == indexR)
                            {
                                sValue = sValue.TrimEnd('0').TrimEnd(m_InvarientDecimalSeparator[0]);
                            }
                        }
                    }
                    break;
            }
            try
            {
                switch(m_Type)
                {
                    case Types.UNDEFINED:
                        throw new GEException(CommonExceptionResources.UndefinedDataType);
                    case Types.BOOL:
                        {
                            //! Use 0 as a false string.
                            if (string.CompareOrdinal(sValue, "0") == 0)
                            {
                                return false;
                            }
                            string sBoolVal = sValue.ToLowerInvariant();
                            if (string.CompareOrdinal(sBoolVal, "false") == 0)
                            {
                                return false;
                            }
                            else if (string.CompareOrdinal(sBoolVal, "true") == 0)
                            {
                                return true;
                            }
                            else if (string.CompareOrdinal(sBoolVal, "1") == 0)
                            {
                                return true;
                            }
                            else if (sValue == "")
                            {
                                return false;
                            }
                            else if (string.CompareOrdinal(sBoolVal, "no") == 0)
                            {
                                return false;
                            }
                            else if (string.CompareOrdinal(sBoolVal, "yes") == 0)
                            {
                                return true;
                            }
                            else 
                            {
                                // Any other BOOL text must be a whole number; "01" is taken as 1
                                // and gives true, "2" gives OutOfBoolRange.
                                UInt16 val = XmlConvert.ToUInt16(sValue);
                                if (val <= 1)
                                {
                                    bool valBool = true;
                                    if (val == 0)
                                    {
                                        valBool = false;
                                    }
                                    return valBool;
                                }
                                else
                                {
                                    throw new GEException(CommonExceptionResources.OutOfBoolRange);
                                }
                            }   
                        }
                    case Types.REAL:
                        {
                            try
                            {                                
                                // Invariant number text is tried first; XmlConvert is the fallback
                                // so XML forms such as "INF" and "-INF" are read as well.
                                return System.Convert.ToSingle(sValue,
                                    NumberFormatInfo.InvariantInfo);
                            }
                            catch (FormatException)
                            {
                                return System.Xml.XmlConvert.ToSingle(sValue);
				            }
                        }
                    case Types.LREAL:
                        {
                            try
                            {
                                return System.Convert.ToDouble(sValue,
                                                NumberFormatInfo.InvariantInfo);
                            }
                            catch (FormatException)
                            {
                                return System.Xml.XmlConvert.ToDouble(sValue);
                            }
                        }
                    case Types.SINT:
                        return XmlConvert.ToSByte(sValue);
                    case Types.INT:
                        return XmlConvert.ToInt16(sValue);
                    case Types.DINT:
                        return XmlConvert.ToInt32(sValue);
                    case Types.LINT:
                        return XmlConvert.ToInt64(sValue);
                    case Types.USINT:
                        return XmlConvert.ToByte(sValue);
                    case Types.UINT:
                        return XmlConvert.ToUInt16(sValue);
                    case Types.UDINT:
                        return XmlConvert.ToUInt32(sValue);
                    case Types.ULINT:
                        return XmlConvert.ToUInt64(sValue);
                    case Types.BYTE:
                        // BYTE, WORD and DWORD are read as decimal here, unlike ParseValue, which
                        // reads them as hex.
                        return XmlConvert.ToByte(sValue);
                    case Types.WORD:
                        return XmlConvert.ToUInt16(sValue);
                    case Types.DWORD:
                        return XmlConvert.ToUInt32(sValue);
                    case Types.DT:
                        {
                            // sValue is never empty here, because BOOL and all non-numeric types
                            // skip the earlier empty check but DT is reached with "" only if it is
                            // not numeric; empty DT text gives DateTime.MinValue.
                            if (sValue == "")
                            {
                                return DateTime.MinValue;
                            }
                            DateTime dt;
                            // DateTime.TryParse uses the current culture; text it rejects falls
                            // back to XmlConvert, which reads ISO 8601 as UTC.
                            if (DateTime.TryParse(sValue, out dt))
                            {
                                return dt;
                            }
                            else
                            {
                                //Youcan return a DateTime instance in UTC by using the optional XmlDateTimeSerializationMode enumeration.
                                DateTime convertedDate = System.Xml.XmlConvert.ToDateTime(sValue,XmlDateTimeSerializationMode.Utc);

                                return convertedDate;
                            }
                        }
                    case Types.TIME:
                        {
                            // Empty TIME text gives TimeSpan.MinValue, the same value MinValue
                            // reports for TIME.
                            if (sValue == "")
                            {
                                return TimeSpan.MinValue;
                            }
                            TimeSpan timeVal = XmlConvert.ToTimeSpan(sValue);
                            return timeVal;
                        }
                    case Types.STRING:
                        return sValue;
                    case Types.IPADDR:
                        return XmlConvert.ToUInt32(sValue);
                    case Types.ANY_NUM:
                        if (sValue == "")
                        {
                            sValue = "0";
                        }
                        // ANY_NUM is returned as Single here but as Double from ParseValue, so the
                        // two parsers give different runtime types for the same DataType.
                        return XmlConvert.ToSingle(sValue);
                    case Types.ANY:
                        if (sValue == "")
                        {
                            sValue ="0";
                        }
                        else
                        {
                            string sLower = sValue.ToLowerInvariant();
                            // Format 'ANY' variables appropriately for C++.  C++ uses both 1/0 and yes/no staements.
                            // When ANY is converted to a "float" 0.0 is still considered FALSE in C++.
                            if (string.CompareOrdinal(sLower, "true") == 0)
                            {
                                // ANY text "true"/"false" becomes 1.0/0 so it reads as a number;
                                // any other non-numeric text gives a format error, and an ANY
                                // value always comes back as Single.
                                sValue = "1.0";
                            }
                            else if (string.CompareOrdinal(sLower, "false") == 0)
                            {
                                sValue = "0";
                            }
                        }
                        return XmlConvert.ToSingle(sValue);	//It's value was not set before but defaults to 0.
                    default:
                        throw new TalbeDex("An unknown DataType was encountered");
                }
            }
            catch (FormatException ex)
            {
                if (m_Type == Types.DT)
                {
                    // The DT error message shows the current UTC time as an example of the
                    // accepted XML date format.
                    string s = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
                    throw new GEException(CommonExceptionResources.InvalidFormatDateTime, 
                        ex, sValue, this.m_Type.ToString(), s);
                }

                throw new GEException(CommonExceptionResources.InvalidFormat2, 
                    ex, sValue, this.m_Type.ToString());
            }
            catch (OverflowException ex)
            {
                if (m_Type == Types.BOOL)
                    throw new GEException(CommonExceptionResources.OutOfBoolRange, ex);

                throw new GEException(CommonExceptionResources.OutOfRange, ex, this.m_Type.ToString(), MinValue, MaxValue);
            }
        }


        /// <summary>
        /// This is a variant of the ValueToString function that uses Invariant Culture.  This method is to be used (preferably over ValueToString) when trying 
        /// to write data to domain object formats (which are pervasive as of Control App 7.0). Read the MSDN documentation on XmlConvert, 
        /// DateTime.ToString, and ToString for more information.
        /// </summary>
        /// <param name="val">The val.</param>
        /// <returns></returns>
        public static string ValueToInvariantString(object val)
        {
            if (val == null)
            {
                // CheckForNullArgument is expected to throw on null; the next line relies on it.
                GEException.CheckForNullArgument(val, "val");
            }				
            TypeCode typeCode = Type.GetTypeCode(val.GetType());

            switch(typeCode)
            {
                case TypeCode.Boolean: return XmlConvert.ToString((bool) val);
                case TypeCode.Single: return XmlConvert.ToString((Single) val);
                case TypeCode.Double: return XmlConvert.ToString((Double) val);
                case TypeCode.SByte: return XmlConvert.ToString((sbyte) val);
                case TypeCode.Int16: return XmlConvert.ToString((Int16) val);
                case TypeCode.Int32: return XmlConvert.ToString((Int32) val);
                case TypeCode.Int64: return XmlConvert.ToString((Int64) val);
                case TypeCode.Byte: return XmlConvert.ToString((byte) val);
                case TypeCode.UInt16: return XmlConvert.ToString((UInt16) val);
                case TypeCode.UInt32: return XmlConvert.ToString((UInt32) val);
                case TypeCode.UInt64: return XmlConvert.ToString((UInt64) val);
                // Dates are written as UTC ISO 8601 text, the form the XmlConvert fallback in
                // ParseInvariantValue reads back.
                case TypeCode.DateTime: return XmlConvert.ToString((DateTime) val,XmlDateTimeSerializationMode.Utc);
                case TypeCode.String: return (string) val;

                // Need to handle special cases for TimeSpan, which cannot be represented as one of the TypeCodes
                default:
                    // As in ValueToString, every TypeCode.Object value reaches this branch, and
                    // only a TimeSpan passes the cast.
                    if (Type.GetTypeCode(typeof(System.TimeSpan)) == typeCode)
                        return XmlConvert.ToString((System.TimeSpan) val);
                    else 
                    {
                        throw new TalbeDex("An unsupported system data type was encountered");
                    }
            }
        }

        // Converts a Value from one invariant string to another invariant string. Throws IllegalConversionException
        // if conversion cannot be made.
        public string ValueStringToInvariantString(string val)
        {
            // The input is read with the current culture by ParseValue and written back in the
            // invariant format, so it converts local text to invariant text, not invariant to
            // invariant.
            return ValueToInvariantString(ParseValue(val));
        }

        /// <summary>
        /// Converts a  Value from one invariant string to another invariant string. Throws IllegalConversionException
        /// if conversion cannot be made.
        /// </summary>
        /// <param name="val">The val.</param>
        /// <returns></returns>
        public string ValueInvariantStringToString(string val)
        {
            // The reverse of ValueStringToInvariantString: invariant text is read, then written
            // with the current culture.
            return ValueToString(ParseInvariantValue(val));
		}

		/// <summary>
		/// Perform inpreter Value To C# type value
		/// Note : The type of the value created converted to the type is based on the DataType of this instance,
		/// not the DataType of the object passed in.  if the user supplied invalid values, like 2^31 for a USINT
		/// then an exception is thrown.
		/// </summary>
		/// <param name="o">inpreter value</param>
		/// <returns>C# typed value</returns>
		public object ObjectToValue(object o)
		{
             // A null o fails the "is" test and then throws NullReferenceException at o.GetType().
             if (o is IConvertible)
			{
				// ToType with the target from ConvertToSystemType throws InvalidCastException or
				// OverflowException for values that do not fit, e.g. 300 for USINT; UNDEFINED and
				// ANY map to void and cannot be converted.
				return ((IConvertible)o).ToType(ConvertToSystemType(), System.Globalization.CultureInfo.InvariantCulture);
			}
            else if (typeof(System.TimeSpan) == o.GetType()) 
            {
				//The is supported for the Configuration Parameter URL.  The Configuration Parameter system does this!
				return ((System.TimeSpan)o).ToString();
			}
			else
			{
                // A value that is neither IConvertible nor a TimeSpan gives 0.0, not an error.
                return 0.0;
			}
		}

		/// <summary>
		/// Convert an image of a simple numeric value into a double value.
		/// Can handle anything that implments IConvertable as uninque
		/// interface.
		/// </summary>
		/// <param name="val">Value to convert</param>
		/// <returns>String value</returns>
		public static double NumericValueToDouble(object val)
		{
			if (val == null)
			{
				throw new ArgumentNullException("val","Argument val cannot be null");
			}
			try
			{
				return ((System.IConvertible)val).ToDouble(System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
				// Any value that cannot become a double, such as non-numeric text or a
				// non-IConvertible object, gives 0.0.
				return 0.0;
			}
		}


		/// <summary>
		/// Use to determine if the underlying type is numeric.  This is
		/// used for math functions and assignment. If not Numeric then
		/// the this type can be fairly safely cast to a string.
		/// </summary>
		public bool IsNumeric
		{
			get
			{
				// When is an object Numeric?
				return ( m_Type != Types.STRING
					&& m_Type != Types.BOOL
					&& m_Type != Types.ANY
					&& m_Type != Types.DT 
					&& m_Type != Types.TIME
					&& m_Type != Types.UNDEFINED);
			}
		}

        // Returns true if the passed DataType is compatible with this one
        public virtual bool IsCompatible(DataType dataType)
        {
            // This is same type
            if (m_Type == dataType) return true;

            // One is type ANY
            if ( m_Type == Types.ANY || dataType == Types.ANY) return true;
            
            //Some special legacy cases for implicit typecasting.
            //One is type ANY_NUM
            if ( m_Type == Types.ANY_NUM)
            {
                // ANY_NUM matches every numeric type, including IPADDR and the hex types, but not
                // BOOL, DT or TIME.
                if (dataType.IsNumeric)
                {
                    return true;
                }
            }
            else if (dataType == Types.ANY_NUM)
            {
                if (IsNumeric)
                {
                    return true;
                }
            }

			//IpAddr are UDINTs
            if (m_Type == Types.IPADDR)
            {
                if (dataType == Types.UDINT)
                {
                    return true;
                }
            }
            else if (m_Type == Types.UDINT)
            {
                if (dataType == Types.IPADDR)
                {
                    return true;
                }
            }
            return false;
        }


		/// <summary>
		/// Returns the size of the data stored in bytes.
		/// -1 means dynamic.
		/// </summary>
		public short SizeOf()
		{
			short size = -1;

			switch( m_Type )
			{
				case Types.UNDEFINED:
					size = -1;
					break;
				case Types.BOOL:	
					size = 1;
					break;
				case Types.REAL:	
					size = 4;
					break;
				case Types.LREAL:	
					size = 8;
					break;
				case Types.SINT:	
					size = 1;
					break;
				case Types.INT:		
					size = 2;
					break;
				case Types.DINT:	
					size = 4;
					break;
				case Types.LINT:	
					size = 8;
					break;
				case Types.USINT:	
					size = 1;
					break;
				case Types.UINT:	
					size = 2;
					break;
				case Types.UDINT:	
					size = 4;
					break;
				case Types.ULINT:	
					size = 8;
					break;
				case Types.BYTE:	
					size = 1;
					break;
				case Types.WORD:	
					size = 2;
					break;
				case Types.DWORD:	
					size = 4;
					break;
				case Types.DT:		
					// DT and TIME take their size from TimeSpec.NumBytes, while BitLength uses a
					// fixed 8 bytes for both.
					size = TimeSpec.NumBytes;
					break;
				case Types.TIME:	
					size = TimeSpec.NumBytes;
					break;
				case Types.STRING:	
					// -1 marks a size that is not fixed: STRING, ANY_NUM, ANY and UNDEFINED.
					size = -1;
					break;
				case Types.IPADDR:
					size = 4;
					break;
                case Types.ANY_NUM:
                    size = -1;
                    break;
                case Types.ANY:
                    size = -1;
                    break;
			}
			return size;
		}


        /// <summary>
        /// Gets the number of bits that are used to represent the enumeration.
        /// </summary>
        /// <value>The bit length.</value>
        public static int BitLength(DataType dtype)
        {
            // The result is byteLen * 8 + bitLen: BOOL gives 0 * 8 + 1 = 1, DINT gives 4 * 8 + 0 =
            // 32, and UNDEFINED or an unknown type gives -1.
            short bitLen = 0;
            short byteLen = 0;

            switch(dtype.TypeEnum)
            {
                case Types.UNDEFINED:
                    bitLen = -1;
                    break;
                case Types.BOOL:	
                    byteLen = 0; //(1/8 byte)
                    bitLen = 1;
                    break;
                case Types.REAL:	
                    byteLen = 4;
                    break;
                case Types.LREAL:	
                    byteLen = 8;
                    break;
                case Types.SINT:	
                    byteLen = 1;
                    break;
                case Types.INT:		
                    byteLen = 2;
                    break;
                case Types.DINT:	
                    byteLen = 4;
                    break;
                case Types.LINT:	
                    byteLen = 8;
                    break;
                case Types.USINT:	
                    byteLen = 1;
                    break;
                case Types.UINT:	
                    byteLen = 2;
                    break;
                case Types.UDINT:	
                    byteLen = 4;
                    break;
                case Types.ULINT:	
                    byteLen = 8;
                    break;
                case Types.BYTE:	
                    byteLen = 1;
                    break;
                case Types.WORD:	
                    byteLen = 2;
                    break;
                case Types.DWORD:	
                    byteLen = 4;
                    break;
                case Types.DT:		
                    byteLen = 8;
                    break;
                case Types.TIME:	
                    byteLen = 8;
                    break;
                case Types.STRING:	
                    // STRING counts as one byte, 8 bits, per character; the array overload
                    // multiplies it by the string length.
                    byteLen = 1;
                    break;
                case Types.IPADDR:
                    byteLen = 4;
                    break;
                default:
                    // ANY and ANY_NUM fall here and give -1, unlike SizeOf, which also gives -1
                    // for them.
                    bitLen = -1;
                    break;
            }
            return (byteLen * 8) + bitLen;
        }

        /// <summary>
        /// Bits the length.
        /// </summary>
        /// <param name="dtype">The dtype.</param>
        /// <param name="arrayLen">Length of the array.</param>
        /// <returns></returns>
        public static int BitLength(DataType dtype, int arrayLen)
        {
            int bitLength = BitLength(dtype);
            // arrayLen of 0 or less means a single element, so the bit length is not multiplied; a
            // -1 result is multiplied too, e.g. UNDEFINED with arrayLen 3 gives -3.
            if (arrayLen > 0)
            {
                bitLength = bitLength * arrayLen;
            }
            return bitLength;
        }

        /// <summary>
        /// InvariantCompile mode decimal references. 
        /// </summary>
        private static string m_InvarientDecimalSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

        // These values are used to convert our value from the old DataType
        // enum, to the Object and c++ objects.
        // Presumably this won't happen for long.

        /// <summary>
        /// An un-named type.
        /// </summary>
        public static DataType UNDEFINED = (DataType)Types.UNDEFINED;
        /// <summary>
        /// These are shared mutable instances; ConvertFromSystemType changes m_Type in place, so
        /// calling it on one of them changes it for every user.
        /// </summary>
        public static DataType BOOL = (DataType)Types.BOOL;
        public static DataType REAL = (DataType)Types.REAL; 
        public static DataType LREAL = (DataType)Types.LREAL; 
        public static DataType SINT = (DataType)Types.SINT; 
        public static DataType INT = (DataType)Types.INT; 
        public static DataType DINT = (DataType)Types.DINT; 
        public static DataType LINT = (DataType)Types.LINT; 
        public static DataType USINT = (DataType)Types.USINT; 
        public static DataType UINT = (DataType)Types.UINT; 
        public static DataType UDINT = (DataType)Types.UDINT; 
        public static DataType ULINT = (DataType)Types.ULINT; 
        public static DataType BYTE = (DataType)Types.BYTE; 
        public static DataType WORD = (DataType)Types.WORD; 
        public static DataType DWORD = (DataType)Types.DWORD; 
        public static DataType DT = (DataType)Types.DT; 
        public static DataType TIME = (DataType)Types.TIME; 
        public static DataType STRING = (DataType)Types.STRING; 
        public static DataType IPADDR = (DataType)Types.IPADDR; 
        public static DataType ANY = (DataType)Types.ANY; 
        public static DataType ANY_NUM = (DataType)Types.ANY_NUM; 


		public static DataType ConvertVarEnumToDataType(System.Runtime.InteropServices.VarEnum dataType, out bool isArray)
		{
			// VT_ARRAY is a flag bit added to the element type, so VT_ARRAY | VT_I4 gives a DINT
			// with isArray set.
			if ((dataType & System.Runtime.InteropServices.VarEnum.VT_ARRAY) == 0)
			{
				isArray = false;
			}
			else
			{
				isArray = true;
			}

			//Mask off the array flag
			dataType &= ~System.Runtime.InteropServices.VarEnum.VT_ARRAY;

			switch (dataType)
			{
				case System.Runtime.InteropServices.VarEnum.VT_BOOL:
					return DataType.BOOL;
				// VT_UI1 maps to BYTE (hex), not USINT; VT_UI2, VT_UI4 and VT_UI8 map to the
				// decimal unsigned types.
				case System.Runtime.InteropServices.VarEnum.VT_UI1:
					return DataType.BYTE;
				case System.Runtime.InteropServices.VarEnum.VT_I4:
					return DataType.DINT;
				case System.Runtime.InteropServices.VarEnum.VT_DATE:
					return DataType.DT;
				case System.Runtime.InteropServices.VarEnum.VT_I2:
					return DataType.INT;
				case System.Runtime.InteropServices.VarEnum.VT_I8:
					return DataType.LINT;
				case System.Runtime.InteropServices.VarEnum.VT_R8:
					return DataType.LREAL;
				case System.Runtime.InteropServices.VarEnum.VT_R4:
					return DataType.REAL;
				case System.Runtime.InteropServices.VarEnum.VT_I1:
					return DataType.SINT;
				case System.Runtime.InteropServices.VarEnum.VT_BSTR:
					return DataType.STRING;
				case System.Runtime.InteropServices.VarEnum.VT_UI4:
					return DataType.UDINT;
				case System.Runtime.InteropServices.VarEnum.VT_UI2:
					return DataType.UINT;
				case System.Runtime.InteropServices.VarEnum.VT_UI8:
					return DataType.ULINT;
			}

			// Variant types not listed here, such as VT_VARIANT or VT_DECIMAL, give UNDEFINED.
			return DataType.UNDEFINED;
		}

		public static DataType FromFMSType(DataType.FMSStandardTypes fmsType)
		{
			switch( fmsType )
			{
					// Now located in 'client.h'
				case DataType.FMSStandardTypes.Boolean:
					return DataType.BOOL;
				case DataType.FMSStandardTypes.Integer8:
					return DataType.SINT;
				case DataType.FMSStandardTypes.Integer16:
					return DataType.INT;
				case DataType.FMSStandardTypes.Integer32:
					return DataType.DINT;
				// Unsigned8 maps to UINT, a 16-bit type, not USINT.
				case DataType.FMSStandardTypes.Unsigned8:
					return DataType.UINT;
				case DataType.FMSStandardTypes.Unsigned16:
					return DataType.UINT;
				case DataType.FMSStandardTypes.Unsigned32:
					return DataType.UDINT;
				case DataType.FMSStandardTypes.FloatingPoint:
					return DataType.REAL;
				case DataType.FMSStandardTypes.VisibleString:
					return DataType.STRING;
				// A BitString is read as UINT, 16 bits, so longer bit strings do not fit.
				case DataType.FMSStandardTypes.BitString:
					return DataType.UINT;
				case DataType.FMSStandardTypes.TimeValue:
					return DataType.ULINT;
				// OctetString, Date, TimeOfDay, TimeDifference and any unknown code fall back to
				// STRING, not UNDEFINED.
				default:
			        return DataType.STRING;
			}
		}


    }
}
