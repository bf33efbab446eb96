// Stand-in for the web form of the serial-device server that EvdaLin.Tool.SerialConfig posts to
// (null.htm for settings, save and single-port restart; kill.htm for restarting all ports).
// SerialConfig builds "http://" + ip + "/page", so the port is always 80: the stand-in listens on
// port 80 at the loopback address it is given (any of 127.0.0.0/8), records each page and body
// posted to it, answers 200 for the two pages and 404 for any other.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Selbera.Stubs
{
    public sealed class SerialServerWebForm : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public List<(string Page, string Body)> Posts { get; } = new List<(string Page, string Body)>();

        /// <summary>A random loopback address (not 127.0.0.x), which keeps runs that share port 80 apart.</summary>
        public static IPAddress AnyLoopbackAddress() =>
            new IPAddress(new byte[] { 127, (byte)Random.Shared.Next(1, 255), (byte)Random.Shared.Next(1, 255), (byte)Random.Shared.Next(2, 255) });

        public SerialServerWebForm(IPAddress loopbackAddress)
        {
            listener.Prefixes.Add("http://" + loopbackAddress + ":80/");
            listener.Start();
            _ = Serve();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }   // the listener was closed
                string page = context.Request.Url.AbsolutePath;
                // The form is GBK, which the caller has made available.
                string body = new StreamReader(context.Request.InputStream, Encoding.GetEncoding("GBK")).ReadToEnd();
                bool known = page == "/null.htm" || page == "/kill.htm";
                if (known)
                    lock (Posts) Posts.Add((page, body));
                context.Response.StatusCode = known ? 200 : 404;
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
