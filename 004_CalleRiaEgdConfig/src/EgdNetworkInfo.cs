/*
 * Holds a network's name. Two instances compare equal, and hash alike, when their names match.
 */
using System;

namespace CalleRia.EgdConfig
{
	public class EgdNetworkInfo : IEgdNetworkInfo
	{
		private string m_Name = "";
		
		public EgdNetworkInfo(string name)
		{
			m_Name = name;
		}

		public string Name
		{
			get{ return m_Name; }
			set{ m_Name = value; }
		}

		public override bool Equals(object obj)
		{
			EgdNetworkInfo another = obj as EgdNetworkInfo;
            // The name match is case-sensitive, and objects that are not EgdNetworkInfo always
            // compare unequal.
            return ( ( another != null ) 
					 && this.Name.Equals(another.Name) );
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

	}
}
