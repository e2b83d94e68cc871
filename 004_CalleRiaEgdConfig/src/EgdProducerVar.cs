/*
 * Models one variable carried by a producer exchange. It holds the exchange it belongs to and
 * reports that exchange's producer and exchange IDs, or 0 for both when it has none. Its name,
 * type, offsets, length, address and writable flag are read from and written to XML attributes and
 * CSV columns. Optional XML attributes are written only when set and read only when present.
 * Validate adds its own offset check in front of the base checks, in a shared error list.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    [DebuggerDisplay("EgdProducerVar Name={Name} ProducerId={ProducerId} ExchangeId={ExchangeId}")]
    public class EgdProducerVar : EgdVarBase, IEgdProducerVar, IXmlSerialize, IXmlSerializable, ICsvAble
    {
        public const string XmlElementName = "Var";

        /// <summary>
        /// This is the owning exchange. It stays null for the constructors that take no exchange,
        /// and then ProducerId and ExchangeId both read as 0.
        /// </summary>
        protected EgdProducerExchange m_Exchange;

        #region Construction

        /// <summary>
        /// Constructor for internal use to enable construction without a name
        /// </summary>
        internal EgdProducerVar()
            : base()
        {
            m_Length = 0;
        }
        
        internal EgdProducerVar(EgdProducerExchange exchange)
            : this()
        {
            m_Exchange = exchange;
        }

        /// <summary>
        /// Chains to the parameterless constructor and only then sets the name field, so m_Length
        /// is 0 and m_Exchange stays null.
        /// </summary>
        public EgdProducerVar(string name): this()
        {
            m_Name = name;
        }

        public EgdProducerVar(string name, EgdProducerExchange exchange)
            : base(name)
        {
            m_Length = 0;
            m_Exchange = exchange;
        }
        
        #endregion

        #region Public Properties

        public IEgdProducerExchange Exchange
        {
            get
            {
                return m_Exchange;
            }
        }

        /// <summary>
        /// The ID is taken from the exchange on each read, so it follows any change to the exchange
        /// instead of being copied at construction.
        /// </summary>
        public override uint ProducerId
        {
            get { return ((m_Exchange != null) ? m_Exchange.ProducerId : 0);  }
        }

        public override uint ExchangeId
        {
            get { return ((m_Exchange != null) ? m_Exchange.ExchangeId : 0); }
        }
        #endregion

        #region Public Methods

        public void Validate(string context, ArrayList errors)
        {
            // A negative ValueOffset adds one formatted error naming the variable, its exchange
            // and the offset. Validation still carries on into ValidateVar, which may add further
            // entries to the same list.
            if (this.ValueOffset < 0)
            {
                string Msg = EgdCoeConfigResources.ErrorMsgXML_StringLenError;

                errors.Add(new EgdValidationResult(String.Format(Msg, Name, ExchangeId, ValueOffset)));
            }
            ValidateVar(context, errors);
        }

        /// <summary>
        /// For EgdProducerVars:  same method as base class, just need to cast to EgdProducerVar.
        /// </summary>
        /// <param name="var">Other var to test against</param>
        /// <returns>True - if they are the same var</returns>
        public bool IsSameVar(IEgdProducerVar var)
        {
            // Null, or any other IEgdProducerVar implementation, never counts as the same var.
            EgdProducerVar @evar = var as EgdProducerVar;
            if (null == @evar)
                return false;

            return base.IsSameVar(@evar);
        }

        public int GetDifferences(string context, EgdDocumentDifferencesCollection dc, 
                                  EgdProducerVar obj)
        {
            // A null comparison object reports zero differences.
            if (null == obj)
                return 0;

            // Builds a path-like context, so context "Exchange" and name "Pump1" give
            // "Exchange[Name='Pump1']". It passes this with the "Var" element name to the
            // four-argument overload.
            string v = context + "[Name='" + obj.Name + "']";
            return GetDifferences(XmlElementName, v, dc, obj);
        }

        #region XML Serialization
        public void ImportXmlAttributes(IXmlTextReaderEx reader) 
        {
            // Name, DType and VOffs are read unconditionally. The remaining attributes are read
            // only when present; otherwise the properties keep their current values.
            m_Name = reader.AttrToString("Name");
            DType = (EgdDataTypes)reader.AttrToObj("DType", typeof(EgdDataTypes));
            ValueOffset = reader.AttrToInt32("VOffs");
            if (reader.HasAttribute("Length"))
            {
                Length = reader.AttrToInt32();
            }
            if (reader.HasAttribute("Address"))
            {
                Address = reader.AttrToString();
            }
            if (reader.HasAttribute("Writable"))
            {
                Writable = reader.AttrToBoolean();
            }
            if (reader.HasAttribute("HOffs"))
            {
                HealthOffset = reader.AttrToInt32();
            }
        }

        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", Name);
            writer.WriteAttr("DType", DType);
            // Length is written only when positive, Address only when not empty, Writable only
            // when true, and HOffs only when zero or more, so a negative HealthOffset leaves the
            // attribute out. VOffs is always written.
            if (Length > 0)
            {
                writer.WriteAttr("Length", Length);
            }
            if (Address != string.Empty)
            {
                writer.WriteAttr("Address", Address);
            }
            if (Writable)
            {
                writer.WriteAttr("Writable", Writable);
            }
            writer.WriteAttr("VOffs", ValueOffset);
            if (HealthOffset >= 0)
            {
                writer.WriteAttr("HOffs", HealthOffset);
            }
            // Base attributes are added after this class's own ones.
            base.ExportXmlAttributes(writer);
        }
        #endregion

        #region ICsvData Members
        /// <summary>
        /// CsvColumnDescriptor creates this on first use and reuses it afterwards.
        /// </summary>
        private ICsvColumnDescriptor m_CsvColumnDescriptor = null;

        public ICsvData GetCsvData(string[] columnNames)
        {
            StringCollection selectedColNames = new StringCollection();
            // A null or empty column list selects every column the descriptor lists.
            if (columnNames == null || columnNames.Length == 0)
            {
                selectedColNames.AddRange(CsvColumnDescriptor.AllColumnNames);
            }
            else
            {
                selectedColNames.AddRange(columnNames);
            }
            // Columns are added in this fixed order, not in the order of columnNames, and names
            // outside this set are ignored. Each column gets one value, taken from this variable.
            ICsvData csvData = new CsvData();

            #region VarName
            if (selectedColNames.Contains("VarName"))
            {
                ICsvColumn col = new CsvColumn("VarName");
                col.ColumnValues.Add(this.Name);
                csvData.Add(col);
            }
            #endregion

            #region VarAddress
            if (selectedColNames.Contains("VarAddress"))
            {
                ICsvColumn col = new CsvColumn("VarAddress");
                col.ColumnValues.Add(this.Address);
                csvData.Add(col);
            }
            #endregion

            #region VarDataType
            if (selectedColNames.Contains("VarDataType"))
            {
                ICsvColumn col = new CsvColumn("VarDataType");
                col.ColumnValues.Add(this.DataType);
                csvData.Add(col);
            }
            #endregion

            #region VarHealthOffset
            if (selectedColNames.Contains("VarHealthOffset"))
            {
                ICsvColumn col = new CsvColumn("VarHealthOffset");
                // Numbers and booleans are turned into text by XmlWriteUty.ConvertToAttrString,
                // while name, address and data type are added as they are.
                string val = XmlWriteUty.ConvertToAttrString(this.HealthOffset);
                col.ColumnValues.Add(val);
                csvData.Add(col);
            }
            #endregion

            #region VarLength
            if (selectedColNames.Contains("VarLength"))
            {
                ICsvColumn col = new CsvColumn("VarLength");
                string val = XmlWriteUty.ConvertToAttrString(this.Length);
                col.ColumnValues.Add(val);
                csvData.Add(col);
            }
            #endregion

            #region VarValueOffset
            if (selectedColNames.Contains("VarValueOffset"))
            {
                ICsvColumn col = new CsvColumn("VarValueOffset");
                string val = XmlWriteUty.ConvertToAttrString(this.ValueOffset);
                col.ColumnValues.Add(val);
                csvData.Add(col);
            }
            #endregion

            #region VarWritable
            if (selectedColNames.Contains("VarWritable"))
            {
                ICsvColumn col = new CsvColumn("VarWritable");
                string val = XmlWriteUty.ConvertToAttrString(this.Writable);
                col.ColumnValues.Add(val);
                csvData.Add(col);
            }
            #endregion
            return csvData;
        }

        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            object retVal;
            // Each column is read at csvData.Index. A property changes only when the result is
            // non-null and of exactly the requested type, so a missing or unreadable cell leaves
            // the current value. VarName is not read, so the name stays as it was.
            retVal = CsvFileUtility.ReadCsvColumnItem("VarAddress", csvData, csvData.Index,
                                         typeof(string), errorHandler, this);
            if ((retVal != null) && (retVal.GetType() == typeof(string)))
            {
                this.Address = (string)retVal;
            }
           
            retVal = CsvFileUtility.ReadCsvColumnItem("VarDataType", csvData, csvData.Index,
                                         typeof(string), errorHandler, this);
            if ((retVal != null) && (retVal.GetType() == typeof(string)))
            {
                this.DataType = (string)retVal;
            }
            
            retVal = CsvFileUtility.ReadCsvColumnItem("VarHealthOffset", csvData, csvData.Index,
                                                typeof(int), errorHandler, this);
            if ((retVal != null) && (retVal.GetType() == typeof(int)))
            {
                this.HealthOffset = (int)retVal;
            }
            
            retVal = CsvFileUtility.ReadCsvColumnItem("VarLength", csvData, csvData.Index,
                                                typeof(int), errorHandler, this);
            if ((retVal != null) && (retVal.GetType() == typeof(int)))
            {
                this.Length = (int)retVal;
            }

            retVal = CsvFileUtility.ReadCsvColumnItem("VarValueOffset", csvData, csvData.Index,
                                                typeof(int), errorHandler, this);
            if ((retVal != null) && (retVal.GetType() == typeof(int)))
            {
                this.ValueOffset = (int)retVal;
            }
            
            retVal = CsvFileUtility.ReadCsvColumnItem("VarWritable", csvData, csvData.Index,
                                                typeof(bool), errorHandler, this);
            if ((retVal != null) && (retVal.GetType() == typeof(bool)))
            {
                this.Writable = (bool)retVal;
            }

            // Returns this same instance, updated in place.
            return this;            
        }

        public ICsvColumnDescriptor CsvColumnDescriptor 
        {
            get
            {
                if (m_CsvColumnDescriptor == null)
                {
                    string[] otherColumnNames = new string[] { "VarName", "VarAddress", "VarDataType",
                                                               "VarHealthOffset","VarLength","VarValueOffset",
                                                               "VarWritable" };
                    // VarName is passed both as the key column and in the full column list.
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("VarName", otherColumnNames);
                }
                return m_CsvColumnDescriptor;
            }
        }
        #endregion
        #endregion
    }
}
