/*
 * Value-equal pair of a domain id and a key that names a user.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public readonly record struct RegisteredUserKey(string DomainId, string Key);
}
