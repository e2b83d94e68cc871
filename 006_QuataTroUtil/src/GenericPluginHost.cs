using System;
using System.Collections.Generic;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// This class provides a generic implementation of IQuataTroPluginHost.
	/// It is intended to provide a way for a generic plugin host to exposed
	/// its services to client plugins. It should be circumscribed into
	/// host-specific version of QuataTroPluginHost that knows how to provide
	/// services to plugins that request them.
	/// </summary>
	public class GenericPluginHost : HostInfo, IQuataTroPluginHost
	{
		private string m_Name;
		private List<string> m_ToolTypeList;
		private List<string> m_RoleList;
		private string m_ToolVersion;
		private int m_RequiredFlags;
		private int m_DeniedFlags;
		private IQuataTroPluginHost m_InnerHost;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sName">Host name</param>
		/// <param name="toolTypeList">List of supported tool types</param>
		/// <param name="roleList">List of supported plugin roles</param>
		/// <param name="toolVersion">Host application version</param>
		/// <param name="reqFlags">Set of required plugin flags</param>
		/// <param name="denFlags">Set of denied plugin flags</param>
		/// <param name="innerHost">Host object to provide services to plugins</param>
		public GenericPluginHost(string sName,
			List<string> toolTypeList,
			List<string> roleList,
			string toolVersion,
			int reqFlags,
			int denFlags,
			IQuataTroPluginHost innerHost)
		{
			m_Name = sName;
			// The lists are copied, so later changes to the caller's lists do not alter what this
			// host supports.
			m_ToolTypeList = new List<string>(toolTypeList);
			m_RoleList = new List<string>(roleList);
			m_ToolVersion = toolVersion;
			m_RequiredFlags = reqFlags;
			m_DeniedFlags = denFlags;
			m_InnerHost = innerHost;
		}

		/// <summary>
		/// Get the root data object through the outside host.
		/// </summary>
		public virtual object RootDataObject 
		{
			get
			{
				// Without an inner host this object stands in as its own root data object.
				if(m_InnerHost != null)
					return m_InnerHost.RootDataObject;
				else return this;
			}
		}

		/// <summary>
		/// Get a service for a plugin through the outside host.
		/// </summary>
		/// <param name="serviceType">service type string</param>
		/// <param name="requestingPlugin">Plugin object requesting the service</param>
		/// <returns></returns>
		public virtual Object GetService(string serviceType, Object requestingPlugin)
		{
			// Without an inner host no services are available and every request gets null.
			if(m_InnerHost != null)
				return m_InnerHost.GetService(serviceType, requestingPlugin);
			else return null;
		}

		#region Overridden HostInfo members
		/// <summary>
		/// Get host name
		/// </summary>
		public override string Name { get { return m_Name; } }

		/// <summary>
		/// Get supported tool type list of the host
		/// </summary>
		public override System.Collections.Generic.List<string> ToolTypes
		{
			get { return m_ToolTypeList; }
		}

		/// <summary>
		/// Get supported plugin role list
		/// </summary>
		public override System.Collections.Generic.List<string> SupportedRoles
		{
			get { return m_RoleList; }
		}

		/// <summary>
		/// Get host application version
		/// </summary>
		public override string Version { get { return m_ToolVersion; } }

		/// <summary>
		/// Get set of required plugin flags
		/// </summary>
		public override int RequiredFlags
		{
			get { return m_RequiredFlags; }
		}
		/// <summary>
		/// Get set of denied plugin flags
		/// </summary>
		public override int DeniedFlags
		{
			get { return m_DeniedFlags; }
		}
		#endregion
	}
}
