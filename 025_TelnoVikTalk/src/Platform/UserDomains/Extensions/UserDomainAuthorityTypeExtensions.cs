/*
 * Readable checks for two authority types; any other UserDomainAuthorityType value makes both
 * return false.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class UserDomainAuthorityTypeExtensions
{
    public static bool IsDefaultAuthority(this UserDomainAuthorityType authorityType) => authorityType == UserDomainAuthorityType.Default;
    public static bool IsPassportAuthority(this UserDomainAuthorityType authorityType) => authorityType == UserDomainAuthorityType.Passport;
}
