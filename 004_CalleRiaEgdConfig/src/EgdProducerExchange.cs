/*
 * Models one produced exchange: its timing, page, signature numbers, skew, destinations and the
 * list of produced variables. Variables enter through AddVar, XML import or CSV rows, and each add
 * or remove is reported to the owning producer, which also answers name lookups when present.
 * GetDifferences compares two exchanges field by field, walks destinations and name-sorted
 * variables, and decides whether the major or minor signature must be raised.
 * ProducedVariablesSort supplies the name, offset and speed orderings that SortVariables and the
 * difference walk rely on, and DestinationsSort orders destinations by host name and IP address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    #region EgdProducerExchange 
    public class EgdProducerExchange : EgdExchangeBase, IEgdProducerExchange, //IEgdProducerExchange has IEgdExchangeBase, 
        IHasConfigExtensions, IVarOwner, ICsvAble
    {
        public const string XmlElementName = "Exchange";

        /// <summary>
        /// Kept non-negative by the SkewNSecs setter; a value of 0 is left out of XML export.
        /// </summary>
        protected int m_SkewNSecs;

        /// <summary>
        /// Owning producer; may be null, in which case variable lookups stay local, no add or
        /// remove notifications are sent and ProducerId reads 0.
        /// </summary>
        protected EgdProducer m_Producer;

        /// <summary>
        /// Built on the first read of CsvColumnDescriptor and reused on every read after that.
        /// </summary>
        private ICsvColumnDescriptor m_CsvColumnDescriptor;

        public EgdProducerExchange(EgdProducer owner, uint id) : base(id)
        {
            m_SkewNSecs = 0;
            m_Producer = owner;
        }
        /// <summary>
        /// Copies the scalar settings and appends a new destination for each of other's
        /// destinations. Variables are appended through AddVar, so any existing variables stay and
        /// the producer is told of each new one before its fields are filled in.
        /// </summary>
        public void Copy(IEgdProducerExchange other)
        {
            Name = other.Name;
            Page = other.Page;
            Period = new EgdTimeSpec(other.Period);
            ExchangeId = other.ExchangeId;
            ConfigExtensions.Copy(other.ConfigExtensions);
            ConfigTime = new EgdTimeSpec(other.ConfigTime);
            foreach (IEgdProducerDestination dest in other.Destinations)
            {
                EgdProducerDestination egdProdDest = new EgdProducerDestination(dest);
                AddDestination(egdProdDest);
            }
            SigMajor = other.SigMajor;
            SigMinor = other.SigMinor;
            SkewNSecs = other.SkewNSecs;
            foreach (IEgdProducerVar vo in other.Vars)
            {
                IEgdProducerVar var = AddVar(vo.Name);
                var.Address = vo.Address;
                var.ConfigExtensions.Copy(vo.ConfigExtensions);
                var.DType = vo.DType;
                var.HealthOffset = vo.HealthOffset;
                var.Length = vo.Length;
                var.ValueOffset = vo.ValueOffset;
                var.Writable = vo.Writable;
            }
        }
        /// <summary>
        /// Turns a consumed exchange into a produced one by the same steps as the overload above;
        /// SkewNSecs is left unchanged, and each consumed variable's fields are copied onto a new
        /// produced variable.
        /// </summary>
        public void Copy(IEgdConsumedExchg other)
        {
            Name = other.Name;
            Page = other.Page;
            Period = new EgdTimeSpec(other.Period);
            ExchangeId = other.ExchangeId;
            ConfigExtensions.Copy(other.ConfigExtensions);
            ConfigTime = new EgdTimeSpec(other.ConfigTime);
            foreach (IEgdProducerDestination dest in other.Destinations)
            {
                EgdProducerDestination egdProdDest = new EgdProducerDestination(dest);
                AddDestination(egdProdDest);
            }
            SigMajor = other.SigMajor;
            SigMinor = other.SigMinor;
            foreach (IEgdConsumedVar vo in other.Vars)
            {
                IEgdProducerVar var = AddVar(vo.Name);
                var.Address = vo.Address;
                var.ConfigExtensions.Copy(vo.ConfigExtensions);
                var.DType = vo.DType;
                var.HealthOffset = vo.HealthOffset;
                var.Length = vo.Length;
                var.ValueOffset = vo.ValueOffset;
                var.Writable = vo.Writable;
            }
        }
        public override bool IsProduced
        {
            get
            {
                return true;
            }
        }
        
        public override IEgdUdpIpNode ProducerUdpIp
        {
            get
            {
                return m_Producer;
            }
        }
         public IEgdProducer Producer
        {
            get
            {
                return m_Producer;
            }
        }
        /// <summary>
        /// Negative values throw ArgumentException with a formatted message and keep the old value;
        /// zero and positive values are stored.
        /// </summary>
        public int SkewNSecs
        {
            get
            {
                return m_SkewNSecs;
            }
            set
            {
                if (value < 0)
                {
                    string m = ConfigStatus.Format(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeMustBePositive, new object[] { "SkewNSecs", value });
                    throw new ArgumentException(m);
                }
                m_SkewNSecs = value;
            }
        }
        

        protected List<EgdProducerVar> m_Vars = new List<EgdProducerVar>();
        /// <summary>
        /// Returns a new array on each read, so changing that array does not change the exchange;
        /// use AddVar and RemoveVar to change the list.
        /// </summary>
        public IEgdProducerVar[] Vars
        {
            get { return m_Vars.ToArray(); }
        }
        /// <summary>
        /// Puts this exchange on the same page as exchOnSamePage by taking its page, period and
        /// destinations. When the argument is an EgdProducerExchange, its period and destination
        /// fields are assigned directly. Otherwise the values go through the Period property and
        /// CopyDestinataions.
        /// </summary>
        public void SetPageProperties(IEgdProducerExchange exchOnSamePage)
        {
            m_Page = exchOnSamePage.Page;
            if (exchOnSamePage is EgdProducerExchange) // speed up if have access to exchOnSamePage's innards
            {
                m_Period = ((EgdProducerExchange)exchOnSamePage).m_Period;
                m_Destinations = ((EgdProducerExchange)exchOnSamePage).m_Destinations;
            }
            else
            {
                Period = exchOnSamePage.Period;
                CopyDestinataions(exchOnSamePage.Destinations);
            }
        }
        /// <summary>
        /// The producer's OnAddVar runs before the variable joins m_Vars, and the variable is
        /// returned so callers can fill in its fields.
        /// </summary>
        public IEgdProducerVar AddVar(string varName)
        {
            EgdProducerVar value = new EgdProducerVar(varName, this);
            if (m_Producer != null)
            {
                m_Producer.OnAddVar(value);
            }
            m_Vars.Add(value);
            return value;
        }
        /// <summary>
        /// Null is ignored; any other argument must be an EgdProducerVar or the cast throws, and
        /// the producer is told only after the variable leaves the list.
        /// </summary>
        public void RemoveVar(IEgdProducerVar var)
        {
            if (var == null)
            {
                return;
            }
            m_Vars.Remove((EgdProducerVar)var);
            if (m_Producer != null)
            {
                m_Producer.OnRemoveVar(var);
            }
        }
        /// <summary>
        /// Removes from the front one at a time through RemoveVar, so the producer is notified for
        /// every variable.
        /// </summary>
        public void ClearVars()
        {
            while (m_Vars.Count > 0)
            {
                RemoveVar(m_Vars[0]);
            }
        }
        //precondition:	if m_Producer has been determined then there may exists a duplicate name in another exchange.
        //				Recall that a Produced Variable Name is defined as Udpip.Exchange.Variable names
        //				Names must be unique for the Udpip and the Producer. Starting at udpip, proceeding downward. 
        public IEgdProducerVar FindVar(string varName)
        {
            // With a producer, asks it for every variable of that name and returns the one whose
            // exchange has this ExchangeId, or null when none does. Without a producer, it scans
            // the local list with an exact, case-sensitive name match.
            if (m_Producer != null)
            {
                IEgdProducerVar[] svars = m_Producer.FindVar(varName);
                if (svars == null)
                {
                    return null;
                }
                foreach (IEgdProducerVar mvar in svars)
                {
                    if (((mvar.Exchange != null) && (mvar.Exchange.ExchangeId == ExchangeId)))
                    {
                        return mvar;
                    }
                }
                return null;
            }
            else
            {
                foreach (IEgdVar mvar in m_Vars)
                {
                    if (mvar.Name == varName)
                    {
                        return (IEgdProducerVar)mvar;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// A tie on name falls back to offset, and a tie on offset falls back to health offset,
        /// because the comparer is not built for finding; GetDifferences expects the name order.
        /// </summary>
        public void SortVariables(bool sortByOffset)
        {
            ProducedVariablesSort.SortBy sortby = sortByOffset ? ProducedVariablesSort.SortBy.Offset : ProducedVariablesSort.SortBy.Name;
            m_Vars.Sort(new ProducedVariablesSort(sortby, false));
        }
        public override uint ProducerId
        {
            get
            {
                if (m_Producer == null)
                {
                    return 0;
                }
                else
                {
                    return m_Producer.ProducerId;
                }
            }
        }

        /// <summary>
        /// Sets DataLength to the bytes needed to hold the highest bit used by any value or health
        /// bit. Example: a variable at bit 10 with 16 bits ends at 26 and a health bit at 30 ends
        /// at 31, so maxBit is 31 and 31/8 = 3 plus one for the remainder gives 4 bytes. With no
        /// variables maxBit stays -1 and the length is 0.
        /// </summary>
        public void CalcDataLength()
        {
            int maxBit = -1;
            int currBit;
            foreach (EgdProducerVar var in m_Vars)
            {
                currBit = var.ValueOffset + var.NumBits;
                maxBit = Math.Max(maxBit, currBit);
                // Only non-negative health offsets count, and a health bit occupies a single bit.
                if (var.HealthOffset >= 0)
                {
                    maxBit = Math.Max(maxBit, var.HealthOffset + 1);
                }
            }

            int cbl = maxBit / 8;
            if ((maxBit % 8) > 0)
            {
                cbl++;
            }
            DataLength = (uint)cbl;
        }

        /// <summary>
        /// Runs the base checks, registers each variable's location and checks name consistency,
        /// optionally validates each variable, and finally checks for overlapping locations. All
        /// problems are appended to errors rather than thrown.
        /// </summary>
        public void Validate(ArrayList errors, bool recurse)
        {
            ValidateBase(errors, ProducerId, XmlElementName);

            Hashtable ht = new Hashtable();  // used for Var name unique checking

            // sorted list to keep track of var locations
            SortedList locations = new SortedList();

            foreach (EgdProducerVar var in m_Vars)
            {
                // Only variables whose location is accepted into the sorted list take part in the
                // name check.
                if (ValidateMethods.AddEgdVarToLocationSortedList(var, locations, errors, var.ExchangeId, ProducerId))
                {
                    // A repeated name is allowed only when IsSameVar says both entries describe
                    // the same variable; otherwise one VarsDifferent error naming this exchange is
                    // added.
                    EgdProducerVar dictentry = (EgdProducerVar)ht[var.Name];
                    if (dictentry == null)
                    {
                        ht.Add(var.Name, var);
                    }
                    else if (!var.IsSameVar(dictentry))
                    {
                        string m = EgdCoeConfigResources.ErrorMsgXML_VarsDifferent1;
                        errors.Add(new EgdValidationResult(string.Format(m, var.Name, ExchangeId)));
                    }
                }
            } // end for var....

            if (recurse)
            {
                string context4recurse = "Exchange[" + ExchangeId + "].Var ";
                foreach (EgdProducerVar var in m_Vars)
                {
                    var.Validate(context4recurse, errors);
                }
            }
            // now check for location overlaps within the entire exchange
            ValidateMethods.ValidateLocationOverlap(locations, this.ProducerId, this.Producer.Name, this.ExchangeId, this.Page,
                errors, this.DataLength, this.m_DataLength >= 0);

        }

        /// <summary>
        /// Walks obj1 and looks for a Matches partner in obj2. With differencesonly false, each
        /// obj1 destination without a partner gets a Not Found row, and swapcontext decides which
        /// side the missing value sits on. With differencesonly true, matched pairs are compared
        /// field by field, and the context names the destination by host name, or by IP address
        /// when the host name is empty.
        /// </summary>
        private void WalkDestinations(EgdDocumentDifferencesCollection dc, string context, IEgdProducerDestination[] obj1,
            IEgdProducerDestination[] obj2, bool swapcontext, bool differencesonly)
        {
            bool found = false;
            string cxt;
            for (int ct = 0; ct < obj1.GetLength(0); ct++)
            {
                found = false;
                EgdProducerDestination d = (EgdProducerDestination)obj1[ct];
                string data1;
                string d1item;
                if (d.HostName.Length > 0)
                {
                    if (differencesonly)
                    {
                        cxt = context + "[HostName='" + d.HostName + "']";
                    }
                    else
                    {
                        cxt = context;
                    }
                    data1 = d.HostName;
                    d1item = "HostName";
                }
                else
                {
                    if (differencesonly)
                    {
                        cxt = context + "[IPAddress='" + d.IPAddress + "']";
                    }
                    else
                    {
                        cxt = context;
                    }
                    data1 = d.IPAddress;
                    d1item = "IPAddress";
                }
                for (int c2t = 0; c2t < obj2.GetLength(0); c2t++)
                {
                    EgdProducerDestination d2 = (EgdProducerDestination)obj2[c2t];
                    if (d.Matches(d2))
                    {
                        found = true;
                        if (differencesonly)
                        {
                            if (swapcontext)
                            {
                                d2.GetDifferences("Destination", cxt, dc, d);
                            }
                            else
                            {
                                d.GetDifferences("Destination", cxt, dc, d2);
                            }
                        }
                        break;
                    }
                }
                if ((!found) && (!differencesonly))
                {
                    if (swapcontext)
                    {
                        dc.Add(new EgdDocumentDifferencesValue("Destination", cxt, d1item, "Not Found", data1));
                    }
                    else
                    {
                        dc.Add(new EgdDocumentDifferencesValue("Destination", cxt, d1item, data1, "Not Found"));
                    }
                }
            }
        }


        // egdsetup needs this for thies signature checking.
        // Counts differences. 
        // Increments signatures.
        public EgdCompareSignatureResult GetDifferences(string context, EgdDocumentDifferencesCollection dc, EgdProducerExchange obj)
        {
            // Records which signature this comparison says should rise; the two flags are settled
            // at the end of the method.
            EgdCompareSignatureResult sigresult = new EgdCompareSignatureResult(ProducerId, ExchangeId);
            string XMLContext = EgdProducerExchange.XmlElementName;
            // The position where this exchange's rows begin, so signature-increment rows can later
            // be inserted ahead of them.
            int ArraySignaturestart = dc.Count;

            if (ExchangeId != obj.ExchangeId)
            {
                dc.Add(new EgdDocumentDifferencesValue(XMLContext, context, "ExchangeId", ExchangeId.ToString(), obj.ExchangeId.ToString()));
            }
            EgdTimeSpec val = (EgdTimeSpec)ConfigTime;
            val.GetDifferences(XMLContext, false, context, dc, obj.ConfigTime);	// counts differences
            if (DataLength != obj.DataLength)
            {
                dc.Add(new EgdDocumentDifferencesValue(XMLContext, context, "ExchangeLength", DataLength.ToString(), obj.DataLength.ToString()));
            }
            if (String.Compare(Page, obj.Page, true) != 0)
            {
                dc.Add(new EgdDocumentDifferencesValue(XMLContext, context, "Page", Page, obj.Page));
            }
            EgdTimeSpec val2 = (EgdTimeSpec)Period;
            val2.GetDifferences(XMLContext, true, context, dc, obj.Period);	// differences only
            if (SigMajor != obj.SigMajor)
            {
                dc.Add(new EgdDocumentDifferencesValue(XMLContext, context, "SigMajor", SigMajor.ToString(), obj.SigMajor.ToString()));
            }
            if (SigMinor != obj.SigMinor)
            {
                dc.Add(new EgdDocumentDifferencesValue(XMLContext, context, "SigMinor", SigMinor.ToString(), obj.SigMinor.ToString()));
            }
            if (SkewNSecs != obj.SkewNSecs)
            {
                dc.Add(new EgdDocumentDifferencesValue(XMLContext, context, "SkewNSecs", SkewNSecs.ToString(), obj.SkewNSecs.ToString()));
            }
            // Variables are not matched by address: an exchange may appear at several addresses.
            // So the first step is to determine if the count of variables match.
            // The variables are expected to be sorted by name at this point.

            // First the destinations
            string subContext = context + ".Destinations";	// signature tolerant
            if (Destinations.GetLength(0) != obj.Destinations.GetLength(0))
            {
                dc.Add(new EgdDocumentDifferencesValue(EgdProducerDestination.XmlElementName, subContext, "Destination Count",
                    Destinations.GetLength(0).ToString(), obj.Destinations.GetLength(0).ToString()));
            }
            // The first walk reports our destinations missing from obj, the second reports obj's
            // destinations missing here with the values swapped, and the third compares matched
            // pairs field by field.
            WalkDestinations(dc, subContext, Destinations, obj.Destinations, false, false);
            WalkDestinations(dc, subContext, obj.Destinations, Destinations, true, false);
            WalkDestinations(dc, subContext, Destinations, obj.Destinations, false, true);


            // Secondly, the variables.
            subContext = context + ".Var";
            if (m_Vars.Count != obj.m_Vars.Count)
            {
                dc.Add(new EgdDocumentDifferencesValue("Var", subContext, "Var Count", m_Vars.Count.ToString(), obj.m_Vars.Count.ToString()));
            }

            // thirdly, the variable names
            ArrayList ar = new ArrayList();
            EgdProducerVar v1;
            EgdProducerVar v2 = null;
            int v2ct = 0;
            // Merge walk over two lists sorted by name ignoring case, as SortVariables sorts them.
            // Example: ours {A,C}, theirs {A,B,C} pairs A and C and reports B as not found on our side.
            for (int v1ct = 0; v1ct < m_Vars.Count; v1ct++)
            {
                v1 = m_Vars[v1ct];
                int result = -1;
                // Steps past obj's variables whose names sort before v1; each exists only in obj
                // and raises the major signature.
                for (; v2ct < obj.m_Vars.Count; v2ct++) // it is assumed they are sorted by name.
                {
                    v2 = obj.m_Vars[v2ct];
                    result = string.Compare(v1.Name, v2.Name, true);
                    if (result <= 0)
                    {
                        break;
                    }
                    sigresult.IncrementMajor = true;
                    dc.Add(new EgdDocumentDifferencesValue("Var", subContext, "Name", "Not Found", v2.Name));
                }
                // A name match pairs the two variables for the field comparison below and moves
                // past v2. When obj has no variables left, result stays -1, so v1 is reported
                // missing from obj and the minor signature rises.
                if (result == 0)
                {
                    ar.Add(v1);
                    ar.Add(v2);
                    v2ct++;
                }
                else
                {
                    sigresult.IncrementMinor = true;
                    dc.Add(new EgdDocumentDifferencesValue("Var", subContext, "Name", v1.Name, "Not Found"));
                }
            }
            // Variables left in obj after our list ends exist only in obj and raise the major
            // signature.
            for (; v2ct < obj.m_Vars.Count; v2ct++)
            {
                v2 = obj.m_Vars[v2ct];
                sigresult.IncrementMajor = true;
                dc.Add(new EgdDocumentDifferencesValue("Var", subContext, "Name", "Not Found", v2.Name));
            }


            // ar holds pairs in the order ours, theirs; a return of 2 or more from the variable
            // means a major change and 1 means a minor one.
            for (int i = 0; i < ar.Count; i += 2) // walk the list in pairs
            {
                v1 = (EgdProducerVar)ar[i];
                v2 = (EgdProducerVar)ar[i + 1];
                int df = v1.GetDifferences(subContext, dc, v2); // a little hacky but the var returns 2 if there are any major differences
                if (df > 1)
                {
                    sigresult.IncrementMajor = true;
                }
                else if (df == 1)
                {
                    sigresult.IncrementMinor = true;
                }
            }
            ar.Clear();
            ar = null;

            // For now, increments to the variables signatures are generated the same way that egdsetiup currently does it.
            EgdDocumentDifferencesValue dt;

            // A raise is only requested when our signature is not already above obj's. Example:
            // ours 3 and obj 3 inserts an IncrementSigMajor row before this exchange's rows; ours
            // 4 and obj 3 clears the flag as already raised; ours 4 and obj 0 keeps the flag but
            // adds no row.
            if (sigresult.IncrementMajor)
            {
                if (this.SigMajor <= obj.SigMajor)
                {
                    dt = new EgdDocumentDifferencesValue(XMLContext, context, "IncrementSigMajor", "True", "");
                    dc.Insert(ArraySignaturestart, dt);
                }
                else if (SigMajor != 0 && obj.SigMajor != 0) // ignore this if one if is a new exchange.
                {
                    sigresult.IncrementMajor = false; // because we already incremented it
                }
            }

            // A pending major raise supersedes any minor one.
            if (sigresult.IncrementMajor)
            {
                sigresult.IncrementMinor = false; // because we already incremented the major
            }
            // Same rule for the minor signature: SigMinor decides whether a row is inserted, while
            // the zero test that clears the flag is still made on SigMajor.
            if (sigresult.IncrementMinor)
            {
                if (SigMinor <= obj.SigMinor)
                {
                    dt = new EgdDocumentDifferencesValue(XMLContext, context, "IncrementSigMinor", "True", "");
                    dc.Insert(ArraySignaturestart, dt);
                }
                else if (SigMajor != 0 && obj.SigMajor != 0) // ignore this if one if is a new exchange.
                {
                    sigresult.IncrementMinor = false;
                }
            }

            if (sigresult.IncrementMajor)
            {
                sigresult.IncrementMinor = false; // because we already incremented the major
            }

            return sigresult;
        }

        /// <summary>
        /// Reads the base attributes and SkewNSecs first, then each child element. Destinations and
        /// variables are created, filled by the reader and attached; anything else goes to
        /// ImportXmlElement and is skipped when it is not recognised. Returns this exchange.
        /// </summary>
        public object ImportXml(IXmlTextReaderEx reader)
        {
            ImportXmlAttributes(reader, EgdProducerExchange.XmlElementName, true);
            if (reader.HasAttribute("SkewNSecs"))
            {
                // A negative value makes the setter throw, which ends the import.
                SkewNSecs = reader.AttrToInt32();
            }
            string t;
            for (t = reader.FirstChild(); t != null; t = reader.NextChild())
            {
                switch (t)
                {
                    case EgdProducerDestination.XmlElementName:
                        {
                            EgdProducerDestination dest = new EgdProducerDestination();
                            reader.Import(dest);
                            AddDestination(dest); // destination is now owned by the exchange.

                            break;
                        }
                    case "Var":
                        {
                            // Unlike AddVar, the variable joins the list before the producer is
                            // told, so the producer sees it only after its fields have been read.
                            EgdProducerVar evar = new EgdProducerVar(this);
                            reader.Import(evar);
                            m_Vars.Add(evar);
                            if (m_Producer != null)
                            {
                                m_Producer.OnAddVar(evar);
                            }

                            break;
                        }
                    default:
                        {
                            if (!ImportXmlElement(reader))
                            {
                                reader.SkipUnrecognizedElement();
                            }

                            break;
                        }
                }
            }
            // Releases spare list capacity once all variables are read.
            m_Vars.TrimExcess(); // added with DNET conversion.

            return this;
        }
        /// <summary>
        /// SkewNSecs is written after the base output and before any child element, and is omitted
        /// when it is the default zero; destinations, then variables, then config extensions
        /// follow.
        /// </summary>
        public override void ExportXml(IXmlTextWriterEx writer)
        {
            base.ExportXml(writer);
            if (SkewNSecs != 0)
            {
                writer.WriteAttr("SkewNSecs", SkewNSecs);
            }

            foreach (EgdProducerDestination dest in m_Destinations)
            {
                writer.Export(dest, EgdProducerDestination.XmlElementName);
            }
            foreach (EgdProducerVar var in m_Vars)
            {
                writer.Export(var, "Var");
            }
            ExportConfigExtensions(writer);
        }

        /// <summary>
        /// Reads one CSV row: base fields, then ExchSkewNSecs when it yields an int, then, if a
        /// VarName column exists, finds or creates that variable and lets it read the rest of the
        /// row. An empty VarName is reported through errorHandler, and the row then touches no
        /// variable.
        /// </summary>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            CsvToObjectBase(csvData, errorHandler, true);

            //'updip children EgdProducerExchange
            object val;
            val = CsvFileUtility.ReadCsvColumnItem("ExchSkewNSecs", csvData, csvData.Index, typeof(int), errorHandler, this);
            if (val != null)
            {
                if (val.GetType() == typeof(int))
                {
                    this.SkewNSecs = (int)val;
                }
            }

            if (csvData.Contains("VarName"))
            {
                string varName = "";
                val = CsvFileUtility.ReadCsvColumnItem("VarName", csvData, csvData.Index, typeof(string), errorHandler, this);
                if (val != null)
                {
                    if (val.GetType() == typeof(string))
                    {
                        varName = (string)val;
                    }
                }
                if (varName.Length == 0)
                {
                    if (errorHandler != null)
                    {
                        CsvErrorEventArgs args = new CsvErrorEventArgs(this, "", CsvErrorType.MissingValue, csvData.LineNumber(csvData.Index), csvData.ColumnNumber("VarName"), "VarName", varName);
                        errorHandler(this, args);
                    }
                    return this;
                }
                IEgdProducerVar evar = FindVar(varName);
                if (evar == null)
                {
                    evar = AddVar(varName);
                }
                ICsvAble acsv = evar as ICsvAble;
                if (acsv != null)
                {
                    acsv.CsvToObject(csvData, errorHandler);
                }
            }
            return this;
        }

        /// <summary>
        /// Builds one column per requested name, or per known name when none are given. Exchange
        /// columns hold one value, and each variable adds one row to the variable columns, whose
        /// set is taken from the first variable. Shorter columns are then padded with their first
        /// value so every row repeats the exchange fields. Example: with three variables the
        /// variable columns hold three values, and the ExchSkewNSecs column grows from one value to
        /// three copies of it.
        /// </summary>
        public ICsvData GetCsvData(String[] columnNames)

        {
            // columnNames can be an empty array, full array 
            StringCollection usingNames = new StringCollection();
            if ((columnNames == null) || (columnNames.Length == 0))
            {
                usingNames.AddRange(CsvColumnDescriptor.AllColumnNames);
            }
            else
            {
                usingNames.AddRange(columnNames);
            }
            ICsvData data = new CsvData();

            //do the IEgdExchangeBase class first
            GetCsvDataBase(data, usingNames, true);

            //'updip children EgdProducerExchange
            ICsvColumn col;
            if (usingNames.Contains("ExchSkewNSecs"))
            {
                col = new CsvColumn("ExchSkewNSecs");
                String cdata = XmlWriteUty.ConvertToAttrString(this.SkewNSecs);
                col.ColumnValues.Add(cdata);
                data.Add(col);
            }

            //'vars go here
            int cntVars = this.Vars.Length;
            ICsvData varsData = null;
            if (cntVars > 0)
            {
                ICsvAble acsv = this.Vars[0] as ICsvAble;
                if (acsv != null)
                {
                    varsData = acsv.GetCsvData(columnNames);
                    if (varsData.Count > 0)
                    {
                        for (int i = 1; i < cntVars; i++)
                        {
                            acsv = (ICsvAble)(Vars[i]);
                            ICsvData subData = acsv.GetCsvData(columnNames);
                            foreach (String colname in varsData.ColumnNames)
                            {
                                // Each further variable contributes only its first value per
                                // column, matched by name to the first variable's columns.
                                varsData[colname].ColumnValues.Add(subData[colname].ColumnValues[0]);
                            }
                        }
                    }
                }
            }
            if (varsData != null)
            {
                foreach (String colname in varsData.ColumnNames)
                {
                    data.Add(varsData[colname]);
                }
            }

            //'now be sure the length of the columns are the same.
            for (int rowNum = 1; rowNum < data.MaxDataCount; rowNum++)
            {
                foreach (String colname in data.ColumnNames)
                {
                    col = data[colname];
                    if (rowNum >= col.ColumnValues.Count)
                    {
                        col.ColumnValues.Add(col.ColumnValues[0]);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Built once and cached: exchange-level names, ExchSkewNSecs and one ExchDestination
        /// column per destination present at the first read, keyed by ExchangeId. The variable
        /// column names come from the first variable or, when there is none, from a new
        /// EgdProducerVar. Destinations added later add no columns.
        /// </summary>
        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                if (m_CsvColumnDescriptor == null)
                {
                    StringCollection allNames = new StringCollection();
                    allNames.AddRange(GetCsvNamesBase());
                    allNames.AddRange(new string[] { "ExchSkewNSecs" });
                    for (int ctr = 0; ctr < Destinations.Length; ctr++)
                    {
                        allNames.Add("ExchDestination" + ctr.ToString());
                    }

                    string[] allNames2 = new String[allNames.Count];
                    allNames.CopyTo(allNames2, 0);
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("ExchangeId", allNames2);

                    //'updip children EgdProducerExchange			
                    IEgdProducerVar myVar = null;
                    if (Vars.Length > 0)
                    {
                        myVar = Vars[0];
                    }
                    else
                    {
                        myVar = new EgdProducerVar();
                    }
                    ICsvAble varAble = myVar as ICsvAble;
                    if (varAble != null)
                    {
                        m_CsvColumnDescriptor.AddChildColumnNames(varAble.CsvColumnDescriptor.AllColumnNames);
                    }
                }

                return m_CsvColumnDescriptor;
            }
        }
    }
    #endregion

    #region ProducedVariablesSort
    //precondition: x and y are either Strings, or IEgdVars. This may cause exceptions
    // otherwise.
    public class ProducedVariablesSort : IComparer, IComparer<IEgdVar>, IComparer<EgdProducerVar>
    {
        public enum SortBy { Name, Offset, Speed };

        private bool m_SortingIsForFinding = false; //if sorting is being done for finding then only
        //use the primary key - don't use the secondary key.
    
        public SortBy SortCriteria;
        public ProducedVariablesSort(SortBy sortCriteria, bool sortingIsForFinding)
        {
            SortCriteria = sortCriteria;
            m_SortingIsForFinding = sortingIsForFinding;
        }
        int IComparer.Compare(object x, object y)
        {
            return CompareByCriteria(x, y, SortCriteria);
        }
        /// <summary>
        /// Object comparer for non-generic sorts. A value that is not a variable is compared
        /// through ToString: as a name, as an int for offsets, or as a date for speed, so a plain
        /// key can be compared with variables. A null counts as an empty name, offset -1 or
        /// DateTime.MinValue.
        /// </summary>
        private int CompareByCriteria(object x, object y, SortBy sc)
        {
            switch (sc)
            {
                // Example: variables named temp and TEMP at offsets 32 and 16 tie on name ignoring
                // case, then compare 32 - 16 = 16, so the one at 16 sorts first; when sorting is
                // for finding the result stays 0.
                case SortBy.Name:
                    {
                        IEgdVar vx = (x as IEgdVar);
                        IEgdVar vy = (y as IEgdVar);
                        string xname = (vx != null) ? vx.Name : ((x != null) ? x.ToString() : string.Empty);
                        string yname = (vy != null) ? vy.Name : ((y != null) ? y.ToString() : string.Empty);
                        int r = String.Compare(xname, yname, true);
                        if ((r == 0) && !m_SortingIsForFinding) // sorting for name, secondary key is offset
                        {
                            return CompareByCriteria(x, y, SortBy.Offset);
                        }
                        else
                        {
                            return r;
                        }
                    }
                case SortBy.Offset:
                    {
                        IEgdVar vx = (x as IEgdVar);
                        IEgdVar vy = (y as IEgdVar);
                        int xoffset = (vx != null) ? vx.ValueOffset : ((x != null) ? Convert.ToInt32(x.ToString()) : -1);
                        int yoffset = (vy != null) ? vy.ValueOffset : ((y != null) ? Convert.ToInt32(y.ToString()) : -1);
                        // The difference of the two offsets is returned directly, and its sign
                        // gives the order.
                        int val = xoffset - yoffset;
                        if ((val == 0) && !m_SortingIsForFinding)  // sorting for offset, secondary key is health offset
                        {
                            xoffset = (vx != null) ? vx.HealthOffset : ((x != null) ? Convert.ToInt32(x.ToString()) : -1);
                            yoffset = (vy != null) ? vy.HealthOffset : ((y != null) ? Convert.ToInt32(y.ToString()) : -1);
                            val = xoffset - yoffset;
                        }
                        return val;
                    }
                // Compares the periods of the variables' exchanges as DateTime values.
                case SortBy.Speed:
                    {
                        IEgdProducerVar vx = (x as IEgdProducerVar);
                        IEgdProducerVar vy = (y as IEgdProducerVar);
                        DateTime xdt = (vx != null) ? vx.Exchange.Period.ToDateTime() : ((x != null) ? Convert.ToDateTime(x.ToString()) : DateTime.MinValue);
                        DateTime ydt = (vy != null) ? vy.Exchange.Period.ToDateTime() : ((y != null) ? Convert.ToDateTime(y.ToString()) : DateTime.MinValue);
                        return xdt.CompareTo(ydt);
                    }
                default:
                    return 0;
            }
        }
        int IComparer<IEgdVar>.Compare(IEgdVar x, IEgdVar y)
        {
            return CompareByCriteria(x, y, SortCriteria);
        }
        /// <summary>
        /// Typed twin of the object overload: a null counts as an empty name and offset -1, and
        /// only the speed case still falls back to ToString for values that are not produced
        /// variables.
        /// </summary>
        private int CompareByCriteria(IEgdVar x, IEgdVar y, SortBy sc)
        {
            switch (sc)
            {
                case SortBy.Name:
                    {
                        string xname = (x != null) ? x.Name : string.Empty;
                        string yname = (y != null) ? y.Name : string.Empty;
                        int r = string.Compare(xname, yname, true);
                        if ((r == 0) && !m_SortingIsForFinding) // sorting for name, secondary key is offset
                        {
                            return CompareByCriteria(x, y, SortBy.Offset);
                        }
                        else
                        {
                            return r;
                        }
                    }
                case SortBy.Offset:
                    {
                        int xoffset = (x != null) ? x.ValueOffset : -1;
                        int yoffset = (y != null) ? y.ValueOffset : -1;
                        int val = xoffset - yoffset;
                        if ((val == 0) && !m_SortingIsForFinding)  // sorting for offset, secondary key is health offset
                        {
                            xoffset = (x != null) ? x.HealthOffset : -1;
                            yoffset = (y != null) ? y.HealthOffset : -1;
                            val = xoffset - yoffset;
                        }
                        return val;
                    }
                case SortBy.Speed:
                    {
                        IEgdProducerVar vx = x as IEgdProducerVar;
                        IEgdProducerVar vy = y as IEgdProducerVar;
                        DateTime xdt = (vx != null) ? vx.Exchange.Period.ToDateTime() : ((x != null) ? Convert.ToDateTime(x.ToString()) : DateTime.MinValue);
                        DateTime ydt = (vy != null) ? vy.Exchange.Period.ToDateTime() : ((y != null) ? Convert.ToDateTime(y.ToString()) : DateTime.MinValue);
                        return xdt.CompareTo(ydt);
                    }
                default:
                    return 0;
            }
        }
        /// <summary>
        /// This is the comparer List&lt;EgdProducerVar&gt;.Sort calls from SortVariables.
        /// </summary>
        int IComparer<EgdProducerVar>.Compare(EgdProducerVar x, EgdProducerVar y)
        {
            return CompareByCriteria(x, y, SortCriteria);
        }
    }
    #endregion
    #region DestinationsSort
    /// <summary>
    /// Orders destinations by host name followed by IP address, joined and compared ignoring case,
    /// matching EgdProducerDestination.CompareTo; arguments that are not destinations make the
    /// casts throw.
    /// </summary>
    public class DestinationsSort : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            IEgdProducerDestination xdest = (IEgdProducerDestination)x;
            IEgdProducerDestination ydest = (IEgdProducerDestination)y;
            return string.Compare(xdest.HostName + xdest.IPAddress, ydest.HostName + ydest.IPAddress, true);
        }

    }
    #endregion
}
