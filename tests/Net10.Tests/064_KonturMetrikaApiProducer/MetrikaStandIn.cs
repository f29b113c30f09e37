using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests.KonturMetrikaApiProducer
{
    /// <summary>
    /// Loopback stand-in for the Metrika pipe service: takes every request, keeps it for the test to read,
    /// and answers with the status and JSON body the test set (200 and no body by default), after the delay it set.
    /// </summary>
    public sealed class MetrikaStandIn : IDisposable
    {
        public record Received(string Method, string Path, string ContentType, string Body);

        private readonly HttpListener listener = new HttpListener();
        private readonly BlockingCollection<Received> received = new BlockingCollection<Received>();

        public MetrikaStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = new Uri($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add(Url.ToString());
            listener.Start();
            Task.Run(Serve);
        }

        public Uri Url { get; }
        public int AnswerCode { get; set; } = 200;
        public string AnswerJson { get; set; }
        /// <summary>How long each answer waits after its request is kept (none by default).</summary>
        public TimeSpan AnswerDelay { get; set; }

        /// <summary>The next request that arrives within the time given, or null.</summary>
        public Received Next(TimeSpan wait) => received.TryTake(out var request, wait) ? request : null;

        private async Task Serve()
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
                var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                received.Add(new Received(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.ContentType, body));
                if (AnswerDelay > TimeSpan.Zero)
                    await Task.Delay(AnswerDelay);
                context.Response.StatusCode = AnswerCode;
                if (AnswerJson != null)
                {
                    context.Response.ContentType = "application/json";
                    var bytes = Encoding.UTF8.GetBytes(AnswerJson);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
