/*
 * Refers to a session-hall participant either by a registered user id or by an anonymous id with
 * an optional display name. Instances come only through the two factory methods, which reject
 * blank ids.
 */
using System;

namespace TelnoVik.Talk.Rooms.Entities;

public class SessionHallUserRef
{
    private SessionHallUserRef(string userId)
    {
        // Whitespace-only ids are rejected as well as null or empty ones.
        if (string.IsNullOrWhiteSpace(userId))
            throw new ArgumentException(nameof(userId));

        UserId = userId;
    }

    private SessionHallUserRef(string anonymousId, string? anonymousName)
    {
        if (string.IsNullOrWhiteSpace(anonymousId))
            throw new ArgumentException(nameof(anonymousId));

        AnonymousId = anonymousId;
        AnonymousName = anonymousName;
    }

    public string? UserId { get; private set; }
    /// <summary>
    /// Derived from UserId alone, so a ref made by CreateAnonymousRef, whose UserId is null, always
    /// reports anonymous.
    /// </summary>
    public bool IsAnonymous => string.IsNullOrEmpty(UserId);

    public string? AnonymousId { get; private set; }
    /// <summary>
    /// The internal setter lets code in this assembly rename an anonymous participant after
    /// creation.
    /// </summary>
    public string? AnonymousName { get; internal set; }

    public static SessionHallUserRef Create(string userId) => new SessionHallUserRef(userId);

    public static SessionHallUserRef CreateAnonymousRef(string anonymousId, string? anonymousName) => new SessionHallUserRef(anonymousId, anonymousName);
}
