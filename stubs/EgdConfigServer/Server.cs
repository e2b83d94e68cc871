// Stand-in for the EGD configuration server, for tests and examples. It is not that product: it
// answers what the library's EgdHttpClient sends on http://127.0.0.1:<port>/EGD and /Files, and the
// same program started on another port serves a device's configuration port (EgdHttpDeviceClient).
// Documents are kept by the library's own EgdCfgRepository (<root>/Active|Pending/<producerId>/
// <DocType>.xml, summary rebuilt by scanning); /Files are kept under <root>/Files.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;

namespace EgdConfigServer
{
    /// <summary>
    /// Requests flow from Run, which takes one HttpListener context at a time, to Handle. Handle
    /// sends /Files/ paths to HandleFile and sends the base path to the repository according to the
    /// Action query, after setting the repository's Active flag from that request. SendResult and
    /// Send turn repository outcomes into EGDStatus replies. A document that GetDoc reads goes out
    /// as UTF-8 without a byte-order mark. An exception thrown while handling becomes an
    /// UNSPECIFIED_ERROR reply. Main blocks in Run on the calling thread, while Start runs Run on a
    /// background thread; there, Dispose closes the listener, which makes GetContext throw and so
    /// ends the loop.
    /// </summary>
    public class Server : IDisposable
    {
        public const int DefaultPort = 7938;
        public const string BasePath = "/EGD";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly EgdCfgRepository m_Repository;
        private readonly string m_FilesDir;

        public Server(string rootDir, int port)
        {
            m_Repository = new EgdCfgRepository(Path.GetFullPath(rootDir));
            m_Repository.RepositoryProperties.SystemName = Environment.MachineName;
            m_FilesDir = Path.Combine(Path.GetFullPath(rootDir), "Files");
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>Usage: EgdConfigServer &lt;root folder&gt; [port]. Runs until the process is stopped.</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: EgdConfigServer <root folder> [port, default " + DefaultPort + "]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : DefaultPort;
            using (Server server = new Server(args[0], port))
            {
                server.m_Listener.Start();
                Console.WriteLine("EGD configuration server stand-in on http://127.0.0.1:" + port + BasePath +
                    ", documents in " + Path.GetFullPath(args[0]) + " (Ctrl+C stops it)");
                server.Run();
            }
            return 0;
        }

        /// <summary>Starts listening and serves requests on a background thread.</summary>
        public void Start()
        {
            m_Listener.Start();
            new Thread(Run) { IsBackground = true, Name = "EgdConfigServer" }.Start();
        }

        public void Dispose()
        {
            try { m_Listener.Close(); } catch (ObjectDisposedException) { }
        }

        // One request at a time: the repository's Active switch is set per request.
        private void Run()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = m_Listener.GetContext(); }
                catch (Exception) { return; }   // closed
                try { Handle(ctx); }
                catch (Exception ex) { TrySend(ctx, new ConfigStatus(ConfigStatusCode.UNSPECIFIED_ERROR, ex.GetType().Name + ": " + ex.Message)); }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest rq = ctx.Request;
            string action = rq.QueryString["Action"];
            string path = rq.Url.AbsolutePath;
            if (path.StartsWith("/Files/", StringComparison.OrdinalIgnoreCase))
            {
                HandleFile(ctx, Uri.UnescapeDataString(path.Substring("/Files/".Length)), action);
                return;
            }
            if (!string.Equals(path.TrimEnd('/'), BasePath, StringComparison.OrdinalIgnoreCase))
            {
                Send(ctx, new ConfigStatus(ConfigStatusCode.INVALID_RESOURCE, "No resource " + path));
                return;
            }

            string pidText = rq.QueryString["ProducerID"];
            string typeText = rq.QueryString["Type"];
            uint producerId = pidText == null ? 0 : uint.Parse(pidText, CultureInfo.InvariantCulture);
            EgdConfigDocType docType = typeText == null ? EgdConfigDocType.Unknown
                : (EgdConfigDocType)Enum.Parse(typeof(EgdConfigDocType), typeText, true);
            bool active = string.Equals(rq.QueryString["Active"], "true", StringComparison.OrdinalIgnoreCase);
            m_Repository.Active = active;

            switch (action)
            {
                case "GetVersion":
                    Send(ctx, RepositoryProperties.GetAsConfigStatusMsg(m_Repository.GetRepositoryProperties()));
                    return;
                case "GetDoc":
                case "GetDocIncremental":
                    GetDoc(ctx, docType, producerId, action == "GetDocIncremental");
                    return;
                case "PostDoc":
                    string xml;
                    using (StreamReader reader = new StreamReader(rq.InputStream, Encoding.UTF8, true))
                    {
                        xml = reader.ReadToEnd();
                    }
                    if (!string.Equals(rq.QueryString["Overwrite"], "true", StringComparison.OrdinalIgnoreCase)
                        && m_Repository.DocumentExists(docType, producerId, active))
                    {
                        Send(ctx, new ConfigStatus(ConfigStatusCode.DOCUMENT_EXISTS,
                            "Document " + docType + " of producer " + producerId + " exists and Overwrite is not set"));
                        return;
                    }
                    m_Repository.PutString(docType, producerId, xml);
                    break;
                case "DeleteDoc":
                    m_Repository.DeleteFile(docType, producerId);
                    break;
                case "DeleteDevice":
                    m_Repository.DeleteDevice(producerId);
                    break;
                case "DeleteAllDevices":
                    m_Repository.DeleteAllDevices();
                    break;
                case "BackupDocs":
                    RepositoryZipArchive zip = new RepositoryZipArchive();
                    zip.FilterProducerIds(rq.QueryString["ProducerIDs"] ?? pidText);
                    zip.FilterDocumentTypes(rq.QueryString["DocTypes"] ?? typeText);
                    m_Repository.BackupDocuments(ref zip);
                    if (m_Repository.IsError())
                    {
                        break;
                    }
                    byte[] bytes = new byte[zip.FileSize];
                    Array.Copy(zip.Contents, bytes, bytes.Length);
                    Send(ctx, 200, "application/zip", bytes);
                    return;
                default:
                    Send(ctx, new ConfigStatus(ConfigStatusCode.INVALID_MESSAGE_TYPE, "Unknown Action " + action));
                    return;
            }
            SendResult(ctx, action);
        }

        /// <summary>
        /// A client config time (ConfigTimeSecs/NSecs) equal to the document's answers 204 with
        /// X-ConfigTimeCheck: NotModified; an incremental request gets the symbol table delta files
        /// newer than that time, or the full document when there are none.
        /// </summary>
        private void GetDoc(HttpListenerContext ctx, EgdConfigDocType docType, uint producerId, bool incremental)
        {
            string secs = ctx.Request.QueryString["ConfigTimeSecs"];
            EgdTimeSpec clientTime = secs == null ? null : new EgdTimeSpec(uint.Parse(secs, CultureInfo.InvariantCulture),
                int.Parse(ctx.Request.QueryString["ConfigTimeNSecs"] ?? "0", CultureInfo.InvariantCulture));
            string xml = null;
            if (incremental && clientTime != null)
            {
                xml = m_Repository.GetString(docType, producerId, clientTime);
                if (xml == null && !m_Repository.IsError())
                {
                    SendNotModified(ctx, null);
                    return;
                }
            }
            if (xml == null)
            {
                if (m_Repository.DoesConfigTimeMatch(docType, producerId, clientTime))
                {
                    SendNotModified(ctx, null);
                    return;
                }
                xml = m_Repository.GetString(docType, producerId);
                if (m_Repository.IsError())
                {
                    SendResult(ctx, "GetDoc");
                    return;
                }
            }
            Send(ctx, 200, "text/xml; charset=utf-8", new UTF8Encoding(false).GetBytes(xml ?? string.Empty));
        }

        /// <summary>
        /// GetDoc sends the bytes with Last-Modified, or 204 NotModified when the client's
        /// Last-Modified header is not older than the file; PostDoc writes the body and takes the
        /// client's Last-Modified; DeleteDoc removes the file.
        /// </summary>
        private void HandleFile(HttpListenerContext ctx, string relPath, string action)
        {
            string fullPath = Path.GetFullPath(Path.Combine(m_FilesDir, relPath));
            bool exists = File.Exists(fullPath);
            if (!fullPath.StartsWith(m_FilesDir + Path.DirectorySeparatorChar, StringComparison.Ordinal)
                || (!exists && action != "PostDoc"))
            {
                Send(ctx, new ConfigStatus(ConfigStatusCode.INVALID_RESOURCE, "File not found: /Files/" + relPath));
                return;
            }
            DateTime clientTime;
            bool hasClientTime = DateTime.TryParse(ctx.Request.Headers["Last-Modified"], CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out clientTime);
            switch (action)
            {
                case "GetDoc":
                    DateTime modTime = File.GetLastWriteTimeUtc(fullPath);
                    modTime = modTime.AddTicks(-(modTime.Ticks % TimeSpan.TicksPerSecond));
                    if (hasClientTime && modTime <= clientTime)
                    {
                        SendNotModified(ctx, modTime.ToString("R"));
                        return;
                    }
                    ctx.Response.AddHeader("Last-Modified", modTime.ToString("R"));
                    Send(ctx, 200, "application/octet-stream", File.ReadAllBytes(fullPath));
                    return;
                case "PostDoc":
                    Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                    using (FileStream fs = File.Create(fullPath))
                    {
                        ctx.Request.InputStream.CopyTo(fs);
                    }
                    if (hasClientTime)
                    {
                        File.SetLastWriteTimeUtc(fullPath, clientTime);
                    }
                    Send(ctx, 204, null, null);
                    return;
                case "DeleteDoc":
                    File.Delete(fullPath);
                    Send(ctx, 204, null, null);
                    return;
                default:
                    Send(ctx, new ConfigStatus(ConfigStatusCode.INVALID_MESSAGE_TYPE, "Unknown Action " + action));
                    return;
            }
        }

        private void SendResult(HttpListenerContext ctx, string action)
        {
            Send(ctx, m_Repository.IsError() ? new ConfigStatus(m_Repository.LastError)
                : new ConfigStatus(ConfigStatusCode.Success, action + " done"));
        }

        private static void SendNotModified(HttpListenerContext ctx, string lastModified)
        {
            ctx.Response.AddHeader("X-ConfigTimeCheck", "NotModified");
            if (lastModified != null)
            {
                ctx.Response.AddHeader("Last-Modified", lastModified);
            }
            Send(ctx, 204, null, null);
        }

        /// <summary>An EGDStatus body; success is 200, a missing document 404, anything else 500 or 409.</summary>
        private static void Send(HttpListenerContext ctx, ConfigStatus status)
        {
            int http;
            switch (status.ErrorCode)
            {
                case ConfigStatusCode.Success: http = 200; break;
                case ConfigStatusCode.RESOURCE_UNAVAILABLE:
                case ConfigStatusCode.INVALID_RESOURCE:
                case ConfigStatusCode.INVALID_PRODUCER_ID: http = 404; break;
                case ConfigStatusCode.DOCUMENT_EXISTS: http = 409; break;
                default: http = 500; break;
            }
            status.ExportXmlInOldFormat = false;
            Send(ctx, http, "text/xml; charset=utf-8", new UTF8Encoding(false).GetBytes(status.ToXml()));
        }

        private static void TrySend(HttpListenerContext ctx, ConfigStatus status)
        {
            try { Send(ctx, status); } catch (Exception) { }
        }

        private static void Send(HttpListenerContext ctx, int httpStatus, string contentType, byte[] body)
        {
            HttpListenerResponse rs = ctx.Response;
            rs.StatusCode = httpStatus;
            if (contentType != null)
            {
                rs.ContentType = contentType;
            }
            rs.ContentLength64 = body == null ? 0 : body.Length;
            if (body != null)
            {
                rs.OutputStream.Write(body, 0, body.Length);
            }
            rs.Close();
        }
    }
}
