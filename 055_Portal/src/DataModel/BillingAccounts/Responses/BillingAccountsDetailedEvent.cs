/*
 * Adds to the billing accounts event a string-keyed map of the data each change overwrote.
 */
using Portal.BillingAccounts;
using System.Collections.Generic;

namespace Portal.DataModel.BillingAccounts.Responses
{
    public class BillingAccountsDetailedEvent : BillingAccountsEvent
    {
        /// <summary>
        /// Данные, перезаписанные событием
        /// </summary>
        public IDictionary<string, string> PreviosChanges { get; set; }
    }
}
