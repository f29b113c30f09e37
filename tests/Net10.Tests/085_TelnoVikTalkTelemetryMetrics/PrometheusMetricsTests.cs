/*
 * Starts the Prometheus metrics module with its own metrics server on a free loopback port. It
 * sends two tagged counts and one timing through ITelemetryMetricsService, then checks the scraped
 * /metrics text line by line. The metric prefix comes from a separately built configuration passed
 * straight to AddPrometheusSettings.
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

public class PrometheusMetricsTests
{
    [Fact]
    public async Task Metrics_sent_through_the_prometheus_module_are_scraped_as_prometheus_text()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        // Dots in Telemetry:Prefix become underscores and letters are lowercased, so
        // Talk.Tests.Prometheus shows up as talk_tests_prometheus.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["Telemetry:Prefix"] = "Talk.Tests.Prometheus" })
            .Build();
        using var host = new HostBuilder()
            .ConfigureServices(services => services.AddPrometheusSettings(configuration).AddPrometheusServer(port))
            .UseBackyard<PrometheusMetricsModule>()
            .Build();
        await host.StartAsync();

        using var http = new HttpClient();
        string text = null;
        // Scrapes until the server answers: up to 50 failures are retried 100 ms apart, and the
        // 51st propagates.
        for (var attempt = 0; text == null; attempt++)
            try
            {
                text = await http.GetStringAsync($"http://127.0.0.1:{port}/metrics");
            }
            catch (HttpRequestException) when (attempt < 50)
            {
                await Task.Delay(100); // the metric server (and its meter listener) starts in the background
            }
        var metrics = host.Services.GetRequiredService<ITelemetryMetricsService>();
        metrics.Send(TelemetryMetric.Create("Api.Calls", "Get", 3, tags: [new TelemetryTag("method", "rooms")]),
                     TelemetryMetric.Create("Api.Calls", "Get", 2, tags: [new TelemetryTag("method", "rooms")]),
                     TelemetryMetric.Create("Api.Calls", "Duration", 40, TelemetryMetricType.Timing));

        text = await http.GetStringAsync($"http://127.0.0.1:{port}/metrics");
        await host.StopAsync();

        // prometheus-net names an instrument after its meter (Telemetry:Prefix) and the instrument name.
        var lines = text.Split('\n');
        // Splitting on newlines makes each Contains an exact whole-line match. The two Get values,
        // 3 and 2, share the same tag and add up to 5; the single timing of 40 gives sum 40 and
        // count 1.
        Assert.Contains("talk_tests_prometheus_talk_api_calls_get{method=\"rooms\"} 5", lines);
        Assert.Contains("talk_tests_prometheus_talk_api_calls_duration_sum 40", lines);
        Assert.Contains("talk_tests_prometheus_talk_api_calls_duration_count 1", lines);
    }
}
