/*
 * Event payload that names a subscription by id along with its tariff.
 */
using System;

namespace TelnoVik.Talk.Billing.Events;

public class BillingStreamSubscriptionEvent
{
    public Guid SubscriptionId { get; set; }
    public string TariffName { get; set; }
}
