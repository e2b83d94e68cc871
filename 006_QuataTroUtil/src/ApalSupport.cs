using Microsoft.Win32;

namespace QuataTro.Util {
    /*
	 * This class supports implementation of the ApalEnabled registry key for this system.
	 * If ApalEnabled is not present, this class assume it is disabled.
     * 
	 * Since this is used only in installation, there is no need to cache
	 * the registry value for performance.
	 */
    public class ApalSupport {
        private static string m_ApalKeyLocationUnderHKey_LM = @"Software\GE Energy\WorkstationST";
        private static string m_ApalEnabledValueName = "ApalEnabled";

        public ApalSupport() { }

        public void SetIsApal(bool isApal) {
            RegistryKey key = null;
			try {
				// The 32-bit registry view is forced so that 64-bit processes read the same key as
				// 32-bit ones.
				using(RegistryKey baseKey =
				    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)) {
					if(baseKey != null) {
						key = baseKey.OpenSubKey(m_ApalKeyLocationUnderHKey_LM, true); // need writable key for SetValue
					}
				}
				// When the key does not exist, nothing is written and no error is raised.
				if(key != null) {
					if(isApal) {
                        key.SetValue(m_ApalEnabledValueName, 1u, RegistryValueKind.DWord);
                    }
                    else {
                        // Delete whole value so GetValue will return null.  We have compat requirement in IsApal
                        // that we co-exist with code that returns 0 instead of false from APAL test, but returns
                        // PROCESSOR_ARCHITECTURE= string also for APAL.  To keep from exploding compat,
                        // we need to enable setting APAL false to delete value, not just set to 0, so we can 
                        // retain original code's behavior.   Same results either way for new software that
                        // does comparisons between int & string.
                        object value = key.GetValue(m_ApalEnabledValueName);
                        // DeleteValue would throw if the value were missing, so it is checked
                        // first.
                        if(value != null)
                            key.DeleteValue(m_ApalEnabledValueName);
                    }
                }
			}
			finally {
				if(key != null) key.Close();
			}
		}

        /// <summary>
        /// Value of Apal - true if APAL code required on this system.
        /// </summary>
        public bool IsApal {
            get {
                RegistryKey key = null;
                try {
					using(RegistryKey baseKey =
					    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)) {
						if(baseKey != null)
							key = baseKey.OpenSubKey(m_ApalKeyLocationUnderHKey_LM);
					}
					if(key != null) {
                        object value = key.GetValue(m_ApalEnabledValueName);
                        // Only a DWORD with bit 0 set counts as enabled; string or missing values
                        // read as false.
                        if(value is int) {
                            return ((int)value & 0x01) == 0x01;
                        }
                    }
                    return false;
                }
                finally {
                    if(key != null)
                        key.Close();
                }
            }
        }

        /// <summary>
        /// Returns the localized error that should be displayed or printed when APAL is not allowed.
        /// </summary>
        public static string ApalNotAllowedMessage {
            get { return TorbeRia.ApalNotAllowedMessage; }
        }
    }
}
