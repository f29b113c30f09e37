/*
 * Resolves kiosk credentials to the user account a kiosk signs in as, and returns null when the
 * kiosk feature is off in the domain or a lookup finds nothing. Each of the three entry points
 * checks the feature flag first. It then looks up a kiosk record by key, token or gadget token
 * through the in-memory cache and passes the record to MapToKioskUser, which applies the domain,
 * user-id, active and type checks. Results, null ones included, stay cached for one minute per
 * credential, so changes to a kiosk or its user show up only after the entry expires.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using TelnoVik.Talk.Kiosk;
using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Kiosk.Gadget;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Auth
{
    public class AuthenticationService : IAuthenticationService
    {
        public AuthenticationService(
            IUsersService users,
            IMemoryCache cache,
            IKioskDaemonService kioskDaemons,
            IKioskGadgetService kioskGadgets)
        {
            _users = users;
            _cache = cache;
            _kioskDaemons = kioskDaemons;
            _kioskGadgets = kioskGadgets;
        }

        public async Task<User?> AuthenticateKioskByKey(UserDomain domain, string kioskKey)
        {
            // This check runs before the cache, so turning the feature off takes effect at once,
            // even for credentials that are already cached.
            if (!FeatureIdentifier.IsEnabledInDomain(FeatureType.Kiosk, domain))
                return null;

            // The key is lowercased, so credentials that differ only in letter case share one
            // cache entry.
            var key = GetKioskKeyCacheKey(kioskKey);

            var user = await _cache.GetOrCreateAsync(key, async entry =>
                           {
                               // Expiry is set inside the factory, so the one minute counts from
                               // when the entry is first created, and a null user is cached the
                               // same way.
                               entry.AbsoluteExpirationRelativeToNow = KioskCacheTTL;
                               var kioskDaemon = await _kioskDaemons.GetByKey(kioskKey);
                               return await MapToKioskUser(domain, kioskDaemon);
                           });
            return user;
        }

        public async Task<User?> AuthenticateKioskByToken(UserDomain domain, string kioskToken)
        {
            if (!FeatureIdentifier.IsEnabledInDomain(FeatureType.Kiosk, domain))
                return null;

            // The suffixes keep key, token and gadget-token entries apart in the shared cache,
            // even when the credential strings match.
            var key = kioskToken + ":kioskToken";

            return await _cache.GetOrCreateAsync(key, async entry =>
                                                      {
                                                          entry.AbsoluteExpirationRelativeToNow = KioskCacheTTL;
                                                          var kioskDaemon = await _kioskDaemons.GetByToken(domain.Id, kioskToken);
                                                          return await MapToKioskUser(domain, kioskDaemon);
                                                      });
        }

        public async Task<User?> AuthenticateKioskGadgetByToken(UserDomain domain, string kioskGadgetToken)
        {
            if (!FeatureIdentifier.IsEnabledInDomain(FeatureType.Kiosk, domain))
                return null;

            var key = kioskGadgetToken + ":kioskGadgetToken";

            return await _cache.GetOrCreateAsync(key, async entry =>
                                                      {
                                                          entry.AbsoluteExpirationRelativeToNow = KioskCacheTTL;

                                                          var kioskGadget = await _kioskGadgets.GetByToken(domain.Id, kioskGadgetToken);
                                                          // This rejects a missing gadget, or one whose domain
                                                          // differs from the requesting domain.
                                                          if (kioskGadget == null || kioskGadget.DomainId != domain.Id)
                                                              return null;

                                                          // The gadget signs in as the user of the kiosk it
                                                          // belongs to.
                                                          var kioskDaemon = await _kioskDaemons.GetById(domain.Id, kioskGadget.KioskId);
                                                          return await MapToKioskUser(domain, kioskDaemon);
                                                      });
        }

        private string GetKioskKeyCacheKey(string kioskKey)
        {
            return (kioskKey + ":kioskKey").ToLower();
        }

        /// <summary>
        /// A kiosk signs in as its linked user only when it belongs to the domain, has a user id,
        /// and that user is an active kiosk user. Otherwise the result is null.
        /// </summary>
        private async Task<User?> MapToKioskUser(UserDomain domain, KioskDaemon? kioskDaemon)
        {
            if (kioskDaemon == null || kioskDaemon.DomainId != domain.Id || string.IsNullOrEmpty(kioskDaemon.UserId))
                return null;
            var user = await _users.GetById(kioskDaemon.UserId);
            if (user.Inactive() || user.Type != UserType.Kiosk)
                return null;
            return user;
        }

        private readonly IUsersService _users;
        private readonly IMemoryCache _cache;
        private readonly IKioskDaemonService _kioskDaemons;
        private readonly IKioskGadgetService _kioskGadgets;
        /// <summary>
        /// All three lookups use this lifetime for their cache entries.
        /// </summary>
        private static readonly TimeSpan KioskCacheTTL = TimeSpan.FromMinutes(1);
    }
}
