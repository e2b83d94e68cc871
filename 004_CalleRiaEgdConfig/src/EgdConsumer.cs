using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using QuataTro.Util;
using QuataTro.Automation;
using CalleRia.EgdConfig;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// EGD Consumer Implementation.  Configures EGD Consumers in a .Net Environment.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("EgdConsumer Name={Name} ProducerId={ProducerId} CfgSecs={ConfigTime.Seconds}")]
    public class EgdConsumer : EgdUdpIpNode, IEgdConsumer, IXmlAble, ICsvAble
    {
        /// <summary>
        /// defines the name for the XML Tag which will lead to data elements of the EgdConsumer class.
        /// </summary>
        public const string XmlElementName = "Consumer";
        private EgdTimeSpec m_ConfigTime;
        /// <summary>
        /// Keyed by Producer ID, so a consumer holds at most one required producer per ID.
        /// </summary>
        private Dictionary<uint, IEgdRequiredProducer> m_RequiredProducers;
        private ICsvColumnDescriptor m_CsvColumnDescriptor;

        /// <summary>
        /// This value is only held in memory. It is neither exported nor compared.
        /// </summary>
        private string m_RequiredProducerToLoad = null;

        /// <summary>
        /// Constructor for an EgdConsumer instance.
        /// </summary>
        public EgdConsumer()
            : base()
        {
            m_ConfigTime = new EgdTimeSpec();
            m_RequiredProducers = new Dictionary<uint, IEgdRequiredProducer>();
        }

        /// <summary>
        /// Returns a copy of the consumer which has been unbound from anything.
        /// </summary>
        /// <returns>The unbound copy.</returns>
        internal EgdConsumer CreateUnboundCopy()
        {
            EgdConsumer c = new EgdConsumer();
            // Required producers are left out of this copy and added one by one below as unbound
            // copies.
            c.Copy(this, false, false, false);
            foreach (EgdRequiredProducer rp in m_RequiredProducers.Values)
            {
                // Each required producer is copied without its bindings and stored under the same
                // Producer ID, so the copy has the same keys as this consumer.
                EgdRequiredProducer co = rp.CreateUnboundCopy(c, rp.ProducerId);
                c.m_RequiredProducers.Add(rp.ProducerId, co);
            }
            return c;
        }

        /// <summary>
        /// Sets the state of this consumer object to that of the specified consumer.
        /// </summary>
        /// <param name="other">EGD Consumer object to copy.</param>
        /// <param name="copyReqdProducers">Whether the required producers are copied as well.</param>
        /// <param name="copyUnboundVariables">Whether the unbound variables of the required producers are copied.</param>
        /// <param name="copyExchanges">Whether the exchanges of the required producers are copied.</param>
        public void Copy(IEgdConsumer other, bool copyReqdProducers, bool copyUnboundVariables, bool copyExchanges)
        {
            base.Copy(other);
            this.Name = other.Name;
            this.ProducerId = other.ProducerId;
            // A new time spec is created so the two consumers never share one instance.
            this.ConfigTime = new EgdTimeSpec(other.ConfigTime);
            this.m_IPAddresses.Copy(other.IPAddresses);
            if (copyReqdProducers)
            {
                foreach (IEgdRequiredProducer iRp in other.RequiredProducers)
                {
                    // AddRequiredProducer returns any existing producer with that ID. Copying into
                    // a consumer that already has producers therefore merges into them rather than
                    // duplicating.
                    EgdRequiredProducer rp = this.AddRequiredProducer(iRp.ProducerId) as EgdRequiredProducer;
                    if (rp != null)
                        rp.Copy(iRp, copyUnboundVariables, copyExchanges);
                }
            }
        }

        /// <summary>
        /// Gets or sets the configuration time of this consumer.
        /// </summary>
        public IEgdTimeSpec ConfigTime
        {
            get { return this.m_ConfigTime; }
            // The stored spec is always a new instance, so later changes to the caller's object do
            // not reach this consumer. A null value throws on property access.
            set { this.m_ConfigTime = new EgdTimeSpec(value.Seconds, value.Nanoseconds); }
        }


        /// <summary>
        /// Gets an array of required producers which represents what this consumer wants exchanges from.  (In other words, this is the list of Producers whose Exchanges this object can bind to.)
        /// </summary>
        /// <remarks><para>May not contain anything (if not specified in configuration data file).</para></remarks>
        public IEgdRequiredProducer[] RequiredProducers
        {
            get
            {
                // The array is a snapshot. Adding to or removing from it does not affect this
                // consumer.
                IEgdRequiredProducer[] rps = new EgdRequiredProducer[m_RequiredProducers.Count];
                m_RequiredProducers.Values.CopyTo(rps, 0);
                return rps;
            }
        }

        /// <summary>
        /// Gets an array of required producers which represents what this consumer wants exchanges from.  (In other words, this is the list of Producers whose Exchanges this object can bind to.)
        /// </summary>
        /// <remarks><para>May not contain anything (if not specified in configuration data file).</para></remarks>
        public IEnumerable<IEgdRequiredProducer> RequiredProducersEnumerable
        {
            get
            {
                // This is a live view of the dictionary. Adding or removing required producers
                // while enumerating it throws InvalidOperationException.
                return m_RequiredProducers.Values;
            }
        }

        /// <summary>
        /// Gets the number of required produces this consumer has.
        /// </summary>
        public int RequiredProducersCount
        {
            get { return m_RequiredProducers.Count; }
        }

        /// <summary>
        /// Gets or sets the Producer Id to search for when importing XML data for an Egd Consumer.
        /// </summary>
        /// <remarks>This is an optional feature which is not stored.</remarks>
        public string RequiredProducerToLoad
        {
            get { return m_RequiredProducerToLoad; }
            set { m_RequiredProducerToLoad = value; }
        }

        void WalkRequiredProducers(EgdDocumentDifferencesCollection dc, string context, EgdConsumer obj1, EgdConsumer obj2, bool swapcontext)
        {
            EgdRequiredProducer rp2;
            List<IEgdRequiredProducer> prs = new List<IEgdRequiredProducer>(obj1.m_RequiredProducers.Values);
            prs.Sort(new RequiredProducersSort());

            foreach (EgdRequiredProducer rp1 in prs)
            {
                rp2 = (EgdRequiredProducer)obj2.FindRequiredProducer(rp1.ProducerId);
                if (rp2 == null)
                {
                    if (!swapcontext)
                    {
                        dc.Add(new EgdDocumentDifferencesValue("RequiredProducer", context, "RequiredProducer", rp1.ProducerId.ToString(), "Not Found"));
                    }
                    else
                    {
                        dc.Add(new EgdDocumentDifferencesValue("RequiredProducer", context, "RequiredProducer", "Not Found", rp1.ProducerId.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Gets a collection of differrences between this EgdConsumer object and the one passed in.
        /// </summary>
        /// <param name="dc">An EgdDocumentDifferencesCollection used for collecting differrences.</param>
        /// <param name="obj">A EgdConsumer object to test against.</param>
        public void GetDifferences(EgdDocumentDifferencesCollection dc, EgdConsumer obj)
        {
            string c = "ConsumedData.Consumer";
            string el = EgdConsumer.XmlElementName;
            // Names are compared case-insensitively, so a change of case alone is not reported.
            if (string.Compare(this.Name, obj.Name, true) != 0)
            {
                dc.Add(new EgdDocumentDifferencesValue(el, c, "Name", this.Name, obj.Name));
            }
            if (this.ProducerId != obj.ProducerId)
            {
                dc.Add(new EgdDocumentDifferencesValue(el, c, "ProducerId", this.ProducerId.ToString(), obj.ProducerId.ToString()));
            }
            EgdTimeSpec cfgDef = (EgdTimeSpec)this.ConfigTime;
            // The time spec records its own differences in the shared collection.
            cfgDef.GetDifferences(el, false, c, dc, obj.ConfigTime);

            EgdIPAddressCollection ips = (EgdIPAddressCollection)this.IPAddresses;
            ips.GetDifferences("IPAddress", c, dc, (EgdIPAddressCollection)obj.IPAddresses);

            string contextRp = c + ".RequiredProducer";
            //look-up differrences on the basis of Producer Id

            if (this.m_RequiredProducers.Count != obj.m_RequiredProducers.Count)
            {
                dc.Add(new EgdDocumentDifferencesValue("RequiredProducer", contextRp, "Required Producer Count", this.m_RequiredProducers.Count.ToString(),
                                                        obj.m_RequiredProducers.Count.ToString()));
            }

            // The first pass reports producers present here but absent in obj.
            WalkRequiredProducers(dc, contextRp, this, obj, false);
            // The second pass, with the consumer order swapped, reports producers present only in
            // obj. It puts "Not Found" on this side so the old/new columns keep their meaning.
            WalkRequiredProducers(dc, contextRp, obj, this, true);

            EgdRequiredProducer rp2;
            List<IEgdRequiredProducer> prs = new List<IEgdRequiredProducer>(m_RequiredProducers.Values);
            // Sorting by Producer ID makes the differences come out in a stable ascending order,
            // not in dictionary order.
            prs.Sort(new RequiredProducersSort());
            foreach (EgdRequiredProducer rp1 in prs)
            {
                // The context names the specific producer, so nested differences can be traced to
                // it.
                contextRp = c + ".RequiredProducer[ProducerId='" + rp1.ProducerId.ToString() + "']";
                rp2 = (EgdRequiredProducer)obj.FindRequiredProducer(rp1.ProducerId);
                if (rp2 != null)
                {
                    rp1.GetDifferences(contextRp, dc, rp2);
                }
            }
        }

        /// <summary>
        /// Adds a Required Producer to this EgdConsumer object.
        /// </summary>
        /// <param name="producerId">The Producer ID of the new required producer object to add.</param>
        /// <returns>Returns a reference to a <seealso cref="IEgdRequiredProducer">IEgdRequiredProducer</seealso> object which was added, or the existing one with the same Producer ID.</returns>
        /// <exception>General exceptions.</exception>
        public IEgdRequiredProducer AddRequiredProducer(uint producerId)
        {
            // Adding an ID that already exists returns the existing producer unchanged, so the
            // call can be repeated safely.
            IEgdRequiredProducer p = this.FindRequiredProducer(producerId);
            if (p != null)
                return p;

            EgdRequiredProducer req = new EgdRequiredProducer(this, producerId);
            m_RequiredProducers.Add(producerId, req);
            return req;
        }

        /// <summary>
        /// Adds a Required Producer to this EgdConsumer object.
        /// </summary>
        /// <param name="reqProd">The IEgdRequiredProducer object which is to be added.</param>
        /// <returns>Returns the required producer.</returns>
        /// <remarks>This method preserves the RequiredProducer object and any bindings or exchanges it might have.</remarks>
        /// <exception>General exceptions.</exception>
        public IEgdRequiredProducer AddRequiredProducer(IEgdRequiredProducer reqProd)
        {
            // must do this first to properly 'unbind' RPCollection and the object itself.
            if (m_RequiredProducers.ContainsKey(reqProd.ProducerId))
                m_RequiredProducers.Remove(reqProd.ProducerId);
            // An existing producer with the same ID is replaced by the given object, along with
            // its bindings and exchanges.
            m_RequiredProducers.Add(reqProd.ProducerId, reqProd);
            return reqProd;
        }

        /// <summary>
        /// Returns the specified index required produer object.
        /// </summary>
        /// <param name="producerId">The Producer ID of the required producer object being searched for.</param>
        /// <returns>A reference to a <seealso cref="IEgdRequiredProducer">IEgdRequiredProducer</seealso> object.  If not found, returns null.</returns>
        public IEgdRequiredProducer FindRequiredProducer(uint producerId)
        {
            IEgdRequiredProducer rp = null; ;
            // On a miss, TryGetValue leaves rp null, which becomes the "not found" result.
            m_RequiredProducers.TryGetValue(producerId, out rp);
            return rp;
        }
       
        /// <summary>
        /// Returns the specified required producer object.
        /// </summary>
        /// <param name="producerName">The name of the required produeer being searched for.</param>
        /// <returns>A reference to a <seealso cref="IEgdRequiredProducer">IEgdRequiredProducer</seealso> object.  If not found, returns null.</returns>
        public IEgdRequiredProducer FindRequiredProducer(string producerName)
        {
            foreach (IEgdRequiredProducer rp in m_RequiredProducers.Values)
            {
                // The name match is case-insensitive, and the first match in dictionary order
                // wins.
                if (string.Compare(rp.Name, producerName, true) == 0)
                    return rp;
            }
            return null;
        }


        /// <summary>
        /// Deletes an RequiredProducer associated with this EgdConsumer object.
        /// </summary>
        /// <param name="producerId">The ProducerID of the required producer to delete.</param>
        public void RemoveRequiredProducer(uint producerId)
        {
            IEgdRequiredProducer rp = FindRequiredProducer(producerId);
            if (rp != null)
            {

                // Must remove vars first
                System.Collections.ArrayList vars = new System.Collections.ArrayList();
                // Variables are copied to a separate list first, because removing them while
                // enumerating the live collection would invalidate the enumerator.
                foreach (IEgdConsumedVar cr in rp.UnboundVars)
                    vars.Add(cr);
                foreach (IEgdConsumedVar v in vars)
                    rp.UnboundVars.RemoveVar(v);
                // now get rid of exchanges
                System.Collections.ArrayList exchs = new System.Collections.ArrayList();

                // Exchanges are snapshotted for the same reason before being removed.
                foreach (IEgdConsumedExchg cr in rp.ConsumedExchanges)
                    exchs.Add(cr);
                foreach (IEgdConsumedExchg er in exchs)
                    rp.RemoveExchange(er.ExchangeId, false);

                // now remove the Provider
                m_RequiredProducers.Remove(rp.ProducerId);
            }
        }

        /// <summary>
        /// Deletes all of the Required Producers from this EgdConsumer.
        /// </summary>
        public void RemoveRequiredProducers()
        {
            // Producers are dropped without removing their variables or exchanges one by one,
            // unlike RemoveRequiredProducer.
            if (this.RequiredProducersCount > 0)
                m_RequiredProducers.Clear();
        }

        /// <summary>
        /// Performs no operation; the required producers are kept keyed by Producer ID.
        /// </summary>
        public void SortRequiredProducers()
        {
        }

        /// <summary>
        /// Finds the consumed variables with the specified name in the specified required producer.
        /// </summary>
        /// <param name="producerId">The Producer ID of the required producer to search.</param>
        /// <param name="varName">The name of the variable being searched for.</param>
        /// <returns>The matching consumed variables, or null if the required producer is not found.</returns>
        public IEgdConsumedVar[] FindConsumedVar(uint producerId, string varName)
        {
            IEgdRequiredProducer rp = FindRequiredProducer(producerId);
            if (rp == null)
                return null;
            // Returns null when the producer is missing, and otherwise whatever array that
            // producer returns.
            return rp.FindConsumedVar(varName);
        }

        /// <summary>
        /// Gets the consumed variables of all required producers of this consumer.
        /// </summary>
        public IEgdConsumedVar[] ConsumedVars
        {
            get
            {
                List<IEgdConsumedVar> vars = new List<IEgdConsumedVar>();
                foreach (IEgdRequiredProducer rp in m_RequiredProducers.Values)
                {
                    // Variables are concatenated producer by producer in dictionary order.
                    IEgdConsumedVar[] vs = rp.ConsumedVars;
                    vars.AddRange(vs);
                }
                return vars.ToArray();
            }
        }

        /// <summary>
        /// Validates the EgdConsumer object.
        /// </summary>
        /// <param name="errors">Collection of IXValidator error messages.</param>
        /// <param name="recurse">flag to indicate if child EgdConsumedVar objects (and others in the EGD hierarchy) should be checked</param>
        public void Validate(ArrayList errors, bool recurse)
        {
            // The Producer ID, name and every address are checked even when recurse is false. Only
            // the child producers are governed by recurse.
            ValidateMethods.ID(this.ProducerId, false, "ProducerID", EgdConsumer.XmlElementName, errors);
            ValidateMethods.Name(this.Name, "Name", EgdConsumer.XmlElementName, errors);
            foreach (EgdIPAddress ipa in this.m_IPAddresses)
                ipa.Validate("Consumer.IPAddress", errors, this.ProducerId, 0);
            // A consumer with no IP address is reported as an error. At least one is expected.
            if (this.m_IPAddresses.Count == 0)
                errors.Add(new EgdValidationResult(true, string.Format(EgdCoeConfigResources.ErrorMsgXML_OneItemExpected, "IPAddress", EgdConsumer.XmlElementName, this.Name, this.ProducerId.ToString())));
            foreach (EgdRequiredProducer rp in m_RequiredProducers.Values)
            {
                rp.Validate(errors, recurse);
            }
        }

        /// <summary>
        /// Returns the girth (broadcast, multicast or unicast) of the producer destination (unicast or multicast).
        /// </summary>
        /// <param name="producerDest">EGD Destination object to test.</param>
        /// <returns>Returns the girth of the destination address specified.</returns>
        public EgdDestinationGirth GetDestinationGirth(IEgdProducerDestination producerDest)
        {
            // An unparsable destination address makes Parse throw here, because this call is
            // outside the try block.
            IPAddressEx dest = IPAddressEx.Parse(producerDest.IPAddress);
            // Multicast is decided from the destination alone, before any local subnet is
            // examined.
            if (SocketUtil.IsMulticastAddress(dest))
                return EgdDestinationGirth.Multicast;
            // Is this address local (for broadcast)?
            foreach (IEgdIPAddress ipa in this.IPAddresses)
            {
                try
                {
                    // A local address or mask that fails to parse is skipped, so one bad entry
                    // does not stop the others from being tested.
                    if (SocketUtil.IsBroadcast(dest, IPAddressEx.Parse(ipa.Address), IPAddressEx.Parse(ipa.SubnetMask)))
                        return EgdDestinationGirth.Broadcast;
                }
                catch (Exception)
                {
                }
            }
            // A unicast destination that is not the broadcast address of any local subnet counts
            // as Unicast.
            return EgdDestinationGirth.Unicast;
        }


        /// <summary>
        /// Imports the unique XML attributes from an EgdConsumer XML element.
        /// </summary>
        /// <param name="reader">IXmlTextReaderEx object positioned at the EgdConsumer element.</param>
        /// <returns>A reference to an imported EGDConsumer.</returns>
        /// <exception>Exceptions thrown by the XmlReaders are passed on.</exception>
        public object ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            this.Name = reader.AttrToString("Name");
            this.ProducerId = reader.AttrToUInt32("ProducerId");
            // Both time attributes are optional. When one is absent, the current value is kept,
            // which is zero on a new consumer.
            if (reader.HasAttribute("ConfigTimeSecs"))
                this.ConfigTime.Seconds = reader.AttrToUInt32("ConfigTimeSecs");
            if (reader.HasAttribute("ConfigTimeNSecs"))
                this.ConfigTime.Nanoseconds = reader.AttrToInt32("ConfigTimeNSecs");
            return this;
        }


        /// <summary>
        /// Imports a consumer element by name from the specified XmlTextReader only to extract the attrs of the element.
        /// </summary>
        /// <param name="reader">XmlTextReader positioned at the EgdConsumer element.</param>
        /// <returns>Returns a EgdConsumer with the unique attributes imported.</returns>
        /// <remarks><para>Unlike the other "ImportXml" methods which promote the XR to the next element so any subsequent calls are context sensitive, this method does not advance the
        /// XR.  So multiple calls to this method will return the imported information from the element the reader is currently positioned on.</para></remarks>
        public object ImportHeaderFromXml(IXmlTextReaderEx reader)
        {
            return ImportXmlAttributes(reader);
        }

        /// <summary>
        /// Imports a consumer element by name from the specified XmlTextReader.
        /// </summary>
        /// <param name="reader">XmlTextReader positioned at the EgdConsumer element.</param>
        /// <returns>Returns a EgdConsumer with the imported sub-elements.</returns>
        public object ImportXml(IXmlTextReaderEx reader)
        {
            ImportXmlAttributes(reader);
            for (string childName = reader.FirstChild(); childName != null; childName = reader.NextChild())
            {
                if (childName == "IPAddress")
                {
                    EgdIPAddress ipa = new EgdIPAddress();
                    reader.Import(ipa);
                    m_IPAddresses.Add(ipa);
                }
                else if (childName == "RequiredProducer")
                {
                    // The Producer ID 0 is only a placeholder until the import reads the real ID
                    // from the element.
                    EgdRequiredProducer rp = new EgdRequiredProducer(this, 0);
                    reader.Import(rp);
                    // the first required producer with a given Producer ID wins
                    if (!m_RequiredProducers.ContainsKey(rp.ProducerId))
                        m_RequiredProducers.Add(rp.ProducerId, rp);
                }
                else if (!base.ImportXmlElement(reader))
                {
                    // Children handled neither here nor by the base class are skipped, so unknown
                    // elements do not stop the import.
                    reader.SkipUnrecognizedElement();
                }
            }
            return this;
        }

        /// <summary>
        /// Exports the state of this EgdConsumer object to the specified XmlTextWriterEx.
        /// </summary>
        /// <param name="writer">XmlTextWriterEx to export the state of this EgdConsumer to.</param>
        /// <exception>Various XML, IO exceptions</exception>
        public void ExportXml(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", this.Name);
            writer.WriteAttr("ProducerId", this.ProducerId);
            writer.WriteAttr("ConfigTimeSecs", this.ConfigTime.Seconds);
            // Zero nanoseconds are left out. On import, the missing attribute leaves nanoseconds
            // at their current value.
            if (this.ConfigTime.Nanoseconds != 0)
                writer.WriteAttr("ConfigTimeNSecs", this.ConfigTime.Nanoseconds);
            // Base-class attributes are written after this class's attributes and before any child
            // element. Attributes cannot follow child elements in XML.
            ExportXmlAttributes(writer);
            foreach (EgdIPAddress d in this.m_IPAddresses)
                writer.Export(d, "IPAddress");
            foreach (EgdRequiredProducer cr in m_RequiredProducers.Values)
                writer.Export(cr, "RequiredProducer");
            // Base-class elements come last, after the IP addresses and required producers.
            ExportXmlElements(writer);
        }

        /// <summary>
        /// Converts CSV data into an instance of an EgdConsumer.
        /// </summary>
        /// <param name="csvData">A CsvData object containing the imported data.</param>
        /// <param name="errorHandler">The method to call when an error is encountered.</param>
        /// <returns>An EgdConsumer object imported from the CSV data.</returns>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            /* 
             * Read fields in this object 1st ...
             */
            object item = CsvFileUtility.ReadCsvColumnItem("ConsName", csvData, 0, typeof(String), errorHandler, this);
            // A value that is null or of another type leaves the current property unchanged. Any
            // error is left to the column reader and handler.
            if (item != null && item.GetType() == typeof(String))
            {
                this.Name = (String)item;
            }
            item = CsvFileUtility.ReadCsvColumnItem("ConsConfigTimeSeconds", csvData, 0, typeof(UInt32), errorHandler, this);
            if (item != null && item.GetType() == typeof(UInt32))
            {
                this.ConfigTime.Seconds = (UInt32)item;
            }
            item = CsvFileUtility.ReadCsvColumnItem("ConsConfigTimeNanoSeconds", csvData, 0, typeof(Int32), errorHandler, this);
            if (item != null && item.GetType() == typeof(Int32))
            {
                this.ConfigTime.Nanoseconds = (Int32)item;
            }
            item = CsvFileUtility.ReadCsvColumnItem("ProducerId", csvData, 0, typeof(UInt32), errorHandler, this);
            if (item != null && item.GetType() == typeof(UInt32))
            {
                this.ProducerId = (UInt32)item;
            }
            int ipCount = 0;
            string columnName = "ConsIPAddress" + ipCount;
            item = CsvFileUtility.ReadCsvColumnItem(columnName, csvData, 0, typeof(String), errorHandler, this);
            // Addresses are read from ConsIPAddress0, ConsIPAddress1, and so on. Reading stops at
            // the first missing or non-string column, so a gap ends the list.
            while (item != null && item.GetType() == typeof(String))
            {
                /*
                 * Although not coded this generically, for the case of Ip Address Collection, we don't have
                 * a 1 csv -to-1 obj relationship. The Add method of the collection class will throw an exception
                 * on duplicate items ...
                 */                
                try
                {
                    // A duplicate address throws here. With a handler, the error is reported and
                    // reading moves on to the next column.
                    this.IPAddresses.Add("",((string)item));
                }
                catch (Exception ex)
                {
                    if (errorHandler != null)
                    {
                        errorHandler(this, new CsvErrorEventArgs(this, ex.Message, CsvErrorType.DataImport,
                            csvData.LineNumber(0), csvData.ColumnNumber(columnName), columnName, item.ToString()));
                    }
                    else
                    {
                        // With no handler, the original exception propagates and the rest of the
                        // import stops.
                        throw;
                    }
                }
                ipCount++;
                columnName = "ConsIPAddress" + ipCount;
                item = CsvFileUtility.ReadCsvColumnItem(columnName, csvData, 0, typeof(String), errorHandler, this);
            }

            /*
             * Now process child collection of required producers ...
             */

            ICsvColumnDescriptor cd = null;
            if (this.RequiredProducersCount > 0)
            {
                ICsvAble cba = this.RequiredProducers[0] as ICsvAble;
                if (cba != null)
                {
                    cd = cba.CsvColumnDescriptor;
                }
                else
                {
                    // A throwaway required producer with Producer ID 1 serves only to obtain the
                    // column descriptor for required-producer rows.
                    EgdRequiredProducer ep = new EgdRequiredProducer(this, 1);
                    cd = ep.CsvColumnDescriptor;
                }
            }
            else
            {
                EgdRequiredProducer ep = new EgdRequiredProducer(this, 1);
                cd = ep.CsvColumnDescriptor;
            }

            // Without the required-producer key column, the data holds no required producers. The
            // consumer fields read above are kept.
            if (csvData.Contains(cd.PrimaryKeyColumnName) == false)
            {
                // graceful return here ...
                return this;
            }

            // Every row is visited. A row with a valid Producer ID either updates the existing
            // required producer with that ID or adds a new one, so repeated IDs across rows merge
            // into one producer.
            csvData.Index = 0;
            while (csvData.Index < csvData.MaxDataCount)
            {
                UInt32 pid = 0;
                item = CsvFileUtility.ReadCsvColumnItem(cd.PrimaryKeyColumnName, csvData, csvData.Index, typeof(UInt32), errorHandler, this);
                // A row whose key is missing or not a UInt32 is skipped without adding a producer.
                if (item != null && item.GetType() == typeof(UInt32))
                {
                    pid = (UInt32)item;
                    // make sure we don't add duplicates
                    EgdRequiredProducer epTemp = null;
                    EgdRequiredProducer ep;
                    foreach (IEgdRequiredProducer ieptemp in this.RequiredProducers)
                    {
                        ep = (EgdRequiredProducer)ieptemp;
                        if (ep.ProducerId == pid)
                        {
                            epTemp = ep;
                            break;
                        }
                    }
                    if (epTemp == null)
                        epTemp = (EgdRequiredProducer)this.AddRequiredProducer(pid);
                    epTemp.CsvToObject(csvData, errorHandler);
                }
                csvData.Index = csvData.Index + 1;
            }
            return this;
        }

        /// <summary>
        /// Obtains CSV data (as a CsvData object) from an instance of an EgdConsumer.
        /// </summary>
        /// <param name="columnNames">The names of the columns the caller wishes to export. Null or an empty list should export all columns.</param>
        /// <remarks>May return null.</remarks>
        /// <returns>ICsvData object holding CSV data.</returns>
        public ICsvData GetCsvData(string[] columnNames)
        {
            System.Collections.Specialized.StringCollection sc = new System.Collections.Specialized.StringCollection();
            // A null or empty list exports every column in the descriptor.
            if (columnNames == null || columnNames.Length == 0)
                sc.AddRange(CsvColumnDescriptor.AllColumnNames);
            else
                sc.AddRange(columnNames);

            ICsvData csvData = new CsvData();

            // do this 1st ...
            ICsvColumn cc;
            if (sc.Contains("ConsName"))
            {
                cc = new CsvColumn("ConsName");
                cc.ColumnValues.Add(this.Name);
                csvData.Add(cc);
            }

            if (sc.Contains("ConsConfigTimeSeconds"))
            {
                cc = new CsvColumn("ConsConfigTimeSeconds");
                string s = XmlWriteUty.ConvertToAttrString(this.ConfigTime.Seconds);
                cc.ColumnValues.Add(s);
                csvData.Add(cc);
            }

            if (sc.Contains("ConsConfigTimeNanoSeconds"))
            {
                cc = new CsvColumn("ConsConfigTimeNanoSeconds");
                string s = XmlWriteUty.ConvertToAttrString(this.ConfigTime.Nanoseconds);
                cc.ColumnValues.Add(s);
                csvData.Add(cc);
            }

            if (sc.Contains("ProducerId"))
            {
                cc = new CsvColumn("ProducerId");
                string s = XmlWriteUty.ConvertToAttrString(this.ProducerId);
                cc.ColumnValues.Add(s);
                csvData.Add(cc);
            }

            /*
             * Get the IP Addresses ...
             */

            // must collect all data BEFORE parsing any from any child object
            // or all hell breaks lose with respect to columns being mixed
            // (and/or even populated by the wrong data elements)
            // remember all child objects access/manipulate the same 
            // csv data object ...

            int ipc = 0;
            // IP address columns are gathered in a separate CsvData and appended afterwards. They
            // land after the consumer fields and before any required-producer columns.
            ICsvData csvIpCfgData = new CsvData();
            foreach (IEgdIPAddress ipAddr in this.IPAddresses)
            {
                // Column names are numbered by position in the address collection, even when a
                // column is filtered out. The third address is always "ConsIPAddress2".
                string cname = "ConsIPAddress" + ipc.ToString();
                if (sc.Contains(cname))
                {
                    cc = new CsvColumn(cname);
                    cc.ColumnValues.Add(ipAddr.Address);
                    csvIpCfgData.Add(cc);
                }
                ipc++;
            }
            foreach (string colName in csvIpCfgData.ColumnNames)
            {
                csvData.Add(csvIpCfgData[colName]);
            }

            //Create CSV Data for the Reqd Prod Collection
            int sizeRPColl = this.RequiredProducersCount;
            ICsvData csvRPCfgData = null;
            if (sizeRPColl > 0)
            {
                ICsvAble cba = this.RequiredProducers[0] as ICsvAble;
                // This is the column list the caller asked for, not the filled-in set. Each
                // required producer therefore exports only the requested columns, or all of its
                // own when the list is null or empty.
                csvRPCfgData = cba.GetCsvData(columnNames);
                if (csvRPCfgData.Count > 0)
                {
                    int ii = 0;
                    foreach (IEgdRequiredProducer rp in m_RequiredProducers.Values)
                    {
                        ii++;
                        // The first required producer's data is the base that fixes the column
                        // set. The data of every other producer is appended column by column
                        // beneath it.
                        if (ii != 1)
                        {
                            cba = rp as ICsvAble;
                            ICsvData csvRP = cba.GetCsvData(columnNames);
                            foreach (string colName in csvRPCfgData.ColumnNames)
                            {
                                ICsvColumn col = csvRP[colName];
                                string[] colData;
                                if (col == null)
                                {
                                    // This producer lacks a column that the first producer's data
                                    // has. The column gets empty entries, one per row of this
                                    // producer, so later rows stay aligned with the right column.
                                    colData = new string[csvRP.MaxDataCount];
                                    colData.Initialize();
                                }
                                else
                                {
                                    colData = new string[col.ColumnValues.Count];
                                    csvRP[colName].ColumnValues.CopyTo(colData, 0);
                                }
                                csvRPCfgData[colName].ColumnValues.AddRange(colData);
                            }
                        }
                    }
                }
            }
            if (csvRPCfgData != null)
            {
                //first copy the csv data within the csvRpCfgData to the final collection
                foreach (string colName in csvRPCfgData.ColumnNames)
                {
                    csvData.Add(csvRPCfgData[colName]);
                } 
            }

            //now walk the full column names list if supplied and create empty columns
            //if they don't exist from any of the above steps
            if (columnNames != null)
            {
                // A requested column that nothing produced still appears, with one empty value.
                // The padding step below then repeats that empty value.
                foreach (string c in columnNames)
                {
                    if (!csvData.Contains(c))
                    {
                        ICsvColumn col = csvData.Add(c);
                        col.ColumnValues.Add("");
                    }
                }
            }
            // Consumer-level columns hold one value, but each required producer can add several
            // rows. Any column shorter than the row count repeats its first value. For example, 5
            // required-producer rows turn a one-value "ConsName" column into 5 identical entries,
            // so every row carries the consumer fields.
            int cSize = (csvRPCfgData != null) ? csvRPCfgData.MaxDataCount : 1;
            for (int i = 1; i < cSize ; i++)
            {
                foreach (string colName in csvData.ColumnNames)
                {
                    ICsvColumn col = csvData[colName];
                    if (i >= col.ColumnValues.Count)
                        col.ColumnValues.Add(col.ColumnValues[0]);
                }
            }
            return csvData;
        }

        /// <summary>
        /// Gets the column descriptor that describes the columns of data that can be 
        /// exported for this configuration item.
        /// </summary>
        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                // The descriptor is built once and cached. The number of ConsIPAddress columns,
                // and whether child columns are included, reflect the state at the first call.
                // Addresses or producers added later do not change it.
                if (m_CsvColumnDescriptor == null)
                {
                    ArrayList al = new ArrayList();
                    al.Add("ConsName");
                    al.Add("ConsConfigTimeSeconds");
                    al.Add("ConsConfigTimeNanoSeconds");
                    al.Add("ProducerId");
                    for (int i = 0; i < this.IPAddresses.Count; i++)
                    {
                        al.Add("ConsIPAddress" + i.ToString());
                    }

                    string[] colNames = new string[al.Count];
                    al.CopyTo(colNames);
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("ProducerId", colNames);
                    // Child column names are taken only from the first required producer. With no
                    // required producers, only the consumer columns are described.
                    if (this.RequiredProducersCount > 0)
                    {
                        ICsvAble cba = this.RequiredProducers[0] as ICsvAble;
                        if (cba != null)
                        {
                            m_CsvColumnDescriptor.AddChildColumnNames(cba.CsvColumnDescriptor.AllColumnNames);
                        }
                    }
                }
                return m_CsvColumnDescriptor;
            }
        }                

        internal void ReplaceRequiredProducer(IEgdRequiredProducer replacement)
        {
            // must do this first to properly 'unbind' RPCollection and the object itself.
            if (m_RequiredProducers.ContainsKey(replacement.ProducerId))
                m_RequiredProducers.Remove(replacement.ProducerId);
            m_RequiredProducers.Add(replacement.ProducerId, replacement);
        }
    }

    /// <summary>
    /// Required producer id sort class.
    /// </summary>
    public class RequiredProducersSort : IComparer<IEgdRequiredProducer>
    {
        public int Compare(IEgdRequiredProducer rp1, IEgdRequiredProducer rp2)
        {
            // A null producer sorts as Producer ID 0.
            uint v1 = rp1 == null ? 0 : rp1.ProducerId;
            uint v2 = rp2 == null ? 0 : rp2.ProducerId;

            // Values are compared directly instead of subtracted. Subtracting one uint from
            // another could wrap around and give the wrong sign.
            if (v1 < v2)
                return -1;
            else if (v1 == v2)
                return 0;
            return 1;
        }
    }
}
