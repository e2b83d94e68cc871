/*
 * Builds an HTML report of the EGD data each consuming node takes in, with packet and byte rates,
 * exchange counts and variable counts for each required producer. AnalyzeConfiguration walks the
 * configuration summary's nodes in name order and fetches each node's consumed-data document. It
 * turns each required producer into an EgdLoadInfo through AnalyizeRequiredProducer. The HTML
 * builders share m_HtmlWriter and m_ShowDetails, so BuildHtmlStart runs first, BuildHtmlMoreBody
 * runs once per consumer, and BuildHtmlEnd runs last, returning the text and releasing the writer.
 * With details off, all consumers share one table of totals; with details on, each consumer gets a
 * table of its own.
 */
using System;
using System.IO;
using System.Collections.Generic;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Place holder for the EGD Consumed Load report
    /// </summary>
    public class EgdConsumedLoad
    {
        /// <summary>
        /// Concrete client, set once by the constructor; the cast means any IEgdCfgClientDotNet
        /// that is not an EgdCfgClient throws InvalidCastException there.
        /// </summary>
        private EgdCfgClient m_Cfg;
        /// <summary>
        /// Created fresh by each AnalyzeConfiguration call and set back to null by BuildHtmlEnd, so
        /// it is only usable while a report is being built.
        /// </summary>
        private StringWriter m_HtmlWriter;
        /// <summary>
        /// Copied from the AnalyzeConfiguration argument; the builders read it to choose between
        /// one shared table and one table per consumer.
        /// </summary>
        private bool m_ShowDetails;

        public EgdConsumedLoad(IEgdCfgClientDotNet client)
        {
            SetCfgClient(client);
        }

        /// <summary>
        /// Sets the EgdCfgClient used for analyzing the configuration.
        /// </summary>
        /// <param name="client">An interface to an existing EgdCfgClient used for
        /// analysing the configuration from this particular EgdCfgClient.
        /// </param>
        private void SetCfgClient(IEgdCfgClientDotNet client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            m_Cfg = (EgdCfgClient)client;            // Note: For .NET use only
        }

        /// <summary>
        /// Reads the Egd configuration summary, and returns Html representation of information return.
        /// </summary>
        public string AnalyzeConfiguration(bool showDetails)
        {
            // Must be set before BuildHtmlStart, which opens the shared table only when details
            // are off.
            m_ShowDetails = showDetails;

            IEgdConfigurationSummary summary = m_Cfg.GetObject(EgdConfigDocType.ConfigurationSummary, 1) as IEgdConfigurationSummary;
            // The as-cast gives null when GetObject returns some other type, so that case also
            // produces this error page.
            if (summary == null)
                return "<html><body>Could not create report - EgdConfigurationSummary could not be obtained.</body></html>";

            // Node names are collected and sorted so consumers appear alphabetically; each name is
            // then looked up again in NodeSummaries.
            string[] nodeSummaryKeys = new string[summary.NodeSummaries.Count];
            int count = 0;
            foreach (IEgdNodeSummary nodeSummary in summary.NodeSummaries.ToArray())
                nodeSummaryKeys[count++] = nodeSummary.Name;
            Array.Sort(nodeSummaryKeys);

            m_HtmlWriter = new StringWriter();
            BuildHtmlStart();

            foreach (string nodeSummName in nodeSummaryKeys)
            {
                IEgdNodeSummary nodeSummary = summary.NodeSummaries[nodeSummName];
                if (nodeSummary == null)
                    continue;
                
                // Nodes without a consumed-data document, or whose document or consumer cannot be
                // fetched, are skipped and add nothing to the report.
                if (nodeSummary.Documents[EgdConfigDocType.ConsumedData] == null)
                    continue;

                IEgdConsumedData consumerData = null;
                consumerData = m_Cfg.GetObject(EgdConfigDocType.ConsumedData, nodeSummary.ProducerId) as IEgdConsumedData;
                if (consumerData == null || consumerData.Consumer == null)
                    continue;

                List<EgdPublishedLoad.EgdLoadInfo> producerInfos = new List<EgdPublishedLoad.EgdLoadInfo>();
                foreach (IEgdRequiredProducer producer in consumerData.Consumer.RequiredProducers)
                {
                    // A null producer gives null and is left out, so producerInfos holds only real
                    // producers.
                    EgdPublishedLoad.EgdLoadInfo info = AnalyizeRequiredProducer(producer);
                    if (info != null)
                        producerInfos.Add(info);
                }

                // A consumer with no usable required producers writes no row or table at all.
                if (producerInfos.Count > 0)
                {
                    producerInfos.Sort();   // Sorts by producer name - as defined in IComparable.CompareTo for EgdLoadInfo.
                    // Create the total summary object (holds the sum of all producers)
                    string sProducerName = m_ShowDetails ? EgdCoeConfigResources.ConsumedLoadTotal : consumerData.Consumer.Name;
                    EgdPublishedLoad.EgdLoadInfo total = new EgdPublishedLoad.EgdLoadInfo(sProducerName);
                    // All six counters are summed the same way; for example, producers at 10 and
                    // 5.5 packets per second give a total of 15.5.
                    foreach (EgdPublishedLoad.EgdLoadInfo prod in producerInfos)
                    {
                        total.Analogs += prod.Analogs;
                        total.Booleans += prod.Booleans;
                        total.UnboundVars += prod.UnboundVars;
                        total.Exchanges += prod.Exchanges;
                        total.Bytes += prod.Bytes;
                        total.Packets += prod.Packets;
                    }
                    if (!m_ShowDetails)
                        producerInfos.Clear();
                    // Inserted after sorting, so the total is always the first row and is never
                    // sorted among the producers.
                    producerInfos.Insert(0, total);
                    
                    BuildHtmlMoreBody(consumerData, producerInfos);
                }

                producerInfos = null;
            }

            return BuildHtmlEnd();
        }

        private EgdPublishedLoad.EgdLoadInfo AnalyizeRequiredProducer(IEgdRequiredProducer producer)
        {
            if (producer == null)
                return null;

            // Counts and rates start at zero and accumulate over the unbound variables and every
            // consumed exchange of this producer.
            EgdPublishedLoad.EgdLoadInfo loadInfo= new EgdPublishedLoad.EgdLoadInfo(producer.Name);

            // Each unbound variable increments UnboundVars and also Booleans or Analogs, so the
            // boolean and analog columns include unbound variables; any type other than BOOL
            // counts as analog here.
            foreach (IEgdConsumedVar var in producer.UnboundVars.Vars)
            {
                loadInfo.UnboundVars++;

                EgdDataTypes DType = var.DType;
                    if (DType == EgdDataTypes.BOOL)
                        loadInfo.Booleans++;
                    else
                        loadInfo.Analogs++;
            }

            // Add up the normal required data
            double milliseconds;
            double bytes;
            double packetCount;
            foreach (IEgdConsumedExchg exch in producer.ConsumedExchanges)
            {
                milliseconds = exch.Period.ToTimeSpan().TotalMilliseconds;
                // An exchange with a zero or negative period adds no rate, but it is still counted
                // in Exchanges and its variables are still counted below.
                if (milliseconds > 0)
                {
                    // Rate per second is 1000 divided by the period in milliseconds, times the
                    // data length plus 32; a 100-byte exchange every 10 ms gives 1000/10 = 100
                    // packets and (100 + 32) * 100 = 13200 bytes per second.
                    bytes = (exch.DataLength + 32u) * (1000.0 / milliseconds);
                    packetCount = 1000.0 / milliseconds;

                    loadInfo.Bytes += bytes;
                    loadInfo.Packets += packetCount;
                }

                loadInfo.Exchanges++;
                foreach (IEgdConsumedVar var in exch.Vars)
                {
                    EgdDataTypes DType = var.DType;
                        if (DType == EgdDataTypes.BOOL)
                            loadInfo.Booleans++;
                        else
                            loadInfo.Analogs++;
                }
            }

            return loadInfo;
        }


        /// <summary>
        /// Writes the page head and heading; when details are off it also opens the single table
        /// that BuildHtmlEnd closes.
        /// </summary>
        private void BuildHtmlStart()
        {
            string topTitle = EgdCoeConfigResources.ConsumedLoadReportTitle;

            m_HtmlWriter.WriteLine("<HTML>");
            m_HtmlWriter.WriteLine("<HEAD>");
            m_HtmlWriter.WriteLine("<TITLE>{0}</TITLE>", topTitle);
            m_HtmlWriter.WriteLine("</HEAD>");
            m_HtmlWriter.WriteLine("<BODY>");
            m_HtmlWriter.WriteLine("<h2>{0}</h2>", topTitle);
            if (!m_ShowDetails)
                BuildHtmlTableStart(null);
        }

        /// <summary>
        /// Opens a table and writes a header row of seven columns, matching the seven cells
        /// BuildHtmlMoreBody writes per row; the caption is left out when null or empty.
        /// </summary>
        private void BuildHtmlTableStart(string captionStr)
        {
            m_HtmlWriter.WriteLine("<TABLE BORDER=1 CELLSPACING=0 CELLPADDING=3>");
            if (!string.IsNullOrEmpty(captionStr))
                m_HtmlWriter.WriteLine("<CAPTION ALIGN=LEFT><B>{0}</B></CAPTION>", captionStr);
            m_HtmlWriter.WriteLine("<TR ALIGN = CENTER BGCOLOR = #bbbbbb>" +
                                   "<TH>{0}</TH>" +
                                   "<TH>{1}</TH>" +
                                   "<TH>{2}</TH>" +
                                   "<TH>{3}</TH>" +
                                   "<TH>{4}</TH>" +
                                   "<TH>{5}</TH>" +
                                   "<TH>{6}</TH>" +
                                   "</TR>", EgdCoeConfigResources.PublishedLoadDeviceName,
                                            EgdCoeConfigResources.PublishedLoadAveragePacketColumn,
                                            EgdCoeConfigResources.PublishedLoadAverageDataColumn,
                                            EgdCoeConfigResources.PublishedLoadExhangesColumn,
                                            EgdCoeConfigResources.PublishedLoadBoolColumn,
                                            EgdCoeConfigResources.PublishedLoadAnalogColumn,
                                            EgdCoeConfigResources.ConsumedLoadUnbound);
        }
        
        /// <summary>
        /// Writes one row per entry in producerInfos, total first; in detail mode it wraps them in
        /// a table of their own captioned with the consumer name.
        /// </summary>
        private void BuildHtmlMoreBody(IEgdConsumedData consumedData, List<EgdPublishedLoad.EgdLoadInfo> producerInfos)
        {
            if (m_ShowDetails)
            {
                m_HtmlWriter.WriteLine("<br/>");
                BuildHtmlTableStart(string.Format(EgdCoeConfigResources.ConsumedLoadDeviceName, consumedData.Consumer.Name));
            }
            foreach (EgdPublishedLoad.EgdLoadInfo prodInfo in producerInfos)
            {
                m_HtmlWriter.WriteLine("<TR ALIGN = CENTER BGCOLOR = #ffffff>" +
                                 "<TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD>" +
                                 "<TD>{6}</TD>" +
                                 "</TR>",
                                 prodInfo.Name,
                                 prodInfo.Packets.ToString("N02", null),
                                 prodInfo.Bytes.ToString("N02", null),
                                 prodInfo.Exchanges,
                                 prodInfo.Booleans,
                                 prodInfo.Analogs,
                                 prodInfo.UnboundVars);
            }
            if (m_ShowDetails)
                m_HtmlWriter.WriteLine("</TABLE>");
        }

        /// <summary>
        /// Closes the shared table if one was opened and ends the page; the writer is closed and
        /// cleared, so another report needs a new AnalyzeConfiguration call.
        /// </summary>
        private string BuildHtmlEnd()
        {
            if (!m_ShowDetails)
                m_HtmlWriter.WriteLine("</TABLE>");
            m_HtmlWriter.WriteLine("</BODY>");
            m_HtmlWriter.WriteLine("</HTML>");

            string report = m_HtmlWriter.ToString();

            m_HtmlWriter.Close();
            m_HtmlWriter = null;

            return report;
        }
	}
}
