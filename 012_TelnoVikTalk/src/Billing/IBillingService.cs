/*
 * Billing operations the talk service relies on. They ensure an on-prem account exists, create or
 * update VCS and stream accounts, activate codes and trial subscriptions, and check whether
 * accounts exist.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing;

public interface IBillingService
{
    Task EnsureOnPremBillingAccountExist(Guid billingAccount, string inn, string onPremKey);

    Task<CodeActivationResult> ActivateCodeForProduct(
        string billingAccount,
        string activationCode,
        string domainId,
        string domainUrl,
        BillingProduct billingProduct,
        string userIdActivatedBy);

    Task CreateOrUpdateVcsBillingAccount(string billingAccount, string domainId, string domainUrl);

    Task CreateOrUpdateStreamBillingAccount(string billingAccount, string domainId, string domainUrl);

    Task<BillingSubscription> ActivateTrialSubscription(string domainId, string billingAccount, TimeSpan actualityPeriod, BillingProduct billingProduct);
    Task<BillingSubscription> DeactivateTrialSubscription(string domainId, BillingProduct billingProduct);

    Task<bool> BillingAccountExists(string billingAccount);
    /// <summary>
    /// Batch version of BillingAccountExists, returning a flag keyed by each account string.
    /// </summary>
    Task<IDictionary<string, bool>> BillingAccountsExist(IReadOnlyCollection<string> billingAccounts);
    Task<BillingProduct> GetBillingProductByActivationCode(string activationCode);
}
