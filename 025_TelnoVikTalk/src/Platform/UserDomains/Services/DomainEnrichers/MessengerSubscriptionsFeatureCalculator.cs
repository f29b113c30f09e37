/*
 * Builds a user's messenger feature summary from their billing subscriptions. Each messenger
 * subscription is paired with a tariff type, looked up through the cached tariffs service. That
 * list is cut down to the highest-ranking tier group, and from this group come the active tariff,
 * the user limit and guest access. HasAnySubscription is judged on the uncut list, so it does not
 * depend on which subscriptions survive the cut.
 */
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;

public static class MessengerSubscriptionsFeatureCalculator
{
    public static async Task<MessengerFeatureModel> Calculate(BillingSubscriptionsBatch actualSubscriptions, ICachedTariffsService tariffsService)
    {
        var messengerSubscriptions = await ResolveMessengerSubscriptions(actualSubscriptions, tariffsService);
        var effectiveSubscriptions = GetEffectiveSubscriptions(messengerSubscriptions);
        var featureSubscription = FindActiveSubscription(effectiveSubscriptions);

        return new MessengerFeatureModel(
            HasAnySubscription: messengerSubscriptions.Count > 0,
            ActiveTariffType: featureSubscription?.Type,
            ActiveTariffValidUntil: featureSubscription?.Subscription.EndDate,
            MaxUsersCount: GetMaxUsersCount(effectiveSubscriptions),
            GuestAccess: effectiveSubscriptions.Any(s => GetGuestAccess(s.Subscription)));
    }

    private static MessengerSubscriptionTariff? FindActiveSubscription(IReadOnlyCollection<MessengerSubscriptionTariff> effectiveSubscriptions)
    {
        // Walking TariffPriority means a paid subscription is reported over a trial even though
        // both stay in the effective set. Within one type, the first match in collection order is
        // chosen.
        foreach (var tariffType in TariffPriority)
        {
            var subscription = effectiveSubscriptions.FirstOrDefault(s => s.Type == tariffType);
            if (subscription != null)
                return subscription;
        }

        return null;
    }

    private static IReadOnlyCollection<MessengerSubscriptionTariff> GetEffectiveSubscriptions(IReadOnlyCollection<MessengerSubscriptionTariff> messengerSubscriptions)
    {
        bool HasType(BillingTariffType type) => messengerSubscriptions.Any(s => s.Type == type);

        // Paid and trial subscriptions together outrank everything else; once
        // either is present, free ones are dropped, so they neither add users nor grant guest
        // access.
        if (HasType(BillingTariffType.Paid) || HasType(BillingTariffType.Trial))
            return messengerSubscriptions.Where(s => s.Type is BillingTariffType.Trial or BillingTariffType.Paid).ToArray();
        // Demo subscriptions count only when no paid or trial subscription exists.
        if (HasType(BillingTariffType.Demo))
            return messengerSubscriptions.Where(s => s.Type == BillingTariffType.Demo).ToArray();

        // Free is the fallback. A subscription whose type is none of the four listed here is
        // dropped at this point.
        return messengerSubscriptions.Where(s => s.Type == BillingTariffType.Free).ToArray();
    }

    private static NumberLimit? GetMaxUsersCount(IReadOnlyCollection<MessengerSubscriptionTariff> effectiveSubscriptions)
    {
        // An empty effective set yields null rather than a zero limit.
        if (effectiveSubscriptions.Count == 0)
            return null;

        // Limits are summed within each tariff type, and then the largest type total wins. For
        // example, paid subscriptions of 10 and 5 plus a trial of 20 give max(15, 20) = 20.
        return effectiveSubscriptions
               .GroupBy(s => s.Type)
               .Select(group => group.Aggregate(NumberLimit.Zero, (sum, s) => sum + GetMaxUsersLimit(s.Subscription)))
               .Aggregate(NumberLimitExtensions.Max);
    }

    private static async Task<IReadOnlyCollection<MessengerSubscriptionTariff>> ResolveMessengerSubscriptions(
        BillingSubscriptionsBatch actualSubscriptions,
        ICachedTariffsService tariffsService)
    {
        var result = new List<MessengerSubscriptionTariff>();
        foreach (var subscription in actualSubscriptions.FindMessengerSubscriptions())
        {
            // Subscriptions without a tariff id skip the lookup, so GetTariffType receives a null
            // name for them.
            var tariff = subscription.TariffId == null
                             ? null
                             : await tariffsService.GetTariffById(subscription.TariffId);
            result.Add(new MessengerSubscriptionTariff(subscription, TariffName.GetTariffType(tariff?.NamedId)));
        }

        return result;
    }

    private static NumberLimit GetMaxUsersLimit(BillingSubscription subscription)
    {
        // An explicit messenger feature limit takes precedence over the resource count. A missing
        // or zero resource count contributes zero to the sum.
        var featureLimit = subscription.FeatureLimits?.Messenger?.MaxUsersCount;
        if (featureLimit.HasValue)
            return featureLimit.Value;

        if (subscription.Resources is {MessengerUsersCount: > 0} resources)
            return NumberLimit.Limited(resources.MessengerUsersCount);

        return NumberLimit.Zero;
    }

    private static bool GetGuestAccess(BillingSubscription subscription)
    {
        // Missing feature limits mean no guest access.
        return subscription.FeatureLimits?.Messenger?.GuestAccess ?? false;
    }

    /// <summary>
    /// Order searched by FindActiveSubscription, where earlier entries win.
    /// </summary>
    private static readonly BillingTariffType[] TariffPriority =
    [
        BillingTariffType.Paid,
        BillingTariffType.Trial,
        BillingTariffType.Demo,
        BillingTariffType.Free,
    ];
}
