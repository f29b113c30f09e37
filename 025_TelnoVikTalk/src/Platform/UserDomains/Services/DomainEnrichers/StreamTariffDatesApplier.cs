/*
 * Fills webinar and broadcast tariff start and end dates into a domain's stream settings. It first
 * asks the tariff service about each actual stream subscription to detect an old combined stream
 * tariff. For each section present, the start date is the earliest begin date among actual
 * subscriptions, falling back to generic Stream ones and then to future active top-level cached
 * subscriptions. The end date is the latest end date among active top-level cached subscriptions.
 * Under the old tariff, the dates found for one section are also copied to the other.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;

public class StreamTariffDatesApplier : IStreamTariffDatesApplier
{
    public StreamTariffDatesApplier(
        ICachedTariffsService tariffsService,
        ILogger<StreamTariffDatesApplier> logger)
    {
        _tariffsService = tariffsService;
        _logger = logger;
    }

    public async Task ApplyStreamTariffsDates(
        string domainId,
        DomainFeatures domainFeatures,
        BillingSubscriptionsCache subscriptionsCache,
        BillingSubscriptionsBatch actualBillingSubscriptions)
    {
        // A null cache gives null subscriptions, and the cache lookups in both helpers then return
        // null.
        var subscriptions = subscriptionsCache?.Subscriptions;
        var isOldTariff = false;
        // The flag becomes true if any stream subscription's tariff counts as old, and each
        // subscription costs one awaited tariff lookup.
        foreach (var billingSubscription in actualBillingSubscriptions.FindBillingStreamSubscriptions())
        {
            var tariff = await _tariffsService.GetTariffById(billingSubscription.TariffId);
            isOldTariff |= actualBillingSubscriptions.IsOldStreamTariff(tariff.Features);
        }

        if (domainFeatures.Stream?.Webinar != null)
        {
            // These locals hold the dates of the webinar product.
            var broadcastStartDate = GetTariffStartDate(actualBillingSubscriptions, subscriptions, TalkProduct.Webinar);
            var broadcastEndDate = GetTariffEndDate(subscriptions, TalkProduct.Webinar);

            // Dates are written only when both are found; otherwise the section keeps its current
            // dates.
            if (broadcastStartDate.HasValue && broadcastEndDate.HasValue)
            {
                domainFeatures.Stream.Webinar.StartTariffDate = broadcastStartDate.Value;
                // The end date never moves earlier: when the stored end is later than the computed
                // one, the stored value stays.
                domainFeatures.Stream.Webinar.EndTariffDate = GetMaxDate(broadcastEndDate.Value, domainFeatures.Stream.Webinar.EndTariffDate);

                if (isOldTariff)
                {
                    if (domainFeatures.Stream?.Broadcast != null)
                    {
                        domainFeatures.Stream.Broadcast.StartTariffDate = broadcastStartDate.Value;
                        // Under the old tariff the broadcast end is overwritten directly, without
                        // the later-date rule.
                        domainFeatures.Stream.Broadcast.EndTariffDate = broadcastEndDate.Value;
                    }
                    else
                    {
                        _logger.LogWarning("Не найдена секция трансляций для старого тарифа {domainId}", domainId);
                    }
                }
            }
        }

        // This runs after the webinar block, so under the old tariff the broadcast-derived dates
        // overwrite any webinar dates set above, and the broadcast end is compared with a value
        // the webinar block may have just written.
        if (domainFeatures.Stream?.Broadcast != null)
        {
            var broadcastStartDate = GetTariffStartDate(actualBillingSubscriptions, subscriptions, TalkProduct.Broadcast);
            var broadcastEndDate = GetTariffEndDate(subscriptions, TalkProduct.Broadcast);

            if (broadcastStartDate.HasValue && broadcastEndDate.HasValue)
            {
                domainFeatures.Stream.Broadcast.StartTariffDate = broadcastStartDate.Value;
                domainFeatures.Stream.Broadcast.EndTariffDate = GetMaxDate(broadcastEndDate.Value, domainFeatures.Stream.Broadcast.EndTariffDate);

                if (isOldTariff)
                {
                    if (domainFeatures.Stream?.Webinar != null)
                    {
                        domainFeatures.Stream.Webinar.StartTariffDate = broadcastStartDate.Value;
                        domainFeatures.Stream.Webinar.EndTariffDate = broadcastEndDate.Value;
                    }
                    else
                    {
                        _logger.LogWarning("Не найдена секция вебинаров для старого тарифа {domainId}", domainId);
                    }
                }
            }
        }
    }

    private DateTime? GetTariffStartDate(
        BillingSubscriptionsBatch actualBillingSubscriptions,
        List<BillingSubscription> subscriptions,
        TalkProduct talkProduct)
    {
        // Min over nullable dates ignores nulls and returns null for an empty sequence, which
        // triggers the fallback below.
        var startDate = actualBillingSubscriptions.FindBillingStreamSubscriptions()
            .Where(s => s.TalkProduct == talkProduct)
            .Min(s => s.BeginDate);
        // If the product itself has no actual subscription with a begin date, subscriptions of the
        // generic Stream product are used.
        if (startDate == null)
            startDate = actualBillingSubscriptions.FindBillingStreamSubscriptions()
                .Where(s => s.TalkProduct == TalkProduct.Stream)
                .Min(s => s.BeginDate);
        if (startDate != null)
            return startDate;

        // Last resort: the earliest begin date among active top-level cached subscriptions of this
        // product that start after the current UTC time. There is no Stream fallback at this step.
        return subscriptions?.Where(s => s.ParentId == null && s.TalkProduct == talkProduct && s.State == BillingSubscriptionState.Active && s.BeginDate > DateTime.UtcNow)
            .Min(s => s.BeginDate);
    }

    private DateTime? GetTariffEndDate(List<BillingSubscription> subscriptions, TalkProduct talkProduct)
    {
        // Gives the latest end date among active top-level cached subscriptions of this product,
        // otherwise of the generic Stream product, or null if neither has one.
        return subscriptions?.Where(s => s.ParentId == null && s.TalkProduct == talkProduct && s.State == BillingSubscriptionState.Active)
            .Max(s => s.EndDate) ??
               subscriptions?.Where(s => s.ParentId == null && s.TalkProduct == TalkProduct.Stream && s.State == BillingSubscriptionState.Active)
                .Max(s => s.EndDate);
    }

    private static DateTime GetMaxDate(DateTime dateTime1, DateTime dateTime2)
    {
        // When the two dates are equal, the second one is returned.
        return dateTime1 > dateTime2 ? dateTime1 : dateTime2;
    }

    private readonly ICachedTariffsService _tariffsService;
    private readonly ILogger<StreamTariffDatesApplier> _logger;
}
