/*
 * Builds a billing subscriptions cache for a domain from all of its subscriptions, valid or not.
 * Before building, one given subscription can replace any stored one with the same id, and another
 * can be removed. The cache records the adjusted list, the latest end date of active top-level VCS
 * and of Stream subscriptions, and an expiry time. That expiry is the earliest end date among
 * active top-level subscriptions that are current now, or seven days from now when none is
 * current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Services;
using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.SubscriptionsCache;

public class SubscriptionsCacheMaker : ISubscriptionsCacheMaker
{
    public SubscriptionsCacheMaker(IBillingSubscriptionsService subscriptionsService)
    {
        this.subscriptionsService = subscriptionsService;
    }

    public async Task<BillingSubscriptionsCache?> MakeAsync(string domainId, BillingSubscription? includeSubscription = null, BillingSubscription? excludeSubscription = null)
    {
        // Include runs before exclude, so passing subscriptions with the same id for both leaves
        // that id out of the result.
        var subscriptions = RemoveSubscription(UpsertSubscription(await subscriptionsService.FindByDomain(domainId, validOnly : false), includeSubscription), excludeSubscription);

        var vcsMaxEndDate = GetMaxEndDate(subscriptions, BillingProduct.VCS);
        var streamMaxEndDate = GetMaxEndDate(subscriptions, BillingProduct.Stream);
        var minEndDate = GetMinEndDate(subscriptions);

        // GetMinEndDate already requires an end date after now, so the seven-day fallback mainly
        // covers the case where no subscription is current. For example, a current subscription
        // ending in three days sets the expiry three days ahead.
        var periodEnd = minEndDate.HasValue && minEndDate.Value >= DateTime.UtcNow
                            ? minEndDate.Value
                            : DateTime.UtcNow + DefaultCacheUpdatePeriod;

        return new BillingSubscriptionsCache(subscriptions, periodEnd, vcsMaxEndDate, streamMaxEndDate);
    }

    private static DateTime? GetMaxEndDate(List<BillingSubscription> subscriptions, BillingProduct billingProduct)
    {
        // Only subscriptions with no ParentId, a TariffId and Active state count, and the product
        // is found from the tariff name.
        return subscriptions
            .Where(s => s.ParentId == null && s.TariffId != null && s.State == BillingSubscriptionState.Active && TariffName.GetBillingProductByTariffName(s.TariffId) == billingProduct)
            .Max(s => s.EndDate);
    }

    private static DateTime? GetMinEndDate(List<BillingSubscription> subscriptions)
    {
        return subscriptions
            .Where(s => s.ParentId == null && s.TariffId != null && s.State == BillingSubscriptionState.Active && s.BeginDate < DateTime.UtcNow && s.EndDate > DateTime.UtcNow)
            .Min(s => s.EndDate);
    }

    private static List<BillingSubscription> UpsertSubscription(List<BillingSubscription> subscriptions, BillingSubscription? subscription)
    {
        if (subscription != null)
        {
            // Any subscription with the same id is dropped and the given one is appended at the
            // end, producing a new list.
            subscriptions = subscriptions.Where(s => s.SubscriptionId != subscription.SubscriptionId).Append(subscription).ToList();
        }

        return subscriptions;
    }

    private static List<BillingSubscription> RemoveSubscription(List<BillingSubscription> subscriptions, BillingSubscription? subscription)
    {
        if (subscription == null)
        {
            return subscriptions;
        }

        // Only the first match by id is removed, and the list is changed in place. An id that is
        // not present leaves the list as it is.
        var existingSubscription = subscriptions.FirstOrDefault(s => s.SubscriptionId == subscription.SubscriptionId);
        if (existingSubscription != null)
        {
            subscriptions.Remove(existingSubscription);
        }

        return subscriptions;
    }

    private readonly IBillingSubscriptionsService subscriptionsService;
    /// <summary>
    /// Serves as the cache lifetime when no active top-level subscription is current at build time.
    /// </summary>
    private static readonly TimeSpan DefaultCacheUpdatePeriod = TimeSpan.FromDays(7);
}
