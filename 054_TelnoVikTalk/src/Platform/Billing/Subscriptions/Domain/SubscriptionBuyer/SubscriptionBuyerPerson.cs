/*
 * Person buyer; PersonName is required when the record is created.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;

public record SubscriptionBuyerPerson : SubscriptionBuyerBase
{
    public required string PersonName { get; set; }
}
