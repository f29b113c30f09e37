/*
 * Converts billing subscription data into BillingSubscription domain objects, either from an
 * authorization-API SubscriptionModel or from explicit manual parameters. In the model path,
 * validation comes first, then the state and dates are converted. After that come a tariff lookup,
 * which may mark and save a pending-activation record, and resource and modificator extraction.
 * Last, a buyer is resolved through a chain of remote calls: provisioning good, then order bill,
 * then payer abonent, then the requisites lookup. Buyer failures are logged and yield a null
 * buyer. An unknown subscription state throws out of Make.
 */
using AuthModels = TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Billing.Abonents.Client;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Orders.Client;
using TelnoVik.Talk.Platform.Billing.Provisioning.Client;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.Constants;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Focus.Client;
using TelnoVik.Talk.Focus.Models;
using System.Diagnostics.CodeAnalysis;
using Backyard.Data;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services
{
    internal class BillingSubscriptionMaker : IBillingSubscriptionMaker
    {
        public BillingSubscriptionMaker(
            ICachedTariffsService cachedTariffsService,
            IRepository<PendingActivationSubscriptionInfo> pendingActivationSubscriptionsRepository,
            IBillingProvisioningClient billingProvisioningClient,
            IBillingAbonentsClient billingAbonentsClient,
            IBillingOrdersApiClient billingOrdersClient,
            IFocusClient focusClient,
            ILogger<BillingSubscriptionMaker> logger)
        {
            _cachedTariffsService = cachedTariffsService;
            _pendingActivationSubscriptionsRepository = pendingActivationSubscriptionsRepository;
            _billingProvisioningClient = billingProvisioningClient;
            _billingAbonentsClient = billingAbonentsClient;
            _billingOrdersClient = billingOrdersClient;
            _focusClient = focusClient;
            _logger = logger;
        }

        /// <summary>
        /// Returns null instead of a subscription when there is no recipient, when the named id is
        /// neither a tariff nor a modificator, or when a top-level subscription's tariff belongs to
        /// another product. Because FindTariffAsync may update a pending-activation record, a call
        /// is not free of side effects.
        /// </summary>
        public async Task<BillingSubscription> Make(BillingProduct billingProduct, AuthModels.SubscriptionModel subscriptionModel, string source, string domainId)
        {
            var namedId = subscriptionModel.GetNamedId();
            var recipientNamedId = subscriptionModel.RecipientId?.ToString();
            if (recipientNamedId is null || !(TariffName.IsValid(namedId) || ModificatorName.IsValid(namedId)))
                return null;
            // Only top-level subscriptions (no ParentId) are checked against the product. For
            // example, a root tariff whose billing product is Stream is rejected when
            // billingProduct is VCS. Child subscriptions with a parent skip this check.
            if (subscriptionModel.ParentId == null && !IsValidTariffForProduct(billingProduct, namedId))
                return null;
            var state = ConvertSubscriptionState(subscriptionModel.State);
            var beginDate = ConvertDateTime(subscriptionModel.BeginUtcDateTicks);
            var endDate = ConvertDateTime(subscriptionModel.EndUtcDateTicks);
            var tariff = await FindTariffAsync(subscriptionModel);
            var resources = MakeResources(subscriptionModel);
            var modificators = MakeModificators(subscriptionModel);
            var talkProduct = GetTalkProduct(subscriptionModel, tariff);
            // The buyer lookup never throws here. Any failure in the remote chain leaves
            // SubscriptionBuyer null.
            var subscriptionBuyer = await GetSubscriptionBuyerAsync(subscriptionModel);
            // A messenger modificator is always filed under the Messenger product, whatever
            // product the caller passed.
            var finalBillingProduct = IsMessengerModificator(subscriptionModel) ? BillingProduct.Messenger : billingProduct;
            var billingSubscription =  new BillingSubscription(
                domainId: domainId,
                subscriptionId: subscriptionModel.Id.ToString(),
                parentId: subscriptionModel.ParentId?.ToString(),
                recipientId: subscriptionModel.RecipientId?.ToString(),
                state: state,
                beginDate: beginDate,
                endDate: endDate,
                updated: DateTime.UtcNow,
                source: source,
                tariffId: tariff?.Id,
                resources: resources,
                modificators: modificators,
                billingProduct: finalBillingProduct,
                talkProduct: talkProduct
                )
            {
                SubscriptionBuyer = subscriptionBuyer,
            };
            return billingSubscription;
        }

        /// <summary>
        /// Builds an active subscription for manual creation with a fresh Guid id and no parent,
        /// resources or modificators. Updated is set to beginDate rather than the current time, and
        /// the tariff is resolved as of beginDate. The recipient is the billing account, the source
        /// is fixed to "User", and IsTrial comes from the tariff name alone.
        /// </summary>
        public async Task<BillingSubscription> Make(string domainId, string billingAccount, BillingProduct billingProduct, DateTime beginDate, DateTime endDate, string tariffNamedId)
        {
            var tariff = await _cachedTariffsService.GetTariffByNamedId(tariffNamedId, beginDate);
            // Only Stream maps to Stream; every other product, Messenger included, becomes
            // VCS.
            var talkProduct = billingProduct == BillingProduct.Stream
                ? TalkProduct.Stream
                : TalkProduct.VCS;
            return new BillingSubscription(
                domainId: domainId,
                subscriptionId: Guid.NewGuid().ToString(),
                parentId: null,
                recipientId: billingAccount,
                state: BillingSubscriptionState.Active,
                beginDate: beginDate,
                endDate: endDate,
                updated: beginDate,
                source: "User",
                tariffId: tariff.Id,
                resources: null,
                modificators: null,
                billingProduct: billingProduct,
                talkProduct: talkProduct)
            {
                IsTrial = TariffName.IsTrial(tariffNamedId),
            };
        }

        /// <summary>
        /// A resolved tariff's NamedId decides the product. Only without one does the raw named id
        /// matter: it is lowercased and compared to the messenger modificator constant, and
        /// anything else is Unknown.
        /// </summary>
        private static TalkProduct GetTalkProduct(AuthModels.SubscriptionModel subscriptionModel, Tariff tariff)
        {
            if (!string.IsNullOrWhiteSpace(tariff?.NamedId))
            {
                return TariffName.GetProductByTariffName(tariff.NamedId);
            }
            switch (subscriptionModel.GetNamedId().ToLowerInvariant())
            {
                case BillingProductModificatorNamedIds.Messenger:
                    return TalkProduct.Messenger;
                default:
                    return TalkProduct.Unknown;
            }
        }

        private static bool IsMessengerModificator(
            [NotNull] AuthModels.SubscriptionModel subscriptionModel) =>
            subscriptionModel.GetNamedId().EqualsIgnoreCase(ModificatorName.Messenger);

        /// <summary>
        /// Returns null for child subscriptions and for named ids that are not valid tariffs. The
        /// messenger modificator is the exception: it always looks up the "messenger_paid" tariff,
        /// even when it has a parent.
        /// </summary>
        private async Task<Tariff> FindTariffAsync(
            [NotNull] AuthModels.SubscriptionModel subscriptionModel)
        {
            var namedId = subscriptionModel.GetNamedId();
            if (IsMessengerModificator(subscriptionModel))
            {
                namedId = "messenger_paid";
            }
            else if (subscriptionModel.ParentId != null || !TariffName.IsValid(namedId))
            {
                return null;
            }

            // The lifted comparison is false when BeginUtcDateTicks is null, so a missing begin
            // date, like one not after _earliestTariffDate, falls back to the current UTC time.
            var onDate = subscriptionModel.BeginUtcDateTicks > _earliestTariffDate.Ticks
                ? new DateTime(subscriptionModel.BeginUtcDateTicks.Value, DateTimeKind.Utc)
                : DateTime.UtcNow;
            // The subscription id is uppercased before matching, so stored ids must be uppercase.
            // SingleOrDefault throws if more than one record matches.
            var pendingActivationSubscription = _pendingActivationSubscriptionsRepository.GetAll()
                .SingleOrDefault(x => x.SubscriptionId == subscriptionModel.Id.ToString().ToUpper());
            if (pendingActivationSubscription != null)
            {
                // For a pending-activation subscription, the tariff is looked up one day after
                // _earliestTariffDate instead of the begin date. The record is marked processed
                // and saved before the lookup, so later calls for the same id may no longer match
                // it.
                onDate = _earliestTariffDate.AddDays(1);
                pendingActivationSubscription.MakeProcessed();
                await _pendingActivationSubscriptionsRepository.UpdateAsync(pendingActivationSubscription);
            }

            return await _cachedTariffsService.GetTariffByNamedId(namedId, onDate);
        }

        /// <summary>
        /// The users, rooms and kiosks counts are filled for every valid tariff or modificator, and
        /// the messenger users count is always set. The other counts are added only when the named
        /// id matches exactly, which is case-sensitive here, unlike the EqualsIgnoreCase checks
        /// elsewhere.
        /// </summary>
        private static BillingSubscriptionResources MakeResources(
            [NotNull] AuthModels.SubscriptionModel subscriptionModel)
        {
            var namedId = subscriptionModel.GetNamedId();
            if (!TariffName.IsValid(namedId) && !ModificatorName.IsValid(namedId))
            {
                return null;
            }

            var usersCount = subscriptionModel.GetUsersCount();
            var roomsCount = subscriptionModel.GetRoomsCount();
            var kiosksCount = subscriptionModel.GetKiosksCount();
            var resources = new BillingSubscriptionResources(usersCount, roomsCount, kiosksCount);
            if (namedId == "deepfake_detector")
            {
                resources.DeepFakeDetectionsCount = subscriptionModel.GetDeepFakeChecksCount();
            }

            // Webinar and broadcast read the same viewer, speaker, event and email getters but
            // store them in separate fields, so one subscription fills only one of the two groups.
            if (namedId == BillingProductModificatorNamedIds.Webinar)
            {
                resources.WebinarViewersCount = subscriptionModel.GetViewersCount();
                resources.WebinarSpeakersCount = subscriptionModel.GetSpeakersCount();
                resources.WebinarEventsCount = subscriptionModel.GetEventsCount();
                resources.WebinarEmailsCount = subscriptionModel.GetEmailsCount();
            }

            if (namedId == BillingProductModificatorNamedIds.Broadcast)
            {
                resources.BroadcastViewersCount = subscriptionModel.GetViewersCount();
                resources.BroadcastSpeakersCount = subscriptionModel.GetSpeakersCount();
                resources.BroadcastEventsCount = subscriptionModel.GetEventsCount();
                resources.BroadcastEmailsCount = subscriptionModel.GetEmailsCount();
            }

            resources.MessengerUsersCount = subscriptionModel.GetMessengerUsersCount();

            if (namedId == "whiteboards")
            {
                resources.WhiteboardLicenseCount = subscriptionModel.GetWhiteboardsLicenseCount();
            }

            return resources;
        }

        /// <summary>
        /// Returns null for tariffs. For a modificator, each flag is true only when the named id
        /// equals its constant ignoring case, so at most one feature comes from one subscription.
        /// </summary>
        private static BillingSubscriptionModificators MakeModificators(
            [NotNull] AuthModels.SubscriptionModel subscriptionModel)
        {
            var namedId = subscriptionModel.GetNamedId();
            if (!ModificatorName.IsValid(namedId))
            {
                return null;
            }

            var includeVideoTerminal = namedId.EqualsIgnoreCase(BillingProductModificatorNamedIds.Videoterminal);
            var includeSip = namedId.EqualsIgnoreCase(BillingProductModificatorNamedIds.Sip);
            var includeDlp = namedId.EqualsIgnoreCase(BillingProductModificatorNamedIds.Dlp);

            var invitesCount = 0;
            // Expects exactly one service holding exactly one Emails resource with a non-null
            // count. Otherwise Single or Value throws, and the exception leaves Make.
            if (namedId.EqualsIgnoreCase(BillingProductModificatorNamedIds.Invites))
            {
                invitesCount = Convert.ToInt32(subscriptionModel.Services.Single().Resources
                    .Single(x => x.NamedId == BillingProductModificatorNamedIds.Emails).Count.Value);
            }

            // The messenger flag also needs a positive users count: a messenger modificator with
            // zero users gives false.
            var messengerCount = namedId.EqualsIgnoreCase(BillingProductModificatorNamedIds.Messenger) &&
                                 subscriptionModel.GetMessengerUsersCount() > 0;

            var clientsTelemetry =
                namedId.EqualsIgnoreCase("clientstelemetry");

            var unlimitedWhiteboard =
                namedId.EqualsIgnoreCase("whiteboards_unlimited");

            return new BillingSubscriptionModificators(
                includeKiosk: includeVideoTerminal,
                includeSip: includeSip,
                additionalStreamEmails: invitesCount,
                includeMessenger: messengerCount)
            {
                IncludeClientsTelemetry = clientsTelemetry,
                IncludeDlp = includeDlp,
                UnlimitedWhiteboards = unlimitedWhiteboard
            };
        }

        /// <summary>
        /// Ticks are read as UTC. A null input stays null, so a subscription can have an open begin
        /// or end.
        /// </summary>
        private static DateTime? ConvertDateTime(long? ticks)
        {
            if (!ticks.HasValue)
                return null;
            return new DateTime(ticks.Value, DateTimeKind.Utc);
        }

        /// <summary>
        /// Any state other than Active, Inactive or Wait throws ArgumentOutOfRangeException. It is
        /// not caught, so Make fails for that subscription.
        /// </summary>
        private static BillingSubscriptionState ConvertSubscriptionState(AuthModels.SubscriptionState state)
        {
            switch (state)
            {
                case AuthModels.SubscriptionState.Active:
                    return BillingSubscriptionState.Active;
                case AuthModels.SubscriptionState.Inactive:
                    return BillingSubscriptionState.Inactive;
                case AuthModels.SubscriptionState.Wait:
                    return BillingSubscriptionState.Wait;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        private static bool IsValidTariffForProduct(BillingProduct billingProduct, string tariffName)
        {
            var tariffProduct = TariffName.GetBillingProductByTariffName(tariffName);
            return billingProduct == tariffProduct;
        }

        /// <summary>
        /// A person is built from the abonent alone, so requisites may be null for that case.
        /// Individual and legal buyers read names and INN from requisites and need them present. An
        /// unknown abonent type throws with its id and name.
        /// </summary>
        private static SubscriptionBuyerBase CreateSubscriptionBuyer(Abonents.Models.Abonent abonent, Requisites requisites)
        {
            switch (abonent.Type)
            {
                case Abonents.Models.AbonentType.Person:
                    return new SubscriptionBuyerPerson
                    {
                        Inn = abonent.InnKpp?.Inn,
                        PersonName = abonent.Name,
                    };
                case Abonents.Models.AbonentType.Individual:
                    return new SubscriptionBuyerIndividual
                    {
                        Inn = requisites.Inn,
                        IndividualLastName = requisites.Ip.StructuredFio.LastName,
                        IndividualFirstName = requisites.Ip.StructuredFio.FirstName,
                        IndividualMiddleName = requisites.Ip.StructuredFio.MiddleName,
                    };
                case Abonents.Models.AbonentType.Legal:
                    return new SubscriptionBuyerLegal
                    {
                        Inn = requisites.Inn,
                        LegalNameShort = requisites.Ul.LegalName.Short,
                    };
                default:
                    throw new Exception($"Неизвестный тип абонента, Id: {abonent.Id}, Name: {abonent.Name}");
            }
        }

        /// <summary>
        /// Only non-person abonents trigger the remote requisites lookup by INN. A missing result
        /// throws, and GetSubscriptionBuyerAsync turns that into a null buyer.
        /// </summary>
        private async Task<Requisites> GetRequisitesIfNeededAsync(Abonents.Models.Abonent abonent)
        {
            if (abonent.Type == Abonents.Models.AbonentType.Person)
                return null;
            var requisites = await _focusClient.GetRequisitesByInn(abonent.InnKpp.Inn);
            if (requisites == null)
                throw new Exception($"В Фокусе нет реквизитов организации {abonent.InnKpp.Inn}. Нужно заполнить их вручную");
            _logger.LogInformation("Организация {inn} найдена в Фокусе", abonent.InnKpp.Inn);
            return requisites;
        }

        /// <summary>
        /// Each step feeds the next: the good yields a bill id, the bill yields the payer id, and
        /// the payer abonent decides whether requisites are needed. An exception at any step is
        /// logged and null is returned.
        /// </summary>
        private async Task<SubscriptionBuyerBase> GetSubscriptionBuyerAsync(AuthModels.SubscriptionModel subscriptionModel)
        {
            try
            {
                var good = await _billingProvisioningClient.GetGood(subscriptionModel.Id);
                var bill = await _billingOrdersClient.GetBillById(good.BillId);
                var abonent = await _billingAbonentsClient.GetAbonentById(bill.PayerId);
                var requisites = await GetRequisitesIfNeededAsync(abonent);
                return CreateSubscriptionBuyer(abonent, requisites);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Couldn't get SubscriptionBuyer");
                return null;
            }
        }

        private readonly ICachedTariffsService _cachedTariffsService;
        private readonly IRepository<PendingActivationSubscriptionInfo> _pendingActivationSubscriptionsRepository;
        private readonly IBillingProvisioningClient _billingProvisioningClient;
        private readonly IBillingAbonentsClient _billingAbonentsClient;
        private readonly IBillingOrdersApiClient _billingOrdersClient;
        private readonly IFocusClient _focusClient;
        private readonly ILogger<BillingSubscriptionMaker> _logger;
        /// <summary>
        /// Reference date for tariff lookups. Begin dates at or before it count as unusable, and
        /// pending activations are resolved one day after it.
        /// </summary>
        private readonly DateTime _earliestTariffDate = new DateTime(2000, 01, 01, 0, 0, 0, DateTimeKind.Utc);
    }
}
