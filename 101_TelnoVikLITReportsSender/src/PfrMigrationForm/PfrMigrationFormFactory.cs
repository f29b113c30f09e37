/*
 * Holds the eleven services a PFR migration form needs and builds a new form from them on each
 * Create call. Each dependency is checked for null once, in the constructor, so a misconfigured
 * container fails when the factory is built rather than when a form is opened. Every form receives
 * the same service instances. Any state those services hold is therefore shared by all forms this
 * factory creates. Create passes the services positionally, in the order the constructor lists
 * them.
 */
using System;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.BackgroundTasks.PfrDecryptedContentSending;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Text;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public class PfrMigrationFormFactory : IPfrMigrationFormFactory
    {
        /// <summary>
        /// Every parameter is required. A null argument throws ArgumentNullException naming that
        /// parameter, and no fields are assigned after the failing one.
        /// </summary>
        public PfrMigrationFormFactory([NotNull] IPfrMigratableAccountsProvider migratableAccountsProvider,
                                       [NotNull] IPfrMigratableDCsProvider pfrMigratableDCsProvider,
                                       [NotNull] IDCCommonCore dcCommonCore,
                                       [NotNull] IPfrDecryptedContentSender decryptedContentSender,
                                       [NotNull] IOpportunitiesProvider opportunitiesProvider,
                                       [NotNull] IReportsSenderSettingsProvider settingsProvider,
                                       [NotNull] IWordDecliner wordDecliner,
                                       [NotNull] IPfrMigrationMetricsSender metricsSender,
                                       [NotNull] IPfrMigrationStatisticsMetricsSender statisticsMetricsSender,
                                       [NotNull] IBrowser browser,
                                       [NotNull] IAccountCore accountCore)
        {
            this.migratableAccountsProvider = migratableAccountsProvider ?? throw new ArgumentNullException("migratableAccountsProvider");
            this.pfrMigratableDCsProvider = pfrMigratableDCsProvider ?? throw new ArgumentNullException("pfrMigratableDCsProvider");
            this.dcCommonCore = dcCommonCore ?? throw new ArgumentNullException("dcCommonCore");
            this.decryptedContentSender = decryptedContentSender ?? throw new ArgumentNullException("decryptedContentSender");
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException("opportunitiesProvider");
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException("settingsProvider");
            this.wordDecliner = wordDecliner ?? throw new ArgumentNullException("wordDecliner");
            this.metricsSender = metricsSender ?? throw new ArgumentNullException("metricsSender");
            this.statisticsMetricsSender = statisticsMetricsSender ?? throw new ArgumentNullException("statisticsMetricsSender");
            this.browser = browser ?? throw new ArgumentNullException("browser");
            this.accountCore = accountCore ?? throw new ArgumentNullException("accountCore");
        }

        /// <summary>
        /// Returns a new form on each call. The factory keeps no reference to it, so the caller
        /// owns the instance and its lifetime.
        /// </summary>
        public PfrMigrationForm Create()
        {
            // Arguments are positional, so inserting or reordering a dependency means changing
            // this call, the constructor and the field list together.
            return new PfrMigrationForm(migratableAccountsProvider, pfrMigratableDCsProvider, dcCommonCore, decryptedContentSender, opportunitiesProvider, settingsProvider, wordDecliner, metricsSender, statisticsMetricsSender, browser, accountCore);
        }

        /// <summary>
        /// These fields are only forwarded to the form; the factory itself calls none of them.
        /// </summary>
        private readonly IPfrMigratableAccountsProvider migratableAccountsProvider;
        private readonly IPfrMigratableDCsProvider pfrMigratableDCsProvider;
        private readonly IDCCommonCore dcCommonCore;
        private readonly IPfrDecryptedContentSender decryptedContentSender;
        private readonly IOpportunitiesProvider opportunitiesProvider;
        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly IWordDecliner wordDecliner;
        private readonly IPfrMigrationMetricsSender metricsSender;
        private readonly IPfrMigrationStatisticsMetricsSender statisticsMetricsSender;
        private readonly IBrowser browser;
        private readonly IAccountCore accountCore;
    }
}
