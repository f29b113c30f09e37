/*
 * Runs a minimal HTTP server on a free loopback port for one test: a background thread takes each
 * request from an HttpListener, records it, and answers from a table of handlers keyed by method
 * and path. Tests register handlers with On, build bodies with Json or Xml, and afterwards inspect
 * Requests to see what a client sent. Closing the listener in Dispose makes the blocked GetContext
 * throw, and that ends the serving thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.KonturKELiteApiClientV1
{
    /// <summary>
    /// The outside web service a client talks to, on 127.0.0.1 for one test: answers by method and path, keeps
    /// every request it got.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        public LoopbackServer()
        {
            // Binding a TcpListener to port 0 lets the system pick a free port; the probe is
            // stopped so the HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = new Uri($"http://127.0.0.1:{port}/");
            // HttpListener prefixes must end in a slash, which Root's trailing / provides.
            listener.Prefixes.Add(Root.ToString());
            listener.Start();
            // A background thread, so a server left undisposed does not keep the test process
            // alive.
            thread = new Thread(Serve) {IsBackground = true};
            thread.Start();
        }

        public Uri Root { get; }

        public List<Request> Requests { get; } = new List<Request>();

        /// <summary>
        /// Paths resolve against Root; one starting with / replaces Root's path, which is only /
        /// here.
        /// </summary>
        public string Url(string path) => new Uri(Root, path).ToString();

        /// <summary>Answers requests whose method and path (without the query) match.</summary>
        public void On(string method, string path, Func<Request, Response> answer) => routes[method + " " + path.TrimEnd('/')] = answer;

        /// <summary>
        /// Bodies are UTF-8 bytes, and the status defaults to 200.
        /// </summary>
        public static Response Json(string json, int status = 200) => new Response(status, "application/json", Encoding.UTF8.GetBytes(json));
        public static Response Xml(string xml, int status = 200) => new Response(status, "application/xml", Encoding.UTF8.GetBytes(xml));

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose closes the listener; returning here is how
                    // the thread stops.
                    return;
                }
                var request = new Request(context.Request);
                // Every request is logged before routing, including ones that end in 404 or 500;
                // the lock is needed because the list is shared with the test thread.
                lock (Requests)
                    Requests.Add(request);
                Response response;
                try
                {
                    // Trimming the trailing slash on both sides makes /v1 and /v1/ the same route
                    // and turns the root / into an empty key, which On stores the same way.
                    response = routes.TryGetValue(request.Method + " " + request.Path.TrimEnd('/'), out var answer)
                        ? answer(request)
                        : new Response(404, "text/plain", Encoding.UTF8.GetBytes("no route " + request.Method + " " + request.Path));
                }
                catch (Exception e)
                {
                    // A throwing handler becomes a 500 whose body is the exception text, so the
                    // client gets an answer instead of waiting.
                    response = new Response(500, "text/plain", Encoding.UTF8.GetBytes(e.ToString()));
                }
                // Write errors, such as a client that has already disconnected, are ignored so the
                // loop keeps serving.
                try
                {
                    context.Response.StatusCode = response.Status;
                    context.Response.ContentType = response.ContentType;
                    foreach (var header in response.Headers)
                        context.Response.Headers[header.Key] = header.Value;
                    // The length is set before writing so the response goes out with a
                    // Content-Length instead of chunked encoding.
                    context.Response.ContentLength64 = response.Body.Length;
                    context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        /// <summary>
        /// Concurrent because On is called from the test thread while Serve reads the table.
        /// </summary>
        private readonly ConcurrentDictionary<string, Func<Request, Response>> routes = new ConcurrentDictionary<string, Func<Request, Response>>();

        public sealed class Request
        {
            public Request(HttpListenerRequest request)
            {
                Method = request.HttpMethod;
                Url = request.Url;
                Path = request.Url.AbsolutePath;
                Headers = request.Headers;
                // The body is read fully at construction, so Text stays available after the
                // context is closed.
                using (var memory = new MemoryStream())
                {
                    request.InputStream.CopyTo(memory);
                    Body = memory.ToArray();
                }
            }

            public string Method { get; }
            public Uri Url { get; }
            public string Path { get; }
            public System.Collections.Specialized.NameValueCollection Headers { get; }
            public byte[] Body { get; }
            public string Text => Encoding.UTF8.GetString(Body);
        }

        public sealed class Response
        {
            public Response(int status, string contentType, byte[] body)
            {
                Status = status;
                ContentType = contentType;
                Body = body;
            }

            public int Status { get; }
            public string ContentType { get; }
            public byte[] Body { get; }
            /// <summary>
            /// Extra headers that Serve copies onto the reply; Json and Xml leave it empty.
            /// </summary>
            public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();
        }
    }
}
