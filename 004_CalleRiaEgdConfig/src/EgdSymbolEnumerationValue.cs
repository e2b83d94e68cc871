using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Diagnostics;
using QuataTro.Automation;
using QuataTro.Util;
using System.Windows;


namespace CalleRia.EgdConfig
{
    /// <summary>
    ///  Data structrure to hold the value of a symbol Enumeration, its "Name", "Value", and "Description".
    /// </summary>
    [DebuggerDisplay("EgdSymbolEnumerationValue Name={Name} Value={Val} Description={Description} DescriptionAlt={DescriptionAlt}")]
    [PrimaryInterface(typeof(IEgdSymbolEnumerationValue))]
    public class EgdSymbolEnumerationValue : EgdCoeExtesionableBase, IEgdSymbolEnumerationValue, IXmlSerialize, ICsvAble, IEnumeration, IComparable, ICloneable, IBrowseFullNamedVar
    {
        public const string XmlElementName = "EnumVal";

        /// <summary>
        /// Name and Value go out as XML attributes and CSV columns, and the name also serves as
        /// FullName and as the sort key.
        /// </summary>
        protected string m_Name;
        protected string m_Description;
        protected Int32 m_Value;

        private QuataTro.Automation.ICsvColumnDescriptor m_CsvColumnDescriptor;
        private BrabeLorEnumInfo m_EnumInfo;

        /// <summary>
        ///  C'tor to be used when creating an Enumeration by code
        /// </summary>
        /// <param name="val"></param>
        /// <param name="desc"></param>
        public EgdSymbolEnumerationValue(string name, Int32 val, string description)
        {
            m_Name = name;
            m_Value = val;
            m_Description = description;
        }

        /// <summary>
        ///  The Name of the enumeration
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        ///  The value of the enumeration
        /// </summary>
        public Int32 Val
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        ///  The description of the enumeration value
        /// </summary>
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        #region IXmlSerialize interface methods

        /// <summary>
        ///  process xml elements
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return base.ImportXmlElement(reader);
        }

        /// <summary>
        /// The enumeration info has to be written into its config extension before the base class
        /// exports, otherwise the extensions written by the base would hold stale or missing
        /// second-language text.
        /// </summary>
        public override void ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
        {
            // Force any properties that do not live in the XML structure, to be set into an XML CfgExt
            // This is an enumeration info specific property...
            //
            ExportEnumInfoConfigExtension();

            base.ExportXmlAttributes( writer );

            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("Value", m_Value);
            writer.WriteAttr("Desc", m_Description);
        }

        public void ImportXmlAttributes(QuataTro.Automation.IXmlTextReaderEx reader)
        {
            // Name and Value are read without a presence check. Desc keeps its earlier value when
            // the attribute is absent.
            m_Name = reader.AttrToString("Name");
            m_Value = reader.AttrToInt32("Value");

            if (reader.HasAttribute("Desc"))
            {
                m_Description = reader.AttrToString();
            }
        }

        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            base.ExportXmlElements(writer);
        }



        #endregion IXmlSerialize Members
        #region Automation ICsvAble Interface

        /// <summary>
        /// Method to determine which data to be write to csv file and to add to the correct col
        /// mn name when getting this enum's csv data.
        /// </summary>
        /// <param name="columnNames">passed in columnnames to determine which info will be added to csv output</param>
        /// <returns></returns>
        public ICsvData GetCsvData(string[] columnNames)
        {
            StringCollection columns = new StringCollection();

            if ((columnNames == null) || (columnNames.Length == 0))
            {   // if no column names are passed in, add all column names
                columns.AddRange(CsvColumnDescriptor.AllColumnNames);
            }
            else
            {   // columns names to be added to the csv col collection
                columns.AddRange(columnNames);
            }

            ICsvData csvData = new CsvData();

            // Columns are emitted only when requested. Asking for none, or passing null, gives all
            // three in descriptor order: name, value, description.
            if (columns.Contains("EnumValName"))
            {
                ICsvColumn column = new CsvColumn("EnumValName");
                string valueForColumn = XmlWriteUty.ConvertToAttrString(this.Name);
                column.ColumnValues.Add(valueForColumn);
                csvData.Add(column);
            }
            if (columns.Contains("EnumValValue"))
            {
                ICsvColumn column = new CsvColumn("EnumValValue");
                string valueForColumn = "";
                //if this isn't an empty enum
                if ((m_Name != null) && (m_Name != ""))
                {
                    valueForColumn = XmlWriteUty.ConvertToAttrString(this.Val);
                }
                column.ColumnValues.Add(valueForColumn);
                csvData.Add(column);
            }
            if (columns.Contains("EnumValDesc"))
            {
                ICsvColumn column = new CsvColumn("EnumValDesc");
                string valueForColumn = XmlWriteUty.ConvertToAttrString(this.Description);
                column.ColumnValues.Add(valueForColumn);
                csvData.Add(column);
            }

            return csvData;
        }

        /// <summary>
        /// method to write csv string back to object
        /// </summary>
        /// <param name="csvData"></param>
        /// <param name="errorHandler"></param>
        /// <returns></returns>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            // Each column is applied only when the read yields the expected type. A missing or
            // unparsable cell leaves the current field unchanged instead of clearing it.
            object value = CsvFileUtility.ReadCsvColumnItem("EnumValName", csvData, csvData.Index, typeof(string), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(string)))
            {
                m_Name = (string)value;
            }

            value = CsvFileUtility.ReadCsvColumnItem("EnumValValue", csvData, csvData.Index, typeof(Int32), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(Int32)))
            {
                m_Value = (Int32)value;
            }

            value = CsvFileUtility.ReadCsvColumnItem("EnumValDesc", csvData, csvData.Index, typeof(string), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(string)))
            {
                m_Description = (string)value;
            }


            return this;
        }

        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                if (m_CsvColumnDescriptor == null)
                {
                    string[] columnNames = new string[] { "EnumValName", "EnumValValue", "EnumValDesc" };
                    // The descriptor is built once on first use and keyed by the name column.
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("EnumValName", columnNames);
                }
                return m_CsvColumnDescriptor;
            }
        }
        #endregion

        #region Enumeration Specific Properties (stored in config ext.)

        // Most Importantly, the second language...
        //
        public BrabeLorEnumInfo EnumerationInfo
        {
            get
            {
                // The info is parsed from the config extension only on first access and cached
                // afterwards. Later edits to the extension's XML are not picked up.
                if ( m_EnumInfo == null )
                {
                    // The following would be "where" we would implement the enum info
                    // optimization.  That is, if we do not parse them unless this property
                    // is used...

                    m_EnumInfo = new BrabeLorEnumInfo();

                    if ( this.HasConfigExtensions )
                    {
                        foreach ( IEgdConfigExtension ext in this.ConfigExtensions )
                        {
                            // Only the first extension matching both company and code is read. Any
                            // further matches are ignored.
                            if (( ext.Company == "http://pdweb.salem.ge.com" ) && ( ext.ExtensionCode == "EnumerationInfo" ))
                            {
                                try
                                {
                                    XmlReaderEventHandler onBrabeLorEnumInfoElement = new XmlReaderEventHandler( OnCfgExtensionReaderEvent );

                                    XmlDocReader.ReadString( ext.InnerXml, null, m_EnumInfo );



                                }
                                catch ( Exception ex )
                                {
                                    // A parse failure is only traced, and the getter still returns
                                    // the info object, possibly partly filled. It never returns
                                    // null.
                                    CoeTrace.WriteLineIf( CoeTrace.TraceError, "Error reading config extension for Contoso Enumeration Info.  Exeception was:  " + ex.ToString() );
                                }

                                break;
                            }
                        }
                    }
                }

                return m_EnumInfo;
            }
        }

        void OnCfgExtensionReaderEvent( object obj, IXmlReaderEventArgs args )
        {
            if ( args.Reason == XmlEventReason.UnreadElementName )
            {
                args.IsError = false;
            }
        }



        // manage the enumeration info config extension


        /// <summary>
        ///  Use this to determine we have an Enumeration Info config extension.
        /// </summary>
        private bool HasBrabeLorEnumInfoConfigExtension
        {
            get
            {
                // Returns false when the info was never touched, so untouched entries never get an
                // extension created on export.
                if ( m_EnumInfo != null)
                {
                    BrabeLorEnumInfo info = EnumerationInfo;
                    if ( info == null)
                    {
                        return false;
                    }

                    // An entry counts as carrying info only when its serialized form differs from
                    // a default instance. For example, setting DescriptionAlt makes the two
                    // strings differ, and clearing it back makes them match again.
                    string xmlDefault = XmlDocWriter.WriteToString( new BrabeLorEnumInfo(), null, false );
                    string xmlValue = XmlDocWriter.WriteToString( info, null, false );

                    return string.Compare( xmlDefault, xmlValue, false ) == 0 ? false:true;
                }

                return false;
            }
        }

        /// <summary>
        /// Writes the enumeration info into its config extension, creating the extension when it does not exist yet.
        /// </summary>
        private void ExportEnumInfoConfigExtension()
        {
            // The existing matching extension is reused, or a new one is added, so repeated
            // exports overwrite a single extension instead of adding copies.
            if ( this.HasBrabeLorEnumInfoConfigExtension )
            {
                // Serialize the enumeration info
                //
                string xml = XmlDocWriter.WriteToString( this.EnumerationInfo, null, false );

                IEgdConfigExtension runtimeConfig = null;
                if ( this.HasConfigExtensions )
                {
                    foreach ( IEgdConfigExtension cfgExt in this.ConfigExtensions )
                    {
                        if ( ( cfgExt.Company == "http://pdweb.salem.ge.com" ) && ( cfgExt.ExtensionCode == "EnumerationInfo" ) )
                        {
                            runtimeConfig = cfgExt;

                            // found it...
                            //
                            break;
                        }
                    }
                }

                if ( runtimeConfig == null )
                {
                    // Create a new one...
                    // 
                    runtimeConfig = this.ConfigExtensions.Add( "http://pdweb.salem.ge.com", "EnumerationInfo" );
                }

                runtimeConfig.InnerXml = xml;
            }
        }

        #endregion

        #region IVariable Members

        /// <summary>
        /// Returns the scoped name of the enumeration value.
        /// </summary>
        public string FullName
        {
            get
            {
                // There is no scope prefix, so this is the bare Name, possibly null.
                return m_Name;
            }
        }

        /// <summary>
        /// The value.
        /// </summary>
        /// <remarks>
        /// Returns the value of variable as a string.
        /// </remarks>
        public string Value
        {
            get
            {
                return m_Value.ToString();
            }
            set
            {
                // Int32.Parse throws on null, non-numeric or out-of-range text, and the old value
                // is then kept.
                m_Value = Int32.Parse( value );
            }
        }

        #endregion
        #region IVariable.Scope Properties

        /// <summary>
        /// Specifies what group of variables the enumeration value belongs to: Device or Runtime
        /// </summary>
        public Scope Scope
        {
            // The setter ignores assignments, so Scope always reports Device.
            get { return Scope.Device; }
            set { }
        }

        /// <summary>
        /// The device that the enumeration value was defined on.
        /// </summary>
        /// <remarks>
        /// If value is null the enumeration value belongs to the Runtime Database.
        /// CoE controllers with multiple instance of the same device type add the instance value to the
        /// device name.
        /// </remarks>
        public INamedComponent Device
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Language Properties

        /// <summary>
        /// The alternate language description for the enumeration value.
        /// </summary>
        public string DescriptionAlt
        {
            // Reading or writing this forces the enumeration info to be created, which makes the
            // next export compare it against the default.
            get { return EnumerationInfo.DescriptionAlt; }
            set { EnumerationInfo.DescriptionAlt = value; }
        }


        /// <summary>
        /// The culture information describing the current language setting.
        /// </summary>
        public System.Globalization.CultureInfo PrimaryLanguage
        {
            get
            {
                throw new Exception( "The method or operation is not implemented." );
            }
            set
            {
                throw new Exception( "The method or operation is not implemented." );
            }
        }

        /// <summary>
        /// The culture information describing the alternate language setting.
        /// </summary>
        public System.Globalization.CultureInfo AlternateLanguage
        {
            get
            {
                throw new Exception( "The method or operation is not implemented." );
            }
            set
            {
                throw new Exception( "The method or operation is not implemented." );
            }
        }

        #endregion



        #region IComparable Members

        public int CompareTo( object obj )
        {
            // Entries with a null Name sort first against anything. Otherwise non-enumerations are
            // compared by their ToString text. A null obj throws.
            if (Name != null)
            {
                if (obj is IEnumeration)
                {
                    return (Name.CompareTo(((IEnumeration)obj).Name));
                }
                    return (Name.CompareTo(obj.ToString()));
                }
            return (-1);
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Only name, value and description are copied. The enumeration info and config
            // extensions are not carried into the clone.
            return new EgdSymbolEnumerationValue( m_Name, m_Value, m_Description );
        }


        #endregion


    }
}
