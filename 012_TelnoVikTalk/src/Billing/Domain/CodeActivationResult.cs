/*
 * Outcome of a code activation: the tariff identifier, the subscriptions to remove and to add, and
 * the code's product. The constructor stores the lists as references and does not copy them.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing.Domain;

public class CodeActivationResult
{
    public CodeActivationResult(string tariffNamedId, List<BillingSubscription> excludeSubscriptions, List<BillingSubscription> includeSubscriptions, BillingProduct billingProduct)
    {
        TariffNamedId = tariffNamedId;
        ExcludeSubscriptions = excludeSubscriptions;
        IncludeSubscriptions = includeSubscriptions;
        BillingProduct = billingProduct;
    }

    public string TariffNamedId { get; private set; }
    public List<BillingSubscription> ExcludeSubscriptions { get; private set; }
    public List<BillingSubscription> IncludeSubscriptions { get; private set; }
    public BillingProduct BillingProduct { get; private set; }
}
