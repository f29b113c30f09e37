/*
 * Builds one string key per channel participant, keeping user and anonymous ids apart.
 */
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Extensions;

public static class ChatChannelParticipantExtensions
{
    public static string ToHashKey(this ChatChannelParticipant participant)
    {
        // The prefixes keep equal ids from colliding: id 42 gives user_42 for a user and
        // anonymous_42 for an anonymous participant.
        return participant.IsAnonymous()
                   ? $"anonymous_{participant.AnonymousId}"
                   : $"user_{participant.UserId}";
    }
}
