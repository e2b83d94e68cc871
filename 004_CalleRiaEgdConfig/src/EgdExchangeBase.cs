namespace CalleRia.EgdConfig
{
	using System;                      
	using System.Collections;
	using System.Collections.Specialized;
	using QuataTro.Automation;
	using QuataTro.Util;
        
	/// <summary>
	/// EgdExchangeBase object is a base that is to be used by EgdConsumer and EgdProducer, and it
	/// does some of the apparent common things in the exchanges.  Note that this merely represents
	/// raw data, and no structure about variables or defined structures exists at this layer of modeling.
	/// See the EgdConfiguration class for more information...
	/// </summary>
	public abstract class EgdExchangeBase : EgdCoeExtesionableBase, IEgdExchangeBase, IHasConfigExtensions
	{
        /// <summary>
        /// Constructor for the EGD Exchange Base class.
        /// </summary>
        /// <param name="id">The EGD Exchange ID that is unique throughout the BRI.</param>
		public EgdExchangeBase(UInt32 id)
			: base()
		{
			this.m_ExchangeId = id;
			m_ConfigTime = new EgdTimeSpec();
            SigMajor = 0;
            SigMinor = 0;
            m_Period = new EgdTimeSpec();
			m_DataLength = -1;
			m_Destinations = new ArrayList();
			m_Name = null;
			m_Page = null;
		}
        /// <summary>
        /// Common method for copying EGD Exchange information that is in this base.
        /// </summary>
        /// <param name="other">A read-only interface to move data from.</param>
        protected void CopyOther(IEgdExchangeBase other)
        {
            Copy(other);
            m_ExchangeId = other.ExchangeId;
            m_ConfigTime = new EgdTimeSpec(other.ConfigTime);
            SigMajor = other.SigMajor;
            SigMinor = other.SigMinor;
            m_Period = new EgdTimeSpec(other.Period);
            if (other.HasDataLength)
                DataLength = other.DataLength;
            else
                m_DataLength = -1;
            CopyDestinataions(other.Destinations);
            m_Name = other.Name;
            if (m_Name.Length == 0)
                m_Name = null;
            m_Page = other.Page;
            if (m_Page.Length == 0)
                m_Page = null;
        }
        /// <summary>
        /// Performs the destination copy during CopyOther.
        /// </summary>
        /// <param name="src">The source of the IEgdProducerDestination to copy.</param>
        protected void CopyDestinataions(IEgdProducerDestination[] src)
        {
            for (int i = 0; i < src.Length; i++)
            {
                EgdProducerDestination ned = new EgdProducerDestination();
                ned.Copy(src[i]);
                AddDestination(ned);
            }
        }
        /// <summary>
        /// Give access to the host and network destinations that could be found in the database.
        /// </summary>
        public IEgdProducerDestination[] Destinations
        {
            get
            {
                IEgdProducerDestination[] retVal = new EgdProducerDestination[m_Destinations.Count];
                m_Destinations.CopyTo(retVal);
                return retVal;
            }
        }
        /// <summary>
        /// Add a new destination to the list documented here for completeness.
        /// </summary>
        /// <param name="hostName">The human friendly host name, which must be unique across networks.</param>
        /// <param name="address">An IP address for the host, used when name resolution fails.</param>
        /// <param name="networkName">The network name where the host resides.</param>
        /// <returns>An IEgdProducerDestination that was added to the document.</returns>
        public IEgdProducerDestination AddDestination(string hostName, string address, string networkName)
        {
            EgdProducerDestination ned = new EgdProducerDestination();
            ned.HostName = hostName;
            ned.IPAddress = address;
            ned.NetworkName = networkName;
            AddDestination(ned);
            return ned;
        }
        /// <summary>
        /// Adds a destination that exactly resembles another destination interface...
        /// </summary>
        /// <param name="other">The interface to create a new copy off of.</param>
        /// <returns>An IEgdProducerDestination that was added to the document.</returns>
        public IEgdProducerDestination AddDestination(IEgdProducerDestination other)
        {
            EgdProducerDestination ned = new EgdProducerDestination();
            ned.Copy(other);
            AddDestination(ned);
            return ned;
        }

        /// <summary>
        /// Adds a new destination to the produced exchange.
        /// </summary>
        /// <param name="dest">The destination to add.</param>
        protected void AddDestination(EgdProducerDestination dest)
		{
			m_Destinations.Add(dest);
        }
        /// <summary>
        /// Sorts destinations by host name, and then IP Address.
        /// </summary>
        public void SortDestinations()
        {
            DestinationsSort sorter = new DestinationsSort();
            m_Destinations.Sort(sorter);
        }

		/// <summary>
		/// Clear any current destinations.
		/// </summary>
		public void ClearDestinations()
		{
			m_Destinations.Clear();
		}

		/// <summary>
		/// True if this object is actually an EgdConsumer object.
		/// </summary>
		public bool IsConsumed
		{
			get
			{
				return !IsProduced;
			}
		}
        /// <summary>
        /// Gives read/write access to the Exchange ID attribute.
        /// </summary>
        public UInt32 ExchangeId
        {
            get
            {
                return m_ExchangeId;
            }
            set
            {
                if (value == 0)
                {
                    string msg = EgdCoeConfigResources.ErrorMsg_INVALID_EXCHANGE_ID;
                    msg = ConfigStatus.Format(msg, value);
                    throw new System.ArgumentException(msg);
                }
                m_ExchangeId = value;
            }
        }
        /// <summary>
        /// The EGD Exchange Period attribute is shared between producers and subscribers.
        /// </summary>
        public IEgdTimeSpec Period
        {
            get
            {
                return m_Period;
            }

            set
            {
                if (value == null)
                    m_Period = new EgdTimeSpec(0, 0);
                else
                    m_Period = new EgdTimeSpec(value.Seconds, value.Nanoseconds);
            }
        }
        /// <summary>
        /// The EGD signature major number for the exchange.
        /// </summary>
		public UInt32 SigMajor
		{
			get
			{
				return m_SigMajor;
			}
			set
			{
				m_SigMajor = value;
			}
		}
        /// <summary>
        /// The EGD signature minor number for the exchange.
        /// </summary>
        public UInt32 SigMinor
		{
			get
			{
				return m_SigMinor;
			}
			set
			{
				m_SigMinor = value;
			}
		}
        /// <summary>
        /// The EGD Time Spec associated with the exchange.
        /// </summary>
        public IEgdTimeSpec ConfigTime
        {
            get
            {
                return m_ConfigTime;
            }
            set
            {
                m_ConfigTime = new EgdTimeSpec(value.Seconds, value.Nanoseconds);
            }
        }
        /// <summary>
        /// Read-only.  True if the data length property has one established, false if it is not available.
        /// </summary>
        public bool HasDataLength
        {
            get
            {
                if (m_DataLength < 0)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Gives access to the data length property, which must be sent with the associated EgdOwner object to be documented.
        /// </summary>
        public UInt32 DataLength
        {
            get
            {
                if (m_DataLength < 0)
                    return 0;
                return (UInt32)m_DataLength;
            }
            set
            {
                m_DataLength = (int)value;
            }
        }
        /// <summary>
        /// Gives access to the name property, which must be sent with the associated EgdOwner object to be documented.
        /// </summary>
        public string Name
		{
			get
			{
				if(m_Name == null)
					return string.Empty;
				return m_Name;
			}
			set
			{
				if (value.Length == 0)
					m_Name = null;
				else
					m_Name = value;
			}
		}
        /// <summary>
        /// Gives access to the page property, which must be sent with the associated EgdOwner object to be documented.
        /// </summary>
        public string Page
		{
			get
			{
				if(m_Page == null)
					return string.Empty;
				return m_Page;
			}
			set
			{
				if (value.Length == 0)
					m_Page = null;
				else
					m_Page = value;
			}
		}

        /// <summary>
        /// Maximum Length of a Ethernet Global Data (EGD) packet is described by the EGD Spec.
        /// </summary>
        public static readonly UInt32 MaxDataLengthAllowedByEgdSpecification = EgdConstants.MaxEgdExchangeDataLength;	// implied by the specification.

        /// <summary>
        /// Validate method.
        /// </summary>
        /// <param name="errors">List containing errors to be updated with this invocation.</param>
        /// <param name="producerId">The producer ID property, which is required.</param>
        /// <param name="elementName">The context under which this method is being executed.</param>
        protected void ValidateBase(System.Collections.ArrayList errors, UInt32 producerId, string elementName)
		{
			string contextName = "Exchange[" + ExchangeId + "]";
			ValidateMethods.ExchangeID(ExchangeId, "ExchangeId", errors);
			contextName = "Exchange[" + ExchangeId + "].Destination";
			foreach(EgdProducerDestination dest in m_Destinations)
				dest.Validate(contextName, errors, producerId, ExchangeId);
			if(DataLength > MaxDataLengthAllowedByEgdSpecification)
			{
				string msg = EgdCoeConfigResources.ErrorMsgXML_ExchangeExceedsMaxProtocolLength;
				EgdValidationResult result = EgdValidationResult.CreateError(msg, ProducerId,
					ExchangeId, ProducerId);
				errors.Add(result);
			}

		}

        /// <summary>
        /// Imports all of the XML attributes from the reader parameter...
        /// </summary>
        /// <param name="reader">A valid XmlTextReader not Y except that it is at a configuration file element
        /// of type Producer or Consumer.</param>
        protected void ImportXmlAttributes(IXmlTextReaderEx reader, string elementName, bool isProduced)
        {
            ExchangeId = reader.AttrToUInt32("ExchangeId");
            if (!ValidateMethods.ExchangeID(ExchangeId, elementName, null))
                reader.ReportValidateError(true, ConfigStatus.Format(EgdCoeConfigResources.ErrorMsg_INVALID_EXCHANGE_ID, ExchangeId));

            if (reader.HasAttribute("SigMajor"))
                SigMajor = reader.AttrToUInt32();
            if (reader.HasAttribute("SigMinor"))
                SigMinor = reader.AttrToUInt32();

            if (reader.HasAttribute("ConfigTimeSecs"))
                ConfigTime.Seconds = reader.AttrToUInt32();
            if (reader.HasAttribute("ConfigTimeNSecs"))
                ConfigTime.Nanoseconds = reader.AttrToInt32();
            if (ConfigTime.Nanoseconds < 0 || ConfigTime.Nanoseconds > 999999999)
            {
                string msg = ConfigStatus.Format(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeOutOfRange,
                    "ConfigTimeNSecs", 0, 999999999, ConfigTime.Nanoseconds);
                reader.ReportValidateError(true, msg);
                ConfigTime.Nanoseconds = 0;
            }

            if (isProduced)
            {
                Period.Seconds = reader.AttrToUInt32("PeriodSecs");
                Period.Nanoseconds = reader.AttrToInt32("PeriodNSecs");
            }
            else
            {
                if (reader.HasAttribute("PeriodSecs"))
                    Period.Seconds = reader.AttrToUInt32();
                if (reader.HasAttribute("PeriodNSecs"))
                    Period.Nanoseconds = reader.AttrToInt32();
            }
            if (Period.Nanoseconds < 0 || Period.Nanoseconds > 999999999)
            {
                string msg = ConfigStatus.Format(EgdCoeConfigResources.ErrorMsg_XML_PARSE_ERROR_AttributeOutOfRange,
                    "PeriodNSecs", 0, 999999999, Period.Nanoseconds);
                reader.ReportValidateError(true, msg);            
            }

            if (reader.HasAttribute("DataLength"))
                DataLength = reader.AttrToUInt32();// Don't validate, it's a uint!
            if (reader.HasAttribute("Page"))
                Page = reader.AttrToString();
        }
        /// <summary>
        /// Exports the base class Egd Exchange XML attributes.
        /// </summary>
        /// <param name="writer">The required XML writer to write the attributes to.</param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer, bool isProduced)
        {
            writer.WriteAttr("ExchangeId", ExchangeId);
            writer.WriteAttr("SigMajor", SigMajor);
            if (SigMinor != 0)
                writer.WriteAttr("SigMinor", SigMinor);
            base.ExportXmlAttributes(writer);
            if (isProduced || Period.Seconds != 0 || Period.Nanoseconds != 0)
            {
                writer.WriteAttr("PeriodSecs", Period.Seconds);
                writer.WriteAttr("PeriodNSecs", Period.Nanoseconds);
            }
            if (ConfigTime.Seconds != 0 || ConfigTime.Nanoseconds != 0)
            {
                writer.WriteAttr("ConfigTimeSecs", ConfigTime.Seconds);
                writer.WriteAttr("ConfigTimeNSecs", ConfigTime.Nanoseconds);
            }
            if (HasDataLength)
                writer.WriteAttr("DataLength", DataLength);
            if (Name.Length > 0)
                writer.WriteAttributeString("Name", Name);
            if (Page.Length > 0)
                writer.WriteAttributeString("Page", Page);
        }
        /// <summary>
        /// Exports the XML element for the exchange.
        /// </summary>
        /// <param name="writer">The required XML writer to write the exchange to.</param>
        public virtual void ExportXml(IXmlTextWriterEx writer)
        {
            ExportExchInfoConfigExtension();
            ExportXmlAttributes(writer, true);
        }

        /// <summary>
        /// Determines if we actually need to write a configuration extension for the BrabeLorExchInfo interface...
        /// </summary>
        private bool HasBrabeLorExchInfoConfigExtension
        {
            get
            {
                BrabeLorExchInfo info = ExchangeInfo;
                if (info == null)
                    return false;
                string x1 = XmlDocWriter.WriteToString(new BrabeLorExchInfo(), null, false);
                string x2 = XmlDocWriter.WriteToString(info, null, false);
                return (string.Compare(x1, x2) != 0);
            }
        }

        /// <summary>
        /// Exports the BrabeLorExchInfo class for writing to a disk file.
        /// </summary>
        private void ExportExchInfoConfigExtension()
        {
            if (HasBrabeLorExchInfoConfigExtension)
            {
                string xml = XmlDocWriter.WriteToString(ExchangeInfo, null, false);
                IEgdConfigExtension cx = null;
                if (HasConfigExtensions)
                {
                    foreach (IEgdConfigExtension x in ConfigExtensions)
                    {
                        if (x.Company == "http://pdweb.salem.ge.com" && x.ExtensionCode == "ExchangeInfo")
                        {
                            cx = x;
                            break;
                        }
                    }
                }
                if (cx == null)
                    cx = ConfigExtensions.Add("http://pdweb.salem.ge.com", "ExchangeInfo");
                cx.InnerXml = xml;
            }
        }

        /// <summary>
        /// Gets the required column names for these base properties...
        /// </summary>
        /// <returns>A string array of CSV field names to use.</returns>
        protected string[] GetCsvNamesBase()
        {
            string[] col = new string[8];

            col[0] = "ExchConfigTimeSeconds";
            col[1] = "ExchConfigTimeNanoSeconds";
            col[2] = "ExchangeId";
            col[3] = "ExchPeriodSeconds";
            col[4] = "ExchPeriodNanoSeconds";
            col[5] = "ExchSigMajor";
            col[6] = "ExchSigMinor";
            col[7] = "ExchPage";
            return col;
        }

        /// <summary>
        /// Given a read-only CSV data source, import BOTH producer and consumer CSV, including destinations.
        /// </summary>
        /// <param name="csvData">A read-only CSV data source.</param>
        /// <param name="errorHandler">A valid reference to a (CsvErrorHandler) delegate for errors in CSV interpretation.</param>
        /// <param name="isProduced">True if generic, non-type-specific handling is required because the exchange is known to be a producer)</param>
        protected void CsvToObjectBase(ICsvData csvData, CsvErrorHandler errorHandler, bool isProduced)
        {
            object o; // cast this to get type out of the column...
            o = CsvFileUtility.ReadCsvColumnItem("ExchConfigTimeSeconds", csvData, csvData.Index, typeof(UInt32), errorHandler, this);
            if (o != null && o.GetType() == typeof(UInt32))
                ConfigTime.Seconds = (UInt32)o;
            o = CsvFileUtility.ReadCsvColumnItem("ExchConfigTimeNanoSeconds", csvData, csvData.Index, typeof(Int32), errorHandler, this);
            if (o != null && o.GetType() == typeof(Int32))
                ConfigTime.Nanoseconds = (Int32)o;
            o = CsvFileUtility.ReadCsvColumnItem("ExchPeriodSeconds", csvData, csvData.Index, typeof(UInt32), errorHandler, this);
            if (o != null && o.GetType() == typeof(UInt32))
                Period.Seconds = (UInt32)o;
            o = CsvFileUtility.ReadCsvColumnItem("ExchPeriodNanoSeconds", csvData, csvData.Index, typeof(Int32), errorHandler, this);
            if (o != null && o.GetType() == typeof(Int32))
                Period.Nanoseconds = (Int32)o;
            o = CsvFileUtility.ReadCsvColumnItem("ExchSigMajor", csvData, csvData.Index, typeof(UInt32), errorHandler, this);
            if (o != null && o.GetType() == typeof(UInt32))
                SigMajor = (UInt32)o;
            o = CsvFileUtility.ReadCsvColumnItem("ExchSigMinor", csvData, csvData.Index, typeof(UInt32), errorHandler, this);
            if (o != null && o.GetType() == typeof(UInt32))
                SigMinor = (UInt32)o;
            o = CsvFileUtility.ReadCsvColumnItem("ExchPage", csvData, csvData.Index, typeof(string), errorHandler, this);
            if (o != null && o.GetType() == typeof(string))
                Page = (string)o;

            if (Destinations.Length == 0)
            {
                int destIndex = 0;
                string name;
                if (isProduced)
                    name = "ExchDestination" + destIndex;
                else
                    name = "ExchTransferAddress" + destIndex;

                while (csvData.Contains(name))
                {
                    o = CsvFileUtility.ReadCsvColumnItem(name, csvData, csvData.Index, typeof(string), errorHandler, this);
                    if (o != null && o.GetType() == typeof(string) && o.ToString() != string.Empty)
                    {
                        try
                        {
                            this.AddDestination(null, o.ToString(), null);
                        }
                        catch (Exception ex)
                        {
                            if (errorHandler != null)
                            {
                                CsvErrorEventArgs evt = new CsvErrorEventArgs(this, ex.Message, CsvErrorType.ErrorTypeInvalidColumnValue,
                                    csvData.LineNumber(csvData.Index), csvData.ColumnNumber(name), name, o.ToString());
                                errorHandler(this, evt);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // advance to next param pair...
                    destIndex++;
                    if (isProduced)
                        name = "ExchDestination" + destIndex;
                    else
                        name = "ExchTransferAddress" + destIndex;
                }
            }
        }

        /// <summary>
        /// Gets CSV data for the exchange base properties.
        /// </summary>
        /// <param name="data">The CSV data source to return these properties in.</param>
        /// <param name="requestedNames">A list of requested properties.  A member name will not be found
        /// here if the requested names were meant for other data sources, or for other classes...</param>
        /// <param name="isProduced">Usually contextual variables that indicate if this is a producer.</param>
        public void GetCsvDataBase(ICsvData data, StringCollection requestedNames, bool isProduced)
        {
            ICsvColumn col;
            string val;

            if (requestedNames.Contains("ExchConfigTimeSeconds"))
            {
                col = new CsvColumn("ExchConfigTimeSeconds");
                val = XmlWriteUty.ConvertToAttrString(ConfigTime.Seconds);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchConfigTimeNanoSeconds"))
            {
                col = new CsvColumn("ExchConfigTimeNanoSeconds");
                val = XmlWriteUty.ConvertToAttrString(ConfigTime.Nanoseconds);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchangeId"))
            {
                col = new CsvColumn("ExchangeId");
                val = XmlWriteUty.ConvertToAttrString(ExchangeId);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchPeriodSeconds"))
            {
                col = new CsvColumn("ExchPeriodSeconds");
                val = XmlWriteUty.ConvertToAttrString(Period.Seconds);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchPeriodNanoSeconds"))
            {
                col = new CsvColumn("ExchPeriodNanoSeconds");
                val = XmlWriteUty.ConvertToAttrString(Period.Nanoseconds);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchSigMajor"))
            {
                col = new CsvColumn("ExchSigMajor");
                val = XmlWriteUty.ConvertToAttrString(SigMajor);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchSigMinor"))
            {
                col = new CsvColumn("ExchSigMinor");
                val = XmlWriteUty.ConvertToAttrString(SigMinor);
                col.ColumnValues.Add(val);
                data.Add(col);
            }
            if (requestedNames.Contains("ExchPage"))
            {
                col = new CsvColumn("ExchPage");
                col.ColumnValues.Add(Page);
                data.Add(col);
            }

            ICsvData dataDest = new CsvData();
            int destIndex = 0;
            foreach (IEgdProducerDestination dest in Destinations)
            {
                string colName;
                if (isProduced)
                    colName = "ExchDestination" + destIndex;
                else
                    colName = "ExchTransferAddress" + destIndex;

                if (requestedNames.Contains(colName))
                {
                    ICsvColumn cdest = new CsvColumn(colName);
                    cdest.ColumnValues.Add(dest.IPAddress);
                    dataDest.Add(cdest);
                }
                destIndex++;
            }
            // note that this is a useless step except for the fact that the members of the
            // destination column, need to be destIndex'd through 1, 2, 3, etc...in order to
            // conform with the file format that we have.
            foreach (string name in dataDest.ColumnNames)
            {
                data.Add(dataDest[name]);
            }
        }

        /// <summary>
        /// Provides access to the exchange information encapsulated in the config extensions as a XML structure.
        /// </summary>
        public BrabeLorExchInfo ExchangeInfo
        {
            get
            {
                if (m_ExchangeInfo == null)
                {
                    m_ExchangeInfo = new BrabeLorExchInfo();
                    if (HasConfigExtensions)
                    {
                        foreach (IEgdConfigExtension x in ConfigExtensions)
                        {
                            if (x.Company == "http://pdweb.salem.ge.com" && x.ExtensionCode == "ExchangeInfo")
                            {
                                try
                                {
                                    XmlDocReader.ReadString(x.InnerXml, null, m_ExchangeInfo);
                                }
                                catch (Exception x1)
                                {
                                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for Northwind Exchange Info.  Exeception was:  " + x1.ToString());
                                }
                                return m_ExchangeInfo;
                            }
                        }
                    }
                }
                return m_ExchangeInfo;
            }
        }


        /// <summary>
        /// Gives the abstract method to get the IP address of the producer's UDP/IP node...
        /// </summary>
        public abstract IEgdUdpIpNode ProducerUdpIp
        {
            get;
        }


        /// <summary>
        /// Every EGD Exchange should be able to provide read-only access to the producer ID.
        /// </summary>
        public abstract UInt32 ProducerId
        {
            get;
        }

        /// <summary>
        /// Read-only determination if it is a produced EGD Exchange.
        /// </summary>
        public abstract bool IsProduced
        {
            get;
        }

        /// <summary>
        /// The EGD exchange ID.  Note that this must be unique across all exchange types for the BRI.
        /// </summary>
        protected UInt32 m_ExchangeId;
        /// <summary>
        /// The Config Time property.
        /// </summary>
        protected EgdTimeSpec m_ConfigTime;
        /// <summary>
        /// The Egd Signature Major property.
        /// </summary>
        protected UInt32 m_SigMajor;
        /// <summary>
        /// The Egd Signature Minor property.
        /// </summary>
        protected UInt32 m_SigMinor;
        /// <summary>
        /// The Egd Period property.
        /// </summary>
        protected EgdTimeSpec m_Period;
        /// <summary>
        /// The length of the Egd message.
        /// </summary>
        protected int m_DataLength;
        /// <summary>
        /// The Destinations container.
        /// </summary>
        protected ArrayList m_Destinations;
        /// <summary>
        /// The Name property of the Egd Exchange.
        /// </summary>
        protected string m_Name;
        /// <summary>
        /// The page property of the Egd Exchange.
        /// </summary>
        protected string m_Page;

        /// <summary>
        /// The exchange information read from the configuration extensions.
        /// </summary>
        protected BrabeLorExchInfo m_ExchangeInfo;
    }
}
