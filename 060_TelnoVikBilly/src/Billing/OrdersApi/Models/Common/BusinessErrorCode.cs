/*
 * Numbered business errors for linking an account to an abonent, each with a Russian message in
 * its Description attribute; the explicit values from 1001 keep codes stable when members move.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.Common
{
    public enum BusinessErrorCode
    {
        [Description("ЛС уже привязан к заданному абоненту.")]
        AccountAlreadyLinkedToSameAbonent = 1001,
        [Description("ЛС уже привязан к другому абоненту. Используйте другой ЛС.")]
        AccountAlreadyLinkedToAnotherAbonent = 1002,
        [Description("ЛС не найден на портале. Убедитесь, что он существует.")]
        AccountNotFound = 1003,
        [Description("Невозможно привязать ЛС к абоненту, т.к. их реквизиты отличаются.")]
        AbonentAndAccountHaveDifferentRequisites = 1004,
    }
}
