/*
 * Holds one configured claim type per profile field and turns an OIDC claim set into an
 * OidcUserInfo by looking each type up. Claims are reduced to one value per type. The full-name
 * claim is split to supply name parts that are not configured or absent. A missing key claim stops
 * the mapping. OidcClaimsMapExtensions changes one configured claim type at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Exceptions;

namespace TelnoVik.Talk.UserDomains
{
    public class OidcClaimsMap
    {
        /// <summary>
        /// Each property holds the claim type to read, not a user value; null or empty means that
        /// field is not looked up.
        /// </summary>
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

        public OidcUserInfo MapToUserInfo(IEnumerable<Claim> claims)
        {
            // DistinctBy keeps the first claim of each type, so a repeated type yields only its
            // first value, and ToDictionary never meets a duplicate key.
            var map = claims.DistinctBy(p => p.Type).ToDictionary(g => g.Type, g => g.Value);
            var fullName = GetClaim(map, Name, "");
            // The name is split on single spaces, so a double space produces an empty entry that
            // counts as a name part.
            var names = string.IsNullOrWhiteSpace(fullName) ? Array.Empty<string>() : fullName.Split(' ');

            // Example: "Ivanov Ivan Ivanovich" gives surname Ivanov, first name Ivan and
            // patronymic Ivanovich. A single word "Ivan" becomes the first name and leaves the
            // other parts empty. A configured and present claim overrides each fallback.
            var nameAndSurname = names.Length == 1 ? names[0] : string.Empty;
            var firstname = GetClaim(map, Firstname, names.Length > 1 ? names[1] : nameAndSurname);
            var surname = GetClaim(map, Surname, names.Length > 1 ? names[0] : string.Empty);
            var patronymic = GetClaim(map, Patronymic, names.Length > 2 ? names[2] : string.Empty);
            var key = GetClaim(map, Key);
            // A key is required; the exception receives the expected claim type and all claim
            // types received.
            if (string.IsNullOrEmpty(key))
                throw new OidcRequriedKeyException(Key, map.Keys);

            return OidcUserInfo.Create(
                key,
                GetClaim(map, Email),
                GetClaim(map, Picture),
                GetClaim(map, Name),
                GetClaim(map, Login, key),
                GetClaim(map, ProfileUrl),
                firstname,
                surname,
                patronymic,
                GetClaim(map, Department),
                GetClaim(map, Post),
                GetClaim(map, Phone),
                GetClaim(map, InnerPhone),
                GetClaim(map, TownPhone),
                null
            );
        }

        /// <summary>
        /// Returns defaultValue when the claim type is unset or the claim is absent; a present
        /// claim with an empty value is returned as empty.
        /// </summary>
        private string GetClaim(IDictionary<string, string> claimsMap, string claimName, string defaultValue = null)
        {
            if (!string.IsNullOrEmpty(claimName) && claimsMap.TryGetValue(claimName, out var value))
                return value;
            return defaultValue;
        }
    }

    public static class OidcClaimsMapExtensions
    {
        /// <summary>
        /// Department has no OidcClaimType member, so it cannot be changed here; enum values
        /// outside the listed cases throw BadRequestException.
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
                    throw new BadRequestException($"Недопустимый claim {claimType}", LogLevel.Warning, "Недопустимый claim {claimType}", claimType);
            }
        }
    }
}
