/*
 * Carries the signing key, optional header entries and the claim set that the generator passes to
 * the encoder; null Headers means starting from an empty header set.
 */
using System.Collections.Immutable;

namespace TelnoVik.Talk.Jwt.Configuration;

public record JwtTokenConfiguration(string Key, ImmutableDictionary<string, object>? Headers, ImmutableDictionary<string, object> Payload)
{
    public string Key { get; init; } = Key;
    public ImmutableDictionary<string, object>? Headers { get; init; } = Headers;
    public ImmutableDictionary<string, object> Payload { get; init; } = Payload;
}
