/*
 * Drives the configuration client against an HTTP server hosted in the test process. The tests
 * check that reads, writes, deletes, backups, syncs, binary files and errors travel over the wire
 * and land in the server's directory tree. Each test gets a fresh temporary root holding a server
 * and a local subfolder, a free loopback port, a started server and a client pointed at that port.
 * Dispose releases the client, then the server, then the folder. ServerDir builds paths inside the
 * server's tree so tests can inspect what the server wrote. Put writes a minimal ProducedData
 * document and fails the test on any client error.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;
using Xunit;

namespace Tests.EgdServer
{
    /// <summary>
    /// E2: the configuration client with UseServer = true, over HTTP to the stand-in server of
    /// stubs/EgdConfigServer, which each test hosts on a free loopback port.
    /// </summary>
    public class EgdServerTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own GUID-named root, and xUnit builds one instance per test, so
        /// tests never share files.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "egdsrv_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so the port is known when the server
        /// and the client are built.
        /// </summary>
        private readonly int m_Port = FreePort();
        private readonly EgdConfigServer.Server m_Server;
        private readonly IEgdCfgClient m_Client;

        public EgdServerTests()
        {
            // The server's files live under root/server, the same folder ServerDir builds, so
            // tests can read them directly.
            m_Server = new EgdConfigServer.Server(ServerDir(), m_Port);
            m_Server.Start();
            m_Client = NewClient();
            // NewClient leaves the port unset, so it is set here. The registry test relies on
            // SaveToRegistry to carry this port to a second client.
            m_Client.Server.ServerPort = m_Port;
        }

        public void Dispose()
        {
            // The client is released before the server. In ServerErrorsAreMapped the server was
            // already disposed once, so it is disposed twice there.
            m_Client.Dispose();
            m_Server.Dispose();
            // An IOException leaves the folder behind rather than failing the test. Other
            // exception types still propagate.
            try { Directory.Delete(m_Root, true); } catch (IOException) { }
        }

        internal static int FreePort()
        {
            // Port 0 asks the operating system for any free port. The listener is stopped at once
            // so the server can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private IEgdCfgClient NewClient()
        {
            IEgdCfgClient client = new EgdClassFactory().CreateEgdCfgClient();
            client.UseServer = true;
            // Local writes made with UseServer false land under root/local, which
            // SyncCopiesBothWays checks.
            client.LocalRootDirectory = Path.Combine(m_Root, "local");
            client.Server.ServerIpAddress = "127.0.0.1";
            client.Server.Timeout = 10000;
            return client;
        }

        private string ServerDir(params string[] parts)
        {
            // With no parts, Path.Combine gives the empty string, which the outer Combine ignores,
            // so ServerDir() returns root/server itself.
            return Path.Combine(m_Root, "server", Path.Combine(parts));
        }

        private static string Produced(uint producerId, string name)
        {
            // ConfigTimeSecs 1000 and ConfigTimeNSecs 0 are the stamp SameConfigTimeIsNotModified
            // compares against. The name is the text the tests search for.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ProducedData EGDSpecVersion=\"3.04\" xmlns=\"http://vendor.example/EGD\">" +
                "<Producer Name=\"" + name + "\" ProducerId=\"" + producerId + "\" ConfigTimeSecs=\"1000\" ConfigTimeNSecs=\"0\" />" +
                "</ProducedData>\n";
        }

        private void Put(uint producerId, string name)
        {
            // The final false refuses to overwrite. PutAndGetGoThroughTheServer shows a second put
            // of the same id then fails with DOCUMENT_EXISTS.
            m_Client.PutString(EgdConfigDocType.ProducedData, producerId.ToString(), Produced(producerId, name), false);
            // LastError's text becomes the assertion message, so a failing test shows the client's
            // error.
            Assert.False(m_Client.IsError(), m_Client.LastError.ToString());
        }

        [Fact]
        public void PutAndGetGoThroughTheServer()
        {
            Put(5, "Turbine5");

            // A new client works on the Pending documents, here and on its server.
            Assert.False(m_Client.Active);
            // The document reached the server's Pending folder and was not written to the local
            // repository.
            Assert.True(File.Exists(ServerDir("Pending", "5", "ProducedData.xml")));
            Assert.False(Directory.Exists(Path.Combine(m_Root, "local", "Pending", "5")));
            m_Client.Active = false;
            Assert.Contains("Turbine5", m_Client.GetString(EgdConfigDocType.ProducedData, "5"));
            // With Active true the client no longer reads the Pending document, and nothing was
            // written elsewhere, so it gets null.
            m_Client.Active = true;
            Assert.Null(m_Client.GetString(EgdConfigDocType.ProducedData, "5"));

            m_Client.Active = false;
            // A second put of id 5 without overwrite is refused and the first document stays. The
            // put with true on the next line then replaces it.
            m_Client.PutString(EgdConfigDocType.ProducedData, "5", Produced(5, "Turbine5b"), false);
            Assert.Equal(ConfigStatusCode.DOCUMENT_EXISTS, m_Client.LastErrorCode);
            m_Client.PutString(EgdConfigDocType.ProducedData, "5", Produced(5, "Turbine5b"), true);
            Assert.Contains("Turbine5b", m_Client.GetString(EgdConfigDocType.ProducedData, "5"));
            // A bare file name, so GetFile writes into the current working directory. The finally
            // block removes it.
            string bare = "get_" + Guid.NewGuid().ToString("N") + ".xml";
            try
            {
                m_Client.GetFile(EgdConfigDocType.ProducedData, "5", bare);
                Assert.Contains("Turbine5b", File.ReadAllText(bare));
            }
            finally
            {
                File.Delete(bare);
            }

            // The summary is built by the server.
            Put(6, "Turbine6");
            // Both documents 5 and 6 appear, so the summary the server builds covers both devices,
            // not only the last one written.
            string summary = m_Client.GetSummary();
            Assert.False(m_Client.IsError(), m_Client.LastError.ToString());
            Assert.Contains("Turbine5b", summary);
            Assert.Contains("Turbine6", summary);
        }

        [Fact]
        public void SameConfigTimeIsNotModified()
        {
            Put(5, "Turbine5");
            // The cast reaches an overload that takes a numeric id and a time stamp.
            EgdCfgClient client = (EgdCfgClient)m_Client;

            // Passing the stored ConfigTime (1000 s, 0 ns) yields NotModified and null. With 999
            // s, which is older than the stored time, the full document comes back.
            Assert.Null(client.GetString(EgdConfigDocType.ProducedData, 5, new EgdTimeSpec(1000, 0)));
            Assert.Equal(ConfigStatusCode.NotModified, client.LastErrorCode);
            Assert.Contains("Turbine5", client.GetString(EgdConfigDocType.ProducedData, 5, new EgdTimeSpec(999, 0)));
        }

        [Fact]
        public void LargeFileIsPostedChunked()
        {
            string file = Path.Combine(m_Root, "big.xml");
            Directory.CreateDirectory(m_Root);
            // A 60000-character comment makes the file large while keeping it valid XML. The check
            // below compares the server's copy with the whole file.
            File.WriteAllText(file, Produced(7, "Big7").Replace("</ProducedData>", "<!--" + new string('x', 60000) + "--></ProducedData>"));

            m_Client.PutFile(EgdConfigDocType.ProducedData, "7", file, false);

            Assert.False(m_Client.IsError(), m_Client.LastError.ToString());
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(ServerDir("Pending", "7", "ProducedData.xml")));
        }

        [Fact]
        public void DeletesReachTheServer()
        {
            Put(5, "Turbine5");
            Put(6, "Turbine6");
            Put(8, "Turbine8");

            // DeleteFile removes one document file. DeleteDevice removes device 6's folder and
            // leaves device 8's. DeleteAllDevices leaves Pending with no subfolders.
            Assert.True(m_Client.DeleteFile(EgdConfigDocType.ProducedData, "5"), m_Client.LastError.ToString());
            Assert.False(File.Exists(ServerDir("Pending", "5", "ProducedData.xml")));
            Assert.True(m_Client.DeleteDevice("6"), m_Client.LastError.ToString());
            Assert.False(Directory.Exists(ServerDir("Pending", "6")));
            Assert.True(Directory.Exists(ServerDir("Pending", "8")));
            Assert.True(m_Client.DeleteAllDevices(), m_Client.LastError.ToString());
            Assert.Empty(Directory.GetDirectories(ServerDir("Pending")));
        }

        [Fact]
        public void BackupIsZippedByTheServer()
        {
            Put(5, "Turbine5");
            Put(6, "Turbine6");
            string zip = Path.Combine(m_Root, "backup.zip");

            // Only id 5 is asked for, so device 6 must be absent from the archive.
            Assert.True(((EgdCfgClient)m_Client).BackupDocuments(zip, new uint[] { 5 }, null), m_Client.LastError.ToString());

            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                // Backslashes are turned into slashes, so the entry name compares the same
                // whichever separator the archive was written with.
                Assert.Equal(new[] { "5/ProducedData.xml" }, archive.Entries.Select(e => e.FullName.Replace('\\', '/')));
            }
        }

        [Fact]
        public void VersionComesFromTheServerNamedInTheRegistry()
        {
            // This writes the client's server settings, port included, to the registry. The second
            // client from NewClient has no port until LoadFromRegistry reads it back.
            Assert.True(m_Client.Server.SaveToRegistry(), m_Client.Server.LastError.ToString());
            IEgdCfgClient other = NewClient();
            try
            {
                Assert.True(other.Server.LoadFromRegistry(), other.Server.LastError.ToString());
                Assert.Equal(m_Port, other.Server.ServerPort);

                // On loopback the server's machine is this machine, so its name appears in the
                // version text next to the spec version.
                string version = other.RetrieveResponderVersion();

                Assert.False(other.IsError(), other.LastError.ToString());
                Assert.Contains("3.04", version);
                Assert.Contains(Environment.MachineName, version);
            }
            finally
            {
                ((EgdHttpClient)m_Client.Server).DeleteRegistryValues();
                other.Dispose();
            }
        }

        [Fact]
        public void SyncCopiesBothWays()
        {
            Put(5, "Turbine5");
            // Copies document 5 from the server's Pending folder into root/local/Pending/5.
            Assert.True(m_Client.SyncServerToLocal(EgdConfigDocType.ProducedData, "5"), m_Client.LastError.ToString());
            Assert.True(File.Exists(Path.Combine(m_Root, "local", "Pending", "5", "ProducedData.xml")));

            // With UseServer off, document 9 is written only to the local repository. After
            // switching back, SyncLocalToServer pushes it up.
            m_Client.UseServer = false;
            m_Client.PutString(EgdConfigDocType.ProducedData, "9", Produced(9, "Local9"), true);
            m_Client.UseServer = true;
            Assert.True(m_Client.SyncLocalToServer(EgdConfigDocType.ProducedData, "9"), m_Client.LastError.ToString());
            Assert.Contains("Local9", File.ReadAllText(ServerDir("Pending", "9", "ProducedData.xml")));

            // A failed sync keeps its error.
            Assert.False(m_Client.SyncServerToLocal(EgdConfigDocType.ConsumedData, "5"));
            // No ConsumedData document for 5 exists on the server, so the sync reports the same
            // code a plain get does.
            Assert.Equal(ConfigStatusCode.RESOURCE_UNAVAILABLE, m_Client.LastErrorCode);
            Assert.False(m_Client.SyncLocalToServer(EgdConfigDocType.ConsumedData, "5"));
            Assert.True(m_Client.IsError());
        }

        [Fact]
        public void BinaryFilesGoUpComeBackAndAreDeleted()
        {
            EgdCfgClient client = (EgdCfgClient)m_Client;
            // With MirrorServer on, binary files are cached under RootFilesFolder, at a path that
            // mirrors the server-relative name img/a.bin.
            client.MirrorServer = true;
            string cached = Path.Combine(client.RootFilesFolder, "img", "a.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(cached));
            byte[] bytes = { 0, 1, 2, 250, 255 };
            File.WriteAllBytes(cached, bytes);
            // This write time is what the server later reports back in serverTime.
            File.SetLastWriteTimeUtc(cached, new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            DateTime serverTime;

            client.PutBinaryFile("img/a.bin", cached);
            Assert.False(client.IsError(), client.LastError.ToString());
            Assert.Equal(bytes, File.ReadAllBytes(ServerDir("Files", "img", "a.bin")));

            // The cached copy matches the server's, so the get answers NotModified.
            client.GetBinaryFile("img/a.bin", false, out serverTime, true);
            Assert.Equal(ConfigStatusCode.NotModified, client.LastErrorCode);

            File.Delete(cached);
            // With the cache gone, the file is fetched again. It is restored with the same bytes,
            // and serverTime carries the time set above.
            client.GetBinaryFile("img/a.bin", false, out serverTime, true);
            Assert.False(client.IsError(), client.LastError.ToString());
            Assert.Equal(bytes, File.ReadAllBytes(cached));
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), serverTime);

            // DeleteBinaryFile takes both the server-relative name and the cached path.
            client.DeleteBinaryFile("img/a.bin", cached);
            Assert.False(client.IsError(), client.LastError.ToString());
            Assert.False(File.Exists(ServerDir("Files", "img", "a.bin")));
        }

        [Fact]
        public void ServerErrorsAreMapped()
        {
            Put(5, "Turbine5");

            // A document type that was never put for this id maps to RESOURCE_UNAVAILABLE.
            Assert.Null(m_Client.GetString(EgdConfigDocType.ConsumedData, "5"));
            Assert.Equal(ConfigStatusCode.RESOURCE_UNAVAILABLE, m_Client.LastErrorCode);

            // Once the server is disposed nothing listens on the port, so the next request maps to
            // NotConnected.
            m_Server.Dispose();
            Assert.Null(m_Client.GetSummary());
            Assert.Equal(ConfigStatusCode.NotConnected, m_Client.LastErrorCode);
        }
    }
}
