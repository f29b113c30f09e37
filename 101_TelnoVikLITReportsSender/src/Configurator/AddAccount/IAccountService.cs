/*
 * Takes an optional account to update along with a server name, a certificate and an optional
 * code, reports progress text through Operation, and may return a null AccountCommandResult.
 */
using System;

using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public interface IAccountService
    {
        [NotNull]
        event Action<string> Operation;

        [CanBeNull]
        AccountCommandResult CreateOrUpdate([CanBeNull] IAccount accountToUpdate, [NotNull] string serverName, [NotNull] Certificate certificate, [CanBeNull] string mriCode);
    }
}
