/*
 * Pairs one EgdDataTypes value with a flag saying whether it is supported, and converts the pair
 * to and from a DataType XML element. The type can be set as the enum through DType or by name
 * through DataType. The DataType setter and ImportXml both reject names that are not enum members
 * with ArgumentOutOfRangeException. Config extensions from the inherited base travel as child
 * elements.
 */
namespace CalleRia.EgdConfig
{
	using System;
	using System.Xml.Schema;
	using QuataTro.Automation;
	
	public class SupportedEgdDataTypes : EgdCoeExtesionableBase, ISupportedEgdDataTypes 
	{
		#region Data
		/// <summary>
		/// -1 marks the type as unset, and the DataType setter falls back to it when given an
		/// unknown name.
		/// </summary>
		protected EgdDataTypes m_DataType = (EgdDataTypes) (-1);
		protected bool m_Supported = false;
		#endregion
        
        #region Constructor
        public SupportedEgdDataTypes()
        {
        }
		public SupportedEgdDataTypes( EgdDataTypes type, bool supported )
		{
			m_DataType = type;
			m_Supported = supported;
		}
		#endregion

		#region Helpers
		public EgdDataTypes Parse( string value)
		{

			// Enum.IsDefined with a string matches member names exactly, case included, so the
			// ignoreCase argument of Enum.Parse only ever sees names that already match.
			if (System.Enum.IsDefined(typeof(EgdDataTypes), value))
			{
				return (EgdDataTypes) System.Enum.Parse(typeof(EgdDataTypes), value, true);
			}
			else
				throw new ArgumentOutOfRangeException("DType", value, "The value is not recognized.");
		}
		#endregion

		#region ISupportedEgdDataTypes Members

		public EgdDataTypes DType
		{
			get { return m_DataType; }
			set { m_DataType = value; }
		}

		public string DataType
		{
			get { return m_DataType.ToString(); }
			set 
			{ 
				if ( System.Enum.IsDefined(typeof(EgdDataTypes), value))
				{
					m_DataType = (EgdDataTypes) System.Enum.Parse(typeof(EgdDataTypes), value, true);
				}
				else
				{
					// The field is reset before the throw, so after a rejected name DType reads as
					// the -1 marker, not the previous type.
					m_DataType = (EgdDataTypes) ( -1);
					throw new ArgumentOutOfRangeException("DType", value, "The value is not recognized.");
				}
			}
		}

		public bool Supported
		{
			get { return m_Supported; }
			set { m_Supported = value; }
		}
		#endregion
        
        #region IXmlAble Interface
		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteStartElement("DataType");
			writer.WriteAttr("DType", m_DataType.ToString());
			writer.WriteAttr("Supported", m_Supported);
				
			if (HasConfigExtensions)
			{
				ExportXmlElements(writer);
			}
			writer.WriteEndElement();
		}
		public object ImportXml(IXmlTextReaderEx reader)
		{
			string dataType = reader.AttrToString("DType");
			// Any failure in the check leaves as the same ArgumentOutOfRangeException. This
			// includes the throw inside the try and the ArgumentNullException Enum.IsDefined
			// raises for a null string.
			try
			{
				if (System.Enum.IsDefined(typeof(EgdDataTypes), dataType))
				{
					m_DataType = (EgdDataTypes) System.Enum.Parse(typeof(EgdDataTypes), dataType, true);

				}
				else
					throw new System.ArgumentOutOfRangeException("DType", dataType, "The value is not recognized.");
			}
			catch ( System.Exception ){ throw new System.ArgumentOutOfRangeException("DType", dataType, "The value is not recognized."); }
			// A missing Supported attribute counts as supported, so an element giving only DType
			// imports as supported.
			if (reader.HasAttribute("Supported"))
				m_Supported = reader.AttrToBoolean("Supported");
			else
				m_Supported = true;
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
	}
}
