/*
 * Declares one asynchronous operation, returning no value, that takes a domain id, its
 * DomainFeatures, a BillingSubscriptionsCache and a BillingSubscriptionsBatch together.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public interface IStreamTariffDatesApplier
    {
        Task ApplyStreamTariffsDates(string domainId, Domain.DomainFeatures domainFeatures, Domain.BillingSubscriptionsCache subscriptionsCache, BillingSubscriptionsBatch actualBillingSubscriptions);
    }
}
