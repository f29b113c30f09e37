/*
 * Keeps a pool of broadcasting hosts in a versioned repository and hands out recording capacity
 * from it. FindHostToRecord reads the active hosts, keeps those with CPU headroom for the call
 * type and tries to reserve the least-loaded one (or a host with the priority tag) through
 * TryUpdate, re-reading and retrying when a save is refused. Admin changes go through UpdateOne or
 * FindOneAndUpdate. Most changes made through UpdatePropertiesAsync, and creation and deletion,
 * write audit events. The read side lists hosts, finds them by id or name and sums free and busy
 * capacity.
 */
using System.Linq.Expressions;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Broadcasting.HostPool.Domain;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Common.Compare.Model;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Broadcasting.HostPool;

internal class BroadcastingHostPoolService : IBroadcastingHostPoolService
{
    private readonly IAuditLogWriter auditLogWriter;
    private readonly IVersionRepository<BroadcastingHostInfo> hosts;
    private readonly ILogger<BroadcastingHostPoolService> logger;
    private readonly IObjectComparer objectComparer;
    /// <summary>
    /// Upper bound on passes in FindHostToRecord; each pass reloads hosts, so a refused TryUpdate
    /// is retried against fresh data.
    /// </summary>
    private const int AllocationRetryCount = 20;

    public BroadcastingHostPoolService(
        IVersionRepository<BroadcastingHostInfo> hosts,
        IAuditLogWriter auditLogWriter,
        ILogger<BroadcastingHostPoolService> logger,
        IObjectComparer objectComparer
    )
    {
        this.hosts = hosts;
        this.auditLogWriter = auditLogWriter;
        this.logger = logger;
        this.objectComparer = objectComparer;
    }

    public async Task<BroadcastingHostInfo> CreateHost(BroadcastingHostInfo host)
    {
        await hosts.AddAsync(host);
        // Diffing against a blank BroadcastingHostInfo makes each property set on the new host
        // show up as changed in the audit entry.
        LogAuditBroadcastingHostChanges(AuditLogEventType.AddBroadcastingHost, new BroadcastingHostInfo(), host);
        return host;
    }

    public async Task DeleteHost(BroadcastingHostInfo host)
    {
        await hosts.DeleteAsync(host);
        // Deletion audits only the Docker host address, with no property diff.
        LogAuditBroadcastingHostChanges(AuditLogEventType.RemoveBroadcastingHost, host.DockerHostAddress);
    }

    public async Task<BroadcastingHostInfo?> FindHostToRecord(bool isVideoCall, string? priorityTag = null, bool onlyPushCommunication = true)
    {
        for (var i = 0; i < AllocationRetryCount; i++)
        {
            // The pull filter runs in memory here, not through GetActiveHosts' own flag. Ordering
            // before the capacity filter keeps the survivors in ascending CPU order. Example: max
            // 80 and a video share of 15 keeps a host at 60 (75 ≤ 80) and drops one at 70 (85).
            var sortedAvailableHosts = (await GetActiveHosts())
                .Where(h => !onlyPushCommunication || !IsActivePullCommunication(h))
                .OrderBy(x => x.CurrentCpuUsage)
                .Where(x => x.CurrentCpuUsage + x.GetApproximatePercent(isVideoCall) <= x.MaxCpuToUse)
                .ToList();
            // An empty candidate list ends the search at once; later passes could not find more.
            if (!sortedAvailableHosts.Any())
            {
                logger.LogError("Отсутсвуют хосты для аллокации ресурсов");
                return null;
            }

            // With a tag, the first tagged host in CPU order wins even over a less-loaded untagged
            // host; with no tagged match, or a null or empty tag, the least-loaded host is used.
            var potentialHost = string.IsNullOrEmpty(priorityTag)
                                    ? sortedAvailableHosts.FirstOrDefault()
                                    : sortedAvailableHosts.FirstOrDefault(x => (x.Tags != null) && x.Tags.Contains(priorityTag)) ?? sortedAvailableHosts.FirstOrDefault();
            logger.LogInformation("Попытка аллоцировать ресурсы на {broadcastingHostId}. Видео {isVideoCall}. CpuUsage: {cpuUsage}", potentialHost?.Id, isVideoCall, potentialHost?.CurrentCpuUsage);

            // The list is non-empty here, so potentialHost is set. A false result leads to the
            // next pass, which re-reads every host.
            if (await TryAllocate(potentialHost!, isVideoCall))
            {
                logger.LogInformation("Аллоцировали хост {broadcastingHostId}. CpuUsage: {cpuUsage}", potentialHost?.Id, potentialHost?.CurrentCpuUsage);
                return potentialHost;
            }

            logger.LogInformation("Не удалось аллоцировать ресурсы на {broadcastingHostId}", potentialHost?.Id);
        }

        // Reached only when all 20 reservations were refused; unlike the empty-list case, no error
        // is logged.
        return null;
    }

    public async Task<BroadcastingHostInfo[]> GetActiveHosts(bool onlyPushCommunication = false)
    {
        // A host is usable when active and its lockout is unset or already past.
        var query = hosts.GetAll()
                         .Where(x => x.Active && (x.LockoutDate == null || x.LockoutDate <= DateTime.UtcNow));

        if (onlyPushCommunication)
            query = query.Where(h => h.Tags == null || !h.Tags.Contains("pull"));

        return await query.ToArrayAsync();
    }

    public async Task<BroadcastingHostInfo[]> GetAllHosts()
    {
        return await hosts.GetAll().ToArrayAsync();
    }

    public async Task<BroadcastingHostInfo[]> FindHostsByHostName(string[] hostNames)
    {
        // Avoids any database query for an empty name list.
        if (hostNames.Length == 0) return [];

        var result = new List<BroadcastingHostInfo>();
        // Names are sent in chunks of 50 per query, e.g. 120 names give three queries for 50, 50
        // and 20 names.
        for (var i = 0; i < hostNames.Length; i += 50)
        {
            result.AddRange(
                await hosts.GetAll()
                           .Where(h => hostNames.Skip(i).Take(50).Contains(h.HostName))
                           .ToArrayAsync());
        }

        return result.ToArray();
    }

    public Task<BroadcastingHostInfo?> GetById(string id)
    {
        // Returns null when no host has this id.
        return hosts.GetAll().FirstOrDefaultAsync(h => h.Id == id);
    }

    public Task<BroadcastingHostInfo?> GetByHostName(string hostName)
    {
        return hosts.GetAll().FirstOrDefaultAsync(h => h.HostName == hostName);
    }

    public async Task LockHost(BroadcastingHostInfo host, TimeSpan timeSpan)
    {
        // Sets only the lockout, which keeps the host out of GetActiveHosts until that time; no
        // audit event is written.
        var lockoutDate = DateTime.UtcNow.Add(timeSpan);
        await hosts.UpdateOne(host.Id,
                              [
                                  new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.LockoutDate, lockoutDate),
                              ]);
    }

    public async Task MarkUnavailable(BroadcastingHostInfo host, TimeSpan lockoutTimeSpan)
    {
        // Besides the lockout, CPU usage is zeroed, so once the lockout passes the host reads as
        // idle until UpdateStatistics writes new figures.
        var lockoutDate = DateTime.UtcNow.Add(lockoutTimeSpan);
        await hosts.UpdateOne(host.Id,
                              [
                                  new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.LockoutDate, lockoutDate),
                                  new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.CurrentCpuUsage, 0),
                              ]);
    }

    public async Task PatchHostProperties(BroadcastingHostInfo host)
    {
        // Only admin-editable fields are written; CPU usage, lockout, statistics and the
        // connected-client flag keep their stored values.
        KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>[] expressionsDict =
        [
            new(x => x.DockerHostAddress, host.DockerHostAddress),
            new(x => x.Active, host.Active),
            new(x => x.TotalCpuPercent, host.TotalCpuPercent),
            new(x => x.MaxCpuToUse, host.MaxCpuToUse),
            new(x => x.ApproximateVideoCpuPercent, host.ApproximateVideoCpuPercent),
            new(x => x.ApproximateAudioCpuPercent, host.ApproximateAudioCpuPercent),
            new(x => x.Tags, host.Tags),
            new(x => x.HostName, host.HostName),
        ];
        await UpdatePropertiesAsync(host, expressionsDict);
    }

    public async Task UpdateStatistics(BroadcastingHostInfo host, BroadcastingHostStatistics statistics)
    {
        // Statistics writes skip the audit, though UpdatePropertiesAsync still reads the stored
        // record first.
        await UpdatePropertiesAsync(host,
                                    [
                                        new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.CurrentCpuUsage, statistics.CurrentCpuUsage),
                                        new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.ExecutionTasksCount, statistics.ExecutionTasksCount),
                                        new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.StatisticsUpdateTime, DateTime.UtcNow),
                                    ],
                                    false
        );
    }

    public async Task SetActiveProperties(BroadcastingHostInfo host, bool active)
    {
        // Activation writes through UpdateOne with no audit; deactivation goes through
        // UpdatePropertiesAsync, which audits and also zeroes CPU usage.
        if (active)
        {
            await hosts.UpdateOne(host.Id,
                                  [
                                      new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.Active, true),
                                  ]);
        }
        else
        {
            await UpdatePropertiesAsync(host,
                                        [
                                            new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.Active, false),
                                            new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.CurrentCpuUsage, 0),
                                        ]
            );
        }
    }

    public async Task SetAsConnectedClientHost(string hostName)
    {
        // Matched by host name rather than id.
        await hosts.FindOneAndUpdate(h => h.HostName == hostName,
                                     [
                                         new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.IsConnectedClient, true),
                                     ]
        );
    }

    public async Task SetAsDisconnectedClientHost(string hostName)
    {
        await hosts.FindOneAndUpdate(h => h.HostName == hostName,
                                     [
                                         new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.IsConnectedClient, false),
                                     ]
        );
    }

    public async Task<BroadcastingHostInfo[]> GetConnectedClientHosts()
    {
        // A host counts as a connected client only if its statistics were refreshed within the
        // last minute; lockout is not checked here.
        return await hosts.GetAll()
                          .Where(h =>
                                     h.Active
                                     && h.IsConnectedClient
                                     && h.StatisticsUpdateTime > DateTime.UtcNow.Add(TimeSpan.FromMinutes(-1))
                          )
                          .ToArrayAsync();
    }

    public async Task<int> CalculateAvailableMcuCount()
    {
        var activeHosts = await GetActiveHosts();
        // A video call's share in percent, as an allocation takes it; integer division truncates, so 80 max, 50 used and
        // 15 per video give 2.
        return activeHosts.Sum(x => (x.MaxCpuToUse - x.CurrentCpuUsage) / x.GetApproximatePercent(true));
    }

    public async Task<int> CalculateActiveMcuCount()
    {
        var activeHosts = await GetActiveHosts();
        // Sums the task counts last written by UpdateStatistics for hosts that are active and not
        // locked out.
        return activeHosts.Sum(x => x.ExecutionTasksCount);
    }

    private void LogAuditBroadcastingHostChanges(AuditLogEventType auditLogEventType, BroadcastingHostInfo host, BroadcastingHostInfo modifyHost)
    {
        // A null diff leaves changedProperties null, and the ChangedProperties entry is then
        // omitted.
        var diff = objectComparer.Compare(host, modifyHost);
        var changedProperties = diff?.GetChangedProperties();
        Dictionary<string, object> userDataEvent = new()
                                                   {
                                                       ["BroadcastingHostAddress"] = modifyHost?.DockerHostAddress ?? string.Empty,
                                                   };
        if (changedProperties != null)
            userDataEvent["ChangedProperties"] = JsonExtensions.Serialize(changedProperties);

        var eventParameters = new WriteEventParams(auditLogEventType, null)
        {
            UserDataEvent = userDataEvent,
        };
        auditLogWriter.WriteEvent(eventParameters, logger);
    }

    private void LogAuditBroadcastingHostChanges(AuditLogEventType auditLogEventType, string broadcastingHostAddress)
    {
        Dictionary<string, object> userDataEvent = new()
                                                   {
                                                       ["BroadcastingHostAddress"] = broadcastingHostAddress,
                                                   };
        var eventParameters = new WriteEventParams(auditLogEventType, null)
        {
            UserDataEvent = userDataEvent,
        };
        auditLogWriter.WriteEvent(eventParameters, logger);
    }

    private Task<bool> TryAllocate(BroadcastingHostInfo host, bool isVideoCall)
    {
        // NewAllocation changes the caller's instance before the save, so after a refused save
        // that object still carries the attempted allocation; FindHostToRecord discards it by
        // re-reading.
        host.NewAllocation(isVideoCall);
        return hosts.TryUpdate(host, CancellationToken.None);
    }

    private async Task UpdatePropertiesAsync(BroadcastingHostInfo updatedHost, KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>[] expressionsDict, bool logAudit = true)
    {
        // The stored record is read before the write so the audit can compare old and new values.
        // The diff is taken against the caller's whole object, not the fields in expressionsDict,
        // so it lists whatever differs on the passed host.
        var prevHost = await GetById(updatedHost.Id);

        await hosts.UpdateOne(updatedHost.Id, expressionsDict);

        if (logAudit)
            LogAuditBroadcastingHostChanges(AuditLogEventType.UpdateBroadcastingHost, prevHost!, updatedHost);
    }

    /// <summary>
    /// Hosts with null Tags count as push hosts.
    /// </summary>
    private static bool IsActivePullCommunication(BroadcastingHostInfo host) =>
        host.Tags?.Contains("pull") ?? false;
}
