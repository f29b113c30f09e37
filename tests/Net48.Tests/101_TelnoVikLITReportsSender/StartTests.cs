using System.IO;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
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
                File.Delete(core.DatabaseFile);
                var provider = core.Container.Get<ILicenceInfoProvider>();

                var licence = provider.GetLicenceInfo();

                Assert.Equal("(без лицензии)", licence.MainWindowTitlePostFix);
                Assert.Empty(licence.LicencedFeatures);
                UpdatesRunner.Run(null, false, core.SettingsProvider.Settings.MsSqlDbSetting);
                Assert.Empty(provider.GetLicenceInfo().LicencedFeatures);
            }
        }

        [Fact]
        public void TheFundMigrationCheckAtStartRunsItsQueries()
        {
            using (var core = new TemporaryCore())
            {
                var provider = new PfrMigratableDCsProvider(core.Container.Get<ISessionContainerFactory>());

                Assert.False(provider.HasMigratableLettersFor(new IAccount[0]) || provider.HasMigratableReportsFor(new IAccount[0]));
            }
        }
    }
}
