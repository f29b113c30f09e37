/*
 * Declares webhook sends for a user connecting to or disconnecting from a room, with identical
 * parameters.
 */
namespace TelnoVik.Talk.Rooms.Webhooks;

public interface IWebhooksRoomSender
{
    Task SendUserConnectedToRoomEvent(string roomName, string domainId, bool isAnonymous, string userKey, string anonymousId);

    Task SendUserDisconnectedFromRoomEvent(string roomName, string domainId, bool isAnonymous, string userKey, string anonymousId);
}
