/*
 * Creates synchronous and asynchronous metrics pipe clients.
 */
using Kontur.Metrika.Api.Producer;


namespace TelnoVik.Talk.Metrics;

public interface IMetricsClientFactory
{
    IMetrikaPipeSyncClient CreateSyncClient();
    IMetrikaPipeClient CreateAsyncClient();
}
