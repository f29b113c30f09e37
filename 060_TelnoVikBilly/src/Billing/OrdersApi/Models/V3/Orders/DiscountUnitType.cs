/*
 * Says whether a discount amount is a percentage or an absolute sum; no member has value zero, so
 * a default value matches neither.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

public enum DiscountUnitType
{
    [Description("Процент")]
    Percent = 1,

    [Description("Абсолютная величина")]
    Absolute = 2,
}
