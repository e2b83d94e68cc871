/*
 * Converts between int values and their text form for property editing: it formats outgoing ints,
 * rejects negatives on the way in, can map negative values to a blank string and back, and can
 * offer a fixed list of standard values.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using QuataTro.Automation;

namespace QuataTro.Util
{
	public class Int32ConverterEx : Int32Converter
	{
		/// <summary>
		/// Leaves the standard-value list null, so GetStandardValuesSupported reports false.
		/// </summary>
		public Int32ConverterEx( string format )
		{
			m_Format = format;
		}

		/// <summary>
		/// Leaves the format empty, so ConvertTo writes ints in general form; for example, 42
		/// becomes "42".
		/// </summary>
		public Int32ConverterEx( int[] standardValues, bool mustUseStandard )
		{
			m_StandardValues = standardValues;
			m_MustUseStandard = mustUseStandard;
		}
	
		public bool ConvertBlankToNegative
		{
			get
			{
				return m_ConvertBlankToNegative;
			}
			set
			{
				m_ConvertBlankToNegative = value;
			}
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			// With blank mapping on, -5 becomes "", which ConvertFrom later reads back as -1.
			if( ConvertBlankToNegative && destinationType == typeof(string) && value is int && (int)value < 0 )
				return string.Empty;

			if( destinationType == typeof(string) && value is int )
				return ((int)value).ToString( m_Format );

			return base.ConvertTo( context, culture, value, destinationType );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string s = value as string;
			// Returns before the negative check below, so -1 is the only negative value that can
			// come back.
			if ( ConvertBlankToNegative && s == string.Empty )
				return -1;

			object newValue =  base.ConvertFrom( context, culture, value );
			if( newValue is int && (int)newValue < 0 )
				throw new GEException( BelroBex.InvalidNegativeInteger, value.ToString() );

			return newValue;
		}

		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			return new TypeConverter.StandardValuesCollection( m_StandardValues );
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return ( m_StandardValues != null );
		}

		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return m_MustUseStandard;
		}

		private bool m_ConvertBlankToNegative = false;
		private int[] m_StandardValues = null;
		private string m_Format = "";
		private bool m_MustUseStandard = false;
	}
}
