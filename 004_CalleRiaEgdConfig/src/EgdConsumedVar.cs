/*
 * Models one variable taken from a consumed exchange. The owner supplies the producer and exchange
 * ids, while the variable holds its health flag, maximum period, an optional defined type and its
 * value and health offsets. The variable counts as bound only while its owner gives a nonzero
 * exchange id, its value offset is non-negative and its type is a bindable type; RemoveBindingInfo
 * and CreateUnboundCopy clear that state. The same fields go out to and come back from XML
 * attributes and CSV rows, and GetDifferences reports field-by-field changes against another
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Represents a variable consumed in a consumed exchange.
    /// </summary>
    [DebuggerDisplay("EgdConsumedVar Name={Name} ProducerId={ProducerId} ExchangeId={ExchangeId}")]
    public class EgdConsumedVar : EgdVarBase, IEgdConsumedVar, ICsvAble, IXmlSerialize
    {
        protected IVarOwner         m_Owner;
        protected bool              m_Health;
        protected EgdTimeSpec       m_MaxPeriod;
        /// <summary>
        /// The value -1 cast to the enum means no defined type has been set. While it holds,
        /// DefinedType reports the current DType and ResetType does nothing.
        /// </summary>
        protected EgdDataTypes      m_DefinedType = (EgdDataTypes) (-1);
        /// <summary>
        /// Built on first use by CsvColumnDescriptor and then reused for every later call on this
        /// instance.
        /// </summary>
        private ICsvColumnDescriptor m_CsvColumnDescriptor;

        /// <summary>
        /// Leaves the name to the base default constructor, so the caller fills it in later (for
        /// example by ImportXmlAttributes). Health starts false and the maximum period starts as a
        /// fresh EgdTimeSpec.
        /// </summary>
        internal EgdConsumedVar( IVarOwner owner )
        {
            m_Owner = owner;
            Health = false;
            MaxPeriod = new EgdTimeSpec();
        }
        
        /// <summary>
        /// Initializes the class with the specified name and owner.
        /// </summary>
        /// <param name="varName">Variable's name.</param>
        /// <param name="owner">Variable's owner. Could be null. Cannot be a string-typed owner.</param>
        /// <exception cref="EgdNameIsEmpty">name isn't specified.</exception>
        public EgdConsumedVar( string varName, IVarOwner owner )
            : base(varName)
        {
            m_Owner = owner;
            Health = false;
            MaxPeriod = new EgdTimeSpec();
        }

        /// <summary>
        /// Initializes the class with the specified IEgdConsumedVar and owner.
        /// </summary>
        /// <param name="var">IEgdConsumedVar object for initialization.</param>
        /// <param name="owner">Variable's owner. Could be null. Cannot be a string-typed owner.</param>
        /// <exception cref="EgdNameIsEmpty">name isn't specified.</exception>
        public EgdConsumedVar( IEgdConsumedVar var, IVarOwner owner )
        {
            // Copy takes the base fields, Health and MaxPeriod from var; only the owner comes from
            // the argument rather than from var.
            Copy(var);
            m_Owner = owner;
        }

        /// <summary>
        /// Initializes the class with the specified IEgdProducerVar and owner.
        /// </summary>
        /// <param name="var">IEgdVar object for initialization.</param>
        /// <param name="owner">Variable's owner. Could be null. Cannot be a string-typed owner.</param>
        /// <exception cref="EgdNameIsEmpty">name isn't specified.</exception>
        public EgdConsumedVar( IEgdProducerVar var, IVarOwner owner )
            : this(var.Name,owner)
        {
            // The chained constructor has already set Health to false and a fresh MaxPeriod, so
            // only the EgdVarBase part is taken from the producer variable.
            base.Copy(var);
        }

        // Create a copy of var itself without any owner or binding information
        public static EgdConsumedVar CreateUnboundCopy( IEgdConsumedVar var )
        {
            // Passing a null owner makes ProducerId and ExchangeId read 0, which alone makes
            // IsBound false. RemoveBindingInfo then also clears the offsets and restores the
            // defined type.
            EgdConsumedVar newVar = new EgdConsumedVar(var,null);
            newVar.RemoveBindingInfo();
            return newVar;
        }

        // ================= IEgdConsumedVar ==================

        internal IVarOwner Owner { get => m_Owner; set => m_Owner = value; }

        /// <summary>
        /// Neither id is stored on the variable; both are read through the owner on each access and
        /// fall back to 0 when there is no owner.
        /// </summary>
        public override uint ProducerId
            => m_Owner != null ? m_Owner.ProducerId : 0;

        public override uint ExchangeId
            => m_Owner != null ? m_Owner.ExchangeId : 0;

        public EgdDataTypes DefinedType
        {
            // Example: with nothing assigned and DType set to INT, this reports INT. After
            // assigning UINT here, it reports UINT even if DType later changes.
            get => m_DefinedType == (EgdDataTypes) (-1) ? DType : m_DefinedType;
            set => m_DefinedType = value;
        }

        public void ResetType()
        {
            // Puts DType back to the defined type, but only when one was explicitly assigned;
            // otherwise DType keeps whatever a binding gave it.
            if ( m_DefinedType != (EgdDataTypes) (-1) )
                DType = DefinedType;
        }

        public void Copy( IEgdConsumedVar var )
        {
            base.Copy(var);
            Health = var.Health;
            // Assigning through the MaxPeriod setter stores a new EgdTimeSpec built from var's
            // seconds and nanoseconds rather than var's own object.
            MaxPeriod = var.MaxPeriod;
        }

        public bool     IsBound
        {
            get
            {
                // A variable with no owner, or whose owner reports exchange id 0, is never bound,
                // whatever its offsets say.
                if ( ExchangeId == 0 )
                    return false;
                if ( m_ValueOffset < 0 )
                    return false;
                if ( !EgdDataType.IsBoundType(DType) )
                    return false;
                return true;
            }
        }

        // reset value, health offsets and fall back to definedtype
        public void RemoveBindingInfo()
        {
            // -1 is the "no offset" value: the export skips offsets below 0, and IsBound and
            // Validate treat a negative value offset as unbound.
            m_ValueOffset = -1;
            m_HealthOffset = -1;
            ResetType();
        }

        ///////// IEgdConsumedVar properties & methods

        public bool Health
        {
            get => m_Health;
            set => m_Health = value;
        }
        
        public IEgdTimeSpec MaxPeriod
        {
            get => m_MaxPeriod;
            // Builds a new EgdTimeSpec from the value, so later edits to the caller's object do
            // not reach this variable. The getter hands out the stored instance, which the
            // importers change in place.
            set => m_MaxPeriod = new EgdTimeSpec(value.Seconds,value.Nanoseconds);
        }

        /// <summary>
        /// Gives null when the owner is something other than a consumed exchange, such as an
        /// unbound-variables collection.
        /// </summary>
        public IEgdConsumedExchg Exchange => m_Owner as IEgdConsumedExchg;

        public IEgdRequiredProducer RequiredProducer
        {
            get 
            {
                // An unbound-variables collection is checked first, then a consumed exchange. Any
                // other owner, or no owner, gives null.
                if (m_Owner is IEgdUnboundVarsCollection vc)
                    return vc.Producer;
                if (m_Owner is IEgdConsumedExchg exchg)
                    return exchg.Producer;
                return null;
            }
        }

        /// <summary>
        /// Errors are appended to the caller's list rather than thrown. The offset check applies
        /// only when mustBeBound is true, while ValidateVar runs in every case.
        /// </summary>
        public void Validate( string context, bool mustBeBound, ArrayList errors )
        {
            if ( mustBeBound && ValueOffset < 0 )
            {
                var template = EgdCoeConfigResources.ErrorMsgXML_VarsBadOffset;
                errors.Add(new EgdValidationResult(string.Format(template,Name,ExchangeId,ValueOffset)));
            }
            ValidateVar(context,errors);
        }
        #region IXmlSerialize Members

        /// <summary>
        /// Hides the base method instead of overriding it, so a call made through a base-typed
        /// reference does not reach this code. The name is read unconditionally from the Name
        /// attribute.
        /// </summary>
        public new void ImportXmlAttributes( IXmlTextReaderEx reader )
        {
            m_Name = reader.AttrToString("Name");

            if ( reader.HasAttribute("DType") )
            {
                string dTypeAsString = reader.AttrToString("DType");
                // Enum.IsDefined with a string matches member names only, so a numeric text such
                // as "3" fails here and throws, even if 3 is a defined value.
                if ( Enum.IsDefined(typeof(EgdDataTypes),dTypeAsString) )
                {
                    DType = (EgdDataTypes) reader.AttrToObj("DType",typeof(EgdDataTypes));
                }
                else
                {
                    throw new ArgumentOutOfRangeException("DType",dTypeAsString,"The value is out of range.");
                }
            }

            if ( reader.HasAttribute("Length") )
            {
                int attrLength = reader.AttrToInt32();
                if (attrLength > -1)
                    Length = attrLength;
                else
                    throw new ArgumentOutOfRangeException("Length",attrLength,"The value cannot be negative.");
            }
            else
            {
                // An absent Length attribute resets the length to 0, unlike most other attributes,
                // which leave the current value in place when absent.
                Length = 0;
            }

            if ( reader.HasAttribute("Address") )
            {
                string attrAddress = reader.AttrToString();
                // An empty Address is rejected, while a missing Address attribute keeps the
                // current address.
                if (attrAddress == string.Empty)
                    throw new ArgumentOutOfRangeException("Address",attrAddress,"The value cannot be empty.");
                Address = attrAddress;
            }

            if ( reader.HasAttribute("Writable") )
                Writable = reader.AttrToBoolean();

            if ( reader.HasAttribute("Health") )
                Health = reader.AttrToBoolean();

            if ( reader.HasAttribute("MaxPeriodSecs") )
                MaxPeriod.Seconds = reader.AttrToUInt32();

            if ( reader.HasAttribute("MaxPeriodNSecs") )
                MaxPeriod.Nanoseconds = reader.AttrToInt32("MaxPeriodNSecs");

            if ( reader.HasAttribute("VOffs") )
                m_ValueOffset = reader.AttrToInt32("VOffs");

            if ( reader.HasAttribute("HOffs") )
            {
                int attrHOffs = reader.AttrToInt32();
                if (attrHOffs > -1)
                    m_HealthOffset = attrHOffs;
                else
                    throw new ArgumentOutOfRangeException("HOffs",attrHOffs,"The value cannot be negative.");
            }
        }

        public override bool ImportXmlElement( IXmlTextReaderEx reader )
        {
            // Accepts an element only when the base class handles it; no child element is specific
            // to consumed variables.
            if ( base.ImportXmlElement(reader) )
            {
                return true;
            }
            return false;
        }
        #endregion

        #region IXmlSerializable Members

        public override void ExportXmlAttributes( IXmlTextWriterEx writer )
        {
            base.ExportXmlAttributes(writer);

            writer.WriteAttr("Name",Name);

            // USINT is left out of the output. A reader that finds no DType keeps the variable's
            // existing type rather than forcing USINT.
            if ( DType != EgdDataTypes.USINT )
                writer.WriteAttr("DType",DType);

            // Attributes equal to the import defaults are left out. A zero Length is dropped
            // because import treats a missing Length as 0.
            if ( Length > 0 )
                writer.WriteAttr("Length",Length);

            if ( Address != string.Empty )
                writer.WriteAttr("Address",Address);

            writer.WriteAttr("Writable",Writable);

            // Only a true Health is written. On import, a missing attribute leaves Health as it
            // was, which is false on a newly built variable.
            if ( Health )
                writer.WriteAttr("Health",Health);

            if ( MaxPeriod != null )
            {
                // Both parts are written together, and only when the period is non-zero. Example:
                // 0 s and 500 ns writes MaxPeriodSecs="0" and MaxPeriodNSecs="500".
                if (MaxPeriod.Seconds != 0 || MaxPeriod.Nanoseconds != 0)
                {
                    writer.WriteAttr("MaxPeriodSecs",MaxPeriod.Seconds);
                    writer.WriteAttr("MaxPeriodNSecs",MaxPeriod.Nanoseconds);
                }
            }

            // Negative offsets mean "not set" and are not written, so a variable imported again
            // without them keeps whatever offsets it had.
            if ( m_ValueOffset >= 0 )
                writer.WriteAttr("VOffs",m_ValueOffset);

            if ( m_HealthOffset >= 0 )
                writer.WriteAttr("HOffs",m_HealthOffset);
        }

        public override void ExportXmlElements( IXmlTextWriterEx writer )
        {
            base.ExportXmlElements(writer);
        }

        // Need to output binding data to a row.
        // If columns isn't specified assume we're going to display all data
        public ICsvData GetCsvData( string[] columnNames )
        {
            // The list of columnNames to be output
            StringCollection cols = new StringCollection();
            // A null or empty request falls back to the descriptor's full column list.
            if (columnNames == null || columnNames.Length == 0)
            {
                cols.AddRange(CsvColumnDescriptor.AllColumnNames);
            }
            else
            {
                cols.AddRange(columnNames);
            }

            // Now build the list of columns (and values) for the CSVData
            ICsvData data = new CsvData();


            // The column order always follows this fixed sequence of checks, not the order of the
            // requested names. Example: a request of {"VarHealth","VarName"} yields VarName first,
            // then VarHealth. Unknown names are ignored, and a name repeated in the request still
            // gives one column.
            if (cols.Contains("VarName"))
            {
                ICsvColumn col = new CsvColumn("VarName");
                col.ColumnValues.Add(Name);
                data.Add(col);
            }
            if (cols.Contains("VarAddress"))
            {
                ICsvColumn col = new CsvColumn("VarAddress");
                col.ColumnValues.Add(Address);
                data.Add(col);
            }
            if (cols.Contains("VarDataType"))
            {
                ICsvColumn col = new CsvColumn("VarDataType");
                col.ColumnValues.Add(DataType);
                data.Add(col);
            }
            if (cols.Contains("VarHealthOffset"))
            {
                ICsvColumn col = new CsvColumn("VarHealthOffset");
                // Numbers and flags are turned into text with the same conversion the XML
                // attributes use. Name, Address and DataType are added as they are.
                string s = XmlWriteUty.ConvertToAttrString(HealthOffset);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarLength"))
            {
                ICsvColumn col = new CsvColumn("VarLength");
                string s = XmlWriteUty.ConvertToAttrString(Length);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarValueOffset"))
            {
                ICsvColumn col = new CsvColumn("VarValueOffset");
                string s = XmlWriteUty.ConvertToAttrString(ValueOffset);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarWritable"))
            {
                ICsvColumn col = new CsvColumn("VarWritable");
                string s = XmlWriteUty.ConvertToAttrString(Writable);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarIsBound"))
            { // Note: This column refers to .IsBound - not .Writable
                ICsvColumn col = new CsvColumn("VarIsBound");
                string s = XmlWriteUty.ConvertToAttrString(IsBound);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarHealth"))
            {
                ICsvColumn col = new CsvColumn("VarHealth");
                string s = XmlWriteUty.ConvertToAttrString(Health);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarMaxPeriodSeconds"))
            {
                ICsvColumn col = new CsvColumn("VarMaxPeriodSeconds");
                string s = XmlWriteUty.ConvertToAttrString(MaxPeriod.Seconds);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            if (cols.Contains("VarMaxPeriodNanoSeconds"))
            {
                ICsvColumn col = new CsvColumn("VarMaxPeriodNanoSeconds");
                string s = XmlWriteUty.ConvertToAttrString(MaxPeriod.Nanoseconds);
                col.ColumnValues.Add(s);
                data.Add(col);
            }
            return data;
        }
        // Read the variable parameters from the row.
        public object CsvToObject( ICsvData csvData, CsvErrorHandler errorHandler )
        {
            // Each column is applied only when the returned object has exactly the expected type.
            // Otherwise the property keeps its current value, and any reporting is left to
            // errorHandler.
            object o = CsvFileUtility.ReadCsvColumnItem(
                "VarAddress", csvData, 
                csvData.Index, typeof(string),errorHandler,this);
            if ( o != null && o.GetType() == typeof(string) )
                Address = (string) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarDataType", csvData, 
                csvData.Index, typeof(string),errorHandler,this);
            if ( o != null && o.GetType() == typeof(string) )
                DataType = (string) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarHealthOffset", csvData, 
                csvData.Index, typeof(int),errorHandler,this);
            // Setting the offsets here can change IsBound. A negative ValueOffset read from the
            // row makes the variable unbound.
            if ( o != null && o.GetType() == typeof(int) )
                HealthOffset = (int) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarLength", csvData, 
                csvData.Index, typeof(int),errorHandler,this);
            if ( o != null && o.GetType() == typeof(int) )
                Length = (int) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarValueOffset", csvData, 
                csvData.Index, typeof(int),errorHandler,this);
            if ( o != null && o.GetType() == typeof(int) )
                ValueOffset = (int) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarWritable", csvData, 
                csvData.Index, typeof(bool),errorHandler,this);
            if ( o != null && o.GetType() == typeof(bool) )
                Writable = (bool) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarHealth", csvData, 
                csvData.Index, typeof(bool),errorHandler,this);
            if ( o != null && o.GetType() == typeof(bool) )
                Health = (bool) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarMaxPeriodSeconds", csvData, 
                csvData.Index, typeof(uint),errorHandler,this);
            // As with XML import, the existing MaxPeriod object is updated in place.
            if ( o != null && o.GetType() == typeof(uint) )
                MaxPeriod.Seconds = (uint) o;

            o = CsvFileUtility.ReadCsvColumnItem(
                "VarMaxPeriodNanoSeconds", csvData, 
                csvData.Index, typeof(int),errorHandler,this);
            if ( o != null && o.GetType() == typeof(int) )
                MaxPeriod.Nanoseconds = (int) o;

            // VarName and VarIsBound are written by GetCsvData but never read back here. The name
            // is left unchanged, and bound state only follows from the other fields.
            return this;
        }

        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                if ( m_CsvColumnDescriptor == null )
                {
                
                    // This list fixes the full column set used when GetCsvData gets no column
                    // names. It matches the order of the checks in GetCsvData.
                    string[] orderedCols = new String[] { 
                            "VarName",
                            "VarAddress",
                            "VarDataType",
                            "VarHealthOffset",
                            "VarLength",
                            "VarValueOffset",
                            "VarWritable",
                            "VarIsBound",
                            "VarHealth",
                            "VarMaxPeriodSeconds",
                            "VarMaxPeriodNanoSeconds"
                    };
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("VarName",orderedCols);
                }
                return m_CsvColumnDescriptor;
            }
        }

        #endregion

        #region IEgdDocumentDifferences Members

        public void GetDifferences( string xmlContext, string context, EgdDocumentDifferencesCollection dc, EgdConsumedVar obj )
        {
            if ( obj == null ) return;

            // Example: context "Vars/Var" with obj named "Speed" gives "Vars/Var[Name='Speed']".
            // The name comes from obj, not from this instance.
            string ctx = context + "[Name='" + obj.Name + "']";
            base.GetDifferences(xmlContext,ctx,dc,obj);

            if ( Health != obj.Health )
                dc.Add(new EgdDocumentDifferencesValue(xmlContext,ctx,"Health",Health.ToString(),obj.Health.ToString()));
            // Compares the derived bound state, so a change in owner, value offset or type can
            // show up here even when the base comparison finds the fields underlying it unchanged.
            if ( IsBound != obj.IsBound )
                dc.Add(new EgdDocumentDifferencesValue(xmlContext,ctx,"IsBound state",IsBound.ToString(),obj.IsBound.ToString()));

            ((EgdTimeSpec) MaxPeriod).GetDifferences(xmlContext,true,ctx,dc,obj.MaxPeriod);
        }
        #endregion
    }
}
