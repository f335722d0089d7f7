// Stands in for the vendor portal's web API (see Program.cs for the routes it serves).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Portal
{
    public class PortalServer
    {
        readonly HttpListener listener = new HttpListener();

        public string FilesRoot { get; }
        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public PortalServer(string filesRoot)
        {
            FilesRoot = Path.GetFullPath(filesRoot);
        }

        /// <summary>port 0 takes any free port.</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        void Loop()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    try { Handle(ctx); }
                    catch (Exception ex) { Console.Error.WriteLine(ex.Message); ctx.Response.StatusCode = 500; }
                    ctx.Response.Close();
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string route = req.Url.AbsolutePath;
            string dir = Local(req.QueryString["dir"] ?? "");
            switch (route)
            {
                case "/api/device":
                    ctx.Response.StatusCode = 404;
                    return;
                case "/api/classify":
                    new StreamReader(req.InputStream).ReadToEnd();
                    Json(ctx, new { Success = false, Message = "Device not found on the portal; classification refused." });
                    return;
                case "/api/list":
                    if (!Directory.Exists(dir)) break;
                    Json(ctx, Entries(new DirectoryInfo(dir).EnumerateFileSystemInfos()));
                    return;
                case "/api/search":
                    if (!Directory.Exists(dir)) break;
                    string text = req.QueryString["text"] ?? "";
                    Json(ctx, Entries(new DirectoryInfo(dir).EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                        .Where(i => i.Name.Contains(text, StringComparison.OrdinalIgnoreCase))));
                    return;
                default:
                    string file = route.StartsWith("/files/") ? Local(Uri.UnescapeDataString(route.Substring(7))) : null;
                    if (file == null || !File.Exists(file)) break;
                    byte[] bytes = File.ReadAllBytes(file);
                    ctx.Response.ContentType = "application/octet-stream";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    return;
            }
            ctx.Response.StatusCode = 404;
        }

        // Full path of a path relative to the files folder; null if it leaves that folder.
        string Local(string relative)
        {
            string full = Path.GetFullPath(Path.Combine(FilesRoot, relative.TrimStart('/')));
            return full == FilesRoot || full.StartsWith(FilesRoot + Path.DirectorySeparatorChar) ? full : null;
        }

        List<object> Entries(IEnumerable<FileSystemInfo> items) => items
            .OrderBy(i => i is FileInfo).ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
            .Select(i => (object)new
            {
                Description = i.Name,
                Path = BaseUrl + "files/" + string.Join("/", Path.GetRelativePath(FilesRoot, i.FullName)
                    .Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString)) + (i is FileInfo ? "" : "/"),
                IsFile = i is FileInfo
            }).ToList();

        static void Json(HttpListenerContext ctx, object value)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value));
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
