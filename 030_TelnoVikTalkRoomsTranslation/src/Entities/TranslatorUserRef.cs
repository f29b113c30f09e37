/*
 * Identifies a translator either by a required user id or anonymously by an id and display name,
 * with private constructors reachable only through the two factory methods.
 */
using System;

namespace TelnoVik.Talk.Rooms.Translation.Entities;

public record TranslatorUserRef
{
    private TranslatorUserRef(string? userId)
    {
        // Null, empty or whitespace ids throw, so a non-anonymous reference always carries a real
        // user id.
        if (string.IsNullOrWhiteSpace(userId))
            throw new ArgumentException(nameof(userId));
        UserId = userId;
    }

    /// <summary>
    /// No checks here; UserId stays null, which is what makes IsAnonymous true.
    /// </summary>
    private TranslatorUserRef(string? anonymousId, string anonymousName)
    {
        AnonymousId = anonymousId;
        AnonymousName = anonymousName;
    }

    /// <summary>
    /// True only for references built by CreateAnonymousRef, since the other constructor rejects
    /// empty ids.
    /// </summary>
    public bool IsAnonymous => string.IsNullOrEmpty(UserId);
    public string? AnonymousId { get; private set; }
    /// <summary>
    /// Unlike the other properties, the name can be changed after creation.
    /// </summary>
    public string? AnonymousName { get; set; }

    public string? UserId { get; private set; }

    public static TranslatorUserRef Create(string userId)
    {
        return new TranslatorUserRef(userId);
    }

    public static TranslatorUserRef CreateAnonymousRef(string anonymousId, string anonymousName)
    {
        return new TranslatorUserRef(anonymousId, anonymousName);
    }
}
