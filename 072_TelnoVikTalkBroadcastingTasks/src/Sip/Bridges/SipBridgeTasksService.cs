/*
 * Prepares start parameters for a SIP bridge task, on top of the shared task lifecycle in
 * BroadcastingTasksService. CreateStartSipBridgeParams issues a one-day sign-in token for the
 * task's user or anonymous caller and resolves the domain's public address. It builds the room URL
 * with SIP gateway query parameters through BuildIncomingSipUrl and packs everything into
 * StartSipBridgeParams.
 */
using System.Linq.Expressions;
using System.Web;

using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.HostPool;
using TelnoVik.Talk.Broadcasting.Tasks.Services;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;

public class SipBridgeTasksService : BroadcastingTasksService<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask>, ISipBridgeTasksService
{
    private readonly IUserDomainsService _domains;
    private readonly ISignInTokenService _signInTokens;

    public SipBridgeTasksService(
        ISignInTokenService signInTokens,
        IUserDomainsService domains,
        ISipBridgeTasksRepository repository,
        IBroadcastingTaskBooster booster,
        ITelemetryMetricsService metricsService,
        ISendBroadcastingTaskHistory taskHistory,
        IBroadcastingHostPoolService poolService,
        ILogger<SipBridgeTasksService> logger)
        : base(repository, booster, metricsService, taskHistory, poolService, logger)
    {
        _signInTokens = signInTokens;
        _domains = domains;
    }

    public async Task<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.StartSipBridgeParams> CreateStartSipBridgeParams(global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask task, CancellationToken token = default)
    {
        // A missing or empty SipContact is shown as "Sip"; the same name goes into the anonymous
        // token and the start parameters.
        var displayName = string.IsNullOrEmpty(task.Options.SipContact) ? "Sip" : task.Options.SipContact;

        // Without a UserId the token is anonymous, tied to AnonymousId, limited to this room and
        // expires one day from now. With a UserId it is a user token for the room, valid for one
        // day.
        var tokenWithReadAccess = string.IsNullOrEmpty(task.Options.UserId)
            ? SignInToken.CreateForAnonymous(task.Options.DomainId, displayName, task.Options.AnonymousId, [task.Options.ConferenceRoom.RoomName], DateTime.UtcNow.AddDays(1))
            : SignInToken.Create(task.Options.DomainId, task.Options.ConferenceRoom.RoomName, Platform.Users.Domain.UserRef.Create(task.Options.UserId), TimeSpan.FromDays(1), false);
        // Only the emitted token's Key leaves this method.
        var signInToken = await _signInTokens.EmitNew(tokenWithReadAccess);

        var domain = await _domains.EnsurePublicDomainAddress(task.Options.DomainId, false);
        // Fps reaches the URL only for video calls; audio calls pass null here.
        var sipBridgeUrl = BuildIncomingSipUrl(domain.Url, task.Options.ConferenceRoom, task.Options.Server, task.Options.PendingTicketId, task.Options.PinCode, task.Options.BridgeSessionId, task.Options.IsVideoCall, task.Options.IsVideoCall ? task.Options.Fps : null);

        var @params = new global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.StartSipBridgeParams(
            sipBridgeUrl,
            displayName,
            task.Options.Fps,
            task.Options.IsVideoCall,
            task.Options.MaxCallDuration,
            task.Options.DisplayResolution,
            signInToken.Key);

        return @params;
    }

    /// <summary>
    /// Appends the gateway parameters in a fixed order to the room URL from CreateUriBuilder. For
    /// example, an audio call with session s1, host gw, port 5060, pin 1234 and no ticket gives
    /// ?sipGwSessionId=s1&amp;sipGw=2&amp;sipGwHost=gw&amp;sipGwPort=5060&amp;sipGwAudio=1&amp;pinCode=1234.
    /// </summary>
    private static string BuildIncomingSipUrl(
        string domainAddress,
        ConferenceRoom conferenceRoom,
        HostAddress sipHost,
        string? pendingTicketId,
        string? pinCode,
        string sessionId,
        bool isVideoCall,
        int? fps)
    {
        var uriBuilder = CreateUriBuilder(domainAddress, conferenceRoom);
        var query = new List<KeyValuePair<string, string?>>
        {
            new("sipGwSessionId", sessionId),
            new("sipGw", "2"),
            new("sipGwHost", sipHost.HostName),
            new("sipGwPort", sipHost.Port.ToString()),
        };

        if (!isVideoCall)
        {
            query.Add(new("sipGwAudio", "1"));
        }

        if (fps.HasValue)
        {
            query.Add(new("sipGwFps", fps.Value.ToString()!));
        }

        if (!string.IsNullOrEmpty(pinCode))
        {
            // nameof yields the parameter name, so renaming pinCode or pendingTicketId changes the
            // query key.
            query.Add(new(nameof(pinCode), pinCode));
        }

        if (!string.IsNullOrEmpty(pendingTicketId))
        {
            query.Add(new(nameof(pendingTicketId), pendingTicketId));
        }

        return QueryHelpers.AddQueryString(uriBuilder.ToString(), query);
    }
}
