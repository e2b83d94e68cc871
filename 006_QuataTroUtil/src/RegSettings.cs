using Microsoft.Win32;

namespace QuataTro.Util
{
	/// <summary>
	/// This is a base class that provides an abstract way of getting or setting key/value pairs in the Windows registry.
	/// </summary>
	public abstract class RegSettings
	{
		public RegSettings(bool writable)
		{
			// The static names are replaced by placeholders on first construction so that key
			// paths never use a null or empty segment.
			if(m_CompanyName == null || m_CompanyName == string.Empty)
				m_CompanyName = "Unknown";
			if(m_AppName == null || m_AppName == string.Empty)
				m_AppName = "BadlyWrittenApp";
			m_Writable = writable;
		}

		/// <summary>
		/// The initial values come from the entry assembly's attributes, read when the class is
		/// first used.
		/// </summary>
		protected static string m_CompanyName = System.Windows.Forms.Application.CompanyName;
		public static string CompanyName
		{
			get { return m_CompanyName; }
			set { m_CompanyName = value; }
		}

		protected static string m_AppName = System.Windows.Forms.Application.ProductName;
		public static string ApplicationName
		{
			get { return m_AppName; }
			set { m_AppName = value; }
		}

		protected static bool m_IgnoreRegErrors = false;
		public static bool IgnoreRegistryErrors
		{
			get { return m_IgnoreRegErrors; }
			set { m_IgnoreRegErrors = value; }
		}

		protected bool m_Writable;
		// why do I need both m_Writable and m_Key??? just in case we want to reopen
		//   an existing key with a different writability qualifier
		public bool Writable
		{
			get { return m_Writable; }
			set 
			{ 
				if(value == m_Writable)
					return;	// nothing to do
				// Writability can only be raised, never lowered, through this setter.
				if(!value)
					return;	// this doesn't make sense. Spooky.
				if(m_Key == null)
					return;	// makes no sense to ask to open a writable key, but there is an intention of creating one
				string keyName = m_Key.Name;
				RegistryKey structKey = null;
				try 
				{ 
					// The key is reopened from its root hive with the requested writability and
					// replaces m_Key.
					int sep = keyName.IndexOf('\\');
					RegistryKey root = RootOf(sep < 0 ? keyName : keyName.Substring(0, sep));
					if(root != null && sep >= 0)
						structKey = root.OpenSubKey(keyName.Substring(sep + 1), value);
					if(structKey != null)
					{
						m_Key.Close();
						m_Key = structKey;
						structKey = null;
						m_Writable = value;
					}
				} 
				finally 
				{ 
					if(structKey != null)
						structKey.Close(); 
				} 
			}
		}

		protected RegistryKey m_Key;
		public RegistryKey Key { get { return m_Key; } }

		private static RegistryKey RootOf(string hive)
		{
			switch(hive)
			{
				case "HKEY_CURRENT_USER": return Registry.CurrentUser;
				case "HKEY_LOCAL_MACHINE": return Registry.LocalMachine;
				case "HKEY_CLASSES_ROOT": return Registry.ClassesRoot;
				case "HKEY_USERS": return Registry.Users;
				case "HKEY_CURRENT_CONFIG": return Registry.CurrentConfig;
				default: return null;
			}
		}

		public object GetValue(string name) 
		{ 
			return m_Key == null ? null : m_Key.GetValue(name); 
		}
		public object GetValue(string name, object val) 
		{ 
			// A stored null is returned as the default value, so val also replaces a null entry.
			return m_Key == null ? val : m_Key.GetValue(name, val) == null ? val : m_Key.GetValue(name, val); 
		}
		public void SetValue(string name, object val) 
		{ 
			if(m_Key != null)
				m_Key.SetValue(name, val); 
		}
	}
}
