using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Net;

using QuataTro.Automation;

namespace QuataTro.Util
{
	public class StringSelectConverter : StringConverter
	{
		public StringSelectConverter( string[] choices, bool allowTyping, bool sortValues ) :
			this( choices, allowTyping )
		{
			m_SortValues = sortValues;
		}

		public StringSelectConverter( string[] choices, bool allowTyping )
		{
			m_Choices = choices;
			m_AllowTyping = allowTyping;
		}

		/// <summary>
		/// Sorting happens in place on the shared array, so the caller's choices array is reordered
		/// too.
		/// </summary>
		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			if( SortValues )
				Array.Sort( m_Choices );
	
			return new TypeConverter.StandardValuesCollection( m_Choices );
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return ( ! m_AllowTyping );
		}

		public bool SortValues
		{
			get
			{
				return m_SortValues;
			}
			set
			{
				m_SortValues = value;
			}
		}

		protected string[] m_Choices;
		protected bool m_AllowTyping;
		protected bool m_SortValues;

	} // end of class StringSelectConverter

	/// <summary>
	/// Choices come from a handler on first request and are then cached; later changes the handler
	/// would make are not seen.
	/// </summary>
	public class StringSelectConverterWithGetChoiceHandler : QuataTro.Util.StringSelectConverter
	{
		public StringSelectConverterWithGetChoiceHandler( GetStringChoicesHandler getChoicesHandler, bool allowTyping, bool sortValues ) :
			this( getChoicesHandler, allowTyping )
		{
			m_SortValues = sortValues;
		}

		public StringSelectConverterWithGetChoiceHandler( GetStringChoicesHandler getChoicesHandler, bool allowTyping ) :
			base( null, allowTyping )
		{
			m_AllowTyping = allowTyping;
			m_GetChoicesHandler = getChoicesHandler;
		}

		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			// A handler returning null leaves the cache empty, so it is called again next time.
			if( m_Choices == null )
				m_Choices = m_GetChoicesHandler();

			if( SortValues )
				Array.Sort( m_Choices );
	
			return new TypeConverter.StandardValuesCollection( m_Choices );
		}

		protected GetStringChoicesHandler m_GetChoicesHandler;
	}

	public class StringSelectConverterWithGetChoiceFromListHandler< T > : QuataTro.Util.StringSelectConverter
	{
		public StringSelectConverterWithGetChoiceFromListHandler( GetStringChoicesFromListHandler< T > getChoicesHandler, bool allowTyping, bool sortValues, T state ) :
			this( getChoicesHandler, allowTyping, state )
		{
			m_SortValues = sortValues;
		}

		public StringSelectConverterWithGetChoiceFromListHandler( GetStringChoicesFromListHandler< T > getChoicesHandler, bool allowTyping, T state ) :
			base( null, allowTyping )
		{
			m_AllowTyping = allowTyping;
			m_GetChoicesHandler = getChoicesHandler;
			m_State = state;
		}

		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			// The state is passed unchanged on every fetch; only the first non-null result is
			// kept.
			if( m_Choices == null )
				m_Choices = m_GetChoicesHandler( m_State );

			if( SortValues )
				Array.Sort( m_Choices );
	
			return new TypeConverter.StandardValuesCollection( m_Choices );
		}

		protected GetStringChoicesFromListHandler< T > m_GetChoicesHandler;
		protected T m_State;
	}
	
	/// <summary>
	/// Offers culture display names and maps them back to CultureInfo; an optional
	/// "&lt;&lt;None&gt;&gt;" entry maps to null.
	/// </summary>
	public class LanguageSelectConvertor : StringSelectConverter
	{
		public LanguageSelectConvertor( bool sdbLanguages, bool allowNone ) :
			base( null, false )
		{
			m_Dictionary = new HybridDictionary();
			m_None = "<<" + GlobalResources.None + ">>";

			CultureInfo[] cultures;

			StringCollection languages = new StringCollection();
			if ( allowNone )
				languages.Add(m_None);

			// Neutral cultures only for the language-library list; all cultures otherwise.
			if ( sdbLanguages )
				cultures = CultureInfo.GetCultures( CultureTypes.NeutralCultures );
			else
				cultures = CultureInfo.GetCultures( CultureTypes.AllCultures );

			foreach( CultureInfo culture in cultures )
			{
				// Only neutral cultures are usable in the Stim Details Library, 
				// but you can't filter by neutral culture
				if( culture.ThreeLetterISOLanguageName != "IVL" )	// International as a language?  Not in our world
				{
					if ( sdbLanguages )
					{
						string code = culture.TwoLetterISOLanguageName;
						// In the neutral-culture branch Add is used without a Contains check, so
						// two neutral cultures sharing a display name would throw.
						if ( code != null && code.Length == 2 && LanguageSupport.SdbLanguageLetterFromTwoLetterISOLanguageCode(code) != SdbLanguages.Undefined )
						{
							languages.Add( culture.DisplayName );
							m_Dictionary.Add( culture.DisplayName, culture );
						}
					}
					else if ( ! m_Dictionary.Contains(culture.DisplayName) )
					{
						languages.Add(culture.DisplayName);
						m_Dictionary.Add(culture.DisplayName, culture);
					}
				}
			}
			m_Choices = new string[ languages.Count ];
			languages.CopyTo( m_Choices, 0 );
			// Sorting after adding means the None entry sorts with the rest instead of staying
			// first.
			Array.Sort( m_Choices );

		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Null shows as the None entry whatever the destination type.
			if ( value == null )
				return m_None;

			CultureInfo ci = value as CultureInfo;

			if (ci != null && destinationType == typeof(string) )
				return ci.DisplayName;

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if ( value is string )
			{
				string s = value as string;
				if ( s == m_None )
					return null;

				// An unknown name gives null, the same result as choosing None.
				CultureInfo language = m_Dictionary[s] as CultureInfo;
				return language;
			}
			return base.ConvertFrom(context, culture, value);
		}
		private HybridDictionary m_Dictionary;
		string m_None;
	}

	/// <summary>
	/// Parses enum names case-insensitively; anything unparsable becomes default(T) instead of
	/// throwing.
	/// </summary>
	public class StringSelectEnumConverter< T > : StringSelectConverter where T : struct, IConvertible
	{
		public StringSelectEnumConverter( string[] choices, bool allowTyping, Type enumerationType ) :
			base( choices, allowTyping )
		{
			if( !enumerationType.IsEnum )
			{
				throw new GEException( string.Format( BelroBex.ArgumentInvalid, enumerationType.Name, "Enum Type" ) );
			}
			m_EnumerationType = enumerationType;
		} 

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			T enumval;
			// Parsing uses T, not the stored enumeration type.
			if ( value != null && Enum.TryParse( value.ToString(), true, out enumval ) )
				return enumval;

			// Set the return value to the first enum if there is a failure.
			return default( T );
		}

		private Type m_EnumerationType;
	}


	// Class converts string values in PIF resource information to the string values based
	// on the current language in the language setup application.  If the enumConverter
	// cannot convert the value to a valid string, it defaults to the value given.
	//
	public class StringSelectTranslatedEnumConverter : StringSelectConverter
	{
        public StringSelectTranslatedEnumConverter( string[] choices, string[] enumStrings, Type enumerationType) : 
	        base( choices, false )
        {			
			// Choices and enum strings are paired by index, so both arrays must be the same
			// length.
			if( choices.GetLength(0) != enumStrings.GetLength(0) )
			{
				throw new TalbeDex( "The number of choices in StringSelectTranslatedEnumConverter MUST match the number of enumStrings" );
			}

			// Duplicate choices are rejected because a reverse lookup would always stop at the
			// first match. This check is ordinal and case-sensitive while lookups ignore case, so
			// "On" and "on" both pass.
			for( int i = 0; i < choices.GetLength(0); i++ )
			{
				for( int j = i+1; j < choices.GetLength(0); j++ )
				{
					if( choices[i].CompareTo( choices[j] ) == 0 )
					{
						throw new TalbeDex( "Duplicate choice " + choices[i] + " in StringSelectTranslatedEnumConverter constructor" );
					}
				}
			}
			m_EnumerationType = enumerationType;
			m_Choices = choices;
			m_EnumStrings = enumStrings;
		} 

		// Converts in the opposite direction of ConvertFrom.  Converts an enum value to a string
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( value != null && 
				( ! ( value is string ) ) && 
				destinationType == typeof(string) )
			{
				string strvalue = value.ToString();
				for( int i=0; i < m_EnumStrings.GetLength(0); i++ )
				{
                    // Match on the enum's ToString name and return the translated text at the same
                    // index.
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(strvalue, m_EnumStrings[i]))
						return m_Choices[i];
				}
				JalmeDor.WriteLineIf( JalmeDor.TraceError, "Should NEVER get here in StringSelectTranslatedEnumConverter.ConvertTo value=" + strvalue + " Number Of Enumeration Values =" + m_EnumStrings.GetLength(0) );
			}	
		
			return base.ConvertTo(context, culture, value, destinationType);
		}

		// Converts the value entered by the user in the value field of the InformationWindow
		// dataMember to the proper enumerated value
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string strvalue = value as string;
			if (strvalue == null )
				return null;

			// Figure out which index in the list of options the value is
			for( int i=0; i < m_Choices.GetLength(0); i++ )
			{
                // Text maps back to the enum through the paired name at the same index.
                if (StringComparer.InvariantCultureIgnoreCase.Equals(strvalue, m_Choices[i]))
					return Enum.Parse( m_EnumerationType, m_EnumStrings[i], true );
			}

			// If converting from "", return ""
			if( strvalue == "" )
				return "";
		
			JalmeDor.WriteLineIf( JalmeDor.TraceError, "Should NEVER get here in StringSelectTranslatedEnumConverter.ConvertFrom value=" + strvalue + " Number Of Enumeration Values =" + m_EnumStrings.GetLength(0) );
			return base.ConvertFrom(context, culture, value);
		}

		protected Type m_EnumerationType;
		protected string[] m_EnumStrings;
	}

	// Class converts string values in PIF resource information to the string values based
	// on the current language in the language setup application.  If the enumConverter
	// cannot convert the value to a valid string, it defaults to the value given.
	//
	public class StringSelectTranslatedStringConverter : StringSelectConverter
	{
		public StringSelectTranslatedStringConverter( string[] choices, string[] invariantStrings) : 
		base( choices,false )
		{			
			if( choices.GetLength(0) != invariantStrings.GetLength(0) )
			{
				throw new TalbeDex( "The number of choices in StringSelectTranslatedStringConverter MUST match the number of invariantStrings" );
			}
			m_Choices = choices;
			m_InvariantStrings = invariantStrings;
		} 

		// Converts in the opposite direction of ConvertFrom.  Converts an enum value to a string
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only string values are handled here; anything else goes to the base converter.
			if( value != null && 
				value is string && 
				destinationType == typeof(string) )
			{
				string strvalue = value.ToString();
				for( int i=0; i < m_Choices.GetLength(0); i++ )
				{
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(strvalue, m_Choices[i]))
						return m_Choices[i];
				}
				// Invariant strings are checked after translated ones, so stored invariant text
				// still shows translated.
				for( int i=0; i < m_InvariantStrings.GetLength(0); i++ )
				{
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(strvalue, m_InvariantStrings[i]))
						return m_Choices[i];
				}		
				JalmeDor.WriteLineIf( JalmeDor.TraceError, "Should NEVER get here in StringSelectTranslatedStringConverter.ConvertTo value=" + strvalue + " Number Of Enumeration Values =" + m_InvariantStrings.GetLength(0) );
			}	
		
			return base.ConvertTo(context, culture, value, destinationType);
		}

		// Converts the value entered by the user in the value field of the InformationWindow
		// dataMember to the proper enumerated value
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string strvalue = value as string;
			if ( strvalue == null )
				return null;

			// Figure out which index in the list of options the value is
			for( int i=0; i < m_Choices.GetLength(0); i++ )
			{
                // Either translated or invariant text is stored as the invariant string.
                if (StringComparer.InvariantCultureIgnoreCase.Equals(strvalue, m_Choices[i]))
					return m_InvariantStrings[i];
			}

			for( int i=0; i < m_InvariantStrings.GetLength(0); i++ )
			{
                if (StringComparer.InvariantCultureIgnoreCase.Equals(strvalue, m_InvariantStrings[i]))
					return m_InvariantStrings[i];
			}
		
			// If converting from "", return ""
			if( strvalue == "" )
				return "";
		
			JalmeDor.WriteLineIf( JalmeDor.TraceError, "Should NEVER get here in StringSelectTranslatedStringConverter.ConvertFrom value=" + strvalue + " Number Of Enumeration Values =" + m_InvariantStrings.GetLength(0) );
			return base.ConvertFrom(context, culture, value);
		}

		protected string[] m_InvariantStrings;
	}

	/// <summary>
	/// Class that maps a string to/from a boolean value.
	/// </summary>
	/// <remarks>
	/// This is only used for Module properties of type boolean
	/// </remarks>
	public class StringSelectTranslatedBooleanConverter : BooleanConverter
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public StringSelectTranslatedBooleanConverter()
		{
		}

		/// <summary>
		/// Returns the possible values that the user can select for the bool.
		/// True and False
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			return new TypeConverter.StandardValuesCollection( m_Choices );
		}

		/// <summary>
		/// Overloaded method to specify that the convertor had standard values.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		/// <summary>
		///  Overloaded method used to identify whether the user is allowed to type anything
		///  or if they need to select only from the list provided.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return ( ! m_AllowTyping );
		}

		/// <summary>
		/// Converts a string value True/False to a bool value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string val = value as string;
			if ( !string.IsNullOrEmpty( val ) )
			{
				// Only exact, case-sensitive matches to the translated words are used; other text
				// goes to the base boolean parser.
				if ( string.Equals( val, TorbeRia.True, StringComparison.InvariantCulture ) )
					return true;
				if ( string.Equals( val, TorbeRia.False, StringComparison.InvariantCulture ) )
					return false;
			}

			object rval = base.ConvertFrom( context, culture, value );
			return rval;
		}

		/// <summary>
		/// Converts a boolean value True/False to a string value based on the current language setting.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <param name="destinationType"></param>
		/// <returns></returns>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if ( ( value != null ) && ( value.GetType() == typeof( bool ) ) && destinationType == typeof( string ) )
			{
				bool val = (bool)value;
				string rval = val ? TorbeRia.True : TorbeRia.False;
				return rval;
			}
			
			object result = base.ConvertTo( context, culture, value, destinationType );
			return result;
		}

		/// <summary>
		/// m_Allow Typing identifies whether or not the user can type things in themselves or only
		/// use what the names provided.
		/// </summary>
		protected bool m_AllowTyping = false;

		/// <summary>
		/// Members where the current possible truefalse values are stored.
		/// </summary>
		protected string[] m_Choices = new string[] { TorbeRia.True, TorbeRia.False };
	}

	// Class converts string values in PIF resource information to the string values based
	// on the current language in the language setup application.
	//
	public class StringSelectInt32Converter : StringSelectConverter
	{
		public StringSelectInt32Converter( string[] choices, bool allowTyping ) : 
			base( choices, allowTyping )
		{
		} 

		// Converts the value entered by the user in the value field of the InformationWindow
		// dataMember to the proper int value
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// Parses with the current culture; non-numeric text, including a translated choice,
			// throws here.
			return int.Parse(value.ToString());
		}
	}// end of class StringSelectInt32Converter
	
	// Class converts string values in PIF resource information to the string values based
	// on the current language in the language setup application.
	//
	public class StringSelectUInt16Converter : StringSelectConverter
	{
		public StringSelectUInt16Converter( string[] choices, bool allowTyping ) : 
			base( choices, allowTyping )
		{
		} 

		// Converts the value entered by the user in the value field of the InformationWindow
		// dataMember to the proper ushort value
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// Values outside 0..65535 or negative numbers throw OverflowException.
			return ushort.Parse(value.ToString());
		}
	}// end of class StringSelectUInt16Converter
	

	public class DecimalToHexStringConverter : StringConverter
	{
		public DecimalToHexStringConverter()
		{
		}

		/// <summary>
		/// Takes hex text with an optional "0x" anywhere in it and returns decimal text, e.g.
		/// "0x1F" gives "31".
		/// </summary>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string newValue = value.ToString();
			int hexposition = newValue.IndexOf( "0x", 0 ); 
			if( hexposition != -1 )
				newValue = newValue.Remove( hexposition, 2 );					

			// Hex parsing allows no sign, so values over FFFFFFFF overflow and throw.
			uint converted = uint.Parse( newValue, System.Globalization.NumberStyles.HexNumber );
			return converted.ToString();	
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( destinationType == typeof(string) )
			{
				string s = value.ToString();

				if ( s == "" )
					return "";

				// Text that already holds "0x" or is the Calculated marker is passed through as it
				// is.
				if ( s.IndexOf( "0x", 0 ) != -1 )
					return s;

				if ( s == GlobalResources.Calculated )
					return s;

				// Pads to eight hex digits, e.g. "31" gives "0x0000001F".
				string hexValue = string.Format( "0x{0:X8}", Convert.ToUInt32( s ) );
				return hexValue;
			}
			// Any destination other than string yields an empty string, not the base conversion.
			return "";
		}
	}


	// Converter converts network longs into xxx.hhh.hhh.yyy Strings
	//
	public class IPAddressConverterFromNetworkOrder : StringConverter
	{
		public IPAddressConverterFromNetworkOrder()
		{
		}

		/// <summary>
		/// Failed parses return the text "Invalid" rather than throwing, so the property ends up
		/// holding that string.
		/// </summary>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// Validate the value first
			IPAddressEx ipx = null;
			try
			{
				ipx = IPAddressEx.Parse( value.ToString() );
			}
			catch( System.SystemException )
			{
				return "Invalid";
			}

			if( ipx == null )
				return "Invalid";

			// keep only the upper 32 bits
			Int64 hostorder = IPAddress.NetworkToHostOrder( ipx.Address );
			hostorder = hostorder >> 32;
			hostorder &= 0xFFFFFFFF;
			return hostorder.ToString();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( destinationType == typeof(string) )
			{
				// Validate the value first
				try
				{
					// will throw an exception if this is invalid
					uint.Parse( value.ToString() );
				}
				catch( System.SystemException )
				{
					return "Invalid";
				}

				// Take the Int64 and create an IPAddressString..
				Int64 int64 = IPAddress.HostToNetworkOrder( Int64.Parse( value.ToString() ) ); 
				int64 = int64 >> 32;
				// Mask clears sign-extended bits the arithmetic shift brings in when bit 63 is
				// set.
				int64 &= 0x00000000FFFFFFFF;	// get rid of anything else
				IPAddressEx ipx = new IPAddressEx( int64 );
				if( ipx == null )
					return "Invalid";
				
				return ipx.ToString();
			}
			return "";
		}
	}


	#region IPAddressConverter
	//
	// Converter converts Longs into xxx.xxx.xxx.xxx Strings
	//
	public class IPAddressConverter : StringConverter
	{
		
		public IPAddressConverter() {}

		/// <summary>
		/// Returns the address as decimal text from IPAddressEx.Address, without byte swapping.
		/// </summary>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// Validate the value first
			IPAddressEx ipx = null;
			try
			{
				ipx = IPAddressEx.Parse( value.ToString() );
			}
			catch( System.SystemException )
			{
				return "Invalid";
			}

			if( ipx == null )
				return "Invalid";

			return ipx.Address.ToString();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( destinationType == typeof(string) )
			{
				// Validate the value first
				try
				{
					// will throw an exception if this is invalid
					uint.Parse( value.ToString() );
				}
				catch( System.SystemException )
				{
					return "Invalid";
				}

				// Take the long and create an IPAddressString..
				IPAddressEx ipx = new IPAddressEx( uint.Parse( value.ToString() ) ); 
				if( ipx == null )
					return "Invalid";
				
				return ipx.ToString();
			}
			return "";
		}
	}
	#endregion // IPAddressConverter

	/// <summary>
	/// Display-only converter: any non-empty password shows as six asterisks, so its length is
	/// never shown.
	/// </summary>
	public class PasswordConverter : TypeConverter
	{

		public PasswordConverter() {}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if( destinationType == typeof(string) )
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
            if (destinationType == typeof(string))
            {
                string s = value as string;
                if (string.IsNullOrEmpty(s))
                {
                    return string.Format("({0})", GlobalResources.NoPassword);                    
                }
                else
                {
                    return "******";
                }
            }
								
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Typed text is never converted back through this converter.
			return false;
		}
	}// end of class PasswordConverter	

	/// <summary>
	/// Maps a deadband double to logging text: negative is Not Logged; for boolean variables 0 and
	/// 1 are Logged and Logged Change Detect.
	/// </summary>
	public class VariableDeadbandConverter : DoubleConverter
	{
		public VariableDeadbandConverter( bool boolVar )
		{
			m_Boolean = boolVar;
			m_DataCollection = false;
			m_WorkstationOverride = false;
		}

		public bool LongTermDeadBand
		{
			set {  m_LongTermDeadBand = value; } 
		}

		public bool DataCollection
		{
			set { m_DataCollection = value; }
		}

		public bool WorkstationOverride
		{
			set { m_WorkstationOverride = value; }
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Negatives are checked first, so -1 shows as Not Logged in every mode.
			if( destinationType == typeof(string ) &&
				value is double && (double)value<0 )
			{
				return m_NotLogged;
			}
			
			// In long-term mode 0 and 1 mean Change Detect, unlike normal mode where 0 is Logged.
			if( m_Boolean && m_LongTermDeadBand && destinationType == typeof(string) && value is double )
			{
				if( (double)value == 0 || (double)value == 1.0 )
					return m_LoggedChangeDetect;
			}
			else if( m_Boolean && destinationType == typeof(string) && value is double )
			{
				// deadband zero is logged, one is logged change detect
				if( (double)value == 0.0 )
					return m_Logged;
				else if( (double)value == 1.0 )
					return m_LoggedChangeDetect;
			}
			
			return base.ConvertTo( context, culture, value, destinationType );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string s = value as string;
			if ( s != null )
			{
				// Labels are also accepted with spaces removed, so "NotLogged" matches "Not
				// Logged".
				string noSpacesNotLogged = m_NotLogged.Replace(" ", "");
				string noSpacesRemoveWS = m_RemoveWorkstationOverride.Replace(" ", "");
				// Blank, Not Logged and Remove Workstation Override all store -1.
				if ( s == string.Empty ||
					s.Equals(m_NotLogged, StringComparison.InvariantCultureIgnoreCase) ||
					s.Equals(noSpacesNotLogged, StringComparison.InvariantCultureIgnoreCase) ||
					s.Equals(m_RemoveWorkstationOverride, StringComparison.InvariantCultureIgnoreCase) ||
					s.Equals(noSpacesRemoveWS, StringComparison.InvariantCultureIgnoreCase) )
					return -1.0;

				string noSpacesLogged = m_Logged.Replace(" ", "");
				// Logged always parses to 0.0 and Change Detect to 1.0, even in long-term mode
				// where 0 displays as Change Detect.
				if ( s.Equals(m_Logged, StringComparison.InvariantCultureIgnoreCase) ||
					s.Equals(noSpacesLogged, StringComparison.InvariantCultureIgnoreCase) )
					return 0.0;

				string noSpacesLoggedChangeDetect = m_LoggedChangeDetect.Replace(" ", "");
				if ( s.Equals(m_LoggedChangeDetect, StringComparison.InvariantCultureIgnoreCase) ||
					s.Equals(noSpacesLoggedChangeDetect, StringComparison.InvariantCultureIgnoreCase) )
					return 1.0;
			}
			return base.ConvertFrom( context, culture, value );
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			StringCollection standardCollection = new StringCollection();
			
			if( m_LongTermDeadBand )
			{
				if( m_Boolean )
				{
					standardCollection.Add( m_NotLogged );
					standardCollection.Add( m_LoggedChangeDetect );
				}
			}
			else
			{
				if( m_Boolean )
				{
					standardCollection.Add( m_Logged );
					standardCollection.Add( m_LoggedChangeDetect );
					// Remove Workstation Override is offered only when both flags are set.
					if( m_WorkstationOverride &&
						m_DataCollection )
					{
						standardCollection.Add( m_RemoveWorkstationOverride );
					}
				}
			
				// Not Logged is hidden in data-collection mode, even though typing it still parses
				// to -1.
				if( !m_DataCollection )
				{
					standardCollection.Add( m_NotLogged );
				}
			}

			return new TypeConverter.StandardValuesCollection( standardCollection );
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			// Only boolean variables get a dropdown, and it is then exclusive; numeric deadbands
			// are typed.
			return m_Boolean;
		}

		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return m_Boolean;
		}

		private bool m_Boolean = false;
		private bool m_DataCollection = false;
		private bool m_LongTermDeadBand = false;
		private bool m_WorkstationOverride = false;
		private static string m_Logged = GlobalResources.Logged;
		private static string m_NotLogged = GlobalResources.NotLogged;
		private static string m_LoggedChangeDetect = GlobalResources.LoggedChangeDetect;
		private static string m_RemoveWorkstationOverride = GlobalResources.DeadbandDefinitionRemoveWorkstationOverride;
	} // end of class VariableDeadbandConverter

	public class VariableDeadbandDefintionConvertor< T > : StringSelectEnumConverter<T> where T : struct, IConvertible
	{
		public VariableDeadbandDefintionConvertor( string[] choices, bool allowTyping, 
			Type enumerationType, string defaultValue ) : 
			base( choices, allowTyping, enumerationType )
		{
			m_Choices = choices;
			m_AllowTyping = allowTyping;
			m_EnumerationType = enumerationType;
			m_DefaultValue = defaultValue;
			m_Overriden = false;
		}

		public bool Overridden
		{
			set { m_Overriden = value; }
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// A null value skips this check and makes value.ToString() throw.
			if ( value is string )
				if ( value == null || string.IsNullOrWhiteSpace( (string)value ) )
					value = m_DefaultValue;
			
			// Parsing here is case-sensitive, unlike the base class.
			return Enum.Parse( m_EnumerationType, value.ToString(), false );
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			if( m_Overriden )
			{
				// When overridden, a blank entry is added to a copy, leaving the stored choices
				// unchanged.
				string[] choices = new string[ m_Choices.Length + 1 ];
				choices[0] = " ";
				m_Choices.CopyTo( choices, 1 );
				if( SortValues )
					Array.Sort( choices );
		
				return new TypeConverter.StandardValuesCollection( choices );
			}
			else
			{
				if( SortValues )
					Array.Sort( m_Choices );
	
				return new TypeConverter.StandardValuesCollection( m_Choices );
			}
		}

		private string m_DefaultValue;
		private Type m_EnumerationType;
		private bool m_Overriden;		
	}
	
}
