/*
 * Lists the identifiers of the accounts that belong to an abonent.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class AbonentAccounts
    {
        public Guid[] AccountIds { get; set; }
    }
}
