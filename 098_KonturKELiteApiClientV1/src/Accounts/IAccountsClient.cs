using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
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
