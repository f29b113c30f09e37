/*
 * Forwards presence activity to the event bus through IEventBusApiClient.PostStateUpdate.
 * SendStatusChange wraps one user's presence event in a single PresenceStatus state update.
 * SendHeartbeat splits a heartbeat that covers many users into one PresenceHeartbeat update per
 * domain and posts all of them in one call. When the answer is not successful, both methods log a
 * warning with the status code and message and return without raising an error.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Talk.Platform.EventBus.Api.Client;
using Talk.Platform.EventBus.Api.Models;
using Talk.Platform.EventBus.Api.Models.Presence;

namespace TelnoVik.Talk.EventBus.Client
{
    /// <summary>
    /// Posts each presence change or heartbeat to the event bus as a one-item state update; a failed answer is
    /// logged, not thrown.
    /// </summary>
    public class PresenceEventSender : IPresenceEventSender
    {
        public PresenceEventSender(IEventBusApiClient eventBusApiClient, ILogger<PresenceEventSender> logger)
        {
            _eventBusApiClient = eventBusApiClient;
            _logger = logger;
        }

        /// <summary>
        /// deviceId and roomId default to null and go into the payload as they are, with roomId
        /// stored as RoomName. userKey appears only in the warning text and is not sent.
        /// </summary>
        public async Task SendStatusChange(string domainId, string userId, string userKey, PresenceEvent eventType, string? deviceId = null, string? roomId = null)
        {
            var response = await _eventBusApiClient.PostStateUpdate(
                               new List<StateUpdateRequest<PresenceStatusStateUpdatePayload>>
                               {
                                   new()
                                   {
                                       EventType = EventType.PresenceStatus,
                                       DomainId = domainId,
                                       UserId = userId,
                                       Payload = new PresenceStatusStateUpdatePayload { Event = eventType, DeviceId = deviceId, RoomName = roomId },
                                   },
                               });
            // Only the response's success flag is checked, and the request is not retried.
            if (!response.IsSuccessful)
                _logger.LogWarning("Не удалось отправить событие присутствия {presenceEvent} пользователя {userKey} в EventBus: {statusCode} {statusMessage}",
                                   eventType, userKey, response.StatusCode, response.StatusMessage);
        }

        public async Task SendHeartbeat(PresenceHeartbeatStateUpdatePayload payload)
        {
            // One request a domain: the heartbeat of several users goes to the state of each user's domain.
            var requests = new List<StateUpdateRequest<PresenceHeartbeatStateUpdatePayload>>();
            // Users are grouped by each value's DomainId and keep their original dictionary keys.
            // For example, three users in domains A, A and B give two requests: A with two users
            // and B with one.
            foreach (var domainUsers in payload.Users.GroupBy(u => u.Value.DomainId))
                requests.Add(new StateUpdateRequest<PresenceHeartbeatStateUpdatePayload>
                {
                    EventType = EventType.PresenceHeartbeat,
                    DomainId = domainUsers.Key,
                    Payload = new PresenceHeartbeatStateUpdatePayload { Users = domainUsers.ToDictionary(u => u.Key, u => u.Value) },
                });
            // An empty Users dictionary gives no groups, so nothing is posted.
            if (requests.Count == 0)
                return;
            var response = await _eventBusApiClient.PostStateUpdate(requests);
            // The logged count is the total across all domains, because a single call carries all
            // of them.
            if (!response.IsSuccessful)
                _logger.LogWarning("Не удалось отправить heartbeat присутствия в EventBus: {statusCode} {statusMessage}, count={count}",
                                   response.StatusCode, response.StatusMessage, payload.Users.Count);
        }

        private readonly IEventBusApiClient _eventBusApiClient;
        private readonly ILogger<PresenceEventSender> _logger;
    }
}
