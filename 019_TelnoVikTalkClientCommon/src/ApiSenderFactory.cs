/*
 * Builds ITalkApiSender instances over the injected HTTP client and logger factories. It returns
 * either a bare TalkApiSender or one wrapped in SenderThrottlingWrapper, which limits how many
 * calls run at once and how many wait in a queue.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Client.Common.Configuration;
using Vostok.Throttling.Config;

namespace TelnoVik.Talk.Client.Common;

public class ApiSenderFactory : IApiSenderFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IHttpClientFactory _httpClientFactory;

    public ApiSenderFactory(ILoggerFactory loggerFactory, IHttpClientFactory httpClientFactory)
    {
        _loggerFactory = loggerFactory;
        _httpClientFactory = httpClientFactory;
    }

    public ITalkApiSender Create()
    {
        return new TalkApiSender(_httpClientFactory, _loggerFactory.CreateLogger<TalkApiSender>());
    }

    /// <summary>
    /// Each call makes a separate wrapper with its own throttling provider, so senders from
    /// different calls never share capacity or queue slots. The limits apply only to calls made
    /// through that one returned sender.
    /// </summary>
    public ITalkApiSender CreateClientWithThrottling(int capacityPerCore, int queueLimit, TimeSpan? throttlingDeadline)
    {
        var apiSender = new TalkApiSender(_httpClientFactory, _loggerFactory.CreateLogger<TalkApiSender>());
        var throttlingEssentials = new ThrottlingEssentials
        {
            Enabled = true,
            CapacityLimitPerCore = capacityPerCore,
            QueueLimit = queueLimit
        };
        return new SenderThrottlingWrapper(_loggerFactory.CreateLogger<SenderThrottlingWrapper>(), apiSender, throttlingEssentials, throttlingDeadline);
    }
}
