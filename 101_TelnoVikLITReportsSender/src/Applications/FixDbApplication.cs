/*
 * Runs database repairs chosen by arguments without showing a form; only "fnsOrgs", matched
 * case-insensitively, is recognized, and it runs OrphanFnsOrganizationsFix.
 */
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.DatabaseFixes;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public class FixDbApplication : Application
    {
        public override bool ShowForm(string[] args, Form parent)
        {
            var dbSetting = KELiteCoreSettingsProvider.Instance.Settings.MsSqlDbSetting;
            var dbService = new KELite.Core.Service.DatabaseService.DbServiceFactory().CreateSqlService(dbSetting);

            if (args.Contains("fnsOrgs", System.StringComparer.OrdinalIgnoreCase))
                new OrphanFnsOrganizationsFix(dbService).Execute();

            // Returns true even when no argument matched.
            return true;
        }
    }
}
