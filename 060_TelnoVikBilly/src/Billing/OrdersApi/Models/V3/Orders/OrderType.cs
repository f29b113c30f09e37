/*
 * Kinds of order; Sale has value zero and so is what an unset field holds.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

public enum OrderType
{
    Sale = 0,
    Technical = 1,
    Postpay = 2,
    Import = 3,
    Promo = 4,
}
