/*
 * Extension helpers on UserDomain: product ids, an avatar-sync rule, resolution of the public URL
 * through IUserDomainsService, lookup of billing accounts per product, and a check for an active
 * trial in the cached subscriptions.
 */
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Services;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class UserDomainExtension
    {
        public static IEnumerable<string> GetProductIds(this UserDomain domain)
        {
            // Returns the shared UserDomainProduct.DefaultProductIds for every domain; the domain
            // itself is not read.
            return UserDomainProduct.DefaultProductIds;
        }

        public static bool AllowedSynUserAvatar(this UserDomain domain)
        {
            // True only when the user profile is not editable and the Calendars feature is enabled
            // in the domain.
            return !domain.EditableUserProfile && FeatureIdentifier.IsEnabledInDomain(FeatureType.Calendars, domain);
        }

        public static async Task<string?> ToDomainUrl(this UserDomain domain, IUserDomainsService userDomainsService)
        {
            // Asks for public addresses of this single domain id; if the result has no entry for
            // it, the method returns null.
            var result = await userDomainsService.GetPublicDomainAddresses([domain.Id]);
            return result.TryGetValue(domain.Id, out var addressResult) ? addressResult.Url : null;
        }

        public static List<BillingAccountInfo> GetBillingAccounts(this UserDomain domain)
        {
            // One entry per product: BillingAccount maps to VCS and StreamBillingAccount maps to
            // Stream.
            return
            [
                new BillingAccountInfo(domain.BillingAccount, BillingProduct.VCS),
                new BillingAccountInfo(domain.StreamBillingAccount, BillingProduct.Stream)
            ];
        }

        public static string? GetBillingAccount(this UserDomain domain, BillingProduct billingProduct)
        {
            var billingAccountInfos = domain.GetBillingAccounts();
            // A product outside these two finds no entry, so the method returns null.
            var billingAccountInfo = billingAccountInfos.SingleOrDefault(x => x.BillingProduct == billingProduct);
            return billingAccountInfo?.RecipientId;
        }

        public static bool TrialIsActiveNow(this UserDomain domain, BillingProduct billingProduct)
        {
            var subscriptionsCache = domain.SubscriptionsCache;
            // A domain without a subscriptions cache never counts as being in trial.
            if (subscriptionsCache == null) return false;

            // All four conditions must hold for one subscription. For example, an active trial of
            // the right product whose EndDate has already passed in UTC gives false.
            return subscriptionsCache.Subscriptions.Any(s => s.State == Billing.Subscriptions.Domain.BillingSubscriptionState.Active
                                                          && s.EndDate > DateTime.UtcNow
                                                          && s.IsTrial
                                                          && s.BillingProduct == billingProduct);
        }
    }
}
