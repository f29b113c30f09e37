/*
 * Decides whether a scope may be granted for a domain by checking which product features are
 * switched on. Each scope is mapped to a product through four static sets, and each product then
 * maps to a rule on the domain's feature flags. A scope that appears in no set makes IsAllowed
 * throw InvalidOperationException instead of returning false.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Applications
{
    public static class ScopeHelper
    {
        private static readonly HashSet<ScopeType> CommonScopes = new HashSet<ScopeType>()
        {
            ScopeType.Applications,
            ScopeType.Profiles,
            ScopeType.Calendar,
            ScopeType.Recording,
            ScopeType.OnlineStats,
        };

        private static readonly HashSet<ScopeType> TalkScopes = new HashSet<ScopeType>()
        {
            ScopeType.Kiosk,
            ScopeType.Reporting,
            ScopeType.Roles,
            ScopeType.Rooms,
            ScopeType.Routing,
            ScopeType.CalendarControl,
            ScopeType.CorpTelephony,
            ScopeType.Federations,
        };

        private static readonly HashSet<ScopeType> StreamScopes = new HashSet<ScopeType>()
        {
            ScopeType.SpectatorRegistration,
        };

        /// <summary>
        /// Empty, so no scope maps to Messenger at present.
        /// </summary>
        private static readonly HashSet<ScopeType> MessengerScopes = new HashSet<ScopeType>()
        {
        };

        public static bool IsAllowed(this ScopeType scope, UserDomain domain)
        {
            var productType = GetProductType(scope);
            // Talk access depends on the Applications feature; a missing Applications feature
            // counts as inactive.
            var isTalkActive = domain.Features.Applications?.IsActive ?? false;
            // True only when Stream is present and both IsActive and EnabledStreamApi are true; a
            // null Stream gives false.
            var isStreamActive = domain.Features.Stream is { IsActive: true, EnabledStreamApi: true };
            var isMessengerActive = domain.Features.Messenger?.IsActive ?? false;
            // Common scopes need either product; for example, Calendar is allowed when only Stream
            // with its API is active.
            return productType switch
            {
                ProductType.Common => isTalkActive || isStreamActive,
                ProductType.Talk => isTalkActive,
                ProductType.Stream => isStreamActive,
                ProductType.Messenger => isMessengerActive,
                _ => false,
            };
        }

        private static ProductType GetProductType(ScopeType scopeType)
        {
            // The sets share no scope, so the order of these checks does not change the result.
            if (TalkScopes.Contains(scopeType)) return ProductType.Talk;
            if (StreamScopes.Contains(scopeType)) return ProductType.Stream;
            if (MessengerScopes.Contains(scopeType)) return ProductType.Messenger;
            if (CommonScopes.Contains(scopeType)) return ProductType.Common;
            // For example, a ScopeType value that is in none of the four sets ends up here.
            throw new System.InvalidOperationException($"Unknown scope type: {scopeType}");
        }
    }
}
