/*
 * Immutable value key combining domain, room name, user key and anonymous id.
 */
namespace TelnoVik.Talk.Rooms.Online
{
    public readonly record struct RoomOnlineMemberKey(string DomainId, string RoomName, string UserKey, string AnonymousId);
}
