/*
 * Reads a certificate's extensions and maps them to a CertificateCapability level. Each extension
 * is rendered as text and considered only if that text names client authentication; within it the
 * four capability strings are searched in the fixed order Download, Force, Set, Base, and the
 * first one found decides. A certificate with no extensions, or none that qualify, gets None.
 */
namespace QuataTro.Util.CertificateManagement
{
    using System;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.AccessControl;
    using System.Security.Principal;

    public static class X509Certificate2Extensions
    {
        /// <summary>
        /// Matched as a case-insensitive substring of each extension's formatted text; since the
        /// field is public and writable, changing it changes which extensions qualify.
        /// </summary>
        public static string ClientAuthenticationExtensionName = "Client Authentication";
        
        // Strings that indicate RemoteSecurity capability
        private static string _CapabilityBaseStr = "1.3.6.1.4.1.311.21.8.9862841.7349477.6768800.13854649.3747005.165.10398140.7639553";
        /// <summary>
        /// Each capability string is searched for as plain text, not parsed; the first qualifying
        /// extension holding any of them ends the scan.
        /// </summary>
        private static string _CapabilitySetStr = "1.3.6.1.4.1.311.21.8.9862841.7349477.6768800.13854649.3747005.165.9248104.11029053";
        private static string _CapabilityForceStr = "1.3.6.1.4.1.311.21.8.9862841.7349477.6768800.13854649.3747005.165.15259830.4825189";
        private static string _CapabilityDownloadStr = "1.3.6.1.4.1.311.21.8.9862841.7349477.6768800.13854649.3747005.165.11417526.13085273";


        /// <summary>
        /// This routine extracts the identity capability based upon the client authentication extension
        /// in the certificate. Note that we use String compare for backwards compatibility with 
        /// existing certificates.
        /// </summary>
        public static CertificateCapability Capability(this X509Certificate2 certificate)
        {
            if (certificate.Extensions.Count > 0)
            {
                X509ExtensionEnumerator exten = certificate.Extensions.GetEnumerator();
                while (exten.MoveNext())
                {
                    // Format(true) gives the multi-line form of the extension, so the client
                    // authentication text and the capability strings are searched in one string.
                    var extensionString = exten.Current.Format(true);
                    if (-1 != extensionString.IndexOf(ClientAuthenticationExtensionName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (-1 != extensionString.IndexOf(_CapabilityDownloadStr, StringComparison.OrdinalIgnoreCase))
                        {
                            return CertificateCapability.Download;
                        }
                        if (-1 != extensionString.IndexOf(_CapabilityForceStr, StringComparison.OrdinalIgnoreCase))
                        {
                            return CertificateCapability.Force;
                        }
                        if (-1 != extensionString.IndexOf(_CapabilitySetStr, StringComparison.OrdinalIgnoreCase))
                        {
                            return CertificateCapability.Set;
                        }
                        if (-1 != extensionString.IndexOf(_CapabilityBaseStr, StringComparison.OrdinalIgnoreCase))
                        {
                            return CertificateCapability.Base;
                        }
                    }
                }
                return CertificateCapability.None;
            }
            return CertificateCapability.None;
        }
    }
}
