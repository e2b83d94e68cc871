/*
 * Holds the name of one EGD collection. The name is set by the constructor and can be changed
 * later through Name.
 */
namespace CalleRia.EgdConfig
{
	public class EgdCollectionInfo : IEgdCollectionInfo
	{
        private string m_Name;
        
		public EgdCollectionInfo( string name)
		{
            m_Name = name;
		}

        public string Name
        {
            get{ return m_Name;}
            set{ m_Name = value;}
        }
    }
}
