/*
 * Turns executor callbacks, identified by a session token and host id, into state changes on a
 * broadcasting-task repository, and sends a telemetry counter tagged with that host id when a
 * change succeeds. Each state method builds a one-entry host.id attribute list and hands it to the
 * repository with the token, so the repository decides whether the transition applies. Artifact
 * loading is gated by repository queries on the task id, and load failures are handed to the
 * booster. A static helper builds an HTTPS room address from a domain string for derived classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks
{
    /// <summary>
    /// Lifecycle callbacks take a session token and host id, while the artifact methods take a
    /// broadcasting task id instead.
    /// </summary>
    public interface IBroadcastingTasksService
    {
        Task<bool> Completed(string sessionToken, string hostId, CancellationToken token = default);
        Task<bool> Created(string sessionToken, string hostId, CancellationToken token = default);
        Task<bool> Heartbeat(string sessionToken, string hostId, CancellationToken token = default);
        Task<bool> Started(string sessionToken, string hostId, CancellationToken token = default);

        Task<bool> Canceled(string sessionToken, string hostId, CancellationToken token = default);
        Task<bool> MarkArtifactsAsLoaded(string broadcastingTaskId, CancellationToken token = default);
        Task ErrorLoadingArtifacts(string broadcastingTaskId, CancellationToken token = default);

        Task<bool> CanLoadArtifacts(string broadcastingTaskId, CancellationToken token = default);
    }

    /// <summary>
    /// TBroadcastingTask only fixes which repository type is injected; the service itself never
    /// reads task fields.
    /// </summary>
    public class BroadcastingTasksService<TBroadcastingTask> : IBroadcastingTasksService
        where TBroadcastingTask : BaseTask
    {
        public BroadcastingTasksService(
            IBroadcastingTaskRepository<TBroadcastingTask> repository,
            IBroadcastingTaskBooster booster,
            ITelemetryMetricsService metricsService,
            ILogger<BroadcastingTasksService<TBroadcastingTask>> logger)
        {
            Repository = repository;
            _booster = booster;
            MetricsService = metricsService;
            Logger = logger;
        }

        public async Task<bool> Completed(string sessionToken, string hostId, CancellationToken token = default)
        {
            // The repository's boolean result is returned unchanged, and the Completions counter
            // is sent only when it is true, so a rejected update leaves metrics untouched.
            var res = await Repository.UpdateTaskState(sessionToken,
                          BroadcastingTaskState.Completed,
                          new List<KeyValuePair<string, string>>
                          {
                              new("host.id", hostId),
                          }, token);
            if (res)
                MetricsService.Send(TelemetryMetric.Create(
                                        "Broadcasting",
                                        "Completions",
                                        1,
                                        tags: new[]
                                        {
                                            new TelemetryTag("HostId", hostId),
                                        }));
            return res;
        }

        public async Task<bool> Canceled(string sessionToken, string hostId, CancellationToken token = default)
        {
            // Same flow as Completed, but counted under Cancelations.ByExecutor, which separates
            // cancels reported by the executing host.
            var res = await Repository.UpdateTaskState(sessionToken,
                          BroadcastingTaskState.Canceled,
                          new List<KeyValuePair<string, string>>
                          {
                              new("host.id", hostId),
                          }, token);
            if (res)
                MetricsService.Send(TelemetryMetric.Create(
                                        "Broadcasting",
                                        "Cancelations.ByExecutor",
                                        1,
                                        tags: new[]
                                        {
                                            new TelemetryTag("HostId", hostId),
                                        }));
            return res;
        }

        public async Task<bool> MarkArtifactsAsLoaded(string broadcastingTaskId, CancellationToken token = default)
        {
            return await Repository.MarkArtifactsAsLoaded(broadcastingTaskId, token);
        }

        public async Task ErrorLoadingArtifacts(string broadcastingTaskId, CancellationToken token = default)
        {
            // The cancellation token is not passed to the booster, so this call runs to completion
            // regardless of the caller's token.
            await _booster.BoostTask(broadcastingTaskId, true, false);
        }

        public async Task<bool> CanLoadArtifacts(string broadcastingTaskId, CancellationToken token = default)
        {
            // Checks run in order and stop at the first match: a completed or restart task allows
            // loading without the more costly activity check.
            var isCompletedTask = await Repository.IsCompletedTask(broadcastingTaskId, token);
            if (isCompletedTask)
                return true;
            var isRestartTask = await Repository.IsRestartTask(broadcastingTaskId, token);
            if (isRestartTask)
                return true;
            // With neither flag set, loading is allowed only when the repository reports the task
            // as not active within the three-minute window below.
            var isActiveTask = await Repository.IsActiveTask(broadcastingTaskId, _canLoadArtifactsTimeout, token);
            return !isActiveTask;
        }

        public async Task<bool> Created(string sessionToken, string hostId, CancellationToken token = default)
        {
            var res = await Repository.UpdateTaskState(sessionToken,
                          BroadcastingTaskState.Created,
                          new List<KeyValuePair<string, string>>
                          {
                              new("host.id", hostId),
                          }, token);
            if (res)
                MetricsService.Send(TelemetryMetric.Create(
                                        "Broadcasting",
                                        "Creations",
                                        1,
                                        tags: new[]
                                        {
                                            new TelemetryTag("HostId", hostId),
                                        }));
            return res;
        }

        public async Task<bool> Heartbeat(string sessionToken, string hostId, CancellationToken token = default)
        {
            // Heartbeats are forwarded with the same host.id attribute but produce no metric.
            return await Repository.Heartbeat(sessionToken,
                       new List<KeyValuePair<string, string>>
                       {
                           new("host.id", hostId),
                       }, token);
        }

        /// <summary>
        /// Window passed to IsActiveTask in CanLoadArtifacts; changing it changes how long after
        /// activity artifact loading stays blocked.
        /// </summary>
        private readonly TimeSpan _canLoadArtifactsTimeout = TimeSpan.FromMinutes(3);

        public async Task<bool> Started(string sessionToken, string hostId, CancellationToken token = default)
        {
            // The start is recorded through StartTask rather than UpdateTaskState, and the Starts
            // counter plus start-time timer follow only when it reports success.
            var started = await Repository.StartTask(sessionToken,
                              new List<KeyValuePair<string, string>>
                              {
                                  new("host.id", hostId),
                              }, token);
            if (started)
            {
                MetricsService.Send(TelemetryMetric.Create(
                                        "Broadcasting",
                                        "Starts",
                                        1,
                                        tags: new[]
                                        {
                                            new TelemetryTag("HostId", hostId),
                                        }));
                // With no stored creation time the timer and log are skipped, so the Starts
                // counter can be sent without a matching StartTime sample.
                var refTime = await Repository.GetCreatedTime(sessionToken);
                if (refTime != null)
                {
                    var broadcastingStartTime = DateTime.UtcNow - refTime.Value;
                    // The cast truncates: a task created 2.5007 seconds ago yields 2500 ms, sent
                    // as a timer metric without the host tag.
                    var elapsedMilliseconds = (long)broadcastingStartTime.TotalMilliseconds;
                    MetricsService.Send(TelemetryMetric.Create(
                                            "Broadcasting",
                                            "StartTime",
                                            elapsedMilliseconds,
                                            type: TelemetryMetricType.Timer));

                    Logger.LogInformation("Время запуска таски {sessionToken} - {broadcastingStartTime}", sessionToken, elapsedMilliseconds);
                }
            }
            return true;
        }

        /// <summary>
        /// The result is always HTTPS with the room's string form as the path; for
        /// "talk.example:8443" the builder gets host talk.example, port 8443, and that path.
        /// </summary>
        protected static UriBuilder CreateUriBuilder(string domainAddress, ConferenceRoom room)
        {
            var uri = GetDomainUrl(domainAddress);
            var uriBuilder = new UriBuilder
                             {
                                 Host = uri.Host,
                                 Path = room.ToString(),
                                 Scheme = Uri.UriSchemeHttps,
                             };
            // A default port such as 443 is left off the builder, so the built address has no
            // explicit port.
            if (!uri.IsDefaultPort)
                uriBuilder.Port = uri.Port;
            return uriBuilder;
        }

        private static Uri GetDomainUrl(string domainAddress)
        {
            if (!domainAddress.Contains(Uri.SchemeDelimiter))
                domainAddress = Uri.UriSchemeHttps + Uri.SchemeDelimiter + domainAddress;
            return new Uri(domainAddress);
        }

        /// <summary>
        /// Repository, metrics and logger are protected so derived services share the same
        /// instances; the booster stays private to this class.
        /// </summary>
        protected readonly IBroadcastingTaskRepository<TBroadcastingTask> Repository;
        private readonly IBroadcastingTaskBooster _booster;
        protected readonly ITelemetryMetricsService MetricsService;
        protected readonly ILogger<BroadcastingTasksService<TBroadcastingTask>> Logger;
    }
}
