/*
 * Lists the claim fields that UpdateClaim can retarget in an OidcClaimsMap; it has no Department
 * member.
 */
namespace TelnoVik.Talk.UserDomains.Claims
{
    public enum OidcClaimType
    {
        Name = 0,
        Email = 1,
        Picture = 2,
        Key = 3,
        FirstName = 4,
        Surname = 5,
        Patronymic = 6,
        Login = 7,
        ProfileUrl = 8,
        Post = 9,
        Phone = 10,
        InnerPhone = 11,
        TownPhone = 12
    }
}
