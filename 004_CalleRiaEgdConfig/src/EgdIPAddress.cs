/*
 * Models an IP address entry of an EGD configuration. The base class holds the dotted address,
 * host name and network name, and EgdIPAddress adds subnet mask, command and configuration ports,
 * and configuration path. Static GetIpAddress helpers turn an entry into an IPAddressEx by parsing
 * the dotted form and, when needed, querying DNS. Validation appends EgdValidationResult entries
 * to a caller's list instead of throwing. XML import and export use attributes, and a network
 * adapter record stored in a config extension is read lazily and written back on export.
 */
using System;
using System.Collections;
using System.Net;
using QuataTro.Util;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Fields shared by address-like entries; the string getters return an empty string in place of
	/// null, so callers compare against string.Empty.
	/// </summary>
	public abstract class EgdIPAddressBase : EgdCoeExtesionableBase
	{
		//.. Application level members
		protected string		m_Address;
		protected string		m_HostName;
		protected string		m_NetworkName;

		public EgdIPAddressBase() : base()
		{
		}
		public EgdIPAddressBase(string hostName, string address) : this()
		{
			m_HostName = hostName;
			m_Address = address;
		}

		//.. Application level property accessors
		public virtual string Address
		{
			get
			{
				if (m_Address == null)
					return string.Empty;
				return m_Address;
			}
			set
			{
				m_Address = value;
			}
		}
		public string HostName
		{
			get
			{
				if (m_HostName == null)
					return string.Empty;
				return m_HostName;
			}
			set
			{
				m_HostName = value;
			}
		}
		public string NetworkName
		{
			get
			{
				if (m_NetworkName == null)
					return string.Empty;
				return m_NetworkName;
			}
			set
			{
				m_NetworkName = value;
			}
		}

		public static QuataTro.Util.IPAddressEx GetIpAddress(IEgdIPAddress addr)
		{
			// The dotted address has priority; DNS is queried only when it does not parse.
			return GetIpAddress(addr.Address, addr.HostName, false);
		}
		public static QuataTro.Util.IPAddressEx GetIpAddress(IEgdProducerDestination addr)
		{
			return GetIpAddress(addr.IPAddress, addr.HostName, false);
		}

		public static QuataTro.Util.IPAddressEx GetIpAddress(string dottedForm, string hostName, bool hostNameHasPriority)
		{
			IPAddressEx adrIP = null;
			IPAddressEx hostAdrIP = null;
			if (! IPAddressEx.TryParse(dottedForm, out adrIP))
			{
				CoeTrace.WriteLineIf(CoeTrace.TraceError, "Unable to parse IPAddress " + dottedForm);
			}

			// If we aren't obligated to resolve the HostName and we did successfully resolve the dotted form, return
			if (!hostNameHasPriority && adrIP != null) { return adrIP; }

			// OK, not going to return just yet - try to resolve the host name...
			try
			{
				if ((hostName != null) && (hostName.Length > 0))
				{
					// GetHostEntry can throw for unknown names; the catch only traces, so the
					// parse result is used.
					System.Net.IPHostEntry hostInfo = System.Net.Dns.GetHostEntry(hostName);
					if (hostInfo.AddressList != null && hostInfo.AddressList.Length > 0)
					{
						hostAdrIP = new IPAddressEx(hostInfo.AddressList[0]);
					}
				}
			}
			catch
			{
				CoeTrace.WriteLineIf(CoeTrace.TraceError, "Unable to resolve HostName " + hostName);
			}
			if (hostAdrIP != null)
			{
				return hostAdrIP;
			}
			return adrIP;
		}

		public virtual void Copy(IEgdIPAddress egdIpAddress)
		{
			// Copies the extension data through base.Copy before the three strings.
			base.Copy(egdIpAddress);
			this.Address = egdIpAddress.Address;
			this.HostName = egdIpAddress.HostName;
			this.NetworkName = egdIpAddress.NetworkName;
		}

		protected void ValidateBase(string context, ArrayList errors, uint producerId, uint exchangeId)
		{
			if (Address == string.Empty)
			{
				if (HostName == string.Empty)
				{
					string errorMsgXML = EgdCoeConfigResources.ErrorMsgXML_IPorNameRequired;
					EgdValidationResult error = new EgdValidationResult(string.Format(errorMsgXML, context));
					error.ProducerId = producerId;
					error.ExchangeId = exchangeId;
					errors.Add(error);
					return;
				}
			}
			else
			{
				try
				{
					string[] parts = Address.Split('.');
					if (parts == null || parts.GetLength(0) != 4)
					{
						string errorMsgXML = EgdCoeConfigResources.ErrorMsgXML_IPAddressBadFormat;
						EgdValidationResult error = new EgdValidationResult(string.Format(errorMsgXML, Address, context));
						error.ProducerId = producerId;
						error.ExchangeId = exchangeId;
						errors.Add(error);
						return;
					}

					byte w = byte.Parse(parts[0]);
					byte x = byte.Parse(parts[1]);
					byte y = byte.Parse(parts[2]);
					byte z = byte.Parse(parts[3]);

					if (w == 0 && x == 0 && y == 0 && z == 0)
					{
						string errorMsgXML = string.Format(EgdCoeConfigResources.ErrorMsgXML_IPAddressBadAddress, Address, context);
						EgdValidationResult error = new EgdValidationResult(errorMsgXML);
						error.ProducerId = producerId;
						error.ExchangeId = exchangeId;
						errors.Add(error);
					}
				}
				catch (Exception)
				{
					string errorMsgXML = EgdCoeConfigResources.ErrorMsgXML_IPAddressBadFormat;
					EgdValidationResult error = new EgdValidationResult(string.Format(errorMsgXML, Address, context));
					error.ProducerId = producerId;
					error.ExchangeId = exchangeId;
					errors.Add(error);
				}
			}
		}
	}

	public class EgdIPAddress : EgdIPAddressBase, IEgdIPAddress, IXmlSerialize
	{
		//.. Xml Constants
		public const string XmlElementName = "IPAddress";

		//.. Application level members
		protected string		m_SubnetMask;
		/// <summary>
		/// The ports keep the library's EGD defaults until Copy or a setter replaces them;
		/// ImportXmlAttributes never reads them.
		/// </summary>
		private uint			m_CommandPort = EgdConstants.DefaultEgdCommandPort;
		private uint			m_ConfigurationPort = EgdConstants.DefaultEgdHttpPortForDevice;
		/// <summary>
		/// Null stands for the default path '/EGD'.
		/// </summary>
		private string			m_ConfigurationAbsPath = null;

		//.. Optional Config Extension Whatevers
		private NetworkAdapterInfo m_GeNetworkAdapterInfo = null;

		//.. Constructors
		public EgdIPAddress() : base()
		{
		}
		public EgdIPAddress(string hostName, string address) : base(hostName, address)
		{
		}
		/// <summary>
		/// Copy is the override below, so ports and path are copied along with the base fields.
		/// </summary>
		public EgdIPAddress(IEgdIPAddress egdIpAddress)
		{
			this.Copy(egdIpAddress);
		}

		public override void Copy(IEgdIPAddress other)
		{
			base.Copy(other);
			this.SubnetMask = other.SubnetMask;
			this.CommandPort = other.CommandPort;
			this.ConfigurationPort = other.ConfigurationPort;
			this.ConfigurationAbsPath = other.ConfigurationAbsPath;
		}

		public string SubnetMask
		{
			get
			{
				if (m_SubnetMask == null)
					return string.Empty;
				return m_SubnetMask;
			}
			set
			{
				m_SubnetMask = value;
			}
		}

		public uint CommandPort
		{
			get { return m_CommandPort; }
			set { m_CommandPort = value; }
		}
		public uint ConfigurationPort
		{
			get { return m_ConfigurationPort; }
			set { m_ConfigurationPort = value; }
		}
		public string ConfigurationAbsPath
		{
			get
			{
				if (m_ConfigurationAbsPath == null)
					return "/EGD";
				return m_ConfigurationAbsPath;
			}
			set
			{
				// Empty and '/EGD' both store null, so explicit and default paths compare and copy
				// alike. Example: setting '/EGD' stores null and reads back '/EGD'; setting '/cfg'
				// is stored and returned as is.
				if (value == null || value.Length == 0)
				{
					m_ConfigurationAbsPath = null;
				}
				else
				{
					if (string.CompareOrdinal(value, "/EGD") == 0)
						m_ConfigurationAbsPath = null;
					else
						m_ConfigurationAbsPath = value;
				}
			}
		}

		public bool Matches(IEgdIPAddress other)
		{
			// Ordinal, case-sensitive comparison of every field through the getters, so null and
			// empty are treated as equal; config extensions are not compared.
			if (string.CompareOrdinal(NetworkName, other.NetworkName) != 0)
				return false;
			if (string.CompareOrdinal(HostName, other.HostName) != 0)
				return false;
			if (string.CompareOrdinal(Address, other.Address) != 0)
				return false;
			if (string.CompareOrdinal(SubnetMask, other.SubnetMask) != 0)
				return false;
			if (this.CommandPort != other.CommandPort)
				return false;
			if (this.ConfigurationPort != other.ConfigurationPort)
				return false;
			if (string.CompareOrdinal(ConfigurationAbsPath, other.ConfigurationAbsPath) != 0)
				return false;
			return true;
		}

		public void Validate(string context, ArrayList errors, uint producerId, uint exchangeId)
		{
			ValidateBase(context, errors, producerId, exchangeId);
			if (SubnetMask.Length > 0)
			{
				// Verify that it is a valid mask.
				try
				{
					string[] parts = SubnetMask.Split('.');
					if (parts == null || parts.GetLength(0) != 4)
					{
						string errorMsgXML = EgdCoeConfigResources.ErrorMsgXML_IPSubnetMaskBadFormat;
						EgdValidationResult error = new EgdValidationResult(string.Format(errorMsgXML, context));
						error.ProducerId = producerId;
						error.ExchangeId = exchangeId;
						errors.Add(error);
						return;
					}

					byte.Parse(parts[0]);
					byte.Parse(parts[1]);
					byte.Parse(parts[2]);
					byte.Parse(parts[3]);
				}
				catch (Exception)
				{
					string errorMsgXML = EgdCoeConfigResources.ErrorMsgXML_IPSubnetMaskBadFormat;
					EgdValidationResult error = new EgdValidationResult(string.Format(errorMsgXML, context));
					error.ProducerId = producerId;
					error.ExchangeId = exchangeId;
					errors.Add(error);
				}
			}
		}

		public NetworkAdapterInfo GeNetworkAdapterInfo
		{
			get
			{
				// Built once, on first access: it starts as an empty NetworkAdapterInfo and is
				// filled from the first config extension whose company and code match. A read
				// error is traced and the object is still cached, so the extension is not read
				// again.
				if (m_GeNetworkAdapterInfo == null)
				{
					m_GeNetworkAdapterInfo = new NetworkAdapterInfo();
					if (this.HasConfigExtensions)
					{
						foreach (IEgdConfigExtension ce in this.ConfigExtensions)
						{
							if (ce.Company == "http://pdweb.salem.ge.com" &&
								ce.ExtensionCode == "NetworkAdapterInfo")
							{
								try
								{
									XmlDocReader.ReadString(ce.InnerXml, null, m_GeNetworkAdapterInfo);
								}
								catch (Exception ex)
								{
									CoeTrace.WriteLineIf(CoeTrace.TraceError,
										"Error reading config extension for network adapter info.  Exeception was:  " + ex.ToString());
								}
								break;
							}
						}
					}
				}

				return m_GeNetworkAdapterInfo;
			}
		}

		private void ExportNetworkAdapterInfoConfigExtension()
		{
			// Does nothing unless GeNetworkAdapterInfo was accessed. Otherwise its current XML
			// replaces the matching extension's inner XML, or a new extension is added, so edits
			// made through the property survive export.
			if (m_GeNetworkAdapterInfo != null)
			{
				string xmlText = XmlDocWriter.WriteToString(m_GeNetworkAdapterInfo, null, false);
				IEgdConfigExtension cfgExtNetInfo = null;
				if (this.HasConfigExtensions)
				{
					foreach (IEgdConfigExtension ce in this.ConfigExtensions)
					{
						if (ce.Company == "http://pdweb.salem.ge.com" &&
							ce.ExtensionCode == "NetworkAdapterInfo")
						{
							cfgExtNetInfo = ce;
							break;
						}
					}
				}
				if (cfgExtNetInfo == null)
				{
					cfgExtNetInfo = this.ConfigExtensions.Add("http://pdweb.salem.ge.com", "NetworkAdapterInfo");
				}
				cfgExtNetInfo.InnerXml = xmlText;
			}
		}

		#region Implementation of IXmlSerialize by  EgdDataAssembler
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// At least one of Value and HostName is required; ports and configuration path are not
			// read from attributes.
			if (reader.HasAttribute("Value") == false && reader.HasAttribute("HostName") == false)
			{
				throw new ArgumentException("The IP Address definition must contain either a value or a host name");
			}
			if (reader.HasAttribute("Value"))
				this.Address = reader.AttrToString("Value");
			if (reader.HasAttribute("HostName"))
				this.HostName = reader.AttrToString("HostName");
			if (reader.HasAttribute("NetworkName"))
				this.NetworkName = reader.AttrToString("NetworkName");
			if (reader.HasAttribute("SubnetMask"))
				this.SubnetMask = reader.AttrToString("SubnetMask");
		}
		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			// Empty fields are omitted, so an entry with only a host name writes no Value
			// attribute.
			if (HostName.Length > 0)
			{
				writer.WriteAttr("HostName", this.HostName);
			}
			if (Address.Length > 0)
			{
				writer.WriteAttr("Value", this.Address);
			}
			if (NetworkName.Length > 0)
			{
				writer.WriteAttr("NetworkName", this.NetworkName);
			}
			if (SubnetMask.Length > 0)
			{
				writer.WriteAttr("SubnetMask", m_SubnetMask);
			}
		}
		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// The adapter record is written into its extension before the base writes the
			// elements.
			this.ExportNetworkAdapterInfoConfigExtension();
			base.ExportXmlElements (writer);
		}
		#endregion Implementation of IXmlSerialize by  EgdDataAssembler
		#region IBaseObjectState

		public void GetDifferences(string xmlContext, string context, EgdDocumentDifferencesCollection dc, IEgdIPAddress obj)
		{
			// Unlike Matches, this compares case-insensitively and covers only the four text
			// attributes, adding one difference for each field that differs.
			if (string.Compare(this.HostName, obj.HostName, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "HostName", this.HostName, obj.HostName));
			}
			if (string.Compare(this.Address, obj.Address, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "Value", this.Address, obj.Address));
			}
			if (string.Compare(this.NetworkName, obj.NetworkName, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "NetworkName", this.NetworkName, obj.NetworkName));
			}
			if (string.Compare(this.SubnetMask, obj.SubnetMask, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "SubnetMask", this.SubnetMask, obj.SubnetMask));
			}
		}
		#endregion IBaseObjectState
	}
}
