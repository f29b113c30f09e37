/*
 * Saved tariff line that adds the identifier of its saved order package to the shared tariff
 * fields.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderSavedTariff : OrderTariffBase
{
    public Guid SavedOrderPackageId { get; init; }
}
