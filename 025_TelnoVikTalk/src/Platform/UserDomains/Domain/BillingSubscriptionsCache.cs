/*
 * Holds a list of billing subscriptions together with an expiry time and optional tariff end
 * dates. Callers can mark the data stale by moving ExpiresAt into the past.
 */
using System;
using System.Collections.Generic;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class BillingSubscriptionsCache
    {
        public BillingSubscriptionsCache()
        {
            // This constructor gives an empty list, an ExpiresAt of DateTime.MinValue and null
            // tariff dates.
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
            // Sets the time one second before the current UTC time, so ExpiresAt already lies in
            // the past when Invalidate returns.
            ExpiresAt = DateTime.UtcNow.AddSeconds(-1);
        }
    }
}
