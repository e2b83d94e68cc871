/*
 * Holds one EGD producer's configuration: its name, producer id, configuration time, IP addresses
 * and a list of exchanges, plus a case-insensitive index from variable name to the variables that
 * share that name. Exchanges enter through AddExchange, ExtendPage, Copy, XML import or CSV
 * import, and the internal OnAddVar and OnRemoveVar hooks keep the name index in step with their
 * variables. Validate and GetDifferences read both the exchange list and the index, and hand
 * exchange-level work to each EgdProducerExchange. XML and CSV import and export go through the
 * same fields, and XML export first folds the BrabeLorProducerInfo object into the config
 * extensions so that it is written out with them.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Specialized;
using EgdCfgClientLibrary;
using QuataTro.Util;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Represents an EGD Producer to refer to an exchange.
	/// </summary>
	[DebuggerDisplay("EgdProducer Name={Name} ProducerId={ProducerId} CfgSecs={ConfigTime.Seconds}")]
	public class EgdProducer : EgdUdpIpNode, IEgdProducer, IEgdUdpIpNode, IHasConfigExtensions, IXmlAble, IXmlSerializable, ICsvAble
	{
		/// <summary>
		/// Written as the Pvn attribute on XML export and checked against the attribute on import;
		/// a different value is reported as a validation error, but the import carries on.
		/// </summary>
		public const string Pvn = "1";	// The Protocol Version Number.
			
		/// <summary>
		/// Dictionary of Variable Name (key) and Variable (value) object references for quick lookups.
		/// </summary>
		protected IDictionary m_VarHash;

		/// <summary>
		/// Replaced by a fresh copy whenever ConfigTime is set, so a caller's time object is never
		/// held here; the import code instead changes this instance's fields in place.
		/// </summary>
		protected EgdTimeSpec m_ConfigTime = new EgdTimeSpec();
		/// <summary>
		/// Holds EgdProducerExchange objects in the order they were added, until SortExchanges
		/// reorders them; FindExchange and the CSV import return the first entry with a matching
		/// id.
		/// </summary>
		protected ArrayList m_Exchanges = new ArrayList();


		/// <summary>
		/// Also used as the element label in validation messages and as the type label in
		/// difference entries.
		/// </summary>
		public const string XmlElementName = "Producer";

		/// <summary>
		/// Initializes a new instance of the EgdProducer class.
		/// </summary>
		public EgdProducer()
		{
			// Each value is either one IEgdProducerVar or an ArrayList of every variable sharing
			// that name; keys compare without case, so "Speed" and "SPEED" share one entry.
			m_VarHash = CollectionsUtil.CreateCaseInsensitiveHashtable();
		}
		/// <summary>
		///  Copy an existing producer config object.
		/// </summary>
		public void Copy(IEgdProducer other)
		{

			// Adds to whatever this producer already holds; an incoming exchange id that is
			// already present makes AddExchange throw ConfigStatusException, so copy into a
			// producer that has no exchanges yet.
			Name = other.Name;
			ProducerId = other.ProducerId;
			this.IPAddresses.Copy(other.IPAddresses);
			// Builds a new time object so the two producers never share one.
			this.ConfigTime = new EgdTimeSpec(other.ConfigTime);
			this.ConfigExtensions.Copy(other.ConfigExtensions);

			foreach(IEgdProducerExchange exch in other.Exchanges)
			{
				// The cast holds because the public AddExchange always creates an
				// EgdProducerExchange; Copy is then given the source exchange to fill in the new
				// one.
				EgdProducerExchange newExchange = (EgdProducerExchange)AddExchange(exch.ExchangeId);
				newExchange.Copy((EgdProducerExchange)exch);
			}
		}

		/// <summary>
		///  Copy an existing required producer config object.
		/// </summary>

		public void Copy(IEgdRequiredProducer other)
		{

			// Builds one producer exchange per consumed exchange of the required producer, keeping
			// each exchange id; a repeated id throws just as in the other Copy overload.
			Name = other.Name;
			ProducerId = other.ProducerId;
			this.IPAddresses.Copy(other.IPAddresses);
			this.ConfigExtensions.Copy(other.ConfigExtensions);

			foreach(IEgdConsumedExchg exch in other.ConsumedExchanges)
			{
				EgdProducerExchange newExchange = (EgdProducerExchange)AddExchange(exch.ExchangeId);
				newExchange.Copy((EgdConsumedExchg)exch);
			}

		}

		internal IDictionary  VarHash {get {return m_VarHash;}}

	
		/// <summary>
		/// Add an exchange in the producer section.
		/// </summary>
		/// <param name="exchangeId">The exchange-id associated with the page.</param>
		/// <returns>The IEgdProducerExchange object that was added.</returns>
		/// <exception cref="ConfigStatusException">ConfigStatusException if the exchange-id is already defined in the producer.</exception>
		public IEgdProducerExchange AddExchange(uint exchangeId)
		{
			// A linear search, so an id already in use is rejected with
			// ConfigErrDuplicateExchange, and the message carries the id and this producer's name.
			if (FindExchange(exchangeId) != null)
			{
				ConfigStatus cs  = new ConfigStatus(ConfigStatusCode.ConfigErrDuplicateExchange
                    , EgdCoeConfigResources.ErrorMsg_INVALID_EXCHANGE_ID_DuplicateExchange
					, exchangeId, this.Name);

				throw new ConfigStatusException(cs);
			}

			// The new exchange is given this producer as its owner, and the producer keeps it in
			// m_Exchanges.
			EgdProducerExchange exchange = new EgdProducerExchange(this,exchangeId);
			m_Exchanges.Add(exchange);

			return exchange;
		}

		/// <summary>
		/// Extend an exchange to a new page number.
		/// </summary>
		/// <param name="exchangeId">The exchange-id of the new page.</param>
		public IEgdProducerExchange ExtendPage (uint exchangeId, IEgdProducerExchange exch)
		{
			// The new page goes in under its own exchange id and then takes its page settings from
			// exch, so an id already in use throws exactly as in AddExchange.
			EgdProducerExchange newExch = (EgdProducerExchange)AddExchange(exchangeId);
			newExch.SetPageProperties(exch);
			return newExch;
		}

		/// <summary>Add the exchange object to the list.</summary>
		/// <param name="exchange"></param>
		private void AddExchange(EgdProducerExchange exchange)
		{
			// Appends without the duplicate-id check of the public overload; ImportXml uses it for
			// exchanges that were built while reading the file.
			m_Exchanges.Add(exchange);
		}

		/// <summary>
		/// Find an exchange by the exchange Id.
		/// </summary>
		/// <param name="exchangeId">The exchange id that identifies the producer exchange.</param>
		/// <returns>The IEgdProducerExchange instance that has the requested exchange id.</returns>
		public IEgdProducerExchange FindExchange(uint exchangeId)
		{
			// Returns the first exchange in list order whose id matches, or null when there is
			// none.
			foreach(IEgdProducerExchange  exch in m_Exchanges)
			{
				if (exch.ExchangeId == exchangeId)
				{
					return exch;
				}
			}

			return null;	// Not found.
		}

		/// <summary>
		/// Remove an exchange by the exchange Id.
		/// </summary>
		/// <param name="exchangeId">The exchange id that identifies the producer exchange.</param>
		public void RemoveExchange(uint exchangeId)
		{
			IEgdProducerExchange exch = FindExchange(exchangeId);
			if (exch == null)
			{
				
				return;	// Not found.
			}

			// The exchange's variables are cleared while it is still listed, and only then is the
			// exchange taken off the list; an unknown id does nothing.
			exch.ClearVars();
			m_Exchanges.Remove(exch);
		}
	
		/// <summary>
		/// Gets producer exchanges
		/// </summary>
		public IEgdProducerExchange[] Exchanges
		{
			get
			{
				// Returns a new array on each call, so adding to or removing from it leaves
				// m_Exchanges as it was, though its elements are the live exchange objects.
				IEgdProducerExchange[] exchanges = new EgdProducerExchange[m_Exchanges.Count];
				m_Exchanges.CopyTo(exchanges);
				return exchanges;
			}
		}
		/// <summary>
		/// Sort producer exchanges by exchangeid.
		/// </summary>
		public void SortExchanges()
		{
			// Orders exchanges by ascending ExchangeId, so exports and CSV output follow id order
			// once this has run.
			m_Exchanges.Sort(new ExchangeSort());
		}



		/// <summary>
		/// Gets or sets control signature configuration time. Optional.
		/// </summary>
		/// <remarks>
		/// <p>A set of seconds and nanoseconds combined to enable microsecond or nanosecond time capabilty.</p>
		/// </remarks>
		public IEgdTimeSpec ConfigTime
		{
			get
			{
				return m_ConfigTime;
			}

			set
			{
				// Only the seconds and nanoseconds are copied into a new instance, so later
				// changes to value do not reach this producer.
				m_ConfigTime = new EgdTimeSpec(value.Seconds, value.Nanoseconds);
			}
		}

		/// <summary>Update the var hash when a new variable is added.</summary>
		internal void OnAddVar(IEgdProducerVar var)
		{
			// Example: adding "Temp" from exchange 1 stores the variable itself; adding "TEMP"
			// from exchange 2 finds that entry and swaps it for a two-item ArrayList; a third
			// "temp" is simply appended to that list.
			object o = m_VarHash[var.Name];

			if (o == null)
			{
				m_VarHash.Add(var.Name, var);
				return;
			}

			// Not null means it is either an IEgdVar, or an ArrayList.
			if (o is ArrayList)
			{
				(o as ArrayList).Add(var);
				return;
			}

			//--------------------------------------
			// We have a single entry in the dictionary
			// but need to add a second one. So, first
			// create an ArrayList.
			//--------------------------------------

			ArrayList list = new ArrayList(2);

			list.Add(o);
			list.Add(var);

			// The single entry is replaced by the list under the same key, so every same-named
			// variable now sits in one place.
			m_VarHash[var.Name] = list;
		}

		/// <summary>Update the var hash when a new variable is removed from the producer.</summary>
		internal void OnRemoveVar( IEgdProducerVar var)
		{
			// Undoes OnAddVar: a single entry removes the key, and a list loses the variable; once
			// one item is left, that item goes back in as a plain entry, so the index keeps the
			// same two shapes that FindVar and Validate expect.
			object o = m_VarHash[var.Name];

			if (o == null)
				return;

			if (o is IEgdProducerVar)
			{
				m_VarHash.Remove(var.Name);
				return;
			}

			ArrayList list = (o as ArrayList);
			list.Remove(var);

			if (list.Count == 1)
			{
				m_VarHash[var.Name] = list[0];
			}


		}

		/// <summary>Find a variable by name. It is caps insensitive.</summary>
		public IEgdProducerVar[] FindVar(String varName)
		{
			// Returns null when no variable has that name, a one-item array for a single entry, or
			// all same-named variables in the order they were added.
			object o = m_VarHash[varName];

			if (o == null)
				return null;

			if (o is IEgdProducerVar)
			{
				IEgdProducerVar[] list = new IEgdProducerVar[1];
				list[0] = o as IEgdProducerVar;
				return list;
			}

			ArrayList arList = o as ArrayList;

			return arList.ToArray(typeof(IEgdProducerVar)) as IEgdProducerVar[];
		}


		/// <summary>Get an array of variables in this producer.</summary>
		public IEgdProducerVar[] Vars
		{
			get
			{
				// Joins each exchange's variables in exchange-list order; same-named variables
				// from different exchanges each appear.
				ArrayList varList = new ArrayList();
				foreach(EgdProducerExchange exchange in m_Exchanges)
				{
					IEgdProducerVar [] vars =  exchange.Vars;
					varList.AddRange(vars);
				}

				return varList.ToArray(typeof(IEgdProducerVar)) as IEgdProducerVar[];
			}
		}

		/// <summary>
		/// Validate the producer reference instance.
		/// </summary>
		/// <param name="errors">An array list of error messages.</param>
		/// <param name="recurse">True if validation should recursively include all variables in the exchange.</param>
		public void Validate(ArrayList errors, bool recurse)
		{
			// Problems are added to errors rather than thrown, so one call gathers every finding
			// for the producer.
			ValidateMethods.Name(Name, "Name", EgdProducer.XmlElementName , errors);
			ValidateMethods.ID(ProducerId, false, "ProducerId", EgdProducer.XmlElementName , errors);
			ValidateMethods.Pvn(EgdProducer.Pvn, errors);

			foreach(EgdIPAddress ipAddress in m_IPAddresses)
			{
				ipAddress.Validate("Producer.IPAddress", errors, ProducerId, 0u); 
			}

			string s;

			// A producer with no IP address is reported, and the message carries the producer's
			// name and id.
			if (m_IPAddresses.Count == 0)
			{
				s = EgdCoeConfigResources.ErrorMsgXML_OneItemExpected;
				errors.Add(new EgdValidationResult(true,String.Format(s, "IPAddress", XmlElementName, Name, ProducerId.ToString() )) );
			}

			// Only names shared by several variables need checking; each later variable is
			// compared with the first in its list, for example A in exchanges 1, 2 and 3 gives the
			// checks 2 against 1 and 3 against 1.
			foreach(object obj in m_VarHash.Values)
			{
				if (obj is IEgdProducerVar)
				{
					continue;
				} 

				ArrayList arList = obj as ArrayList;

				// There might be differences. Verify variables with same name do have same attributes.
				EgdProducerVar var0 = arList[0] as EgdProducerVar;

				for (int idx=1; idx < arList.Count; idx++)
				{
					EgdProducerVar var1 = arList[idx] as EgdProducerVar;

					if (!var1.IsSameVar(var0))
					{
						string  msg = EgdCoeConfigResources.ErrorMsgXML_VarsDifferent;
						errors.Add(new EgdValidationResult(String.Format(msg, var1.Name, var0.Exchange.ExchangeId,
							var1.Exchange.ExchangeId)) );


					}
				}
			}

			// With recurse set, each exchange validates itself and adds to the same errors list.
			if (recurse)
			{
				foreach(EgdProducerExchange exchange in m_Exchanges)
				{
					exchange.Validate(errors, recurse);
				}
			}
		

		}

        /// <summary>
        /// Reports each exchange of producer1 whose id is missing from producer2; swapcontext moves
        /// "Not Found" to the first column so that both calls keep this producer's values first.
        /// Example: this holds {1,2} and obj holds {2,3}; the first call records 1 against "Not
        /// Found", the swapped call records "Not Found" against 3.
        /// </summary>
        private void CompareExchangeLists(EgdDocumentDifferencesCollection dc, string context, EgdProducer producer1, EgdProducer producer2, bool swapcontext)
        {
            for (int i = 0; i < producer1.m_Exchanges.Count; ++i)
            {
                EgdProducerExchange exch1 = (EgdProducerExchange)(producer1.m_Exchanges[i]);
                EgdProducerExchange exch2 = (EgdProducerExchange)(producer2.FindExchange(exch1.ExchangeId));
                if (exch2 == null)
                {
                    if (!swapcontext)
                        dc.Add(new EgdDocumentDifferencesValue("Exchange", context, "ExchangeId", exch1.ExchangeId.ToString(), "Not Found"));
                    else
                        dc.Add(new EgdDocumentDifferencesValue("Exchange", context, "ExchangeId", "Not Found", exch1.ExchangeId.ToString()));
                }
            }
        }



		/// <summary>
		/// Compares the producer fields, then the exchange lists, then every exchange that both
		/// producers share by id; difference entries go into dc, and one signature result per
		/// shared exchange is returned in this producer's list order.
		/// </summary>
		public ICompareSignatureResult[] GetDifferences(EgdDocumentDifferencesCollection dc, EgdProducer obj) 
		{

			String tc = "ProducedData.Producer";
			String t =  EgdProducer.XmlElementName;

            // Names are compared without case, so "Prod1" and "PROD1" count as equal.
            if (String.Compare(Name, obj.Name, true) != 0)
                dc.Add(new EgdDocumentDifferencesValue(t, tc, "Name", Name, obj.Name));
			if (ProducerId != obj.ProducerId)
				dc.Add(new EgdDocumentDifferencesValue(t, tc, "ProducerId", ProducerId.ToString(), obj.ProducerId.ToString()));
			EgdTimeSpec ts = (EgdTimeSpec)ConfigTime;
			ts.GetDifferences(t, false , tc, dc, obj.ConfigTime);
			EgdIPAddressCollection ipcoll = (EgdIPAddressCollection)IPAddresses;
				ipcoll.GetDifferences("IPAddress", tc, dc,
				(EgdIPAddressCollection)(obj.IPAddresses));
            String exchtc = tc + ".Exchange";
            // The count difference is reported on its own, apart from the per-id "Not Found"
            // entries that the two CompareExchangeLists calls below add.
            if (m_Exchanges.Count != obj.m_Exchanges.Count)
                dc.Add(new EgdDocumentDifferencesValue("Exchange", exchtc, "Exchange Count", m_Exchanges.Count.ToString(), obj.m_Exchanges.Count.ToString()));
            CompareExchangeLists(dc, exchtc, this, obj, false);
            CompareExchangeLists(dc, exchtc, obj, this, true);
			ArrayList alsigcom = new ArrayList();
			for (int i = 0; i < m_Exchanges.Count; ++i)
			{
				EgdProducerExchange prodexchg = (EgdProducerExchange)(m_Exchanges[i]);
                // Builds a context path per exchange, for example id 5 gives
                // ProducedData.Producer.Exchange[ExchangeId='5'].
                exchtc = tc + ".Exchange[ExchangeId='" + prodexchg.ExchangeId.ToString() + "']";
				EgdProducerExchange tstexchg = (EgdProducerExchange)(obj.FindExchange(prodexchg.ExchangeId));
				// Exchanges found only in one producer have already been reported as missing, so
				// only shared ids are compared in detail.
				if (tstexchg != null)
				{
					EgdCompareSignatureResult res = prodexchg.GetDifferences(exchtc,dc, tstexchg);
					alsigcom.Add(res);
				}
			}
			ICompareSignatureResult[] retval = (ICompareSignatureResult[])alsigcom.ToArray(typeof(ICompareSignatureResult));
			return retval;
		}


        /// <summary>
        /// Multicast is checked first; otherwise the destination is broadcast if it is the
        /// broadcast address for any of the producer's address and mask pairs, and unicast in every
        /// other case.
        /// </summary>
        public EgdDestinationGirth GetDestinationGirth(IEgdProducerDestination producerDest)
        {
            QuataTro.Util.IPAddressEx destinationIPAddress = QuataTro.Util.IPAddressEx.Parse(producerDest.IPAddress);
            if (QuataTro.Util.SocketUtil.IsMulticastAddress(destinationIPAddress))
                return EgdDestinationGirth.Multicast;

            foreach (IEgdIPAddress ie in (System.Collections.IEnumerable)IPAddresses)
            {
                // A producer entry whose address or mask fails to parse is skipped by the empty
                // catch; a destination address that fails to parse is not caught and propagates.
                try
                {
                    if (QuataTro.Util.SocketUtil.IsBroadcast(destinationIPAddress
                        , QuataTro.Util.IPAddressEx.Parse(ie.Address)
                        , QuataTro.Util.IPAddressEx.Parse(ie.SubnetMask)))
                            return EgdDestinationGirth.Broadcast;
                }
                catch { }
            }
            return EgdDestinationGirth.Unicast;
        }


        public void ImportSummaryInfoFromXml(IXmlTextReaderEx reader)
        {
            // Reads only the producer's own attributes; child elements are left for ImportXml.
            this.Name = reader.AttrToString("Name");

            ProducerId = reader.AttrToUInt32("ProducerId");

            string pvn;
            // A missing Pvn attribute counts as the current version, so older files import without
            // an error.
            if (reader.HasAttribute("Pvn"))
            {
                pvn = reader.AttrToString("Pvn");
                if (pvn != Pvn)
                {
                    reader.ReportValidateError(true, ConfigStatus.Format(EgdCoeConfigResources.ErrorMsgXML_PVN2, pvn));
                }
            }
            else
                pvn = Pvn;

            // Sets the fields of the current ConfigTime object in place rather than replacing it.
            ConfigTime.Seconds = reader.AttrToUInt32("ConfigTimeSecs");

            ConfigTime.Nanoseconds = reader.AttrToInt32("ConfigTimeNSecs");
            // Nanoseconds must lie in 0 to 999,999,999; a value such as 1,000,000,000 is reported
            // and then set to 0, while the seconds stay as read.
            if ((ConfigTime.Nanoseconds < 0) || (ConfigTime.Nanoseconds > 999999999))
            {
                string msg = 
                    ConfigStatus.Format(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeOutOfRange, "ConfigTimeNSecs", 0, 999999999, ConfigTime.Nanoseconds);
                reader.ReportValidateError(true, msg);
                ConfigTime.Nanoseconds=0;
            }
        }


        /// <summary>
        /// Get values from the xml file.
        /// </summary>
        /// <param name="reader">An IXmlTextReaderEx reader.</param>
        public object ImportXml( IXmlTextReaderEx reader)
        {
            // Attributes must be read before the loop moves the reader onto the child elements.
            ImportSummaryInfoFromXml(reader);
            for (string subElementName = reader.FirstChild(); subElementName != null; subElementName = reader.NextChild())
            {
                if (subElementName == "IPAddress")
                {
                    EgdIPAddress ip = new EgdIPAddress();
                    reader.Import(ip);
                    m_IPAddresses.Add(ip);
                }
                else if (subElementName == "Exchange")
                {
                    // The exchange starts with a placeholder id of 0, and its own import fills in
                    // the real id; if the id is still 0 afterwards, the exchange is dropped.
                    var newExch = new EgdProducerExchange(this, 0);
                    newExch = newExch.ImportXml(reader) as EgdProducerExchange;
                    if (newExch != null && newExch.ExchangeId != 0)
                    {
                        AddExchange(newExch);
                    }
                }
                else if (! ImportXmlElement(reader))
                {
                    reader.SkipUnrecognizedElement();
                }
            }

            return this;
        }


        /// <summary>
        ///   Export the object in XML format.
        /// </summary>
        /// <param name="writer">The XML text writer.</param>
        public void ExportXml( IXmlTextWriterEx writer )
        {
            // Updates the producer info extension before anything is written, so the config
            // extensions already hold the current BrabeLorProducerInfo when the base class writes
            // its elements.
            ExportProducerInfoConfigExtension();
            writer.WriteAttr("Name", Name);
            writer.WriteAttr("ProducerId", ProducerId);
            // Always writes this class's constant, whatever Pvn value was read on import.
            writer.WriteAttr("Pvn", Pvn);

            writer.WriteAttr("ConfigTimeSecs", ConfigTime.Seconds);
            writer.WriteAttr("ConfigTimeNSecs", ConfigTime.Nanoseconds);
            base.ExportXmlAttributes(writer);

            foreach(EgdIPAddress ip in m_IPAddresses)
            {
                writer.Export(ip, "IPAddress");
            }

            foreach(EgdProducerExchange exchange in m_Exchanges)
            {
                writer.WriteStartElement("Exchange");
                exchange.ExportXml(writer);
                writer.WriteEndElement();
            }
            base.ExportXmlElements(writer);

        }
        /// <summary>
        /// Producer fields are read from row 0, and each field is set only when the read returns
        /// the expected type, so a blank or bad cell leaves the old value as it was.
        /// </summary>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            
            object value;
            
            value = CsvFileUtility.ReadCsvColumnItem("ProdName", csvData, 0, typeof(string), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(string)))
                Name = (string)value;
            
            value = CsvFileUtility.ReadCsvColumnItem("ProdConfigTimeSeconds", csvData, 0, typeof(uint), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(uint)))
                ConfigTime.Seconds = (uint)value;

            value = CsvFileUtility.ReadCsvColumnItem("ProdConfigTimeNanoSeconds", csvData, 0, typeof(int), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(int)))
                ConfigTime.Nanoseconds = (int)value;

            value = CsvFileUtility.ReadCsvColumnItem("ProducerId", csvData, 0, typeof(uint), errorHandler, this);
            if ((value != null) && (value.GetType() == typeof(uint)))
                ProducerId = (uint)value;


            // IP addresses are read as ProdIPAddress0, ProdIPAddress1 and so on; the loop stops at
            // the first index whose address read does not yield a string.
            int ndx = 0;
            string ipstr = "ProdIPAddress" + ndx.ToString();
            value = CsvFileUtility.ReadCsvColumnItem(ipstr, csvData, 0, typeof(string), errorHandler, this);
            while ((value != null) && (value.GetType() == typeof(string)))
            {
                IEgdIPAddress UDPIPAddress = null;
                try
                {
                    // A bad address goes to errorHandler when there is one and is rethrown
                    // otherwise; after a reported error that index's host, network and mask
                    // columns are skipped.
                    UDPIPAddress = this.IPAddresses.Add("", value as string);
                }
                catch (Exception ex)
                {
                    if (errorHandler != null)
                        errorHandler(this,new CsvErrorEventArgs(this, ex.Message, CsvErrorType.Error, csvData.LineNumber(0), csvData.ColumnNumber(ipstr), ipstr, value.ToString()));
                    else
                        throw;
                }
                
                if (UDPIPAddress != null)
                {
                    String header = "ProdHostName" + ndx.ToString();
                    if (csvData.Contains(header))
                    {
                        value = CsvFileUtility.ReadCsvColumnItem(header, csvData, csvData.Index, typeof(string), errorHandler, this);
                        // Empty strings are ignored, so an empty cell keeps whatever host name the
                        // address already has.
                        if ((value != null) && (value.GetType() == typeof(string)) && (value.ToString() != string.Empty))
                            UDPIPAddress.HostName = value.ToString();
                    }
                    header = "ProdNetworkName" + ndx.ToString();
                    if (csvData.Contains(header))
                    {
                        value = CsvFileUtility.ReadCsvColumnItem(header, csvData, csvData.Index, typeof(string), errorHandler, this);
                        if ((value != null) && (value.GetType() == typeof(string)) && (value.ToString() != string.Empty))
                            UDPIPAddress.NetworkName = value.ToString();

                    }
                    header = "ProdSubnetMask" + ndx.ToString();
                    if (csvData.Contains(header))
                    {
                        value = CsvFileUtility.ReadCsvColumnItem(header, csvData, csvData.Index, typeof(string), errorHandler, this);
                        if ((value != null) && (value.GetType() == typeof(string)) && (value.ToString() != string.Empty))
                        {
                            try
                            {
                                UDPIPAddress.SubnetMask = value.ToString();
                            }
                            catch (Exception ex)
                            {
                                if (errorHandler != null)
                                    errorHandler(this, new CsvErrorEventArgs(this, ex.Message, CsvErrorType.Error, csvData.LineNumber(csvData.Index), csvData.ColumnNumber(header), header, value.ToString()));
                                else
                                    throw;
                            }
                        }
                    }
                }
                ndx += 1;
                ipstr = "ProdIPAddress" + ndx.ToString();
                value = CsvFileUtility.ReadCsvColumnItem(ipstr, csvData, 0, typeof(string), errorHandler, this);
            }


            // The key column name comes from the first exchange's descriptor, or else from a spare
            // EgdProducerExchange built only to supply one.
            ICsvColumnDescriptor exchColumnDescriptor = null;
            if (this.Exchanges.Length > 0)
            {
                ICsvAble exchCsvAble = this.Exchanges[0] as ICsvAble;
                if (exchCsvAble != null)
                    exchColumnDescriptor = exchCsvAble.CsvColumnDescriptor;
                else
                {
                    EgdProducerExchange exch = new EgdProducerExchange(this, 1);
                    exchColumnDescriptor = exch.CsvColumnDescriptor;
                }
            }
            else
            {
                EgdProducerExchange exch = new EgdProducerExchange(this, 1);
                exchColumnDescriptor = exch.CsvColumnDescriptor;
            }

            // Without the exchange key column no exchanges are read; the producer fields set above
            // stay in place, and an error is reported only when errorHandler is given.
            if (csvData.Contains(exchColumnDescriptor.PrimaryKeyColumnName) == false)
            {
                if (errorHandler != null)
                {
                    CsvErrorEventArgs errArgs = new CsvErrorEventArgs(
                        this,
                        string.Format(EgdCoeConfigResources.CsvImportKeyNameNotPresent, exchColumnDescriptor.PrimaryKeyColumnName),
                        CsvErrorType.Error,
                        0,
                        0,
                        "",
                        "");
                    errorHandler(this, errArgs);
                }
                return this;
            }
            // Each row is given to the exchange named in its key column; for example, rows with
            // ids 1, 1, 2 create exchange 1, give it a second row, then create exchange 2. Rows
            // whose key is not read as a uint are skipped.
            csvData.Index = 0;
            while (csvData.Index < csvData.MaxDataCount)
            {
                uint ExchangeId = 0;
                value = CsvFileUtility.ReadCsvColumnItem(exchColumnDescriptor.PrimaryKeyColumnName, csvData, csvData.Index, typeof(uint), errorHandler, this);
                if ((value != null) && (value.GetType() == typeof(uint)))
                {
                    ExchangeId = (uint)value;
                    EgdProducerExchange pExchange = null;
                    foreach (IEgdProducerExchange exch in  this.Exchanges)
                    {
                        var prodExch = (EgdProducerExchange)exch;
                        if (prodExch.ExchangeId == ExchangeId)
                        {
                            pExchange = prodExch;
                            break;
                        }
                    }

                    if (pExchange == null)
                        pExchange = AddExchange(ExchangeId) as EgdProducerExchange;
                    pExchange.CsvToObject(csvData, errorHandler);
                }
                csvData.Index += 1;
            }

            return this;
        }

        public ICsvData GetCsvData(string[] columnNames)
        {
            StringCollection selColNames = new StringCollection();
            // A null or empty list selects every column in CsvColumnDescriptor; any other list
            // selects only the names it holds.
            if ((columnNames == null) || (columnNames.Length == 0))
            {
                selColNames.AddRange(CsvColumnDescriptor.AllColumnNames);
            }
            else
                selColNames.AddRange(columnNames);

            // Each producer-level column gets a single value here; the loop at the end copies it
            // down to match the exchange rows.
            ICsvData csvData = new CsvData();
            if (selColNames.Contains("ProdName"))
            {
                var csvCol = new CsvColumn("ProdName");
                csvCol.ColumnValues.Add(Name);
                csvData.Add(csvCol);
            }
            if (selColNames.Contains("ProdConfigTimeSeconds"))
            {
                var csvCol = new CsvColumn("ProdConfigTimeSeconds");
                var attrStr = XmlWriteUty.ConvertToAttrString(ConfigTime.Seconds);
                csvCol.ColumnValues.Add(attrStr);
                csvData.Add(csvCol);
            }
            if (selColNames.Contains("ProdConfigTimeNanoSeconds"))
            {
                var csvCol = new CsvColumn("ProdConfigTimeNanoSeconds");
                var attrStr = XmlWriteUty.ConvertToAttrString(ConfigTime.Nanoseconds);
                csvCol.ColumnValues.Add(attrStr);
                csvData.Add(csvCol);
            }
            if (selColNames.Contains("ProducerId"))
            {
                var csvCol = new CsvColumn("ProducerId");
                var attrStr = XmlWriteUty.ConvertToAttrString(ProducerId);
                csvCol.ColumnValues.Add(attrStr);
                csvData.Add(csvCol);
            }
            // Address columns carry the address's position in their name, so the second address
            // yields ProdIPAddress1, ProdHostName1, ProdSubnetMask1 and ProdNetworkName1.
            ICsvData IPAddrData = new CsvData();
            int i = 0;
            foreach (IEgdIPAddress IpAddr in this.IPAddresses)
            {
                string ipAddrCol = "ProdIPAddress" + i.ToString();
                if (selColNames.Contains(ipAddrCol))
                {
                    var csvCol = new CsvColumn(ipAddrCol);
                    csvCol.ColumnValues.Add(IpAddr.Address);
                    IPAddrData.Add(csvCol);
                }
                ipAddrCol = "ProdHostName" + i.ToString();
                if (selColNames.Contains(ipAddrCol))
                {
                    var csvCol = new CsvColumn(ipAddrCol);
                    csvCol.ColumnValues.Add(IpAddr.HostName);
                    IPAddrData.Add(csvCol);
                }
                ipAddrCol = "ProdSubnetMask" + i.ToString();
                if (selColNames.Contains(ipAddrCol))
                {
                    var csvCol = new CsvColumn(ipAddrCol);
                    csvCol.ColumnValues.Add(IpAddr.SubnetMask);
                    IPAddrData.Add(csvCol);
                }
                ipAddrCol = "ProdNetworkName" + i.ToString();
                if (selColNames.Contains(ipAddrCol))
                {
                    var csvCol = new CsvColumn(ipAddrCol);
                    csvCol.ColumnValues.Add(IpAddr.NetworkName);
                    IPAddrData.Add(csvCol);
                }
                i += 1;
            }
            foreach (string colName in IPAddrData.ColumnNames)
            {
                csvData.Add(IPAddrData[colName]);
            }

            int exchangeCount = this.Exchanges.Length;
            ICsvData exchData = null;
            if (exchangeCount > 0)
            {
                ICsvAble exchCsvAble = this.Exchanges[0] as ICsvAble;
                // The first exchange's columns set the column list; each later exchange's values
                // are added below them, and columns found only in later exchanges are dropped.
                exchData = exchCsvAble.GetCsvData(columnNames);
                if (exchData.Count > 0)
                {
                    for (int ndx = 1; ndx < exchangeCount; ndx++)
                    {
                        exchCsvAble = this.Exchanges[ndx] as ICsvAble;
                        ICsvData data = exchCsvAble.GetCsvData(columnNames);

                        foreach (string columnName in exchData.ColumnNames)
                        {
                            ICsvColumn col = data[columnName];
                            string[] strArr;
                            if (col == null)
                            {
                                // A column this exchange lacks is padded with null strings, one
                                // per row of its data, so the rows of every column stay aligned.
                                strArr = new string[data.MaxDataCount];
                                strArr.Initialize();
                            }
                            else
                            {
                                strArr = new string[col.ColumnValues.Count];
                                data[columnName].ColumnValues.CopyTo(strArr, 0);
                            }

                            exchData[columnName].ColumnValues.AddRange(strArr);

                        }
                    }
                }
            }
            if (exchData != null)
            {
                foreach (string colName in exchData.ColumnNames)
                {
                    csvData.Add(exchData[colName]);
                }
            }
            // Requested columns that were not produced are added with one empty value, so the
            // output always holds every column that was asked for.
            if (columnNames != null)
            {
                foreach (string columnName in columnNames)
                {
                    if (csvData.Contains(columnName) == false)
                    {
                        ICsvColumn col = csvData.Add(columnName);
                        col.ColumnValues.Add("");
                    }
                }
            }

            // Single-value columns are filled down to the exchange row count; for example, with 3
            // exchange rows, ProdName "P1" is copied into rows 1 and 2 so that all 3 rows read
            // "P1".
            int maxDataCount = (exchData != null) ? exchData.MaxDataCount : 1;
            for (int ndx = 1; ndx < maxDataCount; ndx++)
            {
                foreach (string colName in csvData.ColumnNames)
                {
                    ICsvColumn col = csvData[colName];
                    if (ndx >= col.ColumnValues.Count)
                    {
                        col.ColumnValues.Add(col.ColumnValues[0]);
                    }
                }
            }
                return csvData;
        }
        /// <summary>
        /// Built once and then reused, so the columns match the IP addresses and the first exchange
        /// present when it was first read.
        /// </summary>
        ICsvColumnDescriptor m_CsvColumnDescriptor = null;
        /// <summary>
        /// Description of the producer CSV file column names.
        /// </summary>
        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                if (m_CsvColumnDescriptor == null)
                {
                    ArrayList colNames = new ArrayList();
                    colNames.Add("ProdName");
                    colNames.Add("ProdConfigTimeSeconds");
                    colNames.Add("ProdConfigTimeNanoSeconds");
                    colNames.Add("ProducerId");

                    for (int ndx = 0; ndx < this.IPAddresses.Count; ndx++)
                    {
                        colNames.Add("ProdIPAddress" + ndx.ToString());
                        colNames.Add("ProdHostName" + ndx.ToString());
                        colNames.Add("ProdSubnetMask" + ndx.ToString());
                        colNames.Add("ProdNetworkName" + ndx.ToString());
                    }

                    string[] cols = new string[colNames.Count];
                    colNames.CopyTo(cols);

                    // ProducerId is the key column; the first exchange's columns are added as
                    // child columns.
                    m_CsvColumnDescriptor = new CsvColumnDescriptor("ProducerId", cols);
                    if (this.Exchanges.Length > 0)
                    {
                        ICsvAble csvAble = this.Exchanges[0] as ICsvAble;
                        if (csvAble != null)
                            m_CsvColumnDescriptor.AddChildColumnNames(csvAble.CsvColumnDescriptor.AllColumnNames);
                    }
                }
                return m_CsvColumnDescriptor;
            }
        }


        /// <summary>
        /// Filled on first use by GeProducerInfo and kept for later calls.
        /// </summary>
        protected BrabeLorProducerInfo m_ProducerInfo = null;
        public BrabeLorProducerInfo GeProducerInfo
        {
            get
            {
                // After the first call a non-null object is always returned: a default one, filled
                // from the first config extension whose company string and code
                // BrabeLorProducerInfo match; a read failure is only traced.
                if (m_ProducerInfo == null)
                {
                    m_ProducerInfo = new BrabeLorProducerInfo();
                    if (this.HasConfigExtensions)
                    {
                        foreach (IEgdConfigExtension configExt in this.ConfigExtensions)
                        {
                            if ((configExt.Company == "http://pdweb.salem.ge.com") && (configExt.ExtensionCode == "BrabeLorProducerInfo"))
                            {
                                try
                                {
                                    QuataTro.Util.XmlDocReader.ReadString(configExt.InnerXml, null, m_ProducerInfo);
                                }
                                catch (Exception ex)
                                {
                                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for Exchange Info.  Exeception was:  " + ex.ToString());
                                }
                                break;
                            }
                        }
                    }
                }
                return m_ProducerInfo;
            }
        }

        /// <summary>
        /// True only when the producer info, serialized, differs from a serialized default object,
        /// so info left at its defaults adds no extension on export.
        /// </summary>
        bool HasBrabeLorProducerInfoConfigExtension
        {
            get
            {
                var geProdInfo = GeProducerInfo;
                if (geProdInfo == null)
                    return false;
                var defString = XmlDocWriter.WriteToString(new BrabeLorProducerInfo(), null, false); // Don't prety print.
                var gePIString = XmlDocWriter.WriteToString(geProdInfo, null, false);  // Don't prety print.
                return (String.Compare(defString, gePIString, false) != 0);
            }
        }

        /// <summary>
        /// Export the producer info config extension.
        /// </summary>
        void ExportProducerInfoConfigExtension()
        {
            // Reuses the first matching extension or adds one, then overwrites its InnerXml, so
            // repeated exports keep a single up-to-date extension.
            if (HasBrabeLorProducerInfoConfigExtension == false)
                return;

            var gePIXmlStr = XmlDocWriter.WriteToString(GeProducerInfo, null, false);  // don't prety print.

            IEgdConfigExtension  geConfigExt = null;
            if (this.HasConfigExtensions)
            {
                foreach (IEgdConfigExtension extension in this.ConfigExtensions)
                {
                    if ((extension.Company == "http://pdweb.salem.ge.com") && (extension.ExtensionCode == "BrabeLorProducerInfo"))
                    {
                        geConfigExt = extension;
                        break;
                    }
                }
            }
            if (geConfigExt == null)
                geConfigExt = this.ConfigExtensions.Add("http://pdweb.salem.ge.com", "BrabeLorProducerInfo");
            geConfigExt.InnerXml = gePIXmlStr;
        }

    }

    /// <summary>
    /// Orders producer exchanges by ascending ExchangeId for SortExchanges; an item that is not an
    /// IEgdProducerExchange throws InvalidCastException from the cast.
    /// </summary>
    public class ExchangeSort : IComparer
    {
		int IComparer.Compare( Object x, Object y)  
		{
			IEgdProducerExchange exch1 = (IEgdProducerExchange)x;
			IEgdProducerExchange exch2 = (IEgdProducerExchange)y;

			// Compares explicitly rather than subtracting, since the ids are uint; 0 minus 1 would
			// wrap to 4,294,967,295, which does not fit the int result.
			if (exch1.ExchangeId < exch2.ExchangeId)
			{
				return -1;
			}
			else if (exch1.ExchangeId == exch2.ExchangeId) 
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}

    }
}
