/*
 * Contract for objects that expose their claims as a name-to-value dictionary.
 */
namespace TelnoVik.Talk.Jwt;

public interface IJwtClaim
{
    Dictionary<string, object?> ToDictionary();
}
