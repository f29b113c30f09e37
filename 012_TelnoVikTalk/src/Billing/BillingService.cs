/*
 * Manages portal billing accounts, trial subscriptions and activation codes for a domain. Every
 * account write goes through the private CreateOrUpdateBillingAccount, which tries to create the
 * account and patches its requisites when the portal reports that it already exists. Code
 * activation first ensures the account with product-specific requisites and then calls the billing
 * client. A failed response is turned into an exception. A success reloads the code's
 * subscriptions from the authorization client, builds domain subscriptions, works out which stored
 * subscriptions move away from another domain, saves the new ones and records the activation.
 */
using Microsoft.Extensions.Logging;

using Portal;
using Portal.BillingAccounts;
using Portal.Common;

using TelnoVik.Talk.Platform.Billing.Authorization.Client;
using TelnoVik.Talk.Billing.Client;
using TelnoVik.Talk.Billing.Client.Errors;
using TelnoVik.Talk.Billing.Configuration;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Exceptions;
using TelnoVik.Talk.Billing.Extensions;
using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Services;
using TelnoVik.Talk.GarroRia;

using Backyard.Data;
using Backyard.Data.MongoDb;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

namespace TelnoVik.Talk.Billing
{
    internal class BillingService : IBillingService
    {
        public BillingService(
            ILogger<BillingService> logger,
            IPortalClientFactory portalClientFactory,
            IBillingClient billingClient,
            IBillingSubscriptionsService billingSubscriptionsService,
            IBillingAuthorizationClient billingAuthorizationClient,
            IBillingSubscriptionMaker billingSubscriptionMaker,
            IRepository<ActivationInfo> activationHistoryRepository)
        {
            _portalClientFactory = portalClientFactory;
            _billingClient = billingClient;
            _billingSubscriptionsService = billingSubscriptionsService;
            _billingAuthorizationClient = billingAuthorizationClient;
            _billingSubscriptionMaker = billingSubscriptionMaker;
            _activationHistoryRepository = activationHistoryRepository;
            _logger = logger;
        }

        /// <summary>
        /// Builds on-premises requisites from the inn and key and creates or updates the account
        /// under accountId; calling it again for an existing account patches the requisites instead
        /// of failing.
        /// </summary>
        public Task EnsureOnPremBillingAccountExist(Guid accountId, string inn, string onPremKey)
        {
            var billingRequisites = TalkBillingRequisites.MakeBillingRequisitesForOnPrem(inn, onPremKey);
            return CreateOrUpdateBillingAccount(accountId, billingRequisites);
        }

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
            var accountId = Guid.Parse(billingAccount);
            var requisites = TalkBillingRequisites.MakeStreamBillingRequisites(domainId, domainUrl);
            return CreateOrUpdateBillingAccount(accountId, requisites);
        }

        public async Task<BillingSubscription> ActivateTrialSubscription(string domainId,
                                                                         string billingAccount,
                                                                         TimeSpan actualityPeriod,
                                                                         BillingProduct billingProduct)
        {
            // The maker builds the trial from the product and period, and AddOrReplace then stores
            // it before the same object is returned.
            var subscription = await _billingSubscriptionMaker.MakeTrialSubscription(domainId, billingAccount, actualityPeriod, billingProduct).ConfigureAwait(false);
            await _billingSubscriptionsService.AddOrReplace(subscription).ConfigureAwait(false);
            return subscription;
        }


        public async Task<BillingSubscription?> DeactivateTrialSubscription(string domainId, BillingProduct billingProduct)
        {
            var subscriptions = await _billingSubscriptionsService.FindByDomain(domainId, true).ConfigureAwait(false);
            // LastOrDefault takes the last trial of this product in the order FindByDomain
            // returns; when none matches, null is returned and nothing is written.
            var trialSubscription = subscriptions.LastOrDefault(x => x.IsTrial && x.BillingProduct == billingProduct);
            if (trialSubscription is null)
                return null;
            
            // The change is made in memory and reaches storage only through the AddOrReplace call
            // that follows.
            trialSubscription.Deactivate();
            await _billingSubscriptionsService.AddOrReplace(trialSubscription).ConfigureAwait(false);
            return trialSubscription;
        }

        public async Task<bool> BillingAccountExists(string billingAccount)
        {
            var accountId = Guid.Parse(billingAccount);

            var getResponse = await _portalClientFactory.CreateClientWithServiceUser().BillingAccount.GetAsync(accountId).ConfigureAwait(false);
            // A missing account is an expected answer and maps to false; any other error status is
            // left to EnsureSuccess, and only a response that passes it yields true.
            if (getResponse.ServiceErrorStatus == ErrorStatus.AccountNotFound)
                return false;
            getResponse.EnsureSuccess();

            return true;
        }

        public async Task<IDictionary<string, bool>> BillingAccountsExist(IReadOnlyCollection<string> billingAccounts)
        {
            // Every string is parsed up front, so one malformed entry throws FormatException
            // before the batch request is sent.
            var accounts = billingAccounts.Select(Guid.Parse).ToArray();

            var result = await _portalClientFactory.CreateClientWithServiceUser().BillingAccount.BatchGetAsync(accounts).ConfigureAwait(false);
            result.EnsureSuccess();

            // Existing ids are compared as Guid.ToString() text, lowercase with hyphens, against
            // the caller's original strings, so an input such as an uppercase GUID parses but is
            // reported false. ToDictionary throws ArgumentException if the input holds the same
            // string twice.
            var existingAccounts = result.Response.Select(a => a.Id.ToString()).ToHashSet();
            return billingAccounts.ToDictionary(a => a, a => existingAccounts.Contains(a));
        }

        public async Task<CodeActivationResult> ActivateCodeForProduct(string billingAccount,
                                                                       string activationCode,
                                                                       string domainId,
                                                                       string domainUrl,
                                                                       BillingProduct billingProduct,
                                                                       string? userIdActivatedBy)
        {
            // ActivateCode creates or updates the account before calling the billing client, so
            // the account exists even when activation then fails.
            var response = await ActivateCode(activationCode, billingAccount, billingProduct, domainId, domainUrl).ConfigureAwait(false);
            // Failures are turned into typed exceptions by MapToException, and nothing about
            // subscriptions is stored in that case.
            if (!response.IsSuccess)
                throw response.MapToException();

            return await ProcessSuccessfulActivation(billingAccount, activationCode, domainId, billingProduct, userIdActivatedBy).ConfigureAwait(false);
        }

        public async Task<BillingProduct> GetBillingProductByActivationCode(string activationCode)
        {
            var authorizationResponse = await _billingAuthorizationClient.GetSubscriptionsByActivationCodeAsync(activationCode).ConfigureAwait(false);
            // Only the first subscription's product code is used; with no subscriptions the result
            // is BillingProduct.Unknown.
            var billingProductCode = authorizationResponse.EnsuredValue.Subscriptions?.FirstOrDefault()?.ProductCode;

            return billingProductCode?.GetBillingProduct() ?? BillingProduct.Unknown;
        }


        private async Task CreateOrUpdateBillingAccount(Guid accountId, BillingRequisites requisites)
        {
            var portalClient = _portalClientFactory.CreateClientWithServiceUser();
            var createBillingAccountResult = await portalClient.BillingAccount.CreateAsync(new Account(accountId, requisites)).ConfigureAwait(false);
            // AccountReferenceExists means the id is already taken, so the requisites are patched
            // onto the existing account instead; any other status from the create call goes to
            // EnsureSuccess.
            if (createBillingAccountResult.ServiceErrorStatus == ErrorStatus.AccountReferenceExists)
            {
                var patchRequest = new PatchAccountRequest(new PatchAccountContent(requisites));
                var patchResult = await portalClient.BillingAccount.PatchAsync(accountId, patchRequest).ConfigureAwait(false);
                patchResult.EnsureSuccess();
            }
            else
            {
                createBillingAccountResult.EnsureSuccess();
            }
        }

        private async Task<BillingResponse<ActivationCodeError>> ActivateCode(string activationCode, string billingAccount, BillingProduct billingProduct, string domainId, string domainUrl)
        {
            await CreateOrUpdateBillingAccount(billingAccount, domainId, domainUrl, billingProduct).ConfigureAwait(false);
            // The account id is parsed again here; billingAccount has already gone through
            // Guid.Parse in the account step, so a bad string has failed earlier.
            var response = await _billingClient.Activate(Guid.Parse(billingAccount), activationCode).ConfigureAwait(false);
            return response;
        }

        private async Task<CodeActivationResult> ProcessSuccessfulActivation(string billingAccount,
            string activationCode,
            string domainId,
            BillingProduct billingProduct,
            string? userIdActivatedBy)
        {
            // The subscriptions granted by the code are fetched from the authorization client only
            // after the billing client reported success.
            var authorizationResponse = await _billingAuthorizationClient.GetSubscriptionsByActivationCodeAsync(activationCode).ConfigureAwait(false);
            var resultSubscriptions = authorizationResponse.EnsuredValue.Subscriptions;
            var allBillingSubscriptions = await MakeBillingSubscriptionsAsync(billingProduct, resultSubscriptions, domainId).ConfigureAwait(false);

            // The main tariff is the first subscription with no ParentId, named by the NamedId of
            // its first service; any missing link along that chain leaves the name null.
            var mainSubscrName = resultSubscriptions?.FirstOrDefault(s => s.ParentId == null)?.Services?.FirstOrDefault()?.NamedId;
            // This must run before AddOrReplaceListAsync: it looks up each subscription id in
            // storage to find the domain that held it, and after saving it would only find the new
            // record.
            var codeActivationResult = await GetCodeActivationResult(mainSubscrName, allBillingSubscriptions, billingProduct).ConfigureAwait(false);
            await _billingSubscriptionsService.AddOrReplaceListAsync(allBillingSubscriptions).ConfigureAwait(false);

            // The activation is recorded last, once the subscriptions have been stored.
            await SaveActivationInfo(billingAccount, activationCode, domainId, billingProduct, userIdActivatedBy).ConfigureAwait(false);

            return codeActivationResult;
        }

        private async Task CreateOrUpdateBillingAccount(string billingAccount,
                                                        string domainId,
                                                        string domainUrl,
                                                        BillingProduct product)
        {
            // Only Stream gets stream requisites; every other product, Unknown included, gets VCS
            // requisites.
            switch (product)
            {
                case BillingProduct.Stream:
                    await CreateOrUpdateStreamBillingAccount(billingAccount, domainId, domainUrl).ConfigureAwait(false);
                    break;
                default:
                    await CreateOrUpdateVcsBillingAccount(billingAccount, domainId, domainUrl).ConfigureAwait(false);
                    break;
            }
        }

        private async Task<CodeActivationResult> GetCodeActivationResult(string? tariffNamedId, IEnumerable<BillingSubscription> subscriptions, BillingProduct billingProduct)
        {
            var codeActivationResult = new CodeActivationResult(tariffNamedId, new List<BillingSubscription>(), new List<BillingSubscription>(), billingProduct);
            foreach (var subscription in subscriptions)
            {
                // Each new subscription is included, and a stored subscription with the same id
                // but a different DomainId is excluded. Example: S1 held by domain d1 and a code
                // activated for d2 give include S1 for d2 and exclude the d1 record; activating
                // for d1 again gives only the include.
                var oldSubscription = await _billingSubscriptionsService.FindBySubscriptionId(subscription.SubscriptionId).ConfigureAwait(false);
                codeActivationResult.IncludeSubscriptions.Add(subscription);
                if (oldSubscription != null && oldSubscription.DomainId != subscription.DomainId)
                    codeActivationResult.ExcludeSubscriptions.Add(oldSubscription);
            }

            return codeActivationResult;
        }

        private async Task<List<BillingSubscription>> MakeBillingSubscriptionsAsync(BillingProduct billingProduct, SubscriptionModel[]? billingSubscriptions, string domainId)
        {
            var result = new List<BillingSubscription>();
            foreach (var billingSubscription in billingSubscriptions!)
            {
                // Each subscription is tagged with the Activation source and the target domain;
                // the maker may return null, and such entries are dropped rather than stored.
                var subscription = await _billingSubscriptionMaker.Make(billingProduct, billingSubscription, BillingSubscriptionSource, domainId).ConfigureAwait(false);
                if (subscription != null)
                    result.Add(subscription);
            }

            return result;
        }

        private async Task SaveActivationInfo(string billingAccount, string activationCode, string domainId, BillingProduct billingProduct, string? userIdActivatedBy)
        {
            // The timestamp is taken in UTC at save time, and userIdActivatedBy may be null.
            var activateCodeInfo = new ActivationInfo(domainId, billingAccount, billingProduct, activationCode, DateTime.UtcNow, userIdActivatedBy);
            await _activationHistoryRepository.AddAsync(activateCodeInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// Source tag given to every subscription built from an activation code.
        /// </summary>
        private const string BillingSubscriptionSource = "Activation";
        private const int LoadActivatedTariffRetryCount = 10;
        private readonly TimeSpan _loadActivatedTariffRetryDelay = TimeSpan.FromMilliseconds(200);
        private readonly ILogger<BillingService> _logger;
        private readonly IPortalClientFactory _portalClientFactory;
        private readonly IBillingClient _billingClient;
        private readonly IBillingSubscriptionsService _billingSubscriptionsService;
        private readonly IBillingAuthorizationClient _billingAuthorizationClient;
        private readonly IBillingSubscriptionMaker _billingSubscriptionMaker;
        private readonly IRepository<ActivationInfo> _activationHistoryRepository;
    }
}
