/*
 * IBillingService that does no billing work. Account operations complete at once, and activation
 * and subscription results come back null. Existence checks report false, and the product lookup
 * always reports VCS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing;

public class NoopBillingService : IBillingService
{
    public Task EnsureOnPremBillingAccountExist(Guid billingAccount, string inn, string onPremId)
    {
        return Task.CompletedTask;
    }

    public Task<CodeActivationResult> ActivateCodeForProduct(string billingAccount, string activationCode, string domainId, string domainUrl, BillingProduct billingProduct, string userIdActivatedBy)
    {
        // Callers get null instead of a CodeActivationResult and must handle a missing result.
        return Task.FromResult((CodeActivationResult)null);
    }

    public Task CreateOrUpdateVcsBillingAccount(string billingAccount, string domainId, string domainUrl)
    {
        return Task.CompletedTask;
    }

    public Task CreateOrUpdateStreamBillingAccount(string billingAccount, string domainId, string domainUrl)
    {
        return Task.CompletedTask;
    }

    public Task<BillingSubscription> ActivateTrialSubscription(string domainId, string billingAccount, TimeSpan actualityPeriod, BillingProduct billingProduct)
    {
        return Task.FromResult((BillingSubscription)null);
    }

    public Task<BillingSubscription> DeactivateTrialSubscription(string domainId, BillingProduct billingProduct)
    {
        return Task.FromResult((BillingSubscription)null);
    }

    public Task<bool> BillingAccountExists(string billingAccount)
    {
        return Task.FromResult(false);
    }

    public Task<IDictionary<string, bool>> BillingAccountsExist(IReadOnlyCollection<string> billingAccounts)
    {
        // ToDictionary throws on duplicate account strings and on a null collection. For example,
        // ["a","b"] gives {a: false, b: false}.
        return Task.FromResult((IDictionary<string, bool>)billingAccounts.ToDictionary(a => a, _ => false));
    }

    public Task<BillingProduct> GetBillingProductByActivationCode(string activationCode)
    {
        // Every code maps to VCS, whatever its value.
        return Task.FromResult(BillingProduct.VCS);
    }
}
