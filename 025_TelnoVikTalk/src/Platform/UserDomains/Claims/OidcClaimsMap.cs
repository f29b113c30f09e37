/*
 * Turns a set of identity-provider claims into an OidcUserInfo. Each string property holds the
 * claim type to read for one user field. MapToUserInfo first builds a lookup keyed by claim type.
 * Names missing from their own claims are filled from the parts of the full name. The call throws
 * when the key claim is missing. UpdateClaim lets callers set one configured claim type, chosen by
 * an OidcClaimType value.
 */
using System.Security.Claims;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Platform.UserDomains.Claims
{
    public class OidcClaimsMap
    {
        /// <summary>
        /// Read only when the authority is a passport authority; otherwise the portal user id stays
        /// null.
        /// </summary>
        private const string PortalUserIdClaim = "portal_user_id";
        /// <summary>
        /// Fixed claim type, read whatever the configured names are, and passed on as the identity
        /// provider source.
        /// </summary>
        private const string IdpClaimName = "idp";

        /// <summary>
        /// Claim type of the full name. Its value is also split on spaces to fill first name,
        /// surname and patronymic when their own claims are absent.
        /// </summary>
        public string Name { get; set; }

        public string Email { get; set; }

        public string Picture { get; set; }

        /// <summary>
        /// Claim type whose value is mandatory. That value is also the fallback login.
        /// </summary>
        public string Key { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Patronymic { get; set; }

        public string Department { get; set; }

        public string Login { get; set; }

        public string ProfileUrl { get; set; }

        public string Post { get; set; }

        public string Phone { get; set; }

        public string InnerPhone { get; set; }

        public string TownPhone { get; set; }

        public OidcUserInfo MapToUserInfo(
            IEnumerable<Claim> claims,
            UserDomainAuthorityType authorityType)
        {
            // DistinctBy keeps the first claim of each type, so repeated claim types cannot make
            // ToDictionary throw; later values of that type are ignored.
            var claimsMap = claims
                            .DistinctBy(p => p.Type)
                            .ToDictionary(g => g.Type, g => g.Value);
            var fullName = GetClaim(claimsMap, Name, "");
            // The split gives surname first. For "A B C" it yields surname A, first name B and
            // patronymic C. For "A B" there is no patronymic. An empty or blank name gives an
            // empty array, so every fallback is empty.
            var parts = string.IsNullOrWhiteSpace(fullName) ? [] : fullName.Split(' ');
            // A one-word name goes to the first name. For "A" the first name is A and the surname
            // is empty.
            var defaultFirstSecond = parts.Length == 1 ? parts[0] : string.Empty;
            // A configured claim that is present wins over the split part, even when its value is
            // empty.
            var firstName = GetClaim(claimsMap, Firstname, parts.Length > 1 ? parts[1] : defaultFirstSecond);
            var surname = GetClaim(claimsMap, Surname, parts.Length > 1 ? parts[0] : string.Empty);
            var patronymic = GetClaim(claimsMap, Patronymic, parts.Length > 2 ? parts[2] : string.Empty);
            var key = GetClaim(claimsMap, Key);

            // Both null and empty key values are rejected. The exception carries the configured
            // key name and the claim types that were received.
            if (string.IsNullOrEmpty(key))
                throw new OidcRequriedKeyException(Key, claimsMap.Keys);

            var portalUserId = authorityType.IsPassportAuthority()
                                   ? GetClaim(claimsMap, PortalUserIdClaim)
                                   : null;

            // Unlike fullName, the name passed here defaults to null when absent. Login falls back
            // to the key when its claim is unset or missing.
            return OidcUserInfo.Create(
                key: key,
                email: GetClaim(claimsMap, Email),
                picture: GetClaim(claimsMap, Picture),
                name: GetClaim(claimsMap, Name),
                login: GetClaim(claimsMap, Login, key),
                profileUrl: GetClaim(claimsMap, ProfileUrl),
                firstname: firstName,
                surname: surname,
                patronymic: patronymic,
                department: GetClaim(claimsMap, Department),
                post: GetClaim(claimsMap, Post),
                phone: GetClaim(claimsMap, Phone),
                innerPhone: GetClaim(claimsMap, InnerPhone),
                townPhone: GetClaim(claimsMap, TownPhone),
                portalUserId: portalUserId,
                identityProviderSource: GetClaim(claimsMap, IdpClaimName));
        }

        /// <summary>
        /// Returns defaultValue when no claim type is configured or no claim of that type exists. A
        /// present claim with an empty value is returned as is.
        /// </summary>
        private string GetClaim(IDictionary<string, string> claimsMap, string claimName, string defaultValue = null)
        {
            if (string.IsNullOrEmpty(claimName))
                return defaultValue;

            return claimsMap.TryGetValue(claimName, out var claim)
                       ? claim
                       : defaultValue;
        }
    }

    public enum OidcClaimType
    {
        Name,
        Email,
        Picture,
        Key,
        FirstName,
        Surname,
        Patronymic,
        Login,
        ProfileUrl,
        Post,
        Phone,
        InnerPhone,
        TownPhone
    }

    public static class OidcClaimsMapExtensions
    {
        /// <summary>
        /// Sets the configured claim type for one field. Department has no OidcClaimType member, so
        /// it cannot be set through here.
        /// </summary>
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
                    // Reached only for values outside the declared members, such as an integer
                    // cast to OidcClaimType.
                    throw new BadRequestException($"Недопустимый claim {claimType}");
            }
        }
    }
}
