/*
 * Holds one consumed exchange: its bound variables, an optional owning required producer, a
 * binding, a refresh timeout and an optional maximum data length. Variables enter through AddVar,
 * Copy, XML BoundVar elements or CSV rows, which all end in AddNewVar and notify the producer
 * first; RemoveVar takes them out and tells the producer either to keep them as unbound or to drop
 * them. Producer-wide lookups then filter to this exchange. The same state is written to and read
 * from XML attributes and elements, flattened into CSV rows, checked by Validate and compared by
 * GetDifferences. ConsumedVariablesSort orders the bound variables by name or by bit offset.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Collections.Generic;


using QuataTro.Automation;
using QuataTro.Util;

#endregion

namespace CalleRia.EgdConfig
{
   /// <summary>
   /// A consumed exchange whose producer may be absent. Without one, ProducerId reads 0, FindVar
   /// searches only the local list, and adding or removing variables notifies no one.
   /// </summary>
   [DebuggerDisplay("EgdConsumedExchg ProducerId={ProducerId} ExchangeId={ExchangeId}")]
   public class EgdConsumedExchg : EgdExchangeBase, IEgdConsumedExchg, IVarOwner,IXmlSerialize, IXmlSerializable,ICsvAble
   {
      /// <summary>
      /// Used as the element name passed to base validation and XML import, and as the record name
      /// for exchange-level differences.
      /// </summary>
      public const string XmlElementName = "ConsumedExchange";
      
      /// <summary>
      /// Null when the exchange was built from an id alone. Every use here either checks for null
      /// first or reads through ProducerId, which maps null to 0.
      /// </summary>
      protected EgdRequiredProducer m_Producer;
      protected ExchangeBinding m_Binding;
      /// <summary>
      /// Three states: null (none imported or copied), zero (set by the constructor or by assigning
      /// null) and non-zero. HasRefreshTimeout treats both null and zero as "no timeout".
      /// </summary>
      protected EgdTimeSpec m_RefreshTimeoutPeriod;
      /// <summary>
      /// -1 means not set; HasMaxDataLength, ExportXmlAttributes and GetDifferences all treat any
      /// negative value as absent.
      /// </summary>
      protected int m_MaxDataLength = -1;
      /// <summary>
      /// Bound variables in insertion order; this order drives XML export and the row order in CSV
      /// output until SortBoundVariables reorders it.
      /// </summary>
      protected List<EgdConsumedVar> m_Vars = new List<EgdConsumedVar>();
      
      /// <summary>
      /// Built once on the first read of CsvColumnDescriptor and never rebuilt, so its child
      /// columns reflect whatever variable existed at that moment.
      /// </summary>
      private ICsvColumnDescriptor m_CsvColumnDescriptor; 
      /// <summary>
      /// Starts with exchange id 0 and the given producer as owner.
      /// </summary>
      internal EgdConsumedExchg(EgdRequiredProducer owner) : this(owner, 0)
      {
      }
      
      public EgdConsumedExchg(uint exchgId) : this(null, exchgId)
      {
      }

      /// <summary>
      /// The refresh timeout starts as a zero timespec rather than null, so a new exchange reports
      /// HasRefreshTimeout as false and never hands out a null RefreshTimeoutPeriod until Copy or
      /// XML import replaces it.
      /// </summary>
      public EgdConsumedExchg (EgdRequiredProducer owner, uint exchgId) : base(exchgId)
      {
         m_Producer = owner;
         m_RefreshTimeoutPeriod = new EgdTimeSpec();
      }

      #region IEgdConsumedExchg Interface Implementation
      #region IEgdExchange Interface Implementation
      /// <summary>
      /// Always false, since this exchange only receives data.
      /// </summary>
      public override bool IsProduced
      {
         get { 
            return false;
         }
      }
      
      /// <summary>
      /// Copies base fields and MaxDataLength from other. The refresh timeout gets a new
      /// EgdTimeSpec, so the two exchanges do not share one object; with no timeout on the source
      /// it becomes null, not zero. When copyVars is set, each variable is cloned with this
      /// exchange as owner and added through AddNewVar, so the producer hears of each one. Existing
      /// variables are not cleared first, so copying into a populated exchange appends.
      /// </summary>
      internal void Copy(IEgdConsumedExchg other, bool copyVars)
      {
         CopyOther(other);
         MaxDataLength = other.MaxDataLength;
         if (other.HasRefreshTimeout)
         {
            m_RefreshTimeoutPeriod = new EgdTimeSpec(other.RefreshTimeoutPeriod);
         }
         else
         {
            m_RefreshTimeoutPeriod = null;
         }

         if (!copyVars)
            return;
         foreach (IEgdConsumedVar src in other.Vars)
         {
            EgdConsumedVar varCopy = new EgdConsumedVar(src, this);
            AddNewVar(varCopy);
         }
      }

      /// <summary>
      /// Returns the same producer object typed as its UDP/IP node, or null when there is no
      /// producer.
      /// </summary>
      public override IEgdUdpIpNode ProducerUdpIp 
      { 
         get
         {
            return m_Producer;
         }
      }

      public IEgdRequiredProducer Producer 
      { 
         get
         {
            return m_Producer;
         }
      }
      
      /// <summary>
      /// Yields 0 rather than throwing when no producer is attached.
      /// </summary>
      public override uint ProducerId
      {
         get
         {
            return m_Producer == null ? 0 : m_Producer.ProducerId; 
         }
      }
      #endregion
      public ExchangeBinding Binding
      {
         get
         {
            return m_Binding;
         }
         set
         {
            m_Binding = value;
         }
      }
      
      /// <summary>
      /// No range check is made; any negative value reads as "not set" through HasMaxDataLength.
      /// </summary>
      public int MaxDataLength
      {
         get
         {
            return m_MaxDataLength;
         }
         set
         {
            m_MaxDataLength = value;
         }
      }
      
      public bool HasMaxDataLength
      {
         get
         {
            return MaxDataLength >= 0;
         }
      }
      
      /// <summary>
      /// Expresses the timeout as a whole number of periods by integer division of ticks. For
      /// example, a 200 ms timeout with a 50 ms period gives 4, and 120 ms over 50 ms gives 2. A
      /// null timeout returns 3; a zero timeout or a zero period returns 0, which also avoids
      /// dividing by zero.
      /// </summary>
      [Obsolete("RefreshTimeout is NOT in the EGD 3.04 spec.  Use RefreshTimeoutPeriod.")]
      public int RefreshTimeout
      {
         get
         {
            if (m_RefreshTimeoutPeriod == null)
               return 3;

            TimeSpan t1 = this.RefreshTimeoutPeriod.ToTimeSpan();
            if (t1.Ticks == 0)
               return 0;
            TimeSpan t2 = this.Period.ToTimeSpan();
            if (t2.Ticks == 0)
               return 0;

            long rt = t1.Ticks / t2.Ticks;
            return (int) rt;
         }
      }

      /// <summary>
      /// The setter stores a copy of the value, and a null becomes a zero timespec. The getter can
      /// still return null after Copy or ImportXmlAttributes has set the field to null.
      /// </summary>
      public IEgdTimeSpec RefreshTimeoutPeriod
      {
         get
         {
            return m_RefreshTimeoutPeriod;
         }
         set
         {
            if (value != null)
               m_RefreshTimeoutPeriod = new EgdTimeSpec(value);
            else
               m_RefreshTimeoutPeriod = new EgdTimeSpec();
          }
      }
      
      /// <summary>
      /// False for null and for exactly zero seconds and zero nanoseconds; any non-zero part counts
      /// as a timeout.
      /// </summary>
      public bool HasRefreshTimeout
      {
         get
         {
            if (m_RefreshTimeoutPeriod == null)
               return false;
            if (m_RefreshTimeoutPeriod.Seconds == 0 && m_RefreshTimeoutPeriod.Nanoseconds == 0)
               return false;
            return true;
         }
      }
      
      /// <summary>
      /// Offsets and sizes are in bits, and the result is rounded up to whole bytes. For example, a
      /// variable at bit 20 with 12 bits ends at 32, giving 4 bytes, and an end at 33 gives 5. A
      /// health bit at offset h ends at h + 1. With no variables the mark stays -1 and the result
      /// is 0.
      /// </summary>
      public int CalcHighWaterMark(bool modifyDataLength)
      {
         int highWaterMark = -1;
         int sizeFromVar;
         foreach(EgdConsumedVar var in m_Vars)
         {
            sizeFromVar = var.ValueOffset + var.NumBits;
            highWaterMark = Math.Max(highWaterMark, sizeFromVar);
            // A health bit counts toward the mark only when it has a non-negative offset and its
            // Health flag is set.
            if (var.HealthOffset >= 0)
            {
               if (var.Health)
                  highWaterMark = Math.Max(highWaterMark, var.HealthOffset + 1);
            }
         }
         // Integer division plus a remainder check is a ceiling in bytes. With no variables, -1 /
         // 8 is 0 and -1 % 8 is -1, so no byte is added.
         int calcedDataLength = highWaterMark / 8;
         if (highWaterMark % 8 > 0)
            calcedDataLength += 1;
            
         // Writes the computed length into DataLength only on request; otherwise the method has no
         // side effects.
         if (modifyDataLength)
            DataLength = (uint) calcedDataLength;
         return calcedDataLength;
      }
      
      /// <summary>
      /// Notifies the producer before appending, so the producer sees the variable while it is not
      /// yet in m_Vars. No duplicate-name check is made here.
      /// </summary>
      void AddNewVar(EgdConsumedVar var)
      {
         if (m_Producer != null)
         {
            m_Producer.OnAddVar(var);
         }
         m_Vars.Add(var);
      }

      /// <summary>
      /// Sets the owner and appends without notifying the producer, unlike AddNewVar.
      /// </summary>
      internal void AddVarFromUnboundSection(EgdConsumedVar var)
      {
         var.Owner = this;
         m_Vars.Add(var);
      }
      #endregion

      #region IEgdVarOwner Members
      /// <summary>
      /// Always creates a new variable, even when the name already exists. CsvToObject calls
      /// FindVar first to avoid duplicates.
      /// </summary>
      public IEgdConsumedVar AddVar(string varName)
      {
         EgdConsumedVar var = new EgdConsumedVar(varName, this);
         AddNewVar(var);

         return var;
      }

      /// <summary>
      /// The variable is removed from this exchange's list in every case. With preserve set, the
      /// producer moves the variable to its unbound variables; otherwise it only hears of the
      /// removal. The cast before the null check throws if the object is not an
      /// EgdConsumedVar.
      /// </summary>
      public void RemoveVar(IEgdConsumedVar var, bool preserve)
      {
         if (var == null)
            return;

         m_Vars.Remove((EgdConsumedVar) var);
         // The variable's type is reset even when it was not in this exchange's list.
         var.ResetType();

         EgdConsumedVar v = var as EgdConsumedVar;
         // The owner is cleared only when it points at this exchange, so a variable owned
         // elsewhere keeps its owner.
         if (v != null)
            if (object.ReferenceEquals(v.Owner, this))
               v.Owner = null;
            
         if (m_Producer != null)
         {
            if (preserve)
            {
               m_Producer.OnMoveVarFromExchangeToUnboundVariables(v);
            }
            else
            {
               m_Producer.OnRemoveVar(v);
            }
         }
      }

      /// <summary>
      /// Name matching is exact and case-sensitive in the local search. The producer path depends
      /// on whatever matching the producer uses.
      /// </summary>
      public IEgdConsumedVar FindVar(string varName)
      {
         if (m_Producer == null)
         {  // this exchange has no producer - only search in exchange
            foreach(IEgdConsumedVar v in m_Vars)
            {
               if (v.Name == varName)
               {
                  return v;
               }
            }
            return null;
         }
         else
         {
            // The producer searches across all its exchanges; the loop below keeps only a variable
            // that belongs to this exchange.
            IEgdConsumedVar[] vars = m_Producer.FindConsumedVar(varName);
            if (vars == null || vars.Length == 0)
            {
               return null;
            }

            // return the first variable found that is a child of this exchange
            // this is only a concern when we have multiple variables with the 
            // same name across multiple exchanges on one device - not meant for
            // this public member function...
            foreach (IEgdConsumedVar v in vars)
            {
               if (object.ReferenceEquals(v.Exchange, this))
               {
                  return v;
               }
            }
            return null;
         }
      }
      /// <summary>
      /// Each read allocates a new array, so changes to the array do not affect the exchange.
      /// Callers that index it in a loop pay for a copy on every access.
      /// </summary>
      public IEgdConsumedVar[] Vars
      {
         get
         {
            return m_Vars.ToArray();
         }
      }
      #endregion

      /// <summary>
      /// List.Sort is not stable, so variables with equal names or offsets may change relative
      /// order.
      /// </summary>
      public void SortBoundVariables(bool sortByOffset)
      {
         m_Vars.Sort(new ConsumedVariablesSort(sortByOffset));
      }
      
      #region IEgdValidatable interface implementation
      /// <summary>
      /// Runs base checks, then collects each variable's location. A variable whose location is
      /// rejected skips the name check. A repeated name is accepted only when IsSameVar reports the
      /// two as the same variable; otherwise one error is added for that name. With recurse, each
      /// variable validates itself under the context "ConsumedExchange[id]". Overlap checking runs
      /// last, over the locations collected.
      /// </summary>
      public void Validate(ArrayList errors, bool recurse)
      {
         ValidateBase(errors, ProducerId, XmlElementName);

         Hashtable varsFoundByName = new Hashtable();
         SortedList bytesFromTotals = new SortedList();

         foreach (EgdConsumedVar var in m_Vars)
         {
            if (! ValidateMethods.AddEgdVarToLocationSortedList(var, bytesFromTotals, errors, var.ExchangeId, this.ProducerId))
               continue;

            EgdConsumedVar otherVar = (EgdConsumedVar) varsFoundByName[var.Name];
            if (otherVar == null)
            {
               varsFoundByName.Add(var.Name, var);
            }
            else
            {  // name already found
               if (! var.IsSameVar(otherVar))
               {
                  string fmt = EgdCoeConfigResources.ErrorMsgXML_VarsDifferent1;
                  EgdValidationResult valError = new EgdValidationResult(string.Format(fmt, var.Name, this.ExchangeId));
                  errors.Add(valError);
                  continue;
               }

            }
         }

        
         if (recurse)
         {
            string context = "ConsumedExchange[" + m_ExchangeId + "]";
            foreach (EgdConsumedVar var in m_Vars)
            {
               var.Validate(context, true, errors);
            }
         }

         // Passes whether m_DataLength is non-negative, so the overlap check knows if a data
         // length has been set.
         ValidateMethods.ValidateLocationOverlap( bytesFromTotals, this.ProducerId, this.Producer.Name, this.ExchangeId, this.Page, errors, DataLength, m_DataLength >= 0 );
      }
      #endregion

      /// <summary>
      /// Returns unbound copies and leaves this exchange's list and variables unchanged.
      /// </summary>
      public EgdConsumedVar[] GetVarsAsUnbound()
      {
         ArrayList unboundVars = new ArrayList();
         foreach (EgdConsumedVar var in m_Vars)
         {
            EgdConsumedVar newVar = EgdConsumedVar.CreateUnboundCopy(var);
            unboundVars.Add(newVar);
         }
         return (EgdConsumedVar[]) unboundVars.ToArray(typeof(EgdConsumedVar));
      }

      #region IEgdXmlBase Members
      /// <summary>
      /// Binding is reset to Undefined before parsing, so a missing attribute leaves it Undefined.
      /// Enum.IsDefined and Enum.Parse here are case-sensitive; an unknown text is reported and
      /// Binding stays Undefined.
      /// </summary>
      public void ImportXmlAttributes(IXmlTextReaderEx reader)
      {
         ImportXmlAttributes(reader, XmlElementName, false);
         Binding = ExchangeBinding.Undefined;
         if (reader.HasAttribute("Binding"))
         {
            string attrVal = reader.AttrToString();
            if (Enum.IsDefined(typeof(ExchangeBinding), attrVal))
            {
               Binding = (ExchangeBinding)Enum.Parse(typeof(ExchangeBinding), attrVal, false);
            }
            else
            {
               string fmt = EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeValueInvalid;
               string msg = ConfigStatus.Format(fmt, "Binding", attrVal);
               reader.ReportValidateError(false, msg);
            }
         }

         // RefreshTimeoutSecs and RefreshTimeoutNSecs win whenever either is non-zero. Only when
         // both are zero or absent is the legacy RefreshTimeout count read and multiplied by
         // Period as it stands at this point. For example, a count of 3 with a 100 ms period gives
         // 300 ms. A negative count is reported and the timeout stays null.
         uint rtS = 0;
         int rtNS = 0;
         m_RefreshTimeoutPeriod = null;
         if (reader.HasAttribute("RefreshTimeoutSecs"))
         {
            rtS = reader.AttrToUInt32();
         }
         if (reader.HasAttribute("RefreshTimeoutNSecs"))
         {
            rtNS = reader.AttrToInt32();
         }
         if (rtS != 0 || rtNS != 0)
            m_RefreshTimeoutPeriod = new EgdTimeSpec(rtS, rtNS);
         else
         {
            if (reader.HasAttribute("RefreshTimeout"))
            {
               int rt = reader.AttrToInt32();
               if (rt < 0)
               {
                  string fmt = EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeValueInvalid;
                  string msg = ConfigStatus.Format(fmt, "RefreshTimeout", rt);
                  reader.ReportValidateError(false, msg);
               }
               else
               {
                  long periodInTicks = Period.ToTimeSpan().Ticks;
                  m_RefreshTimeoutPeriod = new EgdTimeSpec(new TimeSpan(periodInTicks * rt));
               }
            }
               
         }
         
         // The value is read as unsigned and cast to int, so values above int.MaxValue wrap
         // negative. For example, 4294967295 becomes -1, which the check below reports; the stored
         // value stays negative and so reads as not set.
         m_MaxDataLength = -1;
         if (reader.HasAttribute("MaxDataLength"))
         {
            uint maxDL = reader.AttrToUInt32();
            m_MaxDataLength = (int) maxDL;
            if (MaxDataLength < 0)
            {
               string fmt = EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeValueInvalid;
               string msg = ConfigStatus.Format(fmt, "MaxDataLength", maxDL);
               reader.ReportValidateError(false, msg);
            }
         }
      }
      
      /// <summary>
      /// Returns true when the element was consumed: first by the base class, then as a
      /// TransferAddress destination or as a BoundVar. Anything else returns false to the caller.
      /// </summary>
      public override bool ImportXmlElement(IXmlTextReaderEx reader)
      {
         if (base.ImportXmlElement(reader))
            return true;

         if (reader.Name == "TransferAddress")  
         { 
            EgdProducerDestination dest = new EgdProducerDestination();
            dest = reader.Import(dest) as EgdProducerDestination;
            if (dest != null)
            {
               this.AddDestination(dest);
            }
            return true;
         }
         
         if (reader.Name == "BoundVar")  
         { 
            // The variable is created with this owner, filled from XML and only then added, so the
            // producer is notified with the imported name and offsets.
            EgdConsumedVar var = new EgdConsumedVar(this);
            reader.Import(var);
            AddNewVar(var);
            return true;
         }
         return false;
      }
      

      /// <summary>
      /// The refresh timeout is written only in the seconds and nanoseconds form and only when
      /// non-zero, so the legacy count attribute is never produced. Binding is written only when
      /// defined, and MaxDataLength only when non-negative, matching what ImportXmlAttributes
      /// treats as absent.
      /// </summary>
      public override void ExportXmlAttributes(IXmlTextWriterEx writer)
      {
         ExportXmlAttributes(writer, false);
         if (this.RefreshTimeoutPeriod != null)
         {
            if (this.RefreshTimeoutPeriod.Seconds != 0 || this.RefreshTimeoutPeriod.Nanoseconds != 0)
            {
               writer.WriteAttr("RefreshTimeoutSecs", this.RefreshTimeoutPeriod.Seconds);
               writer.WriteAttr("RefreshTimeoutNSecs", this.RefreshTimeoutPeriod.Nanoseconds);
            }
         }
         if (Binding != ExchangeBinding.Undefined)
         {
            writer.WriteAttr("Binding", Binding);
         }
         if (m_MaxDataLength >= 0)
         {
            writer.WriteAttr("MaxDataLength", m_MaxDataLength);
         }
      }
      
      /// <summary>
      /// Writes destinations, then bound variables, then configuration extensions. The casts throw
      /// if an entry is not the concrete destination or variable type.
      /// </summary>
      public override void ExportXmlElements(IXmlTextWriterEx writer)
      {
         foreach (IEgdProducerDestination dest in this.Destinations)
         {
            EgdProducerDestination _dest = (EgdProducerDestination) dest;
            writer.Export(_dest, "TransferAddress");
         }
         foreach (IEgdConsumedVar cv in this.Vars)
         {
            EgdConsumedVar _var = (EgdConsumedVar)cv;
            writer.Export(_var, "BoundVar");
         }
         ExportConfigExtensions(writer);
      }
      #endregion

      #region CSV Support

      // Intentionally do not allow this to be overridden
      public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
      {
         // Each exchange column is applied only when the read yields a value of the expected type.
         // A negative seconds value is ignored, while nanoseconds and MaxDataLength are taken as
         // read.
         CsvToObjectBase(csvData, errorHandler, false);
         object co;
         co = QuataTro.Util.CsvFileUtility.ReadCsvColumnItem("ExchBinding", csvData, csvData.Index, typeof(ExchangeBinding), errorHandler, this);
         if (co != null && co.GetType() == typeof(ExchangeBinding))
         {
            this.Binding = (ExchangeBinding)co;
         }
         
         co = QuataTro.Util.CsvFileUtility.ReadCsvColumnItem("ExchRefreshTimeoutSeconds", csvData, csvData.Index, typeof(int), errorHandler, this);
         if (co != null && co.GetType() == typeof(int) && (int)co >= 0)
         {
            // Seconds and nanoseconds are written into the existing timespec object in place
            // rather than through the property setter.
            this.RefreshTimeoutPeriod.Seconds = (uint)(int)co;
         }
         
         co = QuataTro.Util.CsvFileUtility.ReadCsvColumnItem("ExchRefreshTimeoutNanoSeconds", csvData, csvData.Index, typeof(int), errorHandler, this);
         if (co != null && co.GetType() == typeof(int))
         {
            this.RefreshTimeoutPeriod.Nanoseconds = (int)co;
         }

         co = QuataTro.Util.CsvFileUtility.ReadCsvColumnItem("ExchMaxDataLength", csvData, csvData.Index, typeof(int), errorHandler, this);
         if (co != null && co.GetType() == typeof(int))
         {
            this.MaxDataLength = (int)co;
         }
         
         // Only rows with a VarName column reach variables. An empty name raises a warning and
         // returns without touching any variable. Otherwise the named variable is found or
         // created, and the same row is handed to it.
         if (csvData.Contains("VarName"))
         {
            string varName = "";
            co = QuataTro.Util.CsvFileUtility.ReadCsvColumnItem("VarName", csvData, csvData.Index, typeof(string), errorHandler, this);
            if (co != null && co.GetType() == typeof(string))
            {
               varName = (string)co;
            }
            if (varName.Length == 0)
            {
               if (errorHandler != null)
               {
                  CsvErrorEventArgs args = new CsvErrorEventArgs(this,"",  CsvErrorType.Warning,
                       csvData.LineNumber(csvData.Index), csvData.ColumnNumber("VarName"), 
                       "VarName", varName);
                  errorHandler(this, args);
               }
               return this;     // not an error
            }

            IEgdConsumedVar var = this.FindVar(varName);
            if (var == null)
            {
               var = this.AddVar(varName);
            }
            ICsvAble csvVar = var as ICsvAble;
            if (csvVar != null)
            {
               csvVar.CsvToObject(csvData, errorHandler);
            }
         }
         return this;
      }
      
      /// <summary>
      /// A null or empty column list means all columns from the descriptor. The output has one row
      /// per bound variable, or one row when there are none.
      /// </summary>
      public ICsvData GetCsvData( string [] columnNames)
      {
         StringCollection usedColumns = new StringCollection();
         if (columnNames == null || columnNames.Length == 0)
         {
            usedColumns.AddRange(CsvColumnDescriptor.AllColumnNames);
         }
         else
         {
            usedColumns.AddRange(columnNames);
         }
         
         ICsvData csvData = new CsvData();
         GetCsvDataBase(csvData, usedColumns, false);
         
         ICsvColumn csvColumn;
         string valueField;

         if (usedColumns.Contains("ExchBinding"))
         {
            csvColumn =new CsvColumn("ExchBinding");
            valueField = QuataTro.Util.XmlWriteUty.ConvertToAttrString(Binding);
            csvColumn.ColumnValues.Add(valueField);
            csvData.Add(csvColumn);
         }
         // The single selector ExchRefreshTimeout expands to separate seconds and nanoseconds
         // columns, which are empty strings when no timeout object exists.
         if (usedColumns.Contains("ExchRefreshTimeout"))
         {
            csvColumn =new CsvColumn("ExchRefreshTimeoutSeconds");
            valueField = (RefreshTimeoutPeriod == null) ? "" : QuataTro.Util.XmlWriteUty.ConvertToAttrString(RefreshTimeoutPeriod.Seconds);
            csvColumn.ColumnValues.Add(valueField);
            csvData.Add(csvColumn);

            csvColumn =new CsvColumn("ExchRefreshTimeoutNanoSeconds");
            valueField = (RefreshTimeoutPeriod == null) ? "" : QuataTro.Util.XmlWriteUty.ConvertToAttrString(RefreshTimeoutPeriod.Nanoseconds);
            csvColumn.ColumnValues.Add(valueField);
            csvData.Add(csvColumn);
         }
         if (usedColumns.Contains("ExchMaxDataLength"))
         {
            csvColumn =new CsvColumn("ExchMaxDataLength");
            valueField = QuataTro.Util.XmlWriteUty.ConvertToAttrString(MaxDataLength);
            csvColumn.ColumnValues.Add(valueField);
            csvData.Add(csvColumn);
         }
         
         // Get our vars, and transpose if necessary.
         // We do this because, if there are multiple parents, the exchange can have a different var
         // for each of the parents. To get the union of all the vars, we transpose into our
         // set of columns. Note that this will also work if there are multiple variables in the exchange
         int vCount = this.Vars.Length;
         // The first variable's CSV data fixes the column set. Each later variable contributes the
         // first value of each of those columns; with three variables, each variable column ends
         // with three values. A later variable lacking one of those columns would fail at the
         // indexer.
         ICsvData transposedVarData = null;
         if (vCount > 0)
         {
            ICsvAble csvVar;
            csvVar = this.Vars[0] as ICsvAble;
            if (csvVar != null)
            {
               transposedVarData = csvVar.GetCsvData(columnNames);
               if (transposedVarData.Count > 0)
               {
                  for (int i=1; i<vCount; i++)
                  {
                     csvVar = (ICsvAble)this.Vars[i];
                     ICsvData nextVar = csvVar.GetCsvData(columnNames);
                     foreach (string columnName in transposedVarData.ColumnNames)
                     {
                        transposedVarData[columnName].ColumnValues.Add(nextVar[columnName].ColumnValues[0]);
                     }
                  }
               }
            }
         }
         
         if (transposedVarData != null)
         {
            foreach (string columnName in transposedVarData.ColumnNames)
            {
               csvData.Add(transposedVarData[columnName]);
            }
         }
         
         // Normalize the matrix of output. We should have a perfect rectangular 
         // set of data when we get done with this loop
         int maxData = csvData.MaxDataCount;
         
         // Row 0 already exists in every column, so the loop starts at 1. For example, with three
         // variables the exchange columns hold one value and the variable columns hold three, so
         // each exchange value is repeated twice to give three full rows.
         for (int i=1; i<maxData; i++)
         {
            foreach (string columnName in csvData.ColumnNames)
            {
               ICsvColumn column = csvData[columnName];
               if (i >= column.ColumnValues.Count)
               {
                  column.ColumnValues.Add(column.ColumnValues[0]);
               }
            }
         }
         return csvData;
      }
      
      /// <summary>
      /// The key column is ExchangeId. Child columns come from the first bound variable or, when
      /// there is none, from a temporary variable that is built with this owner but never added to
      /// the list.
      /// </summary>
      public ICsvColumnDescriptor CsvColumnDescriptor
      {
         get
         {

            if (m_CsvColumnDescriptor == null)
            {
               StringCollection columns = new StringCollection();
               columns.AddRange(GetCsvNamesBase());
               columns.AddRange( new string[] {  "ExchBinding",
                                                "ExchRefreshTimeout",
                                                "ExchMaxDataLength" 
   					      });
               
               string[] childColumns = new string[columns.Count];
               columns.CopyTo(childColumns, 0);
               m_CsvColumnDescriptor = new CsvColumnDescriptor("ExchangeId", childColumns);
               IEgdConsumedVar childVar = null;
               if (this.Vars.Length > 0)
               {
                  childVar = this.Vars[0];
               }
               else
               {
                  childVar = new EgdConsumedVar(this);
               }
               ICsvAble childCsv = childVar as ICsvAble;
               if (childCsv != null)
               {
                  m_CsvColumnDescriptor.AddChildColumnNames(childCsv.CsvColumnDescriptor.AllColumnNames);
               }
            }
            return m_CsvColumnDescriptor;
         }
      }
      
      #endregion 

      #region Compare Support
      /// <summary>
      /// Reports names in obj1 that FindVar cannot locate in obj2. When swapcontext is set, the two
      /// values are swapped so the first value always describes this exchange and the second the
      /// compared one.
      /// </summary>
      private void WalkBoundVars( EgdDocumentDifferencesCollection dc, string context, EgdConsumedExchg obj1, EgdConsumedExchg obj2, bool swapcontext )
      {
         EgdConsumedVar var;
         EgdConsumedVar var2;

         for ( int i = 0; i < obj1.m_Vars.Count; i++ )
         {
            var = obj1.m_Vars[ i ];
            var2 = (EgdConsumedVar)obj2.FindVar( var.Name );
            if ( var2 == null )
            {
               if ( !swapcontext )
               {
                  dc.Add( new EgdDocumentDifferencesValue( "BoundVar", context, "Name", var.Name, "Not Found" ) );
               }
               else
               {
                  dc.Add( new EgdDocumentDifferencesValue( "BoundVar", context, "Name", "Not Found", var.Name ) );
               }
            }
         }
      }

      /// <summary>
      /// A null comparand yields no differences. The refresh timeout and MaxDataLength are compared
      /// only when this exchange has them, so a value present only on obj is not reported. Variable
      /// count, missing names in both directions and per-variable differences for names found on
      /// both sides follow.
      /// </summary>
      public void GetDifferences( string context, EgdDocumentDifferencesCollection dc, EgdConsumedExchg obj )
      {
         string myName = EgdConsumedExchg.XmlElementName;
         if ( obj == null )
            return;

         if ( ExchangeId != obj.ExchangeId )
         {
            dc.Add( new EgdDocumentDifferencesValue( myName, context, "ExchangeId", ExchangeId.ToString(), obj.ExchangeId.ToString() ) );
         }

         // The cast throws if ConfigTime is not an EgdTimeSpec.
         EgdTimeSpec timeMine = (EgdTimeSpec)this.ConfigTime;
         timeMine.GetDifferences( myName, false, context, dc, obj.ConfigTime );

         if ( SigMajor != obj.SigMajor )
         {
            dc.Add( new EgdDocumentDifferencesValue( myName, context, "SigMajor", SigMajor.ToString(), obj.SigMajor.ToString() ) );
         }

         if ( SigMinor != obj.SigMinor )
         {
            dc.Add( new EgdDocumentDifferencesValue( myName, context, "SigMinor", SigMinor.ToString(), obj.SigMinor.ToString() ) );
         }

         if ( Binding != obj.Binding )
         {
            dc.Add( new EgdDocumentDifferencesValue( myName, context, "Binding", Binding.ToString(), obj.Binding.ToString() ) );
         }

         if ( DataLength != obj.DataLength )
         {
            dc.Add( new EgdDocumentDifferencesValue( myName, context, "DataLength", DataLength.ToString(), obj.DataLength.ToString() ) );
         }

         if ( HasRefreshTimeout )
         {
           if ( RefreshTimeoutPeriod.Equals( obj.RefreshTimeoutPeriod ) == false )
           {
              TimeSpan ts1 = RefreshTimeoutPeriod.ToTimeSpan();
              // A missing timeout on the other side is shown as zero.
              TimeSpan ts2 = (obj.RefreshTimeoutPeriod == null) ? TimeSpan.Zero : obj.RefreshTimeoutPeriod.ToTimeSpan();
              dc.Add( new EgdDocumentDifferencesValue( myName, context, "RefreshTimeout", ts1.ToString(), ts2.ToString() ) );
           }
         }

         if ( HasMaxDataLength )
         {
            if ( MaxDataLength != obj.MaxDataLength )
            {
               dc.Add( new EgdDocumentDifferencesValue( myName, context, "MaxDataLength", MaxDataLength.ToString(), obj.MaxDataLength.ToString() ) );
            }
         }

         myName = "BoundVar";
         string newcontext = context + ".BoundVar";

         if ( m_Vars.Count != obj.m_Vars.Count )
         {
            dc.Add( new EgdDocumentDifferencesValue( myName, newcontext, "Bound Var Count", m_Vars.Count.ToString(), obj.m_Vars.Count.ToString() ) );
         }

         WalkBoundVars( dc, newcontext, this, obj, false );
         WalkBoundVars( dc, newcontext, obj, this, true );

         for ( int i = 0; i < m_Vars.Count; i++ )
         {
            EgdConsumedVar var = m_Vars[ i ];
            EgdConsumedVar var2 = (EgdConsumedVar)obj.FindVar( var.Name );
            if ( var2 == null )
               continue;

            var.GetDifferences( myName, newcontext, dc, var2 );

         }
      }

      #endregion Compare Support

   }


   /// <summary>
   /// Orders variables either by name, ignoring case, or by ValueOffset, for generic and
   /// non-generic sorting.
   /// </summary>
   public class ConsumedVariablesSort : IComparer<IEgdVar>, IComparer<EgdConsumedVar>, System.Collections.IComparer
   {
      /// <summary>
      /// A public field read on every comparison, so changing it between sorts changes the
      /// ordering.
      /// </summary>
      public bool SortByOffset;

      public ConsumedVariablesSort ( bool sortByOffset )
      {
         SortByOffset = sortByOffset;
      }


      int IComparer<IEgdVar>.Compare( IEgdVar x, IEgdVar y )
      {
         return CompareVars( x, y );
      }
      
      /// <summary>
      /// In name mode a null variable compares as an empty name, which sorts first. In offset mode
      /// a null gets -1, so it sorts ahead of real offsets.
      /// </summary>
      private int CompareVars( IEgdVar x, IEgdVar y )
      {
         if (! SortByOffset)
         {
            string xName, yName;
            xName = x != null ? x.Name : string.Empty;
            yName = y != null ? y.Name : string.Empty;
            
            // Compare the refnames
            return string.Compare( xName, yName, true );
         }
         
         int xOffset = x != null ? x.ValueOffset : -1;
         int yOffset = y != null ? y.ValueOffset : -1;
         if (xOffset < yOffset)
            return -1;
         else if (xOffset > yOffset)
            return 1;
         else
            return 0;
      }

      int IComparer<EgdConsumedVar>.Compare( EgdConsumedVar x, EgdConsumedVar y )
      {
         return CompareVars( x, y );
      }

      /// <summary>
      /// Objects that are not variables are compared by ToString. In offset mode their text goes
      /// through Convert.ToInt32, which throws FormatException if it is not a number.
      /// </summary>
      int System.Collections.IComparer.Compare( object x, object y )
      {
         if (! SortByOffset)
         {
            IEgdVar v1 = x as IEgdVar;
            IEgdVar v2 = y as IEgdVar;

            string xName, yName;
            xName = v1 != null ? v1.Name : x != null ? x.ToString() : string.Empty;
            yName = v2 != null ? v2.Name : y != null ? y.ToString() : string.Empty;

            return string.Compare( xName, yName, true );
         }
                  
         IEgdVar var1 = x as IEgdVar;
         IEgdVar var2 = y as IEgdVar;
         int xOffset = var1 != null ? var1.ValueOffset : x != null ? Convert.ToInt32(x.ToString()) : -1;
         int yOffset = var2 != null ? var2.ValueOffset : y != null ? Convert.ToInt32(y.ToString()) : -1;
         if (xOffset < yOffset)
            return -1;
         else if (xOffset > yOffset)
            return 1;
         else
            return 0;
      }

   }
}
