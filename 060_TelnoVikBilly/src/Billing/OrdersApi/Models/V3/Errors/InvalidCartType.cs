/*
 * Bad-request error that records the expected and the actual cart type, either of which may be
 * null. Its getter-only Type always returns its fixed three-part label.
 */
using System;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class InvalidCartType(string message, CartType? expected, CartType? actual) : BadRequest(message)
{
    public override string Type => "InvalidCartType:BadRequest:OrdersApiBaseError";

    public CartType? Expected { get; init; } = expected;

    public CartType? Actual { get; init; } = actual;
}
