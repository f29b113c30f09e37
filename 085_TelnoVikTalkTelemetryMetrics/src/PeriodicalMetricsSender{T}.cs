/*
 * Hosted background service that sends metrics on a PeriodicTimer, one interval at a time,
 * defaulting to one minute. The first send happens only after the first interval elapses. Each
 * tick runs the delegate and sends its result synchronously, and failures are logged through
 * ILogger<T>. Stopping the host cancels the wait and ends the loop quietly.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.TelemetryMetrics;

public class PeriodicalMetricsSender<T> : BackgroundService
{
    public PeriodicalMetricsSender(ITelemetryMetricsService metricsService, ILogger<T> logger, Func<TelemetryMetric[]> getMetrics, TimeSpan? sendInterval = null)
    {
        _metricsService = metricsService;
        _logger = logger;
        _getMetrics = getMetrics;
        // _defaultSendInterval is already set here, because field initializers run before the
        // constructor body.
        _sendTimer = new PeriodicTimer(sendInterval ?? _defaultSendInterval);
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                // Cancellation makes this throw OperationCanceledException, which the catch below
                // swallows to end the loop.
                await _sendTimer.WaitForNextTickAsync(stoppingToken);
                SendMetrics();
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void SendMetrics()
    {
        try
        {
            _metricsService.Send(_getMetrics());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }
    }

    public override void Dispose()
    {
        _sendTimer.Dispose();
        base.Dispose();
    }

    private readonly ITelemetryMetricsService _metricsService;
    private readonly ILogger<T> _logger;
    private readonly Func<TelemetryMetric[]> _getMetrics;
    private readonly PeriodicTimer _sendTimer;
    private readonly TimeSpan _defaultSendInterval = TimeSpan.FromMinutes(1);
}
