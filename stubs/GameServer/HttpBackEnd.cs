// Stand-in for the game's HTTP services, on one port, as the game's callers read them:
//  - the server-list jump URL (JumpURLMgr: GET <JumpPath>?tickcount=..., reply
//    "phpURL;phpIP||payURL||platformId");
//  - the PHP back end under <PhpPath>, form posts (PHPDataCommMgr):
//      type=101 client version (ClientVersionMgr: status, newestVersion, forceUpdate,
//               ifshowupdate, updateUrl),
//      type=201 asset version (AssetVersionMgr: status, resVersion, versionTxt, cdnUrl, rawUrl),
//      /type/301 server list (LoginMgr.ParseServerList: list, address, recommend, role),
//      /type/401 product catalogue (ProductConfigMgr; <DataFolder>/products.json, else none),
//      /type/502 notices (AnnouncementBiz.Parse: {"list":[{title, content}]}),
//      /Login/index sign-in (ThirdPlatformManager.OnSDKLoginCallBack: state, msg, id, token,
//               player_info),
//      /Guide/getUserJourney and /Guide/index telemetry (InteractiveCapture, UtilGame), kept;
//  - the asset CDN under <CdnPath>: files of <DataFolder>/cdn (AssetVersionMgr's
//    <cdn>/android/assetversion[_N].txt and what follows).
// The region and version checks stay the client's: this back end answers with the status of its
// settings (VersionStatus: "true", or "100100" for a refused region); it has no purchase to confirm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Serves one HTTP request per connection: the accept thread hands each socket to the thread
    /// pool, where Serve reads the request line, the headers and a body sent by Content-Length or
    /// in chunks, then merges the query and body fields into one form, a body field replacing a
    /// query field of the same name. Route then answers by path with the jump reply, a file under
    /// the data folder's cdn directory, or a PHP sub-path built from the settings and the player
    /// store. Each reply is 200 or 404 and closes the connection. Sign-in and server-list lookups
    /// hold store.Lock, and telemetry is appended under a lock on Telemetry.
    /// </summary>
    public class HttpBackEnd
    {
        private readonly Settings settings;
        private readonly PlayerStore store;
        private readonly Func<int> logicPort;
        private readonly TcpListener listener;
        private readonly string dataFolder;
        private Thread acceptThread;
        private volatile bool stopping;

        /// <summary>What the telemetry posts carried (path and form), in order.</summary>
        public readonly List<string> Telemetry = new List<string>();

        public HttpBackEnd(Settings _settings, PlayerStore _store, string _dataFolder, Func<int> _logicPort)
        {
            settings = _settings;
            store = _store;
            dataFolder = _dataFolder;
            logicPort = _logicPort;
            listener = new TcpListener(IPAddress.Parse(_settings.Host), _settings.HttpPort);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private string BaseUrl { get { return "http://" + settings.ReplyHost + ":" + Port; } }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "HttpBackEnd" };
            acceptThread.Start();
            Log.Info("http back end on " + BaseUrl + " (jump " + settings.JumpPath + ", php " + settings.PhpPath + ", cdn " + settings.CdnPath + ")");
        }

        public void Stop()
        {
            stopping = true;
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        #region HTTP
        private class Request
        {
            public string Method;
            public string Path;
            public string Query = string.Empty;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body = new byte[0];
            public Dictionary<string, string> Form = new Dictionary<string, string>();
        }

        private void Serve(TcpClient _client)
        {
            using (_client)
            {
                try
                {
                    NetworkStream stream = _client.GetStream();
                    stream.ReadTimeout = 10000;
                    Request req = ReadRequest(stream);
                    if (req == null)
                    {
                        return;
                    }
                    int status;
                    string contentType;
                    byte[] body = Route(req, out status, out contentType);
                    Log.Info(string.Format("http: {0} {1} -> {2}", req.Method, req.Path, status));
                    string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                        status, status == 200 ? "OK" : "Not Found", contentType, body.Length);
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (req.Method != "HEAD")
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                }
            }
        }

        private static Request ReadRequest(Stream _stream)
        {
            string line = ReadLine(_stream);
            if (string.IsNullOrEmpty(line))
            {
                return null;
            }
            string[] parts = line.Split(' ');
            if (parts.Length < 2)
            {
                return null;
            }
            Request req = new Request { Method = parts[0].ToUpperInvariant() };
            string target = parts[1];
            int q = target.IndexOf('?');
            req.Path = Uri.UnescapeDataString(q >= 0 ? target.Substring(0, q) : target);
            req.Query = q >= 0 ? target.Substring(q + 1) : string.Empty;
            while (true)
            {
                string h = ReadLine(_stream);
                if (string.IsNullOrEmpty(h))
                {
                    break;
                }
                int colon = h.IndexOf(':');
                if (colon > 0)
                {
                    req.Headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                }
            }
            string value;
            if (req.Headers.TryGetValue("Content-Length", out value))
            {
                req.Body = ReadExact(_stream, int.Parse(value));
            }
            else if (req.Headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                MemoryStream body = new MemoryStream();
                while (true)
                {
                    string size = ReadLine(_stream).Split(';')[0].Trim();
                    int n = Convert.ToInt32(size, 16);
                    if (n == 0)
                    {
                        while (!string.IsNullOrEmpty(ReadLine(_stream))) { }
                        break;
                    }
                    byte[] chunk = ReadExact(_stream, n);
                    body.Write(chunk, 0, n);
                    ReadLine(_stream);
                }
                req.Body = body.ToArray();
            }
            ParseUrlEncoded(req.Query, req.Form);
            string type;
            req.Headers.TryGetValue("Content-Type", out type);
            type = type ?? string.Empty;
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                ParseMultipart(req.Body, type, req.Form);
            }
            else if (req.Body.Length > 0)
            {
                ParseUrlEncoded(Encoding.UTF8.GetString(req.Body), req.Form);
            }
            return req;
        }

        private static string ReadLine(Stream _stream)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int b = _stream.ReadByte();
                if (b < 0)
                {
                    return sb.Length > 0 ? sb.ToString() : null;
                }
                if (b == '\n')
                {
                    return sb.ToString().TrimEnd('\r');
                }
                sb.Append((char)b);
            }
        }

        private static byte[] ReadExact(Stream _stream, int _n)
        {
            byte[] buf = new byte[_n];
            int got = 0;
            while (got < _n)
            {
                int r = _stream.Read(buf, got, _n - got);
                if (r <= 0)
                {
                    throw new IOException("request body cut short");
                }
                got += r;
            }
            return buf;
        }

        /// <summary>Form fields of a=b&amp;c=d, '+' read as a space and percent escapes decoded (as the game's PostEncode sends them).</summary>
        private static void ParseUrlEncoded(string _text, Dictionary<string, string> _form)
        {
            foreach (string pair in _text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq >= 0 ? pair.Substring(0, eq) : pair;
                string value = eq >= 0 ? pair.Substring(eq + 1) : string.Empty;
                _form[Unescape(key)] = Unescape(value);
            }
        }

        private static string Unescape(string _s)
        {
            try
            {
                return Uri.UnescapeDataString(_s.Replace('+', ' '));
            }
            catch (UriFormatException)
            {
                return _s;
            }
        }

        private static void ParseMultipart(byte[] _body, string _contentType, Dictionary<string, string> _form)
        {
            int b = _contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
            {
                return;
            }
            string boundary = "--" + _contentType.Substring(b + 9).Trim().Trim('"');
            string text = Encoding.UTF8.GetString(_body);
            foreach (string part in text.Split(new string[] { boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0)
                {
                    continue;
                }
                string head = part.Substring(0, split);
                int name = head.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
                if (name < 0)
                {
                    continue;
                }
                int end = head.IndexOf('"', name + 6);
                string value = part.Substring(split + 4);
                if (value.EndsWith("\r\n", StringComparison.Ordinal))
                {
                    value = value.Substring(0, value.Length - 2);
                }
                _form[head.Substring(name + 6, end - name - 6)] = value;
            }
        }
        #endregion

        #region Routes
        private byte[] Route(Request _req, out int _status, out string _contentType)
        {
            _status = 200;
            _contentType = "text/plain; charset=utf-8";
            string path = _req.Path;

            if (path == settings.JumpPath)
            {
                return Text(JumpReply());
            }
            if (path.StartsWith(settings.CdnPath + "/", StringComparison.Ordinal))
            {
                byte[] file = CdnFile(path.Substring(settings.CdnPath.Length + 1));
                if (file == null)
                {
                    _status = 404;
                    return Text("not found");
                }
                _contentType = "application/octet-stream";
                return file;
            }
            if (path == settings.PhpPath || path.StartsWith(settings.PhpPath + "/", StringComparison.Ordinal))
            {
                _contentType = "application/json; charset=utf-8";
                string sub = path.Substring(settings.PhpPath.Length);
                string reply = Php(sub, _req.Form);
                if (reply != null)
                {
                    return Text(reply);
                }
            }
            _status = 404;
            _contentType = "text/plain; charset=utf-8";
            return Text("not found");
        }

        private static byte[] Text(string _s)
        {
            return Encoding.UTF8.GetBytes(_s);
        }

        private string PhpUrl { get { return BaseUrl + settings.PhpPath; } }

        /// <summary>phpURL;phpIP||payURL||platformId: this back end is all three.</summary>
        private string JumpReply()
        {
            return PhpUrl + ";" + PhpUrl + "||" + PhpUrl + "||" + settings.PlatformId;
        }

        private byte[] CdnFile(string _relative)
        {
            string root = Path.GetFullPath(Path.Combine(dataFolder, "cdn"));
            string full = Path.GetFullPath(Path.Combine(root, _relative));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
            {
                return null;
            }
            return File.ReadAllBytes(full);
        }

        private string Php(string _sub, Dictionary<string, string> _form)
        {
            string type;
            _form.TryGetValue("type", out type);
            switch (_sub)
            {
                case "":
                case "/":
                    if (type == "101") return ClientVersion(_form);
                    if (type == "201") return AssetVersion();
                    return null;
                case "/type/301":
                    return ServerList(_form);
                case "/type/401":
                    return Products();
                case "/type/502":
                    return Notices();
                case "/Login/index":
                    return SignIn(_form);
                case "/Guide/getUserJourney":
                case "/Guide/index":
                    lock (Telemetry)
                    {
                        Telemetry.Add(_sub + " " + JsonSerializer.Serialize(_form));
                    }
                    return "{\"status\":\"true\"}";
            }
            return null;
        }

        /// <summary>
        /// Type 101: the status of the settings, this back end's newest client version; a different
        /// one is an update, forced when the settings say so.
        /// </summary>
        private string ClientVersion(Dictionary<string, string> _form)
        {
            JsonObject o = new JsonObject
            {
                ["status"] = settings.VersionStatus,
                ["newestVersion"] = settings.NewestClientVersion,
                ["forceUpdate"] = settings.ForceUpdate ? "true" : "false",
                ["ifshowupdate"] = "false",
                ["updateUrl"] = settings.UpdateUrl,
            };
            return o.ToJsonString();
        }

        /// <summary>Type 201: the resource version and where its asset version file lies.</summary>
        private string AssetVersion()
        {
            JsonObject o = new JsonObject
            {
                ["status"] = "true",
                ["newestVolume"] = "0",
                ["resVersion"] = settings.ResVersion,
                ["versionTxt"] = string.Empty,
                ["cdnUrl"] = BaseUrl + settings.CdnPath,
                ["rawUrl"] = string.Empty,
            };
            return o.ToJsonString();
        }

        /// <summary>
        /// The one game server with its state and open time, its address (the logic server), and
        /// the servers the account has a role on.
        /// </summary>
        private string ServerList(Dictionary<string, string> _form)
        {
            string account;
            _form.TryGetValue("account", out account);
            JsonArray roles = new JsonArray();
            lock (store.Lock)
            {
                PlayerStore.Account a = string.IsNullOrEmpty(account) ? null : store.FindAccount(account);
                if (a != null && store.RolesOn(a, settings.ServerId).Count > 0)
                {
                    roles.Add(settings.ServerId);
                }
            }
            JsonObject o = new JsonObject
            {
                ["list"] = new JsonArray(new JsonObject
                {
                    ["id"] = settings.ServerId,
                    ["na"] = settings.ServerName,
                    ["lo"] = settings.ServerState,
                    ["ot"] = store.OpenTime,
                    ["ct"] = 0,
                    ["ip"] = 0,
                }),
                ["address"] = new JsonArray(new JsonObject
                {
                    ["id"] = settings.ServerId,
                    ["ip"] = settings.ReplyHost,
                    ["po"] = logicPort().ToString(),
                }),
                ["recommend"] = new JsonArray(settings.ServerId),
                ["role"] = roles,
            };
            return o.ToJsonString();
        }

        /// <summary>The catalogue kept in products.json (the sections ProductConfigMgr reads); none without it.</summary>
        private string Products()
        {
            string file = Path.Combine(dataFolder, "products.json");
            if (File.Exists(file))
            {
                return File.ReadAllText(file);
            }
            return "{\"status\":\"true\"}";
        }

        private string Notices()
        {
            JsonArray list = new JsonArray();
            foreach (Settings.Notice n in settings.Notices)
            {
                list.Add(new JsonObject { ["title"] = n.title, ["content"] = n.content });
            }
            return new JsonObject { ["list"] = list }.ToJsonString();
        }

        /// <summary>
        /// The account sign-in: an unknown account is registered with its password, a known one
        /// must give it (a tourist account has none); the reply's token lets AccLogin in.
        /// </summary>
        private string SignIn(Dictionary<string, string> _form)
        {
            string name, password;
            _form.TryGetValue("account", out name);
            _form.TryGetValue("password", out password);
            password = password ?? string.Empty;
            JsonObject o = new JsonObject { ["state"] = -1, ["msg"] = string.Empty, ["id"] = 0, ["token"] = string.Empty, ["player_info"] = string.Empty };
            if (string.IsNullOrEmpty(name))
            {
                return o.ToJsonString();
            }
            lock (store.Lock)
            {
                PlayerStore.Account account = store.FindAccount(name);
                if (account == null)
                {
                    account = store.CreateAccount(name, password);
                    Log.Info("http: new account " + name);
                }
                else if (account.Password != password)
                {
                    o["state"] = 0;
                    return o.ToJsonString();
                }
                account.Token = PlayerStore.NewToken();
                store.Save();
                o["state"] = 1;
                o["id"] = account.Id;
                o["token"] = account.Token;
            }
            return o.ToJsonString();
        }
        #endregion
    }
}
