/*
 * Points the Graphite telemetry module at a loopback TcpListener on a free port, sends one Number
 * metric, and reads the first line the service writes over TCP. The host is stopped before the
 * assertion, so only that line is checked.
 */
using System.Net;
using System.Net.Sockets;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.TelemetryMetrics;
using TelnoVik.Talk.TelemetryMetrics.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkTelemetryMetrics;

public class GraphiteMetricsTests
{
    [Fact]
    public async Task A_number_metric_reaches_graphite_as_its_value()
    {
        var graphite = new TcpListener(IPAddress.Loopback, 0);
        graphite.Start();
        var settings = new Dictionary<string, string>
        {
            ["Telemetry:Host"] = "127.0.0.1",
            ["Telemetry:Port"] = ((IPEndPoint)graphite.LocalEndpoint).Port.ToString(),
        };
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(settings))
            .ConfigureServices((context, services) => services.AddGraphiteTelemetrySettings(context.Configuration, context.HostingEnvironment))
            .UseBackyard<TelemetryMetricsModule>()
            .Build();
        await host.StartAsync();

        host.Services.GetRequiredService<ITelemetryMetricsService>().Send(TelemetryMetric.Create("Broadcasting", "StartTime", 1250, TelemetryMetricType.Number));

        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        // The 10-second token bounds both the accept and the read, so a metric that never arrives
        // fails the test instead of hanging it.
        using var connection = await graphite.AcceptTcpClientAsync(timeout.Token);
        var line = await new StreamReader(connection.GetStream()).ReadLineAsync(timeout.Token);
        await host.StopAsync();
        graphite.Stop();

        // A Graphite plaintext line holds the path, the value and a Unix timestamp. The leading
        // dot allows any prefix before Broadcasting.StartTime.
        Assert.Matches(@"\.Broadcasting\.StartTime 1250 \d+$", line);
    }
}
