/*
 * Keeps IVariable objects keyed by uint address in the Hashtable behind DictionaryBase; each typed
 * member casts or forwards to that inner Dictionary, so the Hashtable's rules apply to all of
 * them.
 */
using System;
using System.Collections;
using QuataTro.Automation;

namespace QuataTro.Util 
{
	/// <summary>
	/// A DictionaryBase class containing variables that are accessed using variable addresses.
	/// </summary>
	public class UintToIVariableAssociation : DictionaryBase, IUintToIVariable 
	{
		public virtual IVariable this[uint key]
		{
			get
			{
				// A missing key yields null rather than throwing.
				return (IVariable)Dictionary[key];
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		public virtual void Add(uint key, IVariable value)
		{
			// Throws if the key already exists; the indexer setter replaces the value instead.
			Dictionary.Add(key, value);
		}

		public virtual bool Contains(uint key)
		{
			return Dictionary.Contains(key);
		}

		public virtual bool ContainsKey(uint key)
		{
			return Dictionary.Contains(key);
		}

		public virtual bool ContainsValue(IVariable value)
		{
			foreach (IVariable item in Dictionary.Values)
			{
				// Compares references, not contents, in a linear scan over all values.
				if (item == value)
					return true;
			}
			return false;
		}

		public virtual void Remove(uint key)
		{
			Dictionary.Remove(key);
		}

		public virtual System.Collections.ICollection Keys
		{
			get
			{
				return (Dictionary.Keys);
			}
		}

		public virtual System.Collections.ICollection Values
		{
			get
			{
				return (Dictionary.Values);
			}
		}
	}
}
