/*
 * Extension methods on UserDomain answer per-domain questions: its product ids, whether avatars
 * may be synced, its public URL, its billing account per product, its trial state and its tariff
 * period. Billing lookups build a two-entry list, Talk then Stream, and pick one entry by product.
 * The subscription checks read the domain's cached subscriptions, so their results depend on that
 * cache being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Common.Date;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions
{
    public static class UserDomainExtension
    {
        public static IEnumerable<string> GetProductIds(this UserDomain domain)
        {
            // The domain is ignored, and the same array instance comes back for every domain.
            return UserDomainProduct.DefaultProductIds;
        }

        public static bool AllowedSynUserAvatar(this UserDomain domain)
        {
            return !domain.EditableUserProfile && FeatureIdentifier.IsEnabledInDomain(FeatureType.Calendars, domain);
        }

        public static async Task<string?> ToDomainUrl(this UserDomain domain, IUserDomainsService userDomainsService)
        {
            var addresses = await userDomainsService.GetPublicDomainAddresses([domain.Id]);
            // A domain missing from the returned map yields null rather than throwing.
            return addresses.TryGetValue(domain.Id, out var address) ? address.Url : null;
        }

        public static List<BillingAccountInfo> GetBillingAccounts(this UserDomain domain)
        {
            return new List<BillingAccountInfo>
                {new(domain.BillingAccount, BillingProduct.Talk), new(domain.StreamBillingAccount, BillingProduct.Stream)};
        }

        public static string? GetBillingAccount(this UserDomain domain, BillingProduct billingProduct)
        {
            // SingleOrDefault throws if two entries share a product; since Talk and Stream are
            // each listed once, any other product gives null.
            var account = domain.GetBillingAccounts().SingleOrDefault(x => x.BillingProduct == billingProduct);
            return account?.RecipientId;
        }

        public static bool TrialIsActiveNow(this UserDomain domain, BillingProduct billingProduct)
        {
            // A null cache means no active trial, and EndDate must be strictly later than the
            // current UTC time.
            return (domain.SubscriptionsCache != null) &&
                   domain.SubscriptionsCache.Subscriptions.Any(
                       s =>
                           (BillingSubscriptionState.Active == s.State) &&
                           ((s.EndDate > DateTime.UtcNow) && s.IsTrial && (s.BillingProduct == billingProduct)));
        }

        public static DatePeriod GetTariffPeriod(this UserDomain domain)
        {
            // With no parent VCS subscription, both ends of the period stay null.
            var tariffSubscription = BillingSubscriptionsBatch
                                     .CreateActual(domain.SubscriptionsCache?.Subscriptions)
                                     .FindParentVcsSubscription();
            DateTime? beginDate = null;
            DateTime? endDate = null;
            if (tariffSubscription is not null)
            {
                beginDate = tariffSubscription.BeginDate;
                endDate = tariffSubscription.EndDate;
            }

            return new DatePeriod(beginDate, endDate);
        }
    }
}
