/*
 * Lists condition kinds, each with a Russian display Description; Never (0) is marked Obsolete.
 * Values are implicit and count from 0, so inserting a member renumbers every member after it.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models
{
    public enum ConditionType
    {
        [Description("Никогда")]
        [System.Obsolete("Для старой смены")]
        Never,

        [Description("Оплата счета")]
        BillIsPaid,

        [Description("ЛС с правами администратора")]
        RecipientIsAdmin,

        [Description("Существование счета")]
        BillIsExist,

        [Description("Мастер доставлен")]
        MasterDelivered,

        [Description("Активирован код активации")]
        CodeActivated,

        [Description("Заказ активирован")]
        OrderIsActivated,
    }
}
