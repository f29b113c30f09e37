/*
 * Points one OidcClaimsMap property at a different claim type, choosing the property by the
 * OidcClaimType value. The switch covers all thirteen enum members. A value cast from an unlisted
 * integer such as 13 reaches the default branch and raises a BadRequestException that names the
 * value. Department has no enum member, so this method cannot change it. A null value clears the
 * mapping, and GetClaim then uses its fallback.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.Claims
{
    public static class OidcClaimsMapExtensions
    {
        public static void UpdateClaim(this OidcClaimsMap claimsMap, OidcClaimType claimType, string value)
        {
            switch (claimType)
            {
                case OidcClaimType.Name:
                    claimsMap.Name = value;
                    break;
                case OidcClaimType.Email:
                    claimsMap.Email = value;
                    break;
                case OidcClaimType.Picture:
                    claimsMap.Picture = value;
                    break;
                case OidcClaimType.Key:
                    claimsMap.Key = value;
                    break;
                case OidcClaimType.FirstName:
                    claimsMap.Firstname = value;
                    break;
                case OidcClaimType.Surname:
                    claimsMap.Surname = value;
                    break;
                case OidcClaimType.Patronymic:
                    claimsMap.Patronymic = value;
                    break;
                case OidcClaimType.Login:
                    claimsMap.Login = value;
                    break;
                case OidcClaimType.ProfileUrl:
                    claimsMap.ProfileUrl = value;
                    break;
                case OidcClaimType.Post:
                    claimsMap.Post = value;
                    break;
                case OidcClaimType.Phone:
                    claimsMap.Phone = value;
                    break;
                case OidcClaimType.InnerPhone:
                    claimsMap.InnerPhone = value;
                    break;
                case OidcClaimType.TownPhone:
                    claimsMap.TownPhone = value;
                    break;
                default:
                    throw new BadRequestException($"Недопустимый claim {claimType}");
            }
        }
    }
}
