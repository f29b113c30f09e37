/*
 * Conflict error whose Type label chains the class, Conflict and OrdersApiBaseError.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class BillAlreadyExists(string message) : Conflict(message)
{
    public override string Type { get; protected init; } = "BillAlreadyExists:Conflict:OrdersApiBaseError";
}
