/*
 * Lists reasons an order search can fail, each with a Russian display description; the value 404
 * matches the HTTP Not Found status code.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public enum OrderSearchErrorReasonCode
{
    [Description("Заказ не найден")]
    OrderNotFound = 404,
}
