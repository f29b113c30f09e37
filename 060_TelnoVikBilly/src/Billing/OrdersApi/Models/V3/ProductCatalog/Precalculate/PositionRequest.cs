/*
 * One position to precalculate. Its members are required twice: by the C# required modifier when
 * the object is built and by DataAnnotations during validation. ProductId must not be empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PositionRequest
{
    [Required]
    public required ScenarioRequest Scenario { get; set; }

    [Required(AllowEmptyStrings = false)]
    public required string ProductId { get; set; }

    [Required]
    public required TariffRequest Tariff { get; set; }
}
