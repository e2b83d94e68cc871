using System;
using System.Linq;
using System.Reflection;

namespace QuataTro.Util
{
	/// <summary>
	/// This class provides parsed information about a plugin.
	/// </summary>
	public class PluginInfo
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="assemblyPath">Assembly file name</param>
		public PluginInfo(string assemblyPath)
		{
			// Empty strings mark fields not yet read; IsValidPlugin and the host's version checks
			// compare against "" rather than null.
			m_Name = "";
			m_Role = "";
			m_ToolType = "";
			m_MinimumToolVersion = "";
			m_MaximumToolVersion = "";
			m_FactoryTypeName = "";
			m_FeatureFlags = 0;
			m_AssemblyPath = assemblyPath;
		}

		/// <summary>
		/// Check whether self is valid
		/// </summary>
		public bool IsValidPlugin
		{
			get
			{
				// The version bounds and feature flags are optional, so they are not part of this
				// test.
				if(   m_Name == "" || 
					  m_ToolType == "" || 
					  m_Role == "" || 
					  m_FactoryTypeName == "" || 
					  m_AssemblyPath == "")
					return false;
				return true;
			}
		}

		/// <summary>
		/// Read from CustomAttributeData class which is extracted from assembly.
		/// </summary>
		/// <param name="cad"></param>
		/// <returns>true if all required info are extracted</returns>
		public bool ReadFromCustomAttributeData(CustomAttributeData cad)
		{
			try
			{
				// Unknown named arguments are ignored, and arguments absent from the attribute
				// keep their empty defaults.
				foreach(CustomAttributeNamedArgument attribut in cad.NamedArguments)
				{
					switch(attribut.MemberInfo.Name)
					{
						case "Name":
							m_Name = (string)attribut.TypedValue.Value;
							break;
						case "ToolType":
							m_ToolType = (string)attribut.TypedValue.Value;
							break;
						case "Role":
							m_Role = (string)attribut.TypedValue.Value;
							break;
						case "MinimumToolVersion":
							m_MinimumToolVersion = (string)attribut.TypedValue.Value;
							break;
						case "MaximumToolVersion":
							m_MaximumToolVersion = (string)attribut.TypedValue.Value;
							break;
						case "FactoryTypeName":
							m_FactoryTypeName = (string)attribut.TypedValue.Value;
							break;
						case "FeatureFlags":
							// An argument of the wrong type (for example a string FeatureFlags)
							// throws InvalidCastException, which makes the whole read fail.
							m_FeatureFlags = (int)attribut.TypedValue.Value;
							break;
					}
				}
			}
			catch(System.NullReferenceException)
			{
				return false;
			}
			catch(System.InvalidCastException)
			{
				return false;
			}
			return IsValidPlugin; // just make sure that we have got the entire list
		}


		protected string m_Name;
		/// <summary>
		/// Get the name of plugin from the Attributes
		/// </summary>
		public string Name { get{ return m_Name;}}

		protected string m_Role;
		/// <summary>
		/// Get the role of plugin from the Attributes
		/// </summary>
		public string Role { get { return m_Role; } }

		protected string m_ToolType;
		/// <summary>
		/// Get the toolType of the plugin from the Attribute
		/// </summary>
		public string ToolType { get { return m_ToolType; } }

		protected string m_MinimumToolVersion;
		/// <summary>
		/// Get the minimum version of host tool from the Atribute
		/// </summary>
		public string MinimumToolVersion { get { return m_MinimumToolVersion; } }

		protected string m_MaximumToolVersion;
		/// <summary>
		/// Get the maximum version of host tool from the Attributes
		/// </summary>
		public string MaximumToolVersion { get { return m_MaximumToolVersion; } }

		protected string m_FactoryTypeName;
		/// <summary>
		/// Get the fully qualified factory type in the assembly from the Attribute
		/// </summary>
		public string FactoryTypeName { get { return m_FactoryTypeName; } }

		protected string m_AssemblyPath;
		/// <summary>
		/// Get the path to the assembly file
		/// </summary>
		public string AssemblyPath { get { return m_AssemblyPath; } }

		protected int m_FeatureFlags;
		/// <summary>
		/// Get the feature flags from the Attribute
		/// </summary>
		public int FeatureFlags { get { return m_FeatureFlags; } }
	}
}
