// Stand-in for Backyard's Graphite telemetry client (not served by any registry): writes each metric as a carbon
// plaintext line "<path>[;tag=value...] <value> <unix seconds>" over TCP to the configured host. Path:
// [Prefix.]Environment.MetricPrefix[.path tags].Key. Lines are queued and sent by a background loop, so a
// metric call never blocks or throws; while the host is unreachable lines are dropped.
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading.Channels;
using Microsoft.Extensions.Options;

namespace Backyard.Telemetry.Graphite;

internal sealed class GraphiteTelemetryClient : ITelemetryClient, IDisposable
{
    private readonly GraphiteTelemetryConfiguration _configuration;
    private readonly Channel<string> _lines = Channel.CreateBounded<string>(new BoundedChannelOptions(10000) { FullMode = BoundedChannelFullMode.DropOldest });
    private readonly CancellationTokenSource _stop = new();
    private readonly Task _sender;

    public GraphiteTelemetryClient(IOptions<GraphiteTelemetryConfiguration> configuration)
    {
        _configuration = configuration.Value;
        _sender = string.IsNullOrEmpty(_configuration.Host) ? Task.CompletedTask : Task.Run(SendLoop);
    }

    public void Send(Metric metric)
    {
        if (string.IsNullOrEmpty(_configuration.Host))
            return;
        _lines.Writer.TryWrite(Format(metric));
    }

    private string Format(Metric metric)
    {
        var path = new List<string>();
        if (!string.IsNullOrEmpty(_configuration.Prefix))
            path.Add(_configuration.Prefix);
        path.Add(_configuration.Environment.ToString());
        if (!string.IsNullOrEmpty(metric.MetricPrefix))
            path.Add(metric.MetricPrefix);
        var tags = new StringBuilder();
        foreach (var tag in metric.Tags ?? [])
        {
            if (tag.UseInPath)
                path.Add(tag.Value);
            else
                tags.Append(';').Append(Clean(tag.Key)).Append('=').Append(Clean(tag.Value));
        }
        path.Add(metric.Key);

        var value = metric.Type == MetricType.Decrement ? -metric.Value : metric.Value;
        return string.Join(".", path.Select(Clean)) + tags + " "
               + value.ToString("R", CultureInfo.InvariantCulture) + " "
               + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "\n";
    }

    private static string Clean(string segment) => (segment ?? "none").Replace(' ', '_').Replace(';', '_').Replace('=', '_');

    private async Task SendLoop()
    {
        TcpClient tcp = null;
        try
        {
            while (await _lines.Reader.WaitToReadAsync(_stop.Token))
            {
                try
                {
                    if (tcp == null)
                    {
                        tcp = new TcpClient();
                        await tcp.ConnectAsync(_configuration.Host, _configuration.Port, _stop.Token);
                    }
                    var stream = tcp.GetStream();
                    while (_lines.Reader.TryRead(out var line))
                        await stream.WriteAsync(Encoding.UTF8.GetBytes(line), _stop.Token);
                    await stream.FlushAsync(_stop.Token);
                }
                catch (Exception e) when (e is SocketException or IOException)
                {
                    tcp?.Dispose();
                    tcp = null;
                    while (_lines.Reader.TryRead(out _))
                    {
                    }
                    await Task.Delay(TimeSpan.FromSeconds(1), _stop.Token);
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            tcp?.Dispose();
        }
    }

    public void Dispose()
    {
        _lines.Writer.TryComplete();
        _stop.CancelAfter(TimeSpan.FromSeconds(2));
        try
        {
            _sender.Wait(TimeSpan.FromSeconds(3));
        }
        catch (AggregateException)
        {
        }
        _stop.Dispose();
    }
}
