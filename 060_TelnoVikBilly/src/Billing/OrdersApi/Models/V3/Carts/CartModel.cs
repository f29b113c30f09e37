/*
 * Cart read model with the payer, partner, creation date, order ids and tariff positions. Type
 * follows the Derived:Base pattern, so CartModel reports "CartModel:CartModelBase" unless an
 * initializer sets another value. Unlike the calculated cart base, Id is not required here.
 */
using Newtonsoft.Json;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

[JsonConverter(typeof(TreePolymorphicJsonConverter))]
public class CartModelBase
{
    public Guid Id { get; init; }

    [TreeDiscriminator]
    [OneOfDiscriminator]
    public virtual string Type { get; init; } = nameof(CartModelBase);
}

public class CartModel : CartModelBase
{
    public Guid PayerAbonentId { get; init; }
    public Partner Partner { get; init; }
    public DateTimeOffset CreateDate { get; init; }

    public Guid[] OrderIds { get; init; }
    public CartTariff[] Tariffs { get; init; }

    public override string Type { get; init; } = $"{nameof(CartModel)}:{nameof(CartModelBase)}";
}
