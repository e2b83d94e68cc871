using System;
using System.Net;
using QuataTro.Util;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	/// <summary>A small object that keeps properties that are applicable 
	/// for a particular EGD Config repository (identification string,
	/// EGD protocol version and system name).</summary>
	public class RepositoryProperties : IEgdRepositoryProperties
	{
		/// <summary>The message object that stores the 2 strings
		/// EGD protocol version and SystemName, plus the identification string.
		/// This is the only data this class keeps.</summary>
		private ConfigStatus m_cfgMsg;

		#region C-tors
		/// <summary>Default C-tor. Only affects member variable <c>m_cfgMsg</c>.</summary>
		public RepositoryProperties()
		{
			// MsgParameters must hold at least two slots, because EgdSpecVersion and SystemName
			// index [0] and [1] directly.
			m_cfgMsg = new ConfigStatus(ConfigStatusCode.ListPropertiesNotInitiated);
			m_cfgMsg.MsgParameters = new string[2];
		}
		/// <summary>Alternative C-tor with all parameters.</summary>
		public RepositoryProperties(string id, string egdSpecVersion, string systemName)
		{
			// The id becomes the message's DebugMsg, which IdentificationString reads back.
			m_cfgMsg = new ConfigStatus(ConfigStatusCode.ListPropertiesNotInitiated, id);
			m_cfgMsg.MsgParameters = new string[] { egdSpecVersion, systemName };
		}
		/// <summary>Alternative C-tor with an existing <c>ConfigStatus</c> object to set
		/// member variable m_cfgMsg.</summary>
		public RepositoryProperties(EgdCfgClientLibrary.IConfigStatus msg)
		{
			// The incoming message is wrapped in a new ConfigStatus so that resizing its
			// parameters below works on that object.
			m_cfgMsg = new ConfigStatus(msg);
			// For backwards compatibility.
			if (m_cfgMsg.MsgParameters == null || m_cfgMsg.MsgParameters.Length < 2)
			{
				string[] origParameters = m_cfgMsg.MsgParameters;
				m_cfgMsg.MsgParameters = new string[2];
				if (origParameters != null)
				{
					if (origParameters.Length >= 1)
					{
						m_cfgMsg.MsgParameters[0] = origParameters[0];
					}
					if (origParameters.Length >= 2)
					{
						m_cfgMsg.MsgParameters[1] = origParameters[1];
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Static method to return the properties of the repository in the
		/// form of a <c>ConfigStatus</c>.
		/// </summary>
		public static ConfigStatus GetAsConfigStatusMsg(IEgdRepositoryProperties props)
		{
			// The status code and HttpStatusCode.OK are fixed. Only the id and the two parameters
			// carry repository data.
			ConfigStatus ret = new ConfigStatus(
				ConfigStatusCode.ListPropertiesNotInitiated,
				props.IdentificationString,
				HttpStatusCode.OK);
			ret.MsgParameters = new string[] { props.EgdSpecVersion, props.SystemName };
			// The comments are parallel to MsgParameters: index 0 is the protocol version and
			// index 1 is the system name.
			ret.MsgParameterComments = new string[] { "Protocol Version", "System Name" };
			return ret;
		}

		//---> property IdentificationString
		/// <summary>Returns/sets the string that identifies the device.
		/// Internally this is the member variable <c>m_cfgMsg.DebugMsg</c></summary>
		public string IdentificationString
		{
			get
			{
				if (m_cfgMsg.DebugMsg == null)
				{
					return String.Empty;
				}
				return m_cfgMsg.DebugMsg;
			}
			set { m_cfgMsg.DebugMsg = value; }
		}
		//---> property EgdSpecVersion
		/// <summary>Returns/sets the EGD Protocol version of the current device configured
		/// in an Egd Config repository.
		/// Internally this is the member variable <c>m_cfgMsg.MsgParameters[0]</c></summary>
		public String EgdSpecVersion
		{
			get
			{
				string[] rgstrParam = m_cfgMsg.MsgParameters;
				// An unset version reads as "3.04" rather than null.
				if (rgstrParam[0] == null)
				{
					return "3.04";
				}
				return rgstrParam[0];
			}
			set { m_cfgMsg.MsgParameters[0] = value; }
		}
		//---> property SystemName
		/// <summary>Returns/sets the system name of an EGD Config repository.
		/// Returns an empty string if none is set.
		/// Internally this is the member variable <c>m_cfgMsg.MsgParameters[1]</c></summary>
		public String SystemName
		{
			get
			{
				string[] rgstrParam = m_cfgMsg.MsgParameters;
				// An unset system name reads as an empty string rather than null.
				if (rgstrParam[1] == null)
				{
					return String.Empty;
				}
				return rgstrParam[1];
			}
			set { m_cfgMsg.MsgParameters[1] = value; }
		}

		//---> ToString method
		/// <summary>Returns the string contained in the member variable <c>m_cfgMsg</c></summary>
		public override String ToString()
		{
			return m_cfgMsg.ToXml();
		}
	}
}
