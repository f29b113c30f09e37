/*
 * Starts a host with the Graphite and system telemetry modules and points the Graphite reporter at
 * a loopback TCP listener. It then reads the lines the reporter sends into a dictionary, using the
 * first space-separated field as the name and the second as the value. While reading, it forces a
 * blocking full collection at most once a second, so that an induced generation-2 count is
 * reported. Reading stops once every awaited figure has arrived or twenty seconds have passed.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Backyard.Hosting.Microsoft;
using Backyard.Telemetry.Graphite;
using Backyard.Telemetry.System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Tests.BackyardTelemetrySystem;

public class SystemTelemetryHostTests
{
    [Fact]
    public async Task Host_with_system_telemetry_module_reports_process_and_gc_figures_to_graphite()
    {
        // Port 0 lets the system pick a free port, which is read back after Start and passed to
        // the Graphite configuration so the reporter connects here.
        var carbon = new TcpListener(IPAddress.Loopback, 0);
        carbon.Start();
        var port = ((IPEndPoint)carbon.LocalEndpoint).Port;

        using var host = new HostBuilder()
            .ConfigureServices(services => services.Configure<GraphiteTelemetryConfiguration>(c =>
            {
                c.Host = "127.0.0.1";
                c.Port = port;
                c.Prefix = "Test";
            }).ConfigureSystemTelemetry(c => c.ProcessMetricsCollectionPeriod = TimeSpan.FromMilliseconds(200)))
            .UseBackyard<GraphiteTelemetryModule>()
            .UseBackyard<SystemTelemetryModule>()
            .Build();
        await host.StartAsync();

        // Only one connection is accepted, and the ten-second limit makes a host that never
        // connects fail the test instead of hanging it.
        using var connection = await carbon.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10));
        using var reader = new StreamReader(connection.GetStream());
        var figures = new Dictionary<string, double>();
        var deadline = DateTime.UtcNow.AddSeconds(20);
        var nextCollect = DateTime.MinValue;
        const string heapSize = "Test.Development.System.GC.HeapSize";
        string[] laterFigures = ["Test.Development.System.Memory.AllocatedPhysicalMemory", "Test.Development.System.Threads.Pool.PoolSize"];
        // The loop runs until it has seen an induced generation-2 collect count, a positive heap
        // size and both later figures, or until the deadline. Any figure still missing then fails
        // the asserts below.
        while (DateTime.UtcNow < deadline
               && !(figures.Keys.Any(k => k.EndsWith(".Induced.Generation-2.GC.Collect")) && figures.GetValueOrDefault(heapSize) > 0
                    && laterFigures.All(figures.ContainsKey)))
        {
            if (DateTime.UtcNow > nextCollect)
            {
                GC.Collect(2, GCCollectionMode.Forced, blocking: true);
                nextCollect = DateTime.UtcNow.AddSeconds(1);
            }
            // Each read waits at most five seconds. A name that arrives again overwrites its
            // earlier value, so the asserts see the latest figure.
            var line = await reader.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(5));
            var parts = line!.Split(' ');
            figures[parts[0]] = double.Parse(parts[1], CultureInfo.InvariantCulture);
        }
        await host.StopAsync();
        carbon.Stop();

        Assert.True(figures[heapSize] > 0);
        Assert.True(figures["Test.Development.System.Memory.AllocatedPhysicalMemory"] > 0);
        Assert.True(figures["Test.Development.System.Threads.Pool.PoolSize"] > 0);
        Assert.Contains(figures.Keys, k => k.StartsWith("Test.Development.System.") && k.EndsWith(".Induced.Generation-2.GC.Collect"));
    }
}
