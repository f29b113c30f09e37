/*
 * Declares void enqueue calls for online, offline and room presence events, so callers cannot
 * await or observe delivery; the queued implementation sends them later in batches.
 */
using JetBrains.Annotations;

using Talk.Platform.EventBus.Api.Models.Presence;

namespace TelnoVik.Talk.EventBus.Client
{
    [PublicAPI]
    public interface IQueuedPresenceEventSender
    {
        void EnqueueOnline(string domainId, string userId, string deviceId);
        void EnqueueOffline(string domainId, string userId, string deviceId);
        void EnqueueRoomEvent(string domainId, string userId, PresenceEvent eventType, string roomName);
    }
}
