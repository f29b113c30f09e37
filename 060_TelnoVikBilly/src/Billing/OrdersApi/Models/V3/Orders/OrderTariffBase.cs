/*
 * Abstract base for order tariff lines, used through derived classes such as OrderTariff and
 * OrderSavedTariff. It holds package and tariff identity, the scenario type, and optional
 * recipient ids.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public abstract class OrderTariffBase
{
    public Guid OrderPackageId { get; init; }
    public Guid? MasterOrderPackageId { get; init; }
    public ScenarioType PackageType { get; init; }
    public string? ProductId { get; init; }
    /// <summary>
    /// TariffId is the only string here declared non-nullable; ProductId and TariffName may be
    /// null.
    /// </summary>
    public string TariffId { get; init; } = null!;
    public string? TariffName { get; init; }
    public Guid? RecipientAbonentId { get; init; }
    public Guid? RecipientAccountId { get; init; }
}
