/*
 * Reads and writes an EGD where-used report as XML through IXmlTextReaderEx and IXmlTextWriterEx,
 * as a tree of producers, produced exchanges, produced variables and consumers. Import recurses
 * downward: each parent creates a child object, calls its ImportXml on the current element, and
 * keeps it only if it has a nonzero id or a non-empty name. Export walks the same tree in list
 * order, and each child opens and closes its own element. The keyed collections pair an ArrayList,
 * which keeps order and index access, with a HybridDictionary for lookup by id or name, so any
 * change must update both together. EgdVarBase holds the shared variable properties, the
 * validation against the EGD maximum data length and a scored difference check.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	public class EgdWhereUsedData : IXmlAble, IXmlSerializable
	{

		//used by the xml Exporter
		public const string XmlNamespace = "http://industrial-networks.example/EGD";
		public const string XmlElementName = "EgdWhereUsedData";

		/// <summary>
		/// Runs once before the type is first used and registers it under XmlElementName;
		/// EgdUnusedData makes the same call with its own name.
		/// </summary>
		static EgdWhereUsedData()
		{
			XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdWhereUsedData), XmlElementName);
		}

		public EgdWhereUsedData()
		{
		}

		public string EgdCollectionName
		{
			get 
			{
				return m_EgdCollectionName;
			}
			set
			{
				m_EgdCollectionName = value;
			}
		}


		/// <summary>
		/// Created once and exposed only through a getter. ImportXml appends to it without clearing
		/// it first, so a second import into the same instance throws as soon as it meets a
		/// producer id that is already present.
		/// </summary>
		private ProducerCollection m_Producers = new ProducerCollection();
		public ProducerCollection Producers
		{
			get
			{
				return m_Producers;
			}
		}
		
		/// <summary>
		/// Holds the imported EGDSpecVersion only until ExportXml overwrites it, so an imported
		/// value is never written back out.
		/// </summary>
		private string m_EgdSpecVersion = "3.04";
		private string m_EgdCollectionName = string.Empty;
        /// <summary>
        /// Stays null until ImportXml or the setter assigns it; ExportXml treats null and empty the
        /// same way and writes nothing.
        /// </summary>
        private ProblemConsumer[] m_ProblemConsumers;


		/// <summary>
		/// Left empty because ImportXml reads the root attributes itself.
		/// </summary>
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{

		}		
		/// <summary>
		/// Reads the root attributes, then dispatches on each child element name until NextChild
		/// returns null, and returns this so a caller can chain the call.
		/// </summary>
		public object ImportXml(IXmlTextReaderEx reader)
		{ 
			ArrayList problemConsumers = new ArrayList();

			// Read without a HasAttribute check, unlike the two optional attributes below.
			m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
			if (reader.HasAttribute("EGDCollection"))
			{
				m_EgdCollectionName = reader.AttrToString("EGDCollection");
			}
			if (reader.HasAttribute("TotalConsumedDataDocumentsExamined"))
			{
				this.TotalConsumedDataDocumentsExamined = reader.AttrToInt32();
			}
			else
			{
				// -1 marks that the attribute was missing, as opposed to a real count of zero;
				// ExportXml writes the value unchanged, so the -1 is written out on export.
				this.TotalConsumedDataDocumentsExamined = -1;
			}

			//process the children...producers
			for (string node = reader.FirstChild(); node != null; node = reader.NextChild())
			{
				//a producer node
				if (node == "Producer")
				{
					Producer newProducer = new Producer();
					newProducer.ImportXml(reader);
					// ProducerId is a uint, so only zero is dropped here. A repeated nonzero id
					// makes ProducerCollection.Add throw, which ends the whole import.
					if (newProducer.ProducerId > 0)
					{
						this.m_Producers.Add(newProducer);

					}
				}
				else if (node == "ProblemConsumer")
				{
					// Problem consumers are not filtered by id. They are gathered in a local list
					// and become the typed array only after the loop.
					uint producerId = reader.AttrToUInt32("ProducerId");
					ProblemConsumer problemConsumer = new ProblemConsumer(producerId);
					problemConsumers.Add(problemConsumer);
                    if(reader.HasAttribute("Name"))
                    {
                        problemConsumer.Name = reader.AttrToString();
                    }
                    if(reader.HasAttribute("ErrorMessage"))
                    {
                        problemConsumer.ErrorMessage = reader.AttrToString();
                    }

                }
				else
				{
					// Any other child is skipped so that the loop moves on to the next sibling.
					reader.SkipUnrecognizedElement();
				}
			}
            // With no ProblemConsumer children this yields an empty array, not null, and it
            // replaces any earlier array.
            m_ProblemConsumers = (ProblemConsumer[])problemConsumers.ToArray(typeof(ProblemConsumer));
			return this;
		}

        public ProblemConsumer[] ProblemConsumers
        {
            get { return m_ProblemConsumers; }
            set { m_ProblemConsumers = value; }
        }

	    /// <summary>
	    /// A plain holder for one problem entry; Name and ErrorMessage stay null unless their
	    /// attributes were present.
	    /// </summary>
	    public class ProblemConsumer
        {
            protected uint m_ProducerId;
            protected string m_Name;
            protected string m_ErrorMessage;

             public ProblemConsumer(uint producerId)
             {
                 this.ProducerId = producerId;
             }
            public uint ProducerId
            {
                get{return m_ProducerId;}
                set{m_ProducerId=value;}
            }
            public string Name
            {
                get{return m_Name;}
                set{m_Name=value;}
            }
            public string ErrorMessage
            {
                get{return m_ErrorMessage;}
                set{m_ErrorMessage=value;}
            }
        }

		/// <summary>
		/// Writes only attributes and children and never starts or ends an element, so the caller
		/// must already have opened the root element.
		/// </summary>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			//add in header info
			m_EgdSpecVersion = "3.04";
			writer.WriteAttr("EGDSpecVersion", m_EgdSpecVersion);			
			writer.WriteAttr("xmlns", EgdWhereUsedData.XmlNamespace);
			// An empty name leaves the attribute out, which matches import, where a missing
			// attribute leaves the field as string.Empty.
			if (m_EgdCollectionName.Length > 0)
			{
				writer.WriteAttr("EGDCollection", m_EgdCollectionName);			
			}
			// Always written, including the -1 that marks a missing count.
			writer.WriteAttr("TotalConsumedDataDocumentsExamined", this.TotalConsumedDataDocumentsExamined);			

			//write each producer.
			for (int i = 0; i < m_Producers.Count; i++)
			{
				m_Producers[i].ExportXml(writer);
			}

            // Problem consumers are written after every producer, whatever their order in the
            // imported document.
            if (ProblemConsumers!=null && ProblemConsumers.Length>0)
            {
                foreach (ProblemConsumer consumer in ProblemConsumers)
                {
                    writer.WriteStartElement("ProblemConsumer");
                    writer.WriteAttr("ProducerId", consumer.ProducerId);
                    writer.WriteAttr("Name", consumer.Name);

                    // ErrorMessage is omitted when null or empty, while Name is always passed to
                    // the writer.
                    if(consumer.ErrorMessage!=null && consumer.ErrorMessage.Length>0)
                    {
                        writer.WriteAttr("ErrorMessage", consumer.ErrorMessage);
                    }
                    writer.WriteEndElement();

                }

            }

		}


		/// <summary>
		/// A fresh instance holds 0. After import it holds the imported count, or -1 when the
		/// attribute was absent.
		/// </summary>
		public int TotalConsumedDataDocumentsExamined;
		


	}


	/// <summary>
	/// The ArrayList keeps insertion order for the indexer and Count, and the HybridDictionary maps
	/// ProducerId to the same Producer object for Find and the duplicate check.
	/// </summary>
	public class ProducerCollection 
	{
                
		private ArrayList m_pc = new ArrayList();
		private HybridDictionary m_Dict = new HybridDictionary();

		public ProducerCollection()
		{

		}

		

		/// <summary>
		/// returns the producer's index (zero based) in this
		/// collection.
		/// </summary>
		/// <param name="prod"></param>
		/// <returns></returns>
		public int Add(Producer prod)
		{
			// The key is a boxed uint, so Find must be given a uint as well. Add returns the list
			// index, so the third distinct producer returns 2. On a duplicate neither store is
			// touched and a System.Exception carries the formatted id.
			if (!m_Dict.Contains(prod.ProducerId))
			{
				m_Dict.Add(prod.ProducerId, prod);
				return m_pc.Add(prod);
			}
			else
			{
				string errMsg = EgdCoeConfigResources.ErrorMsgWhereUsedDuplicateID;
				throw new System.Exception(string.Format(errMsg, "Producer ID", prod.ProducerId));
			}

		}
		
		

		/// <summary>
		/// Returns null for an unknown id and does not throw.
		/// </summary>
		public Producer Find(uint ProducerId)
		{
			if (m_Dict.Contains(ProducerId))
			{
				return (Producer)m_Dict[ProducerId];
			}
			else
			{
				return null;
			}
		}

		public Producer this[int index]
		{
			get
			{
				return (Producer)m_pc[index];
			}
			set
			{
				m_pc[index] = value;
			}
		}
		
		public int Count
		{
			get {return m_pc.Count;}
		}

	}


	/// <summary>
	/// One producer element, with its name, its id and its produced exchanges.
	/// </summary>
	public class Producer : IXmlAble, IXmlSerializable 
	{
		string m_Name = string.Empty;
		public string Name
		{
			get {return m_Name;}
			set{m_Name = value;}
		}

		private uint m_ProducerId;
		public uint ProducerId
		{
			get {return m_ProducerId;}
			set {m_ProducerId = value;}
		}

		private ProducedExchangeCollection m_Exchanges = new ProducedExchangeCollection();
		public ProducedExchangeCollection Exchanges
		{
			get {return m_Exchanges;}
		}

		/// <summary>
		/// Reads both attributes before the children. Exchanges with ExchangeId 0 are dropped, and
		/// a repeated id throws from ProducedExchangeCollection.Add.
		/// </summary>
		public object ImportXml(IXmlTextReaderEx reader)
		{ 
			m_Name = reader.AttrToString("Name");
			m_ProducerId = reader.AttrToUInt32("ProducerId");
			//process children
			//add the exchanges to in memory data member
			for (string node = reader.FirstChild(); node != null; node = reader.NextChild())
			{
				
				if (node == "ProducedExchange")
				{
					ProducedExchange exch = new ProducedExchange();
					exch.ImportXml(reader);
					if (exch.ExchangeId > 0)
					{
						this.m_Exchanges.Add(exch);
					}
				}
				else
				{
					reader.SkipUnrecognizedElement();
				}
			}
			return this;
		}
	
		/// <summary>
		/// Opens its own Producer element and nests the exchanges in list order before closing it.
		/// </summary>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteStartElement("Producer");
			writer.WriteAttr("Name", m_Name);
			writer.WriteAttr("ProducerId", m_ProducerId);
			
			//export exchanges
			for (int i=0; i < m_Exchanges.Count; i++)
			{
				m_Exchanges[i].ExportXml(writer);
			}		
			
			writer.WriteEndElement();
		}
	}


	/// <summary>
	/// Keyed by ExchangeId with the same list-plus-dictionary pairing as ProducerCollection.
	/// TotalCount is a separate settable number, is not computed from the list, and nothing in this
	/// collection sets it.
	/// </summary>
	public class ProducedExchangeCollection
	{
        private int m_TotalCount = 0;
        private ArrayList m_pe = new ArrayList();
        private HybridDictionary m_hpe = new HybridDictionary();
		public ProducedExchangeCollection()
		{
		}

        // Summary:
        //   The Total number of produced exchanges *that had consumers*
        public int TotalCount
        {
            get { return m_TotalCount; }
            set { m_TotalCount = value; }
        }
		/// <summary>
		/// The number of exchanges in this collection
		/// </summary>
		public int Count
		{
			get {return m_pe.Count;}
		}
		
		public ProducedExchange this[int index]
		{
			get {return (ProducedExchange)m_pe[index];}
			set {m_pe[index] = value;}
		}

		/// <summary>
		/// Returns the index (zero based) of this item 
		/// in this collection
		/// </summary>
		/// <param name="exch"></param>
		/// <returns></returns>
		public int Add(ProducedExchange exch)
		{
            // A repeated ExchangeId throws without changing either store, and the order of the
            // first occurrences is kept.
            if (!m_hpe.Contains(exch.ExchangeId))
            {
                m_hpe.Add(exch.ExchangeId, exch);
                return m_pe.Add(exch);
            }
            else
            {
                string errMsg = EgdCoeConfigResources.ErrorMsgWhereUsedDuplicateID;
                throw new System.Exception(string.Format(errMsg, "Exchange ID", exch.ExchangeId));
            }
		}

        /// <summary>
        /// The id lookup decides whether anything is removed. The list then removes the first
        /// element equal to the passed object, and since ProducedExchange does not override Equals,
        /// that match is by reference.
        /// </summary>
        public void Remove(ProducedExchange exch)
        {
            if (m_hpe.Contains(exch.ExchangeId))
            {
                m_hpe.Remove(exch.ExchangeId);
                m_pe.Remove(exch);
            }
        }

        public void Remove(uint ExchangeId)
        {
            if (m_hpe.Contains(ExchangeId))
            {
                // The stored object is fetched from the dictionary before its key is removed; in
                // the opposite order it could no longer be found to remove from the list.
                m_pe.Remove(m_hpe[ExchangeId]);
                m_hpe.Remove(ExchangeId);
            }
        }

		public ProducedExchange Find(uint ExchangeId)
		{
			if (m_hpe.Contains(ExchangeId))
			{
				return (ProducedExchange)m_hpe[ExchangeId];
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// One exchange, holding its produced variables and the consumers listed directly under it.
	/// </summary>
	public class ProducedExchange : IXmlAble, IXmlSerializable
	{
		private uint m_ExchangeId;
		public uint ExchangeId
		{
			get {return m_ExchangeId;}
			set {m_ExchangeId = value;}
		}


		private ProducedVarCollection m_Variables = new ProducedVarCollection();
		public ProducedVarCollection Variables
		{
			get {return m_Variables;}
		}

		private ConsumerCollection m_Consumers = new ConsumerCollection();
		public ConsumerCollection Consumers
		{
			get {return m_Consumers;}
		}

		public object ImportXml(IXmlTextReaderEx reader)
		{ 
			m_ExchangeId = reader.AttrToUInt32("ExchangeId");
			
			//process children
			//add the vars and consumers to in memory data members
			for (string node = reader.FirstChild(); node != null; node = reader.NextChild())
			{
				
				if (node == "ProducedVar")
				{
					ProducedVar var = new ProducedVar();
					var.ImportXml(reader);
					
					// Unnamed variables are dropped. A repeated name is not stored twice, because
					// ProducedVarCollection.Add returns the existing index and discards the new
					// variable along with its consumers.
					if (var.Name != string.Empty)
					{
						this.m_Variables.Add(var);
					}
				}
				else if (node == "Consumer")
				{
					Consumer con = new Consumer();
					con.ImportXml(reader);
					// Exchange-level consumers are added with no ProducerId filter, unlike the
					// variable-level consumers in ProducedVar.ImportXml.
					this.m_Consumers.Add(con);
				}
				else
				{
					reader.SkipUnrecognizedElement();
				}
			}
			return this;
		}
		
		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteStartElement("ProducedExchange");
			writer.WriteAttr("ExchangeId", m_ExchangeId);
			
			System.Collections.IEnumerator iter = m_Variables.GetEnumerator();
			//If m_Variables.Count==0 then we'll bypass this
			while (iter.MoveNext())
			{
				((ProducedVar)iter.Current).ExportXml(writer);
			}

			// Consumers are written after all variables, so ProducedVar and Consumer children that
			// were interleaved in the input come out grouped.
			iter = m_Consumers.GetEnumerator();

            while (iter.MoveNext())
            {
                ((Consumer)iter.Current).ExportXml(writer);
            }

			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Keyed by Name in a HybridDictionary created with the default case-sensitive comparison, so
	/// "Pump" and "pump" are two separate entries.
	/// </summary>
	public class ProducedVarCollection 
	{
		private int m_TotalCount = 0;
		private ConsumerCollection m_Consumers = new ConsumerCollection();
		private ArrayList m_Vars = new ArrayList();
		private HybridDictionary m_hpe = new HybridDictionary();

		public ProducedVarCollection()
		{
		}


        //if two vars with the same name, return the index of the existing
        //var (which may be different than the one being added)
		public int Add(ProducedVar var)
		{
            // A null Name makes the dictionary call throw ArgumentNullException before anything is
            // stored.
            if (!m_hpe.Contains(var.Name))
            {
                m_hpe[var.Name] = var;
                return m_Vars.Add(var);
            }
            else
            {
                // After adding "A" and then "B", adding another "A" returns 0, and the new object
                // is kept in neither store.
                return m_Vars.IndexOf(m_hpe[var.Name]);
            }
		}

		public ProducedVar Find(string name)
		{
			if (m_hpe.Contains(name))
			{
				return (ProducedVar)m_hpe[name];
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// Removal is keyed on the variable's Name in the dictionary, but the list removes the
        /// passed instance itself.
        /// </summary>
        public void Remove(ProducedVar var)
        {
            if (m_hpe.Contains(var.Name))
            {
                m_Vars.Remove(var);
                m_hpe.Remove(var.Name);
            }
        }

        public void Remove(string name)
        {
            if (m_hpe.Contains(name))
            {
                // The stored object is looked up before its key is removed, for the same reason as
                // in ProducedExchangeCollection.Remove(uint).
                m_Vars.Remove(m_hpe[name]);
                m_hpe.Remove(name);
            }
        }
		public ProducedVar this[int index] 
		{
			get {return (ProducedVar)m_Vars[index];}
			set {m_Vars[index] = value;}
		}

        public IEnumerator GetEnumerator()
        {
            return m_Vars.GetEnumerator();
        }

		/// <summary>
		/// The total number of produced vars (consumed by consumers) with no discrimination
		/// by direction
		/// </summary>
		public int TotalCount
		{
			get {return m_TotalCount;}
			set {m_TotalCount = value;}
		}

		/// <summary>
		/// The number of produced vars (consumed by consumers) with the provided direction
		/// </summary>
		public int Count
		{
			get {return m_Vars.Count;}
		}
	}

	/// <summary>
	/// Base variable type. The protected constructor sets its defaults, and the DataMember
	/// properties are the ones data-contract serialization handles.
	/// </summary>
	[System.Runtime.Serialization.DataContract()]
	public class EgdVarBase : EgdCoeExtesionableBase, IEgdVar, IHasConfigExtensions
	{
		protected string m_Name;
		protected EgdDataTypes m_DataType;
		protected int m_Length;
		protected string m_Address;
		protected bool m_Writable;
		protected int m_ValueOffset;
		protected int m_HealthOffset;

		/// <summary>
		/// Chains to the protected constructor, so a named variable starts with UNDEFINED type,
		/// length 0, an empty address, not writable, and both offsets at -1.
		/// </summary>
		public EgdVarBase(string varName)
			:this()
		{
			m_Name = varName;
		}

		protected EgdVarBase()
		{
			m_DataType = EgdDataTypes.UNDEFINED;
			m_Length = 0;
			m_Address = string.Empty;
			m_Writable = false;
			m_ValueOffset = -1;
			m_HealthOffset = -1;
		}

		/// <summary>
		/// Does not chain to this(), so every value comes from the other variable through Copy.
		/// </summary>
		public EgdVarBase(IEgdVar other)
		{
			Copy(other);
		}

		/// <summary>
		/// Copies through the properties, so the DataType text is parsed back into the enum and a
		/// negative length on the source arrives as 0 through its Length getter.
		/// </summary>
		protected void Copy(IEgdVar other)
		{
			m_Name = other.Name;
			this.DataType = other.DataType;
			this.Length = other.Length;
			this.Address = other.Address;
			this.Writable = other.Writable;
			this.ValueOffset = other.ValueOffset;
			this.HealthOffset = other.HealthOffset;
			base.Copy(other);//IHasConfigExtensions

		}
		

		/// <summary>
		/// Passes the raw m_Length, while DataLengthBits passes the clamped Length; the two differ
		/// only when the stored length is negative.
		/// </summary>
		public int NumBits
		{
			get 
			{
				return EgdDataType.BitLength(m_DataType, m_Length);
			}
		}

		/// <summary>
		/// Say whether another variable is the same
		/// variable
		/// </summary>
		/// <param name="var"></param>
		/// <returns></returns>
		public bool IsSameVar(EgdVarBase var)
		{
			if (var == null)
			{
				return false;
			}

			if (this.Name != var.Name)
			{
				return false;
			}

			if (this.DType != var.DType)
			{
				return false;
			}

			if (this.Length != var.Length)
			{
				return false;
			}
			return true;
		}

		[System.Runtime.Serialization.DataMember()]
		public string Name
		{
			get {return m_Name;}
			set
			{
				m_Name = value;
			}
		}
		
		[System.Runtime.Serialization.DataMember()]
		public EgdDataTypes DType
		{
			get {return m_DataType;}
			set {m_DataType = value;}
		}

		public string DataType
		{
			get
			{
				return this.m_DataType.ToString();
			}
			set
			{
				try
				{				
					// Enum.IsDefined is case sensitive while the Parse below ignores case, so a
					// name with different case falls to UNDEFINED. A null value throws
					// ArgumentNullException, which is an ArgumentException and so also gives
					// UNDEFINED.
					if (Enum.IsDefined(typeof(EgdDataTypes), value))
					{
						m_DataType = (EgdDataTypes)Enum.Parse(typeof(EgdDataTypes), value, true);
					}
					else
					{
						m_DataType = EgdDataTypes.UNDEFINED;
					}
				}
				catch(ArgumentException)
				{
					m_DataType = EgdDataTypes.UNDEFINED;
				}
			}
		}

		public int DataLengthBits
		{
			get
			{
				int numBits = EgdDataType.BitLength(m_DataType, this.Length);
				return numBits;
			}
		}

		[System.Runtime.Serialization.DataMember()]
		public int Length
		{
			// A negative stored length reads as 0, while the setter stores any value unchanged.
			get {return (m_Length<0)?0:m_Length;}
			set {m_Length = value;}
		}

		/// <summary>
		/// The base type always reports 0 and ignores assignments. ValidateVar copies this value
		/// and ProducerId into its results, so a nonzero id there comes from a derived override.
		/// </summary>
		[System.Runtime.Serialization.DataMember()]
		public virtual uint ExchangeId
		{
			get
			{
				return 0;
			}
			set
			{}
		}

		[System.Runtime.Serialization.DataMember()]
		public virtual uint ProducerId
		{
			get
			{
				return 0;
			}
			set
			{}
		}

		public string Address
		{
			get {return m_Address;}
			set {m_Address = value;}
		}
	
		[System.Runtime.Serialization.DataMember()]
		public bool Writable
		{
			get {return m_Writable;}
			set {m_Writable = value;}
		}

		[System.Runtime.Serialization.DataMember()]
		public int ValueOffset
		{
			get {return m_ValueOffset;}
			set {m_ValueOffset = value;}
		}
	
		[System.Runtime.Serialization.DataMember()]
		public int HealthOffset
		{
			get {return m_HealthOffset;}
			set {m_HealthOffset = value;}
		}


		/// <summary>
		/// Appends one EgdValidationResult per failed check and neither clears nor throws, so a
		/// single variable can add up to four entries.
		/// </summary>
		public void ValidateVar(string context, ArrayList errors)
		{
			string errorMessage;

			// Check Name exists
			if (this.Name == null || this.Name.Length==0)
			{
				errorMessage = EgdCoeConfigResources.ErrorMsgXML_NameEmpty;
				errors.Add(new EgdValidationResult(string.Format(errorMessage, "Name", context)));
			}
		
			// Tests the raw m_Length, so a STRING with a negative stored length is reported as
			// well.
			if (m_DataType == EgdDataTypes.STRING && m_Length < 1)
			{
				errorMessage = EgdCoeConfigResources.ErrorMsgXML_StringLenError;
				errors.Add(new EgdValidationResult(string.Format(errorMessage, context)));
			}			

			// The bits used are the per-element bit length times the element count, so four 16-bit
			// elements use 64 bits. The check is done in bits against the byte maximum times
			// eight, and the default ValueOffset of -1 lowers the sum by one.
			int usedLen = EgdDataType.BitLength(this.DType) * this.Length;
			// Value-Offset + config must be <= MaxDataLengthAllowedByEgdSpecification * 8
			if (ValueOffset + usedLen > EgdExchangeBase.MaxDataLengthAllowedByEgdSpecification * 8)
			{
				// Formats a bit offset as byte.bit, so a ValueOffset of 35 becomes "0004.3", since
				// 35 / 8 is 4 and 35 % 8 is 3.
				string artist = (ValueOffset / 8).ToString("0000") + '.' + (ValueOffset % 8).ToString();
				//"The value of {0} for {1} ({2} bits) was +{3} bytes beyond Maximum Data Length ({4}) in context: {5}."
				string errorMsgBADVARS_ValOffset = EgdCoeConfigResources.ErrorMsgXML_OffsetTooLarge;
				errorMessage = string.Format(errorMsgBADVARS_ValOffset, Name, artist, usedLen,
					EgdExchangeBase.MaxDataLengthAllowedByEgdSpecification,
					context);
				EgdValidationResult result = new EgdValidationResult(errorMessage);
				result.ProducerId = this.ProducerId;
				result.ExchangeId = this.ExchangeId;
				// Yields null for variables that do not implement IEgdConsumedVar.
				result.ConsumedVariable = this as IEgdConsumedVar;
				result.VariableName = Name;
				errors.Add(result);
			}
			// Health Offset must be <= MaxDataLengthAllowedByEgdSpecification * 8
			if (HealthOffset > EgdExchangeBase.MaxDataLengthAllowedByEgdSpecification * 8)
			{
				string artist = (HealthOffset / 8).ToString("0000") + '.' + (HealthOffset % 8).ToString();
				//"The value of {0} for {1} was beyond {2} in context: {3}."
				string errorMsgBADVARS_ValOffset = EgdCoeConfigResources.ErrorMsgXML_HealthOffsetTooLarge;
				errorMessage = string.Format(errorMsgBADVARS_ValOffset,
					Name, artist,
					EgdExchangeBase.MaxDataLengthAllowedByEgdSpecification,
					context);
				EgdValidationResult result = new EgdValidationResult(errorMessage);
				result.ProducerId = this.ProducerId;
				result.ExchangeId = this.ExchangeId;
				result.ConsumedVariable = this as IEgdConsumedVar;
				result.VariableName = Name;
				errors.Add(result);
			}
		}

		/// <summary>
		/// protected helper function for derived classes' GetDifferences implementation
		/// Returns a value to indicate the status of how the value in the other
		/// instance compares to this instance's value....
		/// Compares only the EgdVarBase properties
		/// </summary>
		/// <param name="xmlContext"></param>
		/// <param name="context"></param>
		/// <param name="dc"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		protected int GetDifferences(string xmlContext, string context, EgdDocumentDifferencesCollection dc, EgdVarBase obj)
		{
            bool HarderFailure = false;
            bool EasierFailure = false;

			// Case-insensitive, so "Pump" against "PUMP" adds no entry.
			if (string.Compare(this.Name, obj.Name, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "Name", this.Name, obj.Name));
			}


			// DataType is compared as the enum's text, so two unparseable type names both read as
			// UNDEFINED and compare equal.
			if (string.Compare(this.DataType, obj.DataType, true) != 0)
			{
				HarderFailure = true;
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "DType", this.DataType, obj.DataType));
			}

			if (string.Compare(this.Address, obj.Address, true) != 0)
			{
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "Address", this.Address, obj.Address));
			}

			// HOffs
			if (this.HealthOffset != obj.HealthOffset)
			{
				HarderFailure = true;
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "HOffs", this.HealthOffset.ToString(), obj.HealthOffset.ToString()));
			}

			if (this.Length != obj.Length)
			{
				HarderFailure = true;
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "Length", this.Length.ToString(), obj.Length.ToString()));
			}

			if (this.ValueOffset != obj.ValueOffset)
			{
				HarderFailure = true;
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "VOffs", this.ValueOffset.ToString(), obj.ValueOffset.ToString()));
			}

			//we need to check this before Relaxing the return value below...
			if(this.Writable != obj.Writable)
			{
                // For example, this.Writable false with obj.Writable true sets the 10 score, while
                // true against false gives only 1.
                if(!this.Writable && obj.Writable)
                {
                    HarderFailure=true;
                }
                else
                {
                    EasierFailure=true;
                }
				dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "Writable", this.Writable.ToString(), obj.Writable.ToString()));
			}

			// A harder difference outranks an easier one, so both together still return 10.
			if(HarderFailure)
            return 10;

            if(EasierFailure)
                return 1;

            return 0;
		}
	}

	/// <summary>
	/// A variable that carries its own list of consumers, separate from the consumers held on the
	/// exchange.
	/// </summary>
	public class ProducedVar : EgdVarBase, IXmlAble, IXmlSerializable
	{
		private ConsumerCollection m_Consumers = new ConsumerCollection();
		
		public ProducedVar(string Name)
			: base(Name)
		{
		}
		public ProducedVar()
			:base()
		{}
		public ConsumerCollection Consumers
		{
			get {return m_Consumers;}
		}

		/// <summary>
		/// Public entry point that forwards to the protected EgdVarBase.Copy.
		/// </summary>
		public void Copy(IEgdVar var)
		{
			base.Copy(var);
		}

		/// <summary>
		/// Only Name is imported, so the other EgdVarBase fields keep their constructor defaults.
		/// Consumers with ProducerId 0 are dropped.
		/// </summary>
		public object ImportXml(IXmlTextReaderEx reader)
		{
			m_Name = reader.AttrToString("Name");

			//process children
			//add the consumers to in memory data members
			for (string node = reader.FirstChild(); node != null; node = reader.NextChild())
			{
				if (node == "Consumer")
				{
					Consumer con = new Consumer();
					con.ImportXml(reader);
					if (con.ProducerId>0)
					{
						this.m_Consumers.Add(con);
					}
				}
			}
			
			return this;
		}
		
		/// <summary>
		/// Exports only Name and the consumers; type, length, address and offsets are not written.
		/// </summary>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteStartElement("ProducedVar");
			writer.WriteAttr("Name", m_Name);
			
			System.Collections.IEnumerator iter = m_Consumers.GetEnumerator();

			while (iter.MoveNext())
			{
				((Consumer)iter.Current).ExportXml(writer);
			}
			writer.WriteEndElement();		
		}
	}

	/// <summary>
	/// Backed by a list only, with no key, so duplicate consumers are kept in insertion order.
	/// TotalCount is stored separately, and nothing in this collection sets it.
	/// </summary>
	public class ConsumerCollection
	{
        
		private ArrayList m_Cc = new ArrayList();
		private int m_TotalCount = 0;
        

		public ConsumerCollection()
		{

		}

		// Summary:
		//   This is a proprty that is used solely for the performance gain 
		//   of not having to enumerate all the consumers to do a total count
		//   of their in the collection.  The value of this property is 
		//   calculated when the data is imported from the device.
		public int TotalCount
		{
			get { return m_TotalCount; }
			set { m_TotalCount = value; }
		}

		public Consumer this[int index] 
		{
			get {return (Consumer)m_Cc[index];}
			set {m_Cc[index] = value;}
		}

		public int Add(Consumer con)
		{
			return m_Cc.Add(con);
		}

		public int Count
		{
			get {return m_Cc.Count;}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_Cc.GetEnumerator();
		}
	}

	public class Consumer : IXmlAble, IXmlSerializable
	{			
		private string m_Name;
		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		private uint m_ProducerId;
		public uint ProducerId
		{
			get {return m_ProducerId;}
			set {m_ProducerId = value;}
		}
		
		/// <summary>
		/// Reads two attributes and no children, so the element's content is left to the caller's
		/// reader loop.
		/// </summary>
		public object ImportXml(IXmlTextReaderEx reader)
		{ 
			m_Name = reader.AttrToString("Name");

			m_ProducerId = reader.AttrToUInt32("ProducerId");
			return this;
		}

		/// <summary>
		/// Writes a self-contained Consumer element with Name and ProducerId.
		/// </summary>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteStartElement("Consumer");
			writer.WriteAttr("Name", m_Name);
			writer.WriteAttr("ProducerId", m_ProducerId);
			
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Reuses the whole where-used model unchanged. The new constant hides the base element name,
	/// and the static constructor registers this subtype under that name.
	/// </summary>
	public class EgdUnusedData : EgdWhereUsedData, IXmlAble, IXmlSerializable
    {
        //used by the xml Exporter
        public new const string XmlElementName = "EgdUnusedData";

        static EgdUnusedData()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdUnusedData), XmlElementName);
        }
    }

}
