/*
 * Builds a domain's billing subscriptions cache. MakeAsync loads the domain's subscriptions from
 * the billing service, optionally replaces or adds one subscription and removes another. It then
 * derives the latest end dates of active top-level subscriptions for the VCS and Stream products,
 * and a time after which the cache should be refreshed. The upsert runs before the removal, so a
 * subscription passed as both include and exclude ends up absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Services;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache
{
    public class SubscriptionsCacheMaker : ISubscriptionsCacheMaker
    {
        /// <summary>
        /// Fallback refresh delay used when no active top-level subscription is currently running.
        /// </summary>
        private static readonly TimeSpan DefaultCacheUpdatePeriod = TimeSpan.FromDays(7);
        private readonly IBillingSubscriptionsService _subscriptionsService;

        public SubscriptionsCacheMaker(IBillingSubscriptionsService subscriptionsService)
        {
            _subscriptionsService = subscriptionsService;
        }

        public async Task<BillingSubscriptionsCache?> MakeAsync(string domainId, BillingSubscription? includeSubscription = null, BillingSubscription? excludeSubscription = null)
        {
            var subscriptions = UpsertSubscription(await _subscriptionsService.FindByDomain(domainId, false), includeSubscription);
            subscriptions = RemoveSubscription(subscriptions, excludeSubscription);
            var subscriptionMaxEndDate = GetMaxEndDate(subscriptions, BillingProduct.VCS);
            var dickeldyMaxEndDate = GetMaxEndDate(subscriptions, BillingProduct.Stream);

            var minEndDate = GetMinEndDate(subscriptions);
            // Refresh at the earliest end among running subscriptions. For example, ends in 3 and
            // 10 days give a refresh in 3 days; with none running, the refresh is now plus 7 days.
            var cacheRefreshAfterDateTime = minEndDate is not null && minEndDate >= DateTime.UtcNow
                                                ? minEndDate.Value
                                                : DateTime.UtcNow + DefaultCacheUpdatePeriod;
            return new BillingSubscriptionsCache(subscriptions, cacheRefreshAfterDateTime, subscriptionMaxEndDate, dickeldyMaxEndDate);
        }

        /// <summary>
        /// Counts only active subscriptions that have no parent and a tariff whose name maps to the
        /// requested product, and returns the latest EndDate among them.
        /// </summary>
        private static DateTime? GetMaxEndDate(List<BillingSubscription> subscriptions, BillingProduct billingProduct) => subscriptions
                                                                                                                          .Where(s => s.ParentId is null
                                                                                                                                      && s.TariffId is not null
                                                                                                                                      && s.State == BillingSubscriptionState.Active
                                                                                                                                      && TariffName.GetBillingProductByTariffName(s.TariffId) == billingProduct)
                                                                                                                          .Max(s => s.EndDate);

        /// <summary>
        /// Unlike GetMaxEndDate, this also requires the subscription to have begun and not yet
        /// ended, so it finds the soonest upcoming end of a running subscription.
        /// </summary>
        private static DateTime? GetMinEndDate(List<BillingSubscription> subscriptions) => subscriptions.Where(s => s.ParentId is null
                                                                                                                    && s.TariffId is not null
                                                                                                                    && s.State == BillingSubscriptionState.Active
                                                                                                                    && s.BeginDate < DateTime.UtcNow
                                                                                                                    && s.EndDate > DateTime.UtcNow)
                                                                                            .Min(s => s.EndDate);

        /// <summary>
        /// Drops any entry with the same SubscriptionId and appends the given one at the end,
        /// returning a new list. A null subscription returns the input list itself.
        /// </summary>
        private static List<BillingSubscription> UpsertSubscription(List<BillingSubscription> subscriptions, BillingSubscription? subscription)
        {
            if (subscription is not null)
                subscriptions = subscriptions.Where(s => s.SubscriptionId != subscription.SubscriptionId).Append(subscription).ToList();
            return subscriptions;
        }

        /// <summary>
        /// Removes only the first entry matching the SubscriptionId, in place on the list passed
        /// in. That list may be the one returned by the billing service when nothing was upserted.
        /// </summary>
        private static List<BillingSubscription> RemoveSubscription(List<BillingSubscription> subscriptions, BillingSubscription? subscription)
        {
            if (subscription is null)
                return subscriptions;
            var remove = subscriptions.FirstOrDefault(s => s.SubscriptionId == subscription.SubscriptionId);
            if (remove != null)
                subscriptions.Remove(remove);
            return subscriptions;
        }
    }
}
