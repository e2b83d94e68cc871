/*
 * A static Docs helper builds ProducedData, ConsumedData and EGDProfile objects through the
 * library classes and serialises them with EgdDocumentAccessor.ToXml. EgdReportsTests gives each
 * test a new temporary local repository holding those three documents. It then drives the
 * factory's report classes over that repository: unused and where-used reports, comparisons
 * against files, strings and the repository, binding, validation, data-length calculation and
 * schema validation. Several tests change one field of a fresh Docs object to provoke a single
 * expected difference, error or warning.
 */
using System;
using System.IO;
using System.Linq;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;
using Xunit;

namespace Tests.EgdReports
{
    // Documents built through the library's own classes and written by their Export.
    static class Docs
    {
        // Producer Turbine1 (10), exchange 1: Speed (REAL, bit 0) and Spare (INT, bit 32), sent to 127.0.0.2.
        public static EgdProducedData Produced()
        {
            // Speed is a 32-bit REAL at bit 0 and Spare a 16-bit INT at bit 32, so the values end
            // at bit 48 and the exchange is 6 bytes; that length shows up later as DataLength="6"
            // and as the end past which a BOOL at bit 48 lies.
            var pd = new EgdProducedData();
            var p = (EgdProducer)pd.Producer;
            p.Name = "Turbine1";
            p.ProducerId = 10;
            p.ConfigTime.Seconds = 1700000000;
            p.IPAddresses.Add(null, "127.0.0.1");
            var e = p.AddExchange(1);
            e.SigMajor = 1;
            // 100,000,000 ns is a period of 100 ms.
            e.Period.Nanoseconds = 100000000;
            e.AddDestination(null, "127.0.0.2", null);
            e.AddVar("Speed").DType = EgdDataTypes.REAL;
            e.FindVar("Speed").ValueOffset = 0;
            e.AddVar("Spare").DType = EgdDataTypes.INT;
            // CalcDataLength runs after both offsets are set; variables added to the returned
            // document later, such as Trip or aux, are not counted in its DataLength.
            e.FindVar("Spare").ValueOffset = 32;
            ((EgdProducerExchange)e).CalcDataLength();
            return pd;
        }

        // Consumer <name> (<pid>) at 127.0.0.2 reading <var> (REAL, bit 0) from exchange 1 of Turbine1.
        public static EgdConsumedData Consumed(uint pid = 20, string name = "Hmi1", string var = "Speed")
        {
            // With the defaults this is Hmi1, producer 20, reading Speed; an empty var gives the
            // nameless variable used for the broken consumer.
            var cd = new EgdConsumedData();
            var c = (EgdConsumer)cd.Consumer;
            c.Name = name;
            c.ProducerId = pid;
            c.ConfigTime.Seconds = 1700000000;
            c.IPAddresses.Add(null, "127.0.0.2");
            // Required producer 10 and exchange 1 with SigMajor 1 match the producer that Produced
            // builds.
            var rp = c.AddRequiredProducer(10);
            rp.Name = "Turbine1";
            var ce = rp.AddExchange(1);
            ce.SigMajor = 1;
            var v = ce.AddVar(var);
            v.DType = EgdDataTypes.REAL;
            v.ValueOffset = 0;
            return cd;
        }

        public static EgdProfile Profile(SignatureCheckTypes check)
        {
            // Profile for Hmi1 (20) declaring REAL and INT, the two types the documents use; the
            // signature check is left to the caller.
            var prof = new EgdProfile { ProducerId = 20, DeviceName = "Hmi1", UnicastSupport = true, SignatureCheckMethod = check };
            prof.DataTypeCollection.Add(EgdDataTypes.REAL, true);
            prof.DataTypeCollection.Add(EgdDataTypes.INT, true);
            return prof;
        }

        public static IEgdConsumedVar Var(EgdConsumedData cd, string name)
        {
            // Reaches only the first required producer's first exchange, the only one Consumed
            // builds.
            return cd.Consumer.RequiredProducers[0].ConsumedExchanges[0].FindVar(name);
        }

        public static string Xml(object doc)
        {
            return EgdDocumentAccessor.ToXml(doc);
        }
    }

    // Jobs E3-E7, E10, E11 through the factory, over a local repository holding Turbine1's ProducedData and
    // Hmi1's ConsumedData (reads Speed; Spare is read by no one) and EGDProfile.
    public class EgdReportsTests : IDisposable
    {
        readonly string m_Root = Path.Combine(Path.GetTempPath(), "egdreports_" + Guid.NewGuid().ToString("N"));
        readonly EgdClassFactory m_Factory = new EgdClassFactory();
        readonly IEgdCfgClient m_Client;

        /// <summary>
        /// xUnit builds a new instance per test, so each test starts from these three documents in
        /// an empty directory.
        /// </summary>
        public EgdReportsTests()
        {
            m_Client = m_Factory.CreateEgdCfgClient();
            m_Client.UseServer = false;
            m_Client.LocalRootDirectory = m_Root;
            Put(EgdConfigDocType.ProducedData, "10", Docs.Produced());
            Put(EgdConfigDocType.ConsumedData, "20", Docs.Consumed());
            Put(EgdConfigDocType.EGDProfile, "20", Docs.Profile(SignatureCheckTypes.SignatureOnly));
        }

        public void Dispose()
        {
            if (Directory.Exists(m_Root))
                Directory.Delete(m_Root, true);
        }

        void Put(EgdConfigDocType type, string pid, object doc)
        {
            // Each put is checked at once, so a failed write shows its debug message instead of
            // failing a later, unrelated assertion.
            m_Client.PutString(type, pid, Docs.Xml(doc), true);
            Assert.False(m_Client.IsError(), m_Client.LastError.DebugMsg);
        }

        void PutBrokenConsumerAndCollection()
        {
            // Adds consumer 30, whose only variable has no name, and GuiDevice documents placing
            // producers 10 and 20, but not 30, in collection "Plant".
            Put(EgdConfigDocType.ConsumedData, "30", Docs.Consumed(30, "Bad", ""));   // a variable with no name
            foreach (var (pid, name) in new[] { (10u, "Turbine1"), (20u, "Hmi1") })
                Put(EgdConfigDocType.GuiDevice, pid.ToString(), new EgdGuiDevice { ProducerId = pid, Name = name, Collection = "Plant" });
        }

        [Fact]
        public void Unused_ListsVariableNoConsumerReads_AndBrokenConsumer()
        {
            PutBrokenConsumerAndCollection();
            var unused = (UnusedProducedData)m_Factory.CreateUnusedProducedData();
            // With ValidateDocuments on, consumer 30 is reported as a ProblemConsumer and not
            // counted: two ConsumedData documents exist, yet TotalConsumedDataDocumentsExamined is
            // 1.
            unused.ValidateDocuments = true;
            unused.GetSingleProducerUnusedProducedData(m_Client, "10");
            Assert.False(unused.IsError(), unused.LastError.DebugMsg);
            string xml = unused.XmlUnusedContent;
            // The root element is expected on the second line of the output.
            Assert.StartsWith("<EgdUnusedData", xml.Split('\n')[1]);
            Assert.Contains("<ProducedVar Name=\"Spare\" />", xml);
            Assert.DoesNotContain("Speed", xml);
            Assert.Contains("<ProblemConsumer ProducerId=\"30\" Name=\"Bad\"", xml);
            Assert.Contains("TotalConsumedDataDocumentsExamined=\"1\"", xml);

            string html = Path.Combine(m_Root, "unused.html");
            unused.WriteToHtmlFile(html);
            string report = File.ReadAllText(html);
            // Spare's location reads as exchange 01, byte 0004, bit 0: its offset of bit 32
            // divided by 8 gives byte 4.
            Assert.Contains("<TD>Turbine1.Spare</TD><TD colspan=2>Turbine1.01.0004.0</TD>", report);
            Assert.Contains("<TD>30</TD><TD>Bad</TD>", report);

            unused.GetAllProducersUnusedProducedData(m_Client);
            Assert.Contains("<ProducedVar Name=\"Spare\" />", unused.XmlUnusedContent);

            // The collection filter leaves out devices outside it; a producer outside it is an error.
            unused.EgdCollectionName = "Plant";
            // Under "Plant", consumer 30 has no GuiDevice in the collection and drops out of the
            // report; under "Other", producer 10 itself is outside, which gives INVALID_PARAM.
            unused.GetSingleProducerUnusedProducedData(m_Client, "10");
            Assert.False(unused.IsError(), unused.LastError.DebugMsg);
            Assert.DoesNotContain("ProblemConsumer", unused.XmlUnusedContent);
            unused.EgdCollectionName = "Other";
            unused.GetSingleProducerUnusedProducedData(m_Client, "10");
            Assert.Equal(ConfigStatusCode.INVALID_PARAM, unused.LastErrorCode);
        }

        [Fact]
        public void WhereUsed_ListsConsumersOfProducerAndOfOneVariable()
        {
            var whereUsed = (WhereUsedProducedData)m_Factory.CreateWhereUsedProducedData();
            // Only Hmi1 reads exchange 1, so it is the one consumer listed and the one document
            // examined.
            whereUsed.SingleProducerWhereUsed(m_Client, "10");
            Assert.False(whereUsed.IsError(), whereUsed.LastError.DebugMsg);
            Assert.Contains("<EgdWhereUsedData", whereUsed.XmlWhereUsed);
            Assert.Contains("<ProducedExchange ExchangeId=\"1\">", whereUsed.XmlWhereUsed);
            Assert.Contains("<Consumer Name=\"Hmi1\" ProducerId=\"20\" />", whereUsed.XmlWhereUsed);
            Assert.Contains("TotalConsumedDataDocumentsExamined=\"1\"", whereUsed.XmlWhereUsed);

            whereUsed.SingleProducerSingleVariableWhereUsed(m_Client, "10", "Speed");
            Assert.Contains("<ProducedVar Name=\"Speed\">", whereUsed.XmlWhereUsed);
            Assert.Contains("<Consumer Name=\"Hmi1\"", whereUsed.XmlWhereUsed);
            // Spare has no reader: the call succeeds but lists no Producer element.
            whereUsed.SingleProducerSingleVariableWhereUsed(m_Client, "10", "Spare");
            Assert.False(whereUsed.IsError());
            Assert.DoesNotContain("<Producer ", whereUsed.XmlWhereUsed);
        }

        [Fact]
        public void Reports_UnknownProducerId_IsAnError()
        {
            var unused = m_Factory.CreateUnusedProducedData();
            // Producer 99 has no document; the error code is set and the content is left as an
            // empty string, and where-used gives the same code.
            unused.GetSingleProducerUnusedProducedData(m_Client, "99");
            Assert.Equal(ConfigStatusCode.INVALID_PRODUCER_ID, unused.LastErrorCode);
            Assert.Equal(string.Empty, unused.XmlUnusedContent);
            var whereUsed = m_Factory.CreateWhereUsedProducedData();
            whereUsed.SingleProducerWhereUsed(m_Client, "99");
            Assert.Equal(ConfigStatusCode.INVALID_PRODUCER_ID, whereUsed.LastErrorCode);
        }

        [Fact]
        public void InMemoryRepository_ServesTheReaderOverloads()
        {
            var memory = new InMemoryRepository(new RepositoryProperties());
            var summary = new EgdCoeConfigurationSummary();
            // The summary stored under ID 0 names Turbine1 (10) and Hmi1 (20) and the document
            // type each holds, with minimum time stamps; the report needs it to find Hmi1.
            summary.NodeSummaries.Add("Turbine1", 10).Documents.Update(EgdConfigDocType.ProducedData, EgdTimeSpec.MinValue, EgdTimeSpec.MinValue);
            summary.NodeSummaries.Add("Hmi1", 20).Documents.Update(EgdConfigDocType.ConsumedData, EgdTimeSpec.MinValue, EgdTimeSpec.MinValue);
            memory.PutObject(summary, 0);
            memory.PutObject(Docs.Produced(), 10);
            memory.PutObject(Docs.Consumed(), 20);

            var unused = (UnusedProducedData)m_Factory.CreateUnusedProducedData();
            unused.GetSingleProducerUnusedProducedData(memory, 10);
            // A second report on the same reader still finds its summary, and so Hmi1.
            unused.GetSingleProducerUnusedProducedData(memory, 10);
            Assert.False(unused.IsError(), unused.LastError.DebugMsg);
            Assert.Contains("<ProducedVar Name=\"Spare\" />", unused.XmlUnusedContent);
            Assert.DoesNotContain("Speed", unused.XmlUnusedContent);

            // No profile in memory: a miss that must not turn the next lookups into errors.
            var bind = (BindConfig)m_Factory.CreateBindConfig();
            // Memory holds no EGDProfile for 20, so the first result is that warning, and binding
            // still goes on, taking DataLength 6 from Turbine1's exchange.
            bind.BindDocFromServer(memory, 20);
            Assert.Equal(new[] { "Warning : Consumer Hmi1 (producer ID 20) has no EGD profile." }, bind.ValidationResults().Take(1));
            Assert.Contains("DataLength=\"6\"", bind.ConsumedDocXMLString);

            var validate = (Validate)m_Factory.CreateValidate();
            // Validation over the same reader right after the profile miss must still succeed.
            validate.ValidateDocFromServer(memory, EgdConfigDocType.ProducedData, 10);
            Assert.False(validate.IsError(), validate.LastError.DebugMsg);
        }

        [Fact]
        public void Compare_ProducedFiles_ReportTypeChangeAndSignatureIncrement()
        {
            string file1 = Path.Combine(m_Root, "pd1.xml"), file2 = Path.Combine(m_Root, "pd2.xml");
            File.WriteAllText(file1, Docs.Xml(Docs.Produced()));
            var changed = Docs.Produced();
            // Only Spare's type changes, from INT to DINT; the compare reports 2 differences and
            // one signature indication asking for a major increment of exchange 1.
            changed.Producer.Exchanges[0].FindVar("Spare").DType = EgdDataTypes.DINT;
            File.WriteAllText(file2, Docs.Xml(changed));

            var compare = (CompareConfig)m_Factory.CreateCompareConfig();
            compare.CompareUsingFiles(EgdConfigDocType.ProducedData, file1, file2);
            Assert.False(compare.IsError(), compare.LastError.DebugMsg);
            Assert.Equal(2, compare.Count);
            Assert.Contains("<Attr Attribute=\"DType\" Doc1Value=\"INT\" Doc2Value =\"DINT\" />", compare.XmlDifferences);
            Assert.Contains("<TD NOWRAP>DType</TD><TD NOWRAP>INT</TD><TD NOWRAP>DINT</TD>", compare.HtmlDifferences);
            Assert.Contains("ProducedData.Producer.Exchange[ExchangeId='1'].Var[Name='Spare'],DType,INT,DINT", compare.TextDifferences);
            Assert.DoesNotContain("&nbsp", compare.TextDifferences);   // the HTML pass leaves the empty "IncrementSigMajor" value alone
            var sig = Assert.Single(compare.IncrementSignatureIndications);
            Assert.True(sig.IncrementMajor);
            Assert.Equal(1u, sig.ExchangeId);

            // The file against the repository's copy gives the same differences.
            compare.CompareUsingClient(m_Client, file2, "10", EgdConfigDocType.ProducedData);
            // The repository copy matches file1, so comparing file2 against it gives the same
            // count.
            Assert.Equal(2, compare.Count);

            // A consumer compare afterwards has no signature indications of its own.
            compare.CompareStringUsingClient(m_Client, Docs.Xml(Docs.Consumed()), "20", EgdConfigDocType.ConsumedData);
            Assert.Empty(compare.IncrementSignatureIndications);

            // An added variable that sorts first only when case is ignored leaves the others paired.
            var added = Docs.Produced();
            // "aux" sorts before "Spare" and "Speed" only when case is ignored; ordinally
            // lowercase 'a' (97) comes after 'S' (83). Spare's absence from the differences shows
            // the remaining variables are still paired one to one.
            added.Producer.Exchanges[0].AddVar("aux").DType = EgdDataTypes.INT;
            compare.CompareStringUsingClient(m_Client, Docs.Xml(added), "10", EgdConfigDocType.ProducedData);
            Assert.Contains("aux", compare.TextDifferences);
            Assert.DoesNotContain("Spare", compare.TextDifferences);
        }

        [Fact]
        public void Compare_ConsumedStringAgainstRepository_ReportsOffset_OtherTypeIsBadArgument()
        {
            var moved = Docs.Consumed();
            Docs.Var(moved, "Speed").ValueOffset = 32;
            var compare = (CompareConfig)m_Factory.CreateCompareConfig();
            // Doc1 is the string and doc2 the repository, so the offset reads 32 then 0, and Count
            // is 1.
            compare.CompareStringUsingClient(m_Client, Docs.Xml(moved), "20", EgdConfigDocType.ConsumedData);
            Assert.False(compare.IsError(), compare.LastError.DebugMsg);
            Assert.Equal(1, compare.Count);
            Assert.Contains("BoundVar[Name='Speed'],VOffs,32,0", compare.TextDifferences);

            // A refresh timeout the repository's copy has none of (null after import) is a difference, and a
            // value holding markup characters still gives well-formed XML.
            moved.Consumer.RequiredProducers[0].ConsumedExchanges[0].RefreshTimeoutPeriod.Seconds = 1;
            // The name mixes <, >, & and quotes; parsing XmlDifferences back and reading Doc1Value
            // checks they were escaped and restored.
            moved.Consumer.RequiredProducers[0].Name = "Turbine<1> & \"2\"";
            compare.CompareStringUsingClient(m_Client, Docs.Xml(moved), "20", EgdConfigDocType.ConsumedData);
            Assert.False(compare.IsError(), compare.LastError.DebugMsg);
            // The repository's missing timeout is reported as 00:00:00 against the string's
            // 00:00:01.
            Assert.Contains(",RefreshTimeout,00:00:01,00:00:00", compare.TextDifferences);
            var name = System.Xml.Linq.XDocument.Parse(compare.XmlDifferences).Descendants("Attr").Single(a => (string)a.Attribute("Attribute") == "Name");
            Assert.Equal("Turbine<1> & \"2\"", (string)name.Attribute("Doc1Value"));

            compare.CompareStringUsingClient(m_Client, Docs.Xml(moved), "20", EgdConfigDocType.GuiDevice);
            // A GuiDevice compare is rejected with BadArgument, and Count goes back to 0.
            Assert.Equal(ConfigStatusCode.BadArgument, compare.LastErrorCode);
            Assert.Equal(0, compare.Count);
        }

        [Fact]
        public void Bind_FromServer_TakesProducerOffsets_AndBindAllVarsAddsTheRest()
        {
            var misplaced = Docs.Consumed();
            Docs.Var(misplaced, "Speed").ValueOffset = 64;
            misplaced.Consumer.RequiredProducers[0].ConsumedExchanges[0].Binding = ExchangeBinding.Static;
            Put(EgdConfigDocType.ConsumedData, "20", misplaced);

            var bind = (BindConfig)m_Factory.CreateBindConfig();
            bind.BindDocFromServer(m_Client, "20");
            Assert.False(bind.IsError(), bind.LastError.DebugMsg);
            Assert.Equal(0, bind.ValidationErrorQty + bind.ValidationWarningQty);
            Assert.Contains("<BoundVar Name=\"Speed\" DType=\"REAL\" Writable=\"false\" VOffs=\"0\" />", bind.ConsumedDocXMLString);
            Assert.Contains("<TransferAddress IPAddress=\"127.0.0.2\" />", bind.ConsumedDocXMLString);
            Assert.Contains("Binding=\"Static\"", bind.ConsumedDocXMLString);

            // With BindAllVars on, Spare is added at the producer's offset 32 even though Hmi1
            // never asked for it.
            bind.BindAllVars = true;
            bind.BindDocFromServer(m_Client, "20");
            Assert.False(bind.IsError(), bind.LastError.DebugMsg);
            Assert.Contains("<BoundVar Name=\"Spare\" DType=\"INT\" Writable=\"false\" VOffs=\"32\" />", bind.ConsumedDocXMLString);
        }

        [Fact]
        public void Bind_VariableOfMissingExchange_IsUnboundAndReported()
        {
            var cd = Docs.Consumed();
            // Pressure sits in exchange 2, which Turbine1 does not have.
            var pressure = cd.Consumer.RequiredProducers[0].AddExchange(2).AddVar("Pressure");
            pressure.DType = EgdDataTypes.REAL;
            pressure.ValueOffset = 0;
            string file = Path.Combine(m_Root, "cd.xml");
            File.WriteAllText(file, Docs.Xml(cd));

            var bind = (BindConfig)m_Factory.CreateBindConfig();
            bind.BindDocFromFile(m_Client, file);
            // The missing exchange is a warning, its variable an error, and the status
            // DocumentInvalid; Pressure stays as an unbound ReqdVar while exchange 2 is left out.
            Assert.Equal(ConfigStatusCode.DocumentInvalid, bind.LastErrorCode);
            Assert.Equal(new[] {
                "Warning : Consumer Hmi1 (producer ID 20): exchange 2 was not found in producer Turbine1 (producer ID 10).",
                "Error : Variable Pressure of consumer Hmi1 (producer ID 20) was not found in producer Turbine1 (producer ID 10)." },
                bind.ValidationResults());
            Assert.Contains("<ReqdVar Name=\"Pressure\"", bind.ConsumedDocXMLString);
            Assert.DoesNotContain("ExchangeId=\"2\"", bind.ConsumedDocXMLString);

            // With FlexibleExchanges off, the result becomes one error and no warning.
            bind.FlexibleExchanges = false;
            bind.BindDocFromFile(m_Client, file);
            Assert.Equal(1, bind.ValidationErrorQty);
            Assert.Equal(0, bind.ValidationWarningQty);
        }

        [Fact]
        public void Bind_SignatureAndTypeChecks()
        {
            var newer = Docs.Consumed();
            // SigMajor 2 against the producer's 1 is overwritten with 1 and gives no validation
            // result.
            newer.Consumer.RequiredProducers[0].ConsumedExchanges[0].SigMajor = 2;
            var bind = (BindConfig)m_Factory.CreateBindConfig();
            // A signature that differs from the producer's is taken from it, whatever the profile's check.
            bind.BindDocFromString(m_Client, Docs.Xml(newer));
            Assert.False(bind.IsError(), bind.LastError.DebugMsg);
            Assert.Empty(bind.ValidationResults());
            Assert.Contains("SigMajor=\"1\"", bind.ConsumedDocXMLString);

            var retyped = Docs.Consumed();
            Docs.Var(retyped, "Speed").DType = EgdDataTypes.DINT;
            // Speed as DINT against the producer's REAL is an error; with WarnForDataTypeChange it
            // becomes a warning, and the bound type is the producer's REAL.
            bind.BindDocFromString(m_Client, Docs.Xml(retyped));
            Assert.Contains("Error : Variable Speed in exchange 1 of producer Turbine1 (producer ID 10) changed its data type from DINT to REAL.", bind.ValidationResults());
            bind.WarnForDataTypeChange = true;
            bind.BindDocFromString(m_Client, Docs.Xml(retyped));
            Assert.Equal(0, bind.ValidationErrorQty);
            Assert.Equal(1, bind.ValidationWarningQty);
            Assert.Contains("<BoundVar Name=\"Speed\" DType=\"REAL\"", bind.ConsumedDocXMLString);
        }

        [Fact]
        public void DataLength_CountsTheByteOfAHealthBitPastTheValues()
        {
            var e = Docs.Produced().Producer.Exchanges[0];
            // Speed ends at bit 32 and Spare at bit 48, so a health bit at 48 falls in byte 6 and
            // DataLength becomes 7.
            e.FindVar("Spare").HealthOffset = 48;   // Spare's value ends at bit 48
            e.CalcDataLength();
            Assert.Equal(7u, e.DataLength);
            var ce = Docs.Consumed().Consumer.RequiredProducers[0].ConsumedExchanges[0];
            // For the consumer, Speed's health bit at 32 sits in byte 4, giving a high-water mark
            // of 5 bytes.
            ce.FindVar("Speed").HealthOffset = 32;  // Speed's value ends at bit 32
            ce.FindVar("Speed").Health = true;
            Assert.Equal(5, ce.CalcHighWaterMark(false));
        }

        [Fact]
        public void Validate_DocumentBreakingARule_SetsValidationError()
        {
            var validate = m_Factory.CreateValidate();
            validate.ValidateDocFromServer(m_Client, EgdConfigDocType.ProducedData, "10");
            Assert.False(validate.IsError(), validate.LastError.DebugMsg);
            // A valid document gives an empty results string.
            Assert.Equal(string.Empty, validate.XmlValidationResults);

            var unnamed = Docs.Produced();
            unnamed.Producer.Name = "";
            validate.ValidateDocFromString(Docs.Xml(unnamed), EgdConfigDocType.ProducedData);
            // The empty producer name yields exactly one error and VALIDATION_ERROR; reading the
            // same XML from a file gives the same code.
            Assert.Equal(ConfigStatusCode.VALIDATION_ERROR, validate.LastErrorCode);
            Assert.Equal(1, validate.ValidationErrorQty);
            Assert.Equal(new[] { "Error : The Name attribute is empty in Producer." }, validate.ValidationResults());
            Assert.Contains("<EgdValidation EGDSpecVersion=\"3.04\"", validate.XmlValidationResults);
            Assert.Contains("<ValidationResult Error=\"The Name attribute is empty in Producer.\" />", validate.XmlValidationResults);

            string file = Path.Combine(m_Root, "unnamed.xml");
            File.WriteAllText(file, Docs.Xml(unnamed));
            validate.ValidateDocFromFile(EgdConfigDocType.ProducedData, file);
            Assert.Equal(ConfigStatusCode.VALIDATION_ERROR, validate.LastErrorCode);

            // A BOOL in the first bit past the exchange's 6 bytes lies beyond its end.
            var overflow = Docs.Produced();
            overflow.Producer.Exchanges[0].AddVar("Trip").DType = EgdDataTypes.BOOL;
            // Trip at bit 48 is byte 6 bit 0, shown as 0006.0; the 6-byte exchange spans bytes 0
            // to 5, and DataLength was not recalculated after Trip was added.
            overflow.Producer.Exchanges[0].FindVar("Trip").ValueOffset = 48;
            validate.ValidateDocFromString(Docs.Xml(overflow), EgdConfigDocType.ProducedData);
            Assert.Equal(ConfigStatusCode.VALIDATION_ERROR, validate.LastErrorCode);
            Assert.Contains(validate.ValidationResults(), r => r.Contains("Trip at 0006.0 lies beyond the end of exchange 1"));
        }

        [Fact]
        public void SchemaValidator_ReportsFileFailingSchema()
        {
            Directory.CreateDirectory(m_Root);
            string xsd = Path.Combine(m_Root, "plant.xsd"), good = Path.Combine(m_Root, "good.xml"), bad = Path.Combine(m_Root, "bad.xml");
            // The schema requires an integer Units attribute on Plant: "3" passes, while "many"
            // fails with one error whose text quotes the value.
            File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Plant\"><xs:complexType>" +
                "<xs:attribute name=\"Units\" type=\"xs:int\" use=\"required\"/></xs:complexType></xs:element></xs:schema>");
            File.WriteAllText(good, "<Plant Units=\"3\"/>");
            File.WriteAllText(bad, "<Plant Units=\"many\"/>");

            var validator = new SchemaEnabledXmlValidator();
            validator.AddSchemaFile(xsd);
            Assert.True(validator.ValidateFile(good));
            Assert.Equal(0, validator.ErrorCount);
            Assert.False(validator.ValidateFile(bad));
            Assert.Equal(1, validator.ErrorCount);
            Assert.Contains("'many'", Assert.Single(validator.ValidationResults()));
        }
    }
}
