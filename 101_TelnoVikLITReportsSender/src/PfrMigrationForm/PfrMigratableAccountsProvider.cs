/*
 * Finds the accounts whose data can still be migrated. It takes the active accounts and drops
 * those whose id the settings already list as migrated. It then keeps only accounts whose
 * opportunities enable decrypted contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm;

public class PfrMigratableAccountsProvider : IPfrMigratableAccountsProvider
{
    public PfrMigratableAccountsProvider([NotNull] IAccountCore accountCore,
                                         [NotNull] IReportsSenderSettingsProvider settingsProvider,
                                         [NotNull] IOpportunitiesProvider opportunitiesProvider)
    {
        // Every dependency is checked here, so Get can use the fields without null tests.
        this.accountCore = accountCore ?? throw new ArgumentNullException(nameof(accountCore));
        this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
    }

    public IEnumerable<IAccount> Get()
    {
        var migratedAccountsIds = settingsProvider.Settings.PfrMigrationSettings.MigratedAccountsIds;

        // Null entries are dropped before the id check, so the Id access in the lambda never runs
        // on a null account.
        var nonMigratedAccounts = accountCore.GetActiveAccounts()
                                             .NotNulls()
                                             .Where(x => !migratedAccountsIds.Contains(x.Id));
        // Where is deferred, so the opportunities lookup for each account runs only when the
        // caller enumerates the result, and runs again on every enumeration.
        return nonMigratedAccounts.Where(x => opportunitiesProvider.GetOrEmpty(x).DecryptedContentOpportunity.EnableDecryptedContents);
    }

    private readonly IAccountCore accountCore;
    private readonly IReportsSenderSettingsProvider settingsProvider;
    private readonly IOpportunitiesProvider opportunitiesProvider;
}
