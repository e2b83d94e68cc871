		using System;
		using System.IO;
		using System.Collections;
		using System.Diagnostics;
		using System.Security.Principal;
		using System.Collections.Specialized;
		using Microsoft.Win32;
		

	namespace QuataTro.Util
	{
		/// <summary>
		/// InstalledProducts provides information on all installed products. This information is derived
	    /// from registry entries provided by the installation programs for any installed products.
		/// </summary>
		public class InstalledProducts
		{
			// the application registry key
			private RegistryKey		m_Appkey;
			// the application name 
			private string			m_AppName;
			// the root registry for install information
			private string m_RootRegPath = @"Software\GE Energy\Installed\";


			// **** constructors ****

			/// <summary>
			///  standard constructor for class
			/// </summary>
			public InstalledProducts()
			{ }

			/// <summary>
			/// constructor with simpl name
			/// </summary>
			/// <param name="appname"></param>
			public InstalledProducts(string appname)
			{ 
				// The key may stay null if the product has no registry entry. Later calls check
				// for that in different ways.
				OpenAppKey(appname);
				m_AppName = appname; 
			}
			
			public virtual Process CreateProcess(string appPath, string cmdarg)
			{
				Process process = new Process();
				process.StartInfo.CreateNoWindow = false;
				process.StartInfo.FileName = appPath;
				// UseShellExecute is false, so appPath must be an executable file, not a document
				// or URL.
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.Arguments = cmdarg;
				process.Start();
				return process;
			}

			// **** private methods ****
			
			private bool OpenAppKey(string appname)
			{

				string userKey = m_RootRegPath + appname;
				using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    if (hklm != null)
                    {
                        m_Appkey = hklm.OpenSubKey(userKey, false);
                    }
                }
				if(m_Appkey == null)
					return false;
				
				return true;
			}
			// determines whether there is a version key or not
			// version key defines either it is a single application installation and only one
			// version or there may be multiple versions
			private bool IsSingleVersion()
			{
				if(m_Appkey == null)
					return false;
				// The product counts as single-version only when it has a "Version" value.
				// Otherwise its versions are read from the subkey names. A non-string value would
				// make the cast throw.
				Object val = (String)m_Appkey.GetValue(  "Version") ;
				if(val == null)
					return false;
				return true;
			}

			private string GetSingleVersion()
			{
				// This must only be called when m_Appkey is open. A null key throws
				// NullReferenceException here before the explicit check runs.
				string result = (String)m_Appkey.GetValue("Version");
				if (result == null)
				{
					throw new Exception("No version information found for application " + m_AppName);
				}
				return result;
			}
			// if multiversion is assumed then the version values are embedded
			// in applicable subkeys. It is assumed that the version key is  the sub-key name
			// with each subkey a version number
			private string[] GetVersions()
			{
				string[] pSubKeys = m_Appkey.GetSubKeyNames(); 
				return pSubKeys;
			}
			
			// determines if the file is installed or not. All information is used to
			// retrieve registered file path from the registry
			public string GetAppPath(string verkey)
			{
				// All failures are swallowed and reported as null. This includes a version
				// mismatch, a missing subkey (where subKey.GetValue throws on null) and a null
				// m_Appkey.
				try
				{
					if(IsSingleVersion())
					{
						if(GetSingleVersion() == verkey)
							return (string)(m_Appkey.GetValue("ApplicationPath"));
						else
							throw new Exception(string.Format("No path inforation found for {0} ", m_AppName));
					}
					RegistryKey subKey = null;
					try
					{
						using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
	                    {
	                        if (hklm != null)
	                        {
	                            subKey = hklm.OpenSubKey(m_RootRegPath + m_AppName + "\\" + verkey, false);
	                        }
	                    }
						// The path is read from the per-version subkey, <root><app>\<verkey>.
						return (string)(subKey.GetValue("ApplicationPath"));
					}
					finally
					{
						if (subKey != null)
						{
							subKey.Close();
						}
					}
				}
				catch(Exception )
				{ }
				return null;
			}

			// find if the application was installed by the user
			public bool IsVersionInstalled(string verkey)
			{
				// For single-version products, GetAppPath returns null on a mismatch, and
				// File.Exists(null) is false.
				if(IsSingleVersion())
				{
					string key = GetAppPath(verkey);
					if(File.Exists(key))
						return true;
					else
						return false;
				}
				
				RegistryKey subKey = null;
				try
				{
					using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        if (hklm != null)
                        {
                            subKey = hklm.OpenSubKey(m_RootRegPath + m_AppName + "\\" + verkey, false);
                        }
                    }
					if(subKey != null)
					{
						String appPath = (String)subKey.GetValue("ApplicationPath");
						if (appPath != null &&  File.Exists(appPath))
							return true; 
					}
					return false;
				}
				finally
				{
					if (subKey != null)
					{
						subKey.Close();
					}
				}

			}
			// **** other methods ****
			// finds if the product was installed by the user. The product name and
			// (boolean) whether to include all versions or not
			public bool IsProductInstalled(string appname, bool allversions)
			{
				// This also reopens m_Appkey, so later instance calls apply to this appname. The
				// previously opened key is replaced without being closed.
				m_AppName = appname;
				if(!OpenAppKey(appname))
					return false;
				if(IsSingleVersion())
				{
					return IsVersionInstalled(GetSingleVersion());
				}
				string[] pSubKeys = m_Appkey.GetSubKeyNames();
				// Zero version subkeys counts as not installed.
				if(pSubKeys.GetLength(0) == 0) // if no versions listed product not installed
					return false;
				foreach(string key in pSubKeys)
				{
					if(allversions)
					{
						// need to check for all versions. If not installed an error
						if(!IsVersionInstalled(key))
							return false;
						else continue;
					}
					else
                        if (IsVersionInstalled(key))
						return true;
				}
				// This is reached when allversions is true and every version checked out, or when
				// allversions is false and no version was found.
				return allversions;
			}

			// **** accessors ****

			// returns the installed version of a single version product
			public string GetVersion()
			{
				return GetSingleVersion();
			}

			// returns the version of multiversion products
			public string[] ProductVersionsInstalled(string appname)
			{
				m_AppName = appname;
				StringCollection pVersions = new StringCollection();
				// A product with no registry key has no versions installed.
				if(!OpenAppKey(appname))
					return new string[0];
				if (IsSingleVersion())
				{
					pVersions.Add(GetSingleVersion());
					string[] pResult = new string[pVersions.Count];
					pVersions.CopyTo(pResult, 0);
					return pResult;
				}
				else
				{
                    string[] pSubVersions = GetVersions();	
					// Sorting is by culture-aware, case-insensitive string order, not numeric
					// order. For example, "V10.00.00A" sorts before "V9.00.00A". Duplicate names
					// differing only in case would throw in Add.
					System.Collections.Generic.SortedList<string, string> versions = new System.Collections.Generic.SortedList<string, string>(StringComparer.CurrentCultureIgnoreCase);

					// Eliminate non-installed keys
					foreach (string sVersion in pSubVersions)
					{
						if (IsVersionInstalled(sVersion))
							versions.Add(sVersion, sVersion);
					}

					string[] pResult = new string[versions.Count];
					versions.Values.CopyTo(pResult, 0);
					return pResult;
				}


			}

			public string GetHighestVersionInstalled(string appname)
			{
				string[] versionsArray = ProductVersionsInstalled(appname);
				if (versionsArray == null || versionsArray.Length == 0)
				{
					return "";
				}
				else
				{
					// The last entry is the highest only in the string order produced by
					// ProductVersionsInstalled.
					return versionsArray[versionsArray.Length - 1];
				}

			}

			/// <summary>
			/// Returns the first dot-separated part without its leading letter, for example
			/// "V05.02.01C" gives "05". Returns "" if the part does not start with a letter.
			/// </summary>
			public static string VersionMajor(string verstring)
			{
				string[] comps = verstring.Split(new[]{'.'});
				if(comps.Length > 0)
				{
					string majorComp = comps[0];
					if(majorComp.Length > 0)
					{
						if(char.IsLetter(majorComp, 0))
						{
							return majorComp.Substring(1);
						}
					}
				}
				return string.Empty;
			}

			public static string VersionMinor(string verstring)
			{
				string[] comps = verstring.Split('.');	
				if(comps.Length > 1)
				{
					string MinorComp = comps[1];
					if(MinorComp.Length > 0)
					{
						return MinorComp;
					}
				}
				return string.Empty;
			}

			/// <summary>
			/// Returns the third part with one trailing letter stripped, for example "V05.02.01C"
			/// gives "01".
			/// </summary>
			public static string VersionBug(string verstring)
			{
				string[] comps = verstring.Split(new[]{'.'});

				if(comps.Length > 2)
				{
					string BugComp = comps[2];
					if(BugComp.Length > 0)
					{
						if(char.IsLetter(BugComp[BugComp.Length-1]))
						{
							BugComp = BugComp.Remove(BugComp.Length-1, 1);
						}
						return BugComp;
					}
				}
				return string.Empty;	
			}
			/// <summary>
			/// Any final character other than B or C counts as alpha, including "A" and digits. An
			/// empty string throws IndexOutOfRangeException in IsBeta.
			/// </summary>
			public static bool IsAlpha(string verstring)
			{
				return !IsBeta(verstring) && !IsCharlie(verstring);
			}
			public static bool IsBeta(string verstring)
			{
				return verstring[verstring.Length -1] == 'B' || verstring[verstring.Length -1] == 'b';
			}
			public static bool IsCharlie(string verstring)
			{
				return verstring[verstring.Length - 1] == 'C' || verstring[verstring.Length - 1] == 'c';
			}
		

	}
		}
