/*
 * Carries one change to a billing subscription: its domain, subscription ID, product, state,
 * source and tariff. State starts as Inactive unless the sender sets it.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Events;

public class BillingSubscriptionUpdatedEvent
{
    public string? DomainId { get; set; }
    public string? SubscriptionId { get; set; }
    public TalkProduct? TalkProduct { get; set; }
    public Domain.BillingSubscriptionState State { get; set; } = Domain.BillingSubscriptionState.Inactive;
    public string? Source { get; set; }
    public string? TariffId { get; set; }
}
