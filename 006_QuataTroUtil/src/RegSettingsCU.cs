using System;

using Microsoft.Win32;
using System.Security;
using QuataTro.Automation;

namespace QuataTro.Util
{
   /// <summary>
   ///   RegSettingsCU encapsulates saving to and reading from CURRENT_USER registry tree
   /// </summary>
   public class RegSettingsCU : RegSettings
   {
      public RegSettingsCU(string keypath)
         : this(keypath, true)
      { }

      public RegSettingsCU(string keypath, bool writable)
         : this(keypath, writable, null)
      { }


      /// <summary>
      /// A non-empty overriddenProductName replaces the product name and also forces the company
      /// name to a fixed value. A null or empty one keeps the inherited names.
      /// </summary>
      public RegSettingsCU(string keypath, bool writable, string overriddenProductName)
         : base(writable)
      {
         string _companyName;
         string _appName;
         if (string.IsNullOrEmpty(overriddenProductName))
         {
            _appName = m_AppName;
            _companyName = m_CompanyName;
         }
         else
         {
            _appName = overriddenProductName;
            // overriding Product Name means overriding Company Name too
            //
            _companyName = "Contoso";

         }
         // If either name is empty, nothing is opened and m_Key stays as the base constructor left
         // it.
         if (_companyName != null && _companyName.Length > 0 && _appName != null && _appName.Length > 0)
         {
            if (m_Key != null)
               m_Key.Close();


            // m_Key holds the Software parent only for now. It is closed and replaced once the
            // target key is resolved.
            m_Key = Registry.CurrentUser.OpenSubKey("Software", m_Writable);
            
            
            // For example, company "Contoso", product "App" and keypath "Prefs" give
            // "Contoso\App\Prefs" under HKCU\Software.
            string _subkey = string.Format("{0}\\{1}\\{2}", _companyName, _appName, keypath);

            RegistryKey _temp = null;

            try
            {
               _temp = m_Key.OpenSubKey(_subkey, m_Writable);
            }
            catch (ArgumentException ae)
            {
               throw new GEException(BelroBex.RegistryKeyNameLengthExceeded, ae, _subkey);
            }
            // in case if it's our first attempt to write to the registry,
            // create using a given subKeyPath
            if (m_Writable && _temp == null)
            {
               try
               {
                  // CreateSubKey also creates any missing intermediate keys on the path.
                  _temp = m_Key.CreateSubKey(_subkey);
               }
               catch (ArgumentException ae)
               {
                  throw new GEException(BelroBex.RegistryKeyNameLengthExceeded, ae, _subkey);
               }
               catch (SecurityException)
               {
                  // Security failures always propagate, even when registry errors are set to be
                  // ignored.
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
            if (m_Key != null)
            {
               m_Key.Close();
            }
            // m_Key can end up null here. A missing key opened read-only is not treated as an
            // error.
            m_Key = _temp;

            // if the flag 'ignore reg error' is 'false' (default) we fail for a writable attempt
            if (m_Key == null && m_IgnoreRegErrors == false)
            {
               // Only a writable open fails. A read-only open silently leaves m_Key null.
               if (writable == true)
                  throw new TalbeDex(BelroBex.RegistryAccessErrorHKCU, _subkey);
            }
            // otherwise the reg error is ignored and traced
            if (m_Key == null)
            {
               if (writable == true)
                  JalmeDor.WriteLine("RegSettings.cs: Ignored Registry Access Error (RegSettings.IgnoreRegistryErrors is set to true)");
            }

         }
      }

   }
}
