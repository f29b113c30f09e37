/*
 * Precalculated tariff, including its own modifiers as nested tariff responses. Modifiers and
 * Errors default to empty arrays, so when nothing is assigned they are empty rather than null.
 * RequestId and TariffId are required, and TariffId must not be empty when validated.
 */
using System;
using System.ComponentModel.DataAnnotations;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculatedTariffResponse
{
    public required Guid RequestId { get; set; }

    [Required(AllowEmptyStrings = false)]
    public required string TariffId { get; set; }

    public required PrecalculatedTariffPriceResponse Calculation { get; set; }

    /// <summary>
    /// Recursive: every modifier has the same shape, including modifiers of its own.
    /// </summary>
    public PrecalculatedTariffResponse[] Modifiers { get; set; } = Array.Empty<PrecalculatedTariffResponse>();

    public PrecalculateBaseError[] Errors { get; set; } = Array.Empty<PrecalculateBaseError>();
}
