/*
 * Bad-request error that carries an array of detailed discount errors. Its Type is a getter-only
 * override, so it always returns the same label and cannot be set through init.
 */
using System;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.CartDiscountErrors;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[Serializable]
public class CartDiscountError : BadRequest
{
    public CartDiscountError(string message, CartDiscountErrorBase[] errors)
        : base(message)
    {
        Errors = errors;
    }

    /// <summary>
    /// Fixed label; this chain, read left to right, is what the tree discriminator steps through.
    /// </summary>
    public override string Type => "CartDiscountError:BadRequest:OrdersApiBaseError";

    public CartDiscountErrorBase[] Errors { get; init; }
}
