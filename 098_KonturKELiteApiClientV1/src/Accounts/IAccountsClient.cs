using System;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.Accounts.POCOs;

namespace Kontur.KELite.Api.Client.V1.Accounts
{
    /// <summary>
    /// What AccountsClient does, as its callers use it.
    /// </summary>
    public interface IAccountsClient
    {
        AccountsDto GetAccounts();
        AccountDto GetAccount(IAccountKey accountKey);
    }
}
