/*
 * Serves HTTP on a free loopback port for tests, queuing every request it receives and replying
 * with the status and body that the settable Answer delegate returns. The constructor picks the
 * port, starts the listener and launches a background loop that handles requests until the
 * listener closes. Tests may swap Answer at any time and inspect Requests afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace VALNEVIK.Tests
{
    /// <summary>
    /// An HTTP listener on 127.0.0.1 that records each request and answers with what Answer gives.
    /// As a proxy it takes requests for any host name.
    /// </summary>
    public sealed class TestListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public TestListener(bool asProxy = false)
        {
            // Binding port 0 makes the operating system pick a free port, which is read back and
            // then released for HttpListener to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{Port}/";
            // The wildcard host prefix makes the listener accept requests whose Host header names
            // any host, as a request sent through a proxy does.
            _listener.Prefixes.Add(asProxy ? $"http://*:{Port}/" : Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; }
        public string Url { get; }
        public Func<Request, (int Status, string Body)> Answer { get; set; } = r => (200, "{}");
        public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once Dispose closes the listener, and that ends the
                    // loop.
                    return;
                }

                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Url = context.Request.RawUrl,
                    Headers = context.Request.Headers,
                    Body = new StreamReader(context.Request.InputStream).ReadToEnd()
                };
                // Each request is read in full and answered before the next is accepted, so Answer
                // is never called concurrently.
                Requests.Enqueue(request);
                var (status, body) = Answer(request);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                var bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public class Request
        {
            public string Method;
            public string Url;
            public System.Collections.Specialized.NameValueCollection Headers;
            public string Body;
        }
    }
}
