/*
 * Works out where installed products sit on disk. It reads install roots from the 32-bit view of
 * the local-machine registry and builds product folders under them with Path.Combine. Two roots
 * are cached in static fields after their first successful read, while the third registry-backed
 * path is read again on every access. Version lookups map a product type string to its folder,
 * require that folder to exist, and list child folders whose names look like version labels,
 * optionally passing each through a caller callback. Other helpers return the highest numbered
 * update recorded for a package and map a few application names to an install-product name.
 */
using System;
using System.IO;
using System.Web;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections;
using QuataTro.Automation;
using Microsoft.Win32;
using System.Security.Principal;
using System.Data.SqlClient;



namespace QuataTro.Util
{
	/// <summary>
	/// InstallInfo is a static data informational class that when accessed provides all install related information
	/// to the ToolboxST code assemblies.  For example all install directory paths are register by the class.
	/// It contains all the product related directories that may have been installed.  For example the RootInstallDirectory;
	/// the location where all JALNETRO compliant products are installed follows:<p>
	/// <c>public static string RootInstallDirectory{...}</c></p>
	/// 
	/// This class also provides support for informational class calls designed to return product directory locations.
	/// 
	/// 
	/// </summary>
	/// 
	public class InstallInfo
	{
		/// <summary>
		/// Cache for RootInstallDirectory; stays null until a registry read finds a value, so a
		/// failed lookup is retried on the next access.
		/// </summary>
		static private string m_RootInstallDirectory = null;
		/// <summary>
		/// Cache for ControlSystemSolutionsDirectory, filled under the same rule as
		/// m_RootInstallDirectory: set only after the registry value is found.
		/// </summary>
		static private string m_ControlSystemSolutionsDirectory = null;
		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Globalization",
			"CA1304:SpecifyCultureInfo",
			MessageId = "System.Text.RegularExpressions.Regex.Replace(System.String,System.String)",
			Justification = "All versions upgraded to CurrentCulture, but not tested.")]
		static public string RootInstallDirectory
		{
			get 
			{
				// Returns the cached path once one was found; an empty result is never cached, so
				// callers keep hitting the registry until the value appears.
				if (m_RootInstallDirectory != null)
					return m_RootInstallDirectory;

				Object[] aCompanyNameAttribute;
				// The key name comes from the company text of the executing assembly, so the
				// lookup depends on that assembly carrying an AssemblyCompanyAttribute; the code
				// indexes element 0 without checking.
				aCompanyNameAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				string sCompanyName = ((AssemblyCompanyAttribute)aCompanyNameAttribute[0]).Company;
				string sKeyName = @"Software\" + sCompanyName;

				RegistryKey AppKey = null;
				try
				{
					// Registry32 forces the 32-bit registry view, so a 64-bit process reads the
					// same key as a 32-bit one; the base key is disposed at once, but the opened
					// subkey stays valid and is closed in the finally block.
					using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        if (hklm != null)
                        {
                            AppKey = hklm.OpenSubKey(sKeyName, false);
                        }
                    }

					// A missing key or missing value yields an empty string rather than null, and
					// every path derived from this property is then built from that empty root.
					if (AppKey == null)
						return "";
					Object val = AppKey.GetValue(  "RootInstallPath") ;
					if (val == null)
						return "";
					m_RootInstallDirectory = val.ToString();
					return m_RootInstallDirectory;
				}
				finally
				{
					if (AppKey != null)
						AppKey.Close();

				}
			}
		}


        /// <summary>
        /// Maps a component type to its install folder; the listed cases return named properties
        /// directly, and any other value is resolved by reflection.
        /// </summary>
        public static string GetProductInstallDirectory(ComponentType componentType)
        {
            switch (componentType)
            {
                case ComponentType.MarkVIe:
                    return MarkVIeDirectory;
                case ComponentType.EX2100ST:
                    return EX2100STDirectory;
                case ComponentType.EX2100e:
                    return EX2100eDirectory;
                case ComponentType.LS2100:
                    return LS2100Directory;
                case ComponentType.LS2100e:
                    return LS2100eDirectory;
                case ComponentType.PowerConversion:
                    return PowerConversionDirectory;
                case ComponentType.MarkStat:
                    return MarkStatDirectory;
                case ComponentType.MarkVI:
                    return MarkVIDirectory;
                case ComponentType.MarkVIeS:
                    return MarkVIeSDirectory;
                default:
                    try
                    {
                        // For unlisted values the property name is the enum name plus "Directory",
                        // so a member named X resolves to a public property named XDirectory on
                        // this class if one exists.
                        string pName = componentType.ToString();
                        string directoryPropertyName = pName + "Directory";

                        Type thisType = typeof(InstallInfo);
                        PropertyInfo directoryProperty = thisType.GetProperty(directoryPropertyName);
                        if (directoryProperty != null)
                        {
                            // GetValue with a null target works here because the matched
                            // properties are static; for an instance property it would throw and
                            // fall into the catch.
                            object directoryPath = directoryProperty.GetValue(null, null);
                            if (directoryPath != null)
                                return directoryPath.ToString();
                        }
                    }
                    catch
                    {
                        // Any reflection failure, like a missing property or a null value, ends in
                        // null; callers must handle null as well as the empty-string results from
                        // the registry-backed roots.
                        return null;
                    }
                    return null;
            }
        }


		/// <summary>
		/// Path.Combine with an empty first argument returns the second unchanged, so if
		/// RootInstallDirectory is empty this yields the relative name "Distributed IO" rather than
		/// an absolute path; the same holds for every root-based property below.
		/// </summary>
		static public string DistributedIODirectory
		{
			get{return Path.Combine(RootInstallDirectory, "Distributed IO");}
		}

        static public string DistributedSafetyIODirectory
        {
            get { return Path.Combine(RootInstallDirectory, "Distributed Safety IO"); }
        }

		/// <summary>
		/// The three block-library folders share one parent folder under the root; Versions and
		/// SubTypeVersions append a subtype below each of them.
		/// </summary>
		static public string ARESBlockLib
		{
            get { return Path.Combine(RootInstallDirectory, @"MarkVIeBlockLibs\ARESblocklib"); }
		}

        static public string MPCBlockLib
        {
            get { return Path.Combine(RootInstallDirectory, @"MarkVIeBlockLibs\MPCblocklib"); }
        }

        static public string ValidationBlockLib
        {
            get { return Path.Combine(RootInstallDirectory, @"MarkVIeBlockLibs\VALIDATIONblocklib"); }
        }

        static public string MarkVIeDirectory
        {
            get { return Path.Combine(RootInstallDirectory, "MarkVIe"); }
        }


        static public string VirtualMarkVIeDirectory
        {
            get { return Path.Combine(RootInstallDirectory, "Virtual MarkVIe"); }
        }

        static public string MarkVIeVirtualControllerDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"Mark VIe Virtual Controller"); }
        }


        static public string MarkVIeSDirectory
        {
            get { return Path.Combine(RootInstallDirectory, "MarkVIeS"); }
        }
        static public string CCGatewayDirectory
        {
            get { return Path.Combine(RootInstallDirectory, "CCGateway"); }
        }


        static public string VirtualMarkVIeSDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"Virtual MarkVIeS"); }
        }

        static public string MarkVIeSVirtualControllerDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"Mark VIeS Virtual Controller"); }
        }

        static public string EGDConfServerDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"EgdCfgServer"); }
        }

        static public string EGDManagementToolDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"EGD Management Tool"); }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Globalization",
            "CA1304:SpecifyCultureInfo",
            MessageId = "System.Text.RegularExpressions.Regex.Replace(System.String,System.String)",
            Justification = "All versions upgraded to CurrentCulture, but not tested.")]
        static public string ControlSystemSolutionsDirectory
        {

            // Same read-and-cache pattern as RootInstallDirectory, but from a fixed key and the
            // value named RootPath instead of a key derived from the assembly company.
            get
            {
                if (m_ControlSystemSolutionsDirectory != null)
                    return m_ControlSystemSolutionsDirectory;
                string sKeyName = @"SOFTWARE\JALNETRO\GE Control System Solutions";

                RegistryKey AppKey = null;
                try
                {
                    using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        if (hklm != null)
                        {
                            AppKey = hklm.OpenSubKey(sKeyName, false);
                        }
                    }

                    if (AppKey == null)
                        return "";
                    object val = AppKey.GetValue("RootPath");
                    if (val == null)
                        return "";
                    m_ControlSystemSolutionsDirectory = val.ToString();
                    return m_ControlSystemSolutionsDirectory;
                }
                finally
                {
                    if (AppKey != null)
                        AppKey.Close();

                }
            }
        }

        /// <summary>
        /// Built from ControlSystemSolutionsDirectory, not RootInstallDirectory, so MarkVI and its
        /// io subfolder follow the other root.
        /// </summary>
        static public string MarkVIDirectory
        {
            get { return Path.Combine(ControlSystemSolutionsDirectory, @"MarkVI"); }
        }
        static public string MarkVIIoDirectory
        {
            get { return Path.Combine(MarkVIDirectory, @"stdtree"); }
        }

        static public string WindPitchDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"Wind Pitch"); }
        }

        static public string WindPitch2_5Directory
        {
            get { return Path.Combine(RootInstallDirectory, @"Wind Pitch 2.5"); }
        }

        static public string WindPitch_40Nm_Directory
        {
            get { return Path.Combine(RootInstallDirectory, @"Wind Pitch 40Nm"); }
        }


        /// <summary>
        /// This and the next two properties return fixed display names, not filesystem paths,
        /// unlike the WindPitch...Directory properties above.
        /// </summary>
        static public string WindPitch_20Nm
        {
            get { return "20Nm Pitch System (Wind Pitch)"; }
        }


        static public string WindPitch_30Nm
        {
            get { return "30Nm Pitch System (Wind Pitch 2.5)"; }
        }

        static public string WindPitch_40Nm
        {
            get { return "40Nm Pitch System"; }
        }

        static public string MarkStatDirectory 
		{
            get { return Path.Combine(RootInstallDirectory, @"MarkStat Power Conversion"); }
		}



		static public string EX2100eDirectory
		{
            get { return Path.Combine(RootInstallDirectory, @"EX2100e Excitation Control"); }
		}



		static public string EX2100STDirectory 
		{
            get { return Path.Combine(RootInstallDirectory, @"EX2100ST Excitation Control"); }
		}

        static public string LS2100Directory
        {
            get { return Path.Combine(RootInstallDirectory, @"LS2100ST Static Starter Control"); }
        }



        static public string LS2100eDirectory
        {
            get { return Path.Combine(RootInstallDirectory, @"Static Starter Control"); }
        }

		static public string PowerConversionDirectory
		{
            get { return Path.Combine(RootInstallDirectory, @"Power Conversion"); }
		}
		

		static public string ToolboxST	
		{
            get { return Path.Combine(RootInstallDirectory, "ToolboxST"); }
		}



		static public string WorkStationST
		{
            get { return Path.Combine(RootInstallDirectory, @"WorkstationST Features"); }
		}

		static public string WorkstationSTWeb
		{
            get { return Path.Combine(RootInstallDirectory, "WorkstationST Web"); }
		}

        static public string HmiViewerToolsDirectory
        {
            get { return Path.Combine(RootInstallDirectory, "HMI Viewer Tools"); }
        }

        static public string WorkstationAlarmViewerDirectory
        {
            get { return Path.Combine(RootInstallDirectory, "WorkstationST Alarm Viewer"); }
        }

        static public string HilscherInstallDirectory
		{
			// Unlike the two cached roots above, this value is read from the registry again on
			// every access and is never stored.
			get 
			{
				string sKeyName = @"SOFTWARE\Hilscher GmbH\Sycon_net";

				RegistryKey AppKey = null;
				try
				{
					using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        if (hklm != null)
                        {
                            AppKey = hklm.OpenSubKey(sKeyName, false);
                        }
                    }

					if (AppKey == null)
						return "";
					Object val = AppKey.GetValue(  "InstallPath") ;
					if (val == null)
						return "";
					return val.ToString();
					
				}
				finally
				{
					if (AppKey != null)
						AppKey.Close();

				}
			}
		}

        static public string HilscherDataDirectory
        {
            get
            {
                // Built from the machine-wide common application data folder, not from any
                // registry root, so it has a value even when the registry lookups return empty
                // strings.
                string sHilscherConfigFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                sHilscherConfigFolder = System.IO.Path.Combine(sHilscherConfigFolder, "SYCONnet");
                return sHilscherConfigFolder;
            }
        }

        static public string HilscherCatalogDirectory
        {
            get
            {
                return Path.Combine(HilscherDataDirectory, @"netDevice");
            }
        }

        static public string HilscherGsdDirectory
        {
            get
            {
                return Path.Combine(HilscherDataDirectory, @"PROFIBUS\GSD");
            }
        }
        /// <summary>
        /// Chooses the product folder from sType, appends productSubType, throws when that folder
        /// is missing, and lists the version folders inside it. The callback is only forwarded for
        /// three types (MarkStat, EX2100e, LS2100e); for every other type it is replaced by null
        /// and ignored.
        /// </summary>
        static public string[] Versions(string sType, string productSubType, VersionIsSupportedCallbackDelegate isSupportedFilter)
        {
            string[] pVersions = null;
            string sProdTypeDirectory;
            if (sType == "PowerConversion")
            {
                // With an empty productSubType, Path.Combine returns the product folder itself,
                // which is how the one-argument overload lists versions directly under the product
                // folder.
                sProdTypeDirectory = Path.Combine(PowerConversionDirectory, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);
            }
            else if (sType == "MarkStat")
            {
                sProdTypeDirectory = Path.Combine(MarkStatDirectory, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, isSupportedFilter);
            }
            else if (sType == "EX2100ST")
            {
                sProdTypeDirectory = Path.Combine(EX2100STDirectory, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);
            }
            else if (sType == "EX2100e")
            {
                sProdTypeDirectory = Path.Combine(EX2100eDirectory, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, isSupportedFilter);
            }
            else if (sType == "LS2100")
            {
                sProdTypeDirectory = Path.Combine(LS2100Directory, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);
            }
            else if (sType == "LS2100e")
            {
                sProdTypeDirectory = Path.Combine(LS2100eDirectory, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, isSupportedFilter);
            }
            else if (sType == "CCGateway")
            {
                // CCGateway ignores productSubType and always lists versions directly under its
                // own folder.
                sProdTypeDirectory = CCGatewayDirectory;
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);
            }
            else if( sType == "ARESBlockLib")
            {
                sProdTypeDirectory = Path.Combine(ARESBlockLib, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);

            }
            else if (sType == "MPCBlockLib")
            {
                sProdTypeDirectory = Path.Combine(MPCBlockLib, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);

            }
            else if (sType == "ValidationBlockLib")
            {
                sProdTypeDirectory = Path.Combine(ValidationBlockLib, productSubType);
                if (!Directory.Exists(sProdTypeDirectory))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, sType);
                }
                pVersions = ComponentVersions(sProdTypeDirectory, null);

            }
            else
            {
                // An unrecognised type does not throw; it returns a single placeholder version
                // label, so callers always get a non-null array.
                pVersions = new[] { "V00.00.00A" };
            }
            return pVersions;
        }

        /// <summary>
        /// Convenience overload with no version filter.
        /// </summary>
        static public string[] Versions(string sType, string productSubType)
        {
            return Versions(sType, productSubType, null);
        }

        /// <summary>
        /// Passing "" as the subtype makes Path.Combine return the product folder unchanged, so
        /// versions are listed one level below it.
        /// </summary>
        static public string[] Versions(string sType)
        {
            return Versions(sType, "");
        }
        /// <summary>
        /// Instance wrapper around the static lookup; being virtual, it lets a subclass substitute
        /// its own version list.
        /// </summary>
        public virtual  string[] GetVersions(string sType)
        {
            return Versions(sType, "");
        }
        /// <summary>
        /// Uses the same type-to-folder mapping, exceptions and placeholder as Versions, with the
        /// filter as an optional parameter; the filter is again only honoured for MarkStat, EX2100e
        /// and LS2100e.
        /// </summary>
        static public string[] SubTypeVersions(string componentType, string subType,
                                               VersionIsSupportedCallbackDelegate isSupportedFilter = null)
        {
            string[] versions = null;
            string productSubTypeDirectoryPath;

            if (componentType == "PowerConversion")
            {
                productSubTypeDirectoryPath = Path.Combine(PowerConversionDirectory, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);
            }
            else if (componentType == "MarkStat")
            {
                productSubTypeDirectoryPath = Path.Combine(MarkStatDirectory, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, isSupportedFilter);
            }
            else if (componentType == "EX2100ST")
            {
                productSubTypeDirectoryPath = Path.Combine(EX2100STDirectory, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);
            }
            else if (componentType == "EX2100e")
            {
                productSubTypeDirectoryPath = Path.Combine(EX2100eDirectory, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, isSupportedFilter);
            }
            else if (componentType == "LS2100")
            {
                productSubTypeDirectoryPath = Path.Combine(LS2100Directory, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);
            }
            else if (componentType == "LS2100e")
            {
                productSubTypeDirectoryPath = Path.Combine(LS2100eDirectory, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, isSupportedFilter);
            }
            else if (componentType == "CCGateway")
            {
                productSubTypeDirectoryPath = CCGatewayDirectory;
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);
            }
            else if (componentType == "ARESBlockLib")
            {
                productSubTypeDirectoryPath = Path.Combine(ARESBlockLib, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);

            }
            else if (componentType == "MPCBlockLib")
            {
                productSubTypeDirectoryPath = Path.Combine(MPCBlockLib, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);

            }
            else if (componentType == "ValidationBlockLib")
            {
                productSubTypeDirectoryPath = Path.Combine(ValidationBlockLib, subType);
                if (!Directory.Exists(productSubTypeDirectoryPath))
                {
                    throw new GEException(BelroBex.ProductNotInstalled, componentType);
                }
                versions = ComponentVersions(productSubTypeDirectoryPath, null);

            }
            else
            {
                versions = new[] { "V00.00.00A" };
            }
            return versions;
        }

	    /// <summary>
	    /// Throws from Directory.GetDirectories if directoryPath does not exist; both public
	    /// callers check Directory.Exists first. The result keeps the order returned by the file
	    /// system, with no sorting, and is empty when no child folder qualifies.
	    /// </summary>
	    private static string[] ComponentVersions(string directoryPath , VersionIsSupportedCallbackDelegate isSupportedFilter)
        {
            ArrayList pAsArray = new ArrayList();
            string directoryName;
					
            string[] dirs = Directory.GetDirectories(directoryPath);
            foreach (string fullpath in dirs)
            {
                directoryName = Path.GetFileName(fullpath);
                // Only the upper-cased name is tested, so "v01.02.03a" passes while the original
                // casing is kept in the result; a name like "V1.2.3A" or "V01.02.03" fails because
                // each group needs two digits and a trailing letter.
                if (Regex.IsMatch(directoryName.ToUpper(), @"^V\d{2}\.\d{2}\.\d{2}[A-Z]$"))
                {
                    // The callback receives the full path of the version folder, not just its
                    // name; a null callback accepts every matching folder.
                    if (isSupportedFilter == null || isSupportedFilter(fullpath))
                    {
                        // Case-sensitive substring test: a path containing "MarkVI" but not
                        // "MarkVIe" also needs a firmware subfolder. For example,
                        // ...\MarkVI\V01.00.00A is kept only if ...\MarkVI\V01.00.00A\firmware
                        // exists, while MarkVIe and MarkVIeS paths skip this check.
                        if (directoryPath.Contains("MarkVI") && (!directoryPath.Contains("MarkVIe")))
                        {
                            string firmwarePath = Path.Combine(directoryPath, directoryName);
                            firmwarePath = Path.Combine(firmwarePath, "firmware");
                            if (Directory.Exists(firmwarePath))
                            {
                                pAsArray.Add(directoryName);
                            }
                        }
                        else
                        {
                            pAsArray.Add(directoryName);
                        }
                    }
                }
            }
            return (string[])pAsArray.ToArray(typeof(string));
        }



        /// <summary>
        /// Scans the value names, not the subkeys, of the package's InstalledUpdates key and
        /// returns the largest one that parses as an int. For example, names "5", "abc" and "12"
        /// give 12.
        /// </summary>
        public static int GetPackageHighestUpdateVersion(string installPackageName)
        {
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey key = hklm.OpenSubKey(@"Software\GE Energy\Installed\" + installPackageName +
                                                         @"\InstalledUpdates",
                                                         false))
                {
                    // Starts at 0, so negative or non-numeric names never change the result, and a
                    // key with no numeric names returns 0.
                    int highestInsVersion = 0;
                    if (key != null)
                    {
                        foreach (string subKeyName in key.GetValueNames())
                        {
                            int installedDate;
                            if (int.TryParse(subKeyName, out installedDate))
                            {
                                if (installedDate > highestInsVersion)
                                    highestInsVersion = installedDate;
                            }
                        }
                        return highestInsVersion;
                    }
                }
            }
            // Reached only when the InstalledUpdates key is missing, which gives the same 0 as a
            // key with no numeric value names.
            return 0;
        }

        /// <summary>
        /// Five application names share one install product whose name carries the running
        /// application's version; any other name gives an empty string.
        /// </summary>
        public static string GetInstallProductNameFromProductName(string productName)
        {
            switch (productName)
            {
                case "Configuration Management System":
                case "ToolboxST":
                case "Trender":
                case "WatchWindow":
                case "LiveView":
                    Version appVersion = new Version(Application.ProductVersion);
                    return @"ToolboxST\" + appVersion;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Callback used by the version listings: it is given a candidate version folder's full
        /// path and returns true to keep that version.
        /// </summary>
        public delegate bool VersionIsSupportedCallbackDelegate(string versionPath);
    }
}
