/*
 * Event payload naming a subscription by id and its tariff name.
 */
namespace TelnoVik.Talk.Platform.Billing.Events;

public class BillingStreamSubscriptionEvent
{
    public Guid SubscriptionId { get; set; }

    public string TariffName { get; set; }
}
