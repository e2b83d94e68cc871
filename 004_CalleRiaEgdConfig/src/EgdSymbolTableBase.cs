using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Collections.Specialized;
using QuataTro.Automation;
using QuataTro.Util;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// An abstract placeholder for symbol tables.
	/// </summary>
	public abstract class EgdSymbolTableBase : EgdCoeExtesionableBase, IEgdSymbolTableBase, IXmlAble
	{
		#region Constructors
		/// <summary>
		/// Construct a new symbol table
		/// </summary>
		public EgdSymbolTableBase()
		{
			m_FormatSpecificationSets = new EgdFormatSpecificationSetList();
        }
		#endregion //Constructors

        #region Fields

        /// <summary>
        /// This namespace is written as the xmlns attribute on every export.
        /// </summary>
        public const string XmlNamespace = "http://egd-schema.example/EGD";

        /// <summary>
        /// Company of the config extensions that hold the vendor parts of the symbol tables and
        /// profiles.
        /// </summary>
        public const string GeEgdConfigNameSpace = "http://config.example";

		protected EgdFormatSpecificationSetList m_FormatSpecificationSets;
		protected string m_Name;
		protected uint m_ProducerId;
		protected ICsvColumnDescriptor m_CsvColumnDescriptor;
		protected string m_EgdSpecVersion = "3.04";
		protected EgdTimeSpec m_ConfigTime = new EgdTimeSpec();

        #endregion // Fields

        #region EgdCoeExtesionableBase members
        /// <summary>
        /// Gets the document type of this object.
        /// </summary>
        public virtual EgdConfigDocType DocType
        {
            get
            {
                return EgdConfigDocType.SymbolTable;
            }
        }

		/// <summary>
		/// Gets EGD Specification version used to create this document.
		/// </summary>
		public string EgdSpecVersion
		{
			get { return m_EgdSpecVersion; }
		}

		/// <summary>
		/// Gets and sets the time the data was created.
		/// </summary>
		public IEgdTimeSpec ConfigTime
		{
			get { return m_ConfigTime; }
			// The incoming value is copied into a new EgdTimeSpec so that later changes to the
			// caller's object do not affect this table. A null value throws.
			set { m_ConfigTime = new EgdTimeSpec(value.Seconds, value.Nanoseconds); }
		}

		protected virtual void Copy(EgdSymbolTableBase other)
		{
			// SetTime copies into the existing time object instead of sharing other's instance.
			ConfigTime.SetTime(other.ConfigTime);
			ConfigExtensions.Copy(other.ConfigExtensions);
			ProducerId = other.ProducerId;
			Name = other.Name;
		}
        #endregion // EgdCoeExtesionableBase members

        #region IEgdSymbolTableBase members

		/// <summary>
		/// Gets the collection of EgdFormatSpecificationSets within this list object.
		/// </summary>
		public IEgdFormatSpecificationSetList FormatSpecificationSets
		{
			// The list is created on demand, so callers never receive null even if the field was
			// cleared.
			get
			{
				if (m_FormatSpecificationSets == null)
				{
					m_FormatSpecificationSets = new EgdFormatSpecificationSetList();
				}
				return m_FormatSpecificationSets;
			}
		}

		/// <summary>
		/// Gets whether the symbol table contains any format specifications.
		/// </summary>
		public bool HasFormatSpecs
		{
			get
			{
				if (m_FormatSpecificationSets == null)
					return false;

				if (m_FormatSpecificationSets.Count == 0)
					return false;

				return true;
			}
		}

		/// <summary>
		/// The name of the producer.
		/// </summary>
		public virtual string Name
		{
			get
			{
				if (m_Name == null)
					return string.Empty;

				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// The producer id. This value must be a non-zero value in 
		/// the range of 1 to 65535, inclusive.
		/// </summary>
		public virtual uint ProducerId
		{
			get
			{
				return m_ProducerId;
			}
			set
			{
				m_ProducerId = value;
			}
		}


        #endregion // IEgdSymbolTableBase members
        #region IStandardEgdXmlDocument members

		/// <summary>
		/// Validates itself and all contained elements.
		/// Any validation warnings or errors are collected in a list and returned.
		/// </summary>
		/// <returns>Returns an array of <see cref="IEgdValidationResult"/> that represent any validation 
		/// warnings or errors found.
		/// </returns>
		public virtual IEgdValidationResult[] Validate()
		{
			// EGD Specification Version
			System.Collections.ArrayList results = new ArrayList();

			// Check the EGD Specification Version
            ValidateMethods.EGDSpecVersion(EgdSpecVersion, results);

			return (IEgdValidationResult[])results.ToArray(typeof(IEgdValidationResult));
		}

		/// <summary>
		/// Gets whether this object must have a producer id associated with it.
		/// </summary>
		/// <remarks>Used by the validator to check the producer id.</remarks>
		public virtual bool MustHaveProducerId
		{
			get { return false; }
		}

		/// <summary>
		/// Fills the <b>this</b> instance with the attribute data contained
		/// in an XmlTextReader positioned at the element.
		/// </summary>
		/// <param name="reader">The XmlTextReader from where the
		/// element data is extracted.</param>
		/// <remarks>
		/// Typically the caller should position the reader before
		/// calling this method by calling <b>Read</b>.
		/// </remarks>
		public virtual void ImportXmlAttributes(QuataTro.Automation.IXmlTextReaderEx reader)
		{
			// EGDSpecVersion="3.04"
			m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");

			// ConfigTimeSecs
			if (reader.HasAttribute("ConfigTimeSecs"))
			{
				m_ConfigTime.Seconds = reader.AttrToUInt32();
			}

			// ConfigTimeNSecs
			if (reader.HasAttribute("ConfigTimeNSecs"))
			{
				m_ConfigTime.Nanoseconds = reader.AttrToInt32();
			}
		}

		/// <summary>
		/// Imports the XML document using the passed XmlTextReader
		/// </summary>
		/// <param name="reader">An XmlTextReader, initially positioned on this element</param>
		/// <returns>Returns a pointer to <b>this</b> object</returns>
		/// <remarks>
		/// </remarks>
		public virtual object ImportXml(IXmlTextReaderEx reader)
		{
			ImportXmlAttributes(reader);

			// Name
			if (reader.HasAttribute("Name"))
				Name = reader.AttrToString();

			// Read the child elements from the node
			string nodeName;
			for (nodeName = reader.FirstChild();
					nodeName != null;
					nodeName = reader.NextChild())
			{
				if (nodeName == "FormatSpecificationSetList")
				{
					// Importing a set list replaces any existing sets rather than merging with
					// them.
					m_FormatSpecificationSets = new EgdFormatSpecificationSetList();
					m_FormatSpecificationSets.ImportXmlAttributes(reader);

					// The inner loop reuses nodeName. It ends at null, and the outer NextChild
					// then continues among this element's siblings.
					for (nodeName = reader.FirstChild(); 
						 nodeName != null; 
						 nodeName = reader.NextChild()) 
					{
						m_FormatSpecificationSets.ImportXmlElement(reader);
					}
				}
				else if (!base.ImportXmlElement(reader))
				{
					reader.SkipUnrecognizedElement();
				}
			}

			// Return
			return this;
		}

		/// <summary>
		/// Writes contained element attributes
		/// to the XmlTextWriter.  This method
		/// is available for classes that need to write a specialized element tag
		/// that use the document data.  Access to the underlying writer provides
		/// the ability to write specialized data within the element tag.
		/// </summary>
		/// <param name="writer">An open XmlTextWriter</param>
		public override void ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			// EGDSpecVersion
            m_EgdSpecVersion = "3.04";
            writer.WriteAttr("EGDSpecVersion", EgdSpecVersion);

			// ConfigTimeSecs
			writer.WriteAttr("ConfigTimeSecs", ConfigTime.Seconds);
			// A zero nanoseconds value is left out, and on import a missing attribute leaves the
			// existing value in place.
			if (ConfigTime.Nanoseconds != 0)
					writer.WriteAttr("ConfigTimeNSecs", ConfigTime.Nanoseconds);

            // Export namespace attribute
            writer.WriteAttr("xmlns", XmlNamespace);
        }

		/// <summary>
		/// Writes the XML document using the passed XmlTextWriter
		/// </summary>
		/// <param name="writer">An XmlTextWriter</param>
		public virtual void ExportXml(IXmlTextWriterEx writer)
		{
			ExportXmlAttributes(writer);

			// Name is not required, but export it if it exists
			if (Name.Length > 0)
			{
				writer.WriteAttr("Name", Name);
			}

			// FormatSpecificationSets
			if (HasFormatSpecs)
			{
				writer.Export(m_FormatSpecificationSets, "FormatSpecificationSetList");
			}

			//ConfigExtensions;
			base.ExportConfigExtensions(writer);
		}

		#endregion // IStandardEgdXmlDocument members


		#region ICsvAble members

		/// <summary>
		/// Return a CSV representation of the current object as a CsvData object.
		/// </summary>
		/// <param name="columnNames">Specifies which columns to include in the resultant data.</param>
		/// <returns>Returns a CsvData object, where the Schema and Column values are compatible with the set library files.</returns>
		public virtual ICsvData GetCsvData(string[] columnNames)
		{
			// Create the set of requested columns
			StringCollection requestedColumns = new StringCollection();
			// A null or empty column list means every column is included.
			if (columnNames == null || columnNames.Length == 0)
			{
				// Add all column names
				requestedColumns.AddRange(CsvColumnDescriptor.AllColumnNames);
			}
			else
			{
				requestedColumns.AddRange(columnNames);
			}

			// create the CsvData to hold the results
			ICsvData csvData = new CsvData();

			// Its not always needed, but since symbol tables are more rare than producers
			// and consumers, always include every possible column value from this base.
			// ProducerId
			if (requestedColumns.Contains("ProducerId"))
			{
				ICsvColumn column = new CsvColumn("ProducerId");
				string columnValue = XmlWriteUty.ConvertToAttrString(this.ProducerId);
				column.ColumnValues.Add(columnValue);
				csvData.Add(column);
			}

			// Name
			if (requestedColumns.Contains("Name"))
			{
				ICsvColumn column = new CsvColumn("Name");
				string columnValue = this.Name;
				if (columnValue == null)
					columnValue = "";
				column.ColumnValues.Add(columnValue);
				csvData.Add(column);
			}

			// SymTblConfigTimeSeconds
			if (requestedColumns.Contains("SymTblConfigTimeSeconds"))
			{
				ICsvColumn column = new CsvColumn("SymTblConfigTimeSeconds");
				string columnValue = XmlWriteUty.ConvertToAttrString(ConfigTime.Seconds);
				column.ColumnValues.Add(columnValue);
				csvData.Add(column);
			}

			// SymTblConfigTimeNanoSeconds
			if (requestedColumns.Contains("SymTblConfigTimeNanoSeconds"))
			{
				ICsvColumn column = new CsvColumn("SymTblConfigTimeNanoSeconds");
				string columnValue = XmlWriteUty.ConvertToAttrString(ConfigTime.Nanoseconds);
				column.ColumnValues.Add(columnValue);
				csvData.Add(column);
			}


			// FormatSpecificationSets
			ICsvData formatSpecificationCsvData = ((ICsvAble)FormatSpecificationSets).GetCsvData(columnNames);
			// Child columns are added after this object's own columns, so the child's row count
			// can exceed one.
			if (formatSpecificationCsvData != null)
			{
				// Import the values from formatSpecificationCsvData into csvData for this object.
				foreach (string columnName in formatSpecificationCsvData.ColumnNames)
				{
					ICsvColumn column = formatSpecificationCsvData[columnName];
					csvData.Add(column);
				}
			}

			// Now make sure they all have the same data column length.
			// This will also create a uniform row and add missing columns to the data,
			// the first value will be repeated for the additional rows.
			// The import process will detect that there are extra rows in the file, but same
			// value in every row, and it will add the object only once.
			int csvDataRows = csvData.MaxDataCount;

			// Single-valued columns are padded by repeating their first value. For example, with 3
			// format-spec rows, Name becomes [n, n, n]. Row 0 already exists, so the loop starts
			// at 1.
			for (int iRow = 1; iRow < csvDataRows; iRow++)
			{
				foreach (string columnName in csvData.ColumnNames)
				{
					// Get the column
					ICsvColumn column = csvData[columnName];

					// extend the data column if needed.
					if (iRow >= column.ColumnValues.Count)
					{
						column.ColumnValues.Add(column.ColumnValues[0]);
					}
				}
			}

			// Return the CsvData object.
			return csvData;
		}

		/// <summary>
		/// Update this object with the passed csv data.
		/// </summary>
		/// <param name="csvData">The csvData that holds the new values from this object.</param>
		/// <param name="errorHandler">A delegate to enable the calling application to receive error information during the parse.</param>
		/// <returns>Returns <b>this</b> object.</returns>
		public virtual object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
		{
			// ProducerId
			object objVal = CsvFileUtility.ReadCsvColumnItem("ProducerId", csvData, /*iRow*/ csvData.Index, typeof(uint), errorHandler, this);
			// Values that are missing, or not of the exact expected type, leave the current
			// property unchanged. Errors go to errorHandler.
			if (objVal != null && objVal.GetType() == typeof(uint))
				this.ProducerId = (uint)objVal;

			// Name
			objVal = CsvFileUtility.ReadCsvColumnItem("Name", csvData, /*iRow*/ csvData.Index, typeof(string), errorHandler, this);
			if (objVal != null && objVal.GetType() == typeof(string))
				this.Name = (string)objVal;

			// SymTblConfigTimeSeconds
			objVal = CsvFileUtility.ReadCsvColumnItem("SymTblConfigTimeSeconds", csvData, /*iRow*/ csvData.Index, typeof(uint), errorHandler, this);
			if (objVal != null && objVal.GetType() == typeof(uint))
				this.ConfigTime.Seconds = (uint)objVal;

			// SymTblConfigTimeNanoSeconds
			objVal = CsvFileUtility.ReadCsvColumnItem("SymTblConfigTimeNanoSeconds", csvData, /*iRow*/ csvData.Index, typeof(int), errorHandler, this);
			if (objVal != null && objVal.GetType() == typeof(int))
				this.ConfigTime.Nanoseconds = (int)objVal;


			// FormatSpecificationSets
			((ICsvAble)FormatSpecificationSets).CsvToObject(csvData, errorHandler);

			return this;
		}

		/// <summary>
		/// Gets the CsvColumnDescriptor object for this interface.
		/// </summary>
		public virtual ICsvColumnDescriptor CsvColumnDescriptor
		{
			get
			{
				// The descriptor is built once and cached, so changes to the child columns after
				// the first access are not picked up.
				if (m_CsvColumnDescriptor == null)
				{
					// Create list of columns
					StringCollection columnNames = new StringCollection();

					// Create the set of columns specific to this object.
					// The order of add here determines the order in which they appear in the csv file.
                    columnNames.AddRange(new string[] { "Name", "ProducerId",
                                                        "SymTblConfigTimeSeconds", "SymTblConfigTimeNanoSeconds" });

					string[] columnNamesArray = new string[columnNames.Count];
					columnNames.CopyTo(columnNamesArray, 0);

					// Create the object
					m_CsvColumnDescriptor = new CsvColumnDescriptor("ProducerId", columnNamesArray);

					// Add in the child objects expected columns
					ICsvAble isCsvObj = FormatSpecificationSets as ICsvAble;
					if (isCsvObj != null)
					{
						m_CsvColumnDescriptor.AddChildColumnNames(isCsvObj.CsvColumnDescriptor.AllColumnNames);
					}
				}

				return m_CsvColumnDescriptor;
			}
		}

		#endregion
	}
}
