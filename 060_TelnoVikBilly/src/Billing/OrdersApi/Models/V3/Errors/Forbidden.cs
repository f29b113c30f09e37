/*
 * Base of the forbidden errors; its getter-only Type always returns the fixed label.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class Forbidden(string message) : OrdersApiBaseError(message)
{
    public override string Type => "Forbidden:OrdersApiBaseError";
}
