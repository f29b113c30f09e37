/*
 * Holds a room's chat-channel settings; HasUser matches a reference against each allowed user's
 * UserKey or AnonymousId, returning false when the list is null.
 */
using System.Linq;

using JetBrains.Annotations;

namespace TelnoVik.Talk.Rooms.Entities.ChatChannels;

public record ChatChannelRoomsSettings(
    bool Enabled = true,
    ChatChannelUserRef[]? AllowedUsers = null)
{
    [Pure]
    public bool HasUser(string userRef) => AllowedUsers?.Any(user => user.UserKey == userRef || user.AnonymousId == userRef) ?? false;
}
