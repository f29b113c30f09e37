/*
 * Background service that, once a minute until the host stops, sends the number of sockets
 * registered in WsConnectionManager as a "Connected" number metric under the configured prefix.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.WebSockets;

public class WsConnectionsMetricSender : BackgroundService
{
    public WsConnectionsMetricSender(
        string metricPrefix,
        WsConnectionManager connectionManager,
        ITelemetryMetricsService metricsService,
        ILogger<WsConnectionsMetricSender> logger)
    {
        _metricPrefix = metricPrefix;
        _connectionManager = connectionManager;
        _metricsService = metricsService;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var sendMetricTimer = new PeriodicTimer(_sendMetricInterval);
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                // The first value is sent only after the first full minute. Stopping cancels this
                // wait, which ends the loop through the empty OperationCanceledException handler.
                await sendMetricTimer.WaitForNextTickAsync(stoppingToken);
                _metricsService.Send(
                    TelemetryMetric.Create(_metricPrefix, "Connected", _connectionManager.Count, TelemetryMetricType.Number)
                );
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            // Any other error is logged and ends the loop, so no further metrics are sent.
            _logger.LogError(ex, "Произошла непредвиденная ошибка");
        }
    }

    private readonly string _metricPrefix;
    private readonly WsConnectionManager _connectionManager;
    private readonly ITelemetryMetricsService _metricsService;
    private readonly ILogger<WsConnectionsMetricSender> _logger;
    private readonly TimeSpan _sendMetricInterval = TimeSpan.FromMinutes(1);
}
