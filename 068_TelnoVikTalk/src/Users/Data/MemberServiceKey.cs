/*
 * A domain id and key pair. As a record it compares by value, so it can serve as a lookup key.
 */
namespace TelnoVik.Talk.Users.Data
{
    public record MemberServiceKey(string DomainId, string Key);
}
