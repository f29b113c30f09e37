/*
 * Get returns a never-null sequence of IAccount objects, possibly empty.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public interface IPfrMigratableAccountsProvider
    {
        [NotNull]
        IEnumerable<IAccount> Get();
    }
}
