/*
 * Holds four capability flags for an EGD configuration and moves them to and from XML, along with
 * any config extensions kept by the inherited base. ExportXml writes one ConfigurationSupport
 * element whose attributes carry the flags and, when extensions exist, nests them as child
 * elements. ImportXml reads the same attributes back and walks the children. Copy takes the flags
 * and extensions from another IConfigurationSupport.
 */
namespace CalleRia.EgdConfig
{
	using System;
	using System.Xml.Schema;
	using QuataTro.Automation;
	
	public class ConfigurationSupport : EgdCoeExtesionableBase, IConfigurationSupport
	{
		#region Data
		/// <summary>
		/// Each flag stays false until it is set, imported or copied.
		/// </summary>
		protected bool m_SupportsZipContent = false;
		protected bool m_SupportsMultipleProducerIds = false;
		protected bool m_AcceptsPut = false;
		protected bool m_AcceptsDelete = false;
		#endregion
        

        #region Constructor
        public ConfigurationSupport()
        {
        }
		#endregion
        
        #region IConfigurationSupport Member

		public bool SupportsZipContent
		{
			get { return m_SupportsZipContent; }
			set { m_SupportsZipContent = value; }
		}

		public bool SupportsMultipleProducerIds
		{
			get { return m_SupportsMultipleProducerIds; }
			set { m_SupportsMultipleProducerIds = value; }
		}

		public bool AcceptsPut
		{
			get { return m_AcceptsPut; }
			set { m_AcceptsPut = value; }
		}

		public bool AcceptsDelete
		{
			get { return m_AcceptsDelete; }
			set { m_AcceptsDelete = value; }
		}
        #endregion
        
        #region IXmlAble Interface
		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteStartElement("ConfigurationSupport");
				writer.WriteAttr("SupportsZipContent", m_SupportsZipContent);
				writer.WriteAttr("SupportsMultipleProducerIds", m_SupportsMultipleProducerIds);
				writer.WriteAttr("AcceptsPut", m_AcceptsPut);
				writer.WriteAttr("AcceptsDelete", m_AcceptsDelete);
				
				// Extension elements are written only when the base reports some, so an object
				// without extensions gives an element with attributes only.
				if (HasConfigExtensions)
				{
					ExportXmlElements(writer);
				}
			writer.WriteEndElement();
		}
		public object ImportXml(IXmlTextReaderEx reader)
		{
			// Unlike Supported in SupportedEgdDataTypes, these attributes are read with no
			// presence check, so what happens when one is absent rests on AttrToBoolean.
			this.m_SupportsZipContent                = reader.AttrToBoolean("SupportsZipContent");
			this.m_SupportsMultipleProducerIds                = reader.AttrToBoolean("SupportsMultipleProducerIds");
			this.m_AcceptsPut               = reader.AttrToBoolean("AcceptsPut");
			this.m_AcceptsDelete               = reader.AttrToBoolean("AcceptsDelete");

			// Children named EGDConfigExtension go to the base importer, and every other child is
			// handed to SkipUnrecognizedElement instead of being read.
			for (String el = reader.FirstChild(); el != null; el = reader.NextChild())
			{
				if (el == "EGDConfigExtension")
				{
					ImportXmlElement(reader);
				}
				else
				{
					reader.SkipUnrecognizedElement();
				}
			}
			
			return this;
		}
		#endregion 

		#region Copy
        public void Copy(IConfigurationSupport source)
        {
			// Clearing first drops the extensions already held before the source's are copied in.
			ConfigExtensions.Clear();
			ConfigExtensions.Copy(source.ConfigExtensions);

			
			AcceptsDelete = source.AcceptsDelete;
			AcceptsPut = source.AcceptsPut;
			SupportsMultipleProducerIds = source.SupportsMultipleProducerIds;
			SupportsZipContent = source.SupportsZipContent;
        }
		#endregion

	}
}
