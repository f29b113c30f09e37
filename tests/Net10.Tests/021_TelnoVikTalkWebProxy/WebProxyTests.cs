/*
 * Checks that the web proxy service returns a proxy for ordinary hosts and none for a host stored
 * in the bypass collection. A small TCP server on loopback acts as the proxy. The host is
 * configured with WebProxy settings pointing at that server's port, and a bypass host is stored
 * through the repository. An HttpClient using the returned proxy then sends one request. The
 * answer echoes the request line, which shows the request went through the proxy.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.WebProxy;
using TelnoVik.Talk.WebProxy.Entities;
using TelnoVik.Talk.WebProxy.Extensions;
using TelnoVik.Talk.WebProxy.Services;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkWebProxy;

/// <summary>
/// The module only gathers the Mongo, common and web proxy modules for the test host.
/// </summary>
[DependsOn(typeof(MongoDbModule), typeof(CommonModule), typeof(WebProxyModule))]
public class WebProxyHostModule : Module
{
}

public class WebProxyTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public WebProxyTests(MongoServerFixture mongo) => _mongo = mongo;

    /// <summary>
    /// Configuration enables the proxy and points ProxyUrl at the loopback port passed in; the
    /// services add the Mongo context, proxy settings and cache configuration.
    /// </summary>
    private IHost StartHost(int proxyPort) =>
        new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string?>
                {
                    ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                    ["WebProxy:IsEnabled"] = "true",
                    ["WebProxy:ProxyUrl"] = $"http://localhost:{proxyPort}",
                    ["WebProxy:Login"] = "talk",
                }))
            .UseBackyard<WebProxyHostModule>()
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration)
                                                             .AddWebProxySettings(context.Configuration)
                                                             .AddCacheConfiguration(context.Configuration, context.HostingEnvironment))
            .Build();

    /// <summary>A forward proxy on loopback that answers every request with the request line it got.</summary>
    private static (TcpListener listener, Task serve) StartProxy()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The server handles exactly one connection and then completes, which is why the test
        // awaits serve after its single request.
        var serve = Task.Run(async () =>
            {
                using var client = await listener.AcceptTcpClientAsync();
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = await reader.ReadLineAsync();
                // Reads and discards header lines up to the blank line that ends the request head.
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                {
                }

                var body = Encoding.ASCII.GetBytes(requestLine!);
                // Content-Length and Connection: close let the client read the whole body and end
                // the exchange.
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(head);
                await stream.WriteAsync(body);
            });
        return (listener, serve);
    }

    [Fact]
    public async Task Sends_requests_through_the_configured_proxy_except_for_bypass_hosts()
    {
        var (listener, serve) = StartProxy();
        try
        {
            using var host = StartHost(((IPEndPoint)listener.LocalEndpoint).Port);
            var bypassHost = $"bypass-{Guid.NewGuid():N}.test";
            await host.Services.GetRequiredService<IRepository<WebProxyBypassHost>>().AddAsync(new WebProxyBypassHost { Host = bypassHost });
            var proxies = host.Services.GetRequiredService<IWebProxyService>();

            Assert.Null(await proxies.Get(bypassHost));

            var proxy = await proxies.Get("upstream.talk.test");
            Assert.NotNull(proxy);
            using var http = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = true });
            var answer = await http.GetStringAsync("http://upstream.talk.test/ping");

            // A client sending through a forward proxy puts the absolute URL in the request line,
            // so this echoed line proves the proxy was used.
            Assert.Equal("GET http://upstream.talk.test/ping HTTP/1.1", answer);
            await serve;
        }
        finally
        {
            // Stopping the listener in finally frees the port even when an assertion fails.
            listener.Stop();
        }
    }
}
