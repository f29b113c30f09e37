/*
 * Price zone identified only by its FiasId.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class PriceZone
{
    public Guid FiasId { get; set; }
}
