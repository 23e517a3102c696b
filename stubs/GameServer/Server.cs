// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the listener, the request reading and the static files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace GameServer
{
    /// <summary>
    /// The game server stand-in: an HttpListener on 127.0.0.1 that answers the client's paths from an in-memory
    /// store and serves the static files under /files/. Each request is handled on the thread pool; the store is locked.
    /// </summary>
    public sealed partial class Server : IDisposable
    {
        HttpListener listener;
        volatile bool running;

        public Server()
        {
            FilesFolder = Path.Combine(AppContext.BaseDirectory, "GameServer", "files");
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            keys = generator.GenerateKeyPair();
            var pem = new StringWriter();
            var writer = new PemWriter(pem);
            writer.WriteObject(keys.Public);
            writer.Writer.Flush();
            PublicKey = pem.ToString();
        }

        public Store Store { get; } = new Store();

        /// <summary>"127.0.0.1:PORT", what the client's Hostaddress setting gets.</summary>
        public string Address { get; private set; }

        public int Port { get; private set; }

        /// <summary>The service-check file that /services/check answers with (status 100 in service, 101 maintenance with
        /// its message, 102 ended; update 1 latest, 2 a newer version, 3 forced); none: service-check.json of the files folder.</summary>
        public string ServiceCheckFile { get; set; }

        /// <summary>Folder of the static files served under /files/ (product.json, news.json, term.html, help/, banners/).</summary>
        public string FilesFolder { get; set; }

        // The key pair of this server, made at each start: the client seals ("datas") with the public key.
        readonly AsymmetricCipherKeyPair keys;

        /// <summary>The public key (PEM) that the client's setting gets, as the real server's key is built into the game.</summary>
        public string PublicKey { get; }

        /// <summary>A file the store is kept in between starts (loaded at Start, written after each answer); none: memory only.</summary>
        public string StoreFile { get; set; }

        /// <summary>Starts listening on 127.0.0.1; port 0 picks a free one.</summary>
        public void Start(int port = 0)
        {
            if (running) throw new InvalidOperationException("The server is already started.");
            LoadFiles();
            if (StoreFile != null && File.Exists(StoreFile)) lock (Store) Store.Load(File.ReadAllText(StoreFile));
            for (int attempt = 0; ; attempt++)
            {
                var chosen = port != 0 ? port : FreePort();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException)
                {
                    candidate.Close();
                    if (port != 0 || attempt >= 5) throw;
                    continue;
                }
                listener = candidate;
                Port = chosen;
                Address = "127.0.0.1:" + chosen;
                break;
            }
            running = true;
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            if (listener == null) return;
            StoreFile = null;
            running = false;
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            listener = null;
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void LoadFiles()
        {
            lock (Store)
            {
                var product = Path.Combine(FilesFolder, "product.json");
                if (File.Exists(product))
                {
                    Store.ItemMaster = MiniJSON.Json.Deserialize(File.ReadAllText(product)) as Dictionary<string, object> ?? new Dictionary<string, object>();
                }
                var banners = Path.Combine(FilesFolder, "banners");
                if (Store.Banners.Count == 0 && Directory.Exists(banners))
                {
                    Store.Banners.AddRange(Directory.GetFiles(banners, "*.png").Select(Path.GetFileNameWithoutExtension).OrderBy(id => id, StringComparer.Ordinal));
                }
            }
        }

        async Task AcceptLoop()
        {
            var current = listener;
            while (running)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!running)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            Answer answer;
            try
            {
                var request = Read(context.Request);
                answer = request.Path.StartsWith("/files/", StringComparison.Ordinal) ? StaticFile(request.Path) : Route(request);
                if (StoreFile != null) lock (Store)
                {
                    File.WriteAllText(StoreFile + ".new", Store.Save());
                    File.Move(StoreFile + ".new", StoreFile, true);
                }
            }
            catch (Exception e)
            {
                answer = Answer.Error(500, e.Message);
            }
            try
            {
                context.Response.StatusCode = answer.Status;
                context.Response.ContentType = answer.ContentType;
                context.Response.ContentLength64 = answer.Body.Length;
                context.Response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>A request as the handlers see it: path, method and the form (or query) fields.</summary>
        sealed class Request
        {
            public string Path;
            public string Method;
            public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

            /// <summary>Sealed: the client sent only "datas", its parameters RSA-encrypted for the real server.</summary>
            public bool Sealed { get { return Fields.ContainsKey("datas"); } }

            public string this[string name]
            {
                get
                {
                    string value;
                    return Fields.TryGetValue(name, out value) ? value : null;
                }
            }
        }

        static Request Read(HttpListenerRequest http)
        {
            var request = new Request { Path = http.Url.AbsolutePath, Method = http.HttpMethod };
            foreach (var key in http.QueryString.AllKeys.Where(k => k != null))
            {
                request.Fields[key] = http.QueryString[key];
            }
            if (!http.HasEntityBody) return request;
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                http.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            var contentType = http.ContentType ?? string.Empty;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                ReadMultipart(contentType, body, request.Fields);
            }
            else
            {
                foreach (var pair in Encoding.UTF8.GetString(body).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    var cut = pair.IndexOf('=');
                    var name = WebUtility.UrlDecode(cut < 0 ? pair : pair.Substring(0, cut));
                    request.Fields[name] = cut < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(cut + 1));
                }
            }
            return request;
        }

        // Text fields of a multipart form (file parts are kept as their text too; no path here reads one).
        static void ReadMultipart(string contentType, byte[] body, Dictionary<string, string> fields)
        {
            var marker = "boundary=";
            var at = contentType.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (at < 0) return;
            var boundary = "--" + contentType.Substring(at + marker.Length).Trim('"');
            var text = Encoding.UTF8.GetString(body);
            foreach (var part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                var headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headEnd < 0) continue;
                var head = part.Substring(0, headEnd);
                var name = Regex.Match(head, "[; ]name=(\"(?<n>[^\"]*)\"|(?<n>[^;\\r\\n]*))");
                if (!name.Success) continue;
                var value = part.Substring(headEnd + 4);
                if (value.EndsWith("\r\n", StringComparison.Ordinal)) value = value.Substring(0, value.Length - 2);
                fields[name.Groups["n"].Value.Trim()] = value;
            }
        }

        // Files under /files/: text files may name "{files}", which becomes this server's own files address.
        Answer StaticFile(string path)
        {
            var relative = Uri.UnescapeDataString(path.Substring("/files/".Length));
            var root = Path.GetFullPath(FilesFolder);
            var full = Path.GetFullPath(Path.Combine(root, relative));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
            {
                return Answer.Error(404, "no such file: " + path);
            }
            var extension = Path.GetExtension(full).ToLowerInvariant();
            switch (extension)
            {
                case ".json":
                case ".html":
                case ".txt":
                    var text = File.ReadAllText(full).Replace("{files}", "http://" + Address + "/files");
                    var type = extension == ".json" ? "application/json" : extension == ".html" ? "text/html" : "text/plain";
                    return new Answer(200, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
                case ".png":
                    return new Answer(200, "image/png", File.ReadAllBytes(full));
                default:
                    return new Answer(200, "application/octet-stream", File.ReadAllBytes(full));
            }
        }

        sealed class Answer
        {
            public readonly int Status;
            public readonly string ContentType;
            public readonly byte[] Body;

            public Answer(int status, string contentType, byte[] body)
            {
                Status = status;
                ContentType = contentType;
                Body = body;
            }

            public static Answer Json(Dictionary<string, object> root)
            {
                return new Answer(200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(root)));
            }

            /// <summary>An HTTP error: the client's WWWClient then takes its OnFail path.</summary>
            public static Answer Error(int status, string message)
            {
                var body = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", message } });
                return new Answer(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body));
            }
        }
    }
}
