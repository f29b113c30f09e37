/*
 * Bad-request error whose Type label lists the class, BadRequest and OrdersApiBaseError, separated
 * by ':'.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class IntegratorNotFilled(string message) : BadRequest(message)
{
    public override string Type { get; protected init; } = "IntegratorNotFilled:BadRequest:OrdersApiBaseError";
}
