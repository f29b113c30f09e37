/*
 * Polymorphic order search error. The base constructor sets Type to "OrderSearchError".
 * OrderNotFoundError's constructor runs after it and overwrites Type with
 * "OrderNotFoundError:OrderSearchError". It also sets ErrorCode to OrderNotFound.
 */
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[EnableOneOffForPolymorphism]
[JsonConverter(typeof(TreePolymorphicJsonConverter))]
public class OrderSearchError
{
    public OrderSearchError()
    {
        Type = nameof(OrderSearchError);
    }

    [TreeDiscriminator]
    [OneOfDiscriminator]
    public string Type { get; init; }

    public OrderSearchErrorReasonCode ErrorCode { get; init; }
}

public class OrderNotFoundError : OrderSearchError
{
    public OrderNotFoundError()
    {
        Type = $"{nameof(OrderNotFoundError)}:{nameof(OrderSearchError)}";
        ErrorCode = OrderSearchErrorReasonCode.OrderNotFound;
    }
}
