/*
 * Describes an HMI resource by a name, two description texts and an intrinsic flag, and writes and
 * reads them as XML attributes, leaving config extensions to the shared base class. Export leaves
 * out empty descriptions and a false flag. Import only overwrites a field whose attribute is
 * present, so missing attributes fall back to the field defaults "" and false.
 */
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	public class EgdHmiResource : EgdCoeExtesionableBase, IEgdHmiResource, IXmlSerialize
	{
		public const string XmlElementName = "HmiResource";


		protected string m_Name;
		protected bool m_IsIntrinsic;
		/// <summary>
		/// Export compares these against "" to decide whether to skip the attribute, so they start
		/// as "" rather than null.
		/// </summary>
		protected string m_Description = "";
		protected string m_DescriptionAlt = "";

		//============================
		#region IHmiResource Members

		public EgdHmiResource(string name)
		{
			m_Name = name;
		}

		public string Name { get { return m_Name; } set { m_Name = value; } }
		public string Description { get { return m_Description; } set { m_Description = value; } }
		public string DescriptionAlt { get { return m_DescriptionAlt; } set { m_DescriptionAlt = value; } }
		public bool IsIntrinsic { get { return m_IsIntrinsic; } set { m_IsIntrinsic = value; } }

		#endregion

		//============================
		#region IXmlSerializable Members

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (base.ImportXmlElement(reader))
				return true;

			return false;
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			writer.WriteAttr("Name",m_Name);
			if (m_Description != "")
			{
				writer.WriteAttr("Description", m_Description);
			}
			if (m_DescriptionAlt != "")
			{
				// Written under the short name "DescAlt", which import reads back under that same
				// name.
				writer.WriteAttr("DescAlt", m_DescriptionAlt);
			}
			if (m_IsIntrinsic)
			{
				writer.WriteAttr("IsIntrinsic", m_IsIntrinsic);
			}
		}

		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// Name is read without a presence check, while the optional attributes below keep
			// their defaults when missing.
			m_Name = reader.AttrToString("Name");

			if (reader.HasAttribute("Description")) m_Description = reader.AttrToString();
			if (reader.HasAttribute("DescAlt")) m_DescriptionAlt = reader.AttrToString();
			if (reader.HasAttribute("IsIntrinsic")) m_IsIntrinsic = reader.AttrToBoolean();
		}

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// A resource has no child elements of its own, so only the config extensions are
			// written as elements.
			ExportConfigExtensions(writer);
		}


		#endregion
	}
}
