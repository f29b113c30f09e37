/*
 * Creates metrics pipe clients for the configured Endpoint, each sharing one logger scoped to the
 * pipe client type and an 18-second timeout. The sync client comes from a static factory method
 * and the async one from a builder. Every call makes a new client.
 */
using Kontur.Metrika.Api.Producer;

using TelnoVik.Talk.Metrics.Configuration;

using Vostok.Logging.Abstractions;


namespace TelnoVik.Talk.Metrics;

internal class MetricsClientFactory : IMetricsClientFactory
{
    public MetricsClientFactory(MetricsConfiguration metricsConfiguration,
                                ILog                 metricsClientLogger)
    {
        _metricsConfiguration = metricsConfiguration;
        _metricsClientLogger  = metricsClientLogger.ForContext<MetrikaPipeClient>();
    }

    public IMetrikaPipeSyncClient CreateSyncClient()
    {
        // new Uri throws if Endpoint is null or not a valid absolute URI, so a bad setting
        // surfaces when a client is created.
        return MetrikaPipeClient.CreateSyncClientByEndPoint(uri: new Uri(_metricsConfiguration.Endpoint),
                                                            timeout: _timeOutMs,
                                                            logger: _metricsClientLogger);
    }

    public IMetrikaPipeClient CreateAsyncClient()
    {
        return MetrikaPipeClient.StartBuilder(logger: _metricsClientLogger)
                                .WithEndpoint(new Uri(_metricsConfiguration.Endpoint))
                                .WithTimeout(_timeOutMs)
                                .Build();
    }

    private readonly MetricsConfiguration _metricsConfiguration;
    private readonly ILog                 _metricsClientLogger;
    /// <summary>
    /// 18000 ms is 18 seconds, and despite the field name the value is a TimeSpan.
    /// </summary>
    private readonly TimeSpan             _timeOutMs = TimeSpan.FromMilliseconds(18000);
}
