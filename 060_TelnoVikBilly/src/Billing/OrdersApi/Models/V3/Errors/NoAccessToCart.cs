/*
 * Forbidden error whose getter-only Type always returns its fixed three-part label.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class NoAccessToCart(string message) : Forbidden(message)
{
    public override string Type => "NoAccessToCart:Forbidden:OrdersApiBaseError";
}
