/*
 * Bundles a JWT payload, key and algorithm, each settable only during initialization.
 */
using TelnoVik.Talk.Jwt;
using TelnoVik.Talk.Jwt.Algorithms;

namespace TelnoVik.Talk.Resources.Events.Internal;

public class ResourceJwtTokenSettings
{
    /// <summary>
    /// The null! default only silences nullability warnings, so an unset payload stays null.
    /// </summary>
    public JwtPayload JwtPayload { get; init; } = null!;
    public string Key { get; init; } = null!;
    public JwtAlgorithms Algorithm { get; init; }
}
