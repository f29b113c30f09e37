/*
 * Provides a throwaway HTTP server for client tests. The constructor picks a free port, starts an
 * HttpListener on it and launches a background loop. That loop records each request in Requests
 * and then answers it through the supplied handler with a JSON content type. Disposing closes the
 * listener, which ends the loop.
 */
using System.Net;
using System.Net.Sockets;

namespace Tests.TelnoVikTalkClientCommon;

/// <summary>An HttpListener on a free loopback port that answers each request with the given handler and keeps what it got.</summary>
public sealed class LoopbackHttpServer : IDisposable
{
    public record Received(string Method, string PathAndQuery, WebHeaderCollection Headers, string Body);

    private readonly HttpListener _listener = new();
    private readonly Func<Received, (int status, string body)> _answer;

    public LoopbackHttpServer(Func<Received, (int status, string body)> answer)
    {
        _answer = answer;
        // Port 0 makes the OS choose a free port, which is read back and released so the
        // HttpListener can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        // The serve loop is not awaited; it keeps running in the background until the listener
        // stops.
        _ = Serve();
    }

    public string Url { get; }
    public List<Received> Requests { get; } = new();

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch { return; }
            using var reader = new StreamReader(context.Request.InputStream);
            var received = new Received(context.Request.HttpMethod, context.Request.Url!.PathAndQuery,
                                        (WebHeaderCollection)context.Request.Headers, await reader.ReadToEndAsync());
            // The list is locked because this loop runs apart from the test that reads Requests.
            lock (Requests) Requests.Add(received);
            var (status, body) = _answer(received);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = System.Text.Encoding.UTF8.GetBytes(body);
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
