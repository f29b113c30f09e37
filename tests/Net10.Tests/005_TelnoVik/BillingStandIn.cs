/*
 * Serves a loopback HttpListener on a probed free port from a background loop that the constructor
 * starts. Each request is first recorded, then answered from the table that On fills, keyed by
 * method and slash-trimmed path; otherwise it gets Unpaid's built-in defaults. On can be called at
 * any time and a later call replaces an earlier one, so a test can change an answer between two
 * calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests.TelnoVikBilly
{
    /// <summary>
    /// Plain loopback stand-in for the Billy billing services (HttpListener on 127.0.0.1). It answers
    /// unpaid: a subscription read by id is Inactive and a subscription search finds nothing. Any
    /// other call answers 404 unless the test sets an answer with On. Every request is recorded.
    /// </summary>
    public sealed class BillingStandIn : IDisposable
    {
        public BillingStandIn()
        {
            // HttpListener needs an explicit port, so a TcpListener on port 0 finds a free one and
            // is stopped before binding. The listener field is initialised before this body runs,
            // even though it is declared lower down.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            loop = Task.Run(ServeAsync);
        }

        public string Url { get; }

        public ConcurrentQueue<Recorded> Requests { get; } = new();

        /// <summary>Answer method + path (no query, no trailing slash) with this status, JSON body and headers.</summary>
        public BillingStandIn On(string method, string path, int status, string json = "", params (string name, string value)[] headers)
        {
            // Slashes are trimmed to match the path form used in ServeAsync, so "/a/b/" and "a/b"
            // are the same key; the indexer replaces any earlier answer.
            answers[(method, path.Trim('/'))] = (status, json, headers);
            return this;
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending GetContextAsync throw, which ends the
            // serving loop.
            listener.Stop();
            listener.Close();
        }

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var request = context.Request;
                var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                // AbsolutePath excludes the query string, so answers are matched on path alone
                // while the query is still recorded.
                var path = request.Url!.AbsolutePath.Trim('/');
                // The request is recorded before the answer is written, so it is already in the
                // queue by the time its caller gets the response.
                Requests.Enqueue(new Recorded(request.HttpMethod, path, request.QueryString, request.Headers, body));

                var (status, json, headers) = answers.TryGetValue((request.HttpMethod, path), out var set) ? set : Unpaid(request.HttpMethod, path);
                context.Response.StatusCode = status;
                foreach (var (name, value) in headers)
                    context.Response.AddHeader(name, value);
                var bytes = Encoding.UTF8.GetBytes(json);
                // An empty body is sent without a content type, but ContentLength64 is still set,
                // to 0.
                if (bytes.Length > 0)
                    context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        /// <summary>
        /// For example, GET auth/subscriptions/actual or .../search gives an empty subscription
        /// list, and GET auth/subscriptions/&lt;guid&gt; gives that id as Inactive with no
        /// services. Anything else, including a fourth path segment or another method, gives 404
        /// with no body.
        /// </summary>
        private static (int, string, (string, string)[]) Unpaid(string method, string path)
        {
            var segments = path.Split('/');
            if (method == "GET" && segments.Length == 3 && segments[0] == "auth" && segments[1] == "subscriptions")
            {
                if (segments[2] is "search" or "actual")
                    return (200, "{\"subscriptions\":[]}", Array.Empty<(string, string)>());
                if (Guid.TryParse(segments[2], out var id))
                    return (200, "{\"id\":\"" + id + "\",\"product-code\":1,\"state\":\"Inactive\",\"services\":[]}", Array.Empty<(string, string)>());
            }
            return (404, "", Array.Empty<(string, string)>());
        }

        private readonly HttpListener listener = new();
        private readonly Task loop;
        private readonly ConcurrentDictionary<(string, string), (int, string, (string, string)[])> answers = new();

        public record Recorded(string Method, string Path, System.Collections.Specialized.NameValueCollection Query, System.Collections.Specialized.NameValueCollection Headers, string Body);
    }
}
