/*
 * Holds one billing subscription as stored per domain: its validity window, state, tariff id,
 * optional resource counts and modificators, and the billing and talk products it belongs to. The
 * full constructor sets every field. The parameterless constructors leave properties at their
 * defaults. IsValid applies the date window and the Active state to a single instance. The
 * repository applies a similar filter when it queries by domain.
 */
using System;
using Backyard.Data;
using JetBrains.Annotations;
using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Domain
{
    public class BillingSubscription : IHasPrimaryKey<string>
    {
        /// <summary>
        /// The VCS default matters only for instances built with the parameterless constructor,
        /// because the full constructor always overwrites it.
        /// </summary>
        public BillingProduct BillingProduct { get; private set; } = BillingProduct.VCS;

        public BillingSubscription()
        {}

        public BillingSubscription(string domainId,
            string subscriptionId,
            string parentId,
            string recipientId,
            BillingSubscriptionState state,
            DateTime? beginDate,
            DateTime? endDate,
            DateTime updated,
            string source,
            string tariffId,
            BillingSubscriptionResources resources,
            BillingSubscriptionModificators modificators,
            BillingProduct billingProduct,
            TalkProduct talkProduct)
        {
            DomainId = domainId;
            SubscriptionId = subscriptionId;
            ParentId = parentId;
            RecipientId = recipientId;
            State = state;
            BeginDate = beginDate;
            EndDate = endDate;
            Updated = updated;
            Source = source;
            TariffId = tariffId;
            Resources = resources;
            Modificators = modificators;
            BillingProduct = billingProduct;
            TalkProduct = talkProduct;
        }

        public string DomainId { get; internal set; }
        public string SubscriptionId { get; private set; }
        public string ParentId { get; private set; }
        public string RecipientId { get; internal set; }
        public BillingSubscriptionState State { get; internal set; }
        public DateTime? BeginDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public DateTime Updated { get; private set; }
        public string Source { get; private set; }
        public string TariffId { get; internal set; }
        [CanBeNull]
        public BillingSubscriptionResources Resources { get; private set; }
        [CanBeNull]
        public BillingSubscriptionModificators Modificators { get; private set; }

        /// <summary>
        /// Id is never assigned in this class and is separate from SubscriptionId. The repository
        /// looks up and upserts by SubscriptionId, not by Id.
        /// </summary>
        public string Id { get; private set; }
        public TalkProduct TalkProduct { get; private set; }
        /// <summary>
        /// Init-only, so it can only be set in an object initializer, as MakeTrialSubscription
        /// does.
        /// </summary>
        public bool IsTrial { get; init; }

        /// <summary>
        /// A null BeginDate or EndDate leaves that side of the window open, and both bounds are
        /// inclusive. For example, an Active subscription with no BeginDate whose EndDate was an
        /// hour ago returns false. The clock is read separately for each bound.
        /// </summary>
        public bool IsValid()
        {
            return (BeginDate == null || BeginDate.Value <= DateTime.UtcNow) &&
                   (EndDate == null || EndDate.Value >= DateTime.UtcNow) &&
                   State == BillingSubscriptionState.Active;
        }

        public void Deactivate()
        {
            State = BillingSubscriptionState.Inactive;
        }
    }

    /// <summary>
    /// Records the flags and extra e-mail count that an add-on subscription grants. The maker fills
    /// these from the add-on's named id.
    /// </summary>
    public class BillingSubscriptionModificators
    {
        public BillingSubscriptionModificators()
        {
        }

        public BillingSubscriptionModificators(bool includeKiosk, bool includeSip, int additionalStreamEmails)
        {
            IncludeKiosk = includeKiosk;
            IncludeSip = includeSip;
            AdditionalStreamEmails = additionalStreamEmails;
        }

        public bool IncludeKiosk { get; private set; }
        public bool IncludeSip { get; private set; }
        public int AdditionalStreamEmails { get; private set; }
    }

    /// <summary>
    /// Holds resource counts totalled from the billing model's services. The base counts are fixed
    /// at construction.
    /// </summary>
    public class BillingSubscriptionResources
    {
        public BillingSubscriptionResources()
        {
        }

        public BillingSubscriptionResources(int usersCount, int roomsCount, int kiosksCount)
        {
            UsersCount = usersCount;
            RoomsCount = roomsCount;
            KiosksCount = kiosksCount;
        }

        public int UsersCount { get; private set; }
        public int RoomsCount { get; private set; }
        public int KiosksCount { get; private set; }
        /// <summary>
        /// Unlike the base counts, these have public setters, because the maker sets them after
        /// construction, and only for the "webinar" or "broadcast" named ids. Otherwise they stay
        /// 0.
        /// </summary>
        public int WebinarViewersCount { get; set; }
        public int WebinarSpeakersCount { get; set; }
        public int WebinarEventsCount { get; set; }
        public int WebinarEmailsCount { get; set; }
        public int WebinarAdditionalEmailsCount { get; set; }
        public int BroadcastViewersCount { get; set; }
        public int BroadcastSpeakersCount { get; set; }
        public int BroadcastEventsCount { get; set; }
        public int BroadcastEmailsCount { get; set; }
        public int BroadcastAdditionalEmailsCount { get; set; }
    }
}
