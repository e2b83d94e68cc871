using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// This class provides methods to help find plugins in a given diretory
	/// </summary>
	public class PluginHelper
	{
		/// <summary>
		/// Find out what plugins are in the path.
		/// </summary>
		/// <param name="plugins">List to bu filled with plugin info objects</param>
		/// <param name="sPath">Path to examine</param>
		/// <param name="bNested">A boolean to control whether search subdirectories</param>
		/// <param name="host">HostInfo object to determine whether plugin is valid.</param>
		public static void EnumeratePluginsAt(List<PluginInfo> plugins, string sPath, bool bNested, HostInfo host)
		{
			// A missing root directory yields no plugins rather than an exception, so callers can
			// pass optional plugin folders.
			DirectoryInfo directorInformation = new DirectoryInfo(sPath);
			if(!directorInformation.Exists)
				return;

  			EnumeratePluginsAt(plugins, directorInformation, host);
			if(bNested)
			{
				// Only one level of subdirectories is searched; folders nested deeper are never
				// examined.
				DirectoryInfo[] dirInfos = directorInformation.GetDirectories();

				foreach(DirectoryInfo curDirInfo in dirInfos)
					EnumeratePluginsAt(plugins, curDirInfo, host);
			}
		}
		
		/// <summary>
		///  Find out what plugins are in the folder.
		/// </summary>
		/// <param name="plugins">List to bu filled with plugin info objects</param>
		/// <param name="dir">Folder to examine</param>
		/// <param name="host">HostInfo object to determine whether plugin is valid.</param>
		public static void EnumeratePluginsAt(List<PluginInfo>plugins, DirectoryInfo dir, HostInfo host)
		{
			// Only files whose names end in "Plugin.dll" are considered, so a plugin assembly must
			// follow that naming to be found.
			FileInfo[] fileInfos = dir.GetFiles("*Plugin.dll");
			Assembly assembly;
			foreach (FileInfo curInfo in fileInfos) 
			{
				try
				{
					// Reflection-only loading lets attributes be read without running any plugin
					// code; such an assembly cannot be instanced, which is why InstancePlugin
					// loads it again.
					assembly = Assembly.ReflectionOnlyLoadFrom(curInfo.FullName);
					EnumeratePluginsInAssembly(plugins, assembly, host);
				}
				catch (FileLoadException)
				{
				}
				catch (BadImageFormatException)
				{
				}
			}
		}


	        /// <summary>
		/// Enumerate plugins in a given assembly
		/// </summary>
		/// <param name="plugins">List to be filled with plugin info objects</param>
		/// <param name="pluginAssembly">Plugin assembly to examine</param>
		/// <param name="host">HostInfo object to determine whether plugin is valid.</param>
		public static void EnumeratePluginsInAssembly(List<PluginInfo>plugins, Assembly pluginAssembly, HostInfo host)
		{
			List<Type> pluginTypes = new List<Type>();
			// the first thing you do is check the bleeping assembly attribute to find out who you are
			IList<CustomAttributeData> attributes = CustomAttributeData.GetCustomAttributes(pluginAssembly);
			foreach(CustomAttributeData attribute in attributes)
			{
				// Attributes are matched by the simple type name only, because reflection-only
				// data cannot be cast to the attribute type itself.
				if(attribute.Constructor.DeclaringType.Name == "QuataTroPluginList")
				{
					string pluginString = (string)(attribute.ConstructorArguments[0].Value);
					// The list is comma separated with no trimming, so a space after a comma makes
					// that type lookup fail and the type is silently skipped.
					string[] pluginTypeNames = pluginString.Split(',');
					foreach(string curTypeName in pluginTypeNames)
					{
						Type curType = pluginAssembly.GetType(curTypeName, false, true);
						if(curType != null)
							pluginTypes.Add(curType);
					}
					// Only the first QuataTroPluginList attribute is honoured.
					break;
				}
			}
			// next thing you do is the plugin class (singular please)
			IList<CustomAttributeData> pluginAttributes;
			PluginInfo pluginInfo;
			// now have a list of plugin types
			// lets go through the list
			foreach(Type curType in pluginTypes)
			{
				if(curType.IsClass)
				{
					// let's get our plugin type attributes
					pluginAttributes = CustomAttributeData.GetCustomAttributes(curType);
					foreach(CustomAttributeData curAttribute in pluginAttributes)
					{
						if(curAttribute.Constructor.DeclaringType.Name == "QuataTroPlugin")
						{
							//just quick test - if not valid, don't create an object
							pluginInfo = new PluginInfo(pluginAssembly.Location);
							// One PluginInfo is added per QuataTroPlugin attribute on a class, so a
							// class with several such attributes can produce several entries.
							if(pluginInfo.ReadFromCustomAttributeData(curAttribute) && host.IsPluginCompatable(pluginInfo))
							{
								plugins.Add(pluginInfo);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Create an instance of a plugin from given plugin info and host object.
		/// The plugin must be valid plugin.
		/// </summary>
		/// <param name="plugin"></param>
		/// <param name="host"></param>
		/// <returns></returns>
		public static object InstancePlugin(PluginInfo plugin, IQuataTroPluginHost host)
		{
			Assembly pluginAssembly = Assembly.LoadFrom(plugin.AssemblyPath);
			if(pluginAssembly == null)
				return null;
			// CreateInstance returns null when the factory type is not found, and the following
			// GetMethod call then throws; the factory must have a public parameterless constructor
			// and a CreatePlugin method taking the host.
			object factoryObj = pluginAssembly.CreateInstance(plugin.FactoryTypeName);
			MethodInfo createMethod = factoryObj.GetType().GetMethod("CreatePlugin");
			object[] args = {host};
			object pluginObj = createMethod.Invoke(factoryObj, args);
			return pluginObj;
		}
	}

}
