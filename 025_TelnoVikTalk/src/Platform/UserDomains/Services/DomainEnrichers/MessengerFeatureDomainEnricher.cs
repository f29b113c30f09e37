/*
 * Sets a domain's messenger feature from its billing subscriptions. The enricher builds a batch of
 * actual subscriptions from the domain's subscription cache and passes it, with the cached tariff
 * service, to MessengerSubscriptionsFeatureCalculator. It then copies the resulting model onto the
 * messenger settings. Availability also honours a heuristic check on the same batch, so either
 * source can switch the feature on.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Services;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class MessengerFeatureDomainEnricher : IDomainEnricher
    {
        private readonly ICachedTariffsService _tariffsService;

        public MessengerFeatureDomainEnricher(ICachedTariffsService tariffsService)
        {
            _tariffsService = tariffsService;
        }

        public async Task EnrichAsync(UserDomain domain)
        {
            // SubscriptionsCache may be null; the null-conditional hands CreateActual a null list
            // rather than failing at this point.
            var actualSubscriptions = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);
            var calculate = await MessengerSubscriptionsFeatureCalculator.Calculate(actualSubscriptions, _tariffsService);
            ApplyMessengerFeature(domain.Features.Messenger, calculate, actualSubscriptions.IncludeMessenger());
        }

        private static void ApplyMessengerFeature(MessengerFeatureSettings messenger, MessengerFeatureModel messengerFeatureModel, bool includeMessengerHeuristic)
        {
            // Available when the calculator found any subscription or IncludeMessenger is true;
            // only both false turns it off.
            messenger.SetAvailable(messengerFeatureModel.HasAnySubscription || includeMessengerHeuristic);
            messenger.MaxUsersCount = messengerFeatureModel.MaxUsersCount;
            messenger.GuestAccess = messengerFeatureModel.GuestAccess;
            // Guest licences are all or nothing: GuestAccess true gives Unlimited, false gives
            // Zero.
            messenger.GuestAccessLicenseCount = messengerFeatureModel.GuestAccess
                                                    ? NumberLimit.Unlimited
                                                    : NumberLimit.Zero;
        }
    }

    public sealed record MessengerSubscriptionTariff(BillingSubscription Subscription, BillingTariffType Type);

    /// <summary>
    /// Calculator output; this enricher reads only HasAnySubscription, MaxUsersCount and
    /// GuestAccess from it.
    /// </summary>
    public sealed record MessengerFeatureModel(bool HasAnySubscription, BillingTariffType? ActiveTariffType, DateTime? ActiveTariffValidUntil, NumberLimit? MaxUsersCount, bool GuestAccess);
}
