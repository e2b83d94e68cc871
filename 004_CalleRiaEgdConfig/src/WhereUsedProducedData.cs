using EgdCfgClientLibrary;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Builds a where-used report linking chosen producers to the consumers that read from them.
    /// Each public entry point resets state, runs to completion, and reports failure through
    /// LastError instead of throwing.
    /// </summary>
    public class
        WhereUsedProducedData
        :
        HasLastConfigErrorBase
        ,
        IWhereUsedProducedData
    {
        public WhereUsedProducedData()
        {
            ClearLastError();
            m_XMLWhereUsed = string.Empty;
        }

        public EgdWhereUsedData
            XmlWhereUsedObject
        {
            get
            {
                return m_Wud;
            }
        }

        public string
            XmlWhereUsed
        {
            get
            {
                return m_XMLWhereUsed;
            }
        }

        public double
            TimeToProcess
        {
            get
            {
                return m_TotalDocumentTime;
            }
        }

        #region EGD Collection Support

        public string
            EgdCollectionName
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

        public bool
            ValidateDocuments
        {
            get
            {
                return m_ValidateDocuments;
            }
            set
            {
                m_ValidateDocuments = value;
            }
        }

        /// <summary>Returns true if the EGD collection name is defined.</summary>
        public bool
            IsEgdCollectionNameDefined
        {
            get
            {
                return
                    (null != m_EgdCollectionName)
                    &&
                    (m_EgdCollectionName.Length > 0);
            }
        }

        #endregion (EGD Collection Support)


        /// <summary>
        /// Start/stop calls nest: only the outermost StartTimer resets the time and starts the
        /// timer, so a nested start does not discard the elapsed time.
        /// </summary>
        private void
            StartTimer()
        {
            if (m_TimerStarted > 0)
            {
                ++m_TimerStarted;
            }
            else
            {
                ++m_TimerStarted;
                m_TotalDocumentTime = 0;
                m_Timer.Start();
            }
        }

        private void
            StopTimer()
        {
            if (m_TimerStarted > 0)
            {
                --m_TimerStarted;
            }

            // Also runs when the count is already zero, so an unmatched StopTimer still stops the
            // timer and records the duration.
            if (m_TimerStarted <= 0)
            {
                m_Timer.Stop();
                m_TotalDocumentTime = m_Timer.Duration;
            }
        }

        /// <summary>
        /// Clears every result from the previous run so a reused instance cannot mix producers,
        /// consumers or output from an earlier report. ValidateDocuments and EgdCollectionName are
        /// not reset and carry over between runs.
        /// </summary>
        private void
            Init()
        {
            ClearLastError();
            m_XMLWhereUsed = string.Empty;
            m_Consumers.Clear();
            m_ProducerId = 0;
            m_CurrentPd = null;
            m_Producers.Clear();
            m_Summary = new EgdCoeConfigurationSummary();
            m_Wud = null;
            m_CurrentVar = string.Empty;
        }

        /// <summary>
        /// Validates the ProducedData document and throws exception
        /// if document is invalid.
        /// </summary>
        private void
            ValidateProducedData(EgdProducedData pd)
        {
            IEgdValidationResult[] results = pd.Validate();
            // Only the first validation message is reported, even when several results come back.
            if (0 < results.GetLength(0))
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    results[0].Message);
                throw new ConfigStatusException(LastError);
            }
        }

        private void
            ConvertProducerId(string producerId)
        {
            m_ProducerId = 0;
            // ParseProducerId reports failure through its return value, so its LastError is
            // rethrown here to stop the run.
            if (!m_Cfg.ParseProducerId(producerId, ref m_ProducerId))
            {
                throw new ConfigStatusException(m_Cfg.LastError);
            }
        }

        private void
            SetCfgClient(IEgdCfgClient client)
        {
            // Requires the concrete EgdCfgClient, because ParseProducerId and GetObject are used
            // on that type. Any other IEgdCfgClient implementation is rejected.
            m_Cfg = client as EgdCfgClient;
            if (null == m_Cfg)
            {
                SetLastError(
                    ConfigStatusCode.Param_Type_Invalid,
                    EgdCoeConfigResources.ErrorMsg_ObjectBad,
                    "IEgdCfgClient");
                throw new ConfigStatusException(LastError);
            }
        }

        /// <summary>
        /// Get the EGD Summary from the Client.
        /// <para>
        /// If an EGDCollection is defined, then set the
        /// EgdSummary.NodeSummaries to only those NodeSummaries
        /// that are included in the EGD Collection.
        /// </para>
        /// </summary>
        private void
            GetSummary()
        {
            m_Summary =
                m_Cfg.GetObject(
                    EgdConfigDocType.ConfigurationSummary,
                    0) as EgdCoeConfigurationSummary;

            // The client reports failure through IsError, not through the returned value, so the
            // error must be checked after each GetObject call.
            if (m_Cfg.IsError())
            {
                throw new ConfigStatusException(m_Cfg.LastError);
            }

            // If we defined an EGD Collection, we need
            // to filter the EgdSummary to only include
            // the NodeSummaries within the list.
            if ((true == IsEgdCollectionNameDefined)
                &&
                (null != m_Summary))
            {
                // Nodes are gathered first and removed afterwards. Removing them while enumerating
                // NodeSummaries would invalidate the foreach.
                System.Collections.ArrayList nodesToRemove =
                    new System.Collections.ArrayList();

                // First, catch list of not-defined node summaries
                foreach(
                    IEgdNodeSummary ns
                    in
                    m_Summary.NodeSummaries)
                {
                    // The collection name is compared case-insensitively. A node with no
                    // collection is always excluded once a collection filter is set.
                    if ((false == ns.HasCollection)
                        ||
                        (
                        (true == ns.HasCollection)
                        &&
                        (0 != string.Compare(
                            ns.Collection,
                            m_EgdCollectionName, true))))
                    {
                        nodesToRemove.Add(ns);
                    }
                }

                // now, remove any summary not defined
                for (int i=0; i < nodesToRemove.Count; i++)
                {
                    IEgdNodeSummary nsToRemove = (IEgdNodeSummary)nodesToRemove[i];
                    m_Summary.NodeSummaries.Remove(nsToRemove);
                }
            }
        }

        /// <summary>
        /// Get all the Consumed Data Documents for
        /// all devices that have documents in the EGD configuration.
        /// If there are no documents in the EGD configuration,
        /// Don't query the Egd Client.
        /// </summary>
        private void
            GetAllConsumedDocuments()
        {
            // This reads only the collection-filtered summary, so with a collection set, consumers
            // outside it are never considered.
            IEgdNodeSummaryCollection
                nodes = m_Summary.NodeSummaries;

            foreach (IEgdNodeSummary ns in nodes)
            {
                if (true == ns.HasDocuments)
                {
                    IEgdNodeDocumentSummary doc =
                        ns.Documents[EgdConfigDocType.ConsumedData];

                    if (null != doc)
                    {
                        EgdConsumedData cd =
                            m_Cfg.GetObject(
                                EgdConfigDocType.ConsumedData,
                                ns.ProducerId)
                            as EgdConsumedData; ;

                        if (m_Cfg.IsError())
                        {
                            throw new ConfigStatusException(m_Cfg.LastError);
                        }

                        // The document is not null-checked before Validate. If GetObject returns a
                        // non-consumed-data object without setting an error, this line fails and
                        // the run reports the resulting exception.
                        if (true == ValidateDocuments)
                        {
                            IEgdValidationResult[] results = cd.Validate();
                            if (0 < results.GetLength(0))
                            {
                                SetLastError(
                                    ConfigStatusCode.Egd_Import_Validation_Failed,
                                    results[0].Message);
                                throw new ConfigStatusException(LastError);
                            }
                        }

                        // Finally, add this one to the list
                        m_Consumers.Add(cd);
                    }
                }
            }

            // Having no consumers at all is treated as a failure rather than as an empty report.
            if (0 == m_Consumers.Count)
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "No ConsumedData files found.");
                throw new ConfigStatusException(LastError);
            }
        }

        /// <summary>
        /// - Validate the array of producer ids is > count 0
        /// - for each produce id, either throw an exception, or
        /// - Validate the produced data if ValidateDocuments is true
        /// - Add the produced document to the list of producers
        /// If no documents are found, throw an exception.
        /// </summary>
        /// <param name="producerIds"></param>
        private void
            GetProducedDocumentsFromArray(uint[] producerIds)
        {
            // A null array throws here, and the exception is caught and recorded by the calling
            // entry point.
            if (0 == producerIds.GetLength(0))
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "No Producers in array of producers.");
                throw new ConfigStatusException(LastError);
            }

            for (int i = 0; i < producerIds.GetLength(0); i++)
            {
                // With a collection filter set, each requested producer must be present in the
                // filtered summary. One missing id fails the whole request.
                if (
                    (true == IsEgdCollectionNameDefined)
                    &&
                    (null == m_Summary.NodeSummaries[producerIds[i]])
                   )
                {
                    SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "The Producer Id " + producerIds[i].ToString() + " Produced Data file not found.");
                    throw new ConfigStatusException(LastError);
                }

                EgdProducedData pd =
                    m_Cfg.GetObject(
                        EgdConfigDocType.ProducedData,
                        producerIds[i])
                        as EgdProducedData;

                if (m_Cfg.IsError())
                {
                    throw new ConfigStatusException(m_Cfg.LastError);
                }

                if ((true == ValidateDocuments) && (null != pd))
                {
                    ValidateProducedData(pd);
                }

                // Finally, add this one to the list
                m_Producers.Add(pd);
            }

            // This count includes any null entries, so it fails only when the input loop adds
            // nothing.
            if (0 == m_Producers.Count)
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "No Produced Data files found.");
                throw new ConfigStatusException(LastError);
            }
        }

        /// <summary>
        /// Get the Produced Data document from the client.
        /// If the page has an error, an excpetion
        /// will be raised.
        /// </summary>
        private void
            GetProducedDocument()
        {
            // The producer must already be parsed and the summary loaded. The entry points call
            // ConvertProducerId and GetSummary first.
            if (
                (true == IsEgdCollectionNameDefined)
                &&
                (null == m_Summary.NodeSummaries[m_ProducerId])
               )
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "The Producer Id " + m_ProducerId.ToString() + " Produced Data file not found in EgdColletionName " + EgdCollectionName);
                throw new ConfigStatusException(LastError);
            }

            EgdProducedData pd =
                m_Cfg.GetObject(
                    EgdConfigDocType.ProducedData,
                    m_ProducerId)
                    as EgdProducedData;

            if (m_Cfg.IsError())
            {
                throw new ConfigStatusException(m_Cfg.LastError);
            }

            if ((true == ValidateDocuments) && (null != pd))
            {
                ValidateProducedData(pd);
            }

            // Finally, add this one to the list
            m_Producers.Add(pd);
        }

        /// <summary>
        /// Get all the Produced Data Documents for
        /// all devices that have documents in the EGD configuration.
        /// If there are no documents in the EGD configuration,
        /// Don't query the Egd Client.
        /// </summary>
        private void
            GetAllProducedDocuments()
        {
            IEgdNodeSummaryCollection
                nodes = m_Summary.NodeSummaries;

            foreach (IEgdNodeSummary ns in nodes)
            {
                if (true == ns.HasDocuments)
                {
                    IEgdNodeDocumentSummary doc =
                        ns.Documents[EgdConfigDocType.ProducedData];

                    if (null != doc)
                    {
                        EgdProducedData pd =
                            m_Cfg.GetObject(
                                EgdConfigDocType.ProducedData,
                                ns.ProducerId)
                            as EgdProducedData; ;

                        if (m_Cfg.IsError())
                        {
                            throw new ConfigStatusException(m_Cfg.LastError);
                        }

                        if (true == ValidateDocuments)
                        {
                            ValidateProducedData(pd);
                        }

                        // Finally, add this one to the list
                        m_Producers.Add(pd);
                    }
                }
            }

            if (0 == m_Producers.Count)
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "No Produced Data files found.");
                throw new ConfigStatusException(LastError);
            }
        }

        /// <summary>
        /// Process a single requested variable. If there are no consumers
        /// for that variable, don't count it.  If there is a consumer,
        /// create a produced exchange object and add it to the
        /// produced exchange list, then add the produced variable
        /// and the consumer to the produced variable's consumer list.
        /// </summary>
        private void
            ProcessSingleVariable(
            Producer p,
            EgdConsumedData cd)
        {
            // m_CurrentVar is set from the caller's varName before Init runs, so a null or empty
            // name fails here for every consumer, and is only detected after all documents have
            // been loaded.
            if ((null == m_CurrentVar) || (string.Empty == m_CurrentVar))
            {
                SetLastError(
                    ConfigStatusCode.Egd_Import_Validation_Failed,
                    "The requested variable to process is null or empty.");
                throw new ConfigStatusException(LastError);
            }

            // Get the required procuder(s) for this consumer
            // validate we don't have a null object
            IEgdRequiredProducer reqProd =
                    cd.Consumer.FindRequiredProducer(p.ProducerId);

            if (null == reqProd)
            {
                // We don't consume any data from this producer
                return;
            }

            // Get the consumed variables
            IEgdConsumedVar[] reqVars = reqProd.FindConsumedVar(m_CurrentVar);

            if (null == reqVars)
            {
                return;
            }

            // Each bound match gets one exchange per ExchangeId and one variable per name. Every
            // matching consumer is appended to that variable, so one consumer can appear more than
            // once if several of its bindings match.
            for (int i=0; i < reqVars.GetLength(0); i++)
            {
                if (reqVars[i].IsBound)
                {
                    // We need to gather the variable and its consumer
                    ProducedExchange prodExch =
                        p.Exchanges.Find(reqVars[i].ExchangeId);
                    if (null == prodExch)
                    {
                        prodExch = new ProducedExchange();
                        prodExch.ExchangeId = reqVars[i].ExchangeId;
                        p.Exchanges.Add(prodExch);
                    }

                    // Found the required exchange, now look for or
                    // add the required variable
                    ProducedVar var =
                        prodExch.Variables.Find(reqVars[i].Name);

                    if (null == var)
                    {
                        var = new ProducedVar(reqVars[i].Name);
                        var.Copy(reqVars[i]);
                        prodExch.Variables.Add(var);
                    }

                    // Now, create a consumer, add data, and add the
                    // consumer to the var's list:
                    Consumer consumer = new Consumer();
                    consumer.Name = cd.Consumer.Name;
                    consumer.ProducerId = cd.Consumer.ProducerId;
                    var.Consumers.Add(consumer);
                }
            }
        }

        /// <summary>
        /// Process all the variables in the requested consumed data.
        /// Only if the consumed variable is bound, proces them.
        /// First, find or create a produced exchange object and add
        /// that to the produced exchange list.
        /// Second, find or create a produced variable object, with
        /// the information required from the consumed variable.
        /// Add that to the produced variable list.
        /// Third, add the consumer to the produced variable's consumer list.
        /// </summary>
        private void
            ProcessAllVariables(
                Producer p,
                EgdConsumedData cd)
        {
            // Get the required procuder(s) for this consumer
            // validate we don't have a null object
            IEgdRequiredProducer reqProd =
                    cd.Consumer.FindRequiredProducer(p.ProducerId);

            if (null == reqProd)
            {
                // We don't consume any data from this producer
                return;
            }

            // Get the consumed variables
            // Could be a null if the reqProd is not null because
            // the consumed variables and consumed exchanges are
            // mutually exclusive...
            IEgdConsumedVar[] consumedVars = reqProd.ConsumedVars;
            if (null == consumedVars)
            {
                return;
            }

            for (int i = 0; i < consumedVars.GetLength(0); i++)
            {
                // validate the consumed variable is bound
                if (
                    (consumedVars[i].ExchangeId >= 1)
                    &&
                    (true == consumedVars[i].IsBound))
                {

                    // We need to gather the variable and its consumer
                    ProducedExchange prodExch =
                        p.Exchanges.Find(consumedVars[i].ExchangeId);
                    if (null == prodExch)
                    {
                        prodExch = new ProducedExchange();
                        prodExch.ExchangeId = consumedVars[i].ExchangeId;
                        p.Exchanges.Add(prodExch);
                    }

                    // Found the required exchange, now look for or
                    // add the required variable
                    ProducedVar var =
                        prodExch.Variables.Find(consumedVars[i].Name);

                    if (null == var)
                    {
                        var = new ProducedVar(consumedVars[i].Name);
                        var.Copy(consumedVars[i]);
                        prodExch.Variables.Add(var);
                    }

                    // Now, create a consumer, add data, and add the
                    // consumer to the var's list:
                    Consumer consumer = new Consumer();
                    consumer.Name = cd.Consumer.Name;
                    consumer.ProducerId = cd.Consumer.ProducerId;
                    var.Consumers.Add(consumer);
                }
            }
        }


        /// <summary>
        /// Add the produced exchange and consumers
        /// for all the consumed exchanges.
        /// </summary>
        private void
            ProcessExchanges(Producer p, EgdConsumedData cd)
        {
            // Get the required procuder(s) for this consumer
            // validate we don't have a null object
            IEgdRequiredProducer reqProd =
                    cd.Consumer.FindRequiredProducer(p.ProducerId);

            if (null == reqProd)
            {
                // We don't consume any data from this producer
                return;
            }

            // Get the consumed exchages; validate we have exchanges...
            if (0 >= reqProd.ConsumedExchangesCount)
            {
                return;
            }

            foreach (IEgdConsumedExchg ce in reqProd.ConsumedExchanges)
            {
                // Exchange id 0 is skipped, matching the ExchangeId >= 1 rule in
                // ProcessAllVariables.
                if (0 != ce.ExchangeId)
                {
                    // We need to gather the exchange and its consumer
                    ProducedExchange prodExch =
                        p.Exchanges.Find(ce.ExchangeId);
                    if (null == prodExch)
                    {
                        prodExch = new ProducedExchange();
                        prodExch.ExchangeId = ce.ExchangeId;
                        p.Exchanges.Add(prodExch);
                    }

                    // Now, create a consumer, add data, and add the
                    // consumer to the exchange's list:
                    Consumer consumer = new Consumer();
                    consumer.Name = cd.Consumer.Name;
                    consumer.ProducerId = cd.Consumer.ProducerId;

                    prodExch.Consumers.Add(consumer);
                }
            }
        }

        /// <summary>
        /// Process the required producer data and gather the
        /// produced data, consumed variables, and the consumers.
        /// Three options:
        ///  - All Variables
        ///  - No Variables (Exchanges only)
        ///  - Single Variable
        /// </summary>
        private void
            ProcessRequiredProducerData(
                Producer p,
                EgdConsumedData cd)
        {
            // The mode is set by the entry point after Init and before processing. It picks
            // whether consumers are attached to exchanges or to variables.
            switch (m_ProcessingMode)
            {
                case _ProcessingMode.ALL_VARIABLES:
                    ProcessAllVariables(p, cd);
                    break;
                case _ProcessingMode.ONE_VARIABLE:
                    ProcessSingleVariable(p, cd);
                    break;
                case _ProcessingMode.NO_VARIABLES:
                    ProcessExchanges(p, cd);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Generates the WhereUsed document.
        /// </summary>
        private void
            GenerateWhereUsedDocument()
        {
            m_Wud = new EgdWhereUsedData();
            m_Wud.EgdCollectionName = EgdCollectionName;

            // For each producer, we need to find the machtching consumers
            foreach (EgdProducedData pd in m_Producers)
            {
                // A fresh Producer is built per produced document. Only producers with at least
                // one matched exchange reach the report, so a producer with no consumers is left
                // out.
                m_CurrentPd = pd;
                // We create a new producer that does not include the
                // consumers that are not interested in any data; it only
                // encapsulates those consumers who are interested in any
                // output from this producer; there maybe 0 such consumers
                Producer p = new Producer();
                p.Name = m_CurrentPd.Producer.Name;
                p.ProducerId = m_CurrentPd.Producer.ProducerId;

                // for each consumered data, confirm that it has required
                // producers that match the producer id

                foreach (EgdConsumedData cd in m_Consumers)
                {
                    // validate if this producer is consumed by this
                    // consumer by checking the required producer
                    // list for a matching producer id
                    if (null != cd.Consumer.FindRequiredProducer(p.ProducerId))
                    {
                        ProcessRequiredProducerData(p, cd);
                    }
                }

                if(0 < p.Exchanges.Count)
                    m_Wud.Producers.Add(p);
            }
            m_Wud.TotalConsumedDataDocumentsExamined = m_Consumers.Count;

            // Write the Where Used object as a string.
            EgdDocumentAccessor accessor = new EgdDocumentAccessor();
            // The XML string is written only after every producer has been processed. On an
            // exception, Init has already left it empty.
            m_XMLWhereUsed = accessor.WriteToString(m_Wud);
        }

        /// <summary>
        /// Implements the getting of the WhereUsed document
        /// for a single EGD Producer.
        /// </summary>
        public void
            SingleProducerWhereUsed(
                IEgdCfgClient client,
                string producerId)
        {
            try
            {
                // The timer starts before Init so the recorded time covers the whole request,
                // including any failure. Order matters below: the client must be set before the id
                // is parsed, and the summary must be loaded before any documents are fetched.
                StartTimer();
                Init();
                m_ProcessingMode = _ProcessingMode.NO_VARIABLES;
                SetCfgClient(client);
                ConvertProducerId(producerId);
                GetSummary();
                GetProducedDocument();
                GetAllConsumedDocuments();
                GenerateWhereUsedDocument();
            }
            catch (System.Exception e)
            {
                // Every exception is stored as LastError and swallowed, so callers must check the
                // error after the call.
                SetLastError(e);
            }
            finally
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Implements the getting of multiple WhereUsed documents
        /// for a list of multiple EGD Producers.
        /// </summary>
        public void
            MultipleProducersWhereUsed(
            IEgdCfgClient client,
            uint[] producerIds)
        {
            try
            {
                StartTimer();
                Init();
                m_ProcessingMode = _ProcessingMode.NO_VARIABLES;
                SetCfgClient(client);
                GetSummary();
                // Unlike the single-producer path, ids arrive already numeric, so no parse step is
                // needed.
                GetProducedDocumentsFromArray(producerIds);
                GetAllConsumedDocuments();
                GenerateWhereUsedDocument();
            }
            catch (System.Exception e)
            {
                SetLastError(e);
            }
            finally
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Implements the getting of the WhereUsed documents for
        /// a single producer, and returns produced variable, exchange
        /// and consumer information.
        /// </summary>
        public void
            SingleProducerAllVariablesWhereUsed(
                IEgdCfgClient client,
                string producerId)
        {
            try
            {
                StartTimer();
                Init();
                m_ProcessingMode = _ProcessingMode.ALL_VARIABLES;
                SetCfgClient(client);
                ConvertProducerId(producerId);
                GetSummary();
                GetProducedDocument();
                GetAllConsumedDocuments();
                GenerateWhereUsedDocument();
            }
            catch (System.Exception e)
            {
                SetLastError(e);
            }
            finally
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Implements the getting of the WhereUsed documents for
        /// a single producer, and returns information about a single
        /// produced variable, exchange and all consumers.
        /// </summary>
        public void
            SingleProducerSingleVariableWhereUsed(
                IEgdCfgClient client,
                string producerId,
                string varName)
        {
            try
            {
                StartTimer();
                Init();
                // This must follow Init, which resets m_CurrentVar to empty.
                m_CurrentVar = varName;
                m_ProcessingMode = _ProcessingMode.ONE_VARIABLE;
                SetCfgClient(client);
                ConvertProducerId(producerId);
                GetSummary();
                GetProducedDocument();
                GetAllConsumedDocuments();
                GenerateWhereUsedDocument();
            }
            catch (System.Exception e)
            {
                SetLastError(e);
            }
            finally
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Implements the generation of the Where Used document
        /// for all producers in the EGD system. It does not
        /// include any specific variable information.
        /// </summary>
        public void
            AllProducersWhereUsed(
                IEgdCfgClient client)
        {
            try
            {
                StartTimer();
                Init();
                m_ProcessingMode = _ProcessingMode.NO_VARIABLES;
                SetCfgClient(client);
                GetSummary();
                GetAllProducedDocuments();
                GetAllConsumedDocuments();
                GenerateWhereUsedDocument();
            }
            catch (System.Exception e)
            {
                SetLastError(e);
            }
            finally
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Implements the generation of the Where Used document
        /// for all producers in the EGD system. It does include all
        /// variables used by all consumers from all producer in the
        /// configuration.
        /// </summary>
        public void
            AllProducersAllVariablesWhereUsed(IEgdCfgClient client)
        {
            try
            {
                StartTimer();
                Init();
                m_ProcessingMode = _ProcessingMode.ALL_VARIABLES;
                SetCfgClient(client);
                GetSummary();
                GetAllProducedDocuments();
                GetAllConsumedDocuments();
                GenerateWhereUsedDocument();
            }
            catch (System.Exception e)
            {
                SetLastError(e);
            }
            finally
            {
                StopTimer();
            }
        }



        /// <summary>
        /// This enum describes the processing mode for the where used
        /// operation - NoVarialbes processes the consumed exchanges only.
        /// One variable means that we are looking for the consumers of that
        /// one single variable.
        /// All variables means that we are looking for consumers of input
        /// variables of a device.
        /// </summary>
        enum _ProcessingMode
        {
            NO_VARIABLES = 0,
            ONE_VARIABLE,    // one specific variable param
            ALL_VARIABLES     // Every consumed variable, from every consumed data
        }

        private EgdCfgClient
            m_Cfg = null;

        private System.Collections.ArrayList
            m_Consumers = new System.Collections.ArrayList();

        private uint
            m_ProducerId = 0;

        private EgdProducedData
            m_CurrentPd = null;

        private string
            m_CurrentVar = string.Empty;

        private _ProcessingMode
            m_ProcessingMode;

        private System.Collections.ArrayList
            m_Producers = new System.Collections.ArrayList();

        private EgdCoeConfigurationSummary
            m_Summary = new EgdCoeConfigurationSummary();

        private EgdWhereUsedData
            m_Wud = null;

        private string
            m_XMLWhereUsed = string.Empty;

        private bool
            m_ValidateDocuments = false;

        private string
            m_EgdCollectionName = string.Empty;

        private HighPerfTimer
            m_Timer = new HighPerfTimer();

        private double
            m_TotalDocumentTime = 0;

        private int
            m_TimerStarted = 0;
    }
}
