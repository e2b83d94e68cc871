/*
 * Exercises a general utility library one area at a time. The areas are per-user and registry
 * settings, global values, a memory-mapped settings file and a multi-process shared section. They
 * continue with type converters, object graph copying, plugin discovery, tagout containers,
 * encrypted simulation configs, HTML reports, certificate checks, small helpers and an analytics
 * reporter. The attribute classes and sample types at the top are what the plugin, copier and
 * settings code work on, and the assembly attribute lists the two plugin types. The collection
 * fixture runs the analytics start-up once before any test of the class. Each test instance gets
 * its own temporary folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.CertificateManagement;
using Xunit;

[assembly: Tests.Util.QuataTroPluginList("Tests.Util.SamplePlugin,Tests.Util.OldPlugin")]

namespace Tests.Util
{
    // Plugin attributes are matched by name only; a plugin assembly declares its own.
    [AttributeUsage(AttributeTargets.Assembly)]
    public class QuataTroPluginList : Attribute
    {
        public QuataTroPluginList(string types) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class QuataTroPlugin : Attribute
    {
        /// <summary>
        /// Public fields, so the attribute usages below can set them as named arguments.
        /// </summary>
        public string Name, ToolType, Role, MinimumToolVersion, MaximumToolVersion, FactoryTypeName;
        public int FeatureFlags;
    }

    /// <summary>
    /// MinimumToolVersion 02.00 is not above the host's 03.00.
    /// </summary>
    [QuataTroPlugin(Name = "Sample", ToolType = "Editor", Role = "Viewer", MinimumToolVersion = "02.00", FactoryTypeName = "Tests.Util.SamplePluginFactory")]
    public class SamplePlugin
    {
        public IQuataTroPluginHost Host;
    }

    /// <summary>
    /// Differs from Sample only in name and version bound. With MaximumToolVersion 01.00 below the
    /// host's 03.00, the plugin test finds only Sample.
    /// </summary>
    [QuataTroPlugin(Name = "Old", ToolType = "Editor", Role = "Viewer", MaximumToolVersion = "01.00", FactoryTypeName = "Tests.Util.SamplePluginFactory")]
    public class OldPlugin { }

    public class SamplePluginFactory
    {
        /// <summary>
        /// Hands the host to the new plugin, which the plugin test checks with Assert.Same.
        /// </summary>
        public object CreatePlugin(IQuataTroPluginHost host) { return new SamplePlugin { Host = host }; }
    }

    public class Node : ICloneable
    {
        public string Name;
        public Node Next;
        /// <summary>
        /// The graph copier keeps this reference pointing at the original object, as
        /// Assert.Same(shared, a2.Shared) shows.
        /// </summary>
        [CloneReferenceShallow] public Node Shared;
        /// <summary>
        /// MemberwiseClone copies the fields only. The copier itself redirects Next to the copied
        /// nodes.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
    }

    public class WindowSettings : CurrentUserSettings
    {
        public string Title = "";
        public int Width;
        /// <summary>
        /// The base path names the key these fields are stored under. LegacySettings uses the same
        /// form, and the registry key of that name backs it.
        /// </summary>
        public WindowSettings() : base(@"UtilTests\Window") { }
    }

    /// <summary>
    /// Starts the analytics reporter against a listener on 127.0.0.1 before the other tests of the
    /// class: under Mono the first System.Web encoding call replaces the configuration system,
    /// after which the AnalyticsUrl setting no longer reads.
    /// </summary>
    public class AnalyticsFixture
    {
        /// <summary>
        /// Both stay null when the fixture returns early or no request arrives. The analytics test
        /// then fails on Method.
        /// </summary>
        public string Method, Body;

        public AnalyticsFixture()
        {
            // The start-up is only captured when the configuration points the reporter at this
            // local listener. Otherwise the fixture does nothing.
            if (System.Configuration.ConfigurationManager.AppSettings["AnalyticsUrl"] != "http://127.0.0.1:18931/collect/")
                return;
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:18931/collect/");
                listener.Start();
                // The wait for a request begins before Initialize, so the reporter's first POST is
                // not missed.
                var pending = listener.GetContextAsync();
                AnalyticsReporter.Initialize("UA-TEST", "UtilTests", "1.2");
                // Ten-second limit. On timeout the using block closes the listener and the fields
                // stay null.
                if (!pending.Wait(10000))
                    return;
                Method = pending.Result.Request.HttpMethod;
                Body = new StreamReader(pending.Result.Request.InputStream).ReadToEnd();
                // Closing the response completes the reporter's pending request.
                pending.Result.Response.Close();
            }
        }
    }

    /// <summary>
    /// Every class in the UtilWeb collection shares one AnalyticsFixture, built once before the
    /// first of them runs.
    /// </summary>
    [CollectionDefinition("UtilWeb")]
    public class UtilWebCollection : ICollectionFixture<AnalyticsFixture> { }

    [Collection("UtilWeb")]
    public class UtilJobTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "utiljob_" + Guid.NewGuid().ToString("N"));
        private readonly AnalyticsFixture m_Analytics;

        public UtilJobTests(AnalyticsFixture analytics)
        {
            m_Analytics = analytics;
            Directory.CreateDirectory(m_Dir);
        }

        /// <summary>
        /// The catch-all keeps a file still in use from failing the run.
        /// </summary>
        public void Dispose() { try { Directory.Delete(m_Dir, true); } catch { } }

        // U9
        [Fact]
        public void Settings_SavedAndLoaded()
        {
            WindowSettings s = new WindowSettings { Title = "Main", Width = 640 };
            s.Save();
            Settings.Persist();
            // The settings file is read as raw text only after Persist.
            Assert.Contains("640", File.ReadAllText(FileUtils.PerUserApplicationSettingsFilePath));

            WindowSettings loaded = new WindowSettings();
            loaded.Load();
            Assert.Equal("Main", loaded.Title);
            Assert.Equal(640, loaded.Width);

            // A value missing from the settings file is taken from the registry (Mono's here).
            RegSettingsCU reg = new RegSettingsCU(@"UtilTests\Legacy");
            // The registry holds a string, and Load turns it into the int field.
            reg.SetValue("Width", "800");
            try
            {
                LegacySettings legacy = new LegacySettings();
                legacy.Load();
                Assert.Equal(800, legacy.Width);
                // Reading the key again shows Load left the registry value in place.
                Assert.Equal("800", new RegSettingsCU(@"UtilTests\Legacy", false).GetValue("Width"));
            }
            finally
            {
                // The key's full name starts with HKEY_CURRENT_USER's name and a backslash.
                // Cutting those leaves the subkey path that DeleteSubKeyTree takes.
                Registry.CurrentUser.DeleteSubKeyTree(reg.Key.Name.Substring(Registry.CurrentUser.Name.Length + 1));
            }

            // Global values: a value that fails to parse is skipped, an array of points loads back, and
            // a user file cut short still lets the machine-wide file load.
            string globals = Path.Combine(FileUtils.ApplicationDataPathForCurrentUser, "GlobalValues.xml");
            string machineGlobals = Path.Combine(FileUtils.ApplicationDataPathForAllUsers, "GlobalValues.xml");
            // Clearing and saving first means the two files written below are the only values
            // loaded.
            Global.Values.RemoveAll();
            Global.Values.Save();
            File.WriteAllText(globals, "<GlobalValues><Key name=\"Bad\">Int32=x</Key>\n<Key name=\"Points\">Array=System.Drawing.Point[]|1|1|Point={X=3,Y=4}</Key>");
            File.WriteAllText(machineGlobals, "<GlobalValues><Key name=\"Machine\">Int32=7</Key></GlobalValues>");
            Global.Values.Load();
            // Both files are deleted before the asserts, so the values checked are the ones Load
            // left in memory.
            File.Delete(globals);
            File.Delete(machineGlobals);
            // User-file keys come back under the CurrentUser prefix and machine-file keys under
            // Application.
            Assert.Equal(new[] { new Point(3, 4) }, (Point[])Global.Values[@"CurrentUser\Points"]);
            Assert.Equal(7, Global.Values[@"Application\Machine"]);
        }

        public class LegacySettings : CurrentUserSettings
        {
            public int Width;
            public LegacySettings() : base(@"UtilTests\Legacy") { }
        }

        public class BigSettings : SettingsObject
        {
            public string A;
            public string B;
            public BigSettings(string path) : base(SettingsCategory.None, path) { }
        }

        [Fact]
        public void Settings_FieldsSavedAfterTheBlockIsRebuilt()
        {
            // The replaced value of "Other" is stale space before "Mine", so the rebuild that
            // Mine's A crosses moves Mine's key; its B must still be stored under Mine.
            SettingsMemoryMappedFile mmf = new SettingsMemoryMappedFile(Path.Combine(m_Dir, "big.xml"));
            BigSettings other = new BigSettings("Other") { A = new string('a', 300000) };
            other.SaveFieldsToMemoryMappedFile(mmf, false);
            other.A = new string('b', 300000);
            other.SaveFieldsToMemoryMappedFile(mmf, false);
            new BigSettings("Mine") { A = new string('c', 350000), B = "x" }.SaveFieldsToMemoryMappedFile(mmf, false);
            string b;
            Assert.True(mmf.TryGetValue("Mine", "B", out b));
            Assert.Equal("x", b);

            // A file that cannot be read leaves an empty block, which a rebuild does not save over it.
            string unreadable = Path.Combine(m_Dir, "unreadable.xml");
            // With no closing tags, this file cannot be parsed.
            File.WriteAllText(unreadable, "<ApplicationSettings><Key name=\"Mine\"><Field name=\"B\">x</Field>");
            new BigSettings("Mine") { A = new string('d', 950000) }.SaveFieldsToMemoryMappedFile(new SettingsMemoryMappedFile(unreadable), false);
            // After a 950000-character save, the file is unchanged byte for byte.
            Assert.Equal("<ApplicationSettings><Key name=\"Mine\"><Field name=\"B\">x</Field>", File.ReadAllText(unreadable));
        }

        [Fact]
        public void SharedValues_FailedWriteKeepsTheSectionAndReleasesTheMutex()
        {
            string guid = Guid.NewGuid().ToString();
            using (MemoryMappedFile mmf = MemoryMappedFile.CreateFromFile(Path.Combine(m_Dir, "section"), FileMode.Create, null, 1024))
            {
                MultiProcessGlobalValuesCollection first = new MultiProcessGlobalValuesCollection(guid, mmf.CreateViewStream(), new GlobalValuesCollection());
                // Lock is shared by every collection built with this GUID. Disposing it is where
                // the held write is attempted.
                IDisposable held = first.Lock;
                // 4096 characters cannot fit the 1024-byte section, so the write on Dispose
                // throws.
                first["A\\B"] = new string('x', 4096);
                Assert.ThrowsAny<Exception>(() => held.Dispose());

                // Another process's lock is neither blocked nor handed a half-written section.
                Task<bool> other = Task.Run(() =>
                {
                    MultiProcessGlobalValuesCollection second = new MultiProcessGlobalValuesCollection(guid, mmf.CreateViewStream(), null);
                    using (second.Lock)
                    {
                        return second.ContainsKey("A\\B");
                    }
                });
                // The five-second wait fails if a lock left held makes the second Lock block.
                Assert.True(other.Wait(5000));
                Assert.False(other.Result);
            }
        }

        // U10
        [Fact]
        public void Converters_ParseAndFormat()
        {
            // D3 pads to three digits, so 7 becomes 007. With ConvertBlankToNegative, -1 and the
            // empty string map to each other, while another negative such as -5 is rejected.
            Int32ConverterEx ic = new Int32ConverterEx("D3") { ConvertBlankToNegative = true };
            Assert.Equal("007", ic.ConvertTo(null, null, 7, typeof(string)));
            Assert.Equal("", ic.ConvertTo(null, null, -1, typeof(string)));
            Assert.Equal(-1, ic.ConvertFrom(null, null, ""));
            Assert.Throws<GEException>(() => ic.ConvertFrom(null, null, "-5"));

            DecimalToHexStringConverter hc = new DecimalToHexStringConverter();
            // Hex text 0x1F comes back as the decimal string 31, and 31 goes out as eight hex
            // digits prefixed with 0x.
            Assert.Equal("31", hc.ConvertFrom(null, null, "0x1F"));
            Assert.Equal("0x0000001F", hc.ConvertTo(null, null, "31", typeof(string)));

            // Parses the text form that Color.ToString gives for an unnamed ARGB color.
            Color c = (Color)new ColorConverterEx().ConvertFrom(null, null, "Color [A=10, R=1, G=2, B=3]");
            Assert.Equal(Color.FromArgb(10, 1, 2, 3), c);

            Assert.Equal("German (Germany)", new CultureInfoEx(new System.Globalization.CultureInfo("de-DE")).DisplayName);
            // A two-letter code gives one letter, an unknown two-letter code gives Undefined, and
            // a three-letter code throws.
            Assert.Equal('G', LanguageSupport.SdbLanguageLetterFromTwoLetterISOLanguageCode("DE"));
            Assert.Equal(SdbLanguages.Undefined, LanguageSupport.SdbLanguageLetterFromTwoLetterISOLanguageCode("xx"));
            Assert.Throws<GEException>(() => LanguageSupport.SdbLanguageLetterFromTwoLetterISOLanguageCode("deu"));

            // The handler returns b, a, and the standard values come back sorted as a, b.
            StringSelectConverterWithGetChoiceHandler sc = new StringSelectConverterWithGetChoiceHandler(() => new[] { "b", "a" }, false, true);
            Assert.Equal(new object[] { "a", "b" }, new ArrayList(sc.GetStandardValues(null)).ToArray());
        }

        // U11
        [Fact]
        public void GraphCopy_KeepsCyclesAndShallowReferences()
        {
            Node shared = new Node { Name = "shared" };
            Node a = new Node { Name = "a", Shared = shared };
            Node b = new Node { Name = "b", Next = a };
            a.Next = b;
            // a and b point at each other, so the copier maps each original to a single copy:
            // a2.Next.Next leads back to a2 rather than to a third node.
            ArrayList copy = ObjectGraphCopier.CopyFullGraph(new ArrayList { a });
            Node a2 = (Node)copy[0];
            Assert.NotSame(a, a2);
            Assert.NotSame(b, a2.Next);
            Assert.Same(a2, a2.Next.Next);
            Assert.Same(shared, a2.Shared);

            // Takes a type name and an assembly name. An unknown type gives null rather than an
            // exception.
            Assert.IsType<StringBuilder>(ObjectCreator.CreateInstance("System.Text.StringBuilder", "mscorlib"));
            Assert.Null(ObjectCreator.CreateInstance("No.Such.Type", "mscorlib"));
        }

        // U12
        [Fact]
        public void Plugins_FoundByAttributesAndCreated()
        {
            // The host accepts ToolType Editor and Role Viewer at version 03.00.
            GenericPluginHost host = new GenericPluginHost("Host", new List<string> { "Editor" }, new List<string> { "Viewer" }, "03.00", 0, 0, null);
            List<PluginInfo> plugins = new List<PluginInfo>();
            // Reads plugin types from this test assembly, whose assembly attribute lists both
            // sample plugins.
            PluginHelper.EnumeratePluginsInAssembly(plugins, typeof(UtilJobTests).Assembly, host);
            PluginInfo info = Assert.Single(plugins);
            Assert.Equal("Sample", info.Name);
            SamplePlugin plugin = (SamplePlugin)PluginHelper.InstancePlugin(info, host);
            Assert.Same(host, plugin.Host);
        }

        // U13
        [Fact]
        public void Tagouts_RoundTripThroughXml()
        {
            TagoutContainer c = new TagoutContainer();
            c.FullyQualifiedTagoutStatusVariable = "Pump1/Status";
            TagoutInfo t = new TagoutInfo(c) { User = "ann", TagNumber = "T1", Description = "valve" };
            c.TagOuts.Add(t);
            // FileName turns / into _, appends the CRC-32 of the variable's UTF-8 bytes, and ends
            // in .XML.
            Assert.Equal("Pump1_Status" + EvletroUtils.CRC.CalcCrc32(Encoding.UTF8.GetBytes("Pump1/Status")) + ".XML", c.FileName);

            string file = Path.Combine(m_Dir, "sub", c.FileName);
            // The sub folder does not exist yet, and the later Open still finds the file there.
            c.Save(file);
            TagoutContainer back = new TagoutContainer();
            back.Open(file);
            Assert.Equal("Pump1/Status", back.FullyQualifiedTagoutStatusVariable);
            TagoutInfo t2 = Assert.Single(back.TagOuts);
            Assert.Equal("ann", t2.User);
            Assert.Equal("valve", t2.Description);
            Assert.True(back.Equals(c));
            Assert.True(back.TagOuts.CheckForDuplicateUser("ANN", "bob"));

            // A folder takes the container's FileName.
            c.Save(m_Dir);
            Assert.True(File.Exists(Path.Combine(m_Dir, c.FileName)));
            // Opening from a folder needs the status variable set first, because the file name
            // comes from it.
            back = new TagoutContainer { FullyQualifiedTagoutStatusVariable = "Pump1/Status" };
            back.Open(Path.GetDirectoryName(file));
            Assert.True(back.Equals(c));

            c.TagOuts.Add(new TagoutInfo(c) { User = "zoe" });
            ((IBindingList)c.TagOuts).ApplySort(TypeDescriptor.GetProperties(typeof(TagoutInfo))["User"], ListSortDirection.Descending);
            Assert.Equal("zoe", c.TagOuts[0].User);
        }

        // U14
        [Fact]
        public void Simulation_ModelsLoadedFromConfig()
        {
            // Table[3,4] is stored under the key Table and reads back as multidimensional with
            // ColCnt 4.
            string xml = "<Config xmlns=\"http://ixvazo.com/OTS/\"><Device Name=\"M1\" DeviceType=\"Dynsim\" Period=\"250\">" +
                "<Variable Name=\"Speed\" DataType=\"REAL\" Unit=\"rpm\" RangeHigh=\"3600\" Access=\"ReadWrite\"/>" +
                "<Variable Name=\"Table[3,4]\" DataType=\"DINT\"/>" +
                "<Address IPAddress=\"127.0.0.1\" SubnetMask=\"255.0.0.0\" NetworkName=\"UDH\"/></Device></Config>";
            string file = Path.Combine(m_Dir, "sim.cfg");
            // Disposal runs innermost first, so the CryptoStream writes its final block before the
            // file closes.
            using (RijndaelManaged aes = new RijndaelManaged())
            using (FileStream fs = File.Create(file))
            using (CryptoStream cs = new CryptoStream(fs, aes.CreateEncryptor(new byte[16], new byte[16]), CryptoStreamMode.Write))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                cs.Write(bytes, 0, bytes.Length);
            }

            SimulationConfigInfo sim = new SimulationConfigInfo();
            Assert.True(sim.Load(file));
            Assert.Equal(ModelType.DYNSIM, sim.GetModelType("M1"));
            Assert.Equal(250, sim.GetMinimumPeriod("M1"));
            Assert.Equal(IPAddress.Loopback, sim.GetIPAddress("M1"));
            Assert.Equal("UDH", sim.GetNetworkName("M1"));
            IDictionary<string, IVariable> vars = sim.GetVariables("M1");
            Assert.Equal("rpm", vars["Speed"].Units);
            Assert.Equal(Access.ReadWrite, ((ModelVariable)vars["Speed"]).Access);
            ModelVariable table = (ModelVariable)vars["Table"];
            Assert.True(table.IsMultidimensional);
            Assert.Equal(4, table.ColCnt);
            // An unknown device gives ModelType.Unknown instead of throwing.
            Assert.Equal(ModelType.Unknown, sim.GetModelType("M2"));
        }

        // U16
        [Fact]
        public void HtmlReport_GridAndHeadingRendered()
        {
            DataTable table = new DataTable();
            table.Columns.Add("EntryNo", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(1, "zulu");
            table.Rows.Add(2, "alpha & co");
            // Sorting on Name renders alpha before zulu, against their insertion order.
            DataView view = new DataView(table) { Sort = "Name" };
            ReportDataGrid grid = new ReportDataGrid { DataSource = view };
            grid.DataBind();
            StringWriter sw = new StringWriter();
            HtmlTextWriterEx html = new HtmlTextWriterEx(sw);
            // With these arguments WriteHeadingEx writes the h2 wrapping a center element that the
            // pattern below checks.
            html.WriteHeadingEx("Alarms", true, false);
            grid.RenderControl(html);
            string text = sw.ToString();
            Assert.Matches(@"^<h2>\s*<center>\s*Alarms\s*</center>\s*</h2>", text);
            // The ampersand is HTML-encoded, and the view's sort placed alpha first.
            Assert.True(text.IndexOf("alpha &amp; co") < text.IndexOf("zulu"));
            // Both / and \ separate path parts, and the query string is dropped.
            Assert.Equal("Report1.aspx", ReportHtmlFileInfo.GetFileNameFromUrl(@"http://host/dir\Report1.aspx?sort=Name"));
        }

        // U18
        [Fact]
        public void Certificates_CapabilityAndValidation()
        {
            // Self-signed, subject "CN=ann, DC=plant", client authentication and the Set capability OID.
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(
                "MIICZjCCAc+gAwIBAgIUUlxTzove4/h7iz/97lHKiYyIGDMwDQYJKoZIhvcNAQELBQAwJTEMMAoGA1UEAwwDYW5uMRUwEwYKCZImiZPyLGQBGRYFcGxhbnQwHhcNMjYxMjEzMTUwNzUwWhcNMzYxMjEwMTUwNzUwWjAlMQwwCgYDVQQDDANhbm4xFTATBgoJkiaJk/IsZAEZFgVwbGFudDCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEA9AoMaEM2rK5yAvqZxX0REiZzzQjxZOW9UjMMGj4sdotrzqFUsShk2v/oCwbNzmF8U4RXUY3qmSM8WesiF2AQcxEfxJo+hwn5KUgXsbE6Hr0uFSP/PayLwfY2v1yEKyH0GlNMXtOX8TapjIxHTfln2YUwB9MAVF4WiyAxe3pd1oUCAwEAAaOBkjCBjzAdBgNVHQ4EFgQUEbgzopiFBojYNHm3D4eV3WS/XMUwHwYDVR0jBBgwFoAUEbgzopiFBojYNHm3D4eV3WS/XMUwDwYDVR0TAQH/BAUwAwEB/zA8BgNVHSUENTAzBggrBgEFBQcDAgYnKwYBBAGCNxUIhNn9OYPAyWWDnZEghs3POYHk2T2BJYS0umiFoZQ9MA0GCSqGSIb3DQEBCwUAA4GBAIUvQhVPU9CeGQaG9zZMrMYld/OctY5cbq4TJ8g/9F4ouMzsihW0OUPt2ewndKppg5esBbwufXJBewuUffjW6o6hvhlGJVbb0FMCk4NQg7NbQyjqIfLqAsTCmzjdFy8NfKgzgA5cCrVsDooFPJa6Lt/PkRfV6/e3zMqRYbRq6dY3"));
            // Mono formats the usage as "Unknown Key Usage (1.3.6.1.5.5.7.3.2)"; the name is a setting.
            string clientAuth = X509Certificate2Extensions.ClientAuthenticationExtensionName;
            // The name is static, so the finally block restores it for the other tests.
            X509Certificate2Extensions.ClientAuthenticationExtensionName = "1.3.6.1.5.5.7.3.2";
            try { Assert.Equal(CertificateCapability.Set, cert.Capability()); }
            finally { X509Certificate2Extensions.ClientAuthenticationExtensionName = clientAuth; }

            // Every check that fails inside the collection search comes out as one wrapped GEException.
            X509Certificate2 found = null;
            // The certificate's domain is plant, so otherdomain fails. An empty collection fails
            // too, and found stays null.
            Assert.Throws<GEException>(() =>
                SecurityCertificate.GetAndValidateCertificateFromCollection(new X509Certificate2Collection(cert), "ann", "ann", "otherdomain", ref found));
            Assert.Throws<GEException>(() =>
                SecurityCertificate.GetAndValidateCertificateFromCollection(new X509Certificate2Collection(), "ann", "ann", "plant", ref found));
            Assert.Null(found);
            // A blank subject name fails with the SSLClientSubjectNameBlank resource text.
            GEException ex = Assert.Throws<GEException>(() => SecurityCertificate.SelectBestClientCertificate("", "ca", "plant", ref found));
            Assert.Equal(CommonExceptionResources.SSLClientSubjectNameBlank, ex.Message);
        }

        // U19
        [Fact]
        public void Helpers_HexStackAndStrings()
        {
            // Hex text is read case-insensitively, two characters per byte. An odd length such as
            // ABC throws.
            Assert.Equal(new byte[] { 0x0A, 0x1F }, AsciiHex.ToHex("0a1F"));
            Assert.Equal("0A1F", AsciiHex.ToAscii(new byte[] { 0x0A, 0x1F }));
            // ToHex16 reads 3412 as 0x1234, so each 16-bit word takes its low byte first.
            Assert.Equal(new ushort[] { 0x1234 }, AsciiHex.ToHex16("3412"));
            Assert.Throws<GEException>(() => AsciiHex.ToHex("ABC"));

            // With capacity 2, pushing 1, 2, 3 drops the oldest, leaving 3 then 2. Capacity 0
            // still keeps the latest item.
            StackEx stack = new StackEx(2);
            stack.Push(1);
            stack.Push(2);
            stack.Push(3);
            Assert.Equal(new object[] { 3, 2 }, stack.ToArray());
            StackEx none = new StackEx(0);
            none.Push(1);
            none.Push(2);
            Assert.Equal(new object[] { 2 }, none.ToArray());

            Assert.Equal(12, Utils.ParseArrayIndex("a[12]"));
            // An empty index gives -1.
            Assert.Equal(-1, Utils.ParseArrayIndex("a[]"));
            // aa occurs at positions 0 and 1 of aaa, so overlapping matches count.
            Assert.Equal(2, Utils.NumberOfOccurrences("aa", "aaa"));
            Assert.True(Utils.StringContainsNonAsciiCharacters("naïve"));

            Vector2D v = new Vector2D(3, 4) - new Vector2D(0, 0);
            // Squared gives x² + y² without a square root: 9 + 16 = 25.
            Assert.Equal(25, Vector2D.Squared(v));

            int[] data = { 5, 1, 4 };
            Sort<int>.QuickSort(data, Comparer<int>.Default);
            Assert.Equal(new[] { 1, 4, 5 }, data);
        }

        // U20
        [Fact]
        public void Analytics_PostsToTheConfiguredLocalAddress()
        {
            Assert.Equal("POST", m_Analytics.Method);
            Assert.Contains("tid=UA-TEST&an=UtilTests&av=1.2", m_Analytics.Body);
            Assert.Contains("t=event&ec=ApplicationLifecycle&ea=Start", m_Analytics.Body);
            // A second Initialize returns false, because the fixture already started the reporter.
            Assert.False(AnalyticsReporter.Initialize("UA-TEST", "UtilTests", "1.2"));
        }
    }
}
