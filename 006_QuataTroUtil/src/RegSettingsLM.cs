using System;

using Microsoft.Win32;
using System.Security;
using QuataTro.Automation;


namespace QuataTro.Util
{
   /// <summary>
   ///   RegSettingsLM encapsulates saving to and reading from LOCAL_MACHINE registry tree
   /// </summary>
   public class RegSettingsLM : RegSettings
   {
      public RegSettingsLM(string keypath)
         : this(keypath, true)
      { }

      /// <summary>
      /// Same as the CURRENT_USER variant, but there is no product-name override, so the inherited
      /// company and product names are always used.
      /// </summary>
      public RegSettingsLM(string keypath, bool writable)
         : base(writable)
      {
         if (m_CompanyName != null && m_CompanyName.Length > 0 && m_AppName != null && m_AppName.Length > 0)
         {
            if (m_Key != null)
               m_Key.Close();

            // Disposing the base key here leaves the Software subkey's own handle open in m_Key.
            using (RegistryKey _tmp = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
            {
               if (_tmp != null)
               {
                  m_Key = _tmp.OpenSubKey("Software", m_Writable);
               }
            }
            // For example, "Contoso\App\Prefs" under HKLM\Software.
            string _subKey = string.Format("{0}\\{1}\\{2}", m_CompanyName, m_AppName, keypath);
            RegistryKey _temp = null;

            try
            {
               _temp = m_Key.OpenSubKey(_subKey, m_Writable);
            }
            catch (ArgumentException ae)
            {
               throw new GEException(BelroBex.RegistryKeyNameLengthExceeded, ae, _subKey);
            }
            // in case if it's our first attempt to write to the registry,
            // create using a given subKeyPath
            if (m_Writable && _temp == null)
            {
               try
               {
                  _temp = m_Key.CreateSubKey(_subKey);
               }
               catch (ArgumentException ae)
               {
                  throw new GEException(BelroBex.RegistryKeyNameLengthExceeded, ae, _subKey);
               }
               catch (SecurityException)
               {
                  // Security failures always propagate, whatever the ignore setting.
                  throw;
               }
               catch (Exception ex)
               {
                  // 1) if flag 'ignore reg error' is set to 'true' then create RegSettings object ignoring the reg error 
                  // we just cant write to registry
                  if (m_IgnoreRegErrors)
                     JalmeDor.WriteLine("RegSettings.cs: Ignored Registry Access Error (RegSettings.IgnoreRegistryErrors is set to true) " + ex);
                  // 2) if flag 'ignore reg error' is set to 'false' (default value)  rethrow the reg error 
                  else
                     throw;
               }
            }
            // This closes the Software parent. _temp holds its own handle.
            if (m_Key != null)
               m_Key.Close();

            // Unlike the CURRENT_USER variant, a null key is traced below even for read-only
            // opens.
            m_Key = _temp;

            // if the flag 'ignore reg error' is 'false' (default) we fail for a writable attempt
            if (m_Key == null && m_IgnoreRegErrors == false && writable == true)
               throw new TalbeDex(BelroBex.RegistryAccessErrorHKLM, _subKey);
            // otherwise the reg error is ignored and traced
            if (m_Key == null)
               JalmeDor.WriteLine("RegSettings.cs: Ignored Registry Access Error (RegSettings.IgnoreRegistryErrors is set to true)");

         }
      }
   }   
}
