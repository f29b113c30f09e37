/*
 * Sends metrics on a System.Threading.Timer. Start fires the first send immediately and then
 * repeats every period, which defaults to one minute. Each tick pulls a fresh array from the
 * delegate and passes it to the metrics service. Exceptions are logged inside the callback instead
 * of escaping on the timer thread.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.TelemetryMetrics;

public class PeriodicalMetricsSender
{
    private readonly ITelemetryMetricsService _metricsService;
    private readonly ILogger<PeriodicalMetricsSender> _logger;
    private readonly Func<TelemetryMetric[]> _getMetrics;
    private Timer? _timer;

    public PeriodicalMetricsSender(ITelemetryMetricsService metricsService,
                                   ILogger<PeriodicalMetricsSender> logger,
                                   Func<TelemetryMetric[]> getMetrics)
    {
        _metricsService = metricsService;
        _logger = logger;
        _getMetrics = getMetrics;
    }

    public void Start(TimeSpan? period = null)
    {
        // A zero due time makes the first send happen right away, unlike the hosted version, which
        // waits one interval.
        _timer = new Timer(SendMetrics, null, TimeSpan.Zero, period ?? TimeSpan.FromMinutes(1));
    }

    public async Task StopAsync()
    {
        // Start must be called first; if it was not, _timer is null and this throws
        // NullReferenceException.
        await _timer!.DisposeAsync();
    }

    private void SendMetrics(object? state)
    {
        try
        {
            _metricsService.Send(_getMetrics.Invoke());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }
    }
}
