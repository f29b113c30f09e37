/*
 * Describes a sender of presence events to the event bus. SendStatusChange reports one status
 * change for a user, optionally tied to a device or a room. SendHeartbeat forwards a ready-made
 * heartbeat payload. Both return tasks, so callers can await the send.
 */
using System.Threading.Tasks;

using JetBrains.Annotations;

using Talk.Platform.EventBus.Api.Models.Presence;

namespace TelnoVik.Talk.EventBus.Client
{
    [PublicAPI]
    public interface IPresenceEventSender
    {
        /// <param name="domainId">Домен</param>
        /// <param name="userId">Идентификатор пользователя в Talk</param>
        /// <param name="userKey">Ключ пользователя в Graylog (логин+domainId)</param>
        Task SendStatusChange(string domainId,
                              string userId,
                              string userKey,
                              PresenceEvent eventType,
                              string? deviceId = null,
                              string? roomId = null);

        Task SendHeartbeat(PresenceHeartbeatStateUpdatePayload payload);
    }
}
