/*
 * Legal-entity buyer; the short legal name is required at creation.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;

public record SubscriptionBuyerLegal : SubscriptionBuyerBase
{
    public required string LegalNameShort { get; set; }
}
