/*
 * Stores property infos in a DictionaryBase keyed by property name.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
	// A PropertyInfo list;
	public class PropertyModifiableInfoList : DictionaryBase
	{

		public PropertyModifiableInfoList()
		{
		}

		public virtual PropertyModifiableInfo this[string key]
		{
			get
			{
				// A missing key gives null rather than an exception.
				return ( (PropertyModifiableInfo) Dictionary[key]);
			}
			set
			{
				// The setter adds or replaces an entry without checking that the key matches
				// value.PropertyName.
				Dictionary[key] = value;
			}
		}

		public virtual void Add(PropertyModifiableInfo value)
		{
			// The key comes from value.PropertyName, so adding a second info with the same name
			// throws.
			Dictionary.Add(value.PropertyName, value);
		}

		public virtual bool Contains( string key )
		{
			return Dictionary.Contains( key );
		}

		public virtual bool ContainsKey( string key )
		{
			return Dictionary.Contains( key );
		}


		public virtual bool ContainsValue( PropertyModifiableInfo value )
		{
			// A linear scan that compares by reference, not by value.
			foreach( PropertyModifiableInfo item in Dictionary.Values )
			{
				if( item == value )
					return true;
			}
			return false;
		}


		public virtual void Remove( string key )
		{
			Dictionary.Remove( key );
		}

		public virtual ICollection Keys
		{
			get
			{
				return Dictionary.Keys;
			}
		}

		public virtual ICollection Values
		{
			get
			{
				return Dictionary.Values;
			}
		}
	}
}
