/*
 * Authentication kinds and authority kinds. For authority, Unknown is 0 and so the default value.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum UserDomainAuthType
    {
        OpenIdConnect = 1,
        None = 99
    }

    public enum UserDomainAuthorityType
    {
        Unknown = 0,
        Default = 1,
        Passport = 2,
        External = 3
    }
}
