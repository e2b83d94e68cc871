/*
 * Holds the address, port, base path, proxy flag and timeout of an EGD HTTP server, and reads and
 * writes them as XML attributes of a single element. Defaults apply until ImportXmlAttributes
 * overwrites them.
 */
using QuataTro.Automation;
using QuataTro.Util;
using System.Net;

namespace CalleRia.EgdConfig
{
	internal class EgdHttpServerSettings : IXmlSerialize
	{
		private string	m_ServerIpAddress;
		private int		m_ServerPort;
		private string	m_ServerBasePath;
		private bool	m_UseProxy;
		private int 	m_Timeout;
		public EgdHttpServerSettings()
		{
			// Defaults are loopback, '/EGD', port 7938, no proxy, and a timeout of 20 seconds
			// given in milliseconds.
			m_ServerIpAddress = System.Net.IPAddress.Loopback.ToString();
			m_ServerBasePath = "/EGD";
			m_ServerPort = 7938;
			m_UseProxy = false;
			m_Timeout = 20 * 1000; //.. 20 Seconds
		}

		public string ServerIpAddress
		{
			get { return m_ServerIpAddress; }
			set { m_ServerIpAddress = value; }
		}
		public int ServerPort
		{
			get { return m_ServerPort; }
			set { m_ServerPort = value; }
		}
		public string ServerBasePath
		{
			get { return m_ServerBasePath; }
			set { m_ServerBasePath = value; }
		}
		public int Timeout
		{
			get { return m_Timeout; }
			set { m_Timeout = value; }
		}
		public bool UseProxy
		{
			get { return m_UseProxy; }
			set { m_UseProxy = value; }
		}

		#region IXmlSerialize Members

		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// Only attributes that are present overwrite fields, so a partial element keeps the
			// remaining defaults.
			if (reader.HasAttribute("IpAddress"))
				m_ServerIpAddress = reader.AttrToString();
			if (reader.HasAttribute("BasePath"))
				m_ServerBasePath = reader.AttrToString();
			if (reader.HasAttribute("Port"))
				m_ServerPort = reader.AttrToInt32();
			if (reader.HasAttribute("Timeout"))
				m_Timeout = reader.AttrToInt32();
			if (reader.HasAttribute("UseProxy"))
				m_UseProxy = reader.AttrToBoolean();
		}
		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// Returns false for every child element, since all settings live in attributes.
			return false;
		}
		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			// All five values are written unconditionally, so importing the output restores every
			// field.
			writer.WriteAttr("IpAddress", m_ServerIpAddress);
			writer.WriteAttr("BasePath", m_ServerBasePath);
			writer.WriteAttr("Port", m_ServerPort);
			writer.WriteAttr("Timeout", m_Timeout);
			writer.WriteAttr("UseProxy", m_UseProxy);
		}
		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}

		#endregion
	}
}
