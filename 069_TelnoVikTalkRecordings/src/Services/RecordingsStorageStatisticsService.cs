/*
 * Tracks how much recording storage each domain uses in a "recordingsSize" domain statistic. It
 * also derives the remaining free space against the domain's recording limit and reports usage as
 * a metric. IncrementRecordingSizeStatistics and DecrementRecordingSizeStatistics adjust the
 * statistic by a recording's computed size, send the usage metric, then recompute free space. On
 * increment, a storage notification event is published when a notification matches the new free
 * space. On decrement, the stored limit-notified statistics of notifications now resolved are
 * removed. GetRecordingsFreeSpace returns null whenever no free-space figure applies, and the
 * notification logic receives that null as is.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Services;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.Metrics.Entities;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Services;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Events;
using TelnoVik.Talk.Recordings.Extensions;
using TelnoVik.Talk.Recordings.Notifications;

using Talk.Platform.Common.Configuration;

using Backyard.Messaging;

namespace TelnoVik.Talk.Recordings.Services
{
    internal class RecordingsStorageStatisticsService : IRecordingsStorageStatisticsService
    {
        public RecordingsStorageStatisticsService(
            IDomainStatisticsService domainStatisticsService,
            IUserDomainsService userDomainsService,
            IExperimentService experimentService,
            IMessageSender messageSender,
            IMetricsService metricsService,
            ILogger<RecordingsStorageStatisticsService> logger)
        {
            _domainStatisticsService = domainStatisticsService;
            _userDomainsService = userDomainsService;
            _experimentService = experimentService;
            _messageSender = messageSender;
            _metricsService = metricsService;
            _logger = logger;
        }

        /// <summary>
        /// Returns free megabytes, never below zero, or null on on-prem environments, domains
        /// without a recording size limit, domains where the experiment is off, and tariffs other
        /// than "prof".
        /// </summary>
        public async Task<int?> GetRecordingsFreeSpace(UserDomain domain)
        {
            if (EnvironmentSettings.IsOnPrem())
                return null;

            var recordingSettings = domain.Features.Recording;
            if (recordingSettings?.MaxRecordingsSize == null)
                return null;

            // Under the functional tests runner the experiment check is skipped, so the
            // computation always proceeds past this point.
            if (!EnvironmentSettings.IsFunctionalTestsRunner())
            {
                var isStorageCheckEnabled = await IsExperimentEnabled(domain.Id, "CheckRecordingsFreeSpace");
                if (!isStorageCheckEnabled)
                    return null;
            }

            // MaxRecordingsSize is multiplied by 1000 to get megabytes, so a limit of 5 becomes
            // 5000 MB.
            var maxRecordingSizeMb = recordingSettings.MaxRecordingsSize.Value * 1000;

            var tariff = await _userDomainsService.GetDomainTariff(domain, TalkProduct.Base);
            // A null tariff, or any NamedId other than "prof", makes this false and the method
            // returns null.
            var isTariffUnlimited = tariff?.NamedId == "prof";
            if (!isTariffUnlimited)
                return null; //костыль

            var statistic = await _domainStatisticsService.GetDomainStatistics(domain.Id, "recordingsSize");
            // A domain with no stored statistic has used nothing, so the whole limit is free.
            if (statistic == null)
                return maxRecordingSizeMb;

            // The cast drops fractional megabytes. For example, a 5000 MB limit with 5200.7 MB
            // used gives 5000 − 5200 = −200, which Math.Max clamps to 0.
            var usedMb = (int)statistic.StatisticsValue.ToMegaBytes();
            var freeSpaceMb = maxRecordingSizeMb - usedMb;
            return Math.Max(0, freeSpaceMb);
        }

        public async Task IncrementRecordingSizeStatistics(UserDomain domain, ConferenceRecording recording)
        {
            // Recordings whose computed size is zero leave the statistic, metric and notifications
            // untouched.
            var size = recording.CalcStorageSize();
            if (size == 0)
                return;

            await _domainStatisticsService.IncrementStatisticsValue(recording.DomainId, "recordingsSize", size);
            await SendStorageUsageMetric(domain);

            var freeSpaceMb = await GetRecordingsFreeSpace(domain);
            // An event is published only when FindByFreeSpace returns a notification for the
            // recomputed free space.
            var notification = RecordingsStorageNotification.FindByFreeSpace(freeSpaceMb);
            if (notification != null)
            {
                await _messageSender.PublishEventAsync(
                    new RecordingsStorageNotificationEvent
                        {
                            DomainId = domain.Id,
                            Reason = notification.Reason,
                        }
                );
            }
        }

        public async Task DecrementRecordingSizeStatistics(UserDomain domain, ConferenceRecording recording)
        {
            var size = recording.CalcStorageSize();
            if (size == 0)
                return;

            await _domainStatisticsService.DecrementStatisticsValue(recording.DomainId, "recordingsSize", size);
            await SendStorageUsageMetric(domain);

            var freeSpaceMb = await GetRecordingsFreeSpace(domain);

            // Every known notification whose IsResolved accepts the new free space has its
            // NotifiedLimitStatisticsName statistic deleted.
            var notifications = RecordingsStorageNotification.All.Where(n => n.IsResolved(freeSpaceMb));
            foreach (var notification in notifications)
            {
                await _domainStatisticsService.RemoveDomainStatistics(recording.DomainId, notification.NotifiedLimitStatisticsName);
            }
        }

        /// <summary>
        /// Sends the metric only for a positive limit and reads usage after the caller's increment
        /// or decrement, so the reported values include that change.
        /// </summary>
        private async Task SendStorageUsageMetric(UserDomain domain)
        {
            var maxMb = domain.Features.Recording?.MaxRecordingsSize;
            if (maxMb.HasValue && maxMb.Value > 0)
            {
                var domainStatistics = await _domainStatisticsService.GetDomainStatistics(domain.Id, "recordingsSize");
                var usedMb = domainStatistics != null ? domainStatistics.StatisticsValue.ToMegaBytes() : 0;
                var limitMb = maxMb.Value * 1000; // in megabytes
                // freeMb keeps its fraction and may be negative. With a 2000 MB limit and 1500.5
                // MB used, freeMb is 499.5, so oneGbReached is "true" and limitReached is "false".
                var freeMb = limitMb - usedMb;

                var tariff = await _userDomainsService.GetDomainTariff(domain, TalkProduct.Base);
                _metricsService.Send(
                    Metric.Create(
                        "storage",
                        "storageUsage",
                        new()
                        {
                            { "limit", limitMb },
                            { "used", (int)usedMb },
                        },
                        tags: new()
                        {
                            {"domainId", domain.Id},
                            {"tariff", tariff.GetTariffMetric()},
                            {"oneGbReached", (freeMb < 1000).ToString().ToLowerInvariant()},
                            {"limitReached", (freeMb <= 0).ToString().ToLowerInvariant()},
                        }
                    )
                );
            }
        }

        /// <summary>
        /// Any exception, including a failure to resolve the domain address, is logged as a warning
        /// and treated as the experiment being disabled.
        /// </summary>
        private async Task<bool> IsExperimentEnabled(string domainId, string experimentName)
        {
            try
            {
                var domainAddress = await _userDomainsService.EnsurePublicDomainAddress(domainId);
                // The experiment is evaluated for the domain's public address URL rather than its
                // id.
                return await _experimentService.IsExperimentEnabled(experimentName, new ExperimentOptions {DomainAddress = domainAddress.Url});
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Ошибка при проверке эксперимента {ExperimentName}", experimentName);
                return false;
            }
        }

        private readonly IDomainStatisticsService _domainStatisticsService;
        private readonly IUserDomainsService _userDomainsService;
        private readonly IExperimentService _experimentService;
        private readonly IMessageSender _messageSender;
        private readonly IMetricsService _metricsService;
        private readonly ILogger<RecordingsStorageStatisticsService> _logger;
    }
}
