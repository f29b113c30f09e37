/*
 * Creates an IAccount from a server name, a certificate and an optional code, reporting progress
 * text through Operation; a null result is possible.
 */
using System;

using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public interface IAccountCreationService
    {
        [NotNull]
        event Action<string> Operation;

        [CanBeNull]
        IAccount Create([NotNull] string serverName, [NotNull] Certificate certificate, [CanBeNull] string mriCode);
    }
}
