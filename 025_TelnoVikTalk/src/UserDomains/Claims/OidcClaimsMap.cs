/*
 * Turns the claims from an OpenID Connect login into an OidcUserInfo. Each string property holds
 * the claim type to read for that user field, and a null or empty property means the field falls
 * back to its default. The key claim is required. The name parts come from dedicated claims if
 * configured, and otherwise from splitting the full name on spaces. The portal user id is read
 * only for passport authorities.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Exceptions;
using TelnoVik.Talk.UserDomains.Extensions;

namespace TelnoVik.Talk.UserDomains.Claims
{
    public class OidcClaimsMap
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Picture { get; set; }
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

        private const string PortalUserIdClaim = "portal_user_id";

        public OidcUserInfo MapToUserInfo(IEnumerable<Claim> claims, UserDomainAuthorityType authorityType)
        {
            // Only the first claim of each type is kept, so duplicate claim types cannot make
            // ToDictionary throw.
            var claimsMap = claims.DistinctBy(p => p.Type).ToDictionary(g => g.Type, g => g.Value);
            var name = GetClaim(claimsMap, Name, "");
            // For example "Ivanov Ivan Petrovich" splits into a surname, a first name and a
            // patronymic, in that order.
            var splitted = string.IsNullOrWhiteSpace(name) ? [] : name.Split(' ');
            // With a one-word name such as "Anna", this value only serves as the first-name
            // fallback, while the surname fallback stays empty.
            var surname = splitted.Length == 1 ? splitted[0] : string.Empty;
            var firstname = GetClaim(claimsMap, Firstname, splitted.Length > 1 ? splitted[1] : surname);
            var surnameValue = GetClaim(claimsMap, Surname, splitted.Length > 1 ? splitted[0] : string.Empty);
            var patronymicValue = GetClaim(claimsMap, Patronymic, splitted.Length > 2 ? splitted[2] : string.Empty);
            var key = GetClaim(claimsMap, Key);
            // The error carries the configured key claim type and every claim type that was
            // received.
            if (string.IsNullOrEmpty(key))
                throw new OidcRequriedKeyException(Key, claimsMap.Keys);

            var passportAuthority = authorityType.IsPassportAuthority()
                ? GetClaim(claimsMap, PortalUserIdClaim)
                : null;
            return OidcUserInfo.Create(
                key,
                GetClaim(claimsMap, Email),
                GetClaim(claimsMap, Picture),
                GetClaim(claimsMap, Name),
                GetClaim(claimsMap, Login, key),
                GetClaim(claimsMap, ProfileUrl),
                firstname,
                surnameValue,
                patronymicValue,
                GetClaim(claimsMap, Department),
                GetClaim(claimsMap, Post),
                GetClaim(claimsMap, Phone),
                GetClaim(claimsMap, InnerPhone),
                GetClaim(claimsMap, TownPhone),
                passportAuthority
                );
        }

        /// <summary>
        /// Returns the default both when no claim type is configured and when the claims lack that
        /// type.
        /// </summary>
        private string GetClaim(IDictionary<string, string> claimsMap, string claimName, string defaultValue = null)
        {
            return !string.IsNullOrEmpty(claimName) && claimsMap.TryGetValue(claimName, out var value)
                ? value
                : defaultValue;
        }
    }
}
