/*
 * Models one billing subscription of a domain: its state, validity window, tariff, resources,
 * modificators, products and buyer, and exposes Id through IHasPrimaryKey<string>. IsValid judges
 * usability from the dates and State against the current UTC time. Deactivate changes only the
 * state. CreateManual builds an active subscription with no tariff, parent or recipient.
 */
using Backyard.Data;

using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public class BillingSubscription : IHasPrimaryKey<string>
{
    /// <summary>
    /// Leaves every property at its default, except BillingProduct, which starts as VCS through its
    /// initializer.
    /// </summary>
    public BillingSubscription()
    {
    }

    /// <summary>
    /// Copies each argument to its property. Id, FeatureLimits, IsTrial and SubscriptionBuyer keep
    /// their defaults unless set afterwards; CreateManual sets FeatureLimits through an object
    /// initializer.
    /// </summary>
    public BillingSubscription(
        string domainId,
        string subscriptionId,
        string? parentId,
        string? recipientId,
        BillingSubscriptionState state,
        DateTime? beginDate,
        DateTime? endDate,
        DateTime updated,
        string source,
        string? tariffId,
        BillingSubscriptionResources resources,
        BillingSubscriptionModificators? modificators,
        BillingProduct billingProduct,
        TalkProduct? talkProduct)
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
        // Replaces the VCS default with the caller's product.
        BillingProduct = billingProduct;
        TalkProduct = talkProduct;
    }

    public string DomainId { get; internal set; } = null!;
    public string SubscriptionId { get; private set; } = null!;
    public string? ParentId { get; private set; }
    public string? RecipientId { get; internal set; }
    public BillingSubscriptionState State { get; internal set; }
    public DateTime? BeginDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime Updated { get; set; }

    // Source is order or manual
    public string Source { get; private set; } = null!;
    public string? TariffId { get; internal set; }
    public BillingSubscriptionResources Resources { get; private set; }
    public BillingSubscriptionModificators? Modificators { get; private set; }

    public DomainFeatureLimits FeatureLimits { get; set; }

    public string Id { get; private set; } = null!;

    public BillingProduct BillingProduct { get; internal set; } = BillingProduct.VCS;

    public TalkProduct? TalkProduct { get; internal set; }
    /// <summary>
    /// Init-only, so it stays false for subscriptions built by these constructors unless an object
    /// initializer sets it.
    /// </summary>
    public bool IsTrial { get; init; }
    public SubscriptionBuyerBase? SubscriptionBuyer { get; set; }

    /// <summary>
    /// Both bounds are inclusive, and a null bound leaves that side open. All three checks must
    /// pass: with BeginDate null, EndDate yesterday and State Active, the result is false. The
    /// dates are compared with DateTime.UtcNow, and their Kind is not checked.
    /// </summary>
    public bool IsValid() => (BeginDate == null || BeginDate.Value <= DateTime.UtcNow) &&
                             (EndDate == null || EndDate.Value >= DateTime.UtcNow) &&
                             State == BillingSubscriptionState.Active;

    /// <summary>
    /// Neither the dates nor Updated change here.
    /// </summary>
    public void Deactivate()
    {
        State = BillingSubscriptionState.Inactive;
    }

    public static BillingSubscription CreateManual(string domainId, DateTime? beginDate, DateTime? endDate, BillingProduct billingProduct, TalkProduct? talkProduct)
    {
        // SubscriptionId is a fresh GUID string and Source is "Manual". Resources ends up null
        // even though the property type is non-nullable.
        var subscription = new BillingSubscription(
            domainId,
            subscriptionId: Guid.NewGuid().ToString(),
            parentId: null,
            recipientId: null,
            state: BillingSubscriptionState.Active,
            beginDate: beginDate,
            endDate: endDate,
            updated: DateTime.UtcNow,
            source: "Manual",
            tariffId: null,
            resources: null!,
            modificators: null,
            billingProduct: billingProduct,
            talkProduct: talkProduct)
        {
            FeatureLimits = new DomainFeatureLimits()
        };

        return subscription;
    }
}
