/*
 * Source of a domain's authority; OidcClaimsMap reads portal_user_id for passport authorities.
 */
namespace TelnoVik.Talk.UserDomains.Domain {
public enum UserDomainAuthorityType {
Unknown = 0,
Default = 1,
Passport = 2,
External = 3
} }
