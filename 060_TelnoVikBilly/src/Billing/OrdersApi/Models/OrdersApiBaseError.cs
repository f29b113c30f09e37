/*
 * Error model carrying a message and serialized through a tree polymorphic converter; its Type
 * string, flagged as a discriminator, defaults to the class name and subclasses may override it.
 */
using Newtonsoft.Json;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

[JsonConverter(typeof(TreePolymorphicJsonConverter))]
public class OrdersApiBaseError
{
    public OrdersApiBaseError(string message)
    {
        Message = message;
    }

    [TreeDiscriminator]
    [OneOfDiscriminator]
    public virtual string Type { get; protected init; } = "OrdersApiBaseError";

    public string Message { get; init; }
}
