/*
 * Finds, lists and installs X.509 certificates in Windows certificate stores reached through the
 * Win32 helper, which enumerates stores by kind (service, current user, local machine) and returns
 * them as X509WindowsStoreEx wrappers. Lookup helpers enumerate, pick one store by
 * case-insensitive name, then close every enumerated store in a finally block, so the wrapper they
 * return is closed and callers must Open it before reading certificates.
 * AddOrUpdateServiceCertificate instead keeps its enumeration in instance state for FindStore and
 * Dispose. X509WindowsStoreEx tracks open or closed by its raw store handle, and
 * X509Certificate2Helper pairs a certificate with the wrapper it came from.
 */
namespace QuataTro.Util.CertificateManagement {
    using System; 
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates; 
    using QuataTro.Util;

    /// <summary>
    /// Call this object to enumerate the certificate stores and the certificates contained in each store.
    /// </summary>
    public class WindowsStoreManagement : IDisposable {

        /// <summary>
        /// Filled only by AddOrUpdateServiceCertificate; FindStore searches it and Dispose closes
        /// it, and it stays null until that call.
        /// </summary>
        private List<X509WindowsStoreEx> _Stores;
        /// <summary>
        /// Prefix FindStore puts before the store name, giving "&lt;service&gt;\&lt;store&gt;".
        /// </summary>
        private string _ServiceName = "";
        private static bool _Verbose;

        /// <summary>
        /// Constructor
        /// </summary>
        public WindowsStoreManagement() {
        }

        /// <summary>
        /// Dispose, closes all the stores and deallocates the stores resources.
        /// </summary>
        public void Dispose() {
            CloseAllStores(_Stores);
        }

        /// <summary>
        /// Closes all Opened stores.
        /// </summary>
        /// <param name="list"></param>
        private void CloseAllStores(List<X509WindowsStoreEx> list) {
            // A null list, as when Dispose runs before any AddOrUpdateServiceCertificate, is a
            // no-op.
            if(list == null) {
                return;
            }

            foreach(X509WindowsStoreEx store in list) {
                store.Close();
            }

            GC.Collect();
        }

        /// <summary>
        /// Method called to install a services certificate
        /// </summary>
        /// <param name="pfxfile"></param>
        /// <param name="servicename"></param>
        /// <param name="password"></param>
        /// <param name="verbose"></param>
        public void AddOrUpdateServiceCertificate(string pfxfile, string servicename, string password, bool verbose) {

            Win32.GetAllSIDS(null);
            _Verbose = verbose;
            _ServiceName = servicename;

            ConsoleEx.WritelineVerbose("");
            // Service stores come back with names of the form "<service>\<store>", the form
            // FindStore matches.
            _Stores = Win32.EnumerateStores(WindowsStoreType.Services, null, servicename);
            const string storename = "My";
            if (_Stores != null) {
                ConsoleEx.WritelineVerbose("Stores Enumerated");
            }

            // For servicename "Svc" this looks for "Svc\My", ignoring case; a missing store ends
            // in the exception in the else branch.
            X509WindowsStoreEx store = FindStore(storename);
            
            if(store != null) {

                ConsoleEx.WritelineVerbose(string.Format("Store found - {0}", store.StoreName));

                // Open the store for writing.
                store.Open(false);

                ConsoleEx.WritelineVerbose(string.Format("Store opened - {0}", store.IsStoreOpen.ToString()));

                // Loaded before the old certificate is touched, with PersistKeySet so the private key
                // survives after this object is gone, and MachineKeySet so it is kept with the machine,
                // where the service can read it; a wrong password or missing file throws out of this method.
                X509Certificate2 newcertificate = new X509Certificate2(pfxfile, password, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.MachineKeySet);

                // Matches on simple name first, then on the whole subject.
                X509Certificate2 certificate = store.FindCertificate(servicename);

                if(certificate != null) {
                    ConsoleEx.WritelineVerbose(string.Format("Cert found - {0}", certificate.Subject));

                    // The old certificate is removed before the new one is added; if the add then
                    // fails, the store is left with neither and this method throws.
                    bool deleted = store.DeleteCertificate(certificate);

                    // Only logs whether the removal succeeded; a false result does not stop the
                    // add below.
                    ConsoleEx.WritelineVerbose(string.Format("Cert deleted - {0}", deleted.ToString()));
                }
                else {
                    ConsoleEx.WritelineVerbose(string.Format("Cert not found - {0}", storename));
                }

                // The add runs whether or not an old certificate was found or removed.
                bool added = store.AddCertificate(newcertificate);

                if(added) {
                    ConsoleEx.WritelineVerbose(string.Format("Cert Added Successfully"));
                }
                else {
                    ConsoleEx.WritelineVerbose(string.Format("Cert Add Failed "));
                }

                // The store is closed before the failure is thrown, so the handle is released on
                // both paths.
                store.Close();
                if(!added) {
                    throw new Exception(string.Format("Unable to add certificate to the store {0}\\{1}", servicename, storename));
                }
            }
            else {
                throw new Exception(string.Format("The store {0}\\{1} was not found, unable to add certificate", servicename, storename));
            }
        }

        /// <summary>
        /// Looks in the Current user My store for the certificate.
        /// </summary>
        /// <returns></returns>
        public X509Certificate FindCurrentUserCertificate(string certname, string issuername) {
            // Returns null when the store is missing, the certificate is absent or any step
            // throws; errors are only logged.
            X509Certificate certificate = null;

        	X509WindowsStoreEx store = null;
        	try {
                store = GetCurrentUserMyStore();
                if(store == null) {
                    return null;
                }

                store.Open(true);

                // An empty or null issuername accepts any issuer, as FindCertificate(string,
                // string) shows.
                certificate = store.FindCertificate(certname, issuername);

                // Close zeroes the handle, so the second Close in finally does nothing after a
                // normal run but still releases the store when a step threw.
                store.Close();
            }
            catch (Exception e) {
                JalmeDor.WriteLine(BelroBex.WSMFindCurrentUserCertificate + e.Message);
                return null;
            }
            finally {
                if (store != null) store.Close();
            }

            return certificate;
        }

        /// <summary>
        /// Looks through the service store until it finds the certificate
        /// </summary>
        /// <param name="servicename"></param>
        /// <param name="issuername"></param>
        /// <returns></returns>
        public X509Certificate2 FindServiceCertificate(string servicename, string issuername) {
            X509Certificate2 certificate = null;

            X509WindowsStoreEx store = null;
            try {

                // The service name picks the store "<service>\My"; a missing store becomes an
                // exception that the catch below logs, giving null.
                store = GetServicesStore(servicename);
                if(store == null) {
                    throw new Exception(BelroBex.WSMEnumerateServicesStore);
                }

                store.Open(true);

                certificate = store.FindCertificate(servicename, issuername);

                store.Close();
            }
            catch (Exception e) {
                JalmeDor.WriteLine(String.Format(BelroBex.WSMFindServiceCertificate, servicename, e.Message));
                return null;
            }
            finally {
                if (store != null) store.Close();
            }

            return certificate;
        }

        /// <summary>
        /// Find the windows store for a service
        /// </summary>
        /// <param name="servicename"></param>
        /// <returns></returns>
        private X509WindowsStoreEx GetServicesStore(string servicename) {
            // Starting from an empty list lets the finally block call CloseAllStores even when
            // enumeration throws before assigning.
            List<X509WindowsStoreEx> stores = new List<X509WindowsStoreEx>();
            string name = string.Format(@"{0}\My", servicename);
            try {
                stores = Win32.EnumerateStores(WindowsStoreType.Services, null, servicename);

                foreach (X509WindowsStoreEx store in stores) {
                    if (string.Compare(store.StoreName, name, StringComparison.InvariantCultureIgnoreCase) == 0) {
                        // Returning from inside the loop still runs the finally, which closes
                        // every enumerated store, this one included, so the caller gets a closed
                        // wrapper to Open.
                        return store;
                    }
                }
            }
            catch (Exception e) {
                JalmeDor.WriteLine(BelroBex.WSMEnumerateServicesStore + e.Message);
                return null;
            }
            finally {
                CloseAllStores(stores);
            }
            return null;
        }

        /// <summary>
        ///  Find the Current user store.
        /// </summary>
        /// <returns></returns>
        public X509WindowsStoreEx GetCurrentUserMyStore() {
            string name = string.Format(@"My");
            List<X509WindowsStoreEx> stores = new List<X509WindowsStoreEx>();

            try {
                stores = Win32.EnumerateStores(WindowsStoreType.CurrentUser, null, "");

                foreach (X509WindowsStoreEx store in stores) {
                    if (string.Compare(store.StoreName, name, StringComparison.InvariantCultureIgnoreCase) == 0) {
                        return store;
                    }
                }
            }
            catch(Exception e) {
                // Enumeration failures are logged and reported as null, the same as a store that
                // was not found.
                JalmeDor.WriteLine(BelroBex.WSMEnumerateCurrentUserStore + e.Message);
                return null;
            }
            finally {
                CloseAllStores(stores);
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetCurrentUserMyStore, over local-machine stores and the fixed store
        /// name below.
        /// </summary>
        private X509WindowsStoreEx GetLocalMachineControlSTStore() {
            List<X509WindowsStoreEx> stores = new List<X509WindowsStoreEx>();
            string name = string.Format(@"GE ControlST");

            try {
                stores = Win32.EnumerateStores(WindowsStoreType.LocalMachine, null, "");

                foreach(X509WindowsStoreEx store in stores) {
                    if(string.Compare(store.StoreName, name, StringComparison.InvariantCultureIgnoreCase) == 0) {
                        return store;
                    }
                }
            }
            catch (Exception e) {
                JalmeDor.WriteLine(BelroBex.WSMEnumerateLocalMachineStore + e.Message);
                return null;
            }
            finally {
                CloseAllStores(stores);
            }
            return null;
        }

        /// <summary>
        /// Local-machine counterpart of GetCurrentUserMyStore for the My store.
        /// </summary>
        private X509WindowsStoreEx GetLocalMachineMyStore() {
            List<X509WindowsStoreEx> stores = new List<X509WindowsStoreEx>();
            string name = string.Format(@"My");

            try {
                stores = Win32.EnumerateStores(WindowsStoreType.LocalMachine, null, "");

                foreach(X509WindowsStoreEx store in stores) {
                    if(string.Compare(store.StoreName, name, StringComparison.InvariantCultureIgnoreCase) == 0) {
                        return store;
                    }
                }
            }
            catch (Exception e) {
                JalmeDor.WriteLine(BelroBex.WSMEnumerateLocalMachineStore + e.Message);
                return null;
            }
            finally {
                CloseAllStores(stores);
            }
            return null;
        }

        /// <summary>
        /// Searches _Stores, so AddOrUpdateServiceCertificate must have set it and _ServiceName
        /// first; the first case-insensitive match wins.
        /// </summary>
        private X509WindowsStoreEx FindStore(string name) {
            string findstore = string.Format(@"{0}\{1}", _ServiceName, name);

            foreach (X509WindowsStoreEx store in _Stores) {
                if (string.Compare(store.StoreName, findstore, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    return store;
                }
            }
            return null;
        }

        /// <summary>
        /// Every helper in the result points at the same wrapper, which is closed again once the
        /// certificates are read; an absent store gives an empty list.
        /// </summary>
        public List<X509Certificate2Helper> GetAllLocalMachineMyCertificates() {
            List<X509Certificate2Helper> certificates = new List<X509Certificate2Helper>();
            X509WindowsStoreEx store = GetLocalMachineMyStore();
            if(store != null) {

                store.Open(true);

                // Certificates is read while the store is open; on a closed wrapper it would give
                // an empty collection.
                foreach(X509Certificate2 certificate in store.Certificates) {
                    certificates.Add(new X509Certificate2Helper() {
                        X509Certificate2 = certificate, X509WindowsStore = store
                    });
                }
                store.Close();
            }
            return certificates;
        }

        /// <summary>
        /// Gathers certificates from four places in order: the service store named by
        /// certificatename, the current user's My store, a named local-machine store, then
        /// local-machine My. A missing store is skipped, and nothing is de-duplicated, so a
        /// certificate held in two stores appears twice.
        /// </summary>
        public List<X509Certificate2Helper> GetCertificatesWIthStores(string certificatename) {

            List<X509Certificate2Helper> certificates = new List<X509Certificate2Helper>();

            // certificatename is used as the service name, so this reads "<certificatename>\My".
            var store = GetServicesStore(certificatename);

            if(store != null) {
                store.Open(true);

                foreach(X509Certificate2 certificate in store.Certificates) {
                    certificates.Add(new X509Certificate2Helper() {
                        X509Certificate2 = certificate, X509WindowsStore = store
                    });
                }
                store.Close();
            }

            // The variable is reused; each helper keeps the wrapper it was built with, not the
            // latest one.
            store = GetCurrentUserMyStore();

            if(store != null) {
                store.Open(true);

                foreach (X509Certificate2 certificate in store.Certificates) {
                    certificates.Add(new X509Certificate2Helper() {
                        X509Certificate2 = certificate, X509WindowsStore = store
                    });
                }
                store.Close();
            }

            store = GetLocalMachineControlSTStore();

            if(store != null) {
                store.Open(true);

                foreach (X509Certificate2 certificate in store.Certificates) {
                    certificates.Add(new X509Certificate2Helper() {
                        X509Certificate2 = certificate, X509WindowsStore = store
                    });
                }
                store.Close();
            }

            // Needed by 'download' to get it's certificate
            certificates.AddRange(GetAllLocalMachineMyCertificates());

            return certificates;
        }

        /// <summary>
        /// Drops the store references and keeps the certificates in the order
        /// GetCertificatesWIthStores produced.
        /// </summary>
        public X509Certificate2Collection GetCertificatesFromStore(string certificatename) {

            List<X509Certificate2Helper> list = GetCertificatesWIthStores(certificatename);

            X509Certificate2Collection collection = new X509Certificate2Collection();

            foreach(X509Certificate2Helper helper in list) {
                collection.Add(helper.X509Certificate2);
            }

            return collection;
        }
    }

    /// <summary>
    /// Wraps an X509Store opened through the Win32 implementation, so that the store
    /// can be opened and closed without destroying its security settings.
    /// </summary>
    public class X509WindowsStoreEx {
        /// <summary>
        /// Replaced by a new X509Store over the raw handle on each successful Open.
        /// </summary>
        private X509Store _X509Store = null;
        private WindowsStoreType _WindowsStoreType;
        private string _StoreName;
        private bool _Created;
        /// <summary>
        /// Set from Win32.OpenStore on each Open and reset to false when a writable session is
        /// closed.
        /// </summary>
        private bool _Modified;
        private bool _ReadOnly;
        private string _Parent;
        /// <summary>
        /// Nonzero exactly while the store is open; IsStoreOpen, Certificates and StoreHandle all
        /// test it.
        /// </summary>
        private IntPtr _StorePtr = IntPtr.Zero;

        /// <summary>
        /// The wrapper starts closed whatever X509Store is passed, because the handle starts at
        /// zero.
        /// </summary>
        public X509WindowsStoreEx(X509Store store, WindowsStoreType windowsStoreType, string parent, string storename, bool created, bool modified, bool readOnly) {
            _X509Store = store;
            _WindowsStoreType = windowsStoreType;
            _Parent = parent;
            _StoreName = storename;
            _Created = created;
            _ReadOnly = readOnly;
            _Modified = modified;
        }

        public static void GetAllSidsUsingThread() {
            Win32.GetAllDidsUsingThread();
        }

        public string Parent {
            get { return _Parent; }
        }

        public bool IsCreated {
            get { return _Created; }
        }

        public bool IsModified {
            get { return _Modified; }
        }

        public bool IsReadOnly {
            get { return _ReadOnly; }
        }

        public WindowsStoreType StoreType {
            get { return _WindowsStoreType; }
        }

        public string StoreName {
            get { return _StoreName; }
        }

        /// <summary>
        /// While closed this returns a new empty collection instead of reading the wrapped store,
        /// so lookups on a closed store find nothing.
        /// </summary>
        public X509Certificate2Collection Certificates {
            get {
                if (_StorePtr == IntPtr.Zero) {
                    return new X509Certificate2Collection();
                }
                return _X509Store.Certificates;
            }
        }

        /// <summary>
        /// Returns the first certificate, in store order, whose simple name or else whole Subject
        /// equals the argument ignoring case; "Svc" matches a certificate named Svc, and "CN=Svc"
        /// matches a Subject of exactly "CN=Svc".
        /// </summary>
        public X509Certificate2 FindCertificate(string distinguishedname) {
            foreach(X509Certificate2 certificate in Certificates) {
                string name = certificate.GetNameInfo(X509NameType.SimpleName, false);
                string issuer = certificate.SubjectName.Name;

                if(string.Compare(name, distinguishedname, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    return certificate;
                }
                // Otherwise the whole subject must match the name.
                if(string.Compare(certificate.Subject, distinguishedname, StringComparison.InvariantCultureIgnoreCase) != 0) {
                    continue;
                }

                return certificate;
            }
            return null;
        }

        public X509Certificate2 FindCertificate(string distinguishedname, string issuerName) {
            foreach(X509Certificate2 certificate in Certificates) {
                string name = certificate.GetNameInfo(X509NameType.SimpleName, false);
                string issuer = certificate.IssuerName.Name;
                string subject = certificate.SubjectName.Name;

                // Issuer filtering is a case-sensitive substring test on the issuer name: "Root"
                // accepts "CN=Root CA"; null or empty accepts every issuer.
                bool eq = string.IsNullOrEmpty(issuerName) || issuer.Contains(issuerName);

                // A certificate whose name matches but whose issuer does not falls through to the
                // Subject test, which needs the same issuer match, so it is skipped.
                if(string.Compare(name, distinguishedname, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    if(eq == true) {
                        return certificate;
                    }
                }
                if(string.Compare(certificate.Subject, distinguishedname, StringComparison.InvariantCultureIgnoreCase) != 0) {
                    continue;
                }
                if(eq == true) {
                    return certificate;
                }
            }
            return null;
        }

        public IntPtr StoreHandle {
            get {
                if(_StorePtr == IntPtr.Zero || _X509Store == null) {
                    return IntPtr.Zero;
                }
                return _X509Store.StoreHandle;
            }
        }

        /// <summary>
        /// Reuses an open store only when the requested mode matches; otherwise it closes and
        /// reopens. On failure it returns false with the store closed and _ReadOnly unchanged.
        /// </summary>
        public bool Open(bool readOnly) {
            // Allows the store to be closed in one mode and then re-opened in another mode.
            if(IsStoreOpen && IsReadOnly == readOnly) {
                return true;
            }
            // no point in leaving the store open - it just uses resources.
            Close();

            _StorePtr = Win32.OpenStore(_WindowsStoreType,
                                        _StoreName,
                                        readOnly,
                                        true,//Dont Create
                                        false, // No access control
                                        /* out */
                                        out _Modified);
            
            if(_StorePtr == IntPtr.Zero) {
                return false;
            }
            _X509Store = new X509Store(_StorePtr);
            _ReadOnly = readOnly;
            // The handle is nonzero here, so this always returns true.
            return _StorePtr != IntPtr.Zero;
        }

        /// <summary>
        /// Adds a certificate to the store, 
        /// </summary>
        /// <param name="certificatefile"> file holding the certificate </param>
        /// <param name="password"> password of the certificate file </param>
        /// <returns></returns>
        public X509Certificate2 AddCertificate(string certificatefile, string password) {
            X509Certificate2 Cert = null;

            // Loading errors from the file or password are thrown, not caught; only a failed add
            // returns null.
            Cert = new X509Certificate2(certificatefile, password, X509KeyStorageFlags.PersistKeySet);

            if (AddCertificate(Cert)) {
                return Cert;
            }
            return null;
        }

        /// <summary>
        /// Add the Certificate to the store.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public bool AddCertificate(X509Certificate2 certificate) {
            // Any exception from Add, such as one from a store opened read-only, is logged and
            // reported as false.
            try {
                _X509Store.Add(certificate);
                return true;
            }
            catch (Exception e) {
                JalmeDor.WriteLine("AddCertificate failed, error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Delete the Certificate from the Store.
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public bool DeleteCertificate(X509Certificate2 cert) {
            // Failures are logged and reported as false, the same way AddCertificate reports them.
            try {
                _X509Store.Remove(cert);
                return true;
            }
            catch(Exception e) { 
                JalmeDor.WriteLine("DeleteCertificate failed, error: " + e.Message); 
                return false;
            }
        }

        /// <summary>
        /// Ends with the store closed whatever its state before, after one writable open.
        /// </summary>
        public void Save() {
            if(IsStoreOpen || IsReadOnly) {
                Close();
            }
            Open(false);
            Close();
        }

        /// <summary>
        /// Exceptions while closing are swallowed and the handle is zeroed anyway, so afterwards
        /// the wrapper always counts as closed.
        /// </summary>
        public void Close() {
            if(_StorePtr != IntPtr.Zero) {
                try {
                    _X509Store.Close();
                    // The raw handle from Win32.OpenStore is closed separately from the X509Store
                    // that wraps it.
                    Win32.CertCloseStore(_StorePtr, 0); 
                    if (!IsReadOnly){
                        _Modified = false;
                    }
                } catch (Exception) {}
            }
            _StorePtr = IntPtr.Zero;
        }

        public bool IsStoreOpen {
            get { return _StorePtr != IntPtr.Zero; }
        }

        public override string ToString() {
            return string.Format("Name: {0}, CertificateQty: {1} ", _StoreName, _X509Store.Certificates.Count.ToString());
        }
    }

    /// <summary>
    /// Pairs a certificate with the store wrapper it was read from; both fields are public and set
    /// by object initializers.
    /// </summary>
    public class X509Certificate2Helper {

        public X509WindowsStoreEx X509WindowsStore;
        public X509Certificate2 X509Certificate2;

        public X509Certificate2Helper() {
        }
    }
}
