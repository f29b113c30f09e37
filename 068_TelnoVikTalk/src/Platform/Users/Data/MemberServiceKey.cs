/*
 * Pairs a domain id with a member key in a record compared by value.
 */
namespace TelnoVik.Talk.Platform.Users.Data;

public record MemberServiceKey(string DomainId, string Key);
