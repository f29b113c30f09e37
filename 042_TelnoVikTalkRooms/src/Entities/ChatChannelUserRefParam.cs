/*
 * Record referring to a chat user by user key or, when UserKey is null, by anonymous id.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public record ChatChannelUserRefParam(string UserKey, string AnonymousId)
{
    public bool IsAnonymous()
    {
        return UserKey == null;
    }
}
