/*
 * Maps int keys to int values on top of DictionaryBase, with a typed indexer and add, remove and
 * lookup members over its inner dictionary.
 */
using System;
using System.Collections;

namespace QuataTro.Util
{
	// Class to give int --> int map function
	public class IntToIntAssociation : DictionaryBase
	{
	    public IntToIntAssociation() : base()
	    {
	    }

	    public virtual int this[int key]
	    {
		    get
		    {
			    // A missing key yields null, and unboxing null throws, so check ContainsKey first.
			    return (int)Dictionary[ key ];
		    }
		    set
		    {
			    Dictionary[ key ] = value;
		    }
	    }

	    public virtual void Add( int key, int value )
	    {
		    // Throws on a duplicate key, unlike the indexer setter, which overwrites the value.
		    Dictionary.Add( key, value );
	    }

	    public virtual bool Contains( int key )
	    {
		    return Dictionary.Contains( key );
	    }

        public virtual bool ContainsKey(int key)
        {
            return Dictionary.Contains(key);
        }

	    public virtual bool ContainsValue( int value )
	    {
		    // Scans every value in turn, unlike the hashed key lookups.
		    foreach( int i in Dictionary.Values )
		    {
			    if( i == value )
				    return true;
		    }
		    return false;
	    }

	    public virtual void Remove( int key )
	    {
		    Dictionary.Remove( key );
	    }

	    public virtual ICollection Keys
	    {
		    get
		    {
			    return( Dictionary.Keys );
		    }
	    }

	    public virtual ICollection Values
	    {
		    get
		    {
			    return( Dictionary.Values );
		    }
	    } 
    }
}//namespace
