/*
 * Base of the conflict errors; its two-part Type label is extended by each subclass.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class Conflict(string message) : OrdersApiBaseError(message)
{
    public override string Type { get; protected init; } = "Conflict:OrdersApiBaseError";
}
