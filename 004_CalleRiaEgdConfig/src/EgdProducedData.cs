namespace CalleRia.EgdConfig 
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Diagnostics;
    using EgdCfgClientLibrary;
	using QuataTro.Automation;
	using QuataTro.Util;

	/// <summary>
	///	Container for CommonEgdCoeConfig (see EGD ICD, Appendix A, Table A-1) with Producers List (see EGD ICD, Appendix A, Table A-2).
	/// </summary>
	[ DebuggerDisplay("EgdProducedData ProducerId={ProducerId} Name={Name} CfgSecs={ConfigTime.Seconds}" ) ]
	public class EgdProducedData : EgdCoeExtesionableBase, IEgdProducedData, IXmlAble, IHasXmlHeaderInfoImport
	{
		// Added for enumeration for <P2P-IoNetInputHeaderConfig>
		// IoNet (and possibly other) IO EGD command set does not like the namespace sometimes.
		// If you set this true, the XML generated is <EgdProducedData ... DDD="xxx">    Otherwise you get <ionet:EgdProducedData ... DDD="xxxx">
		public bool m_IoNetNamespace = false;

		protected string m_EgdSpecVersion = "3.04"; // Change this to "2.0" to generate old config until 4.2 is released.

		private EgdProducer m_Producer = new EgdProducer();

		/// <summary>
		/// Static EgdProducedData constructor.  This will register the element name that this class
		/// uses for imports and exports in the XML.
		/// </summary>
		static EgdProducedData()
		{
			// Registering our XML root element type.
			XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdProducedData), XmlElementName);
		}

        /// <summary>
        /// Default constructor for EgdProducedData
        /// </summary>
		public EgdProducedData() {}

        /// <summary>
        /// Returns the type of object that this class represents.
        /// </summary>
        public EgdConfigDocType DocType
        {
            get { return EgdConfigDocType.ProducedData; }
        }

        public string EgdSpecVersion {
            get { return m_EgdSpecVersion; }
        }

		public IEgdTimeSpec ConfigTime
		{
			// m_Producer is set at construction and never reassigned in the code shown; the null
			// checks only supply fallbacks.
			get { return (m_Producer == null) ? EgdTimeSpec.MinValue : m_Producer.ConfigTime; }
		}

		public uint ProducerId
		{
			get { return (m_Producer == null) ? 0 : m_Producer.ProducerId; }
			set { if ( m_Producer != null ) { m_Producer.ProducerId = value; } }
		}

		public string Name
		{
			get { return (m_Producer == null) ? String.Empty : m_Producer.Name; }
		}

		public bool MustHaveProducerId { get { return true; } }

		public bool IoNetNameSpace
		{
			get { return m_IoNetNamespace; }
			set { m_IoNetNamespace = value; }
		}

		public IEgdProducer Producer { get { return m_Producer; } }


		/// <summary>
		/// Checks to see if the XML information within this object is valid.  Used when loading in XML into 
		/// this object.
		/// </summary>
		/// <returns>Array of EgdValidationResult[] objects.</returns>
		public IEgdValidationResult[] Validate()
		{
			ArrayList results = new ArrayList();
			
			ValidateMethods.EGDSpecVersion(m_EgdSpecVersion, results);

			m_Producer.Validate(results, true);
			return (IEgdValidationResult[])results.ToArray(typeof(IEgdValidationResult));
		}

		public void SortDocument()
		{
			m_Producer.SortExchanges();
			m_Producer.SortIPAddresses();

			// Exchanges are sorted first, then each exchange's destinations and variables, so the
			// whole document has a stable order for comparing.
			for (int i = 0; i < m_Producer.Exchanges.GetLength(0); i++)
			{
				m_Producer.Exchanges[i].SortDestinations();
				m_Producer.Exchanges[i].SortVariables(false);
			}
		}

		public EgdDocumentDifferencesCollection GetDifferences( EgdProducedData obj, out ICompareSignatureResult[] incrementSignatureIndications )
		{
			EgdDocumentDifferencesCollection docDiffs = new EgdDocumentDifferencesCollection();

			docDiffs.DocType = EgdConfigDocType.ProducedData;

			// The spec version is compared as an exact string, so "3.04" and "3.4" count as a
			// difference.
			if (!this.m_EgdSpecVersion.Equals(obj.m_EgdSpecVersion))
			{
                docDiffs.Add( new EgdDocumentDifferencesValue(EgdProducedData.XmlElementName, EgdProducedData.XmlElementName, "EGDSpecVersion", m_EgdSpecVersion, obj.m_EgdSpecVersion) );
			}

			// The producer adds its own differences to docDiffs and returns the signature
			// indications separately through the out parameter.
			incrementSignatureIndications = m_Producer.GetDifferences( docDiffs, obj.m_Producer);

			return docDiffs;
		}

		public const string XmlNamespace = "http://vendor.example/EGD";
		public const string XmlIoNetNameSpace = "http://vendor.example/IONetEGD";
		public const string XmlElementName = "ProducedData";

		/// <summary>
		/// Read just the header's attributes that we need for the summary list.
		/// </summary>
		public IStandardEgdXmlDocument ImportHeaderFromXml( IXmlTextReaderEx reader )
		{
			// Only the first child matters: a mismatched root ends the import with null, and
			// reading stops as soon as Producer's summary has been read.
			for (string elementName = reader.FirstChild(); elementName != null; elementName = reader.NextChild())
			{
				if ( elementName != XmlElementName)
				{
					reader.ReportIncorrectClassType( elementName, XmlElementName, GetType() );
					return null;
				}

				m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");

				for (string name2 = reader.FirstChild(); name2 != null; name2 = reader.NextChild())
				{
					if ( name2 == "Producer" )
					{
						m_Producer.ImportSummaryInfoFromXml( reader );
						return this;
					}
					else if ( ! ImportXmlElement( reader ) )
						reader.SkipUnrecognizedElement();
				}
			}
			// Also reached when the root element has no Producer child.
			return null;    // Failed to find anything.
		}


	    /// <summary>
		/// Load in this object from the XML document using the XML reader passed in.
		/// </summary>
		/// <returns>object</returns>
		/// <param name="reader">Input XML.</param>
		public object ImportXml(IXmlTextReaderEx reader)
		{
			m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
			for (string elementName = reader.FirstChild(); elementName != null; elementName = reader.NextChild())
			{
				if ( elementName == "Producer" )
					m_Producer.ImportXml( reader );
				else if ( ! ImportXmlElement( reader ) )
					reader.SkipUnrecognizedElement();
			}
			return this;
		}

		/// <summary>
		/// Write out this object using the writer passed in.
		/// </summary>
		/// <param name="writer">Output XML.</param>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			// The version is always reset before writing, so an imported older version is never
			// written back.
			m_EgdSpecVersion = "3.04";
			writer.WriteAttr("EGDSpecVersion", EgdSpecVersion);
			writer.WriteAttr("xmlns", XmlNamespace);
			if ( IoNetNameSpace)
				writer.WriteAttr("xmlns:ionet", XmlIoNetNameSpace);
			// Extension attributes must be written before the Producer child element, because XML
			// attributes cannot follow child content.
			ExportXmlAttributes(writer);
			writer.Export(m_Producer, "Producer");
			ExportXmlElements(writer);
		}

        /// <summary>
        /// This main section of the ICsv imports the CsvData information passed in from the
        /// CsvTableCtrl in the Device Manager and exports the data from this object in column
        /// from a csv file.  
        /// </summary>
        /// <param name="csvData">Input Csv.</param>
        /// <param name="errorHandler">Csv Error Handler.</param>
        /// <returns>Array of CsvData objects</returns>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
			if (this.Producer is ICsvAble)
			{
				(this.Producer as ICsvAble).CsvToObject(csvData, errorHandler);
				return this;
			}
			return null;
		}

		/// <summary>
		/// Retreive the values dynamically from the GetMemberFunction created for
		/// these objects from the Config Object Framework for columnNames and create a 
		/// CsvData object with those rows and that data to return.
		/// </summary>
		public ICsvData GetCsvData(string [] columnNames)
		{
			if ( Producer is ICsvAble)
			{
				return (Producer as ICsvAble).GetCsvData( columnNames );
			}
			return null;
		}

		public ICsvColumnDescriptor CsvColumnDescriptor
		{
			get
			{
				if ( Producer is ICsvAble )
				{
					return (Producer as ICsvAble).CsvColumnDescriptor;
				}
				return null;
			}
		}
    }

    /// <summary>
    /// Container for IoNetInputHeaderMultipleConfig (see Appendix A, Table A-2) with Producers List (see Appendix A, Table A-3).
    /// Note that this does not apply to CoE EGD as far as I can tell.
    /// </summary>
    public class EgdMultipleProducersData : EgdCoeExtesionableBase, IEgdMultipleProducersData, IXmlAble
    {
		public const string XmlNamespace = "http://vendor.example/EGD";
		public const string XmlIoNetNameSpace = "http://vendor.example/IONetEGD";
		/// <summary>
		/// The element name carries the ionet prefix, so ExportXml always declares that namespace.
		/// </summary>
		public const string XmlElementName = "ionet:IoNetInputProducers";

		private string m_EgdSpecVersion = "3.04"; // Change this to "2.0" to generate old config until 4.2 is released.
		/// <summary>
		/// The list is untyped. Validate, ExportXml and ProducersSort cast each item to
		/// EgdProducer, so anything else added here throws.
		/// </summary>
		protected ArrayList m_Producers = new ArrayList();
		
        public EgdMultipleProducersData() {}

		public string EgdSpecVersion {
			get { return m_EgdSpecVersion; }
		}

        public IEgdValidationResult[] Validate()
        {
            ArrayList results = new ArrayList();

            foreach (EgdProducer producer in m_Producers)
                producer.Validate(results, true);

            return (IEgdValidationResult[])results.ToArray(typeof(IEgdValidationResult));
        }

		/// <summary>
		/// Add a new producer object to this one.
		/// </summary>
		public IEgdProducer Add()
		{
			IEgdProducer producer = new EgdProducer();
			m_Producers.Add(producer);
			return producer;
		}

		/// <summary>
		/// Sort them in producerId ascending order.  Not really needed since we load them in that way.
		/// </summary>
		public void SortProducers()
		{
			m_Producers.Sort(new ProducersSort());
		}

        /// <summary>
        /// Load in this object from the XML document using the XML reader passed in.
        /// </summary>
        /// <param name="reader">XML reader [in].</param>
        public object ImportXml(IXmlTextReaderEx reader)
        {
            m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");

            for (string elementName = reader.FirstChild(); elementName != null; elementName = reader.NextChild())
			{
				if ( elementName == "Producer" )
				{
					EgdProducer producer = new EgdProducer();
					producer.ImportXml( reader );
					m_Producers.Add( producer );
				}
				else if ( ! ImportXmlElement( reader ) )
					reader.SkipUnrecognizedElement();
            }
            return this;
        }

        /// <summary>
        /// Write out this object using the writer passed in.
        /// </summary>
        /// <param name="writer">XML writer [in].</param>
        public void ExportXml(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("EGDSpecVersion", EgdSpecVersion);
            writer.WriteAttr("xmlns", XmlNamespace);
            writer.WriteAttr("xmlns:ionet", XmlIoNetNameSpace);
            ExportXmlAttributes(writer);
			foreach ( EgdProducer producer in m_Producers )
				writer.Export( producer, "Producer" );
            ExportXmlElements(writer);
        }
	}

	public class ProducersSort : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// The ids are compared explicitly rather than subtracted, because subtracting two uint
		/// values can wrap around and give the wrong sign.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			EgdProducer xp = (EgdProducer)x;
			EgdProducer yp = (EgdProducer)y;
			if (xp.ProducerId < yp.ProducerId) return -1;
			if (xp.ProducerId == yp.ProducerId) return 0;
			return 1;
		}

		#endregion
	}
}
