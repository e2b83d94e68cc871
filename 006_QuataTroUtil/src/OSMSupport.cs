using System;
using System.Windows.Forms;

using Microsoft.Win32;


namespace QuataTro.Util
{
   /// <summary>
    /// Used to determine if the software being access is being access from within Open Systems Mode,
    /// the mode that the WinPro software allows - and Disallows - you to run the EQUIP software from.
    /// </summary>
    /// <remarks>
    /// You must call SetIsOsm first, to set the mode based upon whether or not your software
    /// is running within WinPro's OSM mode (using OSM custom action.
    /// This object is NOT AUTOMATICALLY created.
    /// Best way to create this object is to create a file scope variable in your main executing object's file.
    /// </remarks>
    public class OSMSupport
	{
		/// <summary>
		/// Gets the result of reading/interpreting the OSMEnabled value in the WinPro hierarchy.
		/// </summary>
		/// <remarks>
		/// You cannot write to this property.  Please use the SetIsOsm method to set this value. 
		/// </remarks>
		public bool IsOSM { get { return m_IsOsm; } }

		/// <summary>
		/// Standard message telling the user that the operation is not allowed in Open Systems Mode.
		/// </summary>
		public static string OsmNotAllowedMessage { get { return TorbeRia.OsmNotAllowedMessage; } }

		/// <summary>
		/// Constructor which reads the current set state of the OSMEnabled value in the registry.
		/// </summary>
		public OSMSupport() 
		{ 
			// Read once here, so later registry changes are seen only after SetIsOsm or in a new
			// instance.
			m_IsOsm = ReadIsOsmRegistryKey();
		}

		/// <summary>
		/// Allows you to set the IsOSM mode.
		/// </summary>
		/// <param name="isOsm">true=OSM mode, false not in OSM mode.</param>
		/// <remarks>
		/// This method cannot be called directly from an MSI installer, and 
		/// must be run from an .exe.
		/// </remarks>
		public void SetIsOsm(bool isOsm)
		{ 
			// Set before touching the registry, so IsOSM reflects the request even if the key is
			// missing or the write throws.
			m_IsOsm = isOsm;
			RegistryKey key = null;
			try
			{
				// The 32-bit view makes 64-bit and 32-bit processes use the same key. Opening it
				// writable under HKLM needs sufficient rights; a refusal propagates from here.
				using(RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					if(baseKey != null)
						key = baseKey.OpenSubKey(m_OSMKeyLocationUnderHKey_LM, true);
				}
				// A missing subkey is not created, so nothing is written in that case.
				if(key != null)
				{
					// Enabling writes DWORD 1. Disabling removes the value rather than writing 0,
					// which reads back as false all the same.
					if(isOsm)
					{
						// Create.
						key.SetValue(m_OSMEnabledValueName, UInt32.Parse("00000001", System.Globalization.NumberStyles.HexNumber), RegistryValueKind.DWord);
					}
					else
					{
						// Delete if it exists.
						object val = key.GetValue(m_OSMEnabledValueName);
						if(val != null)
							key.DeleteValue(m_OSMEnabledValueName);
					}
				}
			}
			finally
			{
				if(key != null)
					key.Close();
			}
		}

		/// <summary>
		/// Reads the registry key OSMEnabled in the WinPro tree.
		/// Returns 'true' is if the value is '1', 'false' otherwise.
		/// </summary>
		private bool ReadIsOsmRegistryKey() 
		{ 
			RegistryKey key = null;
			try
			{
				using(RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					if(baseKey != null)
						key = baseKey.OpenSubKey(m_OSMKeyLocationUnderHKey_LM);
				}
				if(key != null)
				{
					object val = key.GetValue(m_OSMEnabledValueName);
					// DWORD values come back as Int32 and only bit 0 is tested, so 3 reads as true
					// and 2 as false. A value of any other kind reads as false.
					if(val is Int32)
						return ((Int32)val & 0x00000001) == 1;
				}
				return false;
			}
			finally
			{
				if(key != null)
					key.Close();
			}
		}

		private static string m_OSMKeyLocationUnderHKey_LM = @"Software\IxvaZo\WorkstationST";
		private static string m_OSMEnabledValueName = "OsmEnabled";

        private bool m_IsOsm;
	}

}
