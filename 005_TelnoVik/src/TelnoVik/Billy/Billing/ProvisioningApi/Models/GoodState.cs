/*
 * Lists good states with display descriptions; the numbers are explicit and skip 3, going from
 * DeliveryAllowed (2) to Deleted (4).
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models
{
    public enum GoodState
    {
        [Description("Неизвестно")]
        Unknown = 0,

        [Description("Доставка запрещена")]
        DeliveryProhibited = 1,

        [Description("Доставка разрешена")]
        DeliveryAllowed = 2,

        [Description("Удален")]
        Deleted = 4,
    }
}
