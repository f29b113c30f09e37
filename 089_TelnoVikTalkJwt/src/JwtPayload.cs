/*
 * Holds a token's standard registered claims and flattens them, together with any extra claims,
 * into an immutable map keyed by the short JWT claim names.
 */
using System.Collections.Immutable;

namespace TelnoVik.Talk.Jwt;

public record JwtPayload(
    string Issuer,
    string Audience,
    string Subject,
    DateTimeOffset IssuedAt,
    DateTimeOffset? ExpirationTime,
    Dictionary<string, object?>? AdditionalClaims = null)
{
    public string Issuer { get; init; } = Issuer;
    public string Audience { get; init; } = Audience;
    public string Subject { get; init; } = Subject;
    public DateTimeOffset IssuedAt { get; init; } = IssuedAt;
    public DateTimeOffset? ExpirationTime { get; init; } = ExpirationTime;
    public Dictionary<string, object?>? AdditionalClaims { get; init; } = AdditionalClaims;

    /// <summary>
    /// Generated once per instance, so repeated ToImmutableDictionary calls return the same jti.
    /// </summary>
    public string JwtId { get; } = Guid.NewGuid().ToString();

    public ImmutableDictionary<string, object?> ToImmutableDictionary()
    {
        // Times become Unix seconds: an IssuedAt sixty seconds after the Unix epoch gives iat 60.
        var requiredDictionary = new Dictionary<string, object?>
        {
            { "sub", Subject },
            { "iat", IssuedAt.ToUnixTimeSeconds() },
            { "jti", JwtId },
            { "aud", Audience },
            { "iss", Issuer }
        };

        // exp is left out entirely when no expiration is set.
        if (ExpirationTime.HasValue)
        {
            requiredDictionary["exp"] = ExpirationTime.Value.ToUnixTimeSeconds();
        }

        // Union drops only pairs that are equal in both name and value; an extra claim that reuses
        // a standard name with a different value makes ToDictionary throw ArgumentException.
        if (AdditionalClaims != null)
            requiredDictionary = requiredDictionary.Union(AdditionalClaims)
                .ToDictionary(k => k.Key, v => v.Value);
        
        return requiredDictionary.ToImmutableDictionary();
    }
}
