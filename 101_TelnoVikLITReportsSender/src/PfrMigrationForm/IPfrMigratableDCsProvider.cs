/*
 * Answers migration queries over a set of accounts: candidate DC ids, counts of migratable and
 * already migrated letters and reports, and yes/no checks for migratable ones. All account
 * arguments and the returned id sequence are NotNull.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public interface IPfrMigratableDCsProvider
    {
        [NotNull]
        IEnumerable<Guid> GetAllPotentiallyMigratableDCIdsFor([NotNull] IEnumerable<IAccount> accounts);
        int CountMigratableLettersFor([NotNull] IEnumerable<IAccount> accounts);
        int CountMigratableReportsFor([NotNull] IEnumerable<IAccount> accounts);
        bool HasMigratableLettersFor([NotNull] IEnumerable<IAccount> accounts);
        bool HasMigratableReportsFor([NotNull] IEnumerable<IAccount> accounts);
        int CountMigratedLettersFor([NotNull] IEnumerable<IAccount> accounts);
        int CountMigratedReportsFor([NotNull] IEnumerable<IAccount> accounts);
    }
}
