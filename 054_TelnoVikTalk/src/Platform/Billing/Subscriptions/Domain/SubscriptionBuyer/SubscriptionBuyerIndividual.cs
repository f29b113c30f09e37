/*
 * Buyer who is an individual; the last, first and middle names must all be set at creation.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;

public record SubscriptionBuyerIndividual : SubscriptionBuyerBase
{
    public required string IndividualLastName { get; set; }
    public required string IndividualFirstName { get; set; }
    public required string IndividualMiddleName { get; set; }
}
