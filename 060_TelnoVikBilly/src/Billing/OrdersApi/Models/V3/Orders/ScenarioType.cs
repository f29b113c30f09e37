/*
 * Purchase scenarios an order can follow, each with a Russian Description label; Unknown is zero
 * and so is the default.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

public enum ScenarioType
{
    [Description("Неизвестный")]
    Unknown = 0,

    [Description("Покупка")]
    Create = 1,

    [Description("Смена")]
    Change = 2,

    [Description("Докупка")]
    Rebuy = 3,

    [Description("Досрочное продление")]
    EarlyProlongation = 4,
}
