using System;
using System.IO;
using System.Globalization;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Provides access to installation information about a single IO module.  
	/// Allows you to retrieve information about the various versions installed;  the 
	/// DLL and related files and the help files for that module.  
	/// Does *NOT* return information about individual hardware modules - which
	/// download servers are attached to the PNIO network, for example, or fieldbus
	/// module addresses on VE systems.
	/// </summary>
	public class HardwareModuleInstallInfo
	{
		protected string m_Name;
		protected string m_DirName;
		protected string m_DllName;
		protected string m_PrimaryLanguageCode   = "en";
		/// <summary>
		/// An empty secondary code means no fallback language; the SecondaryLanguage setter writes
		/// it back to empty when given null.
		/// </summary>
		protected string m_SecondaryLanguageCode = ""; // empty string indicates no second chance language
		// set to a specific language - like "en", not a culture like "en-US" which is not OK by RFC3066
		
		protected string m_HelpFilePathGeneral = null;
		protected string m_HelpFilePathDiags = null;

		protected CultureInfo m_PrimaryLanguage = CultureInfo.GetCultureInfo("en");
		protected CultureInfo m_SecondaryLanguage = null;	// Fall back language to show if Diagnostics are not available

		protected string m_Version = "V01.00.00C";


		public HardwareModuleInstallInfo(string name, string dirName)
		{
			m_Name = name;
			m_DirName = dirName;
		}

		/// <summary>
		/// Builds an entry from a diagnostics help file alone, e.g. "XyzDiags.en.chm" gives the
		/// name "Xyz". No DLL name is set.
		/// </summary>
		internal HardwareModuleInstallInfo(System.IO.FileInfo diagFileInfo)
		{
			// Only the text before the first dot is kept, so the language part and the extension
			// are dropped.
			string[] tokens = diagFileInfo.Name.Split('.');
			string s = tokens[0];
			m_Name = s;
			// The length check keeps a file named just "Diags" from being cut down to an empty
			// name.
			if (s.Length > 5 && m_Name.EndsWith("Diags", StringComparison.InvariantCultureIgnoreCase))
				m_Name = s.Substring(0, s.Length - 5);
			m_DirName = diagFileInfo.DirectoryName;
			// An empty string, unlike null, stops MainHelpFileName from probing the disk for this
			// entry.
			m_HelpFilePathGeneral = string.Empty;
			// Setting this path first means DiagnosticsHelpFileName returns this file and never
			// searches.
			m_HelpFilePathDiags = diagFileInfo.FullName;
		}

		public string Version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}

		public string Name
		{
			get { return m_Name;}
		}

		public string DirName
		{
			get { return m_DirName; }
		}

		public string DllName
		{
			get { return m_DllName; }
			internal set { m_DllName = value; }
		}

		/// <summary>
		/// Caches on the first call. Null means not looked up yet, and empty means looked up and
		/// not found. It tries "Name.chm" first, then "NameController.chm".
		/// </summary>
		public string MainHelpFileName()
		{
			if (m_HelpFilePathGeneral != null)
				return m_HelpFilePathGeneral;
			try
			{
				m_HelpFilePathGeneral = System.IO.Path.Combine(DirName, Name + ".chm");
				if (File.Exists(m_HelpFilePathGeneral))
					return m_HelpFilePathGeneral;
				m_HelpFilePathGeneral = System.IO.Path.Combine(DirName, Name + "Controller.chm");
				if (File.Exists(m_HelpFilePathGeneral))
					return m_HelpFilePathGeneral;
				// Empty rather than null, so later calls return right away and skip the file
				// checks.
				m_HelpFilePathGeneral = string.Empty;
			}
			catch
			{
				m_HelpFilePathGeneral = string.Empty;
			}
			return m_HelpFilePathGeneral;
		}

		public CultureInfo PrimaryLanguage
		{
			get { return m_PrimaryLanguage; }
			set 
			{ 
				// Null goes back to English instead of leaving no primary language, so the primary
				// code is never empty.
				if (value == null)
				{
					m_PrimaryLanguage = CultureInfo.GetCultureInfo("en");
					m_PrimaryLanguageCode = "en";
					return;
				}
				else
				{
					this.m_PrimaryLanguage = value;
					// Only the two-letter language is stored, e.g. "en-US" gives "en". The full
					// culture name stays in m_PrimaryLanguage for the verified lookup.
					m_PrimaryLanguageCode = value.TwoLetterISOLanguageName; 
				}
			}
		}

		public CultureInfo SecondaryLanguage
		{
			get { return m_SecondaryLanguage; }
			set 
			{ 
				if (value == null)
				{
					m_SecondaryLanguage = null;
					m_SecondaryLanguageCode = string.Empty; 
					return;
				}
				else
				{
					m_SecondaryLanguage = value;
					m_SecondaryLanguageCode = value.TwoLetterISOLanguageName;
				}				
			}
		}

		public string PrimaryLanguageCode
		{
			get { return m_PrimaryLanguageCode; }
		}

		public string SecondaryLanguageCode
		{
			get { return m_SecondaryLanguageCode; }
		}

		/// <summary>
		/// Builds the diagnostics help file name for the preferred user language
		/// </summary>
		/// <returns>Fully qualified (path and filename) primary language diagnostics helpfile name, may or may not exist</returns>
		public string PrimaryDiagnosticsHelpFileName()
		{
            // The setter never stores null, so the else branch is reached only if a subclass
            // clears the field. It gives a name ending in "Diags..chm".
            if (m_PrimaryLanguage != null)
			    return string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, PrimaryLanguageCode);
            else 
                return string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, "");
		}

		/// <summary>
		/// Builds the diagnostics help file name for a second preferred user language
		/// </summary>
		/// <returns>Fully qualified (path and filename) second language diagnostics helpfile name, may or may not exist</returns>
		public string SecondaryDiagnosticsHelpFileName()
		{
            // With no secondary language this gives "Diags..chm", an empty language part, not an
            // empty string.
            if (m_SecondaryLanguage != null)
    			return string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, SecondaryLanguageCode);
            else
                return string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, "");
		}

		/// <summary>
		/// Looks for the help file for the preferred user culture.
		/// If not present, looks for the help file for the culture's two letter language code
		/// </summary>
		/// <param name="fullfilepath">Full path to the desired file that exists, useful for verbose output in case the file does not exist as expected after this call</param>
		/// <returns>returns true if the help file path is valid.</returns>
		public bool PrimaryDiagnosticsVerifiedHelpFileName(out string fullfilepath) 
		{	
			if (m_PrimaryLanguage == null)
			{
				fullfilepath = "";
				return false;
			}
			// Tries the full culture name first, e.g. "XyzDiags.en-US.chm", and then the
			// two-letter form "XyzDiags.en.chm".
			string fullfileName = string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, m_PrimaryLanguage.Name);
			// The out value always holds the last path tried, even when the result is false.
			fullfilepath = fullfileName;
			if (File.Exists(fullfileName))
				return true;
			else if (string.Compare(m_PrimaryLanguage.Name, PrimaryLanguageCode, StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				fullfileName = string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, PrimaryLanguageCode);
				fullfilepath = fullfileName;
				if(File.Exists(fullfileName))
					return true;
				else
					return false;
			}
			return false;
		}

		/// <summary>
		/// Looks for the help file for a second preferred user culture.
		/// If not present, looks for the help file for the culture's two letter language code
		/// </summary>
		/// <param name="fullfilepath">Full path to the desired file that exists, useful for verbose output in case the file does not exist as expected after this call</param>
		/// <returns>returns true if the help file path is valid</returns>
		public bool SecondaryDiagnosticsVerifiedHelpFileName(out string fullfilepath) 
		{
			if (m_SecondaryLanguage == null)
			{
				fullfilepath = "";
				return false;
			}
			string fullfileName = string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, m_SecondaryLanguage.Name);
			fullfilepath = fullfileName;
			if(File.Exists(fullfileName))
				return true;
			else if ( ( m_SecondaryLanguage != null ) && 
					  ( string.Compare(m_SecondaryLanguage.Name, SecondaryLanguageCode, StringComparison.InvariantCultureIgnoreCase) != 0 ) )
			{
				fullfileName = string.Format("{0}\\{1}Diags.{2}.chm", m_DirName, Name, SecondaryLanguageCode);
				fullfilepath = fullfileName;
				if(File.Exists(fullfileName))
					return true;
				else
					return false;
			}
			return false;
		}

		/// <summary>
		/// Locates and returns the latest version of the help file that has been installed.
		/// Scans the directory structure to find the latest version installed on the computer
		/// </summary>
		/// <returns>Fully qualified (path and filename) diagnostics helpfile name, may or may not exist</returns>
		public string DiagnosticsHelpFileName()
		{
			// Cached result: null means not searched yet, and empty means searched and not found.
			if (m_HelpFilePathDiags != null)
			{
				return m_HelpFilePathDiags;
			}
			// Only English diagnostics files are looked for here, whatever the language settings
			// are.
			string lang = "en";		// the diags have the language in the file name.  Use a wild card to find it

			try
			{
				// The wildcard between the name and "Diags" means other files that start with this
				// name can match too.
				string fileNameToFind = string.Format("{0}*Diags.{1}.chm", Name, lang);
				string[] names = Directory.GetFiles(DirName, fileNameToFind, System.IO.SearchOption.TopDirectoryOnly);
				if (names != null && names.Length > 0)
				{
					// Files in the module's own folder come first. If several match, the first one
					// returned is taken.
					m_HelpFilePathDiags =  names[0];
					return  m_HelpFilePathDiags;
				}
				else
				{
					names = null;
					System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(DirName);
					if (parent != null)
					{
						// Falls back to searching every folder under the parent, which holds
						// sibling version folders.
						names = Directory.GetFiles(parent.FullName, fileNameToFind, System.IO.SearchOption.AllDirectories);
					}
					if (names != null && names.Length > 0)
					{
						// Taking the last one after an ordinal sort picks the highest version
						// folder, e.g. V02.00.00A sorts after V01.05.00C. This works only while
						// version names have fixed width.
						Array.Sort(names);
						string alphaHighestGood = names[names.Length-1];
						m_HelpFilePathDiags =  alphaHighestGood;
						return  m_HelpFilePathDiags;
					}
				}
				m_HelpFilePathDiags = string.Empty;
			}
			catch
			{
				m_HelpFilePathDiags = string.Empty;
			}
			return m_HelpFilePathDiags;
		}

		#region ToolWatch Diagnostics API

        /// <summary>
        /// Retrives the name of a topic within the helpfile composed uniquely for this alarm and message
        /// This will open to a specific topic, detailed explanation of the actions to take when THIS alarm happens
        /// </summary>
        /// <param name="alarmId"></param>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public string DiagnosticsHelpKeyword(uint alarmId, uint messageId)
        {
            return DiagnosticsHelpKeyword(alarmId.ToString(), messageId.ToString());
        }

        /// <summary>
        /// Retrives the name of a topic within the helpfile composed uniquly for this alarm and message
        /// This will open to a specific topic, detailed explanation of the actions to take when THIS alarm happens
        /// </summary>
        /// <param name="alarmId"></param>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public string DiagnosticsHelpKeyword(string alarmId, string messageId)
        {
            // The alarm id is ignored; the topic depends only on the message id.
            return GenerateDiagnosticsHelpKeyword(messageId);
        }

        /// <summary>
        /// See DiagnosticsHelpKeyword, also in this class.
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public static string GenerateDiagnosticsHelpKeyword(string messageId)
        {
            // Null or empty ids are rejected by the check. Ids that are not numbers, or are
            // negative, return null instead.
            GEException.CheckForNullOrEmptyArgument(messageId, "messageId");
            int val;
            if (!int.TryParse(messageId, out val))
                return null;
            if (val < 0)    // for alarms not part of a bitmap
                return null;
            // The original text is used, not the parsed value, so "007" gives "D_M007.htm".
            string helpKeyword = "D_M" + messageId + ".htm";
            return helpKeyword;
        }

        /// <summary>
        /// See DiagnosticsHelpKeyword, also in this class.
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public static string GenerateDiagnosticsHelpKeyword(uint messageId)
        {
            return GenerateDiagnosticsHelpKeyword(messageId.ToString());
        }
		#endregion

		/// <summary>
		/// Gives "Name, Version".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}, {1}", m_Name, m_Version);
		}

	}// end of class HardwareModuleInstallInfo
}
