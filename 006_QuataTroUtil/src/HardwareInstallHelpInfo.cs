/*
 * Builds a case-insensitive map from product name to HardwareModuleInstallInfo by scanning install
 * folders, then answers lookups for diagnostics help file names and help topic keywords.
 * AddRootDir calls FindNewestModules, which for each product folder keeps the highest "V*" version
 * folder that holds "<product>.dll", plus a PFFA entry when that version has a fieldbus folder.
 * AddRootDir keeps only entries with a diagnostics help file unless all products are included.
 * AddDiagnosticHelpFilesFromDir adds entries built directly from .chm files. Set the language
 * properties before adding folders, because they are copied onto each entry only as it is added.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using QuataTro.Automation;


namespace QuataTro.Util
{
	/// <summary>
	/// Provides information about hardware, typically confined to the latest, newest version installed.
	/// </summary>
	public class HardwareInstallHelpInfo
	{
		/// <summary>
		/// Keyed by product name, ignoring case. In AddRootDir the first entry for a name wins;
		/// AddDiagnosticHelpFilesFromDir replaces an entry only when asked to overwrite.
		/// </summary>
		private IDictionary<string, HardwareModuleInstallInfo> m_ModulesByProductName;
		/// <summary>
		/// When true, modules with no diagnostics help file are kept as well.
		/// </summary>
		private bool m_IncludeAllProducts = false;
		/// <summary>
		/// Copied onto each entry at add time, so changing it later leaves existing entries
		/// unchanged.
		/// </summary>
		protected CultureInfo m_PrimaryLanguage;
		protected CultureInfo m_SecondaryLanguage;
		#region Construction / Destruction / Initialization

		public HardwareInstallHelpInfo()
		{
			// With this comparer, "markvie" and "MarkVIe" are the same key.
			m_ModulesByProductName = new Dictionary<string, HardwareModuleInstallInfo>(StringComparer.InvariantCultureIgnoreCase);
		}

        public HardwareInstallHelpInfo(bool includeallproducts)
        {
            m_IncludeAllProducts = includeallproducts;
            m_ModulesByProductName = new Dictionary<string, HardwareModuleInstallInfo>(StringComparer.InvariantCultureIgnoreCase);
        }

		#endregion Construction / Destruction / Initialization

		public CultureInfo PrimaryLanguage
		{
			get { return m_PrimaryLanguage; }
			set { m_PrimaryLanguage = value; }
		}

		public CultureInfo SecondaryLanguage
		{
			get { return m_SecondaryLanguage; }
			set { m_SecondaryLanguage = value; }
		}

		private class DirInfoComparer : IComparer<DirectoryInfo>
		{
			#region IComparer<DirectoryInfo> Members

			/// <summary>
			/// Compares y to x, so sorting puts names in descending order, e.g. "V02.00.00A" before
			/// "V01.05.00C".
			/// </summary>
			public int Compare(DirectoryInfo x, DirectoryInfo y)
			{
				return y.Name.CompareTo(x.Name);
			}

			#endregion
		}

		/// <summary>
		/// With hasSubProducts, each child folder of the root is a product; otherwise the root
		/// itself is the single product. Returns an empty list if the root is missing. File system
		/// errors are rethrown as GEException carrying the root name.
		/// </summary>
		private static ICollection<HardwareModuleInstallInfo> FindNewestModules(string rootDirName, bool hasSubProducts)
		{
			List<HardwareModuleInstallInfo> modules = new List<HardwareModuleInstallInfo>();
			try
			{
				DirectoryInfo productDir = new DirectoryInfo(rootDirName);
				if (!productDir.Exists)
					return modules;

				DirectoryInfo[] subDirs;
				DirectoryInfo[] versionDirs;

				if (hasSubProducts == true)
					subDirs = productDir.GetDirectories();
				else
					subDirs = new DirectoryInfo[] {productDir};

				foreach (DirectoryInfo productSubDir in subDirs)
				{
					// Only version folders directly under the product folder whose names start
					// with V are considered.
					versionDirs = productSubDir.GetDirectories("V*", SearchOption.TopDirectoryOnly);
					if (versionDirs.Length > 0)
					{
						if (versionDirs.Length > 1)
							Array.Sort(versionDirs, new DirInfoComparer());
						// version names are lexically sortable so use string comparison and take the greater one lexically
						for (int i = 0; i < versionDirs.Length; ++i)
						{
							string moduleDllName = productSubDir.Name + ".dll";
							// The DLL must be named after the product folder, e.g.
							// "<root>\MarkVIe\V05.00.00C\MarkVIe.dll".
							moduleDllName = Path.Combine(versionDirs[i].FullName, productSubDir.Name + ".dll");
							if (File.Exists(moduleDllName))
							{
								HardwareModuleInstallInfo miinfo = new HardwareModuleInstallInfo(productSubDir.Name, versionDirs[i].FullName);
								miinfo.DllName = moduleDllName;
								miinfo.Version = versionDirs[i].Name;
								modules.Add(miinfo);

								string fieldBusInstallDir = Path.Combine(versionDirs[i].FullName, "fieldbus");
								// Both this break and the one below stop at the first version, in
								// descending order, that has the DLL, so older versions are never
								// added.
								if (!Directory.Exists(fieldBusInstallDir))
									break;
								string pffaName = "PFFA";	// Set static name for all products
								// Every product's fieldbus folder yields an entry named PFFA,
								// which takes the parent's version name.
								HardwareModuleInstallInfo pffaInfo = new HardwareModuleInstallInfo(pffaName, fieldBusInstallDir);
								pffaInfo.DllName = Path.Combine(fieldBusInstallDir, "PFFA.dll");
								pffaInfo.Version = versionDirs[i].Name;
								modules.Add(pffaInfo);
								break;
							}		// end of if file exists
						}		// end of for version dir index
					}	// end of if there are version dirs under productSubDir
				}	// end if product sub dirs
			}
			catch (DirectoryNotFoundException ex)
			{
				// DirectoryNotFoundException derives from IOException, so it must be caught first.
				// Both map to FileOpenError; any other exception maps to FileReadError.
				GEException myEx = new GEException(BelroBex.FileOpenError, ex, rootDirName);
				myEx.UserData = rootDirName;
				throw myEx;
			}
			catch (IOException ex)
			{
				GEException myEx = new GEException(BelroBex.FileOpenError, ex, rootDirName);
				myEx.UserData = rootDirName;
				throw myEx;
			}
			catch (Exception ex)
			{
				GEException myEx = new GEException(BelroBex.FileReadError, ex, rootDirName);
				myEx.UserData = rootDirName;
				throw myEx;
			}
			return modules;
		}

        /// <summary>
        /// Looks only in the product's own folder, so the first entry found is the main module
        /// rather than PFFA. Returns null when no install folder is known or nothing is found.
        /// Exceptions from FindNewestModules are not caught here.
        /// </summary>
        public static HardwareModuleInstallInfo FindInstallInfo(ComponentType componentType)
        {
            string pathName = InstallInfo.GetProductInstallDirectory(componentType);
            if (!String.IsNullOrEmpty(pathName))
            {
                ICollection<HardwareModuleInstallInfo> installInfos = FindNewestModules(pathName, false);
                if (installInfos != null && installInfos.Count > 0)
                {
                    foreach (HardwareModuleInstallInfo hmif in installInfos)
                        if (hmif != null)
                            return hmif;
                }
            }
            return null;
        }

		/// <summary>
		/// Exceptions from the scan are logged and swallowed, so a bad root adds nothing and the
		/// caller continues.
		/// </summary>
		public void AddRootDir (string rootDirName, bool hasSubProducts)
		{
            ICollection<HardwareModuleInstallInfo> installInfos = null;
            try
            {
                installInfos = FindNewestModules(rootDirName, hasSubProducts);
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Exception from LoadIoLibraries " + ex);
                installInfos = null;
            }
            if (installInfos == null || installInfos.Count == 0)
                return;	// exception already logged or nothing to report
            foreach (HardwareModuleInstallInfo m_info in installInfos)
			{
                string productName = m_info.Name;
                string productDiagsHelpFile = m_info.DiagnosticsHelpFileName();
				try
				{
					m_info.PrimaryLanguage = m_PrimaryLanguage;
					m_info.SecondaryLanguage = m_SecondaryLanguage;

                    // DiagnosticsHelpFileName returns an empty string when no
                    // "<name>*Diags.en.chm" file is found, so such modules are dropped unless all
                    // products are included.
                    if (m_IncludeAllProducts == true || ! string.IsNullOrEmpty(productDiagsHelpFile))
                    {
                        // A duplicate name is logged and the entry already in the map is kept.
                        if (m_ModulesByProductName.ContainsKey(productName) == false)
                        {
                            m_ModulesByProductName.Add(productName, m_info);
                        }
                        else
                        {
                            JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error:  Hardware Help Info.  Module " + productName + " was already added.  FileName: " + productDiagsHelpFile);
                        }
                    }
				}
				catch(Exception ex)
				{
					JalmeDor.WriteLineIf(JalmeDor.TraceError, "Exception adding module " + productName + " to dictionary : " + ex);
				} 
			}		// end of foreach HardwareModuleInstallInfo
		}

        /// <summary>
        /// Splits on backslashes and returns the first segment shaped like V, two digits, dot, two
        /// digits, dot, two digits, then a letter. For example, "C:\x\MarkVIe\v05.01.00c\fieldbus"
        /// gives "v05.01.00c": the match ignores case, and the original casing is returned. Returns
        /// "" when no segment matches.
        /// </summary>
        public static string GetVersionFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "";

            string[] tokens = path.Split('\\');
            foreach (string s in tokens)
            {
                if (Regex.IsMatch(s.ToUpper(), @"^V\d{2}\.\d{2}\.\d{2}[A-Z]$"))
                {
                    return s;
                }
            }
            return "";
        }

		/// <summary>
		/// Builds one entry per .chm file, taking the name from the file name, with a trailing
		/// "Diags" removed, and the version from the folder path.
		/// </summary>
		private int AddDiagnosticHelpFilesFromDir(string rootDirName, bool overwriteExisting)
		{
			DirectoryInfo rootDir = null;
			int numNewHelpFiles = 0;
			try
			{
				rootDir = new DirectoryInfo(rootDirName);
			}
			catch(Exception ex)
			{
				JalmeDor.WriteIf(JalmeDor.TraceError, "Exception in AddHelpFilesFromDir : " + ex);
				rootDir = null;
			}
			if (rootDir == null || !rootDir.Exists)
				return 0;
			// The pattern matches only files directly in this folder, not in subfolders.
			FileSystemInfo[] files = rootDir.GetFileSystemInfos("*.chm");
			if (files == null)
				return 0;		// no target files
            
			foreach (FileSystemInfo fsfileName in files)
			{
				FileInfo fileName = fsfileName as FileInfo;
				if (fileName != null)
				{
					string fullFileName = fileName.FullName;
					try
					{
						HardwareModuleInstallInfo m_info = new HardwareModuleInstallInfo(fileName);
                        // Files that give an empty product name are skipped.
                        if (string.IsNullOrEmpty(m_info.Name) || string.IsNullOrEmpty(m_info.DiagnosticsHelpFileName()))
                            continue;
						m_info.PrimaryLanguage = m_PrimaryLanguage;
						m_info.SecondaryLanguage = m_SecondaryLanguage;
						m_info.Version = GetVersionFromPath(m_info.DirName);
                        if (m_IncludeAllProducts == true || !string.IsNullOrEmpty(fullFileName) /* it always will be */)
                        {
                            HardwareModuleInstallInfo hwminfo;
                            bool containsName = m_ModulesByProductName.TryGetValue(m_info.Name, out hwminfo);
                            // An existing product entry is replaced only when overwriteExisting is
                            // true; otherwise the new entry is dropped.
                            if (containsName == true)
                            {
                                if (overwriteExisting == true)
                                {
                                    m_ModulesByProductName[m_info.Name] = m_info;
                                    ++numNewHelpFiles;
                                }
                            }
                            else
                            {
                                m_ModulesByProductName.Add(m_info.Name, m_info);
                                ++numNewHelpFiles;
                            }
                        }
					}
					catch(Exception ex)
					{
						JalmeDor.WriteIf(JalmeDor.TraceError, "Exception adding module " + fullFileName + " to dictionary : " + ex);
					} 
				}		// end if foreach
			}
			return 0;
		}

        /// <summary>
        /// Returns the live map, so changes made through it affect FindModule and ModuleCount.
        /// </summary>
        public IDictionary<string, HardwareModuleInstallInfo> ModulesAvailable
        {
            get { return m_ModulesByProductName; }
        }

        /// <summary>
        /// Order matters. The install roots run first so the MarkVIe entry exists for the fieldbus
        /// lookup below. Help folders are added without overwriting, so a file such as
        /// "MarkVIeDiags.en.chm" in DiagHelp is added only if no MarkVIe entry was found earlier.
        /// </summary>
        public void AddDefaultRootDirs()
        {
            AddRootDir(InstallInfo.DistributedIODirectory, true);
            AddRootDir(InstallInfo.DistributedSafetyIODirectory, true);
            AddRootDir(InstallInfo.MarkVIeDirectory, false);
            AddRootDir(InstallInfo.MarkVIeSDirectory, false);
            AddRootDir(InstallInfo.MarkStatDirectory, true);
            AddRootDir(InstallInfo.EX2100eDirectory, true);
            AddRootDir(InstallInfo.LS2100eDirectory, true);

            string hmiViewerHelpDir = System.IO.Path.Combine(InstallInfo.HmiViewerToolsDirectory, "DiagHelp");
            AddDiagnosticHelpFilesFromDir(hmiViewerHelpDir, false);
            // Present only if the MarkVIe root produced an entry that passed the help file check
            // in AddRootDir, or if all products are included.
            if (m_ModulesByProductName.ContainsKey("MarkVIe"))
            {
                HardwareModuleInstallInfo mvie = m_ModulesByProductName["MarkVIe"];
                string mvieFieldBus = System.IO.Path.Combine(mvie.DirName, "fieldbus");
                AddDiagnosticHelpFilesFromDir(mvieFieldBus, false);
            }
        }

        public int ModuleCount { get { if (m_ModulesByProductName == null) return 0; else return m_ModulesByProductName.Count; } }

        /// <summary>
        /// Returns null for an empty name or for a name not in the map; the match ignores case.
        /// </summary>
        public HardwareModuleInstallInfo FindModule(string productName)
        {
            if (string.IsNullOrEmpty(productName))
                return null;
            if (m_ModulesByProductName == null)
            {
                AddDefaultRootDirs();
                if (m_ModulesByProductName == null)
                    return null;
            }
            HardwareModuleInstallInfo moduleInfo;
            bool present = m_ModulesByProductName.TryGetValue(productName, out moduleInfo);
            if (!present)
                return null;
            return moduleInfo;
        }

        public string DiagnosticHelpFileName(string productName)
        {
            if (string.IsNullOrEmpty(productName))
                return null;
            HardwareModuleInstallInfo hmii = FindModule(productName);
            if (hmii == null)
                return null;
            return hmii.DiagnosticsHelpFileName();
        }

        /// <summary>
        /// alarmId is passed through but ignored by the module. The keyword depends only on
        /// messageId, e.g. "42" gives "D_M42.htm", while a non-numeric or negative id gives null.
        /// </summary>
        public string DiagnosticsHelpKeyword(string productName, string alarmId, string messageId)
        {
            if (string.IsNullOrEmpty(productName))
                return null;
            HardwareModuleInstallInfo hmii = FindModule(productName);
            if (hmii == null)
                return null;
            return hmii.DiagnosticsHelpKeyword(alarmId, messageId);
        }

	} // end of class HardwareInstallHelpInfo
}	// end of namespace
