/*
 * Declares async operations on the host pool: creating, deleting and looking up host records,
 * picking a host for a new recording, and changing lock, availability, CPU, statistics, active and
 * connected-client state. The domain type's methods only change the object in memory.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;

namespace TelnoVik.Talk.Broadcasting.Push.HostPool;

public interface IBroadcastingHostPoolService
{
    Task<BroadcastingHostInfo> CreateHost(BroadcastingHostInfo host);
    Task DeleteHost(BroadcastingHostInfo host);
    /// <summary>
    /// onlyPushCommunication defaults to true here but to false in GetActiveHosts, so calls that
    /// leave it out filter differently.
    /// </summary>
    Task<BroadcastingHostInfo> FindHostToRecord(bool isVideoCall, string priorityTag = null, bool onlyPushCommunication = true);
    Task<BroadcastingHostInfo[]> GetActiveHosts(bool onlyPushCommunication = false);
    Task<BroadcastingHostInfo[]> GetAllHosts();
    Task<BroadcastingHostInfo[]> FindHostsByHostName(string[] hostNames);
    Task<BroadcastingHostInfo> GetById(string id);
    Task<BroadcastingHostInfo> GetByHostName(string hostName);

    Task LockHost(BroadcastingHostInfo host, TimeSpan timeSpan);
    Task MarkUnavailable(BroadcastingHostInfo host, TimeSpan lockoutTimeSpan);
    Task PatchHostProperties(BroadcastingHostInfo host);
    Task SetCurrentCpuPercent(BroadcastingHostInfo host, int percent);
    Task UpdateStatistics(BroadcastingHostInfo host, BroadcastingHostStatistics statistics);
    Task SetActiveProperties(BroadcastingHostInfo host, bool active);

    Task SetAsConnectedClientHost(string hostName);
    Task SetAsDisconnectedClientHost(string hostName);
    Task<BroadcastingHostInfo[]> GetConnectedClientHosts();
}
