/*
 * Models a vendor extension element in an EGD configuration, identified by Company and
 * ExtensionCode, with content held in one of two forms. The content is either a raw InnerXml
 * string or a list of EgdConfigInnerXml objects built through AddInnerXml. Each object writes its
 * elements' attributes through EgdConfigInnerElement. Export prefers the object list and falls
 * back to the raw string. UpdateInnerXmlString renders the list into InnerXml. Import fills only
 * the raw string and the attributes.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Text;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	[Serializable]
	public class EgdCoeConfigExtension : IEgdConfigExtension
	{
		public const		string			XmlElementName = "EGDConfigExtension";

		private			string				m_Company = "";
		private			string				m_ExtensionCode = "";
		public			string				Company 
		{
			get { return this.m_Company; }
			set { this.m_Company = value; }
		}

		public			string				ExtensionCode
		{
			get { return this.m_ExtensionCode; }
			set { this.m_ExtensionCode = value; }
		}

		/// <summary>
		/// Raw inner XML as read on import, or as rendered by UpdateInnerXmlString.
		/// </summary>
		private			string				m_InnerXml;
		/// <summary>
		/// Structured content that, when non-empty, replaces m_InnerXml on export.
		/// </summary>
		private			ArrayList			m_InnerXmlObjects;

		/// <summary>
		/// Set by ImportInnerXml when the reader finds the next element on the same line; the shown
		/// code only ever sets it to true.
		/// </summary>
		internal bool					m_NextExtensionIsOnSameLine = false;
		

		public			string				InnerXml 
		{
			get 
			{
				if(m_InnerXml == null)
					return string.Empty;
				return m_InnerXml;
			}
			set { this.m_InnerXml = value; }
		}
		/// <summary>
		/// With no inner objects, the raw string is cleared to null, so InnerXml then returns
		/// empty. Otherwise each object is written as one element carrying its attributes.
		/// </summary>
		public		void				UpdateInnerXmlString()
		{
			if(m_InnerXmlObjects == null || m_InnerXmlObjects.Count == 0)
			{
				InnerXml = null;
				return;
			}

			StringWriter			strWriter = new XmlDocWriter.StringWriterWithEncoding(Encoding.UTF8);
			QuataTro.Util.XmlTextWriter	xmlWriter = null;
			try
			{
				xmlWriter = QuataTro.Util.XmlTextWriter.Create(strWriter);
				
				for(int i=0; i<m_InnerXmlObjects.Count; ++i)
				{
					EgdConfigInnerXml		innerXml = m_InnerXmlObjects[i] as EgdConfigInnerXml;
					if(innerXml != null)
					{
						xmlWriter.WriteStartElement(innerXml.Name);
						innerXml.ExportXmlAttributes(xmlWriter);
                        xmlWriter.WriteEndElement();
					}
				}
			}
			finally
			{
				if(xmlWriter != null)
					xmlWriter.Close();
				if(strWriter != null)
					strWriter.Close();
			}

			// Read after the finally block, once the writer has been closed, so that all buffered
			// output is in the string.
			this.InnerXml = strWriter.ToString();
		}
		public		EgdCoeConfigExtension()
		{
		}
		public		EgdCoeConfigExtension(string companyUrl, string extensionCode)
			: this()
		{
			this.m_Company = companyUrl;
			this.m_ExtensionCode = extensionCode;
		}

		public EgdCoeConfigExtension(IEgdConfigExtension otherExtension)
			: this()
		{
			this.Copy(otherExtension);
		}


		/// <summary>
		/// The raw string is always copied. Inner objects are deep-copied only from another
		/// EgdCoeConfigExtension, and they are appended to any objects this instance already has.
		/// </summary>
		public		void				Copy(IEgdConfigExtension other)
		{
			Company = other.Company;
			ExtensionCode = other.ExtensionCode;
			InnerXml = other.InnerXml;

			EgdCoeConfigExtension	otherExt = other as EgdCoeConfigExtension;
			if(otherExt == null)
				return;
			if(otherExt.m_InnerXmlObjects == null)
				return;
			
			for(int i=0; i<otherExt.m_InnerXmlObjects.Count; ++i)
			{
				EgdConfigInnerXml		otherIx = otherExt.m_InnerXmlObjects[i] as EgdConfigInnerXml;
				if(otherIx != null)
				{
					EgdConfigInnerXml		ix = new EgdConfigInnerXml(otherIx);
					this.AddInnerXml(ix);
				}
			}
		}

		public		void				ImportXmlAttributes(IXmlTextReaderEx reader)
			{
				this.m_Company		= reader.AttrToString("Company");
				this.m_ExtensionCode	= reader.AttrToString("ExtensionCode");
			}
		/// <summary>
		/// Casts the reader to the concrete QuataTro.Util.XmlTextReader to switch namespaces off
		/// while reading. The finally block restores the setting even if ReadInnerXml throws.
		/// </summary>
		public		virtual string		ImportInnerXml(IXmlTextReaderEx reader)
			{
				if(!reader.IsEmptyElement)
				{
					try
					{
						((QuataTro.Util.XmlTextReader)reader).BlankNameSpace = true;
						int			currentDepth = reader.Depth;
						this.m_InnerXml	= reader.ReadInnerXml();

						// An empty value at the original depth after ReadInnerXml means the next
						// element started on the same line.
						if(reader.Value == "" && reader.Depth == currentDepth)		// next element is on the same line
							m_NextExtensionIsOnSameLine = true;

						// If reading left the reader shallower than it started, NextChildDepthSkip
						// is called with the number of levels it climbed.
						if(reader.Depth < currentDepth)
						{
							reader.NextChildDepthSkip(currentDepth - reader.Depth);
						}

					}
					finally
					{
						((QuataTro.Util.XmlTextReader)reader).BlankNameSpace = false;
					}
				}
				else
					this.m_InnerXml	= "";
				return m_InnerXml;
			}
		public		void				ExportXmlAttributes(IXmlTextWriterEx writer)
			{
				writer.WriteAttr("Company", this.m_Company);
				writer.WriteAttr("ExtensionCode", this.m_ExtensionCode);
			}
		
		/// <summary>
		/// The raw string is written verbatim only when there are no inner objects; any object in
		/// the list overrides it.
		/// </summary>
		public		virtual void		ExportInnerXml(IXmlTextWriterEx writer)
			{
				if(m_InnerXmlObjects == null || m_InnerXmlObjects.Count == 0)
				{
					if(m_InnerXml != null && m_InnerXml.Length > 0)
						writer.WriteRaw(m_InnerXml);
				}
				else
				{
					for(int i=0; i<m_InnerXmlObjects.Count; ++i)
					{
						EgdConfigInnerXml		innerXml = m_InnerXmlObjects[i] as EgdConfigInnerXml;
						if(innerXml != null)
						{
							writer.WriteStartElement(innerXml.Name);
							innerXml.ExportXmlAttributes(writer);
							writer.WriteEndElement();
						}
					}
				}
			}

		private		void				AddInnerXml(EgdConfigInnerXml innerXml)
			{
				if(m_InnerXmlObjects == null)
					m_InnerXmlObjects = new ArrayList();

				m_InnerXmlObjects.Add(innerXml);
			}
		public	IEgdConfigInnerXml	AddInnerXml()
			{
				EgdConfigInnerXml		innerXml = new EgdConfigInnerXml();
				AddInnerXml(innerXml);
				return innerXml;
			}
	}


	/// <summary>
	/// Groups elements that share one name. That name is set by the most recent AddElement call.
	/// </summary>
	public class EgdConfigInnerXml : IEgdConfigInnerXml
	{
		protected			string				m_Name = "";
		public				string				Name { get { return this.m_Name; } }
		protected			ArrayList			m_Elements;
		
		public				EgdConfigInnerXml()
		{
			this.m_Elements = new ArrayList();
		}
		public				EgdConfigInnerXml(EgdConfigInnerXml other)
		{
			// m_Elements stays null when the source group has no element list, because this
			// constructor does not create one.
			this.Copy(other);
		}

		public				void				Copy(EgdConfigInnerXml other)
		{
			this.m_Name		= other.m_Name;
			if(other.m_Elements == null)
				return;
			if(this.m_Elements == null)
				this.m_Elements	= new ArrayList();
			foreach(EgdConfigInnerElement e in other.m_Elements)
			{
				EgdConfigInnerElement	newE = new EgdConfigInnerElement(e);
				this.m_Elements.Add(newE);
			}
		}
		/// <summary>
		/// Each call renames the whole group. After AddElement("A") and then AddElement("B"), Name
		/// is "B" and the two elements are named "A" and "B".
		/// </summary>
		public				IEgdConfigInnerElement	AddElement(string elementName)
		{
			m_Name = elementName;
			EgdConfigInnerElement			elem = new EgdConfigInnerElement();
			elem.Name	= m_Name;
			this.m_Elements.Add(elem);
			return elem;
		}
		public				void				ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
		{
			if(m_Elements != null)
			{
				foreach(EgdConfigInnerElement ielem in m_Elements)
				{
					ielem.ExportXmlAttributes(writer);
				}
			}
		}
	}

    public class EgdConfigInnerAttribute
    {
		protected				string				m_Name;
		protected				string				m_Value;

		public		string				Name
			{
				get { return this.m_Name; }
				set { this.m_Name = value; }
			}
		public		string				AttrValue 
			{ 
				get { return this.m_Value; } 
				set { this.m_Value = value; }
			}

		public				EgdConfigInnerAttribute()
			{
			}
		public				EgdConfigInnerAttribute(string name, string val)
			{
				this.m_Name = name;
				this.m_Value = val;
			}
		public				EgdConfigInnerAttribute(EgdConfigInnerAttribute other)
			{
				this.m_Name = other.m_Name;
				this.m_Value = other.m_Value;
			}

		/// <summary>
		/// Only an exact empty-string value is skipped; a null value is still passed to WriteAttr.
		/// </summary>
		public				void				ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
			{
				if(AttrValue != "")
					writer.WriteAttr(m_Name, m_Value);
			}

	}
}
