/*
 * Keeps a list of SupportedEgdDataTypes entries, at most one per EgdDataTypes value through the
 * Add overloads, plus a cached array of automation DataType values built from them. Every Add that
 * inserts, every Remove and every Copy rebuilds the array, so SupportedDataTypes follows the list
 * after each such change.
 */
namespace CalleRia.EgdConfig
{
	using System;
	using System.Collections;
	using System.Xml.Schema;
	using QuataTro.Automation;
	
	public class SupportedEgdDataTypesCollection : CollectionBase, ISupportedEgdDataTypesCollection
	{
		#region Data
		protected DataType[] m_DataTypes = new DataType[0];
		#endregion
        
        #region Constructor
        public SupportedEgdDataTypesCollection()
        {
        }
		#endregion

		#region para ISupportedEgdDataTypesCollection implementation

		public ISupportedEgdDataTypes Find(EgdDataTypes type)
		{
			foreach (SupportedEgdDataTypes s in this)
			{
				if (s.DType == type)
					return s;
			}
			return null;
		}

		public DataType[] SupportedDataTypes
		{
			get{ return m_DataTypes; }
		}
		#endregion

		#region IConfigCollection Members
        public ISupportedEgdDataTypes Add(EgdDataTypes type, bool supported)
        {
			// search if already there
			SupportedEgdDataTypes s;
			foreach (SupportedEgdDataTypes s1 in this)
			{
				if (s1.DType == type)
				{
					// An existing entry only gets its flag updated; the cached array is not
					// rebuilt because it does not depend on Supported.
					s1.Supported = supported;
					return s1;
				}
			}
			// add it if not
			s = new SupportedEgdDataTypes(type, supported);
			List.Add(s);
			BuildDataTypeList();
			return s;
        }
		private void BuildDataTypeList()
		{
			// put them in alphbetical order
			SortedList tmp = new SortedList();
			DataType dt;
			foreach (ISupportedEgdDataTypes s in this)
			{
				// Names starting with ANY are left out of the array.
				if (!s.DataType.StartsWith("ANY") )
				{
					try
					{
						dt = DataType.Parse(s.DataType);
						// Keying by name puts the array in alphabetical order. A name that fails
						// to parse, or a duplicate key, throws and is only traced, so that type is
						// left out.
						tmp.Add(dt.ToString(), dt); // alphabetical order
					}
					catch
					{
						CoeTrace.WriteLineIf( CoeTrace.TraceError, "Could not convert Data type " + s.DataType + " into Automation Data Type"); 
					}
				}
			}
			m_DataTypes = new DataType[tmp.Count];
			int j =0;
			foreach (DataType d in tmp.Values)
			{
				m_DataTypes[j] = d;
				j++;
			}
		}
        public bool Add(ISupportedEgdDataTypes obj)
        {
			if (Find(obj.DType)== null)
			{
				List.Add(obj);
				BuildDataTypeList();
				return true;
			}
			return false;
        }

        public void Remove(EgdDataTypes type)
        {
            ISupportedEgdDataTypes obj = Find(type);

            if (obj != null)
                this.List.Remove(obj);
			// The rebuild runs even when nothing was removed.
			BuildDataTypeList();
        }

		public void Copy( ISupportedEgdDataTypesCollection source )
		{
			Clear();
			
			
			foreach( ISupportedEgdDataTypes t in source )
			{
				// Each copy gets Supported set to true and the source entry's extensions.
				SupportedEgdDataTypes sdt = new SupportedEgdDataTypes( t.DType, true );
				sdt.ConfigExtensions.Copy( t.ConfigExtensions );
				Add( sdt );
			}
			// This is needed when the source is empty: no Add runs then, and Clear alone leaves
			// the previous cached array in place.
			BuildDataTypeList();
		}

		#endregion

	}
}
