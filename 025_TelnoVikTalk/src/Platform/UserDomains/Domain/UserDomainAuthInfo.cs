/*
 * Describes how a user domain authenticates: an auth type fixed at construction, plus optional
 * OpenID Connect settings, token flags and a claims map. Instances come from the constructor, the
 * Empty property or CreateOpenIdConnect. ValidateKPortalIdp checks a sign-in's claims against the
 * configured KPortalIdp value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using TelnoVik.Talk.Platform.UserDomains.Claims;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomainAuthInfo
    {
        public UserDomainAuthInfo(UserDomainAuthType type)
        {
            Type = type;
        }

        public UserDomainAuthType Type { get; private set; }

        public string OidcAuthority { get; set; }
        public string OidcResponseType { get; set; }
        public string OidcClientId { get; set; }
        public string OidcScope { get; set; }

        public bool ProxyDiscovery { get; set; }
        public bool DisableSilentRenew { get; set; }
        public bool UserInfoFromTokens { get; set; }
        public int? SessionTokenExpiresDays { get; set; }

        public string KPortalIdp { get; set; }

        public bool UseBrowserAppAuth { get; set; }

        public bool RemapProfilesByEmail { get; set; }

        public OidcClaimsMap OidcClaimsMap { get; set; }

        /// <summary>
        /// Builds a fresh None-type instance on every read, so changes made to one result never
        /// reach later ones.
        /// </summary>
        public static UserDomainAuthInfo Empty => new UserDomainAuthInfo(UserDomainAuthType.None);

        /// <summary>
        /// Passes when KPortalIdp is null or empty. Otherwise only the first "idp" claim counts and
        /// must match exactly, with ordinal, case-sensitive string equality. A missing claim fails.
        /// </summary>
        public bool ValidateKPortalIdp(IEnumerable<Claim> claims)
        {
            if (string.IsNullOrEmpty(KPortalIdp))
            {
                return true;
            }

            var idpClaim = claims.FirstOrDefault(c => c.Type == "idp");
            if (idpClaim == null)
            {
                return false;
            }

            return idpClaim.Value == KPortalIdp;
        }

        /// <summary>
        /// Only authority is checked, and an empty string also raises ArgumentNullException.
        /// clientId, scope and claimsMap may be null.
        /// </summary>
        public static UserDomainAuthInfo CreateOpenIdConnect(string authority, string clientId, string scope, OidcClaimsMap claimsMap)
        {
            if (string.IsNullOrEmpty(authority))
            {
                throw new ArgumentNullException(nameof(authority));
            }

            return new UserDomainAuthInfo(UserDomainAuthType.OpenIdConnect)
            {
                OidcClaimsMap = claimsMap,
                OidcAuthority = authority,
                OidcScope = scope,
                OidcClientId = clientId,
            };
        }
    }
}
