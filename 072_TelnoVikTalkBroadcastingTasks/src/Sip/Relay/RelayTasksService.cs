/*
 * Turns a stored RelayTask into the parameters needed to start relaying a room. It first issues an
 * anonymous sign-in token, then makes sure the domain has a public address. It then builds the
 * room URL through the single relay server and logs it. The token key is returned beside the URL
 * rather than inside it.
 */
using Backyard.Data;

using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.HostPool;
using TelnoVik.Talk.Broadcasting.Tasks.Services;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;

public class RelayTasksService : BroadcastingTasksService<RelayTask>, IRelayTasksService
{
    private readonly IUserDomainsService _domains;
    private readonly ISignInTokenService _signInTokens;

    public RelayTasksService(
        ISignInTokenService signInTokens,
        IUserDomainsService domains,
        ILogger<RelayTasksService> logger,
        IRelayTasksRepository repository,
        IBroadcastingTaskBooster booster,
        ITelemetryMetricsService metricsService,
        IBroadcastingHostPoolService poolService,
        ISendBroadcastingTaskHistory taskHistory)
        : base(repository, booster, metricsService, taskHistory, poolService, logger)
    {
        _signInTokens = signInTokens;
        _domains = domains;
    }

    /// <summary>
    /// Each call issues a new token, so repeated calls for one task yield separate tokens.
    /// </summary>
    public async Task<StartRelayParams> CreateStartSipRelayParams(RelayTask task, CancellationToken token = default)
    {
        // The anonymous token is named after the relay key, limited to the one room and valid
        // until one day from now in UTC.
        var signInParams = SignInToken.CreateForAnonymous(
            task.Options.DomainId,
            task.Options.RelayKey,
            IdGenerator.Generate(6),
            [task.Options.ConferenceRoom.RoomName],
            DateTime.UtcNow.AddDays(1));

        var signInToken = await _signInTokens.EmitNew(signInParams);

        var domainUserAddress = await _domains.EnsurePublicDomainAddress(task.Options.DomainId);

        // Single() throws InvalidOperationException when RelayServers is empty or holds more than
        // one host.
        var relayHost = task.Options.RelayServers.Single();
        var relayUrl = BuildRelayUrl(domainUserAddress.Url, task.Options.ConferenceRoom, task.Options.RelayKey, relayHost);

        Logger.LogDebug("Url для подключения к трансляции {url}", relayUrl);

        return new StartRelayParams(relayUrl, task.Options.RelayKey, task.Options.DisplayResolution, signInToken.Key);
    }

    /// <summary>
    /// Always adds four query values, in this order: sipGw=2, the relay key as sipGwSessionId, and
    /// the host and port. For example, key "abc" with port 5060 gives
    /// "?sipGw=2&amp;sipGwSessionId=abc&amp;sipGwHost=…&amp;sipGwPort=5060".
    /// </summary>
    private static string BuildRelayUrl(string domainAddress, ConferenceRoom conferenceRoom, string relayKey, HostAddress sipHost)
    {
        var builder = CreateUriBuilder(domainAddress, conferenceRoom);

        var queries = new List<KeyValuePair<string, string>>
            {
                new ("sipGw", "2"), // Готовая ссылка через прокси
                new ("sipGwSessionId", relayKey),
                new ("sipGwHost", sipHost.HostName),
                new ("sipGwPort", sipHost.Port.ToString())
            };

        return QueryHelpers.AddQueryString(builder.ToString(), queries);
    }
}
