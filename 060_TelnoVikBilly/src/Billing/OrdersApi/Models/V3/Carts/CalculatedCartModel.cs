/*
 * Calculated cart read model. The base carries a required Id and a Type discriminator. Each
 * subclass overrides Type with its own name followed by its base's name, for example
 * "CalculatedCartModel:CalculatedCartModelBase". CalculatedCartTariff adds a Price to CartTariff,
 * and CalculatedCartSavedTariff adds a saved package id and a scenario type.
 */
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

using System;

[JsonConverter(typeof(TreePolymorphicJsonConverter))]
public class CalculatedCartModelBase
{
    public required Guid Id { get; init; }

    [TreeDiscriminator]
    [OneOfDiscriminator]
    public virtual string Type { get; init; } = nameof(CalculatedCartModelBase);
}

public class CalculatedCartModel : CalculatedCartModelBase
{
    public Guid PayerAbonentId { get; init; }
    public Partner Partner { get; init; }
    public DateTimeOffset CreateDate { get; init; }

    public Guid[] OrderIds { get; init; }
    /// <summary>
    /// Tariffs and SavedTariffs are required, so an initializer must set both. Discounts and
    /// BlockedDiscounts may stay null.
    /// </summary>
    public required CalculatedCartTariff[] Tariffs { get; init; }
    public required CalculatedCartSavedTariff[] SavedTariffs { get; init; }
    public CartAppliedDiscount[] Discounts { get; init; }
    public CartBlockedDiscount[] BlockedDiscounts { get; init; }

    public override string Type { get; init; } = $"{nameof(CalculatedCartModel)}:{nameof(CalculatedCartModelBase)}";
}

public class CalculatedCartTariff : CartTariff
{
    public Price Price { get; init; }
}

public class CalculatedCartSavedTariff : CalculatedCartTariff
{
    public Guid? SavedOrderPackageId { get; init; }
    /// <summary>
    /// The type is fully qualified because this file has no using directive for the V3 orders
    /// namespace.
    /// </summary>
    public TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders.ScenarioType ScenarioType { get; init; }
}

public class Price
{
    public decimal Amount { get; init; }
    public decimal OriginalAmount { get; init; }
    public Guid VendorId { get; init; }
    public Guid? FiasId { get; init; }
}
