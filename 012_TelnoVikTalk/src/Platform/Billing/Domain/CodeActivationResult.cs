/*
 * Outcome of activating a code: the tariff named id, the subscriptions to drop and to add, and the
 * billing product.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Domain
{
    public class CodeActivationResult
    {
        public CodeActivationResult(string tariffNamedId, List<BillingSubscription> excludeSubscriptions, List<BillingSubscription> includeSubscriptions, BillingProduct billingProduct)
        {
            TariffNamedId = tariffNamedId;
            // Lists are stored as passed, not copied, so later changes by the caller are visible
            // through this object.
            ExcludeSubscriptions = excludeSubscriptions;
            IncludeSubscriptions = includeSubscriptions;
            BillingProduct = billingProduct;
        }

        public string TariffNamedId { get; private set; }
        public List<BillingSubscription> ExcludeSubscriptions { get; private set; }
        public List<BillingSubscription> IncludeSubscriptions { get; private set; }
        public BillingProduct BillingProduct { get; private set; }
    }
}
