/*
 * Turns a stored SipGatewayTask into the parameters needed to start a gateway call. It works in a
 * fixed order. First it builds a sign-in token request, then looks up the callee, then issues the
 * token. Next it makes sure the domain has a public address, loads the room and builds the room
 * URL. The sign-in token key travels separately in StartSipGatewayParams and is not placed in the
 * URL. Generic task handling comes from the BroadcastingTasksService base.
 */
using Backyard.Data;

using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.HostPool;
using TelnoVik.Talk.Broadcasting.Tasks.Services;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Rooms.Services;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;

public class SipGatewayTasksService : BroadcastingTasksService<SipGatewayTask>, ISipGatewayTasksService
{
    private readonly IUserDomainsService _domains;
    private readonly IRoomsService _rooms;
    private readonly ISignInTokenService _signInTokens;
    private readonly IUsersService _users;

    public SipGatewayTasksService(
        ISignInTokenService signInTokens,
        IUserDomainsService domains,
        IRoomsService rooms,
        IUsersService users,
        ISipGatewayTasksRepository repository,
        IBroadcastingTaskBooster booster,
        ITelemetryMetricsService metricsService,
        ISendBroadcastingTaskHistory taskHistory,
        IBroadcastingHostPoolService poolService,
        ILogger<SipGatewayTasksService> logger)
        : base(repository, booster, metricsService, taskHistory, poolService, logger)
    {
        _signInTokens = signInTokens;
        _domains = domains;
        _rooms = rooms;
        _users = users;
    }

    /// <summary>
    /// Each call issues a new sign-in token, so calling it twice for one task yields two tokens.
    /// The token argument is not passed to any of the awaited services.
    /// </summary>
    public async Task<StartSipGatewayParams> CreateStartSipGatewayParams(SipGatewayTask task, CancellationToken token = default)
    {
        // With no callee, the anonymous token is named after the cleaned SIP number, limited to
        // the one room and valid until one day from now in UTC. With a callee, the token is bound
        // to that user and room for one day.
        var signInParams = task.Options.CalleeId == null
                               ? SignInToken.CreateForAnonymous(task.Options.DomainId, task.Options.SipNumber, IdGenerator.Generate(6), [task.Options.ConferenceRoom.RoomName], DateTime.UtcNow.AddDays(1))
                               : SignInToken.Create(
                   task.Options.DomainId,
                   task.Options.ConferenceRoom.RoomName,
                   UserRef.Create(task.Options.CalleeId),
                   TimeSpan.FromDays(1),
                   false);

        // The user is loaded only to supply calleeKey. If no user comes back, calleeUser?.Key is
        // null and calleeKey is left out.
        User? calleeUser = task.Options.CalleeId != null
                               ? await _users.GetById(task.Options.CalleeId)
                               : null;

        var signInToken = await _signInTokens.EmitNew(signInParams);

        var userDomainAddress = await _domains.EnsurePublicDomainAddress(task.Options.DomainId);

        // A missing room does not stop the call. room?.PinCode is then null and no pinCode is
        // added.
        var room = await _rooms.GetByName(task.Options.DomainId, task.Options.ConferenceRoom.RoomName);
        var sipGatewayUrl = BuildSipGatewayUrl(userDomainAddress.Url,
                                               task.Options.ConferenceRoom,
                                               room?.PinCode,
                                               task.Options.IsVideoCall,
                                               calleeUser?.Key,
                                               task.Options.TicketId,
                                               task.Options.SipHost);

        return new StartSipGatewayParams(
            sipGatewayUrl,
            task.Options.SipNumber,
            task.Options.SipGatewayAddress,
            task.Options.SipDomain,
            task.Options.SipUsername,
            task.Options.SipPassword,
            task.Options.SipRegistrar,
            task.Options.IsVideoCall,
            task.Options.MaxCallDuration,
            task.Options.SipOutboundProxy,
            task.Options.SipAuthName,
            task.Options.DisableTcp,
            task.Options.DisableSrtp,
            task.Options.OutgoingPort,
            signInToken.Key);
    }

    /// <summary>
    /// Starts from the base URL for the domain and room, then appends query values. sipGw=1 is
    /// always present, and each other value is added only when it applies. For example, an audio
    /// call with pin 1234 and nothing else gives "?sipGw=1&amp;sipGwAudio=1&amp;pinCode=1234".
    /// </summary>
    private static string BuildSipGatewayUrl(
        string domainAddress,
        ConferenceRoom conferenceRoom,
        string? roomPinCode,
        bool isVideoCall,
        string? calleeUserKey,
        string? ticketId,
        HostAddress? sipHost)
    {
        var builder = CreateUriBuilder(domainAddress, conferenceRoom);

        var queries = new List<KeyValuePair<string, string>> {new ("sipGw", "1")};

        // A video call adds no flag, so only audio calls carry sipGwAudio=1.
        if (!isVideoCall)
            queries.Add(new KeyValuePair<string, string>("sipGwAudio", "1"));

        // Empty and null strings are both skipped, so no key is ever added with an empty value.
        if (!string.IsNullOrEmpty(roomPinCode))
            queries.Add(new KeyValuePair<string, string>("pinCode", roomPinCode));

        if (!string.IsNullOrEmpty(ticketId))
            queries.Add(new KeyValuePair<string, string>("ticketId", ticketId));

        if (!string.IsNullOrEmpty(calleeUserKey))
            queries.Add(new KeyValuePair<string, string>("calleeKey", calleeUserKey));

        // Host and port are added together or not at all.
        if (sipHost.HasValue)
        {
            queries.Add(new KeyValuePair<string, string>("sipGwHost", sipHost.Value.HostName));
            queries.Add(new KeyValuePair<string, string>("sipGwPort", sipHost.Value.Port.ToString()));
        }

        // AddQueryString URL-encodes each key and value. It appends them with "?" or "&",
        // depending on whether the base URL already has a query.
        return QueryHelpers.AddQueryString(builder.ToString(), queries);
    }
}
