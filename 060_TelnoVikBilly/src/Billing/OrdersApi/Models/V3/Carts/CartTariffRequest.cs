/*
 * Requests and responses for editing, deleting and describing tariff positions in a cart.
 * EditTariffInCartRequest has the same fields as the add request. CartTariffRequest nests through
 * Modifiers, and CartTariff is the position shown in cart models.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

public class EditTariffInCartRequest
{
    [Required(AllowEmptyStrings = false)]
    public required string ProductId { get; set; }

    public required CartScenarioRequest Scenario { get; set; }

    public AbonentRequest Abonent { get; set; }

    [Required]
    public required CartTariffRequest Tariff { get; set; }

    public DeliverySettings DeliverySettings { get; set; }

    public PriceZone PriceZone { get; set; }
}

public class DeleteTariffsFromCartRequest
{
    /// <summary>
    /// Validation fails when PositionIds is null or empty, because MinLength(1) needs at least one
    /// element.
    /// </summary>
    [Required]
    [MinLength(1)]
    public Guid[] PositionIds { get; set; }
}

public class DeleteTariffsFromCartResponse
{
    public Guid[] PositionIds { get; init; }
}

public class EditTariffsInCartResponse
{
    public Guid[] PositionIds { get; init; }
}

public class CartTariffRequest
{
    public required string TariffId { get; set; }
    /// <summary>
    /// Customizations and Modifiers start as empty arrays, so they are empty rather than null when
    /// not set.
    /// </summary>
    public Customization[] Customizations { get; set; } = Array.Empty<Customization>();
    public decimal? CustomPrice { get; set; }

    public CartTariffRequest[] Modifiers { get; set; } = Array.Empty<CartTariffRequest>();
    /// <summary>
    /// PositionId is required, so every object initializer must set it, including the initializers
    /// for nested modifiers.
    /// </summary>
    public required Guid PositionId { get; set; }
}

public class CartTariff
{
    public Guid PositionId { get; init; }
    public Guid? MasterPositionId { get; init; }

    public required string ProductId { get; init; }
    public required string TariffId { get; init; }
    public required string TariffName { get; init; }
    public Customization[] Customizations { get; init; }
    public AbonentRequest Abonent { get; init; }

    public Guid? RecipientAccountId { get; init; }
    public Guid? ChangedOrderPackageId { get; init; }
}

/// <summary>
/// Record equality compares Values by array reference. Two customizations whose arrays have equal
/// contents but are different instances are therefore not equal.
/// </summary>
public record Customization(string Type, string[] Values);
