// Stand-in of the game's server: the boot check (api/checkVersion.php, and the side scenes' pp/bootConfig*.txt), the asset bundle downloads
// (bundles/<name>, zipped from Assets/Bundles/<name>/), the news and share pictures (news/<file>, share/<file>), the app-upgrade demo's package (<path>.apk, an empty archive) and the journey API (api/journey.php), served
// with HttpListener on 127.0.0.1 only. Start it in-process (new Server().Start(0)) or run Program.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        /// <summary>"http://127.0.0.1:<port>/" once started.</summary>
        public string BaseUrl { get; private set; }
        /// <summary>Folder of boot.json, newuser.json and catalog.json (default: next to this assembly).</summary>
        public string DataFolder;
        /// <summary>The game's Assets/ folder (default: found upwards from the working folder).</summary>
        public string AssetsFolder;
        /// <summary>Where each user's state is kept (default: a folder in the system's temp folder).</summary>
        public string StateFolder;
        /// <summary>When set, replaces boot.json's Code (900 maintenance, 901/902 update ...).</summary>
        public int? BootCode;
        /// <summary>When set, replaces boot.json's MainVserion.</summary>
        public string MainVersion;
        /// <summary>Billing answers unpaid unless a test sets this.</summary>
        public bool PaymentsPaid;
        /// <summary>When set, the draws (gacha, chests, the random boss) follow this seed (a test's fixed draw).</summary>
        public int? DrawSeed;
        /// <summary>"mod/act" of every journey request, in order of arrival (read while requests still arrive).</summary>
        public readonly System.Collections.Concurrent.ConcurrentQueue<string> Acts = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public Journey Journey { get; private set; }

        HttpListener listener;
        Thread thread;
        int serving;

        public void Start(int port = 0)
        {
            if (DataFolder == null)
                DataFolder = Path.GetDirectoryName(FindUp(AppContext.BaseDirectory, "boot.json")
                    ?? FindUp(Directory.GetCurrentDirectory(), "stubs/GameServer/boot.json"));
            if (AssetsFolder == null)
            {
                string bundles = FindUp(Directory.GetCurrentDirectory(), "Assets/Bundles") ?? FindUp(AppContext.BaseDirectory, "Assets/Bundles");
                AssetsFolder = bundles == null ? null : Path.GetDirectoryName(bundles);
            }
            if (StateFolder == null)
                StateFolder = Path.Combine(Path.GetTempPath(), "GameServer-state");
            Directory.CreateDirectory(StateFolder);
            Journey = new Journey(this);

            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                    BaseUrl = "http://127.0.0.1:" + p + "/";
                    break;
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt >= 5) throw;
                }
            }
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            // A request under way finishes (and writes its user's state) before the host goes on.
            SpinWait.SpinUntil(() => Volatile.Read(ref serving) == 0, 5000);
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>The full path of rel under start or under the nearest folder above it holding rel, or null.</summary>
        static string FindUp(string start, string rel)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, rel);
                if (File.Exists(p) || Directory.Exists(p))
                    return p;
            }
            return null;
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                Interlocked.Increment(ref serving);
                ThreadPool.QueueUserWorkItem(_ => { try { Serve(ctx); } finally { Interlocked.Decrement(ref serving); } });
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                // The side scenes' test boot files (pp/bootConfig*.txt, <folder>/api/checkVersion.php) hold the
                // same boot JSON (the client parses both with BootDataVO.Init).
                if (path.EndsWith("api/checkVersion.php") || (path.StartsWith("pp/bootConfig") && path.EndsWith(".txt")))
                    Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(BootText()));
                else if (path.StartsWith("bundles/"))
                {
                    byte[] zip = Bundle(Uri.UnescapeDataString(path.Substring(8)));
                    if (zip == null) Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("404 Not Found"));
                    else Reply(ctx, 200, "application/zip", zip);
                }
                else if ((path.StartsWith("news/") || path.StartsWith("share/")) && File.Exists(Path.Combine(DataFolder, path.Split('/')[0], Path.GetFileName(path))))
                    Reply(ctx, 200, "image/png", File.ReadAllBytes(Path.Combine(DataFolder, path.Split('/')[0], Path.GetFileName(path))));
                else if (path.EndsWith(".apk"))
                {
                    // The app-upgrade demo's package: the stand-in holds no newer build, so the package is an empty archive.
                    MemoryStream apk = new MemoryStream();
                    new ZipArchive(apk, ZipArchiveMode.Create, true).Dispose();
                    Reply(ctx, 200, "application/vnd.android.package-archive", apk.ToArray());
                }
                else if (path.EndsWith("api/journey.php") && ctx.Request.HttpMethod == "POST")
                {
                    Dictionary<string, string> form = ReadForm(ctx.Request);
                    string text = Journey.Handle(Get(form, "mod"), Get(form, "act"), Get(form, "uid"), Get(form, "data"));
                    Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(text));
                }
                else
                    Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("404 Not Found"));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        static string Get(Dictionary<string, string> form, string key)
        {
            string v;
            return form.TryGetValue(key, out v) ? v : string.Empty;
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        /// <summary>boot.json with the test's overrides and "{base}" in the bundle URLs made this server's base.</summary>
        public string BootText()
        {
            JsonObject boot = JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "boot.json"))).AsObject();
            if (BootCode.HasValue) boot["Code"] = BootCode.Value;
            if (MainVersion != null) boot["MainVserion"] = MainVersion;
            return boot.ToJsonString().Replace("{base}", BaseUrl);
        }

        public string ServerVersion
        {
            get { return MainVersion ?? (string)JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "boot.json")))["MainVserion"]; }
        }

        /// <summary>
        /// A zip of Assets/Bundles/<name>/, one entry a file named by its file name. A bundle the boot
        /// data lists whose folder holds nothing written (art only) is an empty zip; any other name is 404.
        /// </summary>
        byte[] Bundle(string name)
        {
            string dir = AssetsFolder == null ? null : Path.Combine(AssetsFolder, "Bundles", name);
            bool listed = false;
            foreach (JsonNode b in JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "boot.json")))["Bundle"].AsArray())
                listed |= (string)b["bundle_name"] == name;
            if (name.Contains("..") || (!listed && (dir == null || !Directory.Exists(dir))))
                return null;
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                if (dir != null && Directory.Exists(dir))
                {
                    foreach (string file in Directory.GetFiles(dir))
                    {
                        ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file));
                        using (Stream s = entry.Open())
                        {
                            byte[] bytes = File.ReadAllBytes(file);
                            // A table's picture URLs ("{base}share/...") point at this server, as the news pictures do.
                            if (file.EndsWith(".txt"))
                                bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("{base}", BaseUrl));
                            s.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            return ms.ToArray();
        }

        /// <summary>The fields of a url-encoded or multipart form.</summary>
        static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string body;
            using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8))
                body = r.ReadToEnd();
            string type = req.ContentType ?? string.Empty;
            int b = type.IndexOf("boundary=");
            if (type.StartsWith("multipart/form-data") && b >= 0)
            {
                string boundary = "--" + type.Substring(b + 9).Trim('"');
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    int head = part.IndexOf("\r\n\r\n");
                    int n = part.IndexOf("name=\"");
                    if (head < 0 || n < 0 || n > head) continue;
                    string key = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    string value = part.Substring(head + 4);
                    form[key] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
                return form;
            }
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return form;
        }
    }
}
