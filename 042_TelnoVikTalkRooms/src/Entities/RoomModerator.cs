/*
 * Moderator reference that points to either a registered user by UserKey or an anonymous
 * participant by AnonymousId and display name. The factory methods go through the private
 * constructor, which rejects a moderator with neither key nor id. Equality and hashing use UserKey
 * and AnonymousId but ignore AnonymousName, and Room's moderator list operations rely on this.
 */
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Rooms.Entities;

public class RoomModerator
{
    /// <summary>
    /// Bypasses the constructor check, leaving all three properties null.
    /// </summary>
    internal RoomModerator()
    {
    }

    private RoomModerator(string? userKey, string? anonymousId, string? anonymousName)
    {
        // Throws only when both values are null or empty; the exception names userKey even if the
        // anonymous id is what is missing.
        if (string.IsNullOrEmpty(userKey) && string.IsNullOrEmpty(anonymousId))
            throw new ArgumentNullException(nameof(userKey), "Не указаны аттрибуты ссылки на модератора");
        UserKey = userKey;
        AnonymousId = anonymousId;
        AnonymousName = anonymousName;
    }

    public string? UserKey { get; private set; }
    public string? AnonymousId { get; private set; }
    public string? AnonymousName { get; internal set; }

    /// <summary>
    /// Decided by AnonymousId alone, so a moderator with both values set counts as anonymous. The
    /// attributes tell the compiler which property is non-null for each result.
    /// </summary>
    [MemberNotNullWhen(true, nameof(AnonymousId))]
    [MemberNotNullWhen(false, nameof(UserKey))]
    public bool IsAnonymous => AnonymousId != null;

    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj is not RoomModerator other)
            return false;

        // Two anonymous moderators with the same id but different names are equal.
        return UserKey == other.UserKey &&
               AnonymousId == other.AnonymousId;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(UserKey, AnonymousId);
    }

    public override string ToString()
    {
        // For example, a user with key u1 prints as Moderator:User:u1.
        if (!IsAnonymous)
            return "Moderator:User:" + UserKey;

        return "Moderator:Anonymous:" + AnonymousId;
    }

    /// <summary>
    /// Skips the constructor check, so the key can become null. Changing it also changes equality
    /// and the hash code, so the moderator must not be inside a hashed collection when this is
    /// called.
    /// </summary>
    public void ChangeUserKey(string? userKey)
    {
        UserKey = userKey;
    }

    public static RoomModerator CreateByUserKey(string userKey)
    {
        return new RoomModerator(userKey, null, null);
    }

    public static RoomModerator CreateByAnonymous(string anonymousId, string anonymousName)
    {
        return new RoomModerator(null, anonymousId, anonymousName);
    }
}
