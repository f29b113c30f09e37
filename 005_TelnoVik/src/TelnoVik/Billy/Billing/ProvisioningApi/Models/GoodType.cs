/*
 * Lists good kinds with display descriptions. The numbers are explicit: Undefined is 0 and the
 * rest run from 3 to 8, with no 1 or 2, so each member keeps its value even if members are
 * reordered.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models
{
    public enum GoodType
    {
        [Description("Неопределен")]
        Undefined = 0,

        [Description("Сертификат")]
        Certificate = 3,

        [Description("Лицензия")]
        License = 4,

        [Description("Токен")]
        Token = 5,

        [Description("Разовая услуга")]
        OnetimeService = 6,

        [Description("Подписка")]
        Subscription = 7,

        [Description("Железо")]
        Hardware = 8,
    }
}
