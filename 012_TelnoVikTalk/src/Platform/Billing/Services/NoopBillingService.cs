/*
 * IBillingService that performs no billing work. Every method completes at once without side
 * effects: actions return a completed task, and queries return null, false, Guid.Empty or a fixed
 * product. Callers must accept those values as meaning nothing was done or found.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Services
{
    public class NoopBillingService : IBillingService
    {
        public Task EnsureOnPremBillingAccountExist(Guid billingAccount, string onPremId)
        {
            return Task.CompletedTask;
        }

        public Task<CodeActivationResult> ActivateCodeForProduct(string billingAccount, string activationCode, string domainId, string domainUrl, BillingProduct billingProduct, string userIdActivatedBy)
        {
            // Returns a null result, not an empty one, so callers reading its members must check
            // for null.
            return Task.FromResult<CodeActivationResult>(null);
        }

        public Task CreateOrUpdateVcsBillingAccount(string billingAccount, string domainId, string domainUrl)
        {
            return Task.CompletedTask;
        }

        public Task CreateOrUpdateStreamBillingAccount(string billingAccount, string domainId, string domainUrl)
        {
            return Task.CompletedTask;
        }

        public Task<BillingSubscription> ActivateTrialSubscription(string domainId, string billingAccount, BillingProduct billingProduct, bool isWelcome = false)
        {
            // No trial is created; the null subscription is the only signal of that.
            return Task.FromResult<BillingSubscription>(null);
        }

        public Task<BillingSubscription> DeactivateTrialSubscription(string domainId, BillingProduct billingProduct)
        {
            return Task.FromResult<BillingSubscription>(null);
        }

        public Task<bool> BillingAccountExists(string billingAccount)
        {
            return Task.FromResult(false);
        }

        public Task<IDictionary<string, bool>> BillingAccountsExist(IReadOnlyCollection<string> billingAccounts)
        {
            // Every account maps to false; ToDictionary throws ArgumentException if the input
            // repeats an account and ArgumentNullException if it is null.
            return Task.FromResult<IDictionary<string, bool>>(billingAccounts.ToDictionary(a => a, _ => false));
        }

        public Task<BillingProduct> GetBillingProductByActivationCode(string activationCode)
        {
            // Answers VCS whatever the code, so product checks based on it always see VCS.
            return Task.FromResult(BillingProduct.VCS);
        }
        
        public Task<Guid> GetInternationalPayToken(string domainUrl, string billingAccount, string userPortalUserId, string email, string mobilePhone, string fullname)
        {
            // An empty Guid is returned as the token; no store is contacted.
            return Task.FromResult(Guid.Empty);
        }
        
        public Task<Guid?> GetAbonentId(string billingAccount)
        {
            return Task.FromResult<Guid?>(null);
        }

        public Task<string> GetRecurrentPageLink(string billingAccount)
        {
            return Task.FromResult<string>(null);
        }
    }
}
