/*
 * Price of a tariff: the charged and original amounts, plus an optional price-zone FiasId.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class TariffPriceModel
{
    public decimal Amount { get; init; }
    public decimal OriginalAmount { get; init; }
    public Guid? PriceZoneFiasId { get; init; }
}
