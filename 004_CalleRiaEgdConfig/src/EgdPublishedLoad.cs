/*
 * Builds an HTML report of the EGD traffic each network carries, from the data its nodes produce.
 * AnalyzeConfiguration reads the configuration summary and fetches every node's produced-data
 * document. It feeds each produced exchange into an EgdLoadInfoNetwork keyed by network name,
 * which totals the load both for the network and for each producing device. BuildHtml then writes
 * two tables per network: one with the network totals and one with a row per device in name order.
 * It stores the page in m_HtmlReport for the HtmlReport property. EgdLoadInfo is the shared
 * counter record, also used by the consumed-load report.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// An EgdPublishedLoad object provides the EGD Published Load 
	/// business logic.
	/// </summary>
	public class EgdPublishedLoad
	{
		/// <summary>
		/// Concrete client set by the constructor; the cast throws InvalidCastException for any
		/// other IEgdCfgClientDotNet implementation.
		/// </summary>
		private EgdCfgClient m_Cfg;
		/// <summary>
		/// Holds the last page built; it stays empty until a report is produced.
		/// </summary>
		private string m_HtmlReport = string.Empty;

		public EgdPublishedLoad(IEgdCfgClientDotNet client)
		{
			SetCfgClient(client);
		}

		/// <summary>
		/// Returns the HTMLized Config  summary after <see cref="AnalyzeConfiguration"/>
		/// is called.  Unlike AnalyzeConfiguration this method has no side effects.
		/// </summary>
		public string HtmlReport
		{
			get
			{
				return m_HtmlReport;
			}
		}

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
		public string AnalyzeConfiguration()
		{
            // The as-cast gives null for an unexpected object type; then no report is built and
            // the previous m_HtmlReport, empty on a new object, is returned.
            IEgdConfigurationSummary summary = m_Cfg.GetObject(EgdConfigDocType.ConfigurationSummary, 1) as IEgdConfigurationSummary;
            if (summary != null)
            {
                // Maps network name to its running totals; a network gets an entry the first time
                // one of its exchanges is seen.
                Dictionary<string, EgdLoadInfoNetwork> networkTable = new Dictionary<string, EgdLoadInfoNetwork>();

				foreach (IEgdNodeSummary nodeSummary in summary.NodeSummaries.ToArray())
				{
					string nodeName = nodeSummary.Name;
					// Only nodes that have a produced-data document contribute; the others are
					// skipped.
					if (nodeSummary.Documents[EgdConfigDocType.ProducedData] != null)
					{
						// Acquire the document
						IEgdProducedData producer = null;
						producer = m_Cfg.GetObject(EgdConfigDocType.ProducedData, nodeSummary.ProducerId) as IEgdProducedData;
						if (producer != null)
						{
							// Analyze the exchanges contained
							IEgdProducerExchange[] exch = producer.Producer.Exchanges;
							foreach (IEgdProducerExchange producedExch in exch)
							{
								// Get network
								string netName = "unknown";
								// The network is taken from the first destination only; an
								// exchange without destinations is grouped under the name unknown.
								if (producedExch.Destinations.Length > 0)
								{
									netName = producedExch.Destinations[0].NetworkName;
								}

								// Get Count
								EgdLoadInfoNetwork counter;
								if (!networkTable.TryGetValue(netName, out counter))
								{
									counter = new EgdLoadInfoNetwork(netName);
									networkTable.Add(netName, counter);
								}

								// Adds this exchange's rate and variable counts both to the
								// network total and to the entry for this node.
								counter.AddExchangeData(producedExch, nodeName);
							}
						}
					}
				}

				// create report
				BuildHtml(networkTable);
			}
			return m_HtmlReport;
		}

		/// <summary>
		/// Writes the page head through html, then appends each network's tables to the same buffer
		/// via GetStringBuilder, so everything ends up in one string.
		/// </summary>
		private void BuildHtml(Dictionary<string, EgdLoadInfoNetwork> networkTable)
		{
			StringWriter html = new StringWriter();
			html.WriteLine("<HTML>");
			html.WriteLine("<HEAD>");
			html.WriteLine("<TITLE>{0}</TITLE>", EgdCoeConfigResources.PublishedLoadReportTitle);
			html.WriteLine("</HEAD>");
			html.WriteLine("<BODY>");
			html.WriteLine("<h2>{0}</h2>", EgdCoeConfigResources.PublishedLoadReportTitle);

			// create string builder to html.
			StringBuilder body = html.GetStringBuilder();

			// Networks come out in dictionary enumeration order and are not sorted; only the
			// devices inside each network are sorted below.
			foreach (KeyValuePair<string, EgdLoadInfoNetwork> item in networkTable)
			{
				StringWriter writer = new StringWriter();
				writer.WriteLine("</TABLE>");
				writer.WriteLine("<TABLE BORDER=1 CELLSPACING=0 CELLPADDING=3>");
				// The first table holds a single row of network totals; its caption is the
				// resource title, two spaces, then the network name.
				writer.WriteLine("<CAPTION ALIGN=LEFT><B>{0}{1}{2}</B></CAPTION>", EgdCoeConfigResources.PublishedLoadTotalTableTitle, "  ", item.Value.Name);

				writer.WriteLine("<TR ALIGN = CENTER BGCOLOR = #bbbbbb>" +
								"<TH>{0}</TH>" +
								"<TH>{1}</TH>" +
								"<TH>{2}</TH>" +
								"<TH>{3}</TH>" +
								"<TH>{4}</TH>" +
								"</TR>", EgdCoeConfigResources.PublishedLoadAveragePacketColumn,
										 EgdCoeConfigResources.PublishedLoadAverageDataColumn,
										 EgdCoeConfigResources.PublishedLoadTotalExhangesColumn,
										 EgdCoeConfigResources.PublishedLoadTotalBoolColumn,
										 EgdCoeConfigResources.PublishedLoadTotalAnalogColumn);

				// Cell values follow the header order of packets, bytes, exchanges, booleans and
				// analogs; rates use N02, two decimals in the current culture.
				writer.WriteLine("<TR ALIGN = CENTER BGCOLOR = #ffffff>" +
								"<TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD>" +
								"</TR>",
								item.Value.Packets.ToString("N02", null),
								item.Value.Bytes.ToString("N02", null),
								item.Value.Exchanges,
								item.Value.Booleans,
								item.Value.Analogs);

				writer.WriteLine("</TABLE>");

				writer.WriteLine("<TABLE BORDER=1 CELLSPACING=0 CELLPADDING=3>");
				writer.WriteLine("<CAPTION ALIGN=LEFT><B>{0}{1}{2}</B></CAPTION>", EgdCoeConfigResources.PublishedLoadDeviceTableTitle, "  ", item.Value.Name);

				writer.WriteLine("<TR ALIGN = CENTER BGCOLOR = #bbbbbb>" +
								"<TH>{0}</TH>" +
                                "<TH>{1}</TH>" +
                                "<TH>{2}</TH>" +
                                "<TH>{3}</TH>" +
                                "<TH>{4}</TH>" +
                                "<TH>{5}</TH>" +
								"</TR>", EgdCoeConfigResources.PublishedLoadDeviceName,
                                         EgdCoeConfigResources.PublishedLoadAveragePacketColumn,
                                         EgdCoeConfigResources.PublishedLoadAverageDataColumn,
                                         EgdCoeConfigResources.PublishedLoadExhangesColumn,
                                         EgdCoeConfigResources.PublishedLoadBoolColumn,
                                         EgdCoeConfigResources.PublishedLoadAnalogColumn);
                // Device keys are copied and sorted so rows appear in name order; each lookup
                // below finds its key because the keys came from the same dictionary.
                List<string> keys = new List<string>(item.Value.Devices.Keys);
                keys.Sort();
                foreach (string sKey in keys)
                {
                    EgdLoadInfo deviceInfo;
                    item.Value.Devices.TryGetValue(sKey, out deviceInfo);
                    if (deviceInfo != null)
                    {
                        writer.WriteLine("<TR ALIGN = CENTER BGCOLOR = #ffffff>" +
                                        "<TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD>" +
                                        "</TR>",
                                        deviceInfo.Name,
                                        deviceInfo.Packets.ToString("N02", null),
                                        deviceInfo.Bytes.ToString("N02", null),
                                        deviceInfo.Exchanges,
                                        deviceInfo.Booleans,
                                        deviceInfo.Analogs);
                    }
                }

				writer.WriteLine("</TABLE>");
				body.Append(writer.ToString());
				writer.Close();
			}

			body.AppendLine("</BODY>");
			body.AppendLine("</HTML>");

			html.Close();
			// The text is taken from the builder, which still holds it after the writer is closed.
			m_HtmlReport = body.ToString();
		}

		/// <summary>
		/// Counter record for one producer, device or network: Packets and Bytes are per-second
		/// rates and the rest are counts. It compares by Name so lists of it can be sorted.
		/// </summary>
		[DebuggerDisplay("EgdLoadInfo Name={Name} Exchanges={Exchanges}")]
		protected internal class EgdLoadInfo : IComparable
		{
			double m_Packets;
			double m_Bytes;
			int m_Exchanges;
			int m_Booleans;
			int m_Analogs;
			int m_UnboundVars;
			string m_Name = string.Empty;

			public EgdLoadInfo(string name)
			{
				m_Name = name;
			}

			/// <summary>
			/// Gets/Sets Name
			/// </summary>
			public string Name
			{
				get
				{
					return m_Name;
				}
				set
				{
					m_Name = value;
				}
			}

			/// <summary>
			/// Gets/Sets Packets
			/// </summary>
			public double Packets
			{
				get
				{
					return m_Packets;
				}
				set
				{
					m_Packets = value;
				}
			}

			/// <summary>
			/// Gets/Sets Bytes
			/// </summary>
			public double Bytes
			{
				get
				{
					return m_Bytes;
				}
				set
				{
					m_Bytes = value;
				}
			}

			/// <summary>
			/// Gets/Sets Exchanges
			/// </summary>
			public int Exchanges
			{
				get
				{
					return m_Exchanges;
				}
				set
				{
					m_Exchanges = value;
				}
			}

			/// <summary>
			/// Gets/Sets Booleans
			/// </summary>
			public int Booleans
			{
				get
				{
					return m_Booleans;
				}
				set
				{
					m_Booleans = value;
				}
			}

			/// <summary>
			/// Gets/Sets Analogs
			/// </summary>
			public int Analogs
			{
				get
				{
					return m_Analogs;
				}
				set
				{
					m_Analogs = value;
				}
			}

			/// <summary>
			/// Gets/Sets UnboundVars
			/// </summary>
			public int UnboundVars
			{
				get
				{
					return m_UnboundVars;
				}
				set
				{
					m_UnboundVars = value;
				}
			}

			#region IComparable Members

			int IComparable.CompareTo(object obj)
			{
				if (obj is EgdLoadInfo)
				{
					EgdLoadInfo byobj = (EgdLoadInfo)obj;
					// Uses string.CompareTo, a culture-sensitive comparison; comparing with
					// anything that is not an EgdLoadInfo throws ArgumentException.
					return this.Name.CompareTo(byobj.Name);
				}
				throw new ArgumentException("object is not a EgdLoadInfo");
			}

			#endregion
		}

		/// <summary>
		/// Summarizes the loading for each network
		/// </summary>
		[DebuggerDisplay("EgdLoadInfoNetwork Name={Name} Exchanges={Exchanges}")]
		protected class EgdLoadInfoNetwork : EgdLoadInfo
		{
            /// <summary>
            /// Per-device totals keyed by node name; AddExchangeData updates a device and the
            /// network together, so the network's own counters equal the sum over these devices.
            /// </summary>
            Dictionary<string, EgdLoadInfo> m_devices = new Dictionary<string, EgdLoadInfo>();

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="name">name of network</param>
			public EgdLoadInfoNetwork(string name)
				: base(name)
			{
			}

            /// <summary>
            /// Records all Devices related to this network.
            /// </summary>
            public Dictionary<string, EgdLoadInfo> Devices
            {
                get
                {
                    return m_devices;
                }
            }            

			/// <summary>
			/// Adds Exchange data
			/// </summary>
			/// <param name="exchange">exchange to be added</param>
			/// <param name="deviceName">Device name</param>
			public void AddExchangeData(IEgdProducerExchange exchange, string deviceName)
			{
                EgdLoadInfo deviceInfo;
				double packetCount = 0;
                double  bytes = 0;

                // The device entry is created on first use, even if this exchange then adds
                // nothing to it.
                if (!Devices.TryGetValue(deviceName, out deviceInfo))
                {
                    deviceInfo = new EgdLoadInfo(deviceName);
                    Devices.Add(deviceName, deviceInfo);
                }

                double milliseconds = exchange.Period.ToTimeSpan().TotalMilliseconds;
				// A zero or negative period skips both the rate and the exchange count, but its
				// variables are still counted below; 200 bytes every 50 ms adds 1000/50 = 20
				// packets and (200 + 32) * 20 = 4640 bytes per second.
				if (milliseconds > 0)
				{
					bytes = (exchange.DataLength + 32u) * (1000.0 / milliseconds);
					packetCount = 1000.0 / milliseconds;

					Exchanges++;
                    deviceInfo.Exchanges++;

					Bytes += bytes;
                    deviceInfo.Bytes += bytes;

					Packets += packetCount;
                    deviceInfo.Packets += packetCount;
				}
			
				// BOOL variables count as booleans. Every other type except UNDEFINED
				// counts as analog, and unknown types are not counted.
				foreach (IEgdProducerVar var in exchange.Vars)
				{
					if (var.DType == EgdDataTypes.BOOL)
					{
						Booleans++;
                        deviceInfo.Booleans++;
					}
					else if (var.DType != EgdDataTypes.UNDEFINED)
					{
						Analogs++;
                        deviceInfo.Analogs++;
					}
				} 
			} 
		}
	}
}
