/*
 * Holds one producer that a consumer requires: its IP addresses, the exchanges consumed from it,
 * and variables not yet bound to any exchange. A name index (m_VarHash) maps each variable name to
 * either a single variable or an ArrayList of same-named variables; OnAddVar and OnRemoveVar keep
 * it in step, and FindConsumedVar and Validate read it. The producer loads and saves itself as XML
 * and as CSV rows, compares itself with another producer into a differences collection, validates
 * itself and sorts its children. It can also be copied with every exchange variable turned into an
 * unbound variable. ConsumedExchangeSort orders exchanges by ascending exchange id.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Diagnostics;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	[DebuggerDisplay("EgdReqdProducer Name={Name} ProducerId={ProducerId}")]
	public class EgdRequiredProducer : EgdUdpIpNode, IEgdRequiredProducer, ICsvAble, IXmlAble
	{
		/// <summary>
		/// Also used as the class name in every difference record GetDifferences writes for this
		/// producer.
		/// </summary>
		public const string XmlElementName = "RequiredProducer";
		/// <summary>
		/// Owning consumer; ImportXml reads its RequiredProducerToLoad to decide whether child
		/// elements are imported.
		/// </summary>
		protected EgdConsumer m_Consumer = null;
		/// <summary>
		/// Name index: one name maps to the variable itself, or to an ArrayList once a second
		/// variable with that name is added. For example, adding two variables named "A" stores a
		/// two-item list, and removing one of them collapses the entry back to the single variable.
		/// </summary>
		protected IDictionary m_VarHash = new Hashtable();
		/// <summary>
		/// Kept in insertion order until SortConsumedExchanges reorders it.
		/// </summary>
		List<IEgdConsumedExchg> m_ConsumedExchanges = null;
		protected EgdUnboundVarsCollection m_UnboundVars = null;
		/// <summary>
		/// Built on first access of CsvColumnDescriptor and cached, so it reflects the IP address
		/// count at that moment.
		/// </summary>
		CsvColumnDescriptor m_CsvColumnDescriptor = null;
        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        bool m_BindOnlyStatusPage;

		/// <summary>
		/// Creates the exchange list and an unbound-variable collection that holds this producer as
		/// its parent.
		/// </summary>
		public EgdRequiredProducer(EgdConsumer owner, uint producerId) : base()
		{
			this.m_Consumer = owner;
			this.ProducerId = producerId;
			m_ConsumedExchanges = new List<IEgdConsumedExchg>();
			m_UnboundVars = new EgdUnboundVarsCollection(this);
		}

		/// <summary>
		/// Copies the base state, name, producer id and a new address collection built from the
		/// other producer's addresses. Unbound variables and exchanges are appended to the ones
		/// already held, because neither collection is cleared first.
		/// </summary>
		public void Copy(IEgdRequiredProducer other, bool copyUnboundVariables, bool copyExchanges)
		{
			this.Copy(other);
			this.Name = other.Name;
			m_ProducerId = other.ProducerId;

			m_IPAddresses = new EgdIPAddressCollection(other.IPAddresses);

			if(copyUnboundVariables)
			{
				this.m_UnboundVars.AddCopyOfVars(other.UnboundVars.Vars);
			}
			if(copyExchanges)
			{
				// remember producer id will change
				EgdConsumedExchg cxn;
				foreach(IEgdConsumedExchg cx in other.ConsumedExchanges)
				{
					// AddExchange makes the new exchange point at this producer, and Copy(cx,
					// true) then fills in the other exchange's content.
					cxn = AddExchange(cx.ExchangeId) as EgdConsumedExchg;
					cxn.Copy(cx, true);
				}
			}
		}
		/// <summary>
		/// Builds a new producer under newOwner that has the same unbound variables and no
		/// exchanges, then adds every exchange variable as an unbound variable.
		/// </summary>
		internal EgdRequiredProducer CreateUnboundCopy(EgdConsumer newOwner, uint newProducerId)
		{
			// Copies object, all consumed vars become unbound vars, exchanges are gone
			EgdRequiredProducer newProducer = new EgdRequiredProducer(newOwner, newProducerId);

			newProducer.Copy(this, true, false);	// unbound vars but not exchanges
			newProducer.IPAddresses.Copy(this.IPAddresses);

			// Move all the vars from the exchanges into the new unbound var collection

			foreach(EgdConsumedExchg cx in m_ConsumedExchanges)
			{
				// A name is added only if the new copy has no unbound variable with that name yet,
				// so the first one wins. If the source has an unbound "Speed" and exchanges 1 and
				// 2 both hold "Speed", only the unbound one survives.
				foreach(EgdConsumedVar var in cx.GetVarsAsUnbound())
				{
					if(newProducer.m_UnboundVars.FindVar(var.Name) == null)
				    {
						// next assumes new consumer doesn't have a way to consume these vars as bound vars
						newProducer.m_UnboundVars.AddVar(var);
				    }
				}
			}
			return newProducer;
		}
		/// <summary>
		/// Returns false and changes nothing unless the variable currently belongs to this
		/// producer's unbound collection and the exchange's Producer is this same object; both
		/// checks use reference identity.
		/// </summary>
		public bool MoveUnboundVarToExchange(IEgdConsumedVar conVar, IEgdConsumedExchg exch)
		{
			EgdConsumedVar cv = conVar as EgdConsumedVar;
			if(cv == null || ! Object.ReferenceEquals(cv.Owner, m_UnboundVars))
				return false;
			EgdConsumedExchg cx = exch as EgdConsumedExchg;
			if(cx == null || ! Object.ReferenceEquals(cx.Producer, this))
				return false;
			m_UnboundVars.MoveVar(cv, cx);
 
			return true;
		}
		internal EgdConsumer Consumer
		{
			get{return m_Consumer;}
		}
		#region IEgdRequiredProducer Members

		/// <summary>
		/// A producer has no exchange id of its own, so this is always 0.
		/// </summary>
		public uint ExchangeId
		{
			get{return 0;}
		}

		public bool BindOnlyStatusPage
		{
			get { return this.m_BindOnlyStatusPage; }
			set { this.m_BindOnlyStatusPage = value; }
		}
		/// <summary>
		/// Records one difference for each exchange in obj1 whose id has no match in obj2. With
		/// swapcontext set, "Not Found" moves to the first value column, so the values stay in
		/// this-then-other order when the caller passes the objects reversed.
		/// </summary>
		private void WalkConsumedExchanges(EgdDocumentDifferencesCollection dc, string context,
										   EgdRequiredProducer obj1, EgdRequiredProducer obj2, bool swapcontext)
		{
			EgdConsumedExchg cx2;
			foreach(EgdConsumedExchg cx1 in obj1.m_ConsumedExchanges)
			{
				cx2 = obj2.FindExchange(cx1.ExchangeId) as EgdConsumedExchg;
				if(cx2 == null)
				{
					if(swapcontext == false)
					{
						dc.Add(new EgdDocumentDifferencesValue(EgdConsumedExchg.XmlElementName, context, 
													 EgdConsumedExchg.XmlElementName, cx1.ExchangeId.ToString(), "Not Found"));
					}
					else
					{
						dc.Add(new EgdDocumentDifferencesValue(EgdConsumedExchg.XmlElementName, context, 
													EgdConsumedExchg.XmlElementName, "Not Found", cx1.ExchangeId.ToString()));
					}
				}
			}
		}

		/// <summary>
		/// Compares names ignoring case, so "Pump" and "PUMP" record nothing. Then it compares
		/// producer ids, addresses and unbound variables, then exchange counts, exchanges missing
		/// on either side, and the contents of exchanges whose ids match.
		/// </summary>
		public void GetDifferences(string context, EgdDocumentDifferencesCollection dc, EgdRequiredProducer obj)
		{
			string className = EgdRequiredProducer.XmlElementName;

			if(string.Compare(this.Name, obj.Name, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(className, context, "Name", this.Name, obj.Name));
			}
			if(this.ProducerId != obj.ProducerId)
			{
				dc.Add(new EgdDocumentDifferencesValue(className, context, "ProducerId", this.ProducerId.ToString(), 
															obj.ProducerId.ToString()));
			}
			EgdIPAddressCollection addresses = this.IPAddresses as EgdIPAddressCollection;
			addresses.GetDifferences("IPAddress", context, dc, obj.IPAddresses as EgdIPAddressCollection);


			// Check unbound vars
			m_UnboundVars.GetDifferences(context, dc, obj.m_UnboundVars);


			// Check consumed exchanges
			string thisContext = context + ".ConsumedExchange";
			// A count mismatch is recorded in addition to the per-id "Not Found" records that
			// follow.
			if(m_ConsumedExchanges.Count != obj.m_ConsumedExchanges.Count)
			{
				dc.Add(new EgdDocumentDifferencesValue(className, thisContext, "Consumed Exchange Count", this.m_ConsumedExchanges.Count.ToString(), 
															obj.m_ConsumedExchanges.Count.ToString()));
			}
			// The first call finds exchanges only this producer has; the second, with the objects
			// reversed and swapcontext true, finds exchanges only obj has.
			WalkConsumedExchanges(dc, thisContext, this, obj, false);
			WalkConsumedExchanges(dc, thisContext, obj, this, true);
			EgdConsumedExchg cx2;
			foreach(EgdConsumedExchg cx1 in m_ConsumedExchanges)
			{
				cx2 = obj.FindExchange(cx1.ExchangeId) as EgdConsumedExchg;
				// Gives a path per exchange; context "X" with exchange 5 yields
				// "X.ConsumedExchange[ExchangeId='5']".
				thisContext = context + ".ConsumedExchange[ExchangeId='" + cx1.ExchangeId.ToString() + "']";
				if(cx2 != null)
				{
					cx1.GetDifferences(thisContext, dc, cx2);
				}
			}
		}

		/// <summary>
		/// Existing ids are not checked, so the same id can be added twice; FindExchange then
		/// returns the earlier one.
		/// </summary>
		public IEgdConsumedExchg AddExchange(uint exchgId)
		{
			EgdConsumedExchg cxn = new EgdConsumedExchg(this, exchgId);
			m_ConsumedExchanges.Add(cxn);
			return cxn;
		}
		/// <summary>
		/// Linear search in list order; returns the first match, or null when no exchange has that
		/// id.
		/// </summary>
		public IEgdConsumedExchg FindExchange(uint exchgId)
		{
			foreach(IEgdConsumedExchg cxn in m_ConsumedExchanges)
			{
				if(cxn.ExchangeId == exchgId)
					return cxn;
			}
			return null;
		}
		/// <summary>
		/// Does nothing for an unknown id. Otherwise each variable is removed through the exchange,
		/// passing preserveVariables on, before the exchange leaves the list.
		/// </summary>
		public void RemoveExchange(uint exchgId, bool preserveVariables)
		{
			// test target exchange exists
			IEgdConsumedExchg c = FindExchange(exchgId);
			if(c == null)	// exchange not found
				return;

			IEgdConsumedVar[] vars = c.Vars;
			foreach(IEgdConsumedVar v in vars)
			{
				c.RemoveVar(v, preserveVariables);		// this preserves variables if client wants
			}

			m_ConsumedExchanges.Remove(c);
		}
		#endregion

		/// <summary>
		/// Returns a new array on every call, so changing it does not change the list. Its runtime
		/// element type is EgdConsumedExchg, so storing another IEgdConsumedExchg implementation
		/// into it throws ArrayTypeMismatchException.
		/// </summary>
		public IEgdConsumedExchg[] ConsumedExchanges
		{
			get
			{
				IEgdConsumedExchg[] exchgs = new EgdConsumedExchg[m_ConsumedExchanges.Count];
				m_ConsumedExchanges.CopyTo(exchgs);
				return exchgs;
			}
		}
		/// <summary>
		/// Exposes the live list, so adding or removing exchanges while enumerating it throws.
		/// </summary>
		public IEnumerable<IEgdConsumedExchg> ConsumedExchangesEnumerable
		{
			get { return this.m_ConsumedExchanges; }
		}
        public int ConsumedExchangesCount
        {
            get
            {
                if(m_ConsumedExchanges == null)
                    return 0;
                return m_ConsumedExchanges.Count;
            }
        }
		/// <summary>
		/// Orders exchanges by ascending ExchangeId using ConsumedExchangeSort.
		/// </summary>
		public void SortConsumedExchanges()
		{
			m_ConsumedExchanges.Sort(new ConsumedExchangeSort());
		}
		/// <summary>
		/// Sorts addresses, exchange order and unbound variables, then each exchange's variables.
		/// </summary>
		public void Sort()
		{
			this.IPAddresses.SortAddresses();
			SortConsumedExchanges();
			this.UnboundVars.SortVariables();
			EgdConsumedExchg cxn;
			foreach(IEgdConsumedExchg cx in this.ConsumedExchanges)
			{
				cxn = cx as EgdConsumedExchg;
				cxn.SortBoundVariables(false);		// this only sorts unbound variables in the exchange
			}
		}
        /// <summary>
        /// The first variable under a name is stored directly. The second turns the entry into an
        /// ArrayList holding both, and later ones are appended. The same object added twice is
        /// stored twice.
        /// </summary>
        internal void OnAddVar(IEgdConsumedVar var)
        {
            // Method will be called by Consumed Exchanges or Unbound Vars
            // to insure the name hash table stays current
            object obj = m_VarHash[var.Name];
            if (obj == null)
            {
                m_VarHash.Add(var.Name, var);
            }
            else
            {
                if (obj is ArrayList)
                {
                    ((ArrayList)obj).Add(var);
                }
                else
                {
                    ArrayList al = new ArrayList(2);
                    al.Add(obj);
                    al.Add(var);
                    m_VarHash[var.Name] = al;
                }
            }
        }
        /// <summary>
        /// Ignores names that are not indexed. A single entry is dropped by name without comparing
        /// it to var; a list loses var and is kept as a list only while it still has two or more
        /// items.
        /// </summary>
        internal void OnRemoveVar(EgdConsumedVar var)
        {
            // Method will be called by Consumed Exchanges or Unbound Vars
            // to insure the name hash table stays current
            object obj = m_VarHash[var.Name];
            if (obj == null)
                return;  // its not in the hashtable to begin with

            if (obj is IEgdConsumedVar)
            {
                m_VarHash.Remove(var.Name);
            }
            else
            {
                ArrayList al = (ArrayList)obj;
                al.Remove(var);
                // For example, removing b from [a, b] leaves the entry as a alone, while removing
                // one item from three leaves a two-item list.
                if (al.Count == 1)
                    m_VarHash[var.Name] = al[0];

            }
        }
        /// <summary>
        /// Hands the variable to the unbound collection.
        /// </summary>
        internal void OnMoveVarFromExchangeToUnboundVariables(EgdConsumedVar var)
        {
            m_UnboundVars.AddVarFromExchange(var);
        }
		#region IEgdRequiredProducer Members

		public IEgdUnboundVarsCollection UnboundVars
		{
			get{return m_UnboundVars;}
		}

		#endregion

		#region IEgdRequiredProducer Members

        /// <summary>
        /// Returns null, not an empty array, when the name is absent; otherwise it returns an array
        /// holding the single indexed variable or every variable in that name's list.
        /// </summary>
        public IEgdConsumedVar[] FindConsumedVar(string varName)
        {
            IEgdConsumedVar[] vars;

            // Add support in a get routine to check ArrayList and fix possibility
            // that a cvar could be single and shouldn't be in an arraylist as well as supporting legacy code
            object obj = m_VarHash[varName];
            if (obj == null)
                return null;

            IEgdConsumedVar cvar = obj as IEgdConsumedVar;
            if (cvar != null)
            {
                vars = new IEgdConsumedVar[1];
                vars[0] = cvar;
            }
            else
            {
                ArrayList al = (ArrayList)obj;
                vars = (IEgdConsumedVar[]) al.ToArray(typeof(IEgdConsumedVar));
            }
            return vars;
        }

        /// <summary>
        /// Builds a new array on each call: unbound variables first, then each exchange's variables
        /// in list order. Variables that share a name all appear.
        /// </summary>
        public IEgdConsumedVar[] ConsumedVars
		{
			get
			{
				// collect all the vars
				ArrayList al = new ArrayList(m_UnboundVars.Vars);
				IEgdConsumedVar[] exchgVars;
				foreach(IEgdConsumedExchg exch in m_ConsumedExchanges)
				{
					exchgVars = exch.Vars;
					al.AddRange(exchgVars);
				}
				return (IEgdConsumedVar[]) al.ToArray(typeof(IEgdConsumedVar));
			}
		}
		/// <summary>
		/// Checks the producer id and each address, then checks that same-named variables agree.
		/// With recurse set, it also validates the unbound variables and every exchange.
		/// </summary>
		public void Validate(ArrayList errors, bool recurse)
		{
			string context;
			context = "RequiredProducer[" + m_ProducerId + "]";
			ValidateMethods.ID(m_ProducerId, false, "ProducerId", context, errors);

			context = "RequiredProducer[" + m_ProducerId + "].IPAddress";
			foreach(EgdIPAddress ipAddress in m_IPAddresses)
			{
				ipAddress.Validate(context, errors, this.ProducerId, 0);
			}
			// Each name that maps to a list compares every later variable with the first. For [v1,
			// v2, v3], v2 and v3 are each compared with v1, and each mismatch adds one error
			// naming the variable and both exchange ids.
			foreach(object obj in m_VarHash.Values)
			{
				// A single variable has nothing to compare with.
				if(obj is IEgdConsumedVar)
					continue;
				ArrayList vars = (ArrayList) obj;
				EgdConsumedVar v1 = (EgdConsumedVar) vars[0];
				EgdConsumedVar v2;
				string msg;
				for(int i = 1; i < vars.Count; i++)
				{
					v2 = (EgdConsumedVar)vars[i];
					if(v2.IsSameVar(v1) == false)
					{
						msg = EgdCoeConfigResources.ErrorMsgXML_VarsDifferent;
						errors.Add(new EgdValidationResult(string.Format(msg, v2.Name, v1.ExchangeId, v2.ExchangeId)));
					}
				}

			}
			if(recurse)
			{
				context = "RequiredProducer[" + m_ProducerId + "].ReqdVar";
				m_UnboundVars.Validate(context, errors, true);

				context = "RequiredProducer[" + m_ProducerId + "].ConsumedExchange";
				foreach(EgdConsumedExchg cx in m_ConsumedExchanges)
				{
					cx.Validate(errors, recurse);
				}
			}
		}

		/// <summary>
		/// The Name attribute is optional and is read before the children, because the filter below
		/// compares against it. Children are imported only when the consumer's
		/// RequiredProducerToLoad is null or empty, or equals Name ignoring case.
		/// </summary>
		public object ImportXml(IXmlTextReaderEx reader)
		{
			if(reader.HasAttribute("Name")) Name = reader.AttrToString();
			ProducerId = reader.AttrToUInt32("ProducerId");

			for(string token = reader.FirstChild(); token != null; token = reader.NextChild())
			{
                if (String.IsNullOrEmpty(m_Consumer.RequiredProducerToLoad) ||
                    Name.Equals(m_Consumer.RequiredProducerToLoad, StringComparison.InvariantCultureIgnoreCase))
                {
                    switch (token)
                    {
                        case "IPAddress":
                            {
                                EgdIPAddress address = new EgdIPAddress();
                                reader.Import(address);
                                m_IPAddresses.Add(address);
                                break;
                            }
                        case "ReqdVar":
                            {
                                // The variable is created with the unbound collection as its owner
                                // before it is read, then added to that collection.
                                EgdConsumedVar consVar = new EgdConsumedVar(m_UnboundVars);
                                reader.Import(consVar);
                                m_UnboundVars.AddVar(consVar);
                                break;
                            }
                        case "ConsumedExchange":
                            {
                                // The exchange gets this producer as its parent and its id from
                                // the XML. It goes straight into the list, not through
                                // AddExchange.
                                EgdConsumedExchg consExch = new EgdConsumedExchg(this);
                                reader.Import(consExch);
                                m_ConsumedExchanges.Add(consExch);
                                break;
                            }
                        default:
                            {
                                // Unknown elements go to the base class first and are skipped only
                                // if it does not handle them.
                                if (!ImportXmlElement(reader))
                                {
                                    reader.SkipUnrecognizedElement();
                                }
                                break;
                            }
                    }
                }
            }
			return this;
		}

		/// <summary>
		/// Writes the child elements in the order IPAddress, ReqdVar, ConsumedExchange, under the
		/// same tag names ImportXml switches on.
		/// </summary>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);	// client is responsible for writing element
            writer.WriteAttr("Name", this.Name);
            writer.WriteAttr("ProducerId", this.ProducerId);

			foreach(EgdIPAddress address in this.IPAddresses)
			{
				writer.Export(address, "IPAddress");
			}
			foreach(EgdConsumedVar var in m_UnboundVars.Vars)
			{
				writer.Export(var, "ReqdVar");
			}
			foreach(EgdConsumedExchg exch in m_ConsumedExchanges)
			{
				writer.Export(exch, "ConsumedExchange");
			}
			base.ExportXmlElements(writer);
		}

		#endregion

		#region ICsvAble Members

		/// <summary>
		/// Reads one CSV row at csvData.Index. Name and ProducerId change only when the read value
		/// has the expected type.
		/// </summary>
		public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
		{
			object obj;

			// Set required producer specific values
			obj = CsvFileUtility.ReadCsvColumnItem(CsvColumnName.ReqProdName, csvData, csvData.Index, typeof(string), errorHandler, this);
			if(obj != null)
			{
				if(obj.GetType() == typeof(string))
					Name = (string) obj;
			}
			obj = CsvFileUtility.ReadCsvColumnItem(CsvColumnName.ReqProdProducerId, csvData, csvData.Index, typeof(uint), errorHandler, this);
			if(obj != null)
			{
				if(obj.GetType() == typeof(uint))
					ProducerId = (uint)obj;
			}

			// Add in the IP Address information (only if one doesn't already exist)
			if(this.IPAddresses.Count == 0)
			{
				int subIndex = 0;
				string ipAddressColName = CsvColumnName.ReqProdIPAddress + subIndex.ToString();
				while(csvData.Contains(ipAddressColName))
				{
					IEgdIPAddress ip = null;
					obj = CsvFileUtility.ReadCsvColumnItem(ipAddressColName, csvData, csvData.Index, typeof(string), errorHandler, this);
					if(obj != null)
					{
						if(obj.GetType() == typeof(string))
						{
							if(obj.ToString() != String.Empty)
							{
								// A bad address is reported as a non-fatal error with its line and
								// column when there is a handler, and rethrown when there is not.
								try
								{
									ip = this.IPAddresses.Add("", obj.ToString());
								}
								catch(Exception ex)
								{
									if(errorHandler != null)
									{
										CsvErrorEventArgs err = new CsvErrorEventArgs(this,ex.Message,CsvErrorType.NonFatal,
											csvData.LineNumber(csvData.Index),
											csvData.ColumnNumber(ipAddressColName), ipAddressColName, obj.ToString());
										errorHandler(this,err);
									}
									else
									{
										throw;
									}
								}
							}
						}
					}
					// Host name and subnet mask for an index are read only when that index's
					// address was added.
					if(ip != null)
					{
						string hostNameColName = CsvColumnName.ReqProdHostName + subIndex.ToString();
						if(csvData.Contains(hostNameColName))
						{
							obj = CsvFileUtility.ReadCsvColumnItem(hostNameColName, csvData, csvData.Index, typeof(string), errorHandler, this);
							if(obj != null)
							{
								if(obj.GetType() == typeof(string))
								{
									if(obj.ToString() != String.Empty)
									{
										ip.HostName = obj.ToString();
									}
								}
							}
						}
						string subnetColName = CsvColumnName.ReqProdSubnetMask + subIndex.ToString();
						if(csvData.Contains(subnetColName))
						{
							obj = CsvFileUtility.ReadCsvColumnItem(subnetColName, csvData, csvData.Index, typeof(string), errorHandler, this);
							if(obj != null)
							{
								if(obj.GetType() == typeof(string))
								{
									if(obj.ToString() != String.Empty)
									{
										try
										{
											ip.SubnetMask = obj.ToString();
										}
										catch(Exception ex)
										{
											if(errorHandler != null)
											{
												CsvErrorEventArgs err = new CsvErrorEventArgs(this,ex.Message,CsvErrorType.NonFatal,
													csvData.LineNumber(csvData.Index),
													csvData.ColumnNumber(subnetColName), subnetColName, obj.ToString());
												errorHandler(this,err);
											}
											else
											{
												throw;
											}
										}
									}
								}
							}
						}
					}
					subIndex++;
					ipAddressColName = CsvColumnName.ReqProdIPAddress + subIndex.ToString();
				}
			}

			// Get secondary key info
			ICsvColumnDescriptor cd = null;
			// The exchange-level primary key column name comes from the first exchange, or from a
			// temporary exchange with id 1 that is never added to the list.
			if(this.ConsumedExchangesCount > 0)
			{
				ICsvAble cxnLogic = this.m_ConsumedExchanges[0] as ICsvAble;
				cd = cxnLogic.CsvColumnDescriptor;
			}
			else
			{
				EgdConsumedExchg cxnTmp = new EgdConsumedExchg(this, 1);
				ICsvAble cxnLogic = cxnTmp;
				cd = cxnLogic.CsvColumnDescriptor;
			}
			
			// Finds the exchange with the row's id, creating it if absent, and lets it read the
			// rest of the row.
			if(csvData.Contains(cd.PrimaryKeyColumnName))
			{
				uint id = 0;
				obj = CsvFileUtility.ReadCsvColumnItem(cd.PrimaryKeyColumnName, csvData, csvData.Index, typeof(uint), errorHandler, this);
				if(obj != null)
				{
					if(obj.GetType() == typeof(uint))
					{
						id = (uint)obj;
						EgdConsumedExchg theCxn = null;
						foreach(IEgdConsumedExchg cxn in this.ConsumedExchanges)
						{
							EgdConsumedExchg consumedExchange = (EgdConsumedExchg) cxn;
							if(consumedExchange.ExchangeId == id)
							{
								theCxn = consumedExchange;
								break;
							}
						}
						if(theCxn == null)
						{
							theCxn = AddExchange(id) as EgdConsumedExchg;
						}
						theCxn.CsvToObject(csvData, errorHandler);
					}
				}
			}
			// The row is treated as an unbound variable only when both columns exist and
			// VarIsBound reads as false. An unreadable flag stays true, so nothing is done.
			if(csvData.Contains("VarName") && csvData.Contains("VarIsBound"))
			{
				bool isBound = true;
				obj = CsvFileUtility.ReadCsvColumnItem("VarIsBound", csvData, csvData.Index, typeof(bool), errorHandler, this);
				if(obj != null)
				{
					if(obj.GetType() == typeof(bool))
						isBound = (bool) obj;
				}
				if(!isBound)		// this indicates an unbound variable
				{
					// Unbound var processing
					string varName = "";
					obj = CsvFileUtility.ReadCsvColumnItem("VarName", csvData, csvData.Index, typeof(string), errorHandler, this);
					if(obj != null)
					{
						if(obj.GetType() == typeof(string))
							varName = (string)obj;
					}
					// An empty name is reported through the handler if there is one, and the
					// method returns without throwing.
					if(varName.Length == 0)
					{
						if(errorHandler != null)
						{
							CsvErrorEventArgs err = new CsvErrorEventArgs(this,"",CsvErrorType.NonFatal,
								csvData.LineNumber(csvData.Index),
								csvData.ColumnNumber("VarName"), "VarName", varName);
							errorHandler(this,err);
						}
						return this;
					}
					// An existing unbound variable with that name is reused; otherwise a new one
					// is created, and either one reads the row.
					IEgdConsumedVar cVar = this.UnboundVars.FindVar(varName);
					if(cVar == null)
					{
						cVar = this.UnboundVars.AddVar(varName);
					}
					ICsvAble cVarLogic = cVar as ICsvAble;
					cVarLogic.CsvToObject(csvData, errorHandler);
				}
			}
			return this;
		}

		/// <summary>
		/// A null or empty columnNames selects every column of this producer's descriptor; the
		/// original columnNames still goes to the exchanges and variables. Producer columns are
		/// built first, then exchange columns, then unbound-variable columns, and then all columns
		/// are padded to equal length.
		/// </summary>
		public ICsvData GetCsvData(string[] columnNames)
		{
			StringCollection cols = new StringCollection();
			if(columnNames == null || columnNames.Length == 0)
			{
				cols.AddRange(CsvColumnDescriptor.AllColumnNames);
			}
			else
			{
				cols.AddRange(columnNames);
			}

			ICsvData requirecProducerData = new CsvData();

			// Add all exchange specific column data
			if(cols.Contains(CsvColumnName.ReqProdName))
			{
				ICsvColumn reqProdName = new CsvColumn(CsvColumnName.ReqProdName);
				reqProdName.ColumnValues.Add(Name);
				requirecProducerData.Add(reqProdName);
			}
			if(cols.Contains(CsvColumnName.ReqProdProducerId))
			{
				ICsvColumn reqProdId = new CsvColumn(CsvColumnName.ReqProdProducerId);
				// Formats the id the same way it is written as an XML attribute.
				string val = XmlWriteUty.ConvertToAttrString(this.ProducerId);
				reqProdId.ColumnValues.Add(val);
				requirecProducerData.Add(reqProdId);
			}
			// Add in IP Address specific column data
			ICsvData ipData = new CsvData();
			int index = 0;
			foreach(IEgdIPAddress ip in IPAddresses)
			{
				string colName = CsvColumnName.ReqProdIPAddress + index.ToString();
				if(cols.Contains(colName))
				{
					ICsvColumn ipColumn = new CsvColumn(colName);
					ipColumn.ColumnValues.Add(ip.Address);
					ipData.Add(ipColumn);
				}
				colName = CsvColumnName.ReqProdHostName + index.ToString();
				if(cols.Contains(colName))
				{
					ICsvColumn hostColumn = new CsvColumn(colName);
					hostColumn.ColumnValues.Add(ip.HostName);
					ipData.Add(hostColumn);
				}
				colName = CsvColumnName.ReqProdSubnetMask + index.ToString();
				if(cols.Contains(colName))
				{
					ICsvColumn subColumn = new CsvColumn(colName);
					subColumn.ColumnValues.Add(ip.SubnetMask);
					ipData.Add(subColumn);
				}

				index++;
			}
			foreach(string s in ipData.ColumnNames)
			{
				requirecProducerData.Add(ipData[s]);
			}

			// Add consumed exchanges and explode into csv
			int cxnCount = ConsumedExchangesCount;
			{
				ICsvData cxnData = null;
				// The first exchange's columns define the set. Each later exchange appends its
				// values to those columns, and a column that exchange lacks gets MaxDataCount null
				// entries. Columns only later exchanges have are dropped. Exchanges with 3 and 2
				// rows give 5 values per column.
				if(cxnCount > 0)
				{
					ICsvAble cxn = m_ConsumedExchanges[0] as ICsvAble;
					cxnData = cxn.GetCsvData(columnNames);
					if(cxnData.Count > 0)		// csv data will have a count of zero if there are no requested col names
					{
						for(int i = 1; i < cxnCount; i++)
						{
							cxn = m_ConsumedExchanges[i] as ICsvAble;
							ICsvData cxnDataInner = cxn.GetCsvData(columnNames);
							foreach(string s in cxnData.ColumnNames)
							{
								ICsvColumn cxnDataInnerCol = cxnDataInner[s];
								string[] data;
								if(cxnDataInnerCol == null)
								{
									data = new string[cxnDataInner.MaxDataCount];
									data.Initialize();
								}else
								{
									data = new string[cxnDataInnerCol.ColumnValues.Count];
									cxnDataInner[s].ColumnValues.CopyTo(data,0);
								}
								cxnData[s].ColumnValues.AddRange(data);
							}
						}
					}
				}
				if(cxnData != null)
				{
					foreach(string s in cxnData.ColumnNames)
					{
						requirecProducerData.Add(cxnData[s]);
					}
				}
			}
			// Add unbound vars and explode into csv
			int conVarCount = UnboundVars.Vars.Length;
			{
				ICsvData vData = null;
				// Each unbound variable adds only the first value of each column. A column already
				// added from the exchanges keeps the exchange values, and the unbound column of
				// that name is not added.
				if(conVarCount > 0)
				{
					ICsvAble cVar = UnboundVars.Vars[0] as ICsvAble;
					vData = cVar.GetCsvData(columnNames);
					if(vData.Count > 0)
					{
						for(int i = 1; i < conVarCount; i++)
						{
							cVar = UnboundVars.Vars[i] as ICsvAble;
							ICsvData cVarDataInner = cVar.GetCsvData(columnNames);
							foreach(string s in vData.ColumnNames)
							{
								vData[s].ColumnValues.Add(cVarDataInner[s].ColumnValues[0]);
							}
						}
					}
				}
				if(vData != null)
				{
					foreach(string s in vData.ColumnNames)
					{
						if(!requirecProducerData.Contains(s))
							requirecProducerData.Add(vData[s]);
					}
				}
			}

			// Any column shorter than the longest is padded by repeating its first value. A name
			// column with 1 value beside exchange columns with 4 rows ends up with the name 4
			// times.
			int maxCount = requirecProducerData.MaxDataCount;
			for(int i = 1; i < maxCount; i++)
			{
				foreach(string s in requirecProducerData.ColumnNames)
				{
					ICsvColumn c = requirecProducerData[s];
					if(i >= c.ColumnValues.Count)
					{
						c.ColumnValues.Add(c.ColumnValues[0]);
					}
				}
			}
			return requirecProducerData;		
		}
		/// <summary>
		/// The primary key is the producer-id column. Address columns cover only the addresses
		/// present at the first call, and child columns come from the first exchange or a temporary
		/// exchange with id 1.
		/// </summary>
		public ICsvColumnDescriptor CsvColumnDescriptor
		{
			get
			{
				if(m_CsvColumnDescriptor == null)
				{
					StringCollection strCollect = new StringCollection();
					strCollect.AddRange(new string[]{CsvColumnName.ReqProdName, CsvColumnName.ReqProdProducerId});
					for(int i = 0; i < this.IPAddresses.Count; i++)
					{
						strCollect.Add(CsvColumnName.ReqProdIPAddress + i.ToString());
						strCollect.Add(CsvColumnName.ReqProdHostName + i.ToString());
						strCollect.Add(CsvColumnName.ReqProdSubnetMask + i.ToString());
					}
					string[] cols = new string[strCollect.Count];
					strCollect.CopyTo(cols,0);

					m_CsvColumnDescriptor = new CsvColumnDescriptor(CsvColumnName.ReqProdProducerId, cols);
					
					// Add Consuming Logic Column Names to descriptor
					IEgdConsumedExchg cxn = null;
					if(this.ConsumedExchangesCount > 0)
					{
						cxn = m_ConsumedExchanges[0];
					}
					else
					{
						cxn = new EgdConsumedExchg(this, 1);
					}
					ICsvAble cxnLogic = cxn as ICsvAble;
					m_CsvColumnDescriptor.AddChildColumnNames(cxnLogic.CsvColumnDescriptor.AllColumnNames);
				}
				return m_CsvColumnDescriptor;	  
			}
		}
	    #endregion
	}
	/// <summary>
	/// Sorts ascending by ExchangeId. A null exchange counts as id 0, so it compares equal to an
	/// exchange with id 0 and sorts before all others.
	/// </summary>
	public class ConsumedExchangeSort : IComparer<IEgdConsumedExchg>
	{
		#region IComparer<IEgdConsumedExchg> Members

		int IComparer<IEgdConsumedExchg>.Compare(IEgdConsumedExchg e1, IEgdConsumedExchg e2)
		{
			uint id1 = e1 == null ? 0 : e1.ExchangeId;
			uint id2 = e2 == null ? 0 : e2.ExchangeId;
			if(id1 < id2)
				return -1;
			else
			{
				if(id1 == id2)
					return 0;
				else
					return 1;
			}
		}

		#endregion
	}

}
