/*
 * Holds a domain's authentication settings: a type fixed at construction, OpenID Connect options,
 * session token lifetime and an expected identity-provider value. CreateOpenIdConnect builds the
 * OIDC variant. Empty returns a None-type instance, and ValidateKPortalIdp checks a caller's
 * claims against the configured provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

using Newtonsoft.Json;

using TelnoVik.Talk.UserDomains.Claims;

namespace TelnoVik.Talk.UserDomains.Domain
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
        public bool UseBrowserAppAuth { get; set; } // true = usePopupAuth, false = usePopupWindow
        public bool RemapProfilesByEmail { get; set; } // true = provide all subjects from provider with unique email
        public OidcClaimsMap OidcClaimsMap { get; set; }

        /// <summary>
        /// A new instance is built on every read, so changes to one Empty result never reach
        /// another.
        /// </summary>
        public static UserDomainAuthInfo Empty => new UserDomainAuthInfo(UserDomainAuthType.None);

        /// <summary>
        /// A null or empty KPortalIdp lets every claim set pass. Otherwise the first claim of type
        /// "idp" must match exactly and case-sensitively, and a missing idp claim fails.
        /// </summary>
        public bool ValidateKPortalIdp(IEnumerable<Claim> claims)
        {
            if (string.IsNullOrEmpty(KPortalIdp))
                return true; // ignore validation - backward compatible support
            var idpClaim = claims.FirstOrDefault(c => c.Type == "idp");
            return idpClaim != null && idpClaim.Value == KPortalIdp;
        }

        public static UserDomainAuthInfo CreateOpenIdConnect(string authority, string clientId, string scope, OidcClaimsMap claimsMap)
        {
            // Empty strings are rejected too, still with ArgumentNullException. The client id,
            // scope and claims map are not checked and may be null.
            if (string.IsNullOrEmpty(authority))
                throw new ArgumentNullException(nameof(authority));
            return new UserDomainAuthInfo(UserDomainAuthType.OpenIdConnect) {
                OidcClaimsMap = claimsMap,
                OidcAuthority = authority,
                OidcScope = scope,
                OidcClientId = clientId,
            };
        }
    }
}
