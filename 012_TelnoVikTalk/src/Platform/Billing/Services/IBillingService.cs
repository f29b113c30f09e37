/*
 * Declares the platform's billing operations: ensuring or creating billing accounts, activating
 * codes for products, toggling trial subscriptions, checking that accounts exist, and reading pay
 * tokens, subscriber ids and recurrent-payment links.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Domain;

using BillingSubscription = TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.BillingSubscription;

namespace TelnoVik.Talk.Platform.Billing.Services
{
    public interface IBillingService
    {
        /// <summary>
        /// Here the account is a Guid, while every other member takes it as a string.
        /// </summary>
        Task EnsureOnPremBillingAccountExist(Guid billingAccount, string onPremKey);

        Task<CodeActivationResult> ActivateCodeForProduct(string billingAccount, string activationCode, string domainId, string domainUrl, BillingProduct billingProduct, string userIdActivatedBy);

        Task CreateOrUpdateVcsBillingAccount(string billingAccount, string domainId, string domainUrl);
        Task CreateOrUpdateStreamBillingAccount(string billingAccount, string domainId, string domainUrl);

        Task<BillingSubscription> ActivateTrialSubscription(string domainId, string billingAccount, BillingProduct billingProduct, bool isWelcome = false);
        Task<BillingSubscription> DeactivateTrialSubscription(string domainId, BillingProduct billingProduct);

        Task<bool> BillingAccountExists(string billingAccount);
        /// <summary>
        /// Checks a whole collection in one call and answers with a string-to-bool dictionary
        /// instead of a single bool.
        /// </summary>
        Task<IDictionary<string, bool>> BillingAccountsExist(IReadOnlyCollection<string> billingAccounts);

        Task<BillingProduct> GetBillingProductByActivationCode(string activationCode);
        Task<Guid> GetInternationalPayToken(
            string domainUrl,
            string billingAccount,
            string userPortalUserId,
            string email,
            string mobilePhone,
            string fullname);

        /// <summary>
        /// The Guid is nullable, so callers must handle a null result.
        /// </summary>
        Task<Guid?> GetAbonentId(string billingAccount);
        Task<string> GetRecurrentPageLink(string billingAccount);
    }
}
