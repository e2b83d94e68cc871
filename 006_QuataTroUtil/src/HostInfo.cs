using System;
using System.Collections.Generic;
using System.Linq;

namespace QuataTro.Util
{
	/// <summary>
	/// This class provides information about a plugin host.
	/// The host is the executable that is asking for plugins. This is
	/// intended for use with the PluginHelper class in that these properties are compared
	/// to the plugin attributes. If these properties indicate that the plugin
	/// is incompatable, then the plugin will not be instanced.
	/// </summary>
	public abstract class HostInfo
	{
		/// <summary>
		/// Get the human-readable name of the plugin host
		/// </summary>
		public abstract string Name { get;}

		/// <summary>
		/// If the plugin has a tool type that is not listed here, the plugin will not be instanced
		/// </summary>
		public abstract List<string> ToolTypes { get; }

		/// <summary>
		/// If the roles that its plugins will play are not listed here,
		/// the plugin will not be instanced
		/// </summary>
		public abstract List<string> SupportedRoles { get; }

		/// <summary>
		/// The version of the plugin host
		/// </summary>
		public abstract string Version { get; }

		/// <summary>
		/// If the plugin does not match all of the flags in this property,
		/// the plugin will not be instanced - required flags
		/// </summary>
		public abstract int RequiredFlags { get; }
		/// <summary>
		/// If the plugin matches any of the flags in this property,
		/// the plugin will not be instanced - denied flags
		/// </summary>
		public abstract int DeniedFlags { get; }

		/// <summary>
		/// Determines if a plugin is compatable with this host
		/// </summary>
		/// <param name="plugin">A plugin object to be tested compatability</param>
		/// <returns>A boolean values for whether the plugin is compatable with this host</returns>
		public virtual bool IsPluginCompatable(PluginInfo plugin)
		{
			// The checks run from cheapest to costliest, and any one failure rejects the plugin.
			if(plugin == null || plugin.FactoryTypeName == null || plugin.FactoryTypeName == "")
				return false;
			// do the easy test first
			if(!ToolTypes.Contains(plugin.ToolType))
				return false;
			// does the host understand the type of plugin this is?
			if(!SupportedRoles.Contains(plugin.Role))
				return false;
			
			// does the host support the version of the plugin?
			if(plugin.MinimumToolVersion != "" && CompareVersions(Version, plugin.MinimumToolVersion) < 0)
				return false;
			// Versions are compared part by part between the dots, numerically where both parts are
			// numbers, so "10.0" sorts after "9.0"; non-numeric parts are compared as text.
			if(plugin.MaximumToolVersion != "" && CompareVersions(plugin.MaximumToolVersion, Version) < 0)
				return false;
			// now check flags
			// required flags
			if((plugin.FeatureFlags & RequiredFlags) != RequiredFlags)
				return false;
			// denied flags
			if((plugin.FeatureFlags & DeniedFlags) != 0)
				return false;
			return true;
		}

		private static int CompareVersions(string a, string b)
		{
			if(a == null || b == null)
				return string.Compare(a, b);
			string[] pa = a.Split('.');
			string[] pb = b.Split('.');
			for(int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
			{
				string x = i < pa.Length ? pa[i] : "0";
				string y = i < pb.Length ? pb[i] : "0";
				long nx, ny;
				int c = long.TryParse(x, out nx) && long.TryParse(y, out ny) ? nx.CompareTo(ny) : string.Compare(x, y);
				if(c != 0)
					return c;
			}
			return 0;
		}
	}
}
