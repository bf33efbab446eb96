// Stand-in for the upgrade-file server behind Bots.TestBench.Device.Upgrade.UpgradeFileHelper,
// on 127.0.0.1 with a free port (Address, "http://127.0.0.1:port/", is what an upgrade setting
// names as a file's RemoteServicePath). It holds the files it is given, each in a folder, and
// answers: GetFiles (the files of a folder, extension and device type, newest first, as JSON),
// Download/{guid} (the file, named in Content-Disposition; HEAD for whether it exists) and
// IsLatest/{guid} (whether no newer file stands in its folder).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace Selbera.Stubs
{
    public sealed class UpgradeFileServer : IDisposable
    {
        private class StoredFile
        {
            public string FileGUID;
            public string FileName;
            public string Folder;
            public string DeviceType;
            public DateTime UploadTime;
            [JsonIgnore] public byte[] Content;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly List<StoredFile> files = new List<StoredFile>();

        public UpgradeFileServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            _ = Serve();
        }

        public string Address { get; }

        /// <summary>Stores a file; returns the address it is downloaded from.</summary>
        public string Add(string folder, string fileName, byte[] content, string deviceType = "")
        {
            var file = new StoredFile { FileGUID = Guid.NewGuid().ToString("N"), FileName = fileName, Folder = Normalize(folder), DeviceType = deviceType, UploadTime = DateTime.Now, Content = content };
            lock (files) files.Add(file);
            return Address + "api/upgradeFile/Download/" + file.FileGUID;
        }

        private static string Normalize(string folder) => string.Join("/", (folder ?? "").Split('/', '\\').Where(p => p.Length > 0)).ToLowerInvariant();

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }   // the listener was closed
                try { Answer(context); }
                finally { context.Response.Close(); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            HttpListenerResponse response = context.Response;
            StoredFile file;
            lock (files) file = path.Length == 4 ? files.FirstOrDefault(f => f.FileGUID == path[3]) : null;
            if (path.Length == 3 && path[2] == "GetFiles")
            {
                var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                string folder = Normalize(query["folder"]), extension = query["fileExtension"] ?? "", device = query["deviceType"] ?? "";
                List<StoredFile> found;
                lock (files) found = files.Where(f => (folder == "" || f.Folder == folder) && f.FileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase)
                    && (device == "" || f.DeviceType == device)).OrderByDescending(f => f.UploadTime).ToList();
                Write(response, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(found)));
            }
            else if (file == null) response.StatusCode = 404;
            else if (path[2] == "Download")
            {
                response.AddHeader("Content-Disposition", "attachment; filename=\"" + file.FileName + "\"");
                if (context.Request.HttpMethod == "HEAD") response.ContentLength64 = file.Content.Length;
                else Write(response, file.Content);
            }
            else if (path[2] == "IsLatest")
            {
                bool latest;
                lock (files) latest = !files.Any(f => f.Folder == file.Folder && f.UploadTime > file.UploadTime);
                Write(response, Encoding.UTF8.GetBytes(latest ? "true" : "false"));
            }
            else response.StatusCode = 404;
        }

        private static void Write(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose() => listener.Close();
    }
}
