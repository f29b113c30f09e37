/*
 * Bad-request error whose getter-only Type always returns its fixed three-part label.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class InconsistentTariffs(string message) : BadRequest(message)
{
    public override string Type => "InconsistentTariffs:BadRequest:OrdersApiBaseError";
}
