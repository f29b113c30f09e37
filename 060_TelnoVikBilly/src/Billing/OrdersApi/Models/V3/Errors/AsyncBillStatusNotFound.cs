/*
 * Not-found error whose Type label lists the class followed by its ancestors, separated by ':'.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class AsyncBillStatusNotFound(string message) : NotFound(message)
{
    public override string Type { get; protected init; } = "AsyncBillStatusNotFound:NotFound:OrdersApiBaseError";
}
