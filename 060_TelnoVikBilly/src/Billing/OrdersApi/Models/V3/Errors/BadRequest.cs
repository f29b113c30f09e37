/*
 * Base of the bad-request errors; its two-part Type label is extended by each subclass.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class BadRequest(string message) : OrdersApiBaseError(message)
{
    public override string Type { get; protected init; } = "BadRequest:OrdersApiBaseError";
}
