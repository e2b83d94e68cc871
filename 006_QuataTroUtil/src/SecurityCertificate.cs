using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using QuataTro.Automation;

namespace QuataTro.Util
{
    public class SecurityCertificate
    {
        #region ModuleVariables

        #endregion

        #region Constants

        #endregion

        #region StaticFunctions

        /// <summary>
        /// A null info object throws; otherwise it searches the user's personal store. Returns 1 on
        /// success and throws on failure.
        /// </summary>
        public static int GetClientCertificate(ICyberSecurityInfo cybercecurityinfo, ref X509Certificate2 certificate)
        {
            if (cybercecurityinfo == null)
            {
                throw new GEException(CommonExceptionResources.SSLCyberSecurityInfoNull);
            }
            else
            {
                return SelectBestClientCertificate(cybercecurityinfo.UserOrApplicationName, cybercecurityinfo.IssuerName, cybercecurityinfo.DomainName, ref certificate);
            }
        }

        // This function selects the Client Certificate from a certificate collection
        //
        // ClientSubjectName - The subject name of the client certificate
        // ClientIssuerName - The issuer name of the client certificate
        // DomainName - The domain name of the domain controller
        // Certificate - The X509Certificate2 object returned
        // 
        // Throws GEException if no suitable certificate is found
        public static void GetAndValidateCertificateFromCollection(X509Certificate2Collection certs1, string ClientSubjectName, string ClientIssuerName,
                                            string DomainName, ref X509Certificate2 Certificate)
        {
            // The filters narrow in order: domain DC in the subject, then issuer CN, then the UPN
            // in SAN, then client-auth EKU, then time validity, then private key. Each empty step
            // throws with its own message.
            string errmsg = "";
            Certificate = null;
            // Every failure, including the GEExceptions thrown here, is caught below and thrown
            // again wrapped in SSLClientCertException. So callers only ever see the wrapped text.
            try
            {
                // Make sure the collection isn't empty
                if (certs1.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLUserStoreEmpty, ClientSubjectName);
                    throw new GEException(errmsg);
                }

                // Check the domain
                X509Certificate2Collection domaincerts = GetCertList(certs1, "DC=" + DomainName, 0);
                if (domaincerts.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientDomainNameNotFound, ClientSubjectName, DomainName);
                    throw new GEException(errmsg);
                }

                // Check the issuername
                X509Certificate2Collection issuernamecerts = GetCertList(domaincerts, "CN=" + ClientIssuerName, 1);
                if (issuernamecerts.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientIssuerNameNotFound, ClientSubjectName, ClientIssuerName);
                    throw new GEException(errmsg);
                }

                // Check the subject name
                X509Certificate2Collection subjectnamecerts = GetCertList(issuernamecerts, ClientSubjectName, 2);
                if (subjectnamecerts.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientSubjectNameNotFound, ClientSubjectName);
                    throw new GEException(errmsg);
                }

                // Check the extended key usage
                X509Certificate2Collection EKUcerts = subjectnamecerts.Find(X509FindType.FindByApplicationPolicy, "1.3.6.1.5.5.7.3.2", true);
                if (EKUcerts.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientEKUNotFound, ClientSubjectName);
                    throw new GEException(errmsg);
                }

                // Check that the certificate has not expired
                X509Certificate2Collection Timecerts = EKUcerts.Find(X509FindType.FindByTimeValid, DateTime.Now, true);
                if (Timecerts.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientTimeValidNotFound, ClientSubjectName);
                    throw new GEException(errmsg);
                }

                // Make sure that the certs have private keys
                X509Certificate2Collection privatecerts = new X509Certificate2Collection();
                for (int i = 0; i < Timecerts.Count; i++)
                {
                    if ((Timecerts[i] != null) && (Timecerts[i].HasPrivateKey))
                    {
                        privatecerts.Add(Timecerts[i]);
                    }
                }

                if (privatecerts.Count < 1)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLNoPrivateKey, ClientSubjectName);
                    throw new GEException(errmsg);
                }

                // If there are still multiple certs left in the collection
                // then return the most recent of the group.
                if (privatecerts.Count == 1)
                {
                    Certificate = privatecerts[0];
                }
                else
                {
                    // When several remain, the one with the latest NotBefore wins. On a tie the
                    // earlier index is kept.
                    int indx = 0;                           // Index of newest Certificate in collection
                    DateTime notbefore = privatecerts[0].NotBefore;
                    // Compare the Issued On date of two certificates "i" and "newindx" and
                    // store the "newindx" if "i" is newer.
                    for (int i = 1; i < privatecerts.Count; i++)
                    {
                        DateTime issuedOn = privatecerts[i].NotBefore;
                        if (issuedOn > notbefore)
                        {
                            indx = i;
                            notbefore = issuedOn;
                        }
                    }

                    Certificate = privatecerts[indx];
                }

                if (Certificate == null)
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientCertNull, ClientSubjectName);
                    throw new GEException(errmsg);
                }
            }
            catch (Exception e)
            {
                if ((e.Message != null) && (e.Message.Length > 0))
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientCertException, e.Message);
                }
                else
                {
                    errmsg = String.Format(CommonExceptionResources.SSLClientCertException, " ");
                }

                // Check to see if there is an inner exception - if there is add it.
                if ((e.InnerException != null) && (e.InnerException.Message.Length > 0))
                {
                    errmsg = errmsg + " (" + e.InnerException.Message + ")";
                }

                // A new GEException is thrown and the original stack trace is not kept; only the
                // messages survive.
                throw new GEException(errmsg);
            }


        }
        /// <summary>
        /// Null and empty names are both rejected. Whitespace is allowed through.
        /// </summary>
        private static void ValidateParameters(string ClientSubjectName, string ClientIssuerName, string DomainName)
        {
            string errmsg = "";
            // Client Subject Name cannot be empty
            if (String.IsNullOrEmpty(ClientSubjectName))
            {
                errmsg = string.Format(CommonExceptionResources.SSLClientSubjectNameBlank);
                throw new GEException(errmsg);
            }

            // Client Issuer Name cannots be empty
            if (String.IsNullOrEmpty(ClientIssuerName))
            {
                errmsg = string.Format(CommonExceptionResources.SSLClientIssuerNameBlank);
                throw new GEException(errmsg);
            }

            // Domain name cannot be empty
            if (String.IsNullOrEmpty(DomainName))
            {
                errmsg = string.Format(CommonExceptionResources.SSLDomainNameBlank);
                throw new GEException(errmsg);
            }
        }

        /// <summary>
        /// Validates before opening the store, so a validation error throws the bare GEException
        /// and is not wrapped. Returns 1 on success; every failure throws.
        /// </summary>
        public static int SelectBestClientCertificate(string ClientSubjectName, string ClientIssuerName, string DomainName, ref X509Certificate2 Certificate)
        {

            Certificate = null;
            X509Store store = null;

            ValidateParameters(ClientSubjectName, ClientIssuerName, DomainName);

            try
            {
                // Open the certificate store
                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);


                // Create a certificate collection from the user store.
                X509Certificate2Collection certs1 = store.Certificates;
                GetAndValidateCertificateFromCollection(certs1, ClientSubjectName, ClientIssuerName, DomainName, ref Certificate);

                return 1;

            }
            finally
            {
                // Close the Client Certificate store
                if (store != null)
                {
                    // Runs on both success and exception, so the store is always closed once
                    // opened.
                    store.Close();
                }
            }
        }

        // This function gets the Root Certificate from the credentials store
        //
        // SubjectName - The subject name of the root certificate
        // DomainName - The domain name of the domain controller
        // Certificate - The X509Certificate2 object returned
        // 
        // Returns 1 on success
        // Throws GEException if the Certificate could not be found in the windows store
        public static int GetRootCertificate(string RootSubjectName, string DomainName, ref X509Certificate2 Certificate)
        {
            // Searches the CurrentUser Root store for a self-issued CA certificate. DomainName is
            // checked here but is only used in the error message.
            string errmsg = "";
            // Create a certificate store object.
            X509Store store = null;

            Certificate = null;

            // Root Subject Name cannot be empty
            if (String.IsNullOrEmpty(RootSubjectName))
            {
                errmsg = string.Format(CommonExceptionResources.SSLRootSubjectNameBlank);
                throw new GEException(errmsg);
            }

            // Domain name cannot be empty
            if (String.IsNullOrEmpty(DomainName))
            {
                errmsg = string.Format(CommonExceptionResources.SSLDomainNameBlank);
                throw new GEException(errmsg);
            }

            //
            // Find the Root CA certificates
            //
            try
            {
                // Open the certificate store
                store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);

                // Create a certificate collection from the user store.
                X509Certificate2Collection certsc = store.Certificates;

                // Check if the collection is empty
                if (certsc.Count < 1)
                {
                    errmsg = string.Format(CommonExceptionResources.SSLRootStoreEmpty);
                    throw new GEException(errmsg);
                }

                // Check the subject name
                X509Certificate2Collection x = GetCertList(certsc, "CN=" + RootSubjectName, 0);
                if (x.Count < 1)
                {
                    errmsg = string.Format(CommonExceptionResources.SSLRootSubjectNameNotFound, RootSubjectName);
                    throw new GEException(errmsg);
                }

                // Check if the issuer name matches the subject name
                X509Certificate2Collection ianssubCerts = GetCertList(x, "CN=" + RootSubjectName, 1);
                if (ianssubCerts.Count < 1)
                {
                    errmsg = string.Format(CommonExceptionResources.SSLRootIssuerNameNotFound, RootSubjectName);
                    throw new GEException(errmsg);
                }

                // Check the key usage - this should contain KeyCertSign
                X509Certificate2Collection keyUsageCerts = ianssubCerts.Find(X509FindType.FindByKeyUsage, X509KeyUsageFlags.KeyCertSign, true);
                if (keyUsageCerts.Count < 1)
                {
                    errmsg = string.Format(CommonExceptionResources.SSLRootKeyUsageNotFound, "KeyCertSign");
                    throw new GEException(errmsg);
                }

                // Check that the certificate has not expired
                X509Certificate2Collection certs5 = keyUsageCerts.Find(X509FindType.FindByTimeValid, DateTime.Now, true);
                if (certs5.Count < 1)
                {
                    errmsg = string.Format(CommonExceptionResources.SSLRootTimeValidNotFound, RootSubjectName);
                    throw new GEException(errmsg);

                }

                // If there are still multiple certs left in the collection
                // then return the most recent of the group.
                if (certs5.Count == 1)
                {
                    Certificate = certs5[0];
                }
                else
                {
                    // Ties keep the earliest index, as in the client selection.
                    int indx = 0;                           // Index of newest Certificate in collection
                    DateTime notbefore = certs5[0].NotBefore;

                    // Compare the Issued On date of two certificates "i" and "newindx" and
                    // store the "newindx" if "i" is newer.
                    for (int i = 1; i < certs5.Count; i++)
                    {
                        DateTime issuedon = certs5[i].NotBefore;
                        if (issuedon > notbefore)
                        {
                            indx = i;
                            notbefore = issuedon;
                        }
                    }
                    Certificate = certs5[indx];
                }
            }
            catch (Exception e)
            {
                // Make sure that the store gets closed
                if (store != null)
                {
                    // The store is closed here on failure and after the try block on success. A
                    // new exit path must close it too.
                    store.Close();
                }
                errmsg = string.Format(CommonExceptionResources.SSLRootCertException, RootSubjectName, DomainName, e.Message);
                // Check to see if there is an inner exception - if there is add it.
                if ((e.InnerException != null) && (e.InnerException.Message.Length > 0))
                {
                    errmsg = errmsg + ": " + e.InnerException.Message;
                }
                throw new GEException(errmsg);
            }

            // Close the Root Certificate store
            store.Close();
            return 1;
        }

        //Match algorithm for certificate collection
        protected static X509Certificate2Collection GetCertList(X509Certificate2Collection InCerts, string SearchString, uint Option)
        {
            string extsubstring = "";
            string altName = "";
            X509Certificate2Collection retVal = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
            // Empty the output collection
            retVal.Clear();
            // Null or empty input, an empty search string, or an Option above 2 all give an empty
            // collection. Option 0 matches the subject, 1 the issuer, 2 the UPN in Subject
            // Alternative Name.
            if ((InCerts == null) || (InCerts.Count < 1) ||
                (string.IsNullOrEmpty(SearchString)) ||
                (Option > 2))
            {
                return retVal;
            }
            switch (Option)
            {
                case 0:
                    // Check subject name search string
                    // Loop through the incoming certificates list
                    for (int i = 0; i < InCerts.Count; i++)
                    {
                        // Check each certificate subject for a match with the subjectname search string
                        if ((InCerts[i] != null) && (!string.IsNullOrEmpty(InCerts[i].Subject)) && (InCerts[i].Subject.ToLower().Contains(SearchString.ToLower())))
                        {
                            // Add certificate to output list
                            retVal.Add(InCerts[i]);
                        }
                    }
                    break;
                case 1:
                    // Check Issuer name search string
                    // Loop through the incoming certificates list
                    for (int i = 0; i < InCerts.Count; i++)
                    {
                        // Check each certificate issuer name for a match with the issuername search string
                        if ((InCerts[i] != null) && (!string.IsNullOrEmpty(InCerts[i].Issuer)) && (InCerts[i].Issuer.ToLower().Contains(SearchString.ToLower())))
                        {
                            // Add certificate to output list
                            retVal.Add(InCerts[i]);
                        }
                    }
                    break;
                case 2:
                    // Check principal name search string
                    // Loop through the incoming certificates list
                    for (int i = 0; i < InCerts.Count; i++)
                    {
                        if (InCerts[i] != null)
                        {
                            // Loop through all the Extensions
                            for (int j = 0; j < InCerts[i].Extensions.Count; j++)
                            {
                                if (InCerts[i].Extensions[j] != null)
                                {
                                    // Empty the substring output
                                    altName = "";
                                    // get the extension formatted as a string
                                    extsubstring = InCerts[i].Extensions[j].Format(false);
                                    // Finds "Principal Name=" in the extension's formatted text
                                    // and takes the part up to "@". Example: "Principal
                                    // Name=jdoe@corp" yields "jdoe", which must contain the search
                                    // string, with case ignored.
                                    if ((!string.IsNullOrEmpty(extsubstring)) && (GetSubstring(extsubstring, "Principal Name=", "@", false, ref altName) > 0) &&
                                        (!string.IsNullOrEmpty(altName)) && (altName.ToLower().Contains(SearchString.ToLower())))
                                    {
                                        // Adds the certificate at most once, even if several
                                        // extensions match.
                                        retVal.Add(InCerts[i]);
                                        // Break out of the loop since we have got a match.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            return retVal;
        }

        // This function returns a substring between BeforeString and AfterString
        // Example - SourceString = "Alex Sample (asample@example.com)" 
        //           BeforeString = "(",AfterString = "@" , CaseSensitive = false;
        //           Substring = "asample"
        // 
        // Arguments:- SourceString - The string to be parsed
        //             BeforeString - The starting delimiter, Cannot be a null
        //             AfterString - The ending delimiter
        //             CaseSensitive - Whether the search for the substring is case sensitive or not
        //             Substring - The Substring output
        //
        // Returns - 1 - Success
        //          -1 - SourceString is NULL
        //          -2 - BeforeString is NULL
        //          -3 - AfterString is NULL
        //          -4 - SourceString is too small to compare to BeforeString
        //          -5 - SourceString is too small to compare to AfterString
        //          -6 - No substring match for BeforeString
        //          -7 - Source String is too small for a match after BeforeString
        //          -8 - No substring match for AfterString
        //          -9 - Output Substring is NULL
        //          -10 - Catch all error for sanity checking
        //
        private static int GetSubstring(string SourceString, string BeforeString, string AfterString, bool CaseSensitive, ref string Substring)
        {
            // Return error If it is a NULL string
            int afterIndex = -1;
            string beforesubstring = "";
            Substring = "";

            try
            {
                if (String.IsNullOrEmpty(SourceString))
                {
                    return -1;
                }

                if (String.IsNullOrEmpty(BeforeString))
                {
                    return -2;
                }

                if (String.IsNullOrEmpty(AfterString))
                {
                    return -3;
                }

                // Return error if the string is smaller than the Beforestring
                if (SourceString.Length <= BeforeString.Length)
                {
                    return -4;
                }

                // Return error If the String is smaller than the AfterString
                if (SourceString.Length <= AfterString.Length)
                {
                    return -5;
                }

                // find the index for the BeforeString
                if (CaseSensitive)
                {
                    // afterIndex first holds where BeforeString starts, and is then reused for
                    // where AfterString is found.
                    afterIndex = SourceString.IndexOf(BeforeString);
                }
                else
                {
                    afterIndex = SourceString.ToLower().IndexOf(BeforeString.ToLower());
                }

                // Check for invalid index
                if (afterIndex < 0)
                {
                    return -6;
                }

                // Do the substring after the "BeforeString"
                beforesubstring = SourceString.Substring(afterIndex + BeforeString.Length);
                if (String.IsNullOrEmpty(beforesubstring))
                {
                    return -7;
                }

                // find the index of the AfterString
                if (CaseSensitive)
                {
                    afterIndex = beforesubstring.IndexOf(AfterString);
                }
                else
                {
                    afterIndex = beforesubstring.ToLower().IndexOf(AfterString.ToLower());
                }

                // Check for a valid index
                if (afterIndex < 1)
                {
                    // An index of 0 means an empty substring, so it is rejected here along with
                    // not found. That is why -9 cannot happen after this check.
                    return -8;
                }

                // substring AFTER "BeforeString" and BEFORE "AfterString"
                beforesubstring = beforesubstring.Substring(0, afterIndex);
                if (String.IsNullOrEmpty(beforesubstring))
                    return -9;

                Substring = beforesubstring;
            }
            catch
            {
                // Any exception becomes -10, and Substring stays "".
                return -10;
            }

            return 1;     // return success
        }
        #endregion
    }
}
