using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml;

namespace QuataTro.Util
{
	/// <summary>
	/// Used to get all the system information such as operatiing system version, .NET runtime version, and so on.
	/// </summary>
	public class SystemConfigInfo
	{
		#region  GlobalMemoryStatusEx extern function and MEMORYSTATUSEX struct.
		/// <summary>
		/// The GlobalMemoryStatusEx function obtains information about the system's current usage of both physical and virtual memory.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern void GlobalMemoryStatusEx(out MemoryStatusEx ms);

		/// <summary>
		/// Use Structures for MEMORYSTATUSEX
		/// </summary>
		public struct MemoryStatusEx
		{
			/// <summary>
			/// Field order and widths follow the native MEMORYSTATUSEX layout; reordering or
			/// resizing any field shifts every value read after it.
			/// </summary>
			public uint Length;
			public uint MemoryLoad;       // percent of memory in use
			public ulong TotalPhys;     // bytes of physical memory
			public ulong AvailPhys;     // free physical memory bytes
			public ulong TotalPageFile;     // bytes of paging file
			public ulong AvailPageFile;     // free bytes of paging file
			public ulong TotalVirtual;  // user bytes of address space
			public ulong AvailVirtual;  // free user bytes
			public ulong AvailExtendedVirtual;  // free extended memory
		}
		#endregion

		#region Using Kernel32 to get information from an ini file.
		/// <summary>
		/// GetPrivateProfileInt
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern int GetPrivateProfileInt(
			string lpAppName, // section name
			string lpKeyName, // key name
			int Default, // default value not-found
			string lpFileName); // initialization file name
		#endregion

		/// <summary>
		/// Operating System version
		/// </summary>
		public static string OSInfo
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;
				return os.ToString();
			}
		}

		/// <summary>
		/// Determining the machine name
		/// </summary>
		public static string ComputerName
		{
			get
			{
				return SystemInformation.ComputerName;
			}
		}

		///<summary>
		///Routine to read Processor info from the registry...
		///</summary>
		public static string ProcessorInfo
		{
			get
			{
				RegistryKey pKey = Registry.LocalMachine;
				RegistryKey prKey = null;
				try
				{
					prKey = pKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");

					if(prKey != null)
					{
						object processorNameValue = prKey.GetValue("Identifier");
						object vendorValue = prKey.GetValue("VendorIdentifier");
						object mhZValue = prKey.GetValue("~MHz");
						// A missing value makes GetValue return null, so ToString throws here
						// rather than returning a partial string.
						string processorName = processorNameValue.ToString() + " " + vendorValue.ToString() + " " + mhZValue.ToString() + " ~MHz";
						return processorName;
					}
					return string.Empty;
				}
				finally
				{
					if(prKey != null)
						prKey.Close();
				}
			}
		}

		///<summary>
		///Routine to read BIOS information from the registry...
		///</summary>
		public static string BIOSInfo
		{
			get
			{
				RegistryKey pKey = Registry.LocalMachine;
				RegistryKey prKey = null;
				try
				{
					// The identifier and the BIOS date are joined with no separator between them.
					prKey = pKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\");

					if(prKey != null)
					{
						object identifier = prKey.GetValue("Identifier");
						object SystemBiosDateKeyValue = prKey.GetValue("SystemBiosDate");
						// Throws if either value is absent, the same way the processor lookup
						// does.
						string BIOSVendor = identifier.ToString() + SystemBiosDateKeyValue.ToString();
						return BIOSVendor;
					}
					return string.Empty;
				}
				finally
				{
					if(prKey != null)
						prKey.Close();
				}
			}
		}

		/// <summary>
		/// Registry hive to export the settings from.
		/// </summary>
		public enum RegistrySettings { User, Machine };

		/// <summary>
		/// Write the WindowsDirectory.
		/// </summary>
		public static string WindowsDirectory
		{
			get
			{
				// Returns the system directory, not the Windows directory the name suggests.
				return Environment.SystemDirectory;
			}
		}

		/// <summary>
		/// Total Physical Memory
		/// </summary>
		public static string TotalPhysicalMemory
		{
			get
			{
				MemoryStatusEx ms = new MemoryStatusEx();
				// 64 is the byte size of MemoryStatusEx (two uints plus seven ulongs); the native
				// call reads this field, so it must be set before the call and match the struct
				// layout.
				ms.Length = 64;

				GlobalMemoryStatusEx(out ms);
				// Bytes are divided by 1024 to report kilobytes, e.g. 8589934592 bytes gives
				// 8388608 KB, written as "8,388,608 KB".
				double tm = (Convert.ToDouble(ms.TotalPhys)/1024);

				// With the "###,##" pattern a value of zero formats as an empty number, leaving
				// just " KB".
				string TotalPhysicalMemory = string.Format("{0:###,##} KB",tm);

				return TotalPhysicalMemory;
			}
		}

		/// <summary>
		/// Available Physical Memory
		/// </summary>
		public static string AvailablePhysicalMemory
		{
			get
			{
				MemoryStatusEx ms = new MemoryStatusEx();
				ms.Length = 64;

				GlobalMemoryStatusEx(out ms);
				double av = (Convert.ToDouble(ms.AvailPhys)/1024);
				string AvailablePhysicalMemory = string.Format("{0:###,##} KB",av);

				return AvailablePhysicalMemory;
			}
		}

		/// <summary>
		/// Total Virtual memory
		/// </summary>
		public static string TotalVirtualMemory
		{
			get
			{
				MemoryStatusEx ms = new MemoryStatusEx();
				ms.Length = 64;

				GlobalMemoryStatusEx(out ms);
				double tv = (Convert.ToDouble(ms.TotalVirtual)/1024);
				string TotalvirtualabsoluteMemory = string.Format("{0:###,##} KB",tv);

				return TotalvirtualabsoluteMemory;
			}
		}

		/// <summary>
		/// Available virtual memory
		/// </summary>
		public static string AvailableVirtualMemory
		{
			get
			{
				MemoryStatusEx ms = new MemoryStatusEx();
				ms.Length = 64;

				GlobalMemoryStatusEx(out ms);
				double avv = (Convert.ToDouble(ms.AvailVirtual)/1024);
				string AvailablevirtualabsoluteMemory = string.Format("{0:###,##} KB",avv);

				return AvailablevirtualabsoluteMemory;
			}
		}

		/// <summary>
		/// Page file space
		/// </summary>
		public static string PageFileSpace
		{
			get
			{
				MemoryStatusEx ms = new MemoryStatusEx();
				ms.Length = 64;

				GlobalMemoryStatusEx(out ms);
				// Reports the free page file bytes, not the total page file size.
				double pag = (Convert.ToDouble(ms.AvailPageFile)/1024);
				string PageFileSpace = string.Format("{0:###,##} KB",pag);
				return PageFileSpace;
			}
		}

		/// <summary>
		/// Gets the name of the currently logged in user.
		/// </summary>
		public static string LoggedInUserName
		{
			get
			{
				return SystemInformation.UserName;
			}
		}

		/// <summary>
		/// Gets whether the currently logged in user is an administrator.
		/// </summary>
        public static bool IsLoggedInUserAdministrator
        {
            // The first answer is stored in Global.Values, so later calls return it even if the
            // user's role membership changes during the process.
            get
            {
                // If we cached the answer as a Global.Value then get it from there (this saves us a lot of work 
                // and also ensures we return exactly the same result in subsequent calls)
                if (Global.Values.Contains("IsLoggedInUserAdministrator"))
                    return (bool)Global.Values.GetValue("IsLoggedInUserAdministrator");

                // Do the work - if we throw an exception then so be it (the value wont be cached so we wont return a
                // cached value).
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                bool isAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);

                // Cache the result (to save work next time and to ensure subsequent calls return exactly the same result)
                Global.Values.SetValue("IsLoggedInUserAdministrator", isAdministrator);

                return isAdministrator;
            }
        }

		/// <summary>
		/// Gets the machine's IP addresses.
		/// </summary>
		public static string MachineIPAddress
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				try
				{
					// Any lookup failure is swallowed and yields an empty string; several
					// addresses are joined with ";" and no trailing separator.
					IPAddress[] IPAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
					for(int cnt=0; cnt<IPAddresses.Length; cnt++)
					{
						sb.Append(IPAddresses[cnt].ToString());
						if((cnt + 1)<IPAddresses.Length)
							sb.Append(";");
					}
				}
				catch
				{
				}

				return sb.ToString();
			}
		}

		/// <summary>
		/// Gets the CLR Runtime version for the machine.
		/// </summary>
		public static string DotNetRuntimeversion
		{
			get
			{
				return System.Runtime.InteropServices.RuntimeEnvironment.GetSystemVersion().ToString();
			}
		}

		/// <summary>
		/// Gets a value indicating whether MAPI is installed.
		/// true if MAPI is installed; otherwise, false.
		/// </summary>
		public static bool IsMapiInstalled
		{
			get
			{
				try
				{
					// Reads the MAPI key of the MAIL section in win.ini; any nonzero value counts
					// as installed, and a missing key falls back to 0.
					int tmpResult = GetPrivateProfileInt("MAIL", "MAPI", 0, "win.ini");
					return Convert.ToBoolean(tmpResult);
				}
				catch
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Save all the system information as Xml
		/// </summary>
		public static bool CreateSystemConfigInfoXmlFile(string filePath)
		{
			try
			{
				// The file name is appended with a backslash, so filePath must be a directory path
				// without a trailing separator.
				filePath  += @"\SystemConfigInfo.xml";
				XmlTextWriter xw = new XmlTextWriter(filePath, Encoding.ASCII);
				xw.WriteStartElement("SystemConfigInfo");
				// A failure while writing attributes or drives is swallowed so the root element is
				// still closed and the file written with whatever came before the failure.
				try
				{
					xw.WriteAttributeString("OSInfo", OSInfo);
					xw.WriteAttributeString("ComputerName", ComputerName);
					xw.WriteAttributeString("ProcessorInfo", ProcessorInfo);
					xw.WriteAttributeString("BIOSInfo", BIOSInfo);
					xw.WriteAttributeString("WindowsDirectory", WindowsDirectory);
					xw.WriteAttributeString("TotalPhysicalMemory", TotalPhysicalMemory);
					xw.WriteAttributeString("AvailablePhysicalMemory", AvailablePhysicalMemory);
					xw.WriteAttributeString("TotalVirtualMemory", TotalVirtualMemory);
					xw.WriteAttributeString("AvailableVirtualMemory", AvailableVirtualMemory);
					xw.WriteAttributeString("PageFileSpace", PageFileSpace);
					xw.WriteAttributeString("LoggedInuserName", LoggedInUserName);
					xw.WriteAttributeString("UserDomainName", Environment.UserDomainName);
					xw.WriteAttributeString("IsLoggedInUserAdministrator", IsLoggedInUserAdministrator.ToString());
					xw.WriteAttributeString("MachineIPAddress", MachineIPAddress);
					xw.WriteAttributeString("DotNetRuntimeVersion", DotNetRuntimeversion);
					xw.WriteAttributeString("CommandLine", Environment.CommandLine);
					xw.WriteAttributeString("CurrentDirectory", Environment.CurrentDirectory);
					xw.WriteAttributeString("HasShutdownStarted", Environment.HasShutdownStarted.ToString());
					xw.WriteAttributeString("ProcessorCount", Environment.ProcessorCount.ToString());

					xw.WriteStartElement("Drives");
					foreach (DriveInfo di in DriveInfo.GetDrives())
					{
						xw.WriteStartElement("Drive");
						xw.WriteAttributeString("Name", di.Name);
						// Reading size, label or format of a drive that is not ready throws; the
						// Drive element then keeps only the attributes written so far and is still
						// closed.
						try
						{
							xw.WriteAttributeString("DriveType", di.DriveType.ToString());
							xw.WriteAttributeString("AvailableFreeSpace", di.AvailableFreeSpace.ToString());
							xw.WriteAttributeString("TotalSize", di.TotalSize.ToString());
							xw.WriteAttributeString("VolumeLabel", di.VolumeLabel);
							xw.WriteAttributeString("DriveFormat", di.DriveFormat);
							xw.WriteAttributeString("IsReady", di.IsReady.ToString());
							xw.WriteAttributeString("RootDirectory", di.RootDirectory.ToString());
						}
						catch {} // incase drive is not ready
						xw.WriteEndElement();
					}
					xw.WriteEndElement(); // end of drives xml
				}
				catch {} // the machine information should atleast be present.
				xw.WriteEndElement(); 

				xw.Close();
			}
			catch(Exception)
			{
				// Any failure opening, closing or writing the file reports false; a failure after
				// the writer opened leaves the file handle to be finalized.
				return false;
			}
			return true;
		}

		/// <summary>
		/// To create reg file.
		/// </summary>
		public static bool CreateRegistrySettingsExportFile(string filePath, RegistrySettings settings)
		{
			if(settings == RegistrySettings.User)
				filePath += @"\UserSettings.reg.txt";
			else
				filePath += @"\MachineSettings.reg.txt";

			RegistryKey Key = null;

			try
			{
				if(settings == RegistrySettings.User)
				{
					// The 32-bit registry view is used, so on 64-bit Windows the key is read from
					// the WOW6432Node side.
					using(RegistryKey savedroot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,RegistryView.Registry32))
					{
						if(savedroot !=null)
							Key = savedroot.OpenSubKey(@"Software\IxvaZo");
					}
				}
				else
				{
					using(RegistryKey savedroot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,RegistryView.Registry32))
					{
						if(savedroot !=null)
							Key = savedroot.OpenSubKey(@"Software\IxvaZo");
					}
				}

				// The header line is written even when the key is absent, giving a file with no
				// keys.
				using (StreamWriter sw = new StreamWriter(filePath))
				{
					sw.WriteLine("Windows Registry Editor Version 5.00");
					sw.WriteLine("");
					if(Key != null) Export(sw, Key);
				}
				return true;
			}
			finally
			{
				// Only the top key is disposed here; subkeys opened while recursing are left to
				// the finalizer.
				if(Key != null) Key.Dispose();
			}
		}

		/// <summary>
		/// Recursive function to add all keys
		/// </summary>
		private static void Export(StreamWriter writer, RegistryKey currentKey)
		{
			if(currentKey != null)
			{
				// Values are written with their ToString form in quotes, so binary and
				// multi-string data do not round-trip as typed registry data.
				writer.WriteLine("[" + currentKey.Name + "]");
				foreach (string valueName in currentKey.GetValueNames())
				{
					string result = "\"" + valueName + "\"";
					// The unnamed default value is written as @, as in registry export files.
					if(valueName == "") result = "@";
					writer.WriteLine(string.Format(" {0} = \"{1}\"",result, currentKey.GetValue(valueName)));
				}
				foreach(string subKeyName in currentKey.GetSubKeyNames())
					Export(writer, currentKey.OpenSubKey(subKeyName));
			}
		}
	}
}
