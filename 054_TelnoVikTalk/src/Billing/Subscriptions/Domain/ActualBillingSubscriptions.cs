/*
 * Keeps only valid billing subscriptions, sorted by begin date, and answers queries over them: the
 * latest top-level tariff subscription, summed room, user and kiosk counts, and whether any
 * subscription enables kiosk or SIP. A null input stays null, so each query returns null, zero or
 * false.
 */
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

namespace TelnoVik.Talk.Billing.Subscriptions.Domain
{
    public class ActualBillingSubscriptions
    {
        private ActualBillingSubscriptions(List<BillingSubscription> subscriptions)
        {
            Subscriptions = subscriptions;
        }

        [CanBeNull] private List<BillingSubscription> Subscriptions { get; set; }

        public static ActualBillingSubscriptions Create(IEnumerable<BillingSubscription> subscriptions)
        {
            // OrderBy is stable, so subscriptions with equal begin dates keep their input order.
            return new ActualBillingSubscriptions(subscriptions?.Where(s => s.IsValid()).OrderBy(s => s.BeginDate).ToList());
        }

        [CanBeNull]
        public BillingSubscription FindParentSubscription()
        {
            // The list ascends by BeginDate, so LastOrDefault returns the matching subscription
            // with the latest begin date.
            return Subscriptions?.LastOrDefault(s => s.ParentId == null && s.TariffId != null);
        }

        public int GetRoomsCount()
        {
            // Entries without Resources are skipped; counts 2, 3 and a null Resources give 5.
            return Subscriptions?.Where(s => s.Resources != null).Sum(s => s.Resources.RoomsCount) ?? 0;
        }

        public int GetUsersCount()
        {
            return Subscriptions?.Where(s => s.Resources != null).Sum(s => s.Resources.UsersCount) ?? 0;
        }

        public int GetKiosksCount()
        {
            return Subscriptions?.Where(s => s.Resources != null).Sum(s => s.Resources.KiosksCount) ?? 0;
        }

        public bool HasIncludeKiosk()
        {
            // The property pattern also fails on null Modificators.
            return Subscriptions?.Any(s => s.Modificators is {IncludeKiosk: true}) ?? false;
        }

        public bool HasIncludeSip()
        {
            return Subscriptions?.Any(s => s.Modificators is {IncludeSip: true}) ?? false;
        }
    }
}
