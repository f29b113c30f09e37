/*
 * Not-found error whose Type label lists the class, NotFound and OrdersApiBaseError.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class CartNotFound(string message) : NotFound(message)
{
    public override string Type { get; protected init; } = "CartNotFound:NotFound:OrdersApiBaseError";
}
