/*
 * Exercises the utility library one area per test: CSV writing and reading, timed trace output, IP
 * address arithmetic, zip archives, string compression and INI files, backup-on-write streams,
 * stream wrappers, resource lookups, registry-based install information, version and
 * protocol-address helpers, fieldbus alarm ids and syslog over UDP. Each test instance gets its
 * own temporary folder, created in the constructor and removed in Dispose, so file-based tests do
 * not collide. The registry and syslog tests touch machine-wide state. The registry test removes
 * only what it added, and the syslog test needs local UDP port 514 to be free.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

namespace Tests.Util
{
    public class UtilTests : IDisposable
    {
        /// <summary>
        /// The folder name is unique per instance, and xUnit builds a new instance for each test,
        /// so every test writes under its own folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "utiltest_" + Guid.NewGuid().ToString("N"));

        public UtilTests() { Directory.CreateDirectory(m_Dir); }

        /// <summary>
        /// The delete is recursive, and failures such as a file still held open are swallowed so
        /// cleanup never fails a test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(m_Dir, true); } catch { } }

        // U1
        [Fact]
        public void Csv_WrittenAndReadBack()
        {
            string file = Path.Combine(m_Dir, "a.csv");
            // The writer uses a comma separator and '#' as the comment character, and the using
            // block closes the file before it is read back.
            using (CsvFileWriter w = new CsvFileWriter(",", '#'))
            {
                w.Open(file, Encoding.ASCII);
                w.WriteColumnHeaderLine(new[] { "Name", "Count" });
                w.WriteCommentLine("# comment");
                w.WriteLine("a,b \"q\"", "7");
                // The second data row carries a non-numeric Count and a third value that has no
                // header column.
                w.WriteLine("x", "notanumber", "extra");
            }

            CsvFileReader r = new CsvFileReader(",", '#');
            r.Open(file);
            ICsvData data = r.GetCsvData();
            r.Close();
            Assert.Equal(new[] { "Name", "Count" }, data.ColumnNames);
            Assert.Equal("a,b \"q\"", data["Name"].ColumnValues[0]);
            // Row 0's Count converts to int 7, while row 5 does not exist, so the next call
            // returns null rather than throwing.
            Assert.Equal(7, CsvFileUtility.ReadCsvColumnItem("Count", data, 0, typeof(int), null, null));
            Assert.Null(CsvFileUtility.ReadCsvColumnItem("Count", data, 5, typeof(int), null, null));

            // A cell that does not parse goes to the handler with its file line and column.
            CsvErrorEventArgs error = null;
            object v = CsvFileUtility.ReadCsvColumnItem("Count", data, 1, typeof(int), (s, e) => error = e, null);
            Assert.Null(v);
            Assert.Equal(CsvErrorType.ParseError, error.ErrorType);
            Assert.Equal(4, error.LineNumber);
            // With no handler, the same parse failure surfaces as an exception instead.
            Assert.ThrowsAny<Exception>(() => CsvFileUtility.ReadCsvColumnItem("Count", data, 1, typeof(int), null, null));

            // The malformed line's extra value is kept under its column index.
            r = new CsvFileReader(",", '#');
            r.Open(file);
            // This read skips the first data row, so the next read lands on the three-value row.
            r.ReadNextLine();
            Assert.True(r.ReadNextLine());
            // Values past the header's columns are stored under "#Col_" plus their zero-based
            // index, here 2.
            Assert.Equal("extra", r["#Col_2"]);
            // Only two data rows exist, so a third read reports the end.
            Assert.False(r.ReadNextLine());
            r.Close();

            // An empty quoted last field is still a field.
            Assert.Equal(new[] { "a", "" }, CsvFileReader.CsvSplit("a,\"\"", ","));
        }

        // U3
        [Fact]
        public void Trace_TimedLinesReachTheListener()
        {
            JalmeDor.Create("UtilTests", "test switch");
            // The switch level is global, so it is saved here and restored in finally, leaving it
            // unchanged for other tests.
            TraceLevel level = JalmeDor.TraceSwitch.Level;
            JalmeDor.TraceSwitch.Level = TraceLevel.Verbose;
            StringWriter sw = new StringWriter();
            TextWriterTraceListenerWithTime listener = new TextWriterTraceListenerWithTime(sw);
            Trace.Listeners.Add(listener);
            try
            {
                // Disposing the timer writes the "CodeTimer: block took ... seconds." line, and
                // the 20 ms sleep gives it a measurable duration.
                using (CodeTimer t = new CodeTimerEx("block"))
                    System.Threading.Thread.Sleep(20);
                JalmeDor.WriteLineIf(JalmeDor.TraceVerbose, "hello");
            }
            finally
            {
                // The listener is removed before the assertions so that later trace output from
                // other tests cannot reach sw.
                Trace.Listeners.Remove(listener);
                JalmeDor.TraceSwitch.Level = level;
            }
            // Other tests may trace at the same time, so the lines are looked up, not indexed.
            string[] lines = sw.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Each line starts with a millisecond timestamp followed by two spaces, and the
            // elapsed time carries four decimals.
            Assert.Contains(lines, l => System.Text.RegularExpressions.Regex.IsMatch(l,
                @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}  CodeTimer: block took \d+\.\d{4} seconds\.$"));
            Assert.Contains(lines, l => l.EndsWith("  hello"));

            ValteNia sw2 = new ValteNia("x", "y");
            // Settings outside the level range are clamped: 99 becomes Verbose and -3 becomes Off,
            // and at Off error tracing is disabled too.
            sw2.SetSwitchSetting(99);
            Assert.Equal(TraceLevel.Verbose, sw2.Level);
            sw2.SetSwitchSetting(-3);
            Assert.Equal(TraceLevel.Off, sw2.Level);
            Assert.False(sw2.TraceError);
        }

        // U4
        [Fact]
        public void IpHelpers_IPAddressExParsesAndClassifies()
        {
            IPAddressEx ip = IPAddressEx.Parse("192.168.1.10");
            IPAddress mask = IPAddress.Parse("255.255.255.0");
            Assert.Equal("192.168.1.255", ip.BroadcastAddress(mask).ToString());
            Assert.Equal("192.168.1.0", ip.SubNetAddress(mask).ToString());
            Assert.True(IPAddressEx.IPNodesCanReachEachOther(ip, mask, IPAddress.Parse("192.168.1.77"), mask));
            Assert.False(IPAddressEx.IPNodesCanReachEachOther(ip, mask, IPAddress.Parse("192.168.2.77"), mask));
            IPAddressEx bad;
            // 300 exceeds the 0 to 255 range of an octet, so parsing fails.
            Assert.False(IPAddressEx.TryParse("300.1.2.3", out bad));
            Assert.True(IPAddressEx.IsLocalHost("127.0.0.1"));
            Assert.False(IPAddressEx.IsLocalHost("192.0.2.77"));
        }

        // U5
        [Fact]
        public void Zip_ArchiveAndRestoreFolder()
        {
            string src = Path.Combine(m_Dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");
            string zip = Path.Combine(m_Dir, "a.zip");

            // Relative paths keep the sub folder inside the archive, so b.txt restores under
            // dest\sub.
            Assert.True(FileUtils.ArchiveFolderContents(zip, src, FileUtils.ArchiveFolderPath.Relative, true));
            string dest = Path.Combine(m_Dir, "dest");
            Directory.CreateDirectory(dest);
            Exception[] errors = FileUtils.RestoreFolderContents(File.ReadAllBytes(zip), dest, FileUtils.ArchiveFolderPath.Relative, false);
            Assert.Empty(errors);
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            // CompareFiles returns 0 for identical content.
            Assert.Equal(0, FileUtils.CompareFiles(Path.Combine(src, "a.txt"), Path.Combine(dest, "a.txt")));

            // Not a zip: the first entry fails and the error names the invalid file.
            GEException ge = Assert.Throws<GEException>(() =>
                FileUtils.RestoreFolderContents(Encoding.ASCII.GetBytes("not a zip at all"), dest, FileUtils.ArchiveFolderPath.Relative, false));
            // The library's own exception carries the SharpZipLib failure as its inner exception.
            Assert.IsType<ICSharpCode.SharpZipLib.Zip.ZipException>(ge.InnerException);

            // A file added twice at the archive root replaces its entry.
            string root = Path.Combine(m_Dir, "root.zip");
            string note = Path.Combine(m_Dir, "note.txt");
            FileUtils.CreateEmptyZipFile(root);
            File.WriteAllText(note, "old");
            // "." places the entry at the archive root, and the second call with changed content
            // must replace that entry rather than duplicate it.
            FileUtils.AddFileInZip(root, note, ".", FileUtils.CompressionLevel.Default);
            File.WriteAllText(note, "new");
            FileUtils.AddFileInZip(root, note, ".", FileUtils.CompressionLevel.Default);
            FileUtils.RestoreFolderContents(File.ReadAllBytes(root), dest, FileUtils.ArchiveFolderPath.Relative, false);
            Assert.Equal("new", File.ReadAllText(Path.Combine(dest, "note.txt")));
        }

        [Fact]
        public void Files_StringCompressionAndIni()
        {
            // A long run of one character compresses well, and the trailing non-ASCII character
            // checks that decompression restores the text exactly.
            string text = new string('x', 500) + "é";
            string packed = FileUtils.CompressString(text);
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, FileUtils.DecompressString(packed));

            string ini = Path.Combine(m_Dir, "a.ini");
            var dict = new Dictionary<string, Dictionary<string, string>>
            {
                { "Main", new Dictionary<string, string> { { "Key", "Value" } } }
            };
            // Outer keys are section names, and the inner dictionaries hold each section's
            // key/value pairs.
            FileUtils.WriteINIFile(ini, dict);
            Assert.Equal("Value", FileUtils.ReadINIFile(ini)["Main"]["Key"]);

            string err;
            // The error message names the offending part: "/" is not allowed, and "com1" is a
            // reserved device name.
            Assert.False(FileUtils.IsLegalFileName("a/b", out err));
            Assert.Contains("/", err);
            Assert.False(FileUtils.IsLegalFileName("com1", out err));
            Assert.Contains("com1", err);
        }

        [Fact]
        public void WriteBackup_KeepsThePreviousVersion()
        {
            string file = Path.Combine(m_Dir, "data.txt");
            foreach (string text in new[] { "v1", "v2" })
                using (StreamWriter w = new StreamWriter(new FileStreamWithWriteBackup(file, FileMode.Create)))
                    w.Write(text);
            Assert.Equal("v2", File.ReadAllText(file));
            Assert.Equal("v1", File.ReadAllText(Path.Combine(m_Dir, "Backup of data.txt")));

            // Truncate on an existing target, closed inside a using block: Dispose must not swap twice.
            using (FileStream s = new FileStreamWithWriteBackup(file, FileMode.Truncate))
            {
                s.Write(Encoding.ASCII.GetBytes("v3"), 0, 2);
                s.Close();
            }
            Assert.Equal("v3", File.ReadAllText(file));
            // The backup holds v2, the content before truncation, and not v1, which a second swap
            // would have restored.
            Assert.Equal("v2", File.ReadAllText(Path.Combine(m_Dir, "Backup of data.txt")));
        }

        [Fact]
        public void Streams_TempMemoryAndReaderSeek()
        {
            string file = Path.Combine(m_Dir, "temp.txt");
            // Passing true hands ownership of the FileStream to the wrapper, and the bytes reach
            // the file once the wrapper is closed.
            using (TempMemoryStream t = new TempMemoryStream(new FileStream(file, FileMode.Create), true))
            {
                t.Write(new byte[] { 65, 66 }, 0, 2);
                t.Close();
            }
            Assert.Equal("AB", File.ReadAllText(file));

            File.WriteAllText(file, "one\ntwo\nthree\n");
            using (StreamReaderEx r = new StreamReaderEx(file, Encoding.ASCII))
            {
                Assert.Equal("one", r.ReadLine());
                Assert.Equal("two", r.ReadLine());
                r.Position = 4;
                Assert.Equal("two", r.ReadLine());
                Assert.Equal(2u, r.LineNumber);
            }
        }

        // U6
        [Fact]
        public void Resources_ColorNamesAndResourceManagerEx()
        {
            // ColorEx turns the known color name into spaced words with only the first one
            // capitalised.
            Assert.Equal("Alice blue", new ColorEx(Color.AliceBlue).ToString());
            ResourceManagerEx rm = new ResourceManagerEx("QuataTro.Util.TorbeRia", typeof(TorbeRia).Assembly);
            // The resource read by name through ResourceManagerEx must match the value of the
            // generated property.
            Assert.Equal(TorbeRia.MapiErrorDiskFull, rm.GetString(TorbeRiaResNames.MapiErrorDiskFull));
        }

        // U7
        [Fact]
        public void Registry_ProductInformation()
        {
            const string pkg = @"Software\GE Energy\Installed\UtilTestPkg";
            // Every key the test creates goes into the 32-bit registry view of HKLM.
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey k = hklm.CreateSubKey(pkg + @"\InstalledUpdates"))
                {
                    k.SetValue("20200101", "a");
                    k.SetValue("20230102", "b");
                    // A non-numeric value name must be ignored when picking the highest update.
                    k.SetValue("notanumber", "c");
                }
                using (RegistryKey k = hklm.CreateSubKey(pkg + @"\1.0\Installed by\20230102"))
                    k.SetValue("DVDBuildNumber", "Build 12 Released");
                // This is recorded so that cleanup deletes the parent key only when this test
                // created it.
                bool osmKeyExisted = hklm.OpenSubKey(@"Software\IxvaZo\WorkstationST") != null;
                hklm.CreateSubKey(@"Software\IxvaZo\WorkstationST").Close();
                try
                {
                    // The larger numeric value name wins, and an absent package yields 0 and an
                    // empty version string.
                    Assert.Equal(20230102, InstallInfo.GetPackageHighestUpdateVersion("UtilTestPkg"));
                    Assert.Equal(0, InstallInfo.GetPackageHighestUpdateVersion("NoSuchPkg"));
                    Assert.Equal("", new InstalledProducts().GetHighestVersionInstalled("NoSuchPkg"));
                    // From "Build 12 Released" only the word "Released" is returned.
                    Assert.Equal("Released", BuildQuality.GetDVDReleaseQuality("1.0", "UtilTestPkg"));

                    // Each check uses a fresh instance, so the flag must persist outside the
                    // object.
                    new OSMSupport().SetIsOsm(true);
                    Assert.True(new OSMSupport().IsOSM);
                    new OSMSupport().SetIsOsm(false);
                    Assert.False(new OSMSupport().IsOSM);
                }
                finally
                {
                    hklm.DeleteSubKeyTree(pkg);
                    if (!osmKeyExisted)
                        hklm.DeleteSubKeyTree(@"Software\IxvaZo");
                }
            }
        }

        // U8
        [Fact]
        public void SmallHelpers_VersionsProtocolsColors()
        {
            // Both the 'v' and 'V' prefixes parse, and minor 02 is below 10, so v1 sorts first.
            QuataTro.Util.Version v1 = QuataTro.Util.Version.Parse("v01.02.03a");
            QuataTro.Util.Version v2 = new QuataTro.Util.Version("V01.10.00B");
            Assert.True(v1.CompareTo(v2) < 0);
            // A plain "1.2.3" lacks the prefixed form and is rejected.
            Assert.Throws<GEException>(() => QuataTro.Util.Version.Parse("1.2.3"));

            string addr = ProtocolUtil.AddAddressPreProtocol(ProtocolNames.Egd, null, "Tag.1");
            // The second protocol is appended after a comma, and because its address itself
            // contains a comma the whole entry is quoted, giving the string asserted next.
            addr = ProtocolUtil.AddAddressPreProtocol(ProtocolNames.MODBUS, addr, "4,1");
            Assert.Equal("Egd#Tag.1,\"MODBUS#4,1\"", addr);
            // Lookup by protocol name returns the address without its quotes.
            Assert.Equal("4,1", ProtocolUtil.GetAddressPerProtocol(ProtocolNames.MODBUS, addr));
            Assert.True(ProtocolUtil.HasProtocolAddress(ProtocolNames.Egd, addr));

            Color[] colors = { Color.FromArgb(255, 0, 0, 255), Color.FromArgb(10, 255, 0, 0), Color.FromArgb(255, 255, 0, 0) };
            // Only the first two positions are pinned: the translucent red sorts first and the
            // opaque red second.
            Array.Sort(colors, new ColorComparer());
            Assert.Equal(10, colors[0].A);
            Assert.Equal(255, colors[1].R);
        }

        // U15
        [Fact]
        public void FieldbusAlarmIds_EncodeAndDecode()
        {
            // The parameter name and number together pick the alert type, and number 1 matches
            // neither case, giving Unknown.
            Assert.Equal(ExternalAlertTypeEnum.AnalogProcessAlert, FFUtils.GetExternalAlertType("HI_ALM", 71));
            Assert.Equal(ExternalAlertTypeEnum.UndefinedDiscreteAlert, FFUtils.GetExternalAlertType("hi_alm", 72));
            Assert.Equal(ExternalAlertTypeEnum.Unknown, FFUtils.GetExternalAlertType("hi_alm", 1));

            // Alarm type, address base, block and parameter are packed into one 64-bit id, and
            // decoding must return each field unchanged.
            ulong id = FFUtils.EncodeFFAlarmID(ExternalAlertTypeEnum.DiscreteProcessAlert, 0x12345678, 0x42, 0x1234);
            ExternalAlertTypeEnum type;
            uint addressBase, block;
            ushort parameter;
            Assert.True(FFUtils.DecodeFFAlarmID(id, out type, out addressBase, out block, out parameter));
            Assert.Equal(ExternalAlertTypeEnum.DiscreteProcessAlert, type);
            Assert.Equal(0x12345678u, addressBase);
            Assert.Equal(0x42u, block);
            Assert.Equal((ushort)0x1234, parameter);
        }

        // U17
        [Fact]
        public void Syslog_DatagramReachesListener()
        {
            // This binds the standard syslog UDP port on loopback, and the 5 s timeout keeps
            // Receive from blocking forever if nothing arrives.
            using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 514)))
            {
                listener.Client.ReceiveTimeout = 5000;
                string error;
                RSysLogger.log_message("127.0.0.1", Facility.LOCAL0, Level.Error, "disk full", false, out error);
                Assert.Equal("", error);
                IPEndPoint from = null;
                string msg = Encoding.ASCII.GetString(listener.Receive(ref from));
                // The priority is facility times 8 plus severity: LOCAL0 is 16 and Error is 3, so
                // 16*8+3 = 131.
                Assert.StartsWith("<131>", msg);
                Assert.EndsWith(" disk full", msg);

                // An unparseable host still leaves error empty, and this call uses the overload
                // without a facility.
                RSysLogger.log_message("not-an-ip", Level.Error, "x", false, out error);
                Assert.Equal("", error);
            }
        }
    }
}
