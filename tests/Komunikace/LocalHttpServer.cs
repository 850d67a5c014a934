/*
 * The constructor finds a free port with a throwaway TcpListener, registers the matching
 * HttpListener prefix, starts it and leaves ServeAsync running in the background. ServeAsync
 * handles one request at a time. Each request is queued in Requests before the handler runs, and
 * the handler's status and body are sent back as JSON. Dispose stops the listener, which ends the
 * loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Torravio.Tests.Komunikace
{
    /// <summary>
    /// A small HTTP listener on 127.0.0.1 and a free port: each request is recorded and answered by
    /// the test's handler. Disposing stops it.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        /// <summary>
        /// A copy of what the test needs to assert; Headers is the listener's own header
        /// collection.
        /// </summary>
        public sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public string Authorization;
            public System.Collections.Specialized.NameValueCollection Headers;
            public string Body;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Request, (int Status, string Body)> _handler;

        public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();
        public string BaseUrl { get; }

        public LocalHttpServer(Func<Request, (int Status, string Body)> handler)
        {
            _handler = handler;
            // Port 0 lets the system pick a free port; the probe is stopped so the HttpListener
            // can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            // Not awaited; the loop runs until the listener stops.
            Task.Run(ServeAsync);
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose stops the listener, and the loop then ends
                // quietly.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                string body;
                // The whole body is read as UTF-8 before the answer is written.
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = context.Request.Url.PathAndQuery,
                    Authorization = context.Request.Headers["Authorization"],
                    Headers = context.Request.Headers,
                    Body = body,
                };
                Requests.Enqueue(request);

                var (status, answer) = _handler(request);
                // A null body from the handler is sent as an empty response.
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                // The length is set before writing, so the response is sent with a known size
                // instead of in chunks.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
