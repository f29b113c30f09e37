using System.Collections.Generic;

namespace Portal.BillingAccounts
{
    /// <summary>
    /// Requisites of a billing account by name, as stored in the account.
    /// </summary>
    public class BillingRequisites : Dictionary<string, string>
    {
    }
}
