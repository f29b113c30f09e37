/*
 * Sends a startup metrics event that counts migratable and already-migrated letters and reports
 * across all accounts. Submit builds the variables through CreateVariables before sending.
 * CreateVariables loads the account list once and asks the DCs provider for four counts over that
 * same list. A derived code summarizes which kinds of migratable content exist. Nothing here
 * handles exceptions, so a failure while counting or sending reaches the caller.
 */
using System;
using System.Collections.Generic;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using EventCategory = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Category;
using EventAction = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Action;
using EventLabel = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Label;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics
{
    public class PfrMigrationStatisticsMetricsSender : IPfrMigrationStatisticsMetricsSender
    {
        public PfrMigrationStatisticsMetricsSender([NotNull] IAccountCore accountCore, [NotNull] IMetricsSender metricsSender, [NotNull] IPfrMigratableDCsProvider pfrMigratableDCsProvider)
        {
            this.accountCore = accountCore ?? throw new ArgumentNullException("accountCore");
            this.metricsSender = metricsSender ?? throw new ArgumentNullException("metricsSender");
            this.pfrMigratableDCsProvider = pfrMigratableDCsProvider ?? throw new ArgumentNullException("pfrMigratableDCsProvider");
        }

        public void Submit()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.Startup)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.None, EventLabel.DecryptedContentStatistic)
                .WithVariables(CreateVariables())
                .Send();
        }

        private Dictionary<string, VariableValue> CreateVariables()
        {
            // The account list is fetched once and shared by all four counts, so every count
            // describes the same set of accounts.
            var accounts = accountCore.GetAllAccounts();
            var lettersCountAll = pfrMigratableDCsProvider.CountMigratableLettersFor(accounts);
            var reportsCountAll = pfrMigratableDCsProvider.CountMigratableReportsFor(accounts);
            var lettersCountSent = pfrMigratableDCsProvider.CountMigratedLettersFor(accounts);
            var reportsCountSent = pfrMigratableDCsProvider.CountMigratedReportsFor(accounts);

            return new Dictionary<string, VariableValue>
            {
                {"DecryptedContentType", GetDecryptedContentTypeValue(lettersCountAll, reportsCountAll)},
                {"DecryptedContentReportsCountAll", reportsCountAll},
                {"DecryptedContentReportsCountSent", reportsCountSent},
                {"DecryptedContentLettersCountAll", lettersCountAll},
                {"DecryptedContentLettersCountSent", lettersCountSent},
            };
        }

        /// <summary>
        /// Encodes which kinds of migratable content exist: 1 for letters only, 2 for reports only,
        /// 3 for both and -1 for none. For example, 4 letters and 0 reports give 1, while 0 and 0
        /// give -1. Negative counts fail the &gt; 0 tests and are treated as none.
        /// </summary>
        private int GetDecryptedContentTypeValue(int migratableLettersCount, int migratableReportsCount)
        {
            // The combined case must be tested first. Otherwise 4 letters and 2 reports would
            // match the letters-only branch and return 1 instead of 3.
            if (migratableLettersCount > 0 && migratableReportsCount > 0) return 3;
            if (migratableLettersCount > 0) return 1;
            if (migratableReportsCount > 0) return 2;
            return -1;
        }

        private readonly IAccountCore accountCore;
        private readonly IMetricsSender metricsSender;
        private readonly IPfrMigratableDCsProvider pfrMigratableDCsProvider;
    }
}
