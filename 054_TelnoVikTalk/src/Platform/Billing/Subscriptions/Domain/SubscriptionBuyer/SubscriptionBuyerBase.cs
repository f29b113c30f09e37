/*
 * Abstract buyer for JSON, where a "type" property of "person", "legal" or "individual" picks the
 * subclass; Inn is optional for all three.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;

[JsonDerivedType(typeof(SubscriptionBuyerPerson), "person")]
[JsonDerivedType(typeof(SubscriptionBuyerLegal), "legal")]
[JsonDerivedType(typeof(SubscriptionBuyerIndividual), "individual")]
[JsonPolymorphic(TypeDiscriminatorPropertyName = "type")]
public abstract record SubscriptionBuyerBase
{
    public string? Inn { get; set; }
}
