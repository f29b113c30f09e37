/*
 * Decides once per instance whether PFR migration can be offered. The answer is false when the
 * setting is off or no migratable account exists. Otherwise it is true when those accounts have
 * any migratable letter or report. The result sits in a Lazy<bool>, so it is computed on the first
 * IsAvailable call and later changes to settings or data are not seen.
 */
using System;
using System.Linq;

using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm;

public class PfrMigrationAvailabilityChecker : IPfrMigrationAvailabilityChecker
{
    public PfrMigrationAvailabilityChecker([NotNull] IPfrMigratableDCsProvider migratableDCsProvider, [NotNull] IPfrMigratableAccountsProvider migratableAccountsProvider, [NotNull] IReportsSenderSettingsProvider settingsProvider)
    {
        this.migratableDCsProvider = migratableDCsProvider ?? throw new ArgumentNullException(nameof(migratableDCsProvider));
        this.migratableAccountsProvider = migratableAccountsProvider ?? throw new ArgumentNullException(nameof(migratableAccountsProvider));
        this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));

        // With the default Lazy mode, concurrent first calls run GetValue once. An exception it
        // throws is cached and rethrown on later calls.
        Lazy = new Lazy<bool>(GetValue);
    }

    public bool IsAvailable()
    {
        return Lazy.Value;
    }

    private bool GetValue()
    {
        if(!settingsProvider.Settings.PfrMigrationSettings.Enabled)
            return false;

        // Materialised once so that both checks below reuse the same accounts and each
        // opportunities lookup runs only once.
        var accounts = migratableAccountsProvider.Get().ToArray();
        if(accounts.Length < 1)
            return false;

        // The report query runs only when no letter is found.
        return migratableDCsProvider.HasMigratableLettersFor(accounts) || migratableDCsProvider.HasMigratableReportsFor(accounts);
    }

    private readonly Lazy<bool> Lazy;
    private readonly IPfrMigratableDCsProvider migratableDCsProvider;
    private readonly IPfrMigratableAccountsProvider migratableAccountsProvider;
    private readonly IReportsSenderSettingsProvider settingsProvider;
}
