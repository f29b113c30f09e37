/*
 * Refers to a channel user; a null UserKey marks them anonymous.
 */
namespace TelnoVik.Talk.Rooms.Entities.ChatChannels;

public record ChatChannelUserRef(string? UserKey, string? AnonymousId, string? AnonymousName)
{
    public bool IsAnonymous() => UserKey == null;
}
