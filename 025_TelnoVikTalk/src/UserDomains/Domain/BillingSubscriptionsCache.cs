/*
 * Holds a snapshot of billing subscriptions with an expiry time and optional tariff end dates. The
 * empty constructor starts with an empty list, and ExpiresAt keeps DateTime.MinValue until it is
 * set.
 */
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.UserDomains.Domain;

public class BillingSubscriptionsCache
{
    public BillingSubscriptionsCache()
    {
        Subscriptions = new List<BillingSubscription>();
    }

    public BillingSubscriptionsCache(List<BillingSubscription> subscriptions, DateTime expiresAt, DateTime? tariffValidUntil, DateTime? streamTariffValidUntil = null)
    {
        Subscriptions = subscriptions;
        ExpiresAt = expiresAt;
        TariffValidUntil = tariffValidUntil;
        StreamTariffValidUntil = streamTariffValidUntil;
    }

    public List<BillingSubscription> Subscriptions { get; internal set; }
    public DateTime ExpiresAt { get; internal set; }
    public DateTime? TariffValidUntil { get; internal set; }
    public DateTime? StreamTariffValidUntil { get; internal set; }

    public void Invalidate()
    {
        // Moves expiry one second behind the current UTC time and leaves the subscriptions and
        // dates as they are.
        ExpiresAt = DateTime.UtcNow.AddSeconds(-1);
    }
}
