/*
 * Precalculation request: an optional payer and a required list of positions. Configurations
 * defaults to a new instance, so leaving it out gives the default options rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculateRequest
{
    public PayerRequest? Payer { get; set; }

    [Required]
    public required PositionRequest[] Positions { get; set; }

    public PrecalculateConfigRequest Configurations { get; set; } = new();
}
