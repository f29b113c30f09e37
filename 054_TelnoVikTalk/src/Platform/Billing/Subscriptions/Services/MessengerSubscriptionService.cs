/*
 * Creates, replaces and removes manual Messenger subscriptions for a domain, and only on the three
 * tariffs in AllowedManualTariffNames. A set call first checks the tariff name and looks up the
 * tariff as of now. It then either reuses a given subscription ID, which must be a valid manual
 * subscription and must not clash with another manual subscription on that tariff, or deletes any
 * manual subscription already on that tariff and creates a new GUID. Finally it builds the
 * subscription and stores it. Batch calls reject duplicates and validate their input before the
 * first write. Tariffs come from the cached tariffs service and subscriptions from the billing
 * subscriptions service.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Exceptions;
using TelnoVik.Talk.Platform.Billing.Subscriptions.ManualSubscription;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services;

internal class MessengerSubscriptionService : IMessengerSubscriptionService
{
    private readonly ICachedTariffsService _cachedTariffsService;
    private readonly IBillingSubscriptionsService _billingSubscriptionsService;

    public MessengerSubscriptionService(
        ICachedTariffsService cachedTariffsService,
        IBillingSubscriptionsService billingSubscriptionsService)
    {
        _cachedTariffsService = cachedTariffsService;
        _billingSubscriptionsService = billingSubscriptionsService;
    }

    /// <summary>
    /// The name check runs before the tariff lookup, so a disallowed name fails with its own error
    /// code. The values "Manual", BillingProduct.Messenger and TalkProduct.Messenger set below are
    /// the ones ValidateManualSubscription and FindManualSubscriptionByTariff match on. If any of
    /// them changes, this service can no longer find or remove the stored record. IsTrial is true
    /// only for the messenger_trial tariff.
    /// </summary>
    public async Task<BillingSubscription> SetManualSubscription(
        string domainId,
        MessengerSubscriptionModel subscriptionModel)
    {
        ValidateAllowedTariffName(subscriptionModel.TariffName);

        var tariff = await _cachedTariffsService.GetTariffByNamedId(subscriptionModel.TariffName, DateTime.UtcNow);

        // With an ID, the existing record is checked and updated in place. Without one, any manual
        // subscription already on this tariff is deleted before the new record is stored.
        var subscriptionId = subscriptionModel.SubscriptionId != null
            ? await ResolveExistingSubscriptionId(domainId, subscriptionModel.SubscriptionId, tariff.Id)
            : await ResolveNewSubscriptionId(domainId, tariff.Id);

        var subscription = new BillingSubscription(
            domainId,
            subscriptionId,
            null,
            null,
            subscriptionModel.IsActive ? BillingSubscriptionState.Active : BillingSubscriptionState.Inactive,
            subscriptionModel.BeginDate,
            subscriptionModel.EndDate,
            DateTime.UtcNow,
            "Manual",
            tariff.Id,
            null,
            null,
            BillingProduct.Messenger,
            TalkProduct.Messenger)
        {
            IsTrial = tariff.HasNamedId("messenger_trial"),
            FeatureLimits = new DomainFeatureLimits
            {
                Messenger = new MessengerFeatureLimit(
                    true,
                    subscriptionModel.MaxUsers,
                    subscriptionModel.GuestAccess,
                    subscriptionModel.GuestAccessLicenseCount),
            },
        };

        return await _billingSubscriptionsService.AddOrReplace(subscription, true);
    }

    /// <summary>
    /// Tariff names are compared case-insensitively, so "messenger_free" and "MESSENGER_FREE" count
    /// as duplicates. All names are checked before the first write, so a bad name anywhere in the
    /// list stores nothing. Errors raised later inside SetManualSubscription, such as an unknown
    /// subscription ID, surface after the earlier items are already stored.
    /// </summary>
    public async Task<IReadOnlyCollection<BillingSubscription>> SetManualSubscriptions(
        string domainId,
        IReadOnlyCollection<MessengerSubscriptionModel> subscriptionModels)
    {
        var duplicates = FindDuplicates(subscriptionModels.Select(m => m.TariffName), StringComparer.OrdinalIgnoreCase);
        if (duplicates.Length > 0)
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionDuplicateTariffNames,
                "Повторяющиеся тарифы в списке подписок: " + string.Join(", ", duplicates));

        foreach (var subscriptionModel in subscriptionModels)
            ValidateAllowedTariffName(subscriptionModel.TariffName);

        var result = new List<BillingSubscription>();
        foreach (var subscriptionModel in subscriptionModels)
            result.Add(await SetManualSubscription(domainId, subscriptionModel));

        return result;
    }

    /// <summary>
    /// Returns the subscription as it was read before deletion.
    /// </summary>
    public async Task<BillingSubscription> RemoveManualSubscription(string domainId, string subscriptionId)
    {
        var subscription = await ValidateManualSubscription(domainId, subscriptionId);
        await _billingSubscriptionsService.DeleteBySubscriptionId(subscription.SubscriptionId);
        return subscription;
    }

    /// <summary>
    /// IDs are compared ordinally, so "Abc" and "abc" are not duplicates. Every ID is validated
    /// before any deletion, so one invalid ID stops the batch with nothing deleted.
    /// </summary>
    public async Task<IReadOnlyCollection<BillingSubscription>> RemoveManualSubscriptions(
        string domainId,
        IReadOnlyCollection<string> subscriptionIds)
    {
        var duplicates = FindDuplicates(subscriptionIds, StringComparer.Ordinal);
        if (duplicates.Length > 0)
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionDuplicateIds,
                "Повторяющиеся идентификаторы подписок: " + string.Join(", ", duplicates));

        var subscriptionsToRemove = new List<BillingSubscription>();
        foreach (var subscriptionId in subscriptionIds)
            subscriptionsToRemove.Add(await ValidateManualSubscription(domainId, subscriptionId));

        foreach (var subscription in subscriptionsToRemove)
            await _billingSubscriptionsService.DeleteBySubscriptionId(subscription.SubscriptionId);

        return subscriptionsToRemove;
    }

    /// <summary>
    /// Runs three checks in order. The subscription must exist in this domain; one from another
    /// domain is reported as not found. It must be a manual Messenger subscription. Its tariff must
    /// carry one of the allowed named IDs. A missing TariffId gives a null tariff and fails the
    /// third check.
    /// </summary>
    private async Task<BillingSubscription> ValidateManualSubscription(string domainId, string subscriptionId)
    {
        var subscription = await _billingSubscriptionsService.FindBySubscriptionId(subscriptionId);
        if (subscription is null || subscription.DomainId != domainId)
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionNotFound,
                $"Подписка {subscriptionId} не найдена для пространства {domainId}");

        if (subscription is not {Source: "Manual", BillingProduct: BillingProduct.Messenger, TalkProduct: TalkProduct.Messenger})
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionNotManual,
                $"Подписка {subscriptionId} не является ручной подпиской Messenger");

        var tariff = subscription.TariffId is not null
            ? await _cachedTariffsService.GetTariffById(subscription.TariffId)
            : null;
        if (tariff is null || !AllowedManualTariffNames.Any(tariff.HasNamedId))
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionTariffNotManuallyManageable,
                $"Подписка {subscriptionId} заведена на тариф, недоступный для ручного управления");

        return subscription;
    }

    /// <summary>
    /// The clash check lets the same subscription pass, so a record can be updated on its own
    /// tariff. Example: subscription A is on messenger_free and B is on messenger_demo. Moving A to
    /// messenger_demo throws the duplicate-tariff error.
    /// </summary>
    private async Task<string> ResolveExistingSubscriptionId(string domainId, string subscriptionId, string tariffId)
    {
        var subscription = await ValidateManualSubscription(domainId, subscriptionId);
        var existingSubscription = await FindManualSubscriptionByTariff(domainId, tariffId);
        if (existingSubscription is not null && existingSubscription.SubscriptionId != subscription.SubscriptionId)
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionDuplicateTariffNames,
                $"Для пространства {domainId} уже есть ручная подписка {existingSubscription.SubscriptionId} на этот тариф");

        return subscription.SubscriptionId;
    }

    /// <summary>
    /// The old record is removed through RemoveManualSubscription, so it also passes the full
    /// manual-subscription validation and fails loudly if it does not qualify.
    /// </summary>
    private async Task<string> ResolveNewSubscriptionId(string domainId, string tariffId)
    {
        var existingSubscription = await FindManualSubscriptionByTariff(domainId, tariffId);
        if (existingSubscription is not null)
            await RemoveManualSubscription(domainId, existingSubscription.SubscriptionId);

        return Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Loads the domain's subscriptions and keeps those left by
    /// BillingSubscriptionsBatch.CreateActual. It yields null when the Subscriptions list is null
    /// or has no match. SingleOrDefault throws InvalidOperationException if two manual Messenger
    /// subscriptions share the tariff.
    /// </summary>
    private async Task<BillingSubscription?> FindManualSubscriptionByTariff(string domainId, string tariffId) =>
        BillingSubscriptionsBatch.CreateActual(await _billingSubscriptionsService.FindByDomain(domainId, false))
                                 .Subscriptions
                                 ?.SingleOrDefault(s => s.Source == "Manual" &&
                                                        s.BillingProduct == BillingProduct.Messenger &&
                                                        s.TalkProduct == TalkProduct.Messenger &&
                                                        s.TariffId == tariffId);

    /// <summary>
    /// A null name matches no entry under OrdinalIgnoreCase, so it is rejected and the message
    /// shows an empty name.
    /// </summary>
    private static void ValidateAllowedTariffName(string? tariffName)
    {
        if (!AllowedManualTariffNames.Contains(tariffName, StringComparer.OrdinalIgnoreCase))
            throw new MessengerSubscriptionsUpdateException(
                ErrorCodes.MessengerSupportAdmin.SubscriptionTariffNotManuallyManageable,
                $"Тариф {tariffName} недоступен для ручного управления подпиской Messenger");
    }

    /// <summary>
    /// Groups values with the given comparer and returns the key of each group that has more than
    /// one member. A key is its group's first value, so ["a","A","b"] compared ignoring case gives
    /// ["a"].
    /// </summary>
    private static string[] FindDuplicates(IEnumerable<string?> values, IEqualityComparer<string?> comparer) =>
        values.GroupBy(v => v, comparer)
              .Where(g => g.Count() > 1)
              .Select(g => g.Key)
              .ToArray()!;

    /// <summary>
    /// Tariff names are checked against this list ignoring case, and stored tariffs through
    /// HasNamedId.
    /// </summary>
    private static readonly string[] AllowedManualTariffNames =
    [
        "messenger_free",
        "messenger_demo",
        "messenger_trial"
    ];
}
