/*
 * Creates or updates billing accounts through a portal client that runs as a service user, manages
 * trial subscriptions, and activates codes for products. Code activation runs in a fixed order:
 * the account is created or patched with requisites for the product, the code is activated in
 * billing, and a failure is thrown as an exception. On success, the subscriptions tied to the code
 * are fetched, built into domain subscriptions, compared with stored ones, saved, and the
 * activation is written to history. The recurrent payment link is found by first turning the
 * billing account into an abonent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Backyard.Data;

using Microsoft.Extensions.Logging;

using Portal.BillingAccounts;
using Portal.ClientEx;

using TelnoVik.Billy.Billing.AuthorizationApi.Client;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.Platform.Billing.Abonents.Client;
using TelnoVik.Talk.Platform.Billing.Authorization.Client;
using TelnoVik.Talk.Platform.Billing.Client;
using TelnoVik.Talk.Platform.Billing.Client.Errors;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Domain;
using TelnoVik.Talk.Platform.Billing.Extensions;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Services;
using TelnoVik.Talk.Billing.Payments.Client;

namespace TelnoVik.Talk.Platform.Billing.Services
{
    /// <summary>
    ///     Класс для управления счетами и номером счета в Биллинге.
    /// </summary>
    internal class BillingService : IBillingService
    {
        /// <summary>
        ///     Логгер.
        /// </summary>
        private readonly ILogger<BillingService> _logger;

        /// <summary>
        /// The class holds only readonly injected dependencies and one constant, so calls share no
        /// mutable state.
        /// </summary>
        private readonly IPortalClientFactory _portalClientFactory;
        private readonly IBillingClient _billingClient;
        private readonly IInternationalStoreClient _internationalStoreClient;
        private readonly IBillingSubscriptionsService _billingSubscriptionsService;
        private readonly IBillingAuthorizationClient _billingAuthorizationClient;
        private readonly IBillingSubscriptionMaker _billingSubscriptionMaker;
        private readonly IRepository<ActivationInfo> _activationHistoryRepository;
        private readonly IBillingAbonentsClient _billingAbonentsClient;
        private readonly IBillingPaymentsClient _billingPaymentsClient;
        /// <summary>
        /// Source tag passed to the subscription maker for every subscription built from an
        /// activation code.
        /// </summary>
        private const string BillingSubscriptionSource = "Activation";

        public BillingService(
            ILogger<BillingService> logger,
            IPortalClientFactory portalClientFactory,
            IBillingClient billingClient,
            IBillingSubscriptionsService billingSubscriptionsService,
            IBillingAuthorizationClient billingAuthorizationClient,
            IBillingSubscriptionMaker billingSubscriptionMaker,
            IRepository<ActivationInfo> activationHistoryRepository,
            IInternationalStoreClient internationalStoreClient,
            IBillingAbonentsClient billingAbonentsClient,
            IBillingPaymentsClient billingPaymentsClient
        )
        {
            _portalClientFactory = portalClientFactory;
            _billingClient = billingClient;
            _billingSubscriptionsService = billingSubscriptionsService;
            _billingAuthorizationClient = billingAuthorizationClient;
            _billingSubscriptionMaker = billingSubscriptionMaker;
            _activationHistoryRepository = activationHistoryRepository;
            _internationalStoreClient = internationalStoreClient;
            _billingAbonentsClient = billingAbonentsClient;
            _billingPaymentsClient = billingPaymentsClient;
            _logger = logger;
        }

        /// <summary>
        /// Builds on-prem requisites from the key and reuses the shared create-or-patch path, so
        /// repeated calls for the same account update the requisites instead of failing.
        /// </summary>
        public Task EnsureOnPremBillingAccountExist(Guid accountId, string onPremKey)
        {
            var requisites = TalkBillingRequisites.MakeBillingRequisitesForOnPrem(onPremKey);
            return CreateOrUpdateBillingAccount(accountId, requisites);
        }

        /// <summary>
        ///     Создание или обновление данных о аккаунте в Биллинге.
        /// </summary>
        /// <param name="billingAccount">Номер аккаунта в Биллинге.</param>
        /// <param name="domainId">Id домена.</param>
        /// <param name="domainUrl">Первичный урл домена.</param>
        public Task CreateOrUpdateVcsBillingAccount(string billingAccount, string domainId, string domainUrl)
        {
            // Guid.Parse throws FormatException for a string that is not a GUID, before any portal
            // call is made.
            var accountId = Guid.Parse(billingAccount);
            var requisites = TalkBillingRequisites.MakeVcsBillingRequisites(domainId, domainUrl);
            return CreateOrUpdateBillingAccount(accountId, requisites);
        }

        public Task CreateOrUpdateStreamBillingAccount(string billingAccount, string domainId, string domainUrl)
        {
            // Same flow as the VCS variant but with Stream requisites; the private overload picks
            // between the two by product.
            var accountId = Guid.Parse(billingAccount);
            var requisites = TalkBillingRequisites.MakeStreamBillingRequisites(domainId, domainUrl);
            return CreateOrUpdateBillingAccount(accountId, requisites);
        }

        public async Task<BillingSubscription> ActivateTrialSubscription(string domainId, string billingAccount, BillingProduct billingProduct, bool isWelcome = false)
        {
            // The welcome flag wins over the product: with isWelcome false, Stream gives
            // "stream_trial" and any other product gives "trial".
            var note = isWelcome ? "welcome" : billingProduct == BillingProduct.Stream ? "stream_trial" : "trial";
            // The trial spans seven days from the current UTC time; DateTime.UtcNow is read twice,
            // so the end can be a few ticks more than exactly seven days after the start.
            var subscription = await _billingSubscriptionMaker.Make(domainId, billingAccount, billingProduct, DateTime.UtcNow, DateTime.UtcNow.AddDays(7), note);
            await _billingSubscriptionsService.AddOrReplace(subscription, false);
            return subscription;
        }

        public async Task<BillingSubscription> DeactivateTrialSubscription(string domainId, BillingProduct billingProduct)
        {
            // Inactive subscriptions are fetched too (validOnly false), and the filter below keeps
            // only active trials of the requested product.
            var subscriptions = await _billingSubscriptionsService.FindByDomain(domainId, validOnly: false);
            // LastOrDefault takes the last match in the order FindByDomain returns; if several
            // active trials match, only that one is deactivated.
            var trialSubscription = subscriptions.LastOrDefault(
                x => x.IsTrial && x.BillingProduct == billingProduct && x.State == BillingSubscriptionState.Active);
            if (trialSubscription != null)
            {
                trialSubscription.Deactivate();
                await _billingSubscriptionsService.AddOrReplace(trialSubscription, false);
                _logger.LogInformation("Деактивирована триальная подписка, {domainId}, {billingProduct}, {trialSubscriptionId}", domainId, billingProduct.ToString(), trialSubscription.Id);
                return trialSubscription;
            }

            _logger.LogWarning("Не найдена триальная подписка для деактивации, {domainId}, {billingProduct}", domainId, billingProduct.ToString());

            // Returns null instead of throwing when no active trial matches, so callers must check
            // for null.
            return null;
        }

        public async Task<bool> BillingAccountExists(string billingAccount)
        {
            var accountId = Guid.Parse(billingAccount);
            var portalClient = _portalClientFactory.CreateClientWithServiceUser();
            var operationResult = await portalClient.BillingAccount.GetAsync(accountId);
            // The not-found status is turned into false before EnsureSuccess, so only other portal
            // errors surface from this method.
            if (operationResult.ServiceErrorStatus == Portal.Common.ErrorStatus.SrvAccountNotFound)
            {
                return false;
            }

            operationResult.EnsureSuccess();

            return true;
        }

        public async Task<IDictionary<string, bool>> BillingAccountsExist(IReadOnlyCollection<string> billingAccounts)
        {
            // Any string that is not a GUID throws FormatException here, and no batch request is
            // sent.
            var accountIds = billingAccounts
                             .Select(Guid.Parse)
                             .ToArray();

            var portalClient = _portalClientFactory.CreateClientWithServiceUser();
            var operationResult = await portalClient.BillingAccount.BatchGetAsync(accountIds);
            operationResult.EnsureSuccess();
            var existingAccounts = operationResult.Response.Select(a => a.Id.ToString()).ToHashSet();
            // The result has one entry per input string; ToDictionary throws ArgumentException if
            // the same string appears twice in the input.
            return billingAccounts.ToDictionary(a => a, a => existingAccounts.Contains(a));
        }

        public async Task<CodeActivationResult> ActivateCodeForProduct(string billingAccount, string activationCode, string domainId, string domainUrl, BillingProduct billingProduct, string userIdActivatedBy)
        {
            // ActivateCode creates or patches the account first, so the requisites are written
            // even when the activation itself fails.
            var activationResult = await ActivateCode(activationCode, billingAccount, billingProduct, domainId, domainUrl);

            if (!activationResult.IsSuccess)
            {
                // On failure, MapToException supplies the thrown exception, and no subscriptions
                // or history entries are saved on this path.
                throw activationResult.MapToException();
            }

            return await ProcessSuccessfulActivation(billingAccount, activationCode, domainId, billingProduct, userIdActivatedBy);
        }

        public async Task<BillingProduct> GetBillingProductByActivationCode(string activationCode)
        {
            var subscriptions = await _billingAuthorizationClient.GetSubscriptionsByActivationCodeAsync(activationCode);
            // Only the first subscription's product code is used; when the code has no
            // subscriptions, the result is BillingProduct.Unknown.
            var productCode = subscriptions.EnsuredValue.Subscriptions.FirstOrDefault()?.ProductCode;
            return productCode == null ? BillingProduct.Unknown : productCode.Value.GetBillingProduct();
        }

        public async Task<Guid> GetInternationalPayToken(string domainUrl, string billingAccount, string userPortalUserId, string email, string mobilePhone, string fullname)
        {
            return await _internationalStoreClient.GetInternationalPayToken(domainUrl, billingAccount, userPortalUserId, email, mobilePhone, fullname);
        }

        public async Task<Guid?> GetAbonentId(string billingAccount)
        {
            // A billing account that is not a GUID gives null instead of throwing, unlike the
            // methods that use Guid.Parse.
            if (!Guid.TryParse(billingAccount, out var id))
                return null;
            return await _billingAbonentsClient.GetAbonentId(id);
        }

        public async Task<string> GetRecurrentPageLink(string billingAccount)
        {
            var abonentId = await GetAbonentId(billingAccount);
            // When GetAbonentId gives null, the payments client is not called and the link is
            // null.
            if (abonentId == null)
                return null;
            return await _billingPaymentsClient.GetRecurrentPageLinkByAbonent(abonentId.Value);
        }

        /// <summary>
        ///     Создание или обновление данных о аккаунте в Биллинге.
        /// </summary>
        /// <param name="accountId">Id аккаунта.</param>
        /// <param name="requisites">Реквизиты для хранения в аккаунте.</param>
        private async Task CreateOrUpdateBillingAccount(Guid accountId, BillingRequisites requisites)
        {
            // Creation is tried first. If the portal reports the account already exists, the same
            // requisites are applied with a patch, so callers see one create-or-update operation.
            // Any other error, including a failed patch, surfaces through EnsureSuccess.
            var portalClient = _portalClientFactory.CreateClientWithServiceUser();
            var operationResult = await portalClient.BillingAccount.CreateAsync(new Account(accountId, requisites));
            if (operationResult.ServiceErrorStatus == Portal.Common.ErrorStatus.SrvAccountAlreadyExists)
            {
                var request = new PatchAccountRequest(new PatchAccountContent(requisites));
                var response = await portalClient.BillingAccount.PatchAsync(accountId, request);
                response.EnsureSuccess();
            }
            else
            {
                operationResult.EnsureSuccess();
            }
        }

        private async Task<BillingResponse<ActivationCodeError>> ActivateCode(string activationCode, string billingAccount, BillingProduct billingProduct, string domainId, string domainUrl)
        {
            // The account must exist with current requisites before Activate is called against it.
            await CreateOrUpdateBillingAccount(billingAccount, domainId, domainUrl, billingProduct);

            var activationResult = await _billingClient.Activate(Guid.Parse(billingAccount), activationCode);
            return activationResult;
        }

        private async Task<CodeActivationResult> ProcessSuccessfulActivation(string billingAccount, string activationCode, string domainId, BillingProduct billingProduct, string userIdActivatedBy)
        {
            // The code's subscriptions are read from the authorization client only after
            // activation has succeeded.
            var billingSubscriptions = (await _billingAuthorizationClient.GetSubscriptionsByActivationCodeAsync(activationCode)).EnsuredValue.Subscriptions;
            var subscriptionList = await MakeBillingSubscriptionsAsync(billingProduct, billingSubscriptions, domainId);
            // The tariff id is the NamedId of the first service of the first subscription without
            // a parent; the null-conditional chain yields null when there is no such subscription
            // or it has no services.
            var tariffNamedId = billingSubscriptions?.FirstOrDefault(s => !s.ParentId.HasValue)?.Services?.FirstOrDefault()?.NamedId;
            // This comparison runs before AddOrReplaceListAsync, so the lookups see the
            // subscriptions stored before this activation.
            var codeActivationResult = await GetCodeActivationResult(tariffNamedId, subscriptionList, billingProduct);

            await _billingSubscriptionsService.AddOrReplaceListAsync(subscriptionList);

            // History is written last, only after the subscriptions have been saved.
            await SaveActivationInfo(billingAccount, activationCode, domainId, billingProduct, userIdActivatedBy);

            return codeActivationResult;
        }

        private async Task CreateOrUpdateBillingAccount(string billingAccount, string domainId, string domainUrl, BillingProduct billingProduct)
        {
            // Stream gets stream requisites; every other product, including Unknown, gets VCS
            // requisites.
            if (billingProduct == BillingProduct.Stream)
                await CreateOrUpdateStreamBillingAccount(billingAccount, domainId, domainUrl);
            else
                await CreateOrUpdateVcsBillingAccount(billingAccount, domainId, domainUrl);
        }

        private async Task<CodeActivationResult> GetCodeActivationResult(string tariffNamedId, List<BillingSubscription> subscriptions, BillingProduct billingProduct)
        {
            // Starts with empty include and exclude lists that the loop fills.
            var codeActivationResult = new CodeActivationResult(tariffNamedId, new List<BillingSubscription>(), new List<BillingSubscription>(), billingProduct);
            foreach (var subscription in subscriptions)
            {
                var currentSubscription = await _billingSubscriptionsService.FindBySubscriptionId(subscription.SubscriptionId);
                // Every new subscription is included. A stored subscription with the same
                // subscription id but a different domain is excluded: a code first activated on
                // domain A and now on domain B includes the new B subscription and excludes the
                // stored A one. With no stored match, or a match on the same domain, nothing is
                // excluded.
                codeActivationResult.IncludeSubscriptions.Add(subscription);
                if (currentSubscription != null && currentSubscription.DomainId != subscription.DomainId)
                {
                    codeActivationResult.ExcludeSubscriptions.Add(currentSubscription);
                }
            }

            return codeActivationResult;
        }

        private async Task<List<BillingSubscription>> MakeBillingSubscriptionsAsync(BillingProduct billingProduct, SubscriptionModel[] billingSubscriptions, string domainId)
        {
            var result = new List<BillingSubscription>();
            foreach (var sub in billingSubscriptions)
            {
                var subscription = await _billingSubscriptionMaker.Make(billingProduct, sub, BillingSubscriptionSource, domainId);
                // The maker can return null for a model; those are dropped, so the list can be
                // shorter than the input or empty.
                if (subscription != null)
                {
                    result.Add(subscription);
                }
            }

            return result;
        }

        private async Task SaveActivationInfo(string billingAccount, string activationCode, string domainId, BillingProduct billingProduct, string userIdActivatedBy)
        {
            // The activation time is taken in UTC at the moment of saving, after the subscriptions
            // have been stored.
            var activationInfo = new ActivationInfo(domainId, billingAccount, billingProduct, activationCode, DateTime.UtcNow, userIdActivatedBy);
            await _activationHistoryRepository.AddAsync(activationInfo);
        }
    }
}
