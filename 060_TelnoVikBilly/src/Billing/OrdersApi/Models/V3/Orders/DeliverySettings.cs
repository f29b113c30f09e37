/*
 * Delivery settings holding only the recipient account identifier.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class DeliverySettings
{
    public Guid RecipientAccountId { get; set; }
}
