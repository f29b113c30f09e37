/*
 * Converts a billing-side SubscriptionModel into a BillingSubscription, or builds a trial
 * subscription for a domain. Make returns null when the model has no recipient, when its named id
 * is neither a tariff nor a modificator, or when a top-level model names a tariff of another
 * billing product. Otherwise it converts the state and tick dates, resolves the tariff through the
 * cached tariffs service, and derives resources and modificators from the model's services.
 * Resolving the tariff can also mark a pending-activation entry as processed and save it, so Make
 * writes as well as reads.
 */
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.Billing.Tariffs.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using TelnoVik.Talk.Common.Extensions;
using Backyard.Data;

using JetBrains.Annotations;

namespace TelnoVik.Talk.Billing.Subscriptions.Services
{
    internal class BillingSubscriptionMaker : IBillingSubscriptionMaker
    {
        public BillingSubscriptionMaker(
            ICachedTariffsService cachedTariffsService,
            IRepository<PendingActivationSubscriptionInfo> pendingActivationSubscriptionsRepository)
        {
            _cachedTariffsService = cachedTariffsService;
            _pendingActivationSubscriptionsRepository = pendingActivationSubscriptionsRepository;
        }

        public async Task<BillingSubscription> Make(BillingProduct billingProduct, SubscriptionModel subscriptionModel, string source, string domainId)
        {
            if (subscriptionModel.RecipientId?.ToString() == null)
                return null;

            // The named id comes from the first service only, and GetNamedId throws if the model
            // has no services.
            var tariffOrModificatorName = subscriptionModel.GetNamedId();
            var isValidTariffName = TariffName.IsValid(tariffOrModificatorName) || ModificatorName.IsValid(tariffOrModificatorName);
            if (!isValidTariffName)
                return null;

            // Only top-level subscriptions, those with a null ParentId, are checked against the
            // requested product. Child subscriptions skip the check.
            if (subscriptionModel.ParentId == null && !IsValidTariffForProduct(billingProduct, tariffOrModificatorName))
                return null;

            // An unrecognised state throws here instead of returning null.
            var state = ConvertSubscriptionState(subscriptionModel.State);
            var beginDate = ConvertDateTime(subscriptionModel.BeginUtcDateTicks);
            var endDate = ConvertDateTime(subscriptionModel.EndUtcDateTicks);
            // The tariff is null for child subscriptions and for modificator names, so TariffId is
            // null and the talk product is derived from a null name.
            var tariff = await FindTariffAsync(subscriptionModel);

            var resources = MakeResources(subscriptionModel);
            var modificators = MakeModificators(subscriptionModel);

            var talkProduct = TariffName.GetProductByTariffName(tariff?.NamedId);

            return new BillingSubscription(
                domainId,
                subscriptionModel.Id.ToString(),
                subscriptionModel.ParentId?.ToString(),
                subscriptionModel.RecipientId?.ToString(),
                state,
                beginDate,
                endDate,
                DateTime.UtcNow,
                source,
                tariff?.Id,
                resources,
                modificators,
                billingProduct,
                talkProduct
            );
        }

        /// <summary>
        /// Builds an Active trial subscription that runs from now for actualityPeriod and has a
        /// fresh GUID as SubscriptionId. It has no parent, resources or modificators, and its
        /// Updated equals its start.
        /// </summary>
        public async Task<BillingSubscription> MakeTrialSubscription(string domainId, string billingAccount, TimeSpan actualityPeriod, BillingProduct billingProduct)
        {
            var beginDate = DateTime.UtcNow;
            var endDate = beginDate.Add(actualityPeriod);

            // The result's Id is read directly, so this depends on a trial tariff existing for the
            // product as of beginDate.
            var trialTariff = await _cachedTariffsService.GetTariffByNamedId(TariffName.GetTrialTariffName(billingProduct), beginDate);

            // Only BillingProduct.Stream maps to the Stream talk product; every other product gets
            // VCS.
            var talkProduct = billingProduct == BillingProduct.Stream
                ? TalkProduct.Stream
                : TalkProduct.VCS;

            return new BillingSubscription(domainId,
                Guid.NewGuid().ToString(),
                parentId: null,
                billingAccount,
                BillingSubscriptionState.Active,
                beginDate,
                endDate,
                beginDate,
                TrialSubscriptionSource,
                trialTariff.Id,
                resources: null,
                modificators: null,
                billingProduct,
                talkProduct)
            {
                IsTrial = true
            };
        }

        /// <summary>
        /// Returns null for child subscriptions and for names that are not tariffs. Otherwise it
        /// fetches the tariff as of a chosen date.
        /// </summary>
        private async Task<Tariff> FindTariffAsync(SubscriptionModel subscriptionModel)
        {
            var namedId = subscriptionModel.GetNamedId();
            if (subscriptionModel.ParentId != null || !TariffName.IsValid(namedId))
                return null;

            // Begin ticks later than 2000-01-01 are used as the lookup date. Null, zero or earlier
            // ticks fall back to the current time, because a lifted comparison with null is false.
            var onDate = (subscriptionModel.BeginUtcDateTicks > _earliestTariffDate.Ticks)
                ? new DateTime((long)subscriptionModel.BeginUtcDateTicks, DateTimeKind.Utc)
                : DateTime.UtcNow;

            // The subscription id is upper-cased before matching. SingleOrDefault throws if more
            // than one pending entry has that id.
            var pendingActivation = _pendingActivationSubscriptionsRepository.GetAll().SingleOrDefault(x => x.SubscriptionId == subscriptionModel.Id.ToString().ToUpper());
            if (pendingActivation != null)
            {
                // A pending activation forces the lookup to 2000-01-02 whatever the begin date is.
                // The entry is marked processed and saved before the tariff is fetched.
                onDate = _earliestTariffDate.AddDays(1);

                pendingActivation.MakeProcessed();
                await _pendingActivationSubscriptionsRepository.UpdateAsync(pendingActivation);
            }

            return await _cachedTariffsService.GetTariffByNamedId(namedId, onDate);
        }

        /// <summary>
        /// Returns null only for names that are neither tariffs nor modificators. The base counts
        /// are summed across all of the model's services.
        /// </summary>
        private static BillingSubscriptionResources MakeResources(SubscriptionModel subscriptionModel)
        {
            var namedId = subscriptionModel.GetNamedId();
            if (!TariffName.IsValid(namedId) && !ModificatorName.IsValid(namedId)) // NOTE Модификатор не ресурс? С одной стороны - да; с другой - теоретически Активити/Билли может отдать нам аддоны на базовые сущности только как подписки с neamedId = имя аддона.
                return null;

            var resources = new BillingSubscriptionResources(
                subscriptionModel.GetUsersCount(),
                subscriptionModel.GetRoomsCount(),
                subscriptionModel.GetKiosksCount());

            // These comparisons are exact and case-sensitive, unlike the case-insensitive
            // modificator checks below.
            if (subscriptionModel.GetNamedId() == "webinar")
            {
                resources.WebinarViewersCount = subscriptionModel.GetViewersCount();
                resources.WebinarSpeakersCount = subscriptionModel.GetSpeakersCount();
                resources.WebinarEventsCount = subscriptionModel.GetEventsCount();
                resources.WebinarEmailsCount = subscriptionModel.GetEmailsCount();
            }

            if (subscriptionModel.GetNamedId() == "broadcast")
            {
                resources.BroadcastViewersCount = subscriptionModel.GetViewersCount();
                resources.BroadcastSpeakersCount = subscriptionModel.GetSpeakersCount();
                resources.BroadcastEventsCount = subscriptionModel.GetEventsCount();
                resources.BroadcastEmailsCount = subscriptionModel.GetEmailsCount();
            }

            return resources;
        }

        /// <summary>
        /// Returns null unless the named id is a modificator. The flags come from case-insensitive
        /// comparisons of that name.
        /// </summary>
        private static BillingSubscriptionModificators MakeModificators(SubscriptionModel subscriptionModel)
        {
            var namedId = subscriptionModel.GetNamedId();

            if (!ModificatorName.IsValid(namedId))
                return null;

            var includeKiosk = namedId.EqualsIgnoreCase("videoterminal");
            var includeSip = namedId.EqualsIgnoreCase("sip");

            var additionalStreamEmails = 0;

            // For "invites", the count is read from the model's only service and its only resource
            // named exactly "emails". Single throws if there is not exactly one of each, and Value
            // throws if the count is null.
            if (namedId.EqualsIgnoreCase("invites"))
                additionalStreamEmails = Convert.ToInt32(subscriptionModel.Services.Single().Resources.Single(x => x.NamedId == "emails").Count.Value);

            return new BillingSubscriptionModificators(includeKiosk, includeSip, additionalStreamEmails);
        }

        [CanBeNull]
        private static DateTime? ConvertDateTime(long? ticks)
        {
            // Ticks are read as UTC, so no time-zone conversion happens.
            return ticks == null ? (DateTime?)null : new DateTime((long)ticks, DateTimeKind.Utc);
        }

        private static BillingSubscriptionState ConvertSubscriptionState(SubscriptionState state)
        {
            switch (state)
            {
                case SubscriptionState.Active:
                    return BillingSubscriptionState.Active;
                case SubscriptionState.Inactive:
                    return BillingSubscriptionState.Inactive;
                case SubscriptionState.Wait:
                    return BillingSubscriptionState.Wait;
                default:
                    // Any SubscriptionState other than these three makes Make throw.
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// Compares the product derived from the tariff name with the product being synchronised. A
        /// mismatch makes Make return null.
        /// </summary>
        private static bool IsValidTariffForProduct(BillingProduct billingProduct, string tariffName)
        {
            var tariffProduct = TariffName.GetBillingProductByTariffName(tariffName);
            return billingProduct == tariffProduct;
        }
        
        private const string TrialSubscriptionSource = "User";

        /// <summary>
        /// Serves as both the threshold for trusting begin ticks and the base of the
        /// pending-activation date.
        /// </summary>
        private readonly DateTime _earliestTariffDate = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly ICachedTariffsService _cachedTariffsService;
        private readonly IRepository<PendingActivationSubscriptionInfo> _pendingActivationSubscriptionsRepository;
    }
}
