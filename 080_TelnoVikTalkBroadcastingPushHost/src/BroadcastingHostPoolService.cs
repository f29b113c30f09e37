/*
 * Keeps a pool of broadcasting hosts in a versioned repository and picks a host for each new
 * recording by CPU headroom. Allocation reads active hosts, sorts them by current CPU load and
 * keeps those with room for the call. It then commits the choice with an optimistic versioned
 * update, retrying with freshly read hosts when that write fails. Most property changes go through
 * a private helper: it reads the stored host, writes only the chosen properties by expression,
 * then writes an audit event with a diff. Locking, activation and client-connection flags are
 * written directly and produce no audit event.
 */
using System.Linq.Expressions;

using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.UserDomains.Extensions;

namespace TelnoVik.Talk.Broadcasting.Push.HostPool;

internal class BroadcastingHostPoolService : IBroadcastingHostPoolService
{
    public BroadcastingHostPoolService(IVersionRepository<BroadcastingHostInfo> hosts, IAuditLogWriter auditLogWriter, ILogger<BroadcastingHostPoolService> logger, IObjectComparer objectComparer)
    {
        _hosts = hosts;
        _auditLogWriter = auditLogWriter;
        _logger = logger;
        _objectComparer = objectComparer;
    }

    public async Task<BroadcastingHostInfo> CreateHost(BroadcastingHostInfo host)
    {
        await _hosts.AddAsync(host);
        // Comparing a default instance with the new host makes the audit diff show the new host's
        // values as changes from empty.
        LogAuditBroadcastingHostChanges(AuditLogEventType.AddBroadcastingHost, new BroadcastingHostInfo(), host);
        return host;
    }

    public async Task DeleteHost(BroadcastingHostInfo host)
    {
        await _hosts.DeleteAsync(host);
        // Deletion is audited with the host address only, without a property diff.
        LogAuditBroadcastingHostChanges(AuditLogEventType.RemoveBroadcastingHost, host.DockerHostAddress);
    }

    public async Task<BroadcastingHostInfo> FindHostToRecord(bool isVideoCall, string priorityTag = null, bool onlyPushCommunication = true)
    {
        // Each attempt rereads the active hosts, so a retry after a lost optimistic write sees the
        // CPU values left by the competing writer.
        for (var i = 0; i < AllocationRetryCount; i++)
        {
            var hosts = await GetActiveHosts();

            if (onlyPushCommunication)
            {
                // Here push-only filtering defaults to true, while GetActiveHosts defaults to
                // false; hosts tagged "pull" are dropped in memory.
                hosts = hosts.Where(s => !IsActivePullCommunication(s)).ToArray();
            }

            // Least-loaded hosts come first. For example, a host at 40 CPU with an estimate of 15
            // for the call and a MaxCpuToUse of 60 qualifies (55 ≤ 60). At 50 CPU it would not
            // qualify (65 > 60).
            var hostsWithFreePlace = hosts.OrderBy(x => x.CurrentCpuUsage).Where(x => x.CurrentCpuUsage + x.GetApproximatePercent(isVideoCall) <= x.MaxCpuToUse).ToList();

            if (!hostsWithFreePlace.Any())
            {
                _logger.LogError("Отсутсвуют хосты для аллокации ресурсов");
                // No free capacity ends the search at once rather than using the remaining
                // retries.
                return null;
            }

            // With a priority tag, the least-loaded host carrying that tag wins; otherwise the
            // least-loaded host overall is used. The list is non-empty here, so the result is not
            // null.
            var potentialHost = string.IsNullOrEmpty(priorityTag)
                ? hostsWithFreePlace.FirstOrDefault()
                : (hostsWithFreePlace.FirstOrDefault(x => x.Tags != null && x.Tags.Contains(priorityTag)) ?? hostsWithFreePlace.FirstOrDefault());

            _logger.LogInformation("Попытка аллоцировать ресурсы на {broadcastingHostId}. Видео {isVideoCall}. CpuUsage: {cpuUsage}",
                                   potentialHost?.Id,
                                   isVideoCall,
                                   potentialHost?.CurrentCpuUsage);

            // A false result means the versioned write was rejected, usually because another
            // allocation changed the host first; the loop then tries again.
            if (await TryAllocate(potentialHost, isVideoCall))
            {
                _logger.LogInformation("Аллоцировали хост {broadcastingHostId}. CpuUsage: {cpuUsage}", potentialHost?.Id, potentialHost?.CurrentCpuUsage);
                return potentialHost;
            }

            _logger.LogInformation("Не удалось аллоцировать ресурсы на {broadcastingHostId}", potentialHost?.Id);
        }

        // Reached only after all AllocationRetryCount attempts lost their writes.
        return null;
    }

    public async Task<BroadcastingHostInfo[]> GetActiveHosts(bool onlyPushCommunication = false)
    {
        // A host is available when it is active and has no lockout or an expired one. A
        // LockoutDate in the future hides it until that time passes.
        var query = _hosts.GetAll().Where(x => x.Active && (x.LockoutDate == null || x.LockoutDate <= DateTime.UtcNow));

        if (onlyPushCommunication)
        {
            query = query.Where(h => h.Tags == null || !h.Tags.Contains("pull"));
        }

        return await query.ToArrayAsync();
    }

    public async Task<BroadcastingHostInfo[]> GetAllHosts()
    {
        return await _hosts.GetAll().ToArrayAsync();
    }

    public async Task<BroadcastingHostInfo[]> FindHostsByHostName(string[] hostNames)
    {
        return await _hosts.GetAll()
                           .Where(x => hostNames.Contains(x.HostName))
                           .ToArrayAsync();
    }

    public Task<BroadcastingHostInfo> GetById(string id)
    {
        return _hosts.GetAll().FirstOrDefaultAsync(h => h.Id == id);
    }

    public Task<BroadcastingHostInfo> GetByHostName(string hostName)
    {
        return _hosts.GetAll().FirstOrDefaultAsync(h => h.HostName == hostName);
    }

    public async Task LockHost(BroadcastingHostInfo host, TimeSpan timeSpan)
    {
        // The lock only sets LockoutDate and is not audited; the host drops out of GetActiveHosts
        // until the expiry.
        var expiryTime = DateTime.UtcNow.Add(timeSpan);
        KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>[] expressionsDict =
        {
            new(x => x.LockoutDate, expiryTime),
        };
        await _hosts.UpdatePropertiesAsync(host.Id, expressionsDict);
    }

    public async Task MarkUnavailable(BroadcastingHostInfo host, TimeSpan lockoutTimeSpan)
    {
        // Besides the lockout, the stored CPU usage is reset to 0, so the stale load does not
        // count once the lockout ends.
        var expiryTime = DateTime.UtcNow.Add(lockoutTimeSpan);
        KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>[] expressionsDict =
        {
            new(x => x.LockoutDate, expiryTime),
            new(x => x.CurrentCpuUsage, 0)
        };
        await _hosts.UpdatePropertiesAsync(host.Id, expressionsDict);
    }

    public async Task PatchHostProperties(BroadcastingHostInfo host)
    {
        // Only these configuration fields are copied from the given host. Current CPU usage,
        // statistics, lockout and client-connection state stay as stored.
        KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>[] expressionsDict =
        {
            new(x => x.DockerHostAddress, host.DockerHostAddress),
            new(x => x.Active, host.Active),
            new(x => x.TotalCpuPercent, host.TotalCpuPercent),
            new(x => x.MaxCpuToUse, host.MaxCpuToUse),
            new(x => x.ApproximateVideoCpuPercent, host.ApproximateVideoCpuPercent),
            new(x => x.ApproximateAudioCpuPercent, host.ApproximateAudioCpuPercent),
            new(x => x.Tags, host.Tags),
            new(x => x.HostName, host.HostName)
        };
        await UpdatePropertiesAsync(host, expressionsDict);
    }

    public async Task SetCurrentCpuPercent(BroadcastingHostInfo host, int percent)
    {
        // Stamping StatisticsUpdateTime keeps the host inside the one-minute freshness window
        // checked by GetConnectedClientHosts.
        await UpdatePropertiesAsync(host, new(x => x.CurrentCpuUsage, percent), new(x => x.StatisticsUpdateTime, DateTime.UtcNow));
    }

    public async Task UpdateStatistics(BroadcastingHostInfo host, BroadcastingHostStatistics statistics)
    {
        await UpdatePropertiesAsync(host, new(x => x.CurrentCpuUsage, statistics.CurrentCpuUsage),
                                    new(x => x.ExecutionTasksCount, statistics.ExecutionTasksCount), new(x => x.StatisticsUpdateTime, DateTime.UtcNow));
    }

    public async Task SetActiveProperties(BroadcastingHostInfo host, bool active)
    {
        // Activation writes the flag directly without an audit event. Deactivation goes through
        // the audited helper and also zeroes CPU usage.
        if (active)
        {
            await _hosts.UpdatePropertiesAsync(host.Id, new[] {new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.Active, true)});
            return;
        }

        await UpdatePropertiesAsync(host, new(x => x.Active, false),
                                    new(x => x.CurrentCpuUsage, 0));
    }

    public async Task SetAsConnectedClientHost(string hostName)
    {
        // The update is matched by host name rather than by id, and the connection flag bypasses
        // auditing.
        await _hosts.UpdatePropertiesAsync(h => h.HostName == hostName, new[] {new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.IsConnectedClient, true)});
    }

    public async Task SetAsDisconnectedClientHost(string hostName)
    {
        await _hosts.UpdatePropertiesAsync(h => h.HostName == hostName, new[] {new KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>(x => x.IsConnectedClient, false)});
    }

    public async Task<BroadcastingHostInfo[]> GetConnectedClientHosts()
    {
        // A connected client counts only if it is active and its statistics were refreshed within
        // the last minute.
        return await _hosts.GetAll()
                           .Where(h => h.Active && h.IsConnectedClient && h.StatisticsUpdateTime > DateTime.UtcNow.Add(TimeSpan.FromMinutes(-1)))
                           .ToArrayAsync();
    }

    private void LogAuditBroadcastingHostChanges(AuditLogEventType auditLogEventType, BroadcastingHostInfo host, BroadcastingHostInfo modifyHost)
    {
        // The diff is between the earlier state and the modified host. When it yields no changed
        // properties, the event carries only the address.
        var diff = _objectComparer.Compare(host, modifyHost);

        var changedProperties = diff?.GetChangedProperties();

        Dictionary<string, object> userDataEvents = new Dictionary<string, object>
            {{"BroadcastingHostAddress", modifyHost?.DockerHostAddress ?? modifyHost.DockerHostAddress}};
        if (changedProperties != null)
        {
            userDataEvents["ChangedProperties"] = JsonConvert.SerializeObject(changedProperties);
        }

        var writeEventParams = new WriteEventParams(auditLogEventType)
        {
            UserDataEvent = userDataEvents,
        };

        _auditLogWriter.WriteEvent(writeEventParams, _logger);
    }

    private void LogAuditBroadcastingHostChanges(AuditLogEventType auditLogEventType, string broadcastingHostAddress)
    {
        // Used for deletions, where there is no modified host to diff.
        var userDataEvents = new Dictionary<string, object>
        {
            {"BroadcastingHostAddress", broadcastingHostAddress}
        };

        var writeEventParams = new WriteEventParams(auditLogEventType)
        {
            UserDataEvent = userDataEvents,
        };

        _auditLogWriter.WriteEvent(writeEventParams, _logger);
    }

    private Task<bool> TryAllocate(BroadcastingHostInfo host, bool isVideoCall)
    {
        // NewAllocation changes the in-memory host for the call type before the versioned write,
        // and TryUpdate reports whether that write was accepted.
        host.NewAllocation(isVideoCall);
        return _hosts.TryUpdate(host, CancellationToken.None);
    }

    private async Task UpdatePropertiesAsync(BroadcastingHostInfo updatedHost, params KeyValuePair<Expression<Func<BroadcastingHostInfo, object>>, object>[] expressionsDict)
    {
        // The stored state is read before the write, so the audit diff contrasts the old values
        // with the caller's object rather than a reread.
        var prevHost = await GetById(updatedHost.Id);
        await _hosts.UpdatePropertiesAsync(updatedHost.Id, expressionsDict);
        LogAuditBroadcastingHostChanges(AuditLogEventType.UpdateBroadcastingHost, prevHost, updatedHost);
    }

    private bool IsActivePullCommunication(BroadcastingHostInfo host)
    {
        // Uses the same "pull" tag that GetActiveHosts filters on when asked for push-only hosts.
        return host.Tags?.Contains("pull") == true;
    }

    /// <summary>
    /// Upper bound on optimistic allocation attempts in FindHostToRecord.
    /// </summary>
    private const int AllocationRetryCount = 20;
    private readonly IAuditLogWriter _auditLogWriter;
    private readonly IVersionRepository<BroadcastingHostInfo> _hosts;
    private readonly ILogger<BroadcastingHostPoolService> _logger;
    private readonly IObjectComparer _objectComparer;
}
