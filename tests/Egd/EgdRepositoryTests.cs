/*
 * Exercises the local EGD document repository through a client created by EgdClassFactory, with
 * UseServer off and LocalRootDirectory set to a fresh temporary folder. xUnit creates a new
 * instance for every fact, and Dispose deletes that folder, so no fact sees another's files.
 * Documents are written under Pending/<producerId>/<DocType>.xml, or under Active once the
 * client's Active is set. The configuration summary is read back from a scan of those folders. Put
 * wraps PutString and fails the test with the client's last error code and debug message.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;
using Xunit;

namespace Tests.Egd
{
    // Jobs E0 and E1: the factory, and the local document repository through the client it creates.
    public class EgdRepositoryTests : IDisposable
    {
        /// <summary>
        /// Carries ProducerId 10 in its header. The facts rely on that id when the producer id
        /// argument is empty, and to reject a different id.
        /// </summary>
        const string Produced = @"<ProducedData EGDSpecVersion=""3.04"" xmlns=""http://vendor.example/EGD"">
  <Producer Name=""Turbine1"" ProducerId=""10"" Pvn=""1"" ConfigTimeSecs=""1700000000"" ConfigTimeNSecs=""0"">
    <IPAddress Value=""127.0.0.1"" />
    <Exchange ExchangeId=""1"" SigMajor=""1"" PeriodSecs=""0"" PeriodNSecs=""100000000"">
      <Var Name=""Speed"" DType=""REAL"" VOffs=""0"" />
    </Exchange>
    <Exchange ExchangeId=""2"" SigMajor=""1"" PeriodSecs=""1"" PeriodNSecs=""0"">
      <Var Name=""Pressure"" DType=""REAL"" VOffs=""0"" />
    </Exchange>
  </Producer>
</ProducedData>";

        /// <summary>
        /// The facts derive more devices from this text by replacing the quoted "10" with "20".
        /// </summary>
        const string Gui = @"<GuiDevice EGDSpecVersion=""3.04"" ConfigTimeSecs=""1700000000"" xmlns=""http://egd.example/EGD"">
  <Device Name=""Turbine1"" ToolName=""TurbineTool"" EGDCollection=""Plant"" ProducerId=""10"" />
  <IPAddress Value=""127.0.0.1"" />
</GuiDevice>";

        /// <summary>
        /// A Guid in "N" format gives each instance its own root folder, so runs never share files.
        /// </summary>
        readonly string m_Root = Path.Combine(Path.GetTempPath(), "egdrepo_" + Guid.NewGuid().ToString("N"));
        readonly IEgdCfgClient m_Client;

        public EgdRepositoryTests()
        {
            m_Client = new EgdClassFactory().CreateEgdCfgClient();
            m_Client.UseServer = false;
            m_Client.LocalRootDirectory = m_Root;
        }

        public void Dispose()
        {
            if (Directory.Exists(m_Root))
                Directory.Delete(m_Root, true);
        }

        void Put(EgdConfigDocType docType, string pid, string xml, bool overwrite = false)
        {
            m_Client.PutString(docType, pid, xml, overwrite);
            Assert.False(m_Client.IsError(), m_Client.LastErrorCode + " " + m_Client.LastError.DebugMsg);
        }

        [Fact]
        public void Factory_AnswersVersions()
        {
            var factory = new EgdClassFactory();
            Assert.Equal("1.0.0.0", factory.GetAssemblyVersion());
            Assert.Equal("1.0", factory.GetCOMVersion());
            Assert.Equal("1.0", factory.GetProductVersion());
        }

        [Fact]
        public void PutString_GetString_RoundTrip_PendingNotActive()
        {
            // The file check below shows that the empty id was filled in as 10 from the document
            // header.
            Put(EgdConfigDocType.ProducedData, "", Produced);   // no producer id: taken from the header
            Assert.True(File.Exists(Path.Combine(m_Root, "Pending", "10", "ProducedData.xml")));
            Assert.Equal(Produced, m_Client.GetString(EgdConfigDocType.ProducedData, "10"));

            // IEgdCfgClientDotNet adds object-level access; the parsed document must show both
            // exchanges of the XML.
            var doc = (IEgdProducedData)((IEgdCfgClientDotNet)m_Client).GetObject(EgdConfigDocType.ProducedData, 10);
            Assert.Equal("Turbine1", doc.Producer.Name);
            Assert.Equal(2, doc.Producer.Exchanges.Length);

            string copy = Path.Combine(m_Root, "copy.xml");
            m_Client.GetFile(EgdConfigDocType.ProducedData, "10", copy);
            Assert.Equal(Produced, File.ReadAllText(copy));

            // With Active set, reads look under Active, where nothing has been written yet.
            // GetString therefore returns null with INVALID_PRODUCER_ID, and the following Put
            // writes into Active.
            m_Client.Active = true;
            Assert.Null(m_Client.GetString(EgdConfigDocType.ProducedData, "10"));   // only Pending holds it
            Assert.Equal(ConfigStatusCode.INVALID_PRODUCER_ID, m_Client.LastErrorCode);
            Put(EgdConfigDocType.ProducedData, "10", Produced);
            Assert.True(File.Exists(Path.Combine(m_Root, "Active", "10", "ProducedData.xml")));
        }

        [Fact]
        public void PutObject_GetObject_EachDocumentType()
        {
            var client = (IEgdCfgClientDotNet)m_Client;
            foreach (EgdConfigDocType type in new[] { EgdConfigDocType.ProducedData, EgdConfigDocType.ConsumedData,
                EgdConfigDocType.GuiDevice, EgdConfigDocType.EGDProfile, EgdConfigDocType.SymbolTable,
                EgdConfigDocType.UnboundVariables, EgdConfigDocType.MasterSymbolTable, EgdConfigDocType.GeSymbolTable,
                EgdConfigDocType.FFAlarmTranslationTable })
            {
                // Each type gets an empty object, is written with overwrite under producer 7, and
                // must read back with the same DocType.
                IStandardEgdXmlDocument doc = EgdDocumentAccessor.CreateEmptyObject(type);
                Assert.NotNull(doc);
                if (doc.MustHaveProducerId)
                    doc.GetType().GetProperty("ProducerId").SetValue(doc, 7u);
                client.PutObject(doc, type, 7, true);
                Assert.False(client.IsError(), type + ": " + client.LastErrorCode + " " + client.LastError.DebugMsg);
                IStandardEgdXmlDocument back = client.GetObject(type, 7);
                Assert.False(client.IsError(), type + ": " + client.LastErrorCode + " " + client.LastError.DebugMsg);
                Assert.Equal(type, back.DocType);
            }
            // After the loop, the summary for node 7 lists nine documents, one per type written.
            Assert.Equal(9, ((IEgdConfigurationSummary)client.GetObject(EgdConfigDocType.ConfigurationSummary, 0)).NodeSummaries[7u].Documents.Count);

            // a device's addresses come back from the written GuiDevice
            Put(EgdConfigDocType.GuiDevice, "10", Gui);
            // The GuiDevice is read as an object and written back, and its single address must
            // survive that round trip.
            client.PutObject(client.GetObject(EgdConfigDocType.GuiDevice, 10), EgdConfigDocType.GuiDevice, 10, true);
            Assert.Equal(1, ((IEgdGuiDevice)client.GetObject(EgdConfigDocType.GuiDevice, 10)).IPAddresses.Count);
        }

        [Fact]
        public void PutObject_GetObject_GeSymbolTableKeepsDeviceSections()
        {
            var client = (IEgdCfgClientDotNet)m_Client;
            var table = (BrabeLorSymbolTable)EgdDocumentAccessor.CreateEmptyObject(EgdConfigDocType.GeSymbolTable);
            table.ProducerId = 21;
            table.GeDeviceInfo.ActiveDiagnosticSeverity = 1;   // below its default of 2
            table.GeDiagnoticMsgDefs.AddMsg("PDIO", 5, "Card fault", "", "1");
            table.GeDiagnoticMsgDefs.AddDiagnosticModuleInfo("PDIO", 21, "PDIO-21", "", "", null, "PK-A", "", 1, "1", false, false, "", null, false);
            // After the rewrite the severity, the message for code 5 in PDIO and the pack
            // connection of module 1 must all read back, so these device sections are kept when
            // the document is stored.
            client.PutObject(table, EgdConfigDocType.GeSymbolTable, 21, true);
            Assert.False(client.IsError(), client.LastErrorCode + " " + client.LastError.DebugMsg);

            var back = (BrabeLorSymbolTable)client.GetObject(EgdConfigDocType.GeSymbolTable, 21);
            Assert.Equal(1u, back.GeDeviceInfo.ActiveDiagnosticSeverity);
            Assert.Equal("Card fault", back.GeDiagnoticMsgDefs.GetRawDiagnosticMessage("PDIO", 5, "1"));
            Assert.Equal("A", back.GeDiagnoticMsgDefs.DiagnosticModuleInfos[0].GetPackInfo(1).TbConnection);
        }

        [Fact]
        public void PutString_Checks()
        {
            // PutString reports a distinct code for each failure. Truncated XML gives
            // XML_PARSE_ERROR. A ProducedData document stored under ConsumedData gives
            // DocTypeNotSupported. Id 11 against header 10 gives INVALID_PRODUCER_ID, and an
            // existing document without overwrite gives DOCUMENT_EXISTS.
            m_Client.PutString(EgdConfigDocType.ProducedData, "10", "<ProducedData EGDSpecVersion=", true);
            Assert.Equal(ConfigStatusCode.XML_PARSE_ERROR, m_Client.LastErrorCode);

            m_Client.PutString(EgdConfigDocType.ConsumedData, "10", Produced, true);
            Assert.Equal(ConfigStatusCode.DocTypeNotSupported, m_Client.LastErrorCode);

            m_Client.PutString(EgdConfigDocType.ProducedData, "11", Produced, true);
            Assert.Equal(ConfigStatusCode.INVALID_PRODUCER_ID, m_Client.LastErrorCode);

            Put(EgdConfigDocType.ProducedData, "10", Produced);
            m_Client.PutString(EgdConfigDocType.ProducedData, "10", Produced.Replace("Turbine1", "Turbine2"), false);
            Assert.Equal(ConfigStatusCode.DOCUMENT_EXISTS, m_Client.LastErrorCode);
            // With overwrite set, the changed name replaces the stored text.
            Put(EgdConfigDocType.ProducedData, "10", Produced.Replace("Turbine1", "Turbine2"), true);
            Assert.Contains("Turbine2", m_Client.GetString(EgdConfigDocType.ProducedData, "10"));
        }

        [Fact]
        public void Delete_FileDeviceAndAll()
        {
            Put(EgdConfigDocType.ProducedData, "10", Produced);
            Put(EgdConfigDocType.GuiDevice, "10", Gui);
            Put(EgdConfigDocType.GuiDevice, "20", Gui.Replace("\"10\"", "\"20\""));

            // Deleting one document leaves the device's other documents. Reading the deleted one
            // gives RESOURCE_UNAVAILABLE, not the INVALID_PRODUCER_ID returned for a producer with
            // no folder.
            Assert.True(m_Client.DeleteFile(EgdConfigDocType.ProducedData, "10"));
            Assert.Null(m_Client.GetString(EgdConfigDocType.ProducedData, "10"));
            Assert.Equal(ConfigStatusCode.RESOURCE_UNAVAILABLE, m_Client.LastErrorCode);
            Assert.NotNull(m_Client.GetString(EgdConfigDocType.GuiDevice, "10"));

            // DeleteDevice removes the whole producer folder, and DeleteAllDevices leaves Pending
            // with no subfolders.
            Assert.True(m_Client.DeleteDevice("10"));
            Assert.False(Directory.Exists(Path.Combine(m_Root, "Pending", "10")));
            Assert.True(m_Client.DeleteAllDevices());
            Assert.Empty(Directory.GetDirectories(Path.Combine(m_Root, "Pending")));
        }

        [Fact]
        public void Summary_IsRebuiltFromTheFolders()
        {
            Put(EgdConfigDocType.ProducedData, "10", Produced);
            // a document copied into the folders by hand is found by the scan too
            Directory.CreateDirectory(Path.Combine(m_Root, "Pending", "20"));
            File.WriteAllText(Path.Combine(m_Root, "Pending", "20", "GuiDevice.xml"), Gui.Replace("\"10\"", "\"20\"").Replace("Turbine1", "Hmi1"));

            // The scan lists both producer 10, written through Put, and producer 20, written
            // straight to disk, each named from its own document. GetSummary returns the same
            // summary as XML text.
            var summary = (IEgdConfigurationSummary)((IEgdCfgClientDotNet)m_Client).GetObject(EgdConfigDocType.ConfigurationSummary, 0);
            Assert.Equal(2, summary.NodeSummaries.Count);
            Assert.Equal("Turbine1", summary.NodeSummaries[10u].Name);
            Assert.Equal("Hmi1", summary.NodeSummaries[20u].Name);
            Assert.Contains("DocType=\"ProducedData\"", m_Client.GetSummary());
        }

        [Fact]
        public void BinaryFile_PutGetDelete()
        {
            var client = (EgdCfgClient)m_Client;
            var gui = EgdDocumentAccessor.CreateEmptyObject(EgdConfigDocType.GuiDevice);
            ((EgdGuiDevice)gui).Name = "Turbine1";
            // Binary files go under Files/<relative path>, and the subfolder "displays" is created
            // on the way.
            client.PutBinaryFile("displays/gui.xml", gui);
            Assert.False(client.IsError(), client.LastErrorCode + " " + client.LastError.DebugMsg);
            Assert.True(File.Exists(Path.Combine(m_Root, "Files", "displays", "gui.xml")));

            DateTime modTime;
            // The file comes back parsed into a document object, and its time is reported through
            // modTime.
            var back = client.GetBinaryFile("displays/gui.xml", true, out modTime, false);
            Assert.Equal("Turbine1", ((IEgdGuiDevice)back).Name);

            client.DeleteBinaryFile("displays/gui.xml");
            Assert.False(File.Exists(Path.Combine(m_Root, "Files", "displays", "gui.xml")));
            // Deleting a file that is already gone reports INVALID_RESOURCE. After a fresh put,
            // the next delete leaves no error.
            client.DeleteBinaryFile("displays/gui.xml");
            Assert.Equal(ConfigStatusCode.INVALID_RESOURCE, client.LastErrorCode);
            client.PutBinaryFile("displays/gui.xml", gui);
            client.DeleteBinaryFile("displays/gui.xml");
            Assert.False(client.IsError(), client.LastErrorCode + " " + client.LastError.DebugMsg);
        }

        [Fact]
        public void Backup_ZipsTheRepository()
        {
            Put(EgdConfigDocType.ProducedData, "10", Produced);
            Put(EgdConfigDocType.GuiDevice, "10", Gui);
            string zip = Path.Combine(m_Root, "backup.zip");
            Assert.True(((EgdCfgClient)m_Client).BackupDocuments(zip));
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                // Backslashes are turned into slashes before comparing, so the expected
                // <producerId>/<DocType>.xml names match whichever separator the entries use.
                var names = archive.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "10/GuiDevice.xml", "10/ProducedData.xml" }, names);
                using (var reader = new StreamReader(archive.GetEntry(archive.Entries.First(e => e.Name == "ProducedData.xml").FullName).Open()))
                    Assert.Equal(Produced, reader.ReadToEnd());
            }
            // A repository opened straight on the same root returns false when the zip's folder
            // "no" does not exist.
            Assert.False(new EgdCfgRepository(m_Root).BackupDocuments(Path.Combine(m_Root, "no", "backup.zip"), null, null));
        }
    }
}
