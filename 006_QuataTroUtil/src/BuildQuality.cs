using Microsoft.Win32;
using System;

namespace QuataTro.Util
{
    /// <summary>
    /// Tool class for getting the build quality of the DVD media used for installing/upgrading HSI products.
    /// </summary>
    /// <remarks>
    /// <b>Method design</b>
    /// Reads the installation registry keys to find the build quality information the IS packages wrote when installing the product.
    /// IS installer writes the quality into Installed/&lt;product&gt;/&lt;version&gt;/Installed by/&lt;time-stamp&gt;/DVDBuildNumber
    /// </remarks>
    public class BuildQuality
    {
        /// <summary>
        /// Valid build qualities
        /// </summary>
        static private string[] m_ValidDVDBuildQualities = { "Charlie Candidate", "Released", "Release Candidate" };

        static private string m_InstallationKey = @"SOFTWARE\GE Energy\Installed\";

        /// <summary>
        /// gets the build quality from the installed subproduct.  A SubProduct is a
        /// product that has its own entry in programs and features.
        /// The installer should write this information when a product is installed.
        /// </summary>
        /// <param name="vInfo"> version.info </param>
        /// <param name="ProductName">Name of the HSI product that should have a build number for this dvd build. 
        /// </param>
        /// <returns></returns>
        public static string GetDVDReleaseQuality(string vInfo, string ProductName) {
            string subproduct = SubProductMap(ProductName);

            // Find matching product first
            string searchPath = m_InstallationKey + subproduct;
            // Opened read-only; the keys opened in this method are not closed.
            RegistryKey HSIFilesKey = Registry.LocalMachine.OpenSubKey(searchPath);

            // Product not found
            if (HSIFilesKey == null) {
                return null;
            }
            string[] versions = HSIFilesKey.GetSubKeyNames();
            string DVDQuality = null;


            foreach (string version in versions) {
                // The version must match exactly, comparing case-sensitively.
                if (version == vInfo) {
                    // This version matched (i.e. HSI DVD installation)
                    // Find the installation key depending upon whether this is a new install or update
                    string installkey = searchPath + @"\" + version + @"\Installed by";
                    RegistryKey installedKey = Registry.LocalMachine.OpenSubKey(installkey);
                    if (installedKey != null) {
                        // Get array of all subkeys
                        string[] installstamps = installedKey.GetSubKeyNames();

                        // Note that the installer will never write a new uninstall entry for the same product version
                        // unless the user had previously uninstalled the product; unistall will delete the key and all subkeys.
                        foreach (string stamp in installstamps) {
                            string newinstallkey = installkey + @"\" + stamp;
                            RegistryKey newinstallkey2 = Registry.LocalMachine.OpenSubKey(newinstallkey);
                            if (newinstallkey2 != null) {
                                // Read the subkeys of the installation results
                                string[] newinstallresults = newinstallkey2.GetValueNames();
                                foreach (string newinstallresult in newinstallresults) {
                                    // Yes, we do need to make this case insensitive for now to support dual build systems
                                    // until new packager & Installer are verified and deployed.  We are evolving the
                                    // registry entries that IS stores in the uninstall keys.
                                    if (string.Compare(newinstallresult, @"DVDBuildNumber", true) == 0) {
                                        string ret = newinstallkey2.GetValue(newinstallresult) as string;
                                        if (!string.IsNullOrEmpty(ret)) {
                                            foreach (string validDVDQuality in m_ValidDVDBuildQualities) {
                                                if (ret.Contains(validDVDQuality)) {
                                                    // Install or Upgrade succeeded
                                                    DVDQuality = validDVDQuality;
                                                    // This only leaves the quality loop; later stamps
                                                    // can still overwrite DVDQuality, so the last match
                                                    // wins.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null if the version key was not found or never written
            return DVDQuality;
        }

        /// <summary>
        /// Map the Executable name to the subproduct name.  
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        static string SubProductMap(string productName) {
            // ToolboxST Executables
            switch (productName) {
                // The ToolboxST tools all share the ToolboxST install entry; any other name is
                // used as it is.
                case @"ToolboxST":
                case @"Trender":
                case @"WatchWindow":
                case @"LiveView":
                    return @"ToolboxST";
                default:
                    return productName;
            }
        }
    }
}
