/*
 * Decides which recorder version a broadcasting task gets, and keeps that choice in two experiment
 * records: a current one and a previous one. Each record holds a version string in its data and
 * one user-percentage rule. GetVersion asks the experiment service whether the task and domain
 * fall under the current record, then the previous one. SetVersion and RollbackVersion rewrite the
 * records through the repository and write an audit event. Together the two records form a
 * two-slot history: setting a new version moves current into previous, and rollback moves previous
 * back into current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Models.Rules;
using TelnoVik.Talk.Experiments.Services;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Executors.Version
{
    public class BroadcastingVersionService : IBroadcastingVersionService
    {
        #region Public

        public BroadcastingVersionService(IExperimentService experimentService, IExtendedRepository<ExperimentInfo> repository, IAuditLogWriter auditLogWriter, ILogger<BroadcastingVersionService> logger)
        {
            _experimentService = experimentService;
            _repository = repository;
            _auditLogWriter = auditLogWriter;
            _logger = logger;
        }

        public async Task<string?> GetVersion(string taskId, string domainUrl)
        {
            // The current record's data is read first. If it is empty, null is returned without
            // checking the previous experiment, so the previous version is only served while a
            // current version exists.
            var currentVersion = await _experimentService.GetExperimentData(CurrentVersionFeatureFlagName);

            if (string.IsNullOrEmpty(currentVersion))
                return null;

            var experimentOption = new ExperimentOptions
                {
                    UserId = taskId,
                    DomainAddress = domainUrl,
                    Scope = ExperimentScope.RecorderVersion,
                };

            // Current is tested before previous, so a task that matches both rules gets the
            // current version.
            if (await _experimentService.IsExperimentEnabled(CurrentVersionFeatureFlagName, experimentOption))
                return currentVersion;

            if (await _experimentService.IsExperimentEnabled(PreviousVersionFeatureFlagName, experimentOption))
                return await _experimentService.GetExperimentData(PreviousVersionFeatureFlagName);

            return null;
        }

        public async Task<bool> RollbackVersion()
        {
            var versionInfo = await GetVersionInfo();
            // Returns false without writing anything when there is no previous record or its
            // version string is null.
            if (versionInfo.PreviousVersion?.Version == null)
                return false;

            // Current is overwritten with the previous version first, and the previous slot is
            // then replaced by the empty version.
            await CreateOrUpdateVersion(CurrentVersionFeatureFlagName, versionInfo.PreviousVersion);
            await CreateOrUpdateVersion(PreviousVersionFeatureFlagName, BroadcastingVersion.Empty);

            LogAuditVersionChanges(AuditLogEventType.RollbackRecorderVersion, versionInfo.PreviousVersion);

            return true;
        }

        public async Task<BroadcastingVersionInfo> GetVersionInfo()
        {
            // Either lookup yields null when that record has never been written, and
            // MapFromExperiment passes the null through.
            var previousVersion = await _repository.GetAll().FirstOrDefaultAsync(e => e.Name == PreviousVersionFeatureFlagName);
            var currentVersion = await _repository.GetAll().FirstOrDefaultAsync(e => e.Name == CurrentVersionFeatureFlagName);

            return new BroadcastingVersionInfo(MapFromExperiment(previousVersion), MapFromExperiment(currentVersion));
        }

        public async Task SetVersion(BroadcastingVersion broadcastingVersion)
        {
            var curVersion = await _repository.GetAll().FirstOrDefaultAsync(e => e.Name == CurrentVersionFeatureFlagName);

            if (curVersion != null)
            {
                var mappedVersion = MapFromExperiment(curVersion);
                // The previous slot is overwritten only when the version string changes.
                // Re-setting the same version, for example to change only the percentage or the
                // domains, keeps the older rollback target.
                if (mappedVersion.Version != broadcastingVersion.Version)
                    await CreateOrUpdateVersion(PreviousVersionFeatureFlagName, mappedVersion);
            }

            await CreateOrUpdateVersion(CurrentVersionFeatureFlagName, broadcastingVersion);
            LogAuditVersionChanges(AuditLogEventType.SetRecorderVersion, broadcastingVersion);
        }

        #endregion

        private async Task CreateOrUpdateVersion(string experimentName, BroadcastingVersion broadcastingVersion)
        {
            var experimentInfo = await _repository.GetAll().FirstOrDefaultAsync(e => e.Name == experimentName);
            // The record's version counter goes up by one on each write. An existing record at 3
            // becomes 4, and a new record starts at 1.
            var versionExperimentInfo = MapToExperiment(experimentName, broadcastingVersion, (experimentInfo?.Version ?? 0) + 1);

            if (experimentInfo != null)
            {
                // Only the version, rules and data are replaced, so an existing record keeps its
                // id, name and scope.
                var updateDefinition = Builders<ExperimentInfo>.Update
                                                               .Set(x => x.Version, versionExperimentInfo.Version)
                                                               .Set(x => x.Rules, versionExperimentInfo.Rules)
                                                               .Set(x => x.Data, versionExperimentInfo.Data);

                await _repository.TryUpdateOne(experimentInfo.Id, updateDefinition);
            }
            else
            {
                await _repository.AddAsync(versionExperimentInfo);
            }
        }

        private static BroadcastingVersion? MapFromExperiment(ExperimentInfo? experiment)
        {
            if (experiment == null)
                return null;
            // Only the first rule is read, and only if it is a user-percentage rule. Otherwise the
            // result has percentage 0 and no domains.
            var userPercentageExperimentRule = experiment.Rules?.FirstOrDefault() as UserPercentageExperimentRule;
            return new BroadcastingVersion(experiment.Data!, userPercentageExperimentRule?.Percentage ?? 0, userPercentageExperimentRule?.Domains ?? []);
        }

        private static ExperimentInfo MapToExperiment(string experimentName, BroadcastingVersion broadcastingVersion, int experimentVersion)
        {
            // Each write stores exactly one rule, built from the version's percentage and domains,
            // which matches what MapFromExperiment reads back.
            var userPercentageExperimentRule = UserPercentageExperimentRule.Create(broadcastingVersion.UsagePercent, broadcastingVersion.Domains);
            return ExperimentInfo.Create(experimentName, experimentVersion, [userPercentageExperimentRule], broadcastingVersion.Version, scope: ExperimentScope.RecorderVersion);
        }

        private void LogAuditVersionChanges(AuditLogEventType auditLogEventType, BroadcastingVersion version)
        {
            // The audit payload carries the whole version object under the type's name.
            var auditLogData = new Dictionary<string, object>
                {
                    [nameof(BroadcastingVersion)] = version,
                };
            var auditLogEventParams = new WriteEventParams(
                    auditLogEventType
                )
                {
                    UserDataEvent = auditLogData,
                };
            _auditLogWriter.WriteEvent(auditLogEventParams, _logger);
        }

        private readonly IExperimentService _experimentService;
        private readonly IExtendedRepository<ExperimentInfo> _repository;
        private readonly ILogger<BroadcastingVersionService> _logger;
        private readonly IAuditLogWriter _auditLogWriter;
        /// <summary>
        /// These names serve both as repository lookup keys and as the flag names passed to the
        /// experiment service, so the two must stay in step.
        /// </summary>
        private const string PreviousVersionFeatureFlagName = "PreviousRecorderVersion";
        private const string CurrentVersionFeatureFlagName = "CurrentRecorderVersion";
    }
}
