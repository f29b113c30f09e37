/*
 * Tests three steps of the Reports sender's start, each on its own temporary core or folder. The
 * first deletes the database file and reads the licence before and after `UpdatesRunner.Run`
 * prepares the database. The second runs both fund-migration queries for no accounts. The third
 * reads automation settings from a file that lacks the documents-request section and checks its
 * defaults.
 */
using System;
using System.IO;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.ReportsSender.Automation.Settings;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm;
using Tests.KELiteCore;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The Reports sender's start: what it reads before it prepares the database.</summary>
    public class StartTests
    {
        [Fact]
        public void AFirstStartReadsNoLicenceBeforeItPreparesTheDatabase()
        {
            using (var core = new TemporaryCore())
            {
                // With the database file gone, the start is the same as a first one.
                File.Delete(core.DatabaseFile);
                var provider = core.Container.Get<ILicenceInfoProvider>();

                // Read while no database exists. The result must be the fixed no-licence title
                // postfix with no features.
                var licence = provider.GetLicenceInfo();

                Assert.Equal("(без лицензии)", licence.MainWindowTitlePostFix);
                Assert.Empty(licence.LicencedFeatures);
                // Prepares the database from the core's MS SQL setting.
                UpdatesRunner.Run(null, false, core.SettingsProvider.Settings.MsSqlDbSetting);
                // A fresh read after preparation must still find no licensed features.
                Assert.Empty(provider.GetLicenceInfo().LicencedFeatures);
            }
        }

        [Fact]
        public void TheFundMigrationCheckAtStartRunsItsQueries()
        {
            using (var core = new TemporaryCore())
            {
                var provider = new PfrMigratableDCsProvider(core.Container.Get<ISessionContainerFactory>());

                // The `||` runs the reports query only if the letters query returned false. Both
                // must answer false for an empty account list.
                Assert.False(provider.HasMigratableLettersFor(new IAccount[0]) || provider.HasMigratableReportsFor(new IAccount[0]));
            }
        }

        [Fact]
        public void AutomationSettingsStoredWithoutTheDocumentsRequestTakeItsDefault()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run gets a folder of its
            // own.
            var folder = Path.Combine(Path.GetTempPath(), "kelite-automation-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Only the adjustments-update section is written, with a 30-minute timeout.
                File.WriteAllText(Path.Combine(folder, "Automation.settings.xml"),
                                  "<?xml version=\"1.0\"?><AutomationSettings><DCAdjustmentsUpdateSettings><IsON>true</IsON>" +
                                  "<LaunchDelayInMinutes>0</LaunchDelayInMinutes><AttemptTimeoutInMinutes>30</AttemptTimeoutInMinutes>" +
                                  "</DCAdjustmentsUpdateSettings></AutomationSettings>");

                var settings = new AutomationSettingsProvider(new ApplicationConfigurationLocation(folder), new DCTypesProvider()).Settings;

                // The missing section comes back switched off, with a 10-minute timeout.
                Assert.False(settings.DocumentsRequest.IsON);
                Assert.Equal(10, settings.DocumentsRequest.AttemptTimeoutInMinutes);
                // The section that was written keeps its stored 30.
                Assert.Equal(30, settings.DCAdjustmentsUpdateSettings.AttemptTimeoutInMinutes);
            }
            finally
            {
                // Deleted recursively in `finally`, so the folder goes even when an assertion
                // fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
