/*
 * Request to add one tariff to a cart, and the response that carries position ids back.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

public class AddTariffsToCartResponse
{
    public Guid[] PositionIds { get; init; }
}

public class AddTariffToCartRequest
{
    /// <summary>
    /// required makes every object initializer set this value. The Required attribute also rejects
    /// null or empty strings during model validation.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public required string ProductId { get; set; }

    public required CartScenarioRequest Scenario { get; set; }

    public AbonentRequest Abonent { get; set; }

    [Required]
    public required CartTariffRequest Tariff { get; set; }

    public DeliverySettings DeliverySettings { get; set; }

    public PriceZone PriceZone { get; set; }
}
