/*
 * Tariff to precalculate, with customizations, nested modifier tariffs and an optional custom
 * price. RequestId and TariffId are required, and TariffId must not be empty. Customizations and
 * Modifiers default to empty arrays.
 */
using System;
using System.ComponentModel.DataAnnotations;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class TariffRequest
{
    [Required]
    public required Guid RequestId { get; set; }

    [Required(AllowEmptyStrings = false)]
    public required string TariffId { get; set; }

    public Customization[] Customizations { get; set; } = Array.Empty<Customization>();

    /// <summary>
    /// Recursive: each modifier is itself a TariffRequest and may carry further modifiers.
    /// </summary>
    public TariffRequest[] Modifiers { get; set; } = Array.Empty<TariffRequest>();

    public decimal? CustomPrice { get; set; }
}
